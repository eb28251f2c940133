/*
 * Three proxies stack the polyline model: a geometry holds parts, a part holds polylines, and a
 * polyline holds 3D points. Each proxy forwards to its wrapped native object. Every method that
 * receives a child requires the matching proxy type from this module and unwraps it before the
 * native call. Every getter that returns a child wraps the native child in a new proxy, so
 * hierarchies built through the interfaces end up as native objects linked to each other.
 */
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.Quaranor;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices.N3DProxies;
using Quaranor;

namespace RallaLia.PKM.N3DServices.Source.Proxies.Quaranor
{
    /// <summary>
    /// Top level of the hierarchy: it holds polyline parts, addressed by integer position.
    /// </summary>
    internal class PolylineGeometryProxy : ProxyBase<PolylineGeometry>, IPolylineGeometry
    {
        #region Implementation of IPolylineGeometry

        public void Append(IPolylinePart part)
        {
            Precondition.Check(part is PolylinePartProxy, UnsupportedTypeMessage);
            // The part must be a PolylinePartProxy; its wrapped object is cast to PolylinePart
            // before it is appended to the native geometry.
            WrappedObject.Append((PolylinePart)((PolylinePartProxy) part).WrappedObject);
        }

        public void Clear()
        {
            WrappedObject.Clear();
        }

        public void Erase(int position)
        {
            WrappedObject.Erase(position);
        }

        public int FindPart(short id, IGeometryPart last)
        {
            // last must be a GeometryPartProxy; null fails this check, so no null part reaches the
            // native FindPart.
            Precondition.Check(last is GeometryPartProxy, UnsupportedTypeMessage);
            return WrappedObject.FindPart(id, ((GeometryPartProxy)last).WrappedObject);
        }

        public IPolylinePart GetPart(int position)
        {
            // Builds a new PolylinePartProxy for each call, so repeated calls for one position
            // return distinct proxy objects over the part that the native geometry returns.
            return new PolylinePartProxy(WrappedObject.GetPart(position));
        }

        public int PartCount
        {
            // PartCount is read from the native geometry on each access and is not cached.
            get { return WrappedObject.PartCount; }
        }

        #endregion

        #region Explicit type conversions
        public static explicit operator PolylineGeometryProxy(PolylineGeometry polylineGeometry)
        {
            return new PolylineGeometryProxy(polylineGeometry);
        }
        #endregion

        public PolylineGeometryProxy(PolylineGeometry polylineGeometry) : base(polylineGeometry)
        {
        }
    }

    /// <summary>
    /// Middle level: this proxy derives from GeometryPartProxy&lt;PolylinePart&gt; rather than
    /// directly from ProxyBase, and it holds polylines by position.
    /// </summary>
    internal class PolylinePartProxy : GeometryPartProxy<PolylinePart>, IPolylinePart
    {
        #region Implementation of IPolylinePart

        public void Append(IPolyline polyline)
        {
            Precondition.Check(polyline is PolylineProxy, UnsupportedTypeMessage);
            // Only PolylineProxy arguments are accepted; the native polyline they wrap is appended
            // to the end of the part.
            WrappedObject.Append((( PolylineProxy)polyline).WrappedObject);
        }


        public void Clear()
        {
            WrappedObject.Clear();
        }

        public void Erase(int position)
        {
            WrappedObject.Erase(position);
        }

        public IPolyline GetPolyline(int position)
        {
            // The returned PolylineProxy wraps whatever native polyline GetPolyline yields, and a
            // new proxy is built on each call.
            return new PolylineProxy(WrappedObject.GetPolyline(position));
        }

        public void Insert(IPolyline polyline, int position)
        {
            Precondition.Check(polyline is PolylineProxy, UnsupportedTypeMessage);
            // The same type rule as Append applies, but the native polyline goes in at the given
            // position.
            WrappedObject.Insert(((PolylineProxy) polyline).WrappedObject, position);
        }

        public int PolylineCount
        {
            get { return WrappedObject.PolylineCount; }
        }

        #endregion

        #region Explicit type conversions
        public static explicit operator PolylinePartProxy(PolylinePart polylinePart)
        {
            return new PolylinePartProxy(polylinePart);
        }
        #endregion

        public PolylinePartProxy(PolylinePart polylinePart) : base(polylinePart)
        {
        }
    }

    /// <summary>
    /// Bottom level: a polyline of Point3D values with a colour and a line width, all read and
    /// written on the wrapped native polyline.
    /// </summary>
    internal class PolylineProxy : ProxyBase<Polyline>, IPolyline
    {
        #region Implementation of IPolyline
        public void Append(IPoint3D point)
        {
            Precondition.Check(point is Point3DProxy, UnsupportedTypeMessage);
            // The point must be a Point3DProxy, so points built from another IPoint3D
            // implementation are refused before the native Append.
            WrappedObject.Append(((Point3DProxy)point).WrappedObject);
        }

        public void Clear()
        {
            WrappedObject.Clear();
        }

        public IPoint3D CopyPoint(int position)
        {
            // Wraps in a new Point3DProxy the native point that CopyPoint returns for the given
            // position.
            return new Point3DProxy(WrappedObject.CopyPoint(position));
        }

        public void Erase(int position)
        {
            WrappedObject.Erase(position);
        }

        public void Insert(IPoint3D point, int position)
        {
            Precondition.Check(point is Point3DProxy, UnsupportedTypeMessage);
            WrappedObject.Insert(((Point3DProxy)point).WrappedObject, position);
        }

        public RallaLia.Extensibility.N3D.IColor LineColor
        {
            // Each read wraps the current native colour in a new ColorProxy.
            get { return new ColorProxy(WrappedObject.LineColor); }
            set
            {
                // Only a ColorProxy can be assigned; its wrapped native colour is stored on the
                // polyline.
                Precondition.Check(value is ColorProxy, UnsupportedTypeMessage);
                WrappedObject.LineColor = ((ColorProxy)value).WrappedObject;
            }
        }

        public int PointCount
        {
            get { return WrappedObject.PointCount; }
        }

        public byte Width
        {
            // The width is a byte, so it ranges from 0 to 255.
            get { return WrappedObject.Width; }
            set { WrappedObject.Width = value; }
        }

        #endregion

        #region Explicit type conversions
        public static explicit operator PolylineProxy(Polyline polyline)
        {
            return new PolylineProxy(polyline);
        }
        #endregion

        #region Constructor
        public PolylineProxy(Polyline polyline) : base(polyline)
        {
        }
        #endregion
    }

}
