/*
 * Exposes a Quaranor PickedObject as IPickedObject. It wraps the picked position and VPixelCube in
 * new proxies on each read, forwards the voxel and polyline tests, and converts the filter between
 * the int the wrapped object stores and the PickedObjectFilter enum.
 */
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using Quaranor;

namespace RallaLia.PKM.N3DServices.N3DProxies
{
	class PickedObjectProxy : ProxyBase<PickedObject>, IPickedObject
	{
		#region IPickedObject Members

		public PickedObjectFilter Filter
		{
			// Casting an int to an enum does not validate it, so a stored value with no named
			// PickedObjectFilter member still comes back as that number.
			get { return (PickedObjectFilter)(m_WrappedObject.Filter); }
			set { m_WrappedObject.Filter = (int)value; }
		}
		
		public short LayerValue
		{
			get { return m_WrappedObject.LayerValue; }
		}
		
		public IPointInt3D Position
		{
			get { return new PointInt3DProxy(m_WrappedObject.Position); }
		}

		public IVPixelCube VPC
		{
			get { return new VPixelCubeProxy(m_WrappedObject.VPC); }
		}

		public bool PointsToAVoxel()
		{
			return m_WrappedObject.PointsToAVoxel();
		}

		public bool PointsToAPolyline()
		{
			return m_WrappedObject.PointsToAPolyline();
		}

		public void Set(IClient client, int x, int y)
		{
			// Only a ClientProxy can be unwrapped for the wrapped Set, and x and y are passed
			// through as given.
			Precondition.Check(client is ClientProxy, UnsupportedTypeMessage);
			m_WrappedObject.Set((client as ClientProxy).WrappedObject, x, y);
		}

		#endregion
		
		#region operator PickedObjectProxy

		public static explicit operator PickedObjectProxy(PickedObject po)
		{
			return new PickedObjectProxy(po);
		}

		#endregion

		#region ctor

		public PickedObjectProxy(PickedObject po) : base(po) { }

		#endregion
	}
}
