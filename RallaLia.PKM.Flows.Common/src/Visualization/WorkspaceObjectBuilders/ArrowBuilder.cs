/*
 * Builds a hidden voxel arrow pointing along the x axis, drawn in one colour into a fresh pixel
 * cube. The cube is arrowLength voxels long and twice the cone radius wide and high, and every
 * part is centred on the line y = z = coneRadius. The shaft is a cylinder from x = 0 to
 * shaftLength, then a cone runs from shaftLength to the tip; two solid cylinders one voxel long
 * are drawn at the tail and at the shaft-cone joint. Example: shaft 20, cone 10, cone radius 5
 * gives a 30×10×10 cube with the cone from x = 20 to 30.
 */
using System;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.Quaranor.Selections;
using RallaLia.PKM.N3DServices;

using RallaLia.Extensibility.Quaranor;

namespace RallaLia.PKM.Flows.Common.Visualization.WorkspaceObjectBuilders
{
    internal sealed class ArrowBuilder : WorkspaceObjectBuilder
    {
        private readonly int m_ShaftRadius;
        private readonly int m_ShaftLength;

        private readonly int m_ArrowConeRadius;
        private readonly int m_ArrowConeLength;
        private readonly int m_ArrowLength;
        
        private readonly int m_Red;
        private readonly int m_Green;
        private readonly int m_Blue;

        public ArrowBuilder(int shaftRadius, int shaftLength,
                            int coneRadius, int coneLength,
                            int red, int green, int blue)            
        {
            m_ShaftRadius = shaftRadius;
            m_ShaftLength = shaftLength;

            m_ArrowConeRadius = coneRadius;
            m_ArrowConeLength = coneLength;
            // Total length along x, later used as the cube's length.
            m_ArrowLength = shaftLength + coneLength;

            m_Red = red;
            m_Green = green;
            m_Blue = blue;
        }

        public override IWorkspaceObject Build(I3DFactory factory)
        {
            Precondition.ArgumentNotNull(factory, "factory");

            // Convenient variables
            int shaftRadius = m_ShaftRadius;
            int shaftLength = m_ShaftLength;
            int forkRadius = m_ArrowConeRadius;
            int forkLength = m_ArrowConeLength;
            int arrowLength = m_ArrowLength;

            I3DPrimitivesFactory primitivesFactory = factory.PrimitivesFactory;
            I3DWorkspaceFactory workspaceFactory = factory.WorkspaceFactory;

            // Width and height both come from the cone radius.
            IPointInt3D cubeSize = primitivesFactory.CreatePointInt3D(arrowLength, forkRadius * 2, forkRadius * 2);
            IVSpace vSpace = workspaceFactory.CreateVSpace(cubeSize, 0);
            vSpace.AddDefaultPart(0);
            // Ids are fresh GUIDs, so each built arrow gets its own space and cube.
            vSpace.Id = Guid.NewGuid().ToString();

            // Create volume pixel cube
            IVPixelCube vpc = workspaceFactory.CreateVPixelCube(vSpace);
            vpc.Id = Guid.NewGuid().ToString();
            vpc.IsRelative = false;

            I3DSelectionsFactory selectionFactory = factory.SelectionsFactory;
            I3DActionsFactory actionsFactory = factory.ActionsFactory;

            // Create arrow body
            IPointInt3D p0 = primitivesFactory.CreatePointInt3D(0, forkRadius, forkRadius);
            IPointInt3D p1 = primitivesFactory.CreatePointInt3D(shaftLength, forkRadius, forkRadius);

            // Each selection is drawn into the cube with the arrow's colour and disposed right
            // after drawing.
            using (ICylinder bodyCylinder = selectionFactory.CreateCylinder(shaftRadius, p0, p1))
            {
                actionsFactory.CreateDraw().Do(bodyCylinder, vpc, m_Red, m_Green, m_Blue);
            }

            // Create center rod
            IPointInt3D r0 = primitivesFactory.CreatePointInt3D(0, forkRadius, forkRadius);
            IPointInt3D r1 = primitivesFactory.CreatePointInt3D(1, forkRadius, forkRadius);

            // A solid disc one voxel thick, from x = 0 to 1 at the tail, with a radius one less
            // than the shaft's.
            using (ISolidCylinder rodCylinder = selectionFactory.CreateSolidCylinder(shaftRadius - 1, r0, r1))
            {
                actionsFactory.CreateDraw().Do(rodCylinder, vpc, m_Red, m_Green, m_Blue);
            }

            // Create fork
            int z0v = shaftLength;
            var a0 = primitivesFactory.CreatePointInt3D(z0v, forkRadius, forkRadius);

            int z1v = shaftLength + forkLength;
            var a1 = primitivesFactory.CreatePointInt3D(z1v, forkRadius, forkRadius);

            using (ICone forkCone = selectionFactory.CreateCone(forkRadius, a0, a1))
            {
                actionsFactory.CreateDraw().Do(forkCone, vpc, m_Red, m_Green, m_Blue);
            }

            // Create fork rod
            int z0w = shaftLength;
            var w1 = primitivesFactory.CreatePointInt3D(z0w, forkRadius, forkRadius);
            int z1w = shaftLength - 1;
            var w0 = primitivesFactory.CreatePointInt3D(z1w, forkRadius, forkRadius);

            // Solid cylinder from x = shaftLength back to shaftLength - 1, with a radius one less
            // than the cone's.
            using (ISolidCylinder forkRod = selectionFactory.CreateSolidCylinder(forkRadius - 1, w1, w0))
            {
                actionsFactory.CreateDraw().Do(forkRod, vpc, m_Red, m_Green, m_Blue);
            }

            IModelData model = ModelDataManager.CreateModelDataItem(vpc);
            // Returned hidden with a fresh GUID name.
            return new BaseVoxelObject(model) { Name = Guid.NewGuid().ToString(), Visible = false };
        }
    }
}
