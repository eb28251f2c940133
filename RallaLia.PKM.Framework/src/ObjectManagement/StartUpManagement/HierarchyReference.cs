using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.Framework.ObjectManagement.StartUpManagement
{
    /// <summary>
    /// A reference type that contains information that is used by the scene
    /// startup data model to reference a node in the hierarchy.
    /// </summary>
    public class HierarchyReference : RallaLia.Extensibility.KnowledgeObject.IHierarchyReference
    {
        private string m_ID = string.Empty;
        private IMatrix4x4 m_Transformation;
        private bool m_Visible;
        private bool m_Selected;
        #region Extensibility
        /// <summary>
        /// Stays null unless a caller sets it; nothing in this type fills it.
        /// </summary>
        private IVPCMaterial m_VPCMaterial = null;
        #endregion // Extensibility

        /// <summary>
        /// Constructs a default hierarchy reference.
        /// </summary>
        public HierarchyReference()
        {}

        /// <summary>
        /// Constructs a node with the specified ID.
        /// </summary>
        /// <param name="ID">A system GUID string for the node.</param>
        public HierarchyReference(string ID)
        {
            // An empty string passes this check; only null is rejected.
            Precondition.Check(ID != null, "HierarchyReference Constructor: ID string is not valid.");
            this.m_ID = ID;
        }


        #region IHierarchyReference Members

        /// <summary>
        /// Gets and sets the ID system GUID of the node.
        /// </summary>
        public string ID
        {
            get
            {
                return this.m_ID;
            }
            set
            {
                this.m_ID = value;
            }
        }

        /// <summary>
        /// Gets or sets the selection status of a node.
        /// </summary>
        public bool Selected
        {
            get
            {
                return this.m_Selected;
            }
            set
            {
                this.m_Selected = value;
            }
        }

        /// <summary>
        /// Gets and sets the 4x4 transformation array that is applied to the node to
        /// position it in world space.
        /// </summary>
        public IMatrix4x4 Transformation
        {
            get
            {
                // The getter hands out a fresh matrix holding the stored transform, so callers
                // that change the returned matrix never alter this reference; assigning back
                // through the setter is the only way to change it.
                IMatrix4x4 cloneMatrix = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                if (this.m_Transformation != null)
                    cloneMatrix.AddTransform(this.m_Transformation);
                return cloneMatrix;
            }
            set
            {
                // The setter stores its own matrix built from the value rather than the caller's
                // instance, so later changes to the passed matrix do not leak in.
                m_Transformation = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                m_Transformation.AddTransform(value);
            }
        }

        /// <summary>
        /// Gets or sets the visibility state of a node.
        /// </summary>
        public bool Visible
        {
            get
            {
                return this.m_Visible;
            }
            set
            {
                this.m_Visible = value;
            }
        }

        #region Extensibility

        /// <summary>
        /// Gets and sets the interactive settings for a node.
        /// </summary>
        public IVPCMaterial VPCMaterial
        {
            get
            {
                return this.m_VPCMaterial;
            }
            set
            {
                this.m_VPCMaterial = value;
            }
        }

        #endregion // Extensibility

        #endregion
    }
}
