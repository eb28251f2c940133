/*
 * Wraps an IPart as a leaf node of the hierarchy, forwarding name, visibility, highlight, size and
 * bounding data to the part, and guarding most members against use after disposal. Changes that
 * others must see are raised through the event hub that EventHubController holds under
 * EventHubKey: a name change goes through OnNodeNameChanged, and a visibility change raises
 * UpdateNodeRegion and NodeVisibilityChanged. Whether the part counts as attached, and how
 * ReturnToHome behaves, depend on whether the part's snap-to node lies in the primary canvas's
 * target workspace. Setup calls reach the base node first and the part second.
 */
using System;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.ClippingManagement;
using RallaLia.PKM.N3DServices;
using static RallaLia.PKM.N3DServices.N3DFactory;

namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement
{
    public class HierarchyPartNode : HierarchyNodeBase, IHierarchyPartNode
    {
        #region Data members
        /// <summary>
        /// Per-element tolerance used by IsMatrixSimilar when comparing two matrices.
        /// </summary>
        private static readonly Double EPSILON = 0.005;
        private IPart m_Part;

        #endregion Data members

        public override System.String ToString()
        {
            // Goes through the Part getter, so it carries that getter's disposal check.
            return Part.Details.Name;
        }

        #region Properties
        public IPart Part
        {
            get
            {
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(String.Empty);
                }

                return m_Part;
            }
        }

        public override IPartDetails Details
        {
            get
            {
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(String.Empty);
                }

                return m_Part.Details;
            }
        }

        public override String Name
        {
            get 
            {
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(String.Empty);
                }

                return m_Part.Name;
            }
            set
            {
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(String.Empty);
                }

                // The new name is written, and the change notice raised, only when it differs from
                // the current name, so assigning the same name raises nothing.
                string oldName = m_Part.Name;
                Precondition.ArgumentNotNull(oldName, "HierarchyPartNode.Name");
                if (!oldName.Equals(value))
                {
                    m_Part.Name = value;

                    OnNodeNameChanged();
                }
            }
        }

        public override Boolean Visible
        {
            get 
            {
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(String.Empty);
                }

                return m_Part.Visible;
            }
            set
            {
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(String.Empty);
                }

                // EventHubKey must be set before visibility can be changed; reading Visible does
                // not need it.
                Precondition.ObjectNotNull(this.EventHubKey, "HierarchyPartNode.Visible->EventHubKey");

                // Set the value to the Part
                if (m_Part.Visible != value)
                {
                    var targetHub = EventHubController.Instance[this.EventHubKey];
                    Invariant.ObjectNotNull(targetHub, "eventHub");

                    // While NodeBeingSet is true, the part's flag is left unchanged and no region
                    // update is raised, but the visibility event below is still raised.
                    if (!NodeBeingSet)
                    {
                      m_Part.Visible = value;
                      // The part's current world transform is passed as both transforms of the
                      // UpdateNodeRegion arguments.
                      IMatrix4x4 newXForm = this.Part.WorldTransform;
                      targetHub.Events[ typeof(UpdateNodeRegion) ].Invoke
                          (this, new UpdateNodeRegion.Arguments(
                              new UpdateNodeRegion.Arguments.Values(
                                  this, newXForm, newXForm)));                        

                    }

                    // Notify listeners that the visibility has changed.
                    targetHub.Events[typeof(NodeVisibilityChanged)].Invoke(this,
                                    new NodeVisibilityChanged.Arguments(
                                            new NodeVisibilityChanged.Arguments.Values(this, !value)));
                }
            }
            
        }

        public override Boolean Attached
        {
            get
            {
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(String.Empty);
                }

                IHierarchyPartNode homeNode = m_Part.GetSnapToNode();
                IKnowledgeObjectContext kocContext = this.Parent.KnowledgeObjectContext;

                // When the snap-to node's part is outside the primary canvas's target workspace,
                // attachment is judged by IsWorldTransformsSimilar on the part instead of by its
                // Attached flag. With no snap-to node, the flag is used.
                if(homeNode != null && !kocContext.PrimaryCanvas.TargetWorkspace.Contains(homeNode.Part))
                {
                    return m_Part.IsWorldTransformsSimilar();
                }

                return m_Part.Attached;
            }
        }

        public override ICubeInt3D BoundingBox
        {
            get
            {
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(String.Empty);
                }

                return m_Part.BoundingBox;
            }
        }

        public override ICube3D WorldBoundingBox
        {
            get
            {
                // Starting min at MaxValue and max at MinValue lets the first corner set both
                // bounds; with no corners, the returned cube has min above max.
                double xMin = System.Double.MaxValue;
                double yMin = System.Double.MaxValue;
                double zMin = System.Double.MaxValue;
                double xMax = System.Double.MinValue;
                double yMax = System.Double.MinValue;
                double zMax = System.Double.MinValue;

                // ClippingDataManager turns the transform from Hack.GetVpc into corner points, and
                // the box is the per-axis min and max over those points.
                var xForm = Hack.GetVpc(m_Part);

                IVector4[] boundingBoxList = ClippingDataManager.GetBoundingCornerPoints(xForm).ToArray();

                foreach (IVector4 corner in boundingBoxList)
                {
                    xMin = Math.Min(corner.X, xMin);
                    yMin = Math.Min(corner.Y, yMin);
                    zMin = Math.Min(corner.Z, zMin);

                    xMax = Math.Max(corner.X, xMax);
                    yMax = Math.Max(corner.Y, yMax);
                    zMax = Math.Max(corner.Z, zMax);
                }

                IPoint3D stMin = PrimitivesFactory.CreatePoint3D(xMin, yMin, zMin);
                IPoint3D stMax = PrimitivesFactory.CreatePoint3D(xMax, yMax, zMax);

                return PrimitivesFactory.CreateCube3D(stMin, stMax);

            }
        }

        public override ICube3D WorldHomeBoundingBox
        {
            get
            {
                double xMin = 0;
                double yMin = 0;
                double zMin = 0;
                // Size minus one gives the last voxel index on each axis, so a part 10 voxels wide
                // spans x from 0 to 9 before transformation.
                double xMax = m_Part.Size.Width - 1;
                double yMax = m_Part.Size.Height - 1;
                double zMax = m_Part.Size.Depth - 1;

                var home = m_Part.WorldHomeLocation;
                double[] xs = { xMin, xMax };
                double[] ys = { yMin, yMax };
                double[] zs = { zMin, zMax };
                xMin = yMin = zMin = System.Double.MaxValue;
                xMax = yMax = zMax = System.Double.MinValue;

                // All eight transformed corners are used. Taking min and max per axis keeps
                // min<=max even when the home transform rotates or mirrors an axis.
                for (int i = 0; i < 8; i++)
                {
                    // Bits 0, 1 and 2 of i pick the x, y and z end of the box. For example, i = 5
                    // (binary 101) gives the corner (xMax, yMin, zMax), and i from 0 to 7 covers
                    // each corner once.
                    IPoint3D corner = home.MultiplyPoint(N3DFactory.PrimitivesFactory.CreatePoint3D(xs[i & 1], ys[(i >> 1) & 1], zs[(i >> 2) & 1]));
                    xMin = Math.Min(corner.X, xMin);
                    yMin = Math.Min(corner.Y, yMin);
                    zMin = Math.Min(corner.Z, zMin);
                    xMax = Math.Max(corner.X, xMax);
                    yMax = Math.Max(corner.Y, yMax);
                    zMax = Math.Max(corner.Z, zMax);
                }

                IPoint3D stMin = PrimitivesFactory.CreatePoint3D(xMin, yMin, zMin);
                IPoint3D stMax = PrimitivesFactory.CreatePoint3D(xMax, yMax, zMax);

                return PrimitivesFactory.CreateCube3D(stMin, stMax);
            }
        }

        public override int VoxelCount
        {
            get
            {
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(String.Empty);
                }

                return m_Part.VoxelCount;
            }
        }


        public bool Highlighted
        {
            get
            {
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(String.Empty);
                }

                return m_Part.Highlighted;
            }
            set
            {
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(String.Empty);
                }

                m_Part.Highlighted = value ;
            }
        }

        /// <summary>
        /// Stored on the node only and not forwarded to the part; the constructor sets it false.
        /// </summary>
        public bool MaintainHighlightInContextView { get; set; }

        #endregion Properties

        #region Node post-construction setup

        public override void BeginNodeSetup()
        {
            if (m_IsDisposed)
            {
                throw new ObjectDisposedException(String.Empty);
            }

            // The base node is set up before the part, and EndNodeSetup likewise finishes the base
            // before the part.
            base.BeginNodeSetup();
            m_Part.BeginSetup();
        }

        public override void EndNodeSetup()
        {
            if (m_IsDisposed)
            {
                throw new ObjectDisposedException(String.Empty);
            }

            base.EndNodeSetup();
            m_Part.EndSetup();
        }

        #endregion

        #region Constructors and destructors

        public HierarchyPartNode ( String ID, IPart part, IHierarchyBranchNode parent, object eventHubKey ) : base ( ID, parent, eventHubKey )
        { 
            // The part is stored without a null check, so a null part surfaces only when a member
            // dereferences it.
            m_Part = part;
            MaintainHighlightInContextView = false;
        }
        #endregion Constructors and destructors

        #region IDisposable members

        public override void Dispose()
        {
            // The part is disposed and released before the base dispose runs; a second call finds
            // m_Part null and goes straight to the base.
            if (m_Part != null)
            {
                m_Part.Dispose();
                m_Part = null;
            }

            base.Dispose();
        }

        #endregion IDisposable members

        public override void ReturnToHome ()
        {
            if (m_IsDisposed)
            {
                throw new ObjectDisposedException(String.Empty);
            }

            IHierarchyPartNode homeHierarchyPart = m_Part.GetSnapToNode();

            // The argument is true when there is no snap-to node or when its part is in the
            // primary canvas's target workspace. It is false only when a snap-to node exists
            // outside that workspace.
            m_Part.ReturnToHome(homeHierarchyPart == null || Parent.KnowledgeObjectContext.PrimaryCanvas.TargetWorkspace.Contains(homeHierarchyPart.Part));
        
        }

        /// <summary>
        /// Returns true when each of the 16 elements differs by at most EPSILON: 1.000 against
        /// 1.004 passes, while 1.000 against 1.006 fails and returns at once.
        /// </summary>
        private bool IsMatrixSimilar ( IMatrix4x4 m1, IMatrix4x4 m2)
        {
            for (int r=0; r< 4; r++)
            {
                for (int c = 0; c < 4; c++)
                {
                    double delta = m1.Get(r, c) - m2.Get(r, c);
                    if (Math.Abs(delta) > EPSILON)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
