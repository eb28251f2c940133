/*
 * Exposes a native ScreenPoint as IScreenPoint. X and Y forward to the wrapped point, and Set
 * changes that point in place. Add and Subtract take only another ScreenPointProxy, unwrap it, and
 * wrap the native result in a new proxy, as Negate does.
 */
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using Quaranor;

namespace RallaLia.PKM.N3DServices.N3DProxies
{
    internal class ScreenPointProxy : ProxyBase<ScreenPoint>, IScreenPoint
    {
        public int X { get { return m_WrappedObject.X; } set { m_WrappedObject.X = value; } }
        public int Y { get { return m_WrappedObject.Y; } set { m_WrappedObject.Y = value; } }
        public IScreenPoint Add(IScreenPoint other)
        {
            // Null, or a point from another IScreenPoint implementation, fails the check before
            // the as-cast below is dereferenced.
            Precondition.Check(other is ScreenPointProxy, UnsupportedTypeMessage);
            return new ScreenPointProxy(m_WrappedObject.Add((other as ScreenPointProxy).WrappedObject));
        }

        public IScreenPoint Negate()
        {
            return new ScreenPointProxy(m_WrappedObject.Negate());
        }

        public void Set(int x, int y)
        {
            // Writes both coordinates of the shared native point; any proxy that wraps the same
            // native object sees the new values.
            m_WrappedObject.Set(x, y);
        }

        public IScreenPoint Subtract(IScreenPoint other)
        {
            Precondition.Check(other is ScreenPointProxy, UnsupportedTypeMessage);
            return new ScreenPointProxy(m_WrappedObject.Subtract((other as ScreenPointProxy).WrappedObject));
        }

        public static explicit operator ScreenPointProxy(ScreenPoint screenPoint)
        {
            return new ScreenPointProxy(screenPoint);
        }
        public ScreenPointProxy(ScreenPoint screenPoint)
            : base(screenPoint)
        {
        }
    }
}
