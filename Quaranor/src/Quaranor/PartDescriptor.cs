/*
 * Holds a part's id, its voxel count and its integer bounding box. Each value sits behind a
 * property that forwards to a get/set method pair over a private field, with no validation.
 */
namespace Quaranor {
public class PartDescriptor : IPartId {
    public override short PartId {
	    get { return PartId_get();}
        set { PartId_set(value); }
	}
    public override short PartId_get() {
        return m_partId;
    }
    public override void PartId_set(short value) {
        m_partId = value;
    }
    private short m_partId;

    public int VoxelCount {
	    get { return VoxelCount_get();}
        set { VoxelCount_set(value); }
	}
    public int VoxelCount_get() {
        return m_nVoxels;
    }
    public void VoxelCount_set(int value) {
        m_nVoxels = value;
    }
    private int m_nVoxels;

    public CubeInt3D BoundingBox {
	    get { return BoundingBox_get();}
        set { BoundingBox_set(value); }
	}
    /// <summary>
    /// CubeInt3D is a struct, so this returns a copy; calling Offset or Set on it leaves the stored
    /// box unchanged until it is assigned back.
    /// </summary>
    public CubeInt3D BoundingBox_get() {
        return m_boundingCube;
    }
    public void BoundingBox_set(CubeInt3D value) {
        m_boundingCube = value;
    }
    private CubeInt3D m_boundingCube;

}
}
