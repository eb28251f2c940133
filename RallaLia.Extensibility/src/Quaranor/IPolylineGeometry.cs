/*
 * Describes an ordered list of polyline parts accessed by position. FindPart returns a position
 * from a short id and a part.
 */
namespace RallaLia.Extensibility.Quaranor
{
    public interface IPolylineGeometry
    {

        void Append(IPolylinePart part);
        void Clear();
        void Erase(int position);
        int FindPart(short id, IGeometryPart last);
        IPolylinePart GetPart(int position);
        int PartCount { get; }

    }
}
