using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Exceptions;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Mobilizer.API.Hierarchy;
using RallaLia.PKM.N3DServices;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;


namespace RallaLia.PKM.Mobilizer.API.Camera
{
	/// <summary>
	/// Provides methods and properties used to manipulate the mobilizer's Camera.
	/// <para>Currently, only a single camera per mobilizer control is supported.  The CameraProperties class has a reference
	/// to the Mobilizer object.</para>
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("ABC8E4EA-A0A9-4b5b-9457-117C9D7F5BCD")]
    public class CameraProperties : API.Camera.ICameraProperties
    {		 
		public delegate void CameraTransformChangedDelegate(object sender, CameraTransformChangedEventArguments cameraTransformChangedEventArguments);
		/// <summary>
		/// The event notifying subscribers that the Camera transformation has changed.
		/// </summary>
        public event CameraTransformChangedDelegate CameraTransformChanged;

		public delegate void CameraScaleChangedDelegate(object sender, CameraScaleChangedEventArguments cameraScaleChangedEventArguments);
		/// <summary>
		/// The event notifying subscribers that the Camera scale has changed.
		/// </summary>
        public event CameraScaleChangedDelegate CameraScaleChanged;

        /// <summary>
        /// The sender passed to subscribers is this CameraProperties, not the CameraRotator.
        /// </summary>
        public delegate void CameraRotationCompletedDelegate(Object sender, EventArgs args);
        /// <summary>
        /// Occurs when the operation of the CameraRotator is completed
        /// </summary>
        public event CameraRotationCompletedDelegate CameraRotationCompleted;

		/// <summary>
		/// Gets and sets the Camera's transformation.
		/// </summary>
		public TransformationMatrix Transform 
		{
			get 
			{
				return new TransformationMatrix(Context.ActiveViewport.ActiveCamera.Transformation);			 
			}
			set 
			{
				// Setup our event args to be consumed by any subscribers of our event.
				TransformationMatrix prevTransformation = new TransformationMatrix(Context.ActiveViewport.ActiveCamera.Transformation);

				// Reset the value of the transform.
				Context.ActiveViewport.ActiveCamera.Transformation = value.ConvertToPixel3Matrix();

				// The previous matrix is read before the assignment, so subscribers receive both
				// old and new values. The event fires on every assignment, even when the value is
				// unchanged.
				if (CameraTransformChanged != null)
				{
					CameraTransformChangedEventArguments cameranTransformEventArgs = 
						new CameraTransformChangedEventArguments(prevTransformation, value);
					CameraTransformChanged(this, cameranTransformEventArgs); 
				}
			}
		}


        /// <summary>
        /// Get/Set the scale of the view.
        /// </summary> 
		public double Scale
		{
            get
            {
                return m_ParentMobilizer.KnowledgeObjectContext.ActiveViewport.ActiveCamera.Zoom;
            }
			// Only this setter raises CameraScaleChanged. SetZoom, SetZoomLevel and the zoom
			// events change the zoom without raising it.
			set
			{
                // Setup our event args to be consumed by any subscribers of our event.
                double prevScale = m_ParentMobilizer.KnowledgeObjectContext.ActiveViewport.ActiveCamera.Zoom;

                // Reset the value of the transform.
                m_ParentMobilizer.KnowledgeObjectContext.ActiveViewport.ActiveCamera.Zoom = value;

				// 
				// We only want to invoke the delegate if a zoom level is set, and not calculated
				// by some other means.
				//
				if (CameraScaleChanged != null)
                {
                    CameraScaleChangedEventArguments cameraTransformEventArgs =
                        new CameraScaleChangedEventArguments(prevScale, value);
                    CameraScaleChanged(this, cameraTransformEventArgs);
                }
            }
		}

        /// <summary>
        /// Determines how to render images taken from the 3D scene, when drawing them to the 2D backbuffer surface.
        /// TRUE = Near parts are drawn first, and you can see parts "through" other parts.
        /// FALSE = Near parts are drawn last, and you cannot see parts "through" other parts.
        /// </summary>
        public bool RenderNearPartsFirst
        {
            get
            {
                return m_ParentMobilizer.KnowledgeObjectContext.ActiveViewport.ActiveCamera.UseZOrder;
            }
            set
            {
                m_ParentMobilizer.KnowledgeObjectContext.ActiveViewport.ActiveCamera.UseZOrder = value;
            }
        }

        /// <summary>
        /// Gets or sets the target vector of the view.  The vector indicates
        /// the point in 3D space where the camera is pointed.
        /// </summary>
        public HomogenousVector Target
        {
            get
            {
                return new HomogenousVector(m_ParentMobilizer.KnowledgeObjectContext.ActiveViewport.ActiveCamera.Target);
            }
            set
            {
				m_ParentMobilizer.KnowledgeObjectContext.ActiveViewport.ActiveCamera.Target = value.ConvertToPixel3Point3D();
            }
        }

        /// <summary>
        /// Get/Set the longitude for the Camera.
        /// </summary>
        public double Longitude
        {
            get
            {
                return Context.ActiveViewport.ActiveCamera.Longitude;
            }
            // Unlike Transform, the Longitude, Latitude, Location and Target setters raise no
            // change event.
            set
            {
                Context.ActiveViewport.ActiveCamera.Longitude = value;
            }
        }

        /// <summary>
        /// Get/Set the latitude for the Camera.
        /// </summary>
        public double Latitude
        {
            get
            {
                return Context.ActiveViewport.ActiveCamera.Latitude;
            }
            set
            {
                Context.ActiveViewport.ActiveCamera.Latitude = value;
            }
        }

        /// <summary>
        /// Gets and sets the location of the Camera.
        /// </summary>
        public HomogenousVector Location
        {
            get
            {
                return new HomogenousVector(Context.ActiveViewport.ActiveCamera.Location);
            }
            set
            {
                Context.ActiveViewport.ActiveCamera.Location = value.ConvertToPixel3Point3D();
            }
        }

        /// <summary>
        /// Gets the current camera up vector.
        /// </summary>
        public HomogenousVector Up
        {
            get
            {
                return new HomogenousVector(Context.ActiveViewport.ActiveCamera.Up);
            }
        }

        /// <summary>
        /// Gets the current camera right vector.
        /// </summary>
        public HomogenousVector Right
        {
            get
            {
                return new HomogenousVector(Context.ActiveViewport.ActiveCamera.Right);
            }
        }
        /// <summary>
        /// Gets the current camera direction vector.
        /// </summary>
        public HomogenousVector Direction
        {
            get
            {
                return new HomogenousVector(Context.ActiveViewport.ActiveCamera.Direction);
            }
        }

        internal CameraProperties(Mobilizer parentMobilizer)
        {
            Precondition.Check(parentMobilizer != null, "Illegal to create CameraManipulator with a null Mobilizer parent.");
            m_ParentMobilizer = parentMobilizer;
            // Each instance owns its rotator. Orbit completion is re-raised as
            // CameraRotationCompleted with this object as sender.
            m_CameraRotator = new CameraRotator();
            m_CameraRotator.CameraOrbitCompleted += new CameraRotator.CameraOrbitCompletedDelegate(OnCameraOrbitCompleted);
        }

        internal void LookAt(HierarchyNodeProperties node)
		{
		}

		/// <summary>
		/// Adds a rotation component to the existing camera transformation
		/// </summary>
		/// <param name="axisX">The x-axis value to be used for rotation.</param>
		/// <param name="axisY">The y-axis value to be used for rotation.</param>
		/// <param name="axisZ">The z-axis value to be used for rotation.</param>
		/// <param name="angle">The angle in degrees to rotate about the axis specified.</param>
		public void AddRotation(double axisX, double axisY, double axisZ, double angle)
		{
			if (this.Transform != null)
			{
				// This is a read-modify-write through the Transform setter, so
				// CameraTransformChanged is raised with the matrix before the rotation.
				this.Transform = this.Transform.AddRotation(axisX, axisY, axisZ, angle);
			}
		}

		/// <summary>
		/// Adds a translation component to the existing camera transformation
		/// </summary>
		/// <param name="x">The x-axis value to be used for translation.</param>
		/// <param name="y">The y-axis value to be used for translation.</param>
		/// <param name="z">The z-axis value to be used for translation.</param>
		public void AddTranslation(double x, double y, double z)
		{
			if (this.Transform != null)
			{
				this.Transform = this.Transform.AddTranslation(x, y, z);
			}
		}

		/// <summary>
		/// Sets the location of the camera
		/// </summary>
		/// <param name="x">The x-axis location of the camera in world coordinate space.</param>
		/// <param name="y">The y-axis location of the camera in world coordinate space.</param>
		/// <param name="z">The z-axis location of the camera in world coordinate space.</param>
		public void SetLocation(double x, double y, double z)
		{
			if (this.Transform != null)
			{
				this.Transform = this.Transform.SetLocation(x, y, z);
			}
		}

		/// <summary>
		/// Zoom a specified region on the view port.
		/// </summary>
		/// <param name="leftX"></param>
		/// <param name="rightX"></param>
		/// <param name="lowerY"></param>
		/// <param name="upperY"></param>
		public void SetZoom(int leftX, int rightX, int lowerY, int upperY)
		{
			// The region is scaled up by the smaller of the two ratios, so it fits in both
			// directions. Example: an 800x600 viewport and a 200x100 region give 4 and 6, so the
			// scale is 4. The operands are doubles, so a zero-width region gives infinity rather
			// than throwing.
			double xScale = (double)Context.ActiveViewport.Size.Width / (double)(rightX - leftX);
			double yScale = (double)Context.ActiveViewport.Size.Height / (double)(upperY - lowerY);

			double scale = Math.Min(xScale, yScale);
			// Integer division truncates the center toward zero, which can be half a pixel off for
			// odd sums.
			Point center = new Point((rightX + leftX) / 2, (upperY + lowerY) / 2);

			try
			{
                Context.ActiveViewport.ActiveCamera.ScaleScene(scale, center, Context);
			}
			catch (ZoomLevelExceededException)
			{
                Context.ActiveViewport.ActiveCamera.Zoom = Math.Min(Context.ActiveViewport.ActiveCamera.MaximumZoom,
                    Context.ActiveViewport.ActiveCamera.GetMaxScaling(Context));
			}
			catch (ZoomLevelLowerLimitExceededException)
			{
                Context.ActiveViewport.ActiveCamera.Zoom = Context.ActiveViewport.ActiveCamera.MinimumZoom;
			}
		}

		/// <summary>
		/// Gets the minimum zoom level allowed on the camera.
		/// </summary>
		public double MinimumZoom
		{
			get { return Context.ActiveViewport.ActiveCamera.MinimumZoom; }
		}

		/// <summary>
		/// Gets the maximum zoom level allowed on the camera.
		/// </summary>
		public double MaximumZoom
		{
			get { return Context.ActiveViewport.ActiveCamera.MaximumZoom; }
		}


		/// <summary>
		/// Sets the zoomLevel of our camera to a particular magnification.
		/// </summary>
		/// <param name="zoomLevel"></param>
		public void SetZoomLevel(double zoomLevel)
		{
			// RenderCanvas must be a Windows Forms Control; otherwise the cast yields null and the
			// invariant fails.
			Control canvasControl = (Context.RenderCanvas as Control);
			Invariant.ObjectNotNull(canvasControl, "canvas");

			// Zoom towards the center of the control.
			Point zoomPoint = new Point(canvasControl.Width / 2, canvasControl.Height / 2);

			// Convert 'zoom Level' to scale factor.
			double zoomScaleFactor = zoomLevel / Context.ActiveViewport.ActiveCamera.Zoom;

			try
			{
				Context.ActiveViewport.ActiveCamera.ScaleScene(zoomScaleFactor, zoomPoint, Context);
			}
			catch (ZoomLevelExceededException)
			{
                // Same clamping as in SetZoom. The upper bound is the smaller of MaximumZoom and
                // the camera's computed maximum scaling.
                Context.ActiveViewport.ActiveCamera.Zoom = Math.Min(Context.ActiveViewport.ActiveCamera.MaximumZoom,
                    Context.ActiveViewport.ActiveCamera.GetMaxScaling(Context));
			}
			catch (ZoomLevelLowerLimitExceededException)
			{
                Context.ActiveViewport.ActiveCamera.Zoom = Context.ActiveViewport.ActiveCamera.MinimumZoom;
			}
		}

		/// <summary>
		/// Moves the camera to a position relative to the center of the model.
		/// </summary>
		/// <param name="presetCameraLocation"></param>
		public void MoveToPresetLocation(CameraPresets presetCameraLocation)
		{
            // Any preset not matched by the switch keeps this default PresetViews value.
            PresetViews selectedView = new PresetViews();

			switch (presetCameraLocation)
			{
                case CameraPresets.Back: selectedView = PresetViews.Back; break;
                case CameraPresets.Bottom: selectedView = PresetViews.Bottom; break;
                case CameraPresets.Left: selectedView = PresetViews.Left; break;
                case CameraPresets.Right: selectedView = PresetViews.Right; break;
                case CameraPresets.Top: selectedView = PresetViews.Top; break;
            }

            Context.ActiveViewport.ActiveCamera.ActivatePresetView(selectedView);
		}

		/// <summary>
		/// Specifies a viewport region to zoom onto
		/// </summary>
		/// <param name="region"></param>
        public void ZoomToRegion(System.Drawing.Rectangle region)
		{
            // The zoom is canter on the center of the specified region
			Point zoomCenter = new Point((region.Left + region.Right) / 2, (region.Top + region.Bottom) / 2);
            // This uses RenderViewport.Size, while SetZoom uses ActiveViewport.Size. A zero-height
            // or zero-width region gives an infinite ratio.
            double zoom = Math.Min(  Context.ActiveViewport.RenderViewport.Size.Width / (double)region.Width,
                                     Context.ActiveViewport.RenderViewport.Size.Height  / (double)region.Height);

            ChangeZoom.Arguments.Values zoomRegionArgs = new ChangeZoom.Arguments.Values(
                            Context.ActiveViewport.ActiveCamera,
                            zoom,
                            true, //useScreenPosition,
                            zoomCenter, //zoomCenter
                            Context //context
                            );
            // The zoom is not applied to the camera here. It is raised as a ChangeZoom event on
            // this mobilizer's event hub, and the handlers registered there perform it.
            EventHubController.Instance[m_ParentMobilizer.EventHubKey].Events[typeof(ChangeZoom)].Invoke(this, new ChangeZoom.Arguments(zoomRegionArgs));
		}
        /// <summary>
        /// Zooms to the actual rectantangle. 
        /// </summary>
        /// <param name="rectangle">Actual rectangle</param>
        public void ZoomToRectangle(Rectangle rectangle)
        {
            // The API Rectangle is copied field by field into a System.Drawing.Rectangle, because
            // ZoomToRegion takes that type.
            System.Drawing.Rectangle actualRect = new System.Drawing.Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height); 
            ZoomToRegion(actualRect);
        }

        /// <summary>
        /// Zooms to the bounding box of these nodes.  Note that this isn't as reliable as ZoomToRegion.
        /// The nodes' bounding boxes may appear to be not fully fit in the zoomed area, especially when the the regin includes
        /// a very large node and another very small nodes appear to be big in the current camera direction.  To rely on the 
        /// correctness of the zooming, use ZoomToRegion() instead.
        /// </summary>
        /// <param name="nodeIDs">an array of hierarchy nodes</param>
        public void ZoomToBoundingBox(ArrayList nodeIDs)
        {
            Invariant.ObjectNotNull(Context, "Context");
            // A null or empty list does nothing. A non-empty list whose IDs all fail to resolve
            // still yields an empty collection, and GetBoundingBox then fails its ArgumentRange
            // precondition.
            if (nodeIDs != null && nodeIDs.Count > 0)
            {
                // get the bounding box
                IHierarchyNodeCollection nodeCollection = GetPartNodeCollectionFromIDs(nodeIDs);
                ICube3D boundingBox = GetBoundingBox(nodeCollection);

                // zoom
                CameraZoomer.ZoomToBoundingBox(boundingBox, Context.ActiveViewport, Context.ActiveViewport.ActiveCamera);
            }
        }

        /// <summary>
        /// Positions the camera to look at a node in the hierarchy.
        /// </summary>
        /// <param name="nodeID"></param>
        public void RotateToNode(string nodeID)
        {
            // The ID is translated through the file loader before lookup. An ID that does not
            // resolve leaves the camera untouched.
            IHierarchyNode hierarchyNode = Context.ActiveConfiguration.HierarchyDataManager.FindNode(
                                        API.Hierarchy.NodeIDTranslation.GetCurrentNodeID(nodeID, m_ParentMobilizer.FileLoader));
            if (hierarchyNode != null)
            {
                // Construct the HierarchyNodeProperties to use it to rotate to node
                API.Hierarchy.HierarchyNodeProperties hierarchyNodeProps = new API.Hierarchy.HierarchyNodeProperties(hierarchyNode, m_ParentMobilizer);

                // Orbit the camera, WITHOUT zooming.
                m_CameraRotator.OrbitToLookAt(hierarchyNodeProps, Context); 
            }
        }

        /// <summary>
        /// Orbits the camera so that it looks at a certain position in the scene.  Zoom is not changed.
        /// </summary>
        /// <param name="x">Position x</param>
        /// <param name="y">Position y</param>
        /// <param name="z">Position z</param>
        public void RotateToPosition(double x, double y, double z)
        {
            m_CameraRotator.OrbitToLookAt(
                N3DServices.N3DFactory.PrimitivesFactory.CreatePoint3D(x, y, z),
                Context);
        }

        /// <summary>
        /// Centers the nodes to the middle of the view port without changing the zooming.
        /// This operation is NON_UNDOALBE.
        /// </summary>
        /// <param name="nodeIDs">An array of hierarchy node IDs</param>
        public void CenterNodes(ArrayList nodeIDs)
        {
            // The call silently does nothing if the context, viewport or camera is missing. A null
            // ID list still passes an empty collection to CenterParts.
            if (Context != null && Context.ActiveViewport != null && Context.ActiveViewport.ActiveCamera != null)
            {
                IHierarchyNodeCollection nodeCollection = GetPartNodeCollectionFromIDs(nodeIDs);
                Context.ActiveViewport.ActiveCamera.CenterParts(Context, nodeCollection);
            }
        }
        /// <summary>
        /// Gets the rectanlge region of the specified node.  If the node is branch node, the union of its all
        /// descendants' bounding nodes rectable will be returned.
        /// </summary>
        /// <param name="nodeID">a node's ID</param>
        /// <returns></returns>
        public Rectangle GetNodeRectangle(string nodeID)
        {
            return new Rectangle(GetNodeBounds(nodeID));
        }
        /// <summary>
        /// Gets the rectanlge region of the specified node.  If the node is branch node, the union of its all
        /// descendants' bounding nodes rectable will be returned.
        /// </summary>
        /// <param name="nodeID">a node's ID</param>
        /// <returns></returns>
        public System.Drawing.Rectangle GetNodeBounds(string nodeID)
        {
            IHierarchyNode node = Context.ActiveConfiguration.HierarchyDataManager.FindNode(
                NodeIDTranslation.GetCurrentNodeID(nodeID, m_ParentMobilizer.FileLoader));
            // An unknown ID returns Rectangle.Empty rather than throwing.
            if (node == null)
                return System.Drawing.Rectangle.Empty;

            // The result starts from a fresh rectangle from CreateRect2D, and each part's bounds
            // are unioned into it.
            IRect2D noderect = Context.N3DFactory.PrimitivesFactory.CreateRect2D();

            IHierarchyPartNode partNode = node as IHierarchyPartNode;
            if (partNode != null)
            {
                noderect = noderect.Union(Context.ActiveConfiguration.Workspace.GetBoundingRectangle(partNode.Part));
            }
            else
            {
                IHierarchyBranchNode branchNode = node as IHierarchyBranchNode;

                // This selector is PartNodes alone, while GetPartNodeCollectionFromIDs combines it
                // with DescendantNodesOnly.
                foreach (IHierarchyPartNode part in branchNode.Enumerate(
                    NodeCollector.Selector.PartNodes))
                {
                    noderect = noderect.Union(Context.ActiveConfiguration.Workspace.GetBoundingRectangle(part.Part));
                }
            }

            return new System.Drawing.Rectangle(noderect.Left, noderect.Top, noderect.Width, noderect.Height);
        }

		protected RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext Context
		{			 
			get
			{
                // Every access re-reads the mobilizer's context, so the viewport and camera that
                // are active at the time of the call are the ones used.
                Precondition.Check(m_ParentMobilizer != null, "Null Mobilizer Control reference");
                return m_ParentMobilizer.KnowledgeObjectContext;
			}
		}

        private void OnCameraOrbitCompleted(Object sender, EventArgs args)
        {
            if (CameraRotationCompleted != null)
            {
                CameraRotationCompleted(this, args);
            }
        }
        /// <summary>
        /// Assistant method, get part nodes collection from node IDs - for a branch node id, codes will 
        /// enumrate all the part node in that branch node.
        /// </summary>
        /// <param name="nodeIDs">node IDs</param>
        /// <returns></returns>
        private IHierarchyNodeCollection GetPartNodeCollectionFromIDs(ArrayList nodeIDs)
        {
            IHierarchyNodeCollection nodeCollection = new HierarchyNodeCollection();
            if (nodeIDs != null)
            {
                // Every element must be a string: foreach casts each item and throws
                // InvalidCastException on anything else. IDs with no matching node are skipped
                // without error.
                foreach (string id in nodeIDs)
                {
                    Invariant.ObjectNotNull(m_ParentMobilizer, "m_ParentMobilizer");
                    Invariant.ObjectNotNull(Context.ActiveConfiguration, "The active configuration cannot be null.");
                    Invariant.Check(Context.ActiveConfiguration.HierarchyDataManager != null, "The hierarchy data manager cannot be null.");
                    IHierarchyNode hierarchyNode = Context.ActiveConfiguration.HierarchyDataManager.FindNode(
                        NodeIDTranslation.GetCurrentNodeID(id, m_ParentMobilizer.FileLoader));
                    if (hierarchyNode != null)
                    {
                        // A branch ID expands to its part nodes. Any other node is added as it is.
                        // The Contains checks key on ID, so overlapping branches or repeated IDs
                        // add each node once, keeping the first occurrence.
                        if (hierarchyNode is IHierarchyBranchNode)
                        {
                            foreach (IHierarchyPartNode child in (hierarchyNode as IHierarchyBranchNode)
                                    .Enumerate(NodeCollector.Selector.DescendantNodesOnly & NodeCollector.Selector.PartNodes))
                            {
                                if (!nodeCollection.Contains(child.ID))
                                {
                                    nodeCollection.Add(child);
                                }
                            }
                        }
                        else
                        {
                            if (!nodeCollection.Contains(hierarchyNode.ID))
                            {
                                nodeCollection.Add(hierarchyNode);
                            }
                        }
                    }
                }
            }
            return nodeCollection;
        }
        /// <summary>
        /// Get a bounding box of these hierarchy nodes.
        /// </summary>
        /// <param name="nodes">hierarchy nodes</param>
        /// <returns></returns>
        private ICube3D GetBoundingBox(IHierarchyNodeCollection nodes)
        {
            Precondition.ArgumentNotNull(nodes, "nodes");
            Precondition.ArgumentRange(nodes.Count > 0, "nodes");

            // initialize all the boundaries
            double minX = double.MaxValue;
            double minY = double.MaxValue;
            double minZ = double.MaxValue;
            double maxX = double.MinValue;
            double maxY = double.MinValue;
            double maxZ = double.MinValue;

            foreach (IHierarchyNode node in nodes.Values)
            {
                ICube3D bbox = node.WorldBoundingBox;

                minX = (bbox.MinPoint.X < minX) ? bbox.MinPoint.X : minX;
                minY = (bbox.MinPoint.Y < minY) ? bbox.MinPoint.Y : minY;
                minZ = (bbox.MinPoint.Z < minZ) ? bbox.MinPoint.Z : minZ;

                maxX = (bbox.MaxPoint.X > maxX) ? bbox.MaxPoint.X : maxX;
                maxY = (bbox.MaxPoint.Y > maxY) ? bbox.MaxPoint.Y : maxY;
                maxZ = (bbox.MaxPoint.Z > maxZ) ? bbox.MaxPoint.Z : maxZ;
            }

            return N3DServices.N3DFactory.PrimitivesFactory.CreateCube3D(
                N3DServices.N3DFactory.PrimitivesFactory.CreatePoint3D(minX, minY, minZ),
                N3DServices.N3DFactory.PrimitivesFactory.CreatePoint3D(maxX, maxY, maxZ));
        }
		
        private IPoint3D CartesianToSpherical(IPoint3D targetToCamera)
		{
			// A spherical coordinate consists of the following:
			// 1) The lattitude angle as measured from the z-axis ("Theta").  In order to handle descent from 
			// perfect vertical view,  we actually measure the angle from the y-z-axis.
			// 2) The longitude angle as measured from the x-axis ("Phi").

            IPoint3D unitTargetToCamera = m_N3DFactory.PrimitivesFactory.CreatePoint3D(
				targetToCamera.X, targetToCamera.Y, targetToCamera.Z);
            unitTargetToCamera.Normalize();

            // X receives longitude and Y latitude, both in degrees. Z is never assigned.
            IPoint3D position = m_N3DFactory.PrimitivesFactory.CreatePoint3D();

            double lengthInXZPlane = Math.Sqrt(unitTargetToCamera.X * unitTargetToCamera.X +
                unitTargetToCamera.Z * unitTargetToCamera.Z);
            // double.Epsilon is the smallest positive double, so this branch is taken only when X
            // and Z are both zero or subnormal. That is a straight up or down view, where
            // longitude is undefined; it is set to 0, and latitude to +90 or -90 by the sign of Y.
            if (lengthInXZPlane < double.Epsilon)
            {
                position.X = 0;
                if (targetToCamera.Y >= 0)
                    position.Y = 90f;
                else
                    position.Y = -90f;
            }
            else
            {
                double invLengthInXZPlane = 1f / lengthInXZPlane;
                double xOverLength = unitTargetToCamera.X * invLengthInXZPlane;
                // Rounding can push the ratio slightly outside [-1, 1], where Math.Asin returns
                // NaN, so it is clamped first.
                if (xOverLength < -1.0f)
                {
                    System.Diagnostics.Trace.WriteLine("InteractionTool::CartesianToSpherical - Invalid number passed into Asin(), capped to -1: "
                        + xOverLength.ToString());
                    xOverLength = -1.0f;
                }
                else if (xOverLength > 1.0f)
                {
                    System.Diagnostics.Trace.WriteLine("InteractionTool::CartesianToSpherical - Invalid number passed into Asin(), capped to 1: "
                        + xOverLength.ToString());
                    xOverLength = 1.0f;
                }

                // Asin alone covers only -90..90, so the sign of Z picks the half circle. Example:
                // (0,0,-1) gives 0, (0,0,1) gives 180, and (1,0,0) gives 90. 180 minus Asin can
                // reach 270, which EquivalentAngle folds to -90.
                if (unitTargetToCamera.Z <= 0)
                {
                    position.X = EquivalentAngle((Math.Asin(xOverLength))
                        * 180f / Math.PI);
                }
                else
                {
                    position.X = EquivalentAngle((Math.PI - Math.Asin(xOverLength))
                        * 180f / Math.PI);
                }
                // Y of a unit vector is already within [-1, 1], so latitude lies in -90..90.
                position.Y = EquivalentAngle((Math.Asin(unitTargetToCamera.Y)) * 180f / Math.PI);
            }

            return position;
		}

        private double EquivalentAngle(double angle)
        {
            if (Math.Abs(angle) <= 180.0f)
                return angle;

            // C# % keeps the dividend's sign, so the remainder lies in (-360, 360) and one shift
            // brings it into [-180, 180]. Example: 190 becomes -170, -450 becomes -90, and 540
            // becomes 180.
            double adjustedAngle = angle % 360;
            if (adjustedAngle < -180.0f)
                adjustedAngle += 360.0f;
            else if (adjustedAngle > 180.0f)
                adjustedAngle -= 360.0f;
            return adjustedAngle;
        }

        private Mobilizer m_ParentMobilizer;
        private CameraRotator m_CameraRotator;
        /// <summary>
        /// This static field is initialized once for the type and shared by every instance, unlike
        /// Context, which is read per call.
        /// </summary>
        private static RallaLia.Extensibility.N3D.I3DFactory m_N3DFactory = KnowledgeObjectContext.N3DFactory;
	}
}
