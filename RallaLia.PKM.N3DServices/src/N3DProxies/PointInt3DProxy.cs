/*
 * Integer counterpart of the double-based point proxy: it exposes a native PointInt3D as
 * IPointInt3D and forwards X, Y and Z straight to the wrapped object. Add, Subtract and Equals
 * accept only another PointInt3DProxy and unwrap it before calling the native method. Operations
 * that return a point wrap the native result in a new proxy, while Set and Normalize change the
 * wrapped point in place.
 */
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using Quaranor;

namespace RallaLia.PKM.N3DServices.N3DProxies
{
    internal class PointInt3DProxy : ProxyBase<PointInt3D>, IPointInt3D
    {
        public int X { get { return m_WrappedObject.X; } set { m_WrappedObject.X = value; } }
        public IPointInt3D Add(IPointInt3D other)
        {
            // Null, or a point from another IPointInt3D implementation, fails this check before
            // the as-cast is dereferenced.
            Precondition.Check(other is PointInt3DProxy, UnsupportedTypeMessage);
            return new PointInt3DProxy(m_WrappedObject.Add((other as PointInt3DProxy).WrappedObject));
        }

        public IPointInt3D Subtract(IPointInt3D other)
        {
            Precondition.Check(other is PointInt3DProxy, UnsupportedTypeMessage);
            return new PointInt3DProxy(m_WrappedObject.Subtract((other as PointInt3DProxy).WrappedObject));
        }

        public bool Equals(IPointInt3D other)
        {
            Precondition.Check(other is PointInt3DProxy, UnsupportedTypeMessage);
            return m_WrappedObject.Equals((other as PointInt3DProxy).WrappedObject);
        }

        /// <summary>
        /// The scalar is an int, so any scaling stays in whole numbers on the native side.
        /// </summary>
        public IPointInt3D MultiplyByScalar(int d)
        {
            return new PointInt3DProxy(m_WrappedObject.MultiplyByScalar(d));
        }

        public IPointInt3D Negate()
        {
            return new PointInt3DProxy(m_WrappedObject.Negate());
        }

        /// <summary>
        /// Mutates the wrapped point itself, and nothing is returned.
        /// </summary>
        public void Normalize()
        {
            m_WrappedObject.Normalize();
        }

        public void Set(int x, int y, int z)
        {
            m_WrappedObject.Set(x, y, z);
        }

        /// <summary>
        /// The explicit cast builds a new proxy over the given native point; it does not convert or
        /// copy the point.
        /// </summary>
        public static explicit operator PointInt3DProxy(PointInt3D point)
        {
            return new PointInt3DProxy(point);
        }
        public PointInt3DProxy(PointInt3D point)
            : base(point)
        {
        }

        public int Y { get { return m_WrappedObject.Y; } set { m_WrappedObject.Y = value; } }
        public int Z { get { return m_WrappedObject.Z; } set { m_WrappedObject.Z = value; } }
    }
}
