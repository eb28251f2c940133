/*
 * Builds a hidden workspace object holding a single polyline from the origin to (1, 0, 0) in a
 * fresh VSpace and pixel cube with GUID ids.
 */
using System;

using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.Flows.Common.Visualization.WorkspaceObjectBuilders
{
    internal sealed class UnitLineBuilder : IWorkspaceObjectBuilder
    {
        public IWorkspaceObject Build(I3DFactory factory)
        {
            Precondition.ArgumentNotNull(factory, "factory");

            I3DPrimitivesFactory primitivesFactory = factory.PrimitivesFactory;
            I3DWorkspaceFactory workspaceFactory = factory.WorkspaceFactory;

            IVSpace vSpace = workspaceFactory.CreateVSpace();
            vSpace.AddDefaultPart(0);
            vSpace.Id = Guid.NewGuid().ToString();

            // Create volume pixel cube
            IVPixelCube vpc = workspaceFactory.CreateVPixelCube(vSpace);
            vpc.Id = Guid.NewGuid().ToString();
            vpc.IsRelative = false;

            RallaLia.Extensibility.Quaranor.IPolyline line = workspaceFactory.CreatePolyline();
            line.Append(primitivesFactory.CreatePoint3D(0, 0, 0));
            line.Append(primitivesFactory.CreatePoint3D(1, 0, 0));

            RallaLia.Extensibility.Quaranor.IPolylinePart part = workspaceFactory.CreatePolylinePart();
            part.Append(line);
            vSpace.Append(part);

            IModelData model = ModelDataManager.CreateModelDataItem(vpc);
            // Returned hidden with a fresh GUID name.
            return new BaseVoxelObject(model) { Name = Guid.NewGuid().ToString(), Visible = false };
        }
    }
}
