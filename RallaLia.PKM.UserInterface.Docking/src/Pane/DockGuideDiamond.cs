/*
 * Shows a small borderless, top-most form with five picture-box targets (top, left, right, bottom,
 * center) and reports which target lies under the screen cursor. Each query reads Cursor.Position
 * live and tests the panels in a fixed order, so the answer reflects the moment of the call rather
 * than any stored mouse state. The caller supplies a bit mask of allowed options through
 * SetAvailableDockOption. SelectedDockDirection honours that mask, while HotTrackedDockDirection
 * ignores it. The window region is rebuilt from the five panel bounds whenever visibility changes,
 * so only the targets are drawn and hittable.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.UserInterface.Docking.Framework;

using P_ = RallaLia.PKM.UserInterface.Docking.Properties;

namespace RallaLia.PKM.UserInterface.Docking.Pane
{
    /// <summary>
    /// Represents a floating form that shows the dock destination.
    /// </summary>
    internal partial class DockGuideDiamond : Form
    {
        /// <summary>
        /// Starts as None, so until SetAvailableDockOption is called, SelectedDockDirection returns
        /// DockStyle.None even when the cursor is over a panel.
        /// </summary>
        private DockGuideOption m_AvailableOption = DockGuideOption.None;

        public DockGuideDiamond ()
        {
            InitializeComponent ();
        }

        /// <summary>
        /// Returns the selected dock direction at current mouse pointer position.
        /// </summary>
        /// <returns>DockStyle.None if mouse isn't on a valid part of the diamond</returns>
        public DockStyle SelectedDockDirection
        {
            get
            {
                // The hit test runs first; the mask only decides whether the panel found may be
                // reported.
                DockGuideOption currentDockDirection = FindCurrentDockDirection ();

                if (IsOptionAvailable (currentDockDirection))
                {
                    return MapDockGuideOptionToDockStyle (currentDockDirection);
                }

                return DockStyle.None;
            }
        }

        /// <summary>
        /// Returns the selected dock direction at current mouse pointer position.
        /// </summary>
        /// <returns>DockStyle.None if mouse isn't on a valid part of the diamond</returns>
        public DockStyle HotTrackedDockDirection
        {
            get
            {
                // No mask check here, so a panel that SetAvailableDockOption excluded is still
                // reported; callers use this for hover feedback rather than for the final choice.
                return MapDockGuideOptionToDockStyle (FindCurrentDockDirection ());
            }
        }

        public void SetAvailableDockOption (DockGuideOption availableOption)
        {
            m_AvailableOption = availableOption;
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                // ORs the NativeWin32.WS_EX_TOOLWINDOW extended-style bit into whatever the base
                // form already requests.
                createParams.ExStyle |= NativeWin32.WS_EX_TOOLWINDOW;
                return createParams;
            }
        }

        protected override void OnVisibleChanged (EventArgs unused)
        {
            // Call SetRegion to create region after the window is visible.
            SetRegion ();
            base.OnVisibleChanged (unused);
        }

        /// <summary>
        /// Sets the region for this control so that the mouse is only hittable
        /// for visible parts of the control.
        /// </summary>
        private void SetRegion ()
        {
            Region region = new Region ();
            // A new Region covers an infinite area, so it must be emptied before the unions;
            // otherwise the union stays infinite and the whole form remains hittable.
            region.MakeEmpty ();
            region.Union (LeftPanel.Bounds);
            region.Union (RightPanel.Bounds);
            region.Union (TopPanel.Bounds);
            region.Union (BottomPanel.Bounds);
            region.Union (CenterPanel.Bounds);

            // Panel Bounds are in the form's client coordinates, which is the space a window
            // region uses.
            this.Region = region;
        }

        private bool IsOptionAvailable (DockGuideOption option)
        {
            // All bits of the option must be set in the mask. For example, with a mask of
            // Left|Right|Top|Bottom, Fill fails this test. None has no bits, so it passes, but it
            // maps to DockStyle.None anyway.
            if ((m_AvailableOption & option) == option)
            {
                return true;
            }

            return false;
        }

        private DockGuideOption FindCurrentDockDirection ()
        {
            // The first panel containing the cursor wins, checked in the order Top, Left, Right,
            // Bottom, Center.
            if (IsMouseOnOptionPanel (TopPanel))
            {
                return DockGuideOption.Top;
            }

            if (IsMouseOnOptionPanel (LeftPanel))
            {
                return DockGuideOption.Left;
            }

            if (IsMouseOnOptionPanel (RightPanel))
            {
                return DockGuideOption.Right;
            }

            if (IsMouseOnOptionPanel (BottomPanel))
            {
                return DockGuideOption.Bottom;
            }

            if (IsMouseOnOptionPanel (CenterPanel))
            {
                return DockGuideOption.Fill;
            }

            return DockGuideOption.None;
        }

        private bool IsMouseOnOptionPanel (PictureBox optionPanel)
        {
            Precondition.ArgumentNotNull (optionPanel, nameof (optionPanel));
            Point currentMousePosition = Cursor.Position;

            // Cursor.Position is in screen coordinates, so the panel's client rectangle is
            // converted to screen before the containment test.
            if (optionPanel.RectangleToScreen (optionPanel.ClientRectangle).Contains (currentMousePosition))
            {
                return true;
            }

            return false;
        }

        private DockStyle MapDockGuideOptionToDockStyle (DockGuideOption option)
        {
            switch (option)
            {
                case DockGuideOption.Left:
                    return DockStyle.Left;

                case DockGuideOption.Right:
                    return DockStyle.Right;

                case DockGuideOption.Top:
                    return DockStyle.Top;

                case DockGuideOption.Bottom:
                    return DockStyle.Bottom;

                case DockGuideOption.Fill:
                    return DockStyle.Fill;

                default:
                    return DockStyle.None;
            }
        }
    }
}
