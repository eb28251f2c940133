/*
 * Describes an editable ordered list of 3D points drawn in one color and width. Append, Insert,
 * Erase and CopyPoint address the points by position.
 */
using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.Quaranor
{
    public interface IPolyline
    {
        void Append(IPoint3D point);
        void Clear();
        int PointCount { get; }
        IPoint3D CopyPoint(int position);
        void Erase(int position);
        void Insert(IPoint3D point, int position);
        IColor LineColor { get; set; }
        // Line Width in pixels
        byte Width { get; set; }


    }
}
