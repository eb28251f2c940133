/*
 * Narrows the base collider for one workspace. The constraint that workspace is currently editing
 * is treated as disabled. Every region invalidated for a constraint is first widened to cover that
 * constraint's on-screen gizmos. Both overrides read the workspace given at construction, which
 * Dispose clears.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement;
using RallaLia.PKM.JulietApplication.UserInterface.Components;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.HierarchyTaskLinking;
using N3D = RallaLia.Extensibility.N3D;
using Workspace = RallaLia.PKM.JulietApplication.UserInterface.Components.Workspace;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints
{
    internal class ProducerPartCollider : PartCollider
    {
        private Workspace m_ParentWorkspace;

        public ProducerPartCollider(object eventHubKey, Workspace parentWorkspace)
            : base(eventHubKey)
        {
            Precondition.ArgumentNotNull(parentWorkspace, "parentWorkspace");

            m_ParentWorkspace = parentWorkspace;


        }

        public override void Dispose()
        {
            base.Dispose();
            m_ParentWorkspace = null;
        }

        protected override bool IsConstraintEnabled(RallaLia.Extensibility.KnowledgeObject.Constraint.IConstraint constraint)
        {
            return base.IsConstraintEnabled(constraint)
                && !object.ReferenceEquals(constraint, m_ParentWorkspace.ConstraintInEdit);
        }

        /// <summary>
        /// The region is enlarged in place before the base call, so the base invalidates the
        /// widened area.
        /// </summary>
        protected override void InvalidateConstraintRegion(IConstraint constraint, IRect2D region)
        {
            this.RefitUpdateRegion(constraint, region);

            base.InvalidateConstraintRegion(constraint, region);
        }

        private void RefitUpdateRegion(IConstraint constraint, IRect2D region)
        {
            Precondition.ArgumentNotNull(constraint, "constraint");
            Precondition.ArgumentNotNull(region, "region");
            Invariant.ObjectNotNull(m_ParentWorkspace, "m_ParentWorkspace");

            ConstraintGizmoSet gizmoSet = m_ParentWorkspace.GetConstraintVisuals(constraint);

            // These are sentinel start values. If the gizmo set yields no points, the Min and Max
            // against the region's edges below keep the region's own bounds, which are then only
            // padded.
            int left = int.MaxValue,
                top = int.MaxValue,
                right = int.MinValue,
                bottom = int.MinValue;

            foreach (PointF point in gizmoSet.GetTransformedEndPointsOnScreen())
            {
                // Math.Min here works in float, and the int cast truncates toward zero, so
                // fractional screen coordinates lose their fraction.
                left = (int)Math.Min(left, point.X);
                top = (int)Math.Min(top, point.Y);
                right = (int)Math.Max(right, point.X);
                bottom = (int)Math.Max(bottom, point.Y);
            }

            // Takes the union of the point box and the incoming region, grown by DiskRadius on
            // every side. Example: points (100,200) and (300,150) with a region of left 120, top
            // 100, right 250, bottom 180 give left 50, top 50, right 350, bottom 250.
            region.Set(
                N3DFactory.PrimitivesFactory.CreateScreenPoint(
                    Math.Min(left, region.Left) - DiskGizmo.DiskRadius,
                    Math.Min(top, region.Top) - DiskGizmo.DiskRadius),
                N3DFactory.PrimitivesFactory.CreateScreenPoint(
                    Math.Max(right, region.Right) + DiskGizmo.DiskRadius,
                    Math.Max(bottom, region.Bottom) + DiskGizmo.DiskRadius));
        }


    }
}
