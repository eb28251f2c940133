using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Quaranor;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.Attachments;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Framework.FileManagement;
using System.Drawing;
using RallaLia.PKM.Events;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using IViewport = RallaLia.Extensibility.KnowledgeObject.IViewport;
using ICamera = RallaLia.Extensibility.KnowledgeObject.Camera.ICamera;
using Color = System.Drawing.Color;

namespace RallaLia.PKM.Extension.ModelEdit.PartsManagement
{
	/// <summary>
	/// Responsible for part insertion operation.
	/// </summary>
	/// <remarks>Part insertion operation needs to be wrapped into Do and Redo events respectively.
	/// Part insertion includes following steps:
	/// <list type="bullet">
	/// <item><description>Extracts part(s) from a *.pif file. <see cref="BeginExtractPartsFromFile"/></description></item>
	/// <item><description>Inserts part(s) into scene.</description></item>
	/// <item><description>Configures part insertion. <see cref="ApplyPartSettings"/></description></item>
	/// </list>
	/// </remarks>
	public class PartsInserter
	{
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="targetContext"></param>
		/// <param name="insertFilePath"></param>
		public PartsInserter(IKnowledgeObjectContext targetContext, string insertFilePath)
		{
			// Both arguments are required; the path is loaded right away, so a bad path fails here
			// and not later during extraction.
			Precondition.ArgumentNotNull(targetContext, "targetContext");
			Precondition.ArgumentNotNull(insertFilePath, "insertFilePath");
			this.m_InsertFilePath = insertFilePath;
			this.m_Context = targetContext;
			// The cast assumes the context is a KnowledgeObjectContext; any other implementation
			// makes this a null dereference.
			object commandObserverKey = (m_Context as KnowledgeObjectContext).EventHubKey;

			ModelDataManager mdm = new ModelDataManager();
			FileFinder info = new FileFinder(m_InsertFilePath, String.Empty, false);
			// Metadata has to be loaded into the data manager before the part manager is built on
			// it and reads parts from the same file.
			mdm.Load(info.Folder, PartManager.GetMetadataVersion(info), null, null);
			m_PartManager = new PartManager(commandObserverKey, mdm);
			m_PartManager.LoadParts(info);
		}

		/// <summary>
		/// Configuration data of parts insertion.
		/// </summary>
		public ReadOnlyCollection<PartInsertSettings> PartInsertSettings
		{
			get { return m_PartInsertSettings.AsReadOnly(); }
		}

		/// <summary>
		/// Return true if parts have been extracted.
		/// </summary>
		public bool ArePartsExtracted
		{
			get { return m_ArePartsExtracted; }
		}

		/// <summary>
		/// Return true if parts have been inserted into the scene.
		/// </summary>
		public bool ArePartsInserted
		{
			get { return m_ArePartsInserted; }
		}

		/// <summary>
		/// Enumerates all attachment relationships removed from the scene.
		/// </summary>
		public List<IAttachRelationship> AttachmentRelationships
		{
			get
			{
				// Readable only while parts are out of the scene, because the list is filled only
				// by RemoveInsertedPartsFromScene.
				Invariant.Check(!ArePartsInserted, "parts must not be still inserted in the scene");
				return m_AttachRelationships;
			}
		}

