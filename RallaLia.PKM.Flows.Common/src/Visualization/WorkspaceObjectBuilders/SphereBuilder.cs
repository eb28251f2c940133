/*
 * Builds one hidden voxel object holding a solid ball. It makes a cubic voxel space just large
 * enough for the radius and a pixel cube over it, draws the sphere into that cube in the stored
 * colour, and wraps the cube as model data in a BaseVoxelObject. Each build assigns new GUID ids
 * and a new name, so every call yields a distinct object.
 */
using System;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.Quaranor.Selections;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.Flows.Common.Visualization.WorkspaceObjectBuilders
{
    /// <summary>
    /// Builds a solid voxel ball of the given radius and colour, centred in its cube (the vertex
    /// handle).
    /// </summary>
    internal sealed class SphereBuilder : WorkspaceObjectBuilder
    {
        private readonly int m_Radius;
        private readonly int m_Red;
        private readonly int m_Green;
        private readonly int m_Blue;

        public SphereBuilder(int radius, int red, int green, int blue)
        {
            m_Radius = radius;
            m_Red = red;
            m_Green = green;
            m_Blue = blue;
        }

        public override IWorkspaceObject Build(I3DFactory factory)
        {
            Precondition.ArgumentNotNull(factory, "factory");

            I3DPrimitivesFactory primitivesFactory = factory.PrimitivesFactory;
            I3DWorkspaceFactory workspaceFactory = factory.WorkspaceFactory;
            // The ball spans radius voxels on each side of a centre voxel, so each side is 2r+1.
            // For radius 3 the space is 7×7×7 and the centre is (3,3,3).
            int size = m_Radius * 2 + 1;
            IVSpace vSpace = workspaceFactory.CreateVSpace(primitivesFactory.CreatePointInt3D(size, size, size), 0);
            vSpace.AddDefaultPart(0);
            vSpace.Id = Guid.NewGuid().ToString();
            IVPixelCube vpc = workspaceFactory.CreateVPixelCube(vSpace);
            vpc.Id = Guid.NewGuid().ToString();
            vpc.IsRelative = false;

            IPointInt3D center = primitivesFactory.CreatePointInt3D(m_Radius, m_Radius, m_Radius);
            // The sphere selection is only needed for the draw, so it is disposed right after.
            using (ISolidSphere sphere = factory.SelectionsFactory.CreateSolidSphere(m_Radius, center))
            {
                factory.ActionsFactory.CreateDraw().Do(sphere, vpc, m_Red, m_Green, m_Blue);
            }

            IModelData model = ModelDataManager.CreateModelDataItem(vpc);
            // Visible is false, so the object starts hidden.
            return new BaseVoxelObject(model) { Name = Guid.NewGuid().ToString(), Visible = false };
        }
    }
}
