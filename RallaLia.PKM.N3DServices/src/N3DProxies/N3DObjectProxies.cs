/*
 * Wraps Quaranor CubeInt3D and DepthBuffer behind ICubeInt3D and IDepthBuffer. CubeInt3DProxy
 * forwards queries and the Set operation, wrapping returned points and cubes in new proxies and
 * unwrapping PointInt3DProxy and CubeInt3DProxy arguments. DepthBufferProxy passes its area, raw
 * data pointer and stride straight through.
 */
using System;

using Quaranor;

using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.N3DServices.N3DProxies
{
	#region CubeInt3DProxy

	internal class CubeInt3DProxy : ProxyBase<CubeInt3D>, ICubeInt3D
	{
		#region interface ICubeInt3D

		public int Depth
		{
			get { return m_WrappedObject.Depth; }
		}

		public int Height
		{
			get { return m_WrappedObject.Height; }
		}

		public bool IsValid
		{
			get { return m_WrappedObject.IsValid; }
		}

		public IPointInt3D MaxPoint
		{
			get { return new PointInt3DProxy(m_WrappedObject.MaxPoint); }
		}

		public IPointInt3D MinPoint
		{
			get { return new PointInt3DProxy(m_WrappedObject.MinPoint); }
		}

		public int Width
		{
			get { return m_WrappedObject.Width; }
		}

		public bool Contains(IPointInt3D point)
		{
			Precondition.Check(point is PointInt3DProxy, UnsupportedTypeMessage);
			return m_WrappedObject.Contains((point as PointInt3DProxy).WrappedObject);
		}

		public bool Equals(ICubeInt3D other)
		{
			Precondition.Check(other is CubeInt3DProxy, UnsupportedTypeMessage);
			// The cast to object makes the call bind to CubeInt3D's Equals(object), comparing the
			// two wrapped cubes rather than the proxies.
			return m_WrappedObject.Equals((object)(other as CubeInt3DProxy).WrappedObject);
		}

		public ICubeInt3D Intersection(ICubeInt3D c)
		{
			Precondition.Check(c is CubeInt3DProxy, UnsupportedTypeMessage);
			// Intersection and Offset return the wrapped call's resulting cube in a fresh proxy.
			return new CubeInt3DProxy(m_WrappedObject.Intersection((c as CubeInt3DProxy).WrappedObject));
		}

		public ICubeInt3D Offset(IPointInt3D point)
		{
			Precondition.Check(point is PointInt3DProxy, UnsupportedTypeMessage);
			return new CubeInt3DProxy(m_WrappedObject.Offset((point as PointInt3DProxy).WrappedObject));
		}

		public void Set(IPointInt3D min, IPointInt3D max)
		{
			// One combined check covers both points, so a failure does not say whether min or max
			// had the wrong type.
			Precondition.Check((min is PointInt3DProxy) && (max is PointInt3DProxy), UnsupportedTypeMessage);
			m_WrappedObject.Set((min as PointInt3DProxy).WrappedObject, (max as PointInt3DProxy).WrappedObject);
		}

		#endregion

		#region operator CubeInt3DProxy

		public static explicit operator CubeInt3DProxy(CubeInt3D cube)
		{
			return new CubeInt3DProxy(cube);
		}

		#endregion

		#region ctor

		public CubeInt3DProxy(CubeInt3D cube) : base(cube) { }

		#endregion
	}

	#endregion

	#region DepthBufferProxy

	internal class DepthBufferProxy : ProxyBase<DepthBuffer>, IDepthBuffer
	{
		#region interface IDepthBuffer

		public IRect2D Area
		{
			get { return new Rect2DProxy(m_WrappedObject.Area); }
			set
			{
				Precondition.Check(value is Rect2DProxy, UnsupportedTypeMessage);
				m_WrappedObject.Area = (value as Rect2DProxy).WrappedObject;
			}
		}

		/// <summary>
		/// Data is a raw pointer and Stride is passed along with it unchanged. This proxy neither
		/// validates nor frees that memory.
		/// </summary>
		public IntPtr Data
		{
			get { return m_WrappedObject.Data; }
			set { m_WrappedObject.Data = value; }
		}

		public int Stride
		{
			get { return m_WrappedObject.Stride; }
			set { m_WrappedObject.Stride = value; }
		}

		#endregion

		#region operator DepthBufferProxy

		public static explicit operator DepthBufferProxy(DepthBuffer buffer)
		{
			return new DepthBufferProxy(buffer);
		}

		#endregion

		#region ctor

		public DepthBufferProxy(DepthBuffer buffer) : base(buffer) { }

		#endregion
	}

	#endregion
}