		/// <summary>
		/// Extract parts from the disk.
		/// </summary>
		public void BeginExtractPartsFromFile()
		{
			// Extraction runs once per instance; a second call would add every part to the scene
			// and to the settings list again.
			Precondition.Check(!m_ArePartsExtracted, "Parts are already extracted.");

			object commandObserverKey = (m_Context as KnowledgeObjectContext).EventHubKey;
			IPart basePart = (m_Context.GetBasePart()) as IPart;
			IHierarchyPartNode basePartNode = basePart.AssociatedHierarchyNode;
			// The ids are taken before any part is added, so they hold only the parts already in
			// the scene, not the ones being inserted.
			List<string> uniqueIDList = GetTransformableUniqueIDs();

			// Load parts into part insertion window and also into the scene
			System.Collections.IEnumerator partsEnumerator = m_PartManager.GetEnumerator();
			while (partsEnumerator.MoveNext())
			{
				// The part manager yields Part objects; the later casts to Part and
				// IWorkspaceObject rely on that.
				IPart insertedPart = partsEnumerator.Current as Part;

				//Resolve uniqueID conflict
				if (uniqueIDList.Contains((insertedPart as Part).Vpc.Id))
				{
					(insertedPart as Part).Vpc.Id = Guid.NewGuid().ToString();
				}

				// The part goes into the context's part manager now, but it joins the workspace,
				// the available parts and the tree children only in EndExtractPartsFromFile.
				m_Context.PartManager.InsertPart(insertedPart, true);

				// Add the part to part tree
				IHierarchyPartNode insertingPartNode = new HierarchyPartNode(insertedPart.ID, insertedPart, m_Context.ActiveConfiguration.HierarchyDataManager.HierarchyRoot, commandObserverKey);
				// The node and the part reference each other, so later code can reach either one
				// from the other.
				insertingPartNode.Part.SetParentPartNode(insertingPartNode);

				// highlight part for the bounding box
				insertingPartNode.Part.HighlightBoundingBox = true;
				insertingPartNode.Part.BoundingBoxColor = DefaultBoundingBoxColor;

				// Add the world home to the parts that has the attach relationship where it is as the child
				IViewport viewport = m_Context.RenderCanvas.ActiveViewport;
				// With a ratio of 0.25 on an 800x600 viewport the point is (200, 450): a quarter
				// in from the left and a quarter up from the bottom in screen coordinates.
				PointF initialPoint = new PointF(viewport.Size.Width * PartPositionRatio, viewport.Size.Height * (1 - PartPositionRatio));
				IMatrix4x4 worldTransform = insertingPartNode.Part.WorldTransform;
				// The view offset is added to the part's own transform from the file rather than
				// replacing it, so the layout within the file is kept.
				worldTransform.AddTransform(GetWorldTransform(initialPoint, viewport));
				insertingPartNode.Part.SetWorldTransform(worldTransform, false);
				// The placed transform becomes the part's world home, so a return to home goes to
				// this view position and not to the file's.
				insertingPartNode.Part.SetWorldHomeLocation(worldTransform);
				// Any parent links carried over from the file are removed first, so the part ends
				// up with exactly one primary parent, the base part.
				m_Context.AttachRelationships.DeleteAllAttachRelationshipsForChild(insertedPart);
				IAttachRelationship attachRelationship = m_Context.AttachRelationships.NewAttachRelationship(AttachRelationshipTypes.Primary, insertedPart, basePartNode.Part);
				// The relative transform is taken after the attachment exists, because the
				// relationship computes it from the current world transforms.
				insertingPartNode.Part.SetAttachedLocationRelative(attachRelationship.RelativeChildTransform, attachRelationship.Parent as IPart);

				foreach (string label in m_Context.ActiveConfiguration.HierarchyDataManager.HierarchyRoot.Details.Labels.GetLabelNames())
				{
					// Every label defined on the hierarchy root is added with an empty value, so
					// ApplyPartSettings can set reference values through SetByLabelName.
					insertingPartNode.Details.Labels.Add(label, String.Empty);
				}

				m_PartInsertSettings.Add(new PartInsertSettings(insertingPartNode, basePartNode, m_Context));
			}

			// Sort the parts by name
			m_PartInsertSettings.Sort(new PartNameComparer());
			// Sorting by name happens after the loop, so the order of the settings does not follow
			// the order of the file.
			m_ArePartsExtracted = true;
		}

		/// <summary>
		/// Commit to the model.
		/// </summary>
		public void EndExtractPartsFromFile()
		{
			// The guard checks only the inserted flag, so after RemoveInsertedPartsFromScene the
			// same parts can be committed again on redo.
			Precondition.Check(!m_ArePartsInserted, "Parts are already inserted");

			foreach (PartInsertSettings settings in m_PartInsertSettings)
			{
				m_Context.KnowledgeObject.AvailableParts.Add(settings.InsertingPart);
				m_Context.ActiveConfiguration.Workspace.Insert(settings.InsertingPart.Part);
				settings.InsertingPart.Parent.Children.Add(settings.InsertingPart);
			}

			m_ArePartsInserted = true;

		}

