/*
 * Wraps a native Point3D behind the IPoint3D interface, and the ProxyBase base class holds the
 * wrapped point. Coordinate reads and writes go straight through to that point. Binary operations
 * accept only another Point3DProxy: they unwrap it, run the native operation and wrap the native
 * result in a fresh proxy. Set and Normalize change the wrapped point in place.
 */
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using Quaranor;

namespace RallaLia.PKM.N3DServices.N3DProxies
{
    internal class Point3DProxy : ProxyBase<Point3D>, IPoint3D
    {
        public double X { get { return m_WrappedObject.X; } set { m_WrappedObject.X = value; } }
        public IPoint3D Add(IPoint3D other)
        {
            // A point from any other IPoint3D implementation fails this check, and so does null,
            // because null is never a Point3DProxy; only then is the as-cast below certain to be
            // non-null.
            Precondition.Check(other is Point3DProxy, UnsupportedTypeMessage);
            return new Point3DProxy(m_WrappedObject.Add((other as Point3DProxy).WrappedObject));
        }
        public double Y { get { return m_WrappedObject.Y; } set { m_WrappedObject.Y = value; } }
        public double Z { get { return m_WrappedObject.Z; } set { m_WrappedObject.Z = value; } }
        public bool Equals(IPoint3D other)
        {
            Precondition.Check(other is Point3DProxy, UnsupportedTypeMessage);
            return m_WrappedObject.Equals((other as Point3DProxy).WrappedObject);
        }
        public IPoint3D MultiplyByScalar(double d)
        {
            return new Point3DProxy(m_WrappedObject.MultiplyByScalar(d));
        }
        public IPoint3D Negate()
        {
            return new Point3DProxy(m_WrappedObject.Negate());
        }
        /// <summary>
        /// Changes the shared wrapped point in place, so every proxy over the same native point
        /// sees the change; Negate and MultiplyByScalar instead return new proxies.
        /// </summary>
        public void Normalize()
        {
            m_WrappedObject.Normalize();
        }
        public void Set(double x, double y, double z)
        {
            m_WrappedObject.Set(x, y, z);
        }
        public IPoint3D Subtract(IPoint3D other)
        {
            Precondition.Check(other is Point3DProxy, UnsupportedTypeMessage);
            return new Point3DProxy(m_WrappedObject.Subtract((other as Point3DProxy).WrappedObject));
        }
        /// <summary>
        /// Copies the three coordinates into a new array in X, Y, Z order; writing to the array
        /// does not change the point.
        /// </summary>
        public double[] ToArray()
        {
            return new[] { m_WrappedObject.X, m_WrappedObject.Y, m_WrappedObject.Z };
        }
        /// <summary>
        /// Both this cast and the constructor wrap the given native point without copying it.
        /// </summary>
        public static explicit operator Point3DProxy(Point3D point)
        {
            return new Point3DProxy(point);
        }
        public Point3DProxy(Point3D point)
            : base(point)
        {
        }
    }
}
