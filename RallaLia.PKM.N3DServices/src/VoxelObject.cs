namespace RallaLia.PKM.N3DServices
{
    using System;
    using System.Collections;
    using RallaLia.Extensibility.N3D;
    using RallaLia.Extensibility.N3DServices;
    using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.N3DServices.N3DProxies;
    using Quaranor;

    /// <summary>
    /// Extends the VoxelObject.
    /// </summary>
    public class VoxelObject : BaseVoxelObject, IWorkspaceObject, IDisposable, IVoxelPixelCubeAccess
    {
        private Quaranor.Color m_HighlightColor;
        private bool m_Highlighted;
        private PartDescriptor m_PartDescriptor;

        /// <summary>
        /// Gets/sets Whether the WorkspaceObject is visible.
        /// </summary>
        public override bool Visible
        {
            get
            {
                // The getter treats a missing VPC as a broken invariant, while the setter treats
                // it as a broken precondition.
                Invariant.ObjectNotNull(m_VPC, "WorkspaceObject.Visible->m_VPC");
                return m_VPC.Visibility;
            }

            set
            {
                Precondition.ObjectNotNull(m_VPC, "WorkspaceObject.Visible->m_VPC");
                m_VPC.Visibility = value;
            }
        }

        /// <summary>
        /// Gets/sets Whether the workspace object is transparent.
        /// </summary>
        public virtual bool Transparent
        {
            get
            {
                Invariant.ObjectNotNull(m_VPC, "WorkspaceObject.Transparent->m_VPC");
                return m_VPC.Transparent;
            }

            set
            {
                Precondition.ObjectNotNull(m_VPC, "WorkspaceObject.Transparent->m_VPC");
                m_VPC.Transparent = value;
            }
        }

        /// <summary>
        /// Sets the highlight color used.
        /// </summary>
        /// <value>The highlight color.</value>
        public override System.Drawing.Color HighlightColor
        {
            // Only a setter exists; the stored colour is the given one with the default
            // transparency applied.
            set { m_HighlightColor = ApplyDefaultTransparency(value); }
        }

        /// <summary>
        /// Gets/sets whether the object highlighted.
        /// </summary>
        /// <value><c>true</c> if highlighted; otherwise, <c>false</c>.</value>
        public override bool Highlighted
        {
            get { return m_Highlighted; }

            set
            {
                // The flag is stored before the VPC is changed, so if HighlightVpc throws, the
                // flag and the overlay no longer agree.
                m_Highlighted = value;
                HighlightVpc(value);
            }
        }

        /// <summary>
        /// Gets the bounding box of the voxel object.
        /// </summary>
        /// <value>The bounding box.</value>
        public override ICubeInt3D BoundingBox
        {
            // This property has no null check on the part descriptor, unlike VoxelCount, so it
            // must not be read before a descriptor is set.
            get { return new CubeInt3DProxy(m_PartDescriptor.BoundingBox); }
        }

        /// <summary>
        /// Gets the number of voxels in the object.
        /// </summary>
        /// <value>The voxel count.</value>
        public override int VoxelCount
        {
            get
            {
                // After Dispose the descriptor is null, and the count is then 0.
                if (m_PartDescriptor != null)
                {
                    return m_PartDescriptor.VoxelCount;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Sets the model data.
        /// </summary>
        /// <param name="modelData">The model data.</param>
        public override void SetModelData(IModelData modelData)
        {
            Precondition.ArgumentNotNull(modelData, "modelData");

            // The base call replaces the VPC, so the part descriptor has to be computed again from
            // the new one.
            base.SetModelData(modelData);

            IEnumerator i = m_VPC.ComputePartsDescriptors().GetEnumerator();
            // The result of MoveNext is not checked, so an empty descriptor list is only caught by
            // the null check after it.
            i.MoveNext();
            m_PartDescriptor = (PartDescriptor)i.Current;

            // This object is only support the case of 1 and only 1 object per VPC.  If you have more than one object
            // in the VPC you will get your PartID thrown away and 1 will be assigned instead.
            Postcondition.Check(!i.MoveNext(), "This VPC has more than one part.");
            // An empty part list leaves the descriptor null, and this check is what catches it.
            Postcondition.ObjectNotNull(m_PartDescriptor, "m_PartDescriptor");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VoxelObject"/> class.
        /// </summary>
        /// <param name="modelData">The model data.</param>
        public VoxelObject(IModelData modelData)
            : base(modelData)
        {
            // The base constructor must already have set up the VPC from the model data.
            Precondition.ObjectNotNull(m_VPC, "m_VPC");
            IEnumerator i = m_VPC.ComputePartsDescriptors().GetEnumerator();
            i.MoveNext();
            m_PartDescriptor = (PartDescriptor)i.Current;

            // This object is only support the case of 1 and only 1 object per VPC.  If you have more than one object
            // in the VPC you will get your PartID thrown away and 1 will be assigned instead.
            Invariant.Check(!i.MoveNext(), "This VPC has more than one part.");
            m_HighlightColor = ApplyDefaultTransparency(DefaultHighlightColor);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VoxelObject" /> class.
        /// </summary>
        protected VoxelObject()
        {
            // Both constructors set the highlight colour to the default until HighlightColor is set.
            m_HighlightColor = ApplyDefaultTransparency(DefaultHighlightColor);
        }

        /// <summary>
        /// Performs a cleanup of the IVoxobject.
        /// </summary>
        public override void Dispose()
        {
            // The descriptor is cleared before the base dispose, so VoxelCount returns 0 from this
            // point on.
            m_PartDescriptor = null;
            base.Dispose();
        }

        private void HighlightVpc(bool highlight)
        {
            Precondition.ArgumentNotNull(highlight, "highlight");

            VSpace vspace = m_VPC.VSpaceGeometry;
            Invariant.ObjectNotNull(vspace, "vspace");
            // The part's layer must be in the VSpace before the overlay is changed.
            Invariant.Check(vspace.HasLayer(((IPartId)m_PartDescriptor).PartId), "VSpace missing part ID");

            if (highlight)
            {
                // The colour is passed by ref because the engine call takes it that way; it is the
                // stored field itself that is passed.
                m_VPC.SetOverlayColor(ref m_HighlightColor, DefaultHighlightTransparency);
            }
            else
            {
                // Taking the highlight off removes the whole overlay colour from the VPC.
                m_VPC.RemoveOverlayColor();
            }
        }
    }
}
