/*
 * Shows a top-most tool window whose four edge targets, together with a floating guide diamond and
 * a shaded outline form, let a drag pick where a control should dock. The caller drives it by
 * calling HandleMouseMove on each move with the docked controls and the main panel, then
 * HandleMouseUp on release. A move checks the outer edge targets first, then each docked control's
 * enclosing DockablePanel, then the main panel. It centers the diamond on the match and previews
 * the drop area with the outline. m_CurrentAnchorControl carries the control the diamond was last
 * shown for from the moves to the mouse up, which raises DockOptionSelected with it and then hides
 * the diamond and outline.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.UserInterface.Docking.Framework;

namespace RallaLia.PKM.UserInterface.Docking.Pane
{
    internal partial class DockOptionOverlay : Form
    {
        /// <summary>
        /// The diamond and the outline are separate top-level forms owned by this overlay; their
        /// Location values are screen coordinates.
        /// </summary>
        private DockGuideDiamond m_FloatingDockGuideDiamond = new DockGuideDiamond ();
        private DockOutline m_DockOutline = new DockOutline ();

        /// <summary>
        /// Set whenever the diamond is shown for a docked control or the main panel, and cleared
        /// when the cursor leaves all targets or a selection is raised.
        /// </summary>
        private Control m_CurrentAnchorControl;

        public DockOptionOverlay ()
        {
            InitializeComponent ();
            // Setting the region right after layout makes only the edge targets hittable before
            // the first Show.
            SetRegion ();
        }

        /// <summary>
        /// Occurs when a valid dock option is selected. Valid dock options are those that the mouse
        /// was over at the time that the mouse button was released.
        /// </summary>
        public event DockOptionSelectedHandler DockOptionSelected;

        /// <summary>
        /// Specifies how to handle a mouse up. Dock move of dock control must be notified.
        /// </summary>
        public void HandleMouseUp ()
        {
            HandleMouseUpInternal ();
        }

        /// <summary>
        /// 指针移动
        /// </summary>
        public void HandleMouseMove (Control[] dockedControls, Control mainPanel)
        {
            Precondition.ArgumentNotNull (dockedControls, nameof (dockedControls));
            Precondition.ArgumentNotNull (mainPanel, nameof (mainPanel));

            // 查找指针所在的DockableArea
            DockableArea outerDockableArea = FindSelectedOuterDockableArea ();
            if (outerDockableArea != DockableArea.None)
            {
                // 显示提示条
                DrawDockOutlineRelativeToRectangle (MapOuterDockableAreaToDockStyle (outerDockableArea), this.RectangleToScreen (this.ClientRectangle));
                return;
            }

            Point currentMousePosition = Cursor.Position;
            // Docked controls are tested in array order, and the first whose nearest DockablePanel
            // ancestor contains the cursor wins. Controls with no such ancestor are skipped.
            foreach (Control dockedControl in dockedControls)
            {
                if (IsOnDockablePanel (dockedControl, currentMousePosition))
                {
                    // 在面板上
                    DockablePanel targetPanel = GetPanelForDockedControl (dockedControl);
                    // The anchor is the docked control itself, but the diamond is centered on its
                    // panel and offers every option, including Fill.
                    SetAnchorControlAndShowDockDiamond (dockedControl, targetPanel, DockGuideOption.All);
                    DrawDockOutlineRelativeToPanel (targetPanel);
                    return;
                }
            }
            if (IsMouseOnControl (mainPanel, currentMousePosition))
            {
                // Fill is left out of the mask for the main panel, so its center target never
                // yields a SelectedDockDirection.
                SetAnchorControlAndShowDockDiamond (mainPanel, mainPanel, DockGuideOption.Left | DockGuideOption.Right |
                                                                            DockGuideOption.Top | DockGuideOption.Bottom);
                DrawDockOutlineRelativeToMainPanel (mainPanel);
                return;
            }

            // Nothing is under the cursor. Resetting the mask to None keeps a stale mask from
            // reporting a selection if the diamond is queried before the next show.
            m_CurrentAnchorControl = null;
            m_FloatingDockGuideDiamond.Hide ();
            m_FloatingDockGuideDiamond.SetAvailableDockOption (DockGuideOption.None);
            m_DockOutline.Hide ();
        }

        /// <summary>
        /// Allows derived classes to handle selected dock option.
        /// </summary>
        protected virtual void OnDockOptionSelected (DockOptionSelectedArguments arguments)
        {
            // The event is null when nothing has subscribed.
            if (DockOptionSelected != null)
            {
                DockOptionSelected (this, arguments);
            }
        }

        /// <summary>
        /// See base class docs.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                createParams.ExStyle |= NativeWin32.WS_EX_TOOLWINDOW;
                return createParams;
            }
        }

        protected override void OnVisibleChanged (EventArgs args)
        {
            // Call SetREgion() to re-create region after window is visible.
            SetRegion ();
            base.OnVisibleChanged (args);
        }

        private void SetAnchorControlAndShowDockDiamond (Control anchorControl, Control controlToAlignDockDiamond, DockGuideOption dockOption)
        {
            Precondition.ArgumentNotNull (anchorControl, nameof (anchorControl));
            Precondition.ArgumentNotNull (controlToAlignDockDiamond, nameof (controlToAlignDockDiamond));

            m_CurrentAnchorControl = anchorControl;
            // The diamond is aligned and its mask is set before Show, so it appears at the new
            // spot with the right options.
            AlignDockDiamondToControlCenter (controlToAlignDockDiamond);
            m_FloatingDockGuideDiamond.SetAvailableDockOption (dockOption);
            m_FloatingDockGuideDiamond.Show ();
        }

        private void DrawDockOutlineRelativeToPanel (DockablePanel panel)
        {
            // {dock outline top} : top half of panel
            // {dock outline bottom} : bottom half of panel
            // {dock outline left} : left half of panel
            // {dock outline right} : right half of panel
            // {dock outline fill} : panel
            // otherwise, hide dock outline

            Precondition.ArgumentNotNull (panel, nameof (panel));
            Rectangle panelScreenRectangle = panel.RectangleToScreen (panel.ClientRectangle);
            // SelectedDockDirection is used so that an option outside the diamond's mask gives
            // None, and the outline is hidden.
            DockStyle currentDockStyle = m_FloatingDockGuideDiamond.SelectedDockDirection;

            Rectangle rectangleOfDockOutlineToDraw = new Rectangle ();

            switch (currentDockStyle)
            {
                case DockStyle.Left:
                case DockStyle.Right:
                    rectangleOfDockOutlineToDraw.Location = panelScreenRectangle.Location;
                    // Each half uses integer division. For a panel at screen (100,50) sized
                    // 300x200, Right gives a 150x200 box moved to (250,50), and Bottom gives
                    // 300x100 at (100,150).
                    rectangleOfDockOutlineToDraw.Size = new Size (panelScreenRectangle.Width / 2, panelScreenRectangle.Height);
                    if (currentDockStyle == DockStyle.Right)
                    {
                        rectangleOfDockOutlineToDraw.Offset (panelScreenRectangle.Width / 2, 0);
                    }
                    break;

                case DockStyle.Top:
                case DockStyle.Bottom:
                    rectangleOfDockOutlineToDraw.Location = panelScreenRectangle.Location;
                    rectangleOfDockOutlineToDraw.Size = new Size (panelScreenRectangle.Width, panelScreenRectangle.Height / 2);
                    if (currentDockStyle == DockStyle.Bottom)
                    {
                        rectangleOfDockOutlineToDraw.Offset (0, panelScreenRectangle.Height / 2);
                    }
                    break;

                case DockStyle.Fill:
                    rectangleOfDockOutlineToDraw = panelScreenRectangle;
                    break;

                default:
                    m_DockOutline.Hide ();
                    return;
            }

            m_DockOutline.Location = rectangleOfDockOutlineToDraw.Location;
            m_DockOutline.Size = rectangleOfDockOutlineToDraw.Size;
            m_DockOutline.Show ();
        }

        private void DrawDockOutlineRelativeToMainPanel (Control mainPanel)
        {
            // {dock outline left} : left third of main panel
            // {dock outline right} : right third of maind panel
            // {dock outline top} : top third of main panel
            // {dock outline bottom} : bottom third of main panel
            // to mainPanel, show mouse cusror as 'no' and
            // {dock outline fill} : none
            // otherwise, hide selection rectangle
            Precondition.ArgumentNotNull (mainPanel, nameof (mainPanel));
            // HotTracked rather than Selected is used, so the edge strip follows the cursor even
            // though Fill is outside the main panel's mask.
            DockStyle currentDockStyle = m_FloatingDockGuideDiamond.HotTrackedDockDirection;
            DrawDockOutlineRelativeToRectangle (currentDockStyle, mainPanel.RectangleToScreen (mainPanel.ClientRectangle));

            // The cursor is reset on every move, so the No cursor lasts only while the pointer is
            // over the center target.
            this.Cursor = Cursors.Default;
            if (currentDockStyle == DockStyle.Fill)
            {
                this.Cursor = Cursors.No;
                m_DockOutline.Hide ();
            }
        }

        private void DrawDockOutlineRelativeToRectangle (DockStyle dockDirection, Rectangle relativeRectangle)
        {
            Precondition.Argument (relativeRectangle != Rectangle.Empty, "Invalid relative rectangle for DrawDockOutlineRelativeToRectangle");

            // Edge strips have a fixed thickness of DefaultSizeOfDockOutline. For a rectangle at
            // (0,0) sized 400x300, Bottom gives a 400x80 strip moved down by 300-80 = 220 to
            // (0,220).
            Rectangle rectangleOfDockOutlineToDraw = new Rectangle ();

            switch (dockDirection)
            {
                case DockStyle.Top:
                case DockStyle.Bottom:
                    rectangleOfDockOutlineToDraw.Size = new Size (relativeRectangle.Width, DefaultSizeOfDockOutline);
                    rectangleOfDockOutlineToDraw.Location = relativeRectangle.Location;
                    if (dockDirection == DockStyle.Bottom)
                    {
                        rectangleOfDockOutlineToDraw.Offset (0, relativeRectangle.Height - DefaultSizeOfDockOutline);
                    }
                    break;

                case DockStyle.Left:
                case DockStyle.Right:
                    rectangleOfDockOutlineToDraw.Size = new Size (DefaultSizeOfDockOutline, relativeRectangle.Height);
                    rectangleOfDockOutlineToDraw.Location = relativeRectangle.Location;
                    if (dockDirection == DockStyle.Right)
                    {
                        rectangleOfDockOutlineToDraw.Offset (relativeRectangle.Width - DefaultSizeOfDockOutline, 0);
                    }
                    break;

                default:
                    m_DockOutline.Hide ();
                    return;
            }

            m_DockOutline.Location = rectangleOfDockOutlineToDraw.Location;
            m_DockOutline.Size = rectangleOfDockOutlineToDraw.Size;
            m_DockOutline.Show ();
        }

        private void AlignDockDiamondToControlCenter (Control targetControl)
        {
            Precondition.ArgumentNotNull (targetControl, nameof (targetControl));
            Rectangle targetControlRectangle = targetControl.RectangleToScreen (targetControl.ClientRectangle);

            // The center is in screen coordinates. For a target at screen (200,100) sized 400x300,
            // the center is (400,250).
            Point centerOfTargetControl = new Point
            (
                targetControlRectangle.Left + targetControlRectangle.Width / 2,
                targetControlRectangle.Top + targetControlRectangle.Height / 2
            );

            PointToClient (centerOfTargetControl);

            // The diamond's half size is subtracted to center it. With a 97x97 diamond, 97/2 = 48,
            // so the example above places it at (352,202).
            Point placeToShowDockDiamond = new Point
            (
                centerOfTargetControl.X - m_FloatingDockGuideDiamond.Width / 2,
                centerOfTargetControl.Y - m_FloatingDockGuideDiamond.Height / 2
            );

            m_FloatingDockGuideDiamond.Location = placeToShowDockDiamond;
        }

        private DockablePanel GetPanelForDockedControl (Control control)
        {
            Precondition.ArgumentNotNull (control, nameof (control));

            // The walk starts at the parent, so the control itself is never returned. The nearest
            // DockablePanel ancestor wins, and null means there is none.
            for (Control parent = control.Parent; parent != null; parent = parent.Parent)
            {
                if (parent is DockablePanel)
                {
                    return parent as DockablePanel;
                }
            }

            return null;
        }

        private bool IsOnDockablePanel (Control dockedControl, Point mousePoint)
        {
            Precondition.ArgumentNotNull (dockedControl, nameof (dockedControl));

            DockablePanel parentPanel = GetPanelForDockedControl (dockedControl);
            // A control with no DockablePanel ancestor short-circuits to false before any hit
            // test.
            return (parentPanel != null) && IsMouseOnControl (parentPanel, mousePoint);
        }

        private bool IsMouseOnControl (Control control, Point mousePoint)
        {
            Precondition.ArgumentNotNull (control, nameof (control));

            // The client rectangle is converted to screen space to match Cursor.Position.
            // Rectangle.Contains includes the left and top edges but excludes the right and bottom
            // ones.
            if (control.RectangleToScreen (control.ClientRectangle).Contains (mousePoint))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets the region for this control so that the mouse is only hittable
        /// for visible parts of the control.
        /// </summary>
        private void SetRegion ()
        {
            Region region = new Region ();
            region.MakeEmpty ();
            // Only the four edge targets are hittable, plus the diamond's current region when it
            // has one. HandleMouseUpInternal sets that region back to null.
            region.Union (LeftDockPanel.Bounds);
            region.Union (TopDockPanel.Bounds);
            region.Union (RightDockPanel.Bounds);
            region.Union (BottomDockPanel.Bounds);
            if (m_FloatingDockGuideDiamond.Region != null)
            {
                region.Union (m_FloatingDockGuideDiamond.Region);
            }

            this.Region = region;
        }

        /// <summary>
        /// Matches the EventHandler signature, and rebuilds this overlay's region so that it takes
        /// in the diamond's current region.
        /// </summary>
        private void OnFloatingDiamondRegionChanged (object sender, EventArgs unused)
        {
            // When the selection panel of dock guied is changed,  
            // change the region for this control.
            SetRegion ();
        }

        private void HandleMouseUpInternal ()
        {
            // A diamond choice counts only while the diamond is visible and the option is allowed
            // by its mask. Otherwise control falls through to the edge targets.
            if (m_FloatingDockGuideDiamond.Visible)
            {
                DockStyle selectedDockDirectionFromFloatingDockGuideDiamond = m_FloatingDockGuideDiamond.SelectedDockDirection;
                if (selectedDockDirectionFromFloatingDockGuideDiamond != DockStyle.None)
                {
                    // The event is raised before anything is hidden, so handlers run while the
                    // diamond is still on screen.
                    OnDockOptionSelected (new DockOptionSelectedArguments (m_CurrentAnchorControl, selectedDockDirectionFromFloatingDockGuideDiamond));
                    m_CurrentAnchorControl = null;
                    m_FloatingDockGuideDiamond.Hide ();
                    // Clearing the diamond's region means its region is rebuilt the next time its
                    // visibility changes.
                    m_FloatingDockGuideDiamond.Region = null;
                    m_DockOutline.Hide ();
                    return;
                }
            }

            DockableArea selectedOuterDockableArea = FindSelectedOuterDockableArea ();
            if (selectedOuterDockableArea != DockableArea.None)
            {
                // Edge selections pass a null anchor, which is how handlers can tell them apart
                // from diamond selections.
                OnDockOptionSelected (new DockOptionSelectedArguments (null, MapOuterDockableAreaToDockStyle (selectedOuterDockableArea)));
                m_CurrentAnchorControl = null;
            }

            // Reached both after an edge selection and when nothing was selected; in every case
            // the diamond and outline end up hidden.
            m_FloatingDockGuideDiamond.Hide ();
            m_FloatingDockGuideDiamond.Region = null;
            m_DockOutline.Hide ();
        }

        private DockableArea FindSelectedOuterDockableArea ()
        {
            Point currentMousePosition = Cursor.Position;
            if (IsMouseOnControl (TopDockPanel, currentMousePosition))
            {
                return DockableArea.OuterTop;
            }

            if (IsMouseOnControl (LeftDockPanel, currentMousePosition))
            {
                return DockableArea.OuterLeft;
            }

            if (IsMouseOnControl (RightDockPanel, currentMousePosition))
            {
                return DockableArea.OuterRight;
            }

            if (IsMouseOnControl (BottomDockPanel, currentMousePosition))
            {
                return DockableArea.OuterBottom;
            }

            return DockableArea.None;
        }

        private DockStyle MapOuterDockableAreaToDockStyle (DockableArea dockableArea)
        {
            switch (dockableArea)
            {
                case DockableArea.OuterLeft:
                    return DockStyle.Left;
                case DockableArea.OuterRight:
                    return DockStyle.Right;
                case DockableArea.OuterTop:
                    return DockStyle.Top;
                case DockableArea.OuterBottom:
                    return DockStyle.Bottom;

                default:
                    return DockStyle.None;
            }
        }

        /// <summary>
        /// The thickness in pixels of edge-strip outlines, used both for the overlay's edges and
        /// for the main panel.
        /// </summary>
        private static readonly int DefaultSizeOfDockOutline = 80;
    }
}
