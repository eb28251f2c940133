/*
 * Creates one workspace object from the supplied 3D factory; the pool calls it when empty.
 */
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;

namespace RallaLia.PKM.Flows.Common.Visualization.WorkspaceObjectBuilders
{
    internal interface IWorkspaceObjectBuilder
    {
        IWorkspaceObject Build(I3DFactory factory);
    }
}
