/*
 * Groups three AxisGizmo children, one each for the X, Y and Z axes, into a single gizmo for a
 * constraint's local axes. Whenever the parent's transforms are updated, it copies its camera
 * transform, object transform and screen size onto every child. Painting does nothing until
 * Visible is set true. Once visible, it draws the children in descending order of their z-depth.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using N3D = RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints
{
    /// <summary>
    /// This class implements a gizmo that represents the local axes of a constraint
    /// </summary>
    internal class LocalAxisSetGizmo : Gizmo
    {
        #region Data Members
        /// <summary>
        /// Holds the three axis children made in the constructor. Paint reorders this list in place
        /// each time it runs.
        /// </summary>
        private List<AxisGizmo> m_GizmoList;
        /// <summary>
        /// Starts false, so a new set draws nothing until a caller turns it on.
        /// </summary>
        private bool m_Visible;
        #endregion
        #region Constructors
        /// <summary>
        /// Creates a LocalAxisSetGizmo with the appropriate constraint axes
        /// </summary>
        public LocalAxisSetGizmo()
        {
            m_GizmoList = new List<AxisGizmo>();

            m_GizmoList.Add(new AxisGizmo(AxisGizmo.Axis.XAxis));
            m_GizmoList.Add(new AxisGizmo(AxisGizmo.Axis.YAxis));
            m_GizmoList.Add(new AxisGizmo(AxisGizmo.Axis.ZAxis));
        }
        #endregion
        #region Properties

        public Boolean Visible
        {
            get { return this.m_Visible; }
            set { this.m_Visible = value; }        
        }

        #endregion
        #region Methods
        /// <summary>
        /// Paints the gizmo
        /// </summary>
        public override void Paint(Graphics graphics)
        {
            Precondition.ArgumentNotNull(graphics, "graphics");
            
            if (this.Visible)
            {
                // Sorted in place on every paint. The comparison puts the largest GetZDepth first,
                // so children with smaller values are painted later and cover the earlier ones.
                this.m_GizmoList.Sort(this.AxisGizmoZOrderComparison);
                
                foreach (AxisGizmo gizmo in m_GizmoList)
                {
                    gizmo.Paint(graphics);
                
                }
            }
        }
        /// <summary>
        /// This is called whenever the transformations are updated.  We update the transformations of all
        /// the child gizmos.
        /// </summary>
        protected override void OnTransformsUpdated(EventArgs args)
        {
            N3D.IMatrix4x4 cameraTransform = this.CameraTransform;
            N3D.IMatrix4x4 objectTransform = this.ObjectTransform;

            // All three children receive the parent's camera transform, object transform and
            // screen size before the base handler runs.
            foreach (Gizmo gizmo in this.m_GizmoList)
            {
                gizmo.CameraTransform = cameraTransform;
                gizmo.ObjectTransform = objectTransform;
                gizmo.ScreenSize = this.ScreenSize;
            }

            base.OnTransformsUpdated(args);
        }

        /// <summary>
        /// This comparer is inverted: a smaller depth returns 1, so List.Sort orders by descending
        /// depth. For depths 0.2 and 0.7, the 0.7 child sorts first. Equal depths return 0, and
        /// List.Sort is not stable, so their relative order can change between paints.
        /// </summary>
        private int AxisGizmoZOrderComparison(AxisGizmo a, AxisGizmo b)
        {
            Precondition.ArgumentNotNull(a, "a");
            Precondition.ArgumentNotNull(b, "b");

            if (a.GetZDepth() < b.GetZDepth())
            {
                return 1;
            }
            else if (a.GetZDepth() > b.GetZDepth())
            {
                return -1;
            }

            return 0;
        }

        #endregion
    }
}
