/*
 * Builds workspace objects that share one voxel geometry. The first Build asks the inner builder
 * for an object and keeps its pixel cube; every Build then creates a new hidden pixel cube over
 * that cube's VSpace, with its own GUID id and name and a clone of the original scale.
 */
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.Flows.Common.Visualization.WorkspaceObjectBuilders
{
    internal sealed class InstancedVSpaceBuilder : IWorkspaceObjectBuilder
    {
        private readonly IWorkspaceObjectBuilder m_Builder;
        private IVPixelCube m_VPixelCube;

        public InstancedVSpaceBuilder(IWorkspaceObjectBuilder builder)
        {
            RallaLia.PKM.Diagnostics.Precondition.ArgumentNotNull(builder, "builder");

            m_Builder = builder;
        }

        public IWorkspaceObject Build(I3DFactory factory)
        {
            RallaLia.PKM.Diagnostics.Precondition.ArgumentNotNull(factory, "factory");

            IVPixelCube vpc = ResolveVpc(factory);
            IVSpace vs = vpc.VSpaceGeometry;
            IVPixelCube newVpc = factory.WorkspaceFactory.CreateVPixelCube(vs);
            newVpc.Id = System.Guid.NewGuid().ToString();
            newVpc.IsRelative = false;

            IPoint3D scale = vpc.LocalScale;
            // Each instance gets its own scale object from Clone rather than the cached cube's.
            IPoint3D newScale = factory.PrimitivesFactory.Clone(scale);
            newVpc.LocalScale = newScale;

            IModelData model = ModelDataManager.CreateModelDataItem(newVpc);
            return new BaseVoxelObject(model) { Name = System.Guid.NewGuid().ToString(), Visible = false };
        }

        private IVPixelCube ResolveVpc(I3DFactory factory)
        {
            // Built once; the factory of the first call builds the base object, later factories
            // only make the instances.
            if (m_VPixelCube == null)
            {
                IWorkspaceObject baseWs = m_Builder.Build(factory);
                m_VPixelCube = Hack.GetVpc(baseWs);
            }

            return m_VPixelCube;
        }
    }
}