		/// <summary>
		/// Removes the associated inserted parts from the scene.
		/// In order to remove the parts element from the hierarchy tree, we need to remove the parts element from both the GUI and m_PartManager.
		/// </summary>
		public void RemoveInsertedPartsFromScene()
		{
			Precondition.Check(m_ArePartsInserted, "Parts are not inserted");

			foreach (PartInsertSettings settings in m_PartInsertSettings)
			{
				settings.InsertingPart.Part.HighlightBoundingBox = false;

				m_Context.KnowledgeObject.AvailableParts.Remove(settings.InsertingPart);
				m_Context.ActiveConfiguration.Workspace.Remove(settings.InsertingPart.Part);
				settings.InsertingPart.Parent.Children.Remove(settings.InsertingPart);
				// Removal also clears the part from the context's part manager, undoing InsertPart
				// from extraction, so redo takes the path through EndExtractPartsFromFile only.
				m_Context.PartManager.RemovePart(settings.InsertingPart.Part.ID);

				// The attachments are copied into a read-only snapshot before they are deleted, so
				// removing them does not change the collection being looped over.
				ReadOnlyCollection<IAttachRelationship> removedAttachments = new List<IAttachRelationship>(m_Context.AttachRelationships.GetAttachRelationshipsForChild(settings.InsertingPart.Part)).AsReadOnly();
				foreach (IAttachRelationship attachment in removedAttachments)
				{
					m_Context.AttachRelationships.DeleteAttachRelationship(attachment);
					// Deleted relationships are kept so they can be restored on redo; the list
					// keeps growing with every removal.
					m_AttachRelationships.Add(attachment);
				}
			}

			m_ArePartsInserted = false;
		}

		/// <summary>
		/// Applys the configurations to the inserted parts
		/// </summary>
		public void ApplyPartSettings()
		{
			// Each call adds the prefix again, so calling it twice gives "(inserted) (inserted)
			// name".
			foreach (PartInsertSettings settings in m_PartInsertSettings)
			{
				settings.InsertingPart.Part.Name = PartNamePrefix + settings.InsertingPart.Part.Name;

				if (settings.ReferencePart != null)
				{
					foreach (string label in settings.ReferencePart.Details.Labels.GetLabelNames())
					{
						settings.InsertingPart.Details.Labels.SetByLabelName(label, settings.ReferencePart.Details.Labels.GetByLabelName(label));
					}
					settings.InsertingPart.Details.Links = settings.ReferencePart.Details.Links.DeepCopy();
					foreach (ILink link in settings.InsertingPart.Details.Links.Values)
					{
						// The copied links still point at the reference part; they are pointed
						// back to the inserted node.
						link.NodeReference.ReferenceID = settings.InsertingPart.ID;
					}

					// The constraints are copied into an ArrayList first, so cloning and rebinding
					// them does not change the reference part's collection during the loop.
					ArrayList associatedConstraints = new ArrayList(settings.ReferencePart.Part.AssociatedConstraints);
					// Constraints are copied only when the reference part is unclassified; a
					// classified reference passes on its classification only.
					if (settings.ReferencePart.Part.IsClassified)
					{
						(settings.InsertingPart.Part as Part).SetClassification(settings.ReferencePart.Part.Classification);
					}
					else
					{
						foreach (IConstraint constraint in associatedConstraints)
						{
							if (constraint is IPhysicalConstraint)
							{
								IPhysicalConstraint physicalConstraint = constraint.Clone() as IPhysicalConstraint;
								physicalConstraint.UpdateConstrainedParts(settings.ReferencePart, settings.InsertingPart);
								// An inactive clone clears the active constraint on the inserted
								// part only; the other part of the constraint keeps its own.
								if (physicalConstraint.Active)
								{
									physicalConstraint.ConstrainedPart.Part.ActiveConstraint = physicalConstraint;
									physicalConstraint.StaticPart.Part.ActiveConstraint = physicalConstraint;
								}
								else
								{
									settings.InsertingPart.Part.ActiveConstraint = null;
								}
							}
						}
					}
				}
			}
		}

