using System;
using System.Drawing;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.PartGizmo
{
    /// <summary>
    /// Placement arithmetic of the part gizmo: where it sits for a selection, how a mouse drag
    /// maps into the world and whether a move turned the part.
    /// </summary>
    internal static class GizmoMath
    {
        private const double Tolerance = 1e-9;

        /// <summary>
        /// True when the rotation (the upper 3x3) differs between the two transforms; a pure
        /// move gives false.
        /// </summary>
        public static bool DidRotationOccur(IMatrix4x4 oldTransform, IMatrix4x4 newTransform)
        {
            Precondition.ArgumentNotNull(oldTransform, "oldTransform");
            Precondition.ArgumentNotNull(newTransform, "newTransform");

            for (int row = 0; row < 3; row++)
            {
                for (int col = 0; col < 3; col++)
                {
                    if (Math.Abs(oldTransform.Get(row, col) - newTransform.Get(row, col)) > Tolerance)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The world displacement that matches moving the mouse between two canvas points, in the
        /// plane of the active camera.
        /// </summary>
        public static IPoint3D ComputeWorldOffset(KnowledgeObjectContext context, Point oldPoint, Point newPoint)
        {
            Precondition.ArgumentNotNull(context, "context");
            return CoordinateConverter.ComputeWorldOffset(oldPoint, newPoint, context.ActiveViewport.ActiveCamera.Transformation);
        }

        /// <summary>
        /// The orientation of the part with the given ID (the last one selected) without its
        /// position; identity when no part of the collection has that ID.
        /// </summary>
        public static IMatrix4x4 GetRotationOfPartCollection(IHierarchyNodeCollection nodes, string partID)
        {
            Precondition.ArgumentNotNull(nodes, "nodes");

            foreach (IHierarchyNode node in nodes.Values)
            {
                IHierarchyPartNode partNode = node as IHierarchyPartNode;
                if (partNode != null && partNode.ID == partID)
                {
                    IMatrix4x4 rotation = partNode.Part.WorldTransform.Clone();
                    IPoint3D translation = rotation.Translation;
                    rotation.AddTranslation(N3DFactory.PrimitivesFactory.CreatePoint3D(-translation.X, -translation.Y, -translation.Z));
                    return rotation;
                }
            }
            return N3DFactory.PrimitivesFactory.CreateMatrix4x4();
        }

        /// <summary>The mean of the world pivot points of the parts in the collection (a part without a pivot of its own counts with its position).</summary>
        public static IPoint3D GetCenterPoint(IHierarchyNodeCollection nodes)
        {
            Precondition.ArgumentNotNull(nodes, "nodes");

            IPoint3D center = N3DFactory.PrimitivesFactory.CreatePoint3D(0, 0, 0);
            int count = 0;
            foreach (IHierarchyNode node in nodes.Values)
            {
                IHierarchyPartNode partNode = node as IHierarchyPartNode;
                if (partNode != null)
                {
                    center.Add(partNode.Part.PivotPoint);
                    count++;
                }
            }
            if (count > 0)
            {
                center.Set(center.X / count, center.Y / count, center.Z / count);
            }
            return center;
        }
    }
}
