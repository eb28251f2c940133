/*
 * Exposes a native Rect2D as IRect2D through read-only edge, size and validity properties that
 * read the wrapped rectangle. Corner properties and every method that takes or returns a point or
 * rectangle move between native objects and proxies. Arguments must be this module's
 * ScreenPointProxy or Rect2DProxy and are unwrapped before the native call. Set changes the
 * wrapped rectangle in place, while Intersection, Translate and Union wrap the new native
 * rectangle they return.
 */
using System;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using Quaranor;

namespace RallaLia.PKM.N3DServices.N3DProxies
{
    internal class Rect2DProxy : ProxyBase<Rect2D>, IRect2D
    {
        public int Bottom
        {
            get { return m_WrappedObject.Bottom; }
        }

        public int Height
        {
            get { return m_WrappedObject.Height; }
        }

        public bool IsValid
        {
            get { return m_WrappedObject.IsValid; }
        }

        public int Left
        {
            get { return m_WrappedObject.Left; }
        }

        /// <summary>
        /// Each read wraps the native LeftTop value in a new ScreenPointProxy, so two reads return
        /// two distinct proxy objects.
        /// </summary>
        public IScreenPoint LeftTop
        {
            get { return new ScreenPointProxy(m_WrappedObject.LeftTop); }
        }

        public int Right
        {
            get { return m_WrappedObject.Right; }
        }

        public IScreenPoint RightBottom
        {
            get { return new ScreenPointProxy(m_WrappedObject.RightBottom); }
        }

        public int Top
        {
            get { return m_WrappedObject.Top; }
        }

        public int Width
        {
            get { return m_WrappedObject.Width; }
        }

        public bool Contains(IScreenPoint point)
        {
            // Null, or any IScreenPoint that is not a ScreenPointProxy, fails the check before the
            // native point is taken from it.
            Precondition.Check(point is ScreenPointProxy, UnsupportedTypeMessage);
            return m_WrappedObject.Contains((point as ScreenPointProxy).WrappedObject);
        }

        /// <summary>
        /// Equality is decided here by comparing both corners coordinate by coordinate instead of
        /// calling a native Equals.
        /// </summary>
        public bool Equals(IRect2D other)
        {
            Precondition.Check(other is Rect2DProxy, UnsupportedTypeMessage);
            Rect2DProxy otherProxy = (Rect2DProxy)other;
            var otherNative = otherProxy.WrappedObject;
            // A mismatch at the top-left corner ends the comparison early; for example,
            // (0,0)-(10,5) against (1,0)-(10,5) returns false on X alone.
            if (m_WrappedObject.LeftTop.X != otherNative.LeftTop.X || m_WrappedObject.LeftTop.Y != otherNative.LeftTop.Y)
            {
                return false;
            }
            // With equal top-left corners, (0,0)-(10,5) against (0,0)-(10,6) is still false,
            // because the bottom-right Y values differ.
            return (m_WrappedObject.RightBottom.X == otherNative.RightBottom.X && m_WrappedObject.RightBottom.Y == otherNative.RightBottom.Y);
        }

        public IRect2D Intersection(IRect2D other)
        {
            Precondition.Check(other is Rect2DProxy, UnsupportedTypeMessage);
            return new Rect2DProxy(m_WrappedObject.Intersection((other as Rect2DProxy).WrappedObject));
        }

        public void Set(IScreenPoint leftTop, IScreenPoint rightBottom)
        {
            // Both corners must be ScreenPointProxy instances; if either one fails, neither corner
            // is unwrapped.
            Precondition.Check((leftTop is ScreenPointProxy) && (rightBottom is ScreenPointProxy), UnsupportedTypeMessage);
            m_WrappedObject.Set((leftTop as ScreenPointProxy).WrappedObject, (rightBottom as ScreenPointProxy).WrappedObject);
        }

        public IRect2D Translate(IScreenPoint offset)
        {
            Precondition.Check(offset is ScreenPointProxy, UnsupportedTypeMessage);
            return new Rect2DProxy(m_WrappedObject.Translate((offset as ScreenPointProxy).WrappedObject));
        }

        public IRect2D Union(IRect2D other)
        {
            Precondition.Check(other is Rect2DProxy, UnsupportedTypeMessage);
            // The native union is wrapped in a new proxy; neither this rectangle nor the argument
            // is modified through the proxy.
            return new Rect2DProxy(m_WrappedObject.Union((other as Rect2DProxy).WrappedObject));
        }

        public static explicit operator Rect2DProxy(Rect2D rect)
        {
            return new Rect2DProxy(rect);
        }

        public Rect2DProxy(Rect2D rect) : base(rect)
        {
        }
    }
}
