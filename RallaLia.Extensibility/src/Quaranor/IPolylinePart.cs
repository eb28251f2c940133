/*
 * Describes a geometry part holding an ordered list of polylines, which are edited and read by
 * position.
 */
namespace RallaLia.Extensibility.Quaranor
{
    public interface IPolylinePart : IGeometryPart
    {

        void Append(IPolyline polyline);
        void Clear();
        void Erase(int position);
        IPolyline GetPolyline(int position);
        void Insert(IPolyline polyline, int position);
        int PolylineCount { get; }

    }
}
