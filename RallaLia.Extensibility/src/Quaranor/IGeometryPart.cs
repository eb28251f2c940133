/*
 * Describes a geometry part with a short id, a color, an integer offset and a read-only size.
 */
using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.Quaranor
{
    public interface IGeometryPart
    {

        IPointInt3D Offset { get; set; }
        IColor PartColor { get; set; }
        IDimensions3D Size { get; }
        short Id { get; set; }

    }
}
