/*
 * Exposes an engine Cube3D through the ICube3D interface. Sizes and validity pass straight
 * through. Point and cube results are wrapped in new proxies. Methods that take interface
 * arguments first check that they are this assembly's proxy types, using the shared "Unsupported
 * type" message, and then unwrap them for the engine call.
 */
using Quaranor;

using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.N3DServices.N3DProxies
{
	/// <summary>
	/// Wraps an engine cube in world units; the counterpart of <see cref="CubeInt3DProxy"/>.
	/// Every getter returns a new proxy around the engine value.
	/// </summary>
	internal class Cube3DProxy : ProxyBase<Cube3D>, ICube3D
	{
		#region interface ICube3D

		public double Depth
		{
			get { return m_WrappedObject.Depth; }
		}

		public double Height
		{
			get { return m_WrappedObject.Height; }
		}

		public bool IsValid
		{
			get { return m_WrappedObject.IsValid; }
		}

		public IPoint3D MaxPoint
		{
			// Each read builds a new Point3DProxy, so two reads give separate proxy objects even
			// for the same corner.
			get { return new Point3DProxy(m_WrappedObject.MaxPoint); }
		}

		public IPoint3D MinPoint
		{
			get { return new Point3DProxy(m_WrappedObject.MinPoint); }
		}

		public double Width
		{
			get { return m_WrappedObject.Width; }
		}

		public bool Contains(IPoint3D point)
		{
			Precondition.Check(point is Point3DProxy, UnsupportedTypeMessage);
			return m_WrappedObject.Contains((point as Point3DProxy).WrappedObject);
		}

		public bool Equals(ICube3D other)
		{
			Precondition.Check(other is Cube3DProxy, UnsupportedTypeMessage);
			// Equality comes from the wrapped engine cubes' own Equals, not from whether the two
			// proxy references are the same.
			return m_WrappedObject.Equals((other as Cube3DProxy).WrappedObject);
		}

		public ICube3D Intersection(ICube3D c)
		{
			Precondition.Check(c is Cube3DProxy, UnsupportedTypeMessage);
			// The engine's intersection result is wrapped in a new proxy, so this proxy's wrapped
			// cube is not replaced.
			return new Cube3DProxy(m_WrappedObject.Intersection((c as Cube3DProxy).WrappedObject));
		}

		public ICube3D Offset(IPoint3D point)
		{
			Precondition.Check(point is Point3DProxy, UnsupportedTypeMessage);
			return new Cube3DProxy(m_WrappedObject.Offset((point as Point3DProxy).WrappedObject));
		}

		public void Set(IPoint3D min, IPoint3D max)
		{
			// Both corners are tested in one condition, so the check fails if either corner is not
			// a Point3DProxy.
			Precondition.Check((min is Point3DProxy) && (max is Point3DProxy), UnsupportedTypeMessage);
			m_WrappedObject.Set((min as Point3DProxy).WrappedObject, (max as Point3DProxy).WrappedObject);
		}

		#endregion

		public Cube3DProxy(Cube3D cube) : base(cube) { }
	}
}
