/*
 * Wraps a workspace object so that changes to its appearance also register it with a shared
 * SmartInvalidator. Visibility, material, painting, paint colour, scale and world transform are
 * forwarded to the wrapped object and followed by PendInvalidation: the first four pend only on a
 * real change, while scale and world transform pend on every call. Name and disposal are forwarded
 * without pending anything. Most other members of the implemented interfaces throw
 * NotSupportedException, and the wrapped object stays reachable through WrappedWorkspaceObject.
 */
using RallaLia.Extensibility.KnowledgeObject.Clipping;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;

namespace RallaLia.PKM.Flows.Common.N3DServices
{
    internal sealed class SmartInvalidatingWorkspaceObject : IWrappedWorkspaceObject
    {
        /// <summary>
        /// Every wrapper given the same invalidator adds to one pending set, so changes on many
        /// objects end up in one region.
        /// </summary>
        private readonly SmartInvalidator m_SmartInvalidator;
        private readonly IWorkspaceObject m_WorkspaceObject;

        public SmartInvalidatingWorkspaceObject(SmartInvalidator smartInvalidator, IWorkspaceObject workspaceObject)
        {
            RallaLia.PKM.Diagnostics.Precondition.ArgumentNotNull(smartInvalidator, "smartInvalidator");
            RallaLia.PKM.Diagnostics.Precondition.ArgumentNotNull(workspaceObject, "workspaceObject");

            m_SmartInvalidator = smartInvalidator;
            m_WorkspaceObject = workspaceObject;
        }

        #region Implementation of IWorkspaceObject

        /// <summary>
        /// Renaming pends no invalidation; because SmartInvalidator stores last screen rectangles
        /// by name, a rename between takes means the next take looks up the stored rectangle under
        /// the new name.
        /// </summary>
        public string Name
        {
            get { return m_WorkspaceObject.Name; }
            set { m_WorkspaceObject.Name = value; }
        }

        public bool Visible
        {
            get { return m_WorkspaceObject.Visible; }
            set
            {
                // Assigning the current value returns early, so repeated assignments add nothing
                // to the pending set.
                if (m_WorkspaceObject.Visible == value)
                {
                    return;
                }

                m_WorkspaceObject.Visible = value;
                // The wrapped object is registered, not this wrapper, so the invalidator measures
                // the real object's bounding rectangle.
                m_SmartInvalidator.PendInvalidation(m_WorkspaceObject);
            }
        }

        #endregion

        #region Implementation of IVisualizerProxy

        /// <summary>
        /// Highlighting is not supported by this wrapper; reading or writing these members throws.
        /// </summary>
        public System.Drawing.Color HighlightColor
        {
            set { throw new System.NotSupportedException(); }
        }

        public bool Highlighted
        {
            get { throw new System.NotSupportedException(); }
            set { throw new System.NotSupportedException(); }
        }

        #endregion

        #region Implementation of IVPCObject

        /// <summary>
        /// None of the geometry queries below are supported here; a caller can read them from
        /// WrappedWorkspaceObject instead.
        /// </summary>
        public IMatrix4x4 WorldTransform
        {
            get { throw new System.NotSupportedException(); }
        }

        public IPoint3D Location
        {
            get { throw new System.NotSupportedException(); }
        }

        public ICubeInt3D BoundingBox
        {
            get { throw new System.NotSupportedException(); }
        }

        public int VoxelCount
        {
            get { throw new System.NotSupportedException(); }
        }

        public ICubeInt3D ClippingCube
        {
            get { throw new System.NotSupportedException(); }
        }

        public IVPCMaterial Material
        {
            get { return m_WorkspaceObject.Material; }
            set
            {
                IVPCMaterial currentMaterial = m_WorkspaceObject.Material;
                // Two nulls count as equal, otherwise the current material's Equals decides; a
                // null current material with a non-null value counts as a change, e.g. setting a
                // material for the first time pends an invalidation.
                if ((currentMaterial == null && value == null) ||
                    (currentMaterial != null && currentMaterial.Equals(value)))
                {
                    return;
                }

                m_WorkspaceObject.Material = value;
                m_SmartInvalidator.PendInvalidation(m_WorkspaceObject);
            }
        }

        public bool Painted
        {
            get { return m_WorkspaceObject.Painted; }
            set
            {
                if (m_WorkspaceObject.Painted == value)
                {
                    return;
                }

                m_WorkspaceObject.Painted = value;
                m_SmartInvalidator.PendInvalidation(m_WorkspaceObject);
            }
        }

        public IColor PaintColor
        {
            get { return m_WorkspaceObject.PaintColor; }
            set
            {
                // A colour that the current one reports as Equal is treated as unchanged and pends
                // nothing.
                if (m_WorkspaceObject.PaintColor.Equals(value))
                {
                    return;
                }

                m_WorkspaceObject.PaintColor = value;
                m_SmartInvalidator.PendInvalidation(m_WorkspaceObject);
            }
        }

        public IPoint3D LocalScale
        {
            get { return m_WorkspaceObject.LocalScale; }
            // There is no equality check here: every assignment pends an invalidation, even with
            // an unchanged scale.
            set
            {
                m_WorkspaceObject.LocalScale = value;
                m_SmartInvalidator.PendInvalidation(m_WorkspaceObject);
            }
        }

        public bool HighlightBoundingBox
        {
            get { throw new System.NotSupportedException(); }
            set { throw new System.NotSupportedException(); }
        }

        public IColor BoundingBoxColor
        {
            get { throw new System.NotSupportedException(); }
            set { throw new System.NotSupportedException(); }
        }

        #endregion

        #region Implementation of ISizeable

        public ICubeInt3D Size
        {
            get { throw new System.NotSupportedException(); }
        }

        #endregion

        #region Implementation of IWrappedWorkspaceObject

        public IWorkspaceObject WrappedWorkspaceObject
        {
            get { return m_WorkspaceObject; }
        }

        #endregion

        #region Implementation of IClippable

        public void DeleteAllClipPlanes()
        {
            throw new System.NotSupportedException();
        }

        public bool AddClippingPlane(IClipPlane clipPlane)
        {
            throw new System.NotSupportedException();
        }

        #endregion

        public void SetWorldTransform(IMatrix4x4 newTransform, bool fireEvent)
        {
            RallaLia.PKM.Diagnostics.Precondition.ArgumentNotNull(newTransform, "newTransform");

            // fireEvent is passed through unchanged; the invalidation is pended whether or not the
            // wrapped object raises its own event.
            m_WorkspaceObject.SetWorldTransform(newTransform, fireEvent);
            m_SmartInvalidator.PendInvalidation(m_WorkspaceObject);
        }

        public void AddWorldTransform(IMatrix4x4 relativeTransform, bool fireEvent)
        {
            throw new System.NotSupportedException();
        }

        #region Implementation of IDisposable

        public void Dispose()
        {
            // Disposing the wrapper disposes the wrapped object too; no invalidation is pended,
            // and the invalidator keeps any rectangle stored under its name.
            m_WorkspaceObject.Dispose();
        }

        #endregion

        /// <summary>
        /// BeginSetup and EndSetup are not supported by this wrapper.
        /// </summary>
        public void BeginSetup()
        {
            throw new System.NotSupportedException();
        }

        public void EndSetup()
        {
            throw new System.NotSupportedException();
        }
    }
}
