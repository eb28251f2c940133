// Stand-in for the native half of PickedObject: the ray test against a pixel cube's voxels and
// the voxel's colour and normal. The stand-in engine holds no voxels, so nothing is ever hit.
namespace Quaranor
{
	public partial class PickedObject
	{
		/// <summary>
		/// Tests the ray from location along direction against vpc; a nearer hit than minDistance
		/// would be recorded here. No voxel is there to hit.
		/// </summary>
		internal void FindHitVpc(VPixelCube vpc, ref Point3D location, ref Point3D direction, ref double minDistance)
		{
		}

		internal Color ColorValue_get()
		{
			return new Color(0, 0, 0);
		}

		internal Point3D NormalValue_get()
		{
			return new Point3D(0.0, 0.0, 0.0);
		}
	}
}
