using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Soap;
using System.Windows.Forms;

using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.LinkManagement;
using RallaLia.PKM.Framework.ObjectManagement.LabelManagement;
using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;

using RallaLia.Extensibility;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Flows.Core;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;

namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement
{
	/// <summary>
	/// This part will represent a graphical entity.
	/// </summary>
	public class Part : VoxelObject, IPart
	{
		private string m_ID; 
		private IPartDetails m_Details;
		private string m_Classification = string.Empty;
		/// <summary>
		/// These fields start as new factory matrices, so a part never holds a null home or
		/// relative transform before a home or attached location is set.
		/// </summary>
		private IMatrix4x4 m_RelativeHomeLocation = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
		private IMatrix4x4 m_WorldHomeLocation = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
		private IMatrix4x4 m_RelativeTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();

		private IHierarchyPartNode m_ParentPartNode = null;
		private List<IConstraint> m_Constraints = new List<IConstraint>();
		private IConstraint m_ActiveConstraint = null;
		private IPartManager m_PartManager;

		/// <summary>
		/// When set, the part counts as snapped: RelativeHomeLocation, RelativeTransform and
		/// ReturnToHome all measure against this part instead of the world.
		/// </summary>
		private IPart m_SnapToPart = null;

		/// <summary>
		/// Only SetModelData sets this, so a part built through a constructor that takes model data
		/// still reports false until the part manager calls SetModelData.
		/// </summary>
		private bool m_Loaded = false;
		private uint m_Order;
		/// <summary>
		/// Null means the default pivot at the world translation. Otherwise the pivot is held in
		/// model coordinates, so it follows the part when the part moves.
		/// </summary>
		private IPointInt3D m_PivotPoint;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="id">the id of the part</param>
		/// <param name="name">the name of this part</param> 
		/// <param name="order">the order of the part</param>
		/// <param name="classification">the classification of the part</param>
		/// <param name="modelData">the voxel data for this part</param>
		/// <param name="partManager">the part manager for this part's workspace</param>
		/// <remarks>this c'tor is used for Smart Objects or Configurable Parts, they both need classifications</remarks>
		private Part(string id, string name, uint order, string classification, IModelData modelData, IPartManager partManager)
			: base(modelData)
		{
			// The id must be non-null and non-empty. The name only has to be non-null here, but
			// PartDetails rejects an empty name as well.
			Precondition.ArgumentNotNull(id, "id");
			Precondition.ArgumentNotEmpty(id, "id");
			Precondition.ArgumentNotNull(name, "name");
			// The classification may not be empty here, because IsClassified treats an empty
			// string as having no classification.
			Precondition.ArgumentNotNull(classification, "classification");
			Precondition.ArgumentNotEmpty(classification, "classification");
			Precondition.ArgumentNotNull(modelData, "modelData");
			Precondition.ArgumentNotNull(partManager, "partManager");

			m_ID = id;
			m_Details = new PartDetails(name);
			m_Classification = classification;
			m_Order = order;
			m_PartManager = partManager;

			// make a copy of the world transform matrix as the world home location
			m_WorldHomeLocation = WorldTransform;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="id">the id of the part</param>
		/// <param name="name">the name of this part</param>
		/// <param name="order">the order of the part</param>
		/// <param name="modelData">the voxel data for this part</param>
		/// <param name="partManager">the part manager for this part's workspace</param>
		/// <remarks>this c'tor is used for passive Components</remarks>
		private Part(string id, string name, uint order, IModelData modelData, IPartManager partManager)
			: base(modelData)
		{
			Precondition.ArgumentNotNull(id, "id");
			Precondition.ArgumentNotEmpty(id, "id");
			Precondition.ArgumentNotNull(name, "name");
			Precondition.ArgumentNotNull(modelData, "modelData");
			Precondition.ArgumentNotNull(partManager, "partManager");

			m_ID = id;
			m_Order = order;
			m_Details = new PartDetails(name);
			m_PartManager = partManager;
			
			// make a copy of the world transform matrix as the world home location
			m_WorldHomeLocation = WorldTransform;
		}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">the id of the part</param>
        /// <param name="name">the name of this part</param> 
        /// <param name="order">the order of the part</param>
        /// <param name="classification">the classification of the part</param>
        /// <param name="partManager">the part manager for this part's workspace</param>
        /// <remarks>this c'tor is used for Smart Objects or Configurable Parts, they both need classifications
        ///          This version does not contain modeldata.</remarks>
        private Part(string id, string name, uint order, string classification, IPartManager partManager)
        {
            // Without model data the world home location stays the matrix from the field
            // initializer until SetWorldHomeLocation or SetModelData replaces it.
            Precondition.ArgumentNotNull(id, "id");
            Precondition.ArgumentNotEmpty(id, "id");
            Precondition.ArgumentNotNull(name, "name");
            Precondition.ArgumentNotNull(classification, "classification");
            Precondition.ArgumentNotEmpty(classification, "classification");
            Precondition.ArgumentNotNull(partManager, "partManager");

            m_ID = id;
            m_Order = order;
            m_Details = new PartDetails(name);
            m_Classification = classification;
            m_PartManager = partManager;

            // do not set worldhomelocation since there is no model data
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">the id of the part</param>
        /// <param name="name">the name of this part</param>
        /// <param name="order">the order of the part</param>
        /// <param name="partManager">the part manager for this part's workspace</param>
        /// <remarks>this c'tor is used for passive Components with no model data</remarks>
        private Part(string id, string name, uint order, IPartManager partManager)
        {
            Precondition.ArgumentNotNull(id, "id");
            Precondition.ArgumentNotEmpty(id, "id");
            Precondition.ArgumentNotNull(name, "name");
            Precondition.ArgumentNotNull(partManager, "partManager");

            m_ID = id;
            m_Order = order;
            m_Details = new PartDetails(name);
            m_PartManager = partManager;

            // do not set worldhomelocation since there is no model data
        }
        #region IDisposable Members

		/// <summary>
		/// Disposes this object
		/// </summary>
        public override void Dispose()
        {
			// The constraint list is cleared and then set to null, so AssociatedConstraints
			// returns null after Dispose.
			m_ActiveConstraint = null;

			// dispose all constraints
			if (m_Constraints != null)
			{
				m_Constraints.Clear();
				m_Constraints = null;
			}

			// m_Details is cast to IDisposable, which PartDetails implements.
			if (m_Details != null)
			{
				((IDisposable)m_Details).Dispose();
				m_Details = null;
			}

			m_WorldHomeLocation = null;
			m_RelativeHomeLocation = null;
			m_RelativeTransform = null;
			m_ParentPartNode = null;
			m_PartManager = null;
			m_SnapToPart = null;

			// The base dispose runs after this part's own fields are released.
			base.Dispose();
		}

        #endregion IDisposable Members

        #region Factory/ClassMgmt functions
        /// <summary>
        /// Factory function to create Parts.
        /// Smart Objects/Configurable Parts, which do need classifications.
        /// </summary>
        /// <param name="id">the id of the part</param>
        /// <param name="name">the name of this part</param> 
        /// <param name="order">the order of the part</param>
        /// <param name="classification">the classification of the part</param>
        /// <param name="modelData">the voxel data for this part</param>
        /// <param name="partManager">the part manager for this part's workspace</param>
		internal static IPart Create(string id, string name, uint order, string classification,
									IModelData modelData, IPartManager partManager)
		{
			return new Part(id, name, order, classification, modelData, partManager);
		}

        /// <summary>
        /// Factory function to create Components.
        /// Passive Components, which do not need classifications.
        /// </summary>
        /// <param name="id">the id of the part</param>
        /// <param name="name">the name of this part</param>
        /// <param name="order">the order of the part</param>
        /// <param name="modelData">the voxel data for this part</param>
        /// <param name="partManager">the part manager for this part's workspace</param>
		internal static IPart Create(string id, string name, uint order, IModelData modelData, IPartManager partManager)
        {
            return new Part(id, name, order, modelData, partManager);
        }

        /// <summary>
        /// Factory function to create Parts.
        /// Smart Objects/Configurable Parts, which do need classifications.
        /// This version does not include model data.
        /// </summary>
        /// <param name="id">the id of the part</param>
        /// <param name="name">the name of this part</param> 
        /// <param name="order">the order of the part</param>
        /// <param name="classification">the classification of the part</param>
        /// <param name="partManager">the part manager for this part's workspace</param>
        internal static IPart Create(string id, string name, uint order, string classification,
        IPartManager partManager)
        {
            return new Part(id, name, order, classification, partManager);
        }

        /// <summary>
        /// Factory function to create Components.
        /// Passive Components, which do not need classifications.
        /// This version does not include model data.
        /// </summary>
        /// <param name="id">the id of the part</param>
        /// <param name="name">the name of this part</param>
        /// <param name="order">the order of the part</param>
        /// <param name="partManager">the part manager for this part's workspace</param>
        internal static IPart Create(string id, string name, uint order, IPartManager partManager)
        {
            return new Part(id, name, order, partManager);
        }
        #endregion

        #region properties

		/// <summary>
		/// Accessor method for the part's ID property.
		/// </summary>
		public string ID
		{
			get { return m_ID; }
		}

        /// <summary>
        /// Check if the part has a classification
        /// </summary>
        public bool IsClassified
        {
            // This compares against string.Empty, so ResetClassification makes it false. The
            // setters shown never store null.
            get { return m_Classification != string.Empty; }
        }


		/// <summary>
		/// Accessor method for the part's classification.
		/// </summary>
		public string Classification
		{
			get
			{
				// Callers must check IsClassified first. An unclassified part fails here instead
				// of returning an empty string.
				Precondition.Check(IsClassified, "Part is not classified.");
				return m_Classification;
			}
		}

		/// <summary>
		/// Accessor method for the part's details.
		/// </summary>
		public IPartDetails Details
		{
			get { return m_Details; }
		}

		/// <summary>
		/// Property: the relative home location of this part, this location is how far this part
		/// is from its parent part.  Or, what is the preferred position relative to the anchor node.
		/// AKA.. TheInHouseProduct.
		/// </summary>
		public IMatrix4x4 RelativeHomeLocation
		{
			get
			{
				// A snapped part returns its stored relative home. An unsnapped part falls back to
				// its world home, so the two values coincide when there is no snap-to part.
				if (m_SnapToPart != null)
				{
					Precondition.Check(m_RelativeHomeLocation != null, "There is no relative home location defined.");

					// A clone is returned, so callers can modify the result without changing the
					// stored home.
					return m_RelativeHomeLocation.Clone();
				}
				else
				{
					return WorldHomeLocation;
				}
			}
		}

        /// <summary>
        /// Property: the world home location of this part.
        /// </summary>
        public IMatrix4x4 WorldHomeLocation
        {
            get { return m_WorldHomeLocation.Clone(); }
        }

		/// <summary>
		/// Property: the relative transformation matrix of this part, ie the amount that this part has been moved relative to its parent part
		/// it should be in the identity matrix if this part has no parent ... this will probably only be the case for smart objects and the
		/// root smart parts, which also have identity transformations in the world.
		/// </summary>
		public IMatrix4x4 RelativeTransform
		{
			get
			{
				// This starts from the world transform, which is returned unchanged when there is
				// no snap-to part.
				IMatrix4x4 relative = WorldTransform;

				if (m_SnapToPart != null)
				{
					// Adding the inverse of the snap-to part's world transform expresses this
					// part's placement in that part's frame. For example, with pure translations,
					// a world translation of (10,0,0) and a snap-to part at (4,0,0) give a
					// relative translation of (6,0,0).
					IMatrix4x4 invertedSnapToWorld = ((IWorkspaceObject)m_SnapToPart).WorldTransform.Inverse();

					Precondition.Check(invertedSnapToWorld != null, "Part.RelativeTransform - anchor node world transform invalid.");

					relative.AddTransform(invertedSnapToWorld);
				}

				return relative;
			}
			set
			{
				// Null and non-invertible values are rejected before anything changes.
				Precondition.Check(value != null, "Part.RelativeTransform: The relative transform cannot be set to null.");
				Precondition.Check(value.IsInvertible(), "Part.RelativeTransform: The transform must be invertible.");

				if (m_SnapToPart != null)
				{
					IHierarchyPartNode snapToNode = GetSnapToNode();
					Invariant.ObjectNotNull(snapToNode, "snapToNode");

					// The world transform is built as value followed by the snap-to node's world
					// transform. This reverses what the getter does, so setting and then reading
					// returns the same relative transform.
					IMatrix4x4 worldAppliedWithTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();

					worldAppliedWithTransform.AddTransform(value);
					worldAppliedWithTransform.AddTransform(((IWorkspaceObject)snapToNode.Part).WorldTransform);

					// Passing true lets the region-update and move events fire.
					SetWorldTransform(worldAppliedWithTransform, true);
				}
				else
				{
					SetWorldTransform(value, true);
				}
			}
		}

		/// <summary>
		/// Property: boolean value, if this part is currently attached.
		/// Meaning that the world transform is equal to the world home location,
		/// or its relative transform equals the relative home location for snapped parts.
		/// </summary>
		public bool Attached
		{
			get
			{
				// This goes through GetSnapToNode, which fails its postcondition if the snap-to
				// part has no node.
				if (GetSnapToNode() != null)
				{
					// IsMatrixSimilar compares within a tolerance, not by exact equality.
					return MathLibrary.IsMatrixSimilar(this.RelativeTransform, this.RelativeHomeLocation);
				}
				else
				{
					return MathLibrary.IsMatrixSimilar(this.WorldTransform, this.WorldHomeLocation);
				}
			}
		}

		/// <summary>
		/// a debugging function to see if this part is placed at its home location
		/// </summary>
		/// <returns></returns>
		public bool IsWorldTransformsSimilar()
		{
			return MathLibrary.IsMatrixSimilar(this.WorldTransform, this.WorldHomeLocation);
		}
	
		/// <summary>
		/// Property: how the part is highlighted.
		/// </summary>
		public override bool Highlighted
		{
			get
			{
				return base.Highlighted;
			}
			set
			{
				// The hub is looked up before the change check, so m_PartManager must be non-null
				// even when the value does not change. Setting this after Dispose fails.
				EventHub eventHub = EventHubController.Instance[m_PartManager.EventHubKey];

				// State changes and events happen only on a real change, so setting the same value
				// again does nothing.
				if (base.Highlighted != value)
				{
					// change the value
					base.Highlighted = value;

					// SetParentPartNode must have run before the highlight changes.
					Invariant.ObjectNotNull(m_ParentPartNode, "m_ParentPartNode");

					// fire the event
					if (eventHub != null)
					{
						eventHub.Events[typeof(NodeHighlightChanged)]
								.Invoke(this, new NodeHighlightChanged.Arguments(
															new NodeHighlightChanged.Arguments.Values(
																(HierarchyNodeBase)m_ParentPartNode, base.Highlighted)));

						// The same transform is passed as new and old because only the appearance
						// changed, so the region is redrawn in place.
						IMatrix4x4 invalidatedWorldTransform = this.WorldTransform;

						eventHub.Events[typeof(UpdateNodeRegion)].Invoke(
								this, new UpdateNodeRegion.Arguments(
										new UpdateNodeRegion.Arguments.Values(m_ParentPartNode,
											  invalidatedWorldTransform, invalidatedWorldTransform)));
					}
				}
			}
		}

		/// <summary>
		/// Property: This parts name
		/// </summary>
		public override string Name
		{
			get
			{
				return m_Details.Name;
			}
			set
			{
				m_Details.Name = value;
			}
		}

		/// <summary>
		/// Property: This parts transparent status
		/// </summary>
		public override bool Transparent
		{
			get
			{
				return base.Transparent;
			}
			set
			{
				EventHub eventHub = EventHubController.Instance[m_PartManager.EventHubKey];

				if (base.Transparent != value)
				{
					// change the value
					base.Transparent = value;

					Invariant.ObjectNotNull(m_ParentPartNode, "m_ParentPartNode");

					// fire the event
					if (eventHub != null)
					{
						// Old and new transforms are the same, because transparency does not move
						// the part.
						IMatrix4x4 invalidatedWorldTransform = this.WorldTransform;

						eventHub.Events[typeof(UpdateNodeRegion)].Invoke(
								this, new UpdateNodeRegion.Arguments(
										new UpdateNodeRegion.Arguments.Values(m_ParentPartNode,
											  invalidatedWorldTransform, invalidatedWorldTransform)));
					}
				}
			}
		}

		/// <summary>
		/// Property: The parts constraint object.
		/// </summary>
		public List<IConstraint> AssociatedConstraints
		{
			get
			{
				// This returns the live list, so a caller's additions and removals change this
				// part's constraints.
				return m_Constraints;
			}
		}

		/// <summary>
		/// Property: the current constraint;
		/// </summary>
		public IConstraint ActiveConstraint
		{
			get { return m_ActiveConstraint; }
			set { m_ActiveConstraint = value; }
		}

		/// <summary>
		/// Property: the hierachy node that this part is associated with
		/// </summary>
		public IHierarchyPartNode AssociatedHierarchyNode
		{
			get { return m_ParentPartNode; }
		}

		/// <summary>
		/// Accessor method for the part's order.
		/// </summary>
		public uint Order
		{
			get { return m_Order; }
			set { m_Order = value; }
		}

		/// <summary>
		/// Property: pointer to the pivot point, which is the coordinate system that a part
		///           rotates around.
		///           By default the pivot point is just at the center of the WorldTransform.
		/// </summary>
		public IPoint3D PivotPoint  // in world coordinates
		{
			get
			{
				if (m_PivotPoint == null)
				{
					// The default pivot is the part's world translation.
					return this.WorldTransform.Translation;  
				}
				else
				{
					// The stored model coordinate is converted back with the current world
					// transform, so the pivot moves with the part.
					return GetPivotPointAtLocation(this.WorldTransform);
				}
			}
			set
			{
				// The point must pass IsWithinPartBoundary, which treats a coordinate of exactly
				// zero as outside.
				Precondition.ArgumentRange(IsWithinPartBoundary(value), "PivotPoint->Value");

                // Setting the pivot to the current translation resets it to the default instead of
                // storing it.
                if (value.Equals(this.WorldTransform.Translation))
                {
                    m_PivotPoint = null;
                }
                else
                {
                    m_PivotPoint = CoordinateConverter.WorldToModel(
                        value,
                        this.WorldTransform,
                        this.Size,
                        this.LocalScale);
                }
            }
        }

        /// <summary>
        /// Property: boolean value that tells if the pivot point is default.
        /// </summary>
        public Boolean IsDefaultPivotPoint
        {
            get { return (m_PivotPoint == null); }
        }


        /// <summary>
        /// Property: The data used to represent this part in 3D.   Currently,
        /// Modeling Services handles containing the data, but part still needs read/write access.
        /// </summary>
        internal IModelData ModelData
        {
            get { return base.ModelData; }
        }

		/// <summary>
		/// Returns if the part is currently loaded.
		/// 
		/// Warning: this method currently ONLY definitly returns when a part has been MODEL LOADED.
		/// There may be simulation data that this flag does not check for.
		/// </summary>
		public Boolean Loaded
		{
			get
			{
				return m_Loaded;
			}
		}
		#endregion

		#region public methods

		/// <summary>
		/// a public function to move this part back to its home location
		/// </summary>
		public void ReturnToHome(bool isParentInPrimaryCanvas)
		{
			// A snapped part whose parent is in the primary canvas goes to its preferred relative
			// home. In every other case the stored world home is used.
			if (m_SnapToPart != null)
			{
				if (isParentInPrimaryCanvas)//parent is in primary  
				{
					//m_RelativeHomeLocation is the preferred relative home location
					RelativeTransform = m_RelativeHomeLocation;
				}
				else
				{
					// A snapped part whose parent is not in the primary canvas returns to the
					// world home, the same as an unsnapped part.
					SetWorldTransform(m_WorldHomeLocation, true);
				}
			}
			else
			{
				SetWorldTransform(m_WorldHomeLocation, true);
			}
		}

		/// <summary>
		///  sets the world home location for this part
		/// </summary>
		/// <param name="worldHomeLocation"></param>
		public void SetWorldHomeLocation(IMatrix4x4 worldHomeLocation)
		{
			Precondition.ArgumentNotNull(worldHomeLocation, "worldHomeLocation");
			Precondition.Check(worldHomeLocation.IsInvertible(), "Part.SetWorldHomeLocation - Invalid world home location given.");

			// The home is built into a new matrix instead of keeping the caller's instance, so
			// later changes to the argument do not move the home.
			m_WorldHomeLocation = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
			m_WorldHomeLocation.AddTransform(worldHomeLocation);
		}

		/// <summary>
		/// Property: used to set a parent part with a world transformation matrix for
		/// where this matrix should live after a SmartPart's world transformation matrix
		/// has been added (thus you set the resultant matrix after a SmartPart move)
		/// </summary>
		/// <param name="parent">the parent part of this part</param>
		public void SetAttachedLocationAbsolute(IMatrix4x4 worldAttachedLocation, IPart parent)
		{
			Precondition.Check(worldAttachedLocation != null, "Part.SetParentAbsolute: attached location matrix cannot be null.");
			Precondition.Check(worldAttachedLocation.IsInvertible(), "Part.SetParentAbsolute - Invalid world attached location given.");
			Precondition.ArgumentNotNull(parent, "parent");

			m_SnapToPart = parent;

			// ParentHomeLocation gives us the location that this components anchor node should live
			// at in world coordinates after the transformation that is the result of a Part Group Move..
			// Now we must calculate the TheInHouseProduct, or distance that our anchor
			// node is away from its anchor node in world coordinates, thus when our Part
			// is moved around in space this is the distance from Parent Anchor -> Our Anchor.
			m_RelativeHomeLocation = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
			// The relative home is the attached world location followed by the inverse of the
			// parent's world home. For example, with pure translations, an attachment at (12,0,0)
			// and a parent home at (2,0,0) give (10,0,0).
			m_RelativeHomeLocation.AddTransform(worldAttachedLocation);
			m_RelativeHomeLocation.AddTransform(m_SnapToPart.WorldHomeLocation.Inverse());
		}

		/// <summary>
		/// Property: used to set a parent part with a relative transformation matrix for
		/// where this matrix should live after a SmartPart's world transformation matrix
		/// has been added (thus you set the resultant matrix after a SmartPart move)
		/// </summary>
		/// <param name="parent">the parent part of this part</param>
		public void SetAttachedLocationRelative(IMatrix4x4 relativeAttachedLocation, IPart parent)
		{
			Precondition.Check(relativeAttachedLocation != null, "Part.SetParentRelative: relative transformation maxtrix cannot be null.");
			Precondition.Check(relativeAttachedLocation.IsInvertible(), "Part.SetParentRelative - Invalid relative transformation matrix given.");
			Precondition.ArgumentNotNull(parent, "parent");

			m_SnapToPart = parent;

			// ParentHomeLocation gives us the location that this components anchor node should live
			// at in world coordinates after the transformation that is the result of a Part Group Move..
			// Now we must calculate the TheInHouseProduct, or distance that our anchor
			// node is away from its anchor node in world coordinates, thus when our Part
			// is moved around in space this is the distance from Parent Anchor -> Our Anchor.
			m_RelativeHomeLocation = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
			// The relative location is stored as given, in a new matrix.
			m_RelativeHomeLocation.AddTransform(relativeAttachedLocation);
		}

		/// <summary>
		/// This sets the world transform of the part and fires an event.
		/// </summary>
		public override void SetWorldTransform(IMatrix4x4 newTransform, bool fireEvent)
		{
			// The old transform is cloned before the base call so it is still available for the
			// events after the change.
			IMatrix4x4 oldTransform = this.WorldTransform.Clone();

			base.SetWorldTransform(newTransform, fireEvent);

			// No events fire during setup or when the transform is unchanged, even if fireEvent is
			// true.
			if (!BeingSetup && !oldTransform.Equals(newTransform))
			{
				if (fireEvent)
				{
					EventHub eventHub = EventHubController.Instance[m_PartManager.EventHubKey];

					if (eventHub != null)
					{
						// The region update carries both the new and the old transform.
						eventHub.Events[typeof(UpdateNodeRegion)].Invoke(
								this, new UpdateNodeRegion.Arguments(
										new UpdateNodeRegion.Arguments.Values(m_ParentPartNode,
											  newTransform, oldTransform)));

						eventHub.Events[typeof(HierarchyNodeMoved)].Invoke(
								this, new HierarchyNodeMoved.Arguments(
										new HierarchyNodeMoved.Arguments.Values(
											(HierarchyNodeBase)m_ParentPartNode, newTransform, oldTransform)));
					}
				}
			}
		}

		/// <summary>
		/// Get the node is snap to node is not null
		/// </summary>
		/// <returns>snap to node</returns>
		public IHierarchyPartNode GetSnapToNode()
		{
			if (m_SnapToPart != null)
			{
				// The snap-to part must be a Part whose node is set. Any other IPart
				// implementation fails the invariant.
				Part parentPart = m_SnapToPart as Part;
				Invariant.ObjectNotNull(parentPart, "parentPart");
				Postcondition.ObjectNotNull(parentPart.m_ParentPartNode, "parentPart.m_ParentPartNode");

				return parentPart.m_ParentPartNode;
			}

			return null;
		}

		/// <summary>
		/// Property: Used to set the parent part node beacause of the chicken/egg stuff.
		///			 	where A Part created needs a node reference.
		/// </summary>
		public void SetParentPartNode(IHierarchyPartNode partNode)
		{
			// Null is accepted here, but the highlight and transparency setters later require a
			// node.
			m_ParentPartNode = partNode;
		}

		/// <summary>
		/// Property: Set the ID of this part
		/// </summary>
		/// <param name="newID">The new ID of this part</param>
		public void SetID(string newID)
		{
			Precondition.ArgumentNotNull(newID, "newID");
			Precondition.ArgumentNotEmpty(newID, "newID");

			m_ID = newID;
		}

		/// <summary>
		/// unsets the snap to node so that we reference the world home location
		/// </summary>
		public void SetSnapToNodeToNull()
		{
			// After this call, RelativeHomeLocation and Attached use the world home again.
			m_SnapToPart = null;
		}

		/// <summary>
		/// Hmmm... Property: this is a version of the set that the Part Manager will use when it is doing its job.
		/// </summary>
		public override void SetModelData(IModelData modelData)
		{
			// The base call runs first so that WorldTransform reflects the new model data before
			// it becomes the world home.
			base.SetModelData(modelData);

			// make a copy of the world transform matrix as the world home location
			m_WorldHomeLocation = WorldTransform;

			// This is the only place Loaded becomes true.
			m_Loaded = true;
		}

		/// <summary>
		/// a function to check to see if a given coordinate is within this part's bounding box
		/// </summary>
		/// <param name="newPoint">the point in world coordinates to check</param>
		/// <returns>true if the point is within the part's bounds, false otherwise</returns>
		public bool IsWithinPartBoundary(IPoint3D newPoint)
		{
			Precondition.ArgumentNotNull(newPoint, "newPoint");

			// The point is converted to integer model coordinates before the test.
			IPointInt3D tempPoint = CoordinateConverter.WorldToModel(
				newPoint, this.WorldTransform, this.Size, this.LocalScale);

			// On each axis the coordinate must be above zero and no larger than the size, so
			// exactly zero counts as outside. Scaling both sides by the local scale keeps the
			// comparison for a positive scale and flips it for a negative one.
			return
				(tempPoint.X > 0 && this.LocalScale.X * tempPoint.X <= this.LocalScale.X * this.Size.Width)
				&& (tempPoint.Y > 0 && this.LocalScale.Y * tempPoint.Y <= this.LocalScale.Y * this.Size.Height)
				&& (tempPoint.Z > 0 && this.LocalScale.Z * tempPoint.Z <= this.LocalScale.Z * this.Size.Depth);
		}

		/// <summary>
		/// Get the pivot point at the given location. This is based on if the pivot points
		/// are defaulted.
		/// </summary>
		/// <param name="worldTransform">the new worldTransform</param>
		public IPoint3D GetPivotPointAtLocation(IMatrix4x4 worldTransform)
		{
			Precondition.ArgumentNotNull(worldTransform, "worldTransform");

			// This expects a pivot that has been set. PivotPoint only calls it when m_PivotPoint
			// is non-null.
			IPoint3D oldPoint = CoordinateConverter.ModelToWorld(
				m_PivotPoint, worldTransform, this.Size, this.LocalScale);

			return oldPoint;

		}

		/// <summary>
		/// method to set the classification of this part.  The PartFactory does this later through ReflectionHelper.
		/// Since currently we do not allow changes to an imported part, this method shouldn't ever be necessary.
		/// </summary>
		/// <param name="classification"></param>
		public void SetClassification(string classification)
		{
			Precondition.ArgumentNotNull(classification, "classification");
			Precondition.ArgumentNotEmpty(classification, "classification");

			m_Classification = classification;
		}

        /// <summary>
        /// The requirements for a collapse in PartGroups called for a part to have their
        /// classification removed.  After Expand is called, the classification should be
        /// restored.
        /// </summary>
        public void ResetClassification()
        {
            // After this, IsClassified is false and Classification fails until SetClassification
            // runs again.
            m_Classification = string.Empty;
        }

		private IPoint3D GetMidPoint(ICubeInt3D box)
		{
            // This takes the midpoint on each axis. Dividing by 2.0 keeps fractions, so min 2 and
            // max 7 give 4.5.
            return N3DFactory.PrimitivesFactory.CreatePoint3D((box.MaxPoint.X + box.MinPoint.X) / 2.0,
														 (box.MaxPoint.Y + box.MinPoint.Y) / 2.0,
														 (box.MaxPoint.Z + box.MinPoint.Z) / 2.0);
		}

		#endregion public methods
	}
}
