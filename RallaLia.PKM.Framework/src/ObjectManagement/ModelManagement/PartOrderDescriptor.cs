using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.ModelManagement {
    /// <summary>
    /// Data type that represents a part's ordering descriptor.
    /// </summary>
    public class PartOrderDescriptor : IPartOrderDescriptor {
        /// <summary>
        /// Initializes a new instance of the <c>PartOrderDescriptor</c> class.
        /// </summary>
        /// <param name="partId"> Specified a part's Id. </param>
        /// <param name="voxelCount"> Specifies a part's size in number of voxels. </param>
        public PartOrderDescriptor(string partId, int voxelCount) {
            // The id must be non-null and non-empty, because the collection looks descriptors up
            // by id.
            Precondition.ArgumentNotNull(partId, "partId");
            Precondition.ArgumentNotEmpty(partId, "partId");
            // Zero voxels is allowed; only negative counts are rejected.
            Precondition.ArgumentRange(voxelCount >= 0, "voxel count");

            m_PartId = partId;
            m_VoxelCount = voxelCount;
        }

        #region IPartOrderDescriptor Members

        /// <summary>
        /// Gets the Id of this descriptor's associated part.
        /// </summary>
        public string PartId {
            get { return m_PartId; }
        }

        /// <summary>
        /// Gets the size of this descriptor's associated part in number of voxels
        /// </summary>
        public int VoxelCount {
            get { return m_VoxelCount; }
        }
        #endregion

        /// <summary>
        /// This descriptor's associated part's Id.
        /// </summary>
        private string m_PartId;

        /// <summary>
        /// This descriptor's associated part's size measured in number of voxels
        /// </summary>
        private int m_VoxelCount;
    }
}