		// Gets the list of unique ids of voxel parts in the current scene
		private List<string> GetTransformableUniqueIDs()
		{
			List<string> ids = new List<string>();
			// Every part node under the root is collected, whatever its depth.
			foreach (IHierarchyPartNode partNode in (m_Context.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes)).Values)
			{
				ids.Add((partNode.Part as Part).Vpc.Id);
			}
			return ids;
		}

		private IMatrix4x4 GetWorldTransform(PointF screenPoint, IViewport viewport)
		{
			ICamera camera = viewport.ActiveCamera;

			// Make the ClickPoint from a 2D screen coordinate to a 3D location for the one-screen depth
			IPoint3D initialPoint = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(screenPoint.X - viewport.Size.Width / 2.0, viewport.Size.Height / 2.0 - screenPoint.Y, 0);

			// Move the initialPoint to the camera coordinate system
			IMatrix4x4 matrixPointCameraCK = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreateMatrix4x4();
			// The camera transform is applied first and the location-to-target shift after it; the
			// order of AddTransform and AddTranslation changes the result.
			matrixPointCameraCK.AddTransform(camera.Transformation);
			matrixPointCameraCK.AddTranslation(camera.Location.MultiplyByScalar(-1));
			matrixPointCameraCK.AddTranslation(camera.Target);
			IPoint3D pointCameraCK = matrixPointCameraCK.MultiplyPoint(initialPoint);

			// Calculate the Matrix for the remainder of transformation after camera CK
			IMatrix4x4 matrixWorldCameraCK = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreateMatrix4x4();
			matrixWorldCameraCK.AddRotation(KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(0, 1, 0), -viewport.ActiveCamera.Longitude);
			IPoint3D originRight = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(1, 0, 0);
			IMatrix4x4 rotateMatrix = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreateMatrix4x4();
			// The right axis is turned by the same longitude so the latitude tilt is about the
			// camera's current horizontal axis, not the world X axis.
			rotateMatrix.AddRotation(KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(0, 1, 0), -viewport.ActiveCamera.Longitude);
			originRight = rotateMatrix.MultiplyPoint(originRight);
			matrixWorldCameraCK.AddRotation(originRight, viewport.ActiveCamera.Latitude);
			matrixWorldCameraCK.AddRotation(camera.Direction, viewport.ActiveCamera.Rotation);
			// The translation comes last so that the point is placed after the rotations and is
			// not rotated by them.
			matrixWorldCameraCK.AddTranslation(pointCameraCK);

			return matrixWorldCameraCK;
		}

		private class PartNameComparer : IComparer<PartInsertSettings>
		{
			#region IComparer<PartInsertSettings> Members

			public int Compare(PartInsertSettings x, PartInsertSettings y)
			{
				// Null sorts before any non-null item; two nulls return -1, which never compares
				// as equal.
				if (x == null || y == null)
				{
					if (x != null) return 1;
					else return -1;
				}
				return x.InsertingPart.Name.CompareTo(y.InsertingPart.Name);
			}

			#endregion
		}

		private static Dictionary<string, object> m_UsedIds = new Dictionary<string, object>();
		private static readonly float PartPositionRatio = 0.25F;
		private static readonly IColor DefaultBoundingBoxColor = N3DServices.N3DFactory.PrimitivesFactory.CreateColor(Color.White.R, Color.White.G, Color.White.B);
		private static readonly string PartNamePrefix = "(inserted) ";

		private bool m_ArePartsInserted;
		private bool m_ArePartsExtracted;
		private string m_InsertFilePath;
		private IKnowledgeObjectContext m_Context;
		private List<PartInsertSettings> m_PartInsertSettings = new List<PartInsertSettings>();
		private PartManager m_PartManager;
		private List<IAttachRelationship> m_AttachRelationships = new List<IAttachRelationship>();
	}
}
