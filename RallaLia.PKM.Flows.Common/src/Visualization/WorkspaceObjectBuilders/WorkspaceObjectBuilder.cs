/*
 * Base class for builders, supplying the abstract Build and a helper that adds reference polylines
 * to a VSpace. The helper appends one polyline part with four lines from the origin: red along x,
 * green along y, blue along z, and an uncoloured diagonal.
 */
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;

using RallaLia.Extensibility.Quaranor;

namespace RallaLia.PKM.Flows.Common.Visualization.WorkspaceObjectBuilders
{
    internal abstract class WorkspaceObjectBuilder : IWorkspaceObjectBuilder
    {
        public abstract IWorkspaceObject Build(I3DFactory factory);

        protected static void AddAxisAndDiagonalPolylines(IVSpace vSpace,
            int length,
            I3DPrimitivesFactory primitivesFactory, I3DWorkspaceFactory workspaceFactory)
        {
            Precondition.ArgumentNotNull(vSpace, "vSpace");
            Precondition.ArgumentNotNull(primitivesFactory, "primitivesFactory");
            Precondition.ArgumentNotNull(workspaceFactory, "workspaceFactory");

            // Lines end at length - 1, e.g. length 10 puts the ends at 9 on each axis and at (9,
            // 9, 9) for the diagonal.
            int lengthMinus1 = length - 1;

            // The same origin point object is appended to all four lines.
            var origin = primitivesFactory.CreatePoint3D(0, 0, 0);

            IPolyline redLine = workspaceFactory.CreatePolyline();
            redLine.Append(origin);
            redLine.Append(primitivesFactory.CreatePoint3D(lengthMinus1, 0, 0));
            redLine.LineColor = primitivesFactory.CreateColor(255, 0, 0);

            IPolyline greenLine = workspaceFactory.CreatePolyline();
            greenLine.Append(origin);
            greenLine.Append(primitivesFactory.CreatePoint3D(0, lengthMinus1, 0));
            greenLine.LineColor = primitivesFactory.CreateColor(0, 255, 0);

            IPolyline blueLine = workspaceFactory.CreatePolyline();
            blueLine.Append(origin);
            blueLine.Append(primitivesFactory.CreatePoint3D(0, 0, lengthMinus1));
            blueLine.LineColor = primitivesFactory.CreateColor(0, 0, 255);

            IPolyline diagonalLine = workspaceFactory.CreatePolyline();
            diagonalLine.Append(origin);
            // No LineColor is set on the diagonal, so it keeps the polyline's default colour.
            diagonalLine.Append(primitivesFactory.CreatePoint3D(lengthMinus1, lengthMinus1, lengthMinus1));

            IPolylinePart polylinePart = workspaceFactory.CreatePolylinePart();
            polylinePart.Append(redLine);
            polylinePart.Append(greenLine);
            polylinePart.Append(blueLine);
            polylinePart.Append(diagonalLine);

            vSpace.Append(polylinePart);
        }
    }
}
