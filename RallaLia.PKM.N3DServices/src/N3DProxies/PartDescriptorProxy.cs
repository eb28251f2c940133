/*
 * Exposes a Quaranor PartDescriptor as IPartDescriptor, giving the part's bounding box as a new
 * CubeInt3DProxy on each read, plus its voxel count and part id.
 */
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using Quaranor;

namespace RallaLia.PKM.N3DServices.N3DProxies
{
	class PartDescriptorProxy : ProxyBase<PartDescriptor>, IPartDescriptor
	{
		#region IPartDescriptor Members

		public ICubeInt3D BoundingBox
		{
			get
			{ return new CubeInt3DProxy(m_WrappedObject.BoundingBox); }
		}

		public short PartId
		{
			// PartId is read through the IPartId interface on the wrapped descriptor. The cast
			// throws InvalidCastException if the object does not implement it.
			get { return ((IPartId)m_WrappedObject).PartId; }
		}

		public int VoxelCount
		{
			get
			{ return m_WrappedObject.VoxelCount; }
		}
		#endregion
		#region operator PartDescriptorProxy

		public static explicit operator PartDescriptorProxy(PartDescriptor pd)
		{
			return new PartDescriptorProxy(pd);
		}

		#endregion
		#region ctor

		public PartDescriptorProxy(PartDescriptor pd) : base(pd) { }

		#endregion
	}
}
