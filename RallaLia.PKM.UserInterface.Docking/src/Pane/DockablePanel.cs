/*
 * Hosts docked controls as tab pages of a TearableTabControl under a custom-painted title bar, and
 * turns the user's actions into events for the owner. m_DockedControls lists every docked control
 * in docking order, and m_HiddenControls the subset that currently has no tab, so a control is in
 * the tab control only while it is docked and not hidden. The public methods and the tab helpers
 * change these lists and the tabs together, setting m_ChangingTabs while the panel moves tabs
 * itself so that the tab control's events are told apart from the user's. Every change of tabs or
 * selection ends in UpdateTitle, and focus entering or leaving the panel switches the title bar
 * between the active and inactive colours.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.Producer.UserInterfaces;
using RallaLia.PKM.UserInterface.Docking.Properties;

namespace RallaLia.PKM.UserInterface.Docking.Pane
{
    /// <summary>
    /// A dock area: a title bar (the selected control's text and a close button) over a tab
    /// control with one page per docked control. Tearing a tab off undocks its control
    /// (ControlUndocked); dragging the title bar off undocks the whole panel (PanelDockChanged).
    /// Hidden controls stay docked but lose their tab until shown again.
    /// </summary>
    internal class DockablePanel : UserControl
    {
        /// <summary>
        /// Also used as the close button's width, which makes the button square.
        /// </summary>
        private static readonly int TitleBarHeight = 20;
        /// <summary>
        /// Shared by every panel: the gradient and text colours of an active and an inactive
        /// caption, taken from the system colours.
        /// </summary>
        private static readonly TitleBarThemeInfo ActiveTheme = new TitleBarThemeInfo(
            SystemColors.ActiveCaption, SystemColors.GradientActiveCaption, SystemColors.ActiveCaptionText);
        private static readonly TitleBarThemeInfo InactiveTheme = new TitleBarThemeInfo(
            SystemColors.InactiveCaption, SystemColors.GradientInactiveCaption, SystemColors.InactiveCaptionText);

        // All docked controls in docking order, and those of them that are hidden.
        private readonly List<Control> m_DockedControls = new List<Control>();
        private readonly List<Control> m_HiddenControls = new List<Control>();
        // Set while the panel itself moves tabs, so the tab control's events are not forwarded.
        private bool m_ChangingTabs;
        /// <summary>
        /// Where the left button went down on the title label, in label coordinates, and whether it
        /// is still held; OnTitleBarMouseMove measures the drag from this point.
        /// </summary>
        private Point m_TitleBarMouseDown = Point.Empty;
        private bool m_TitleBarPressed;
        private TitleBarThemeInfo m_Theme;

        private readonly Panel m_TitleBar = new Panel();
        private readonly Label m_TitleLabel = new Label();
        private readonly PictureBox m_CloseButton = new PictureBox();
        private readonly TearableTabControl m_TabControl = new TearableTabControl();

        public event ControlEventHandler ControlDocked;
        public event ControlEventHandler ControlUndocked;
        public event ControlEventHandler ControlSelected;
        public event ControlEventHandler CloseButtonClicked;
        public event PanelDockChangedHandler PanelDockChanged;

        public DockablePanel()
        {
            SuspendLayout();
            m_TabControl.Dock = DockStyle.Fill;
            m_TabControl.Alignment = TabAlignment.Bottom;
            m_TabControl.ControlDocked += OnTabControlDocked;
            m_TabControl.ControlUndocked += OnTabControlUndocked;
            m_TabControl.Selected += OnTabSelected;

            m_CloseButton.Dock = DockStyle.Right;
            m_CloseButton.Width = TitleBarHeight;
            m_CloseButton.SizeMode = PictureBoxSizeMode.CenterImage;
            m_CloseButton.Image = Resources.DockablePanelTitleBar_CloseButton;
            m_CloseButton.MouseEnter += delegate { m_CloseButton.Image = Resources.DockablePanelTitleBar_CloseButton_MouseOver; };
            m_CloseButton.MouseLeave += delegate { m_CloseButton.Image = Resources.DockablePanelTitleBar_CloseButton; };
            m_CloseButton.Click += OnCloseButtonClick;

            m_TitleLabel.Dock = DockStyle.Fill;
            m_TitleLabel.TextAlign = ContentAlignment.MiddleLeft;
            // Transparent so that the gradient painted on m_TitleBar shows behind the text.
            m_TitleLabel.BackColor = Color.Transparent;
            // The label fills the title bar left of the close button, so the label, not
            // m_TitleBar, receives the mouse, and the drag is tracked on it.
            m_TitleLabel.MouseDown += OnTitleBarMouseDown;
            m_TitleLabel.MouseMove += OnTitleBarMouseMove;
            m_TitleLabel.MouseUp += OnTitleBarMouseUp;

            m_TitleBar.Dock = DockStyle.Top;
            m_TitleBar.Height = TitleBarHeight;
            m_TitleBar.Controls.Add(m_TitleLabel);
            m_TitleBar.Controls.Add(m_CloseButton);
            m_TitleBar.Paint += OnTitleBarPaint;

            // The Fill control is added before the Top-docked bar because WinForms docks the
            // last-added control first: the bar takes its strip and the tabs fill what is left,
            // while the other order puts the tabs under the bar. The label and close button are
            // added in the same order for the same reason.
            Controls.Add(m_TabControl);
            Controls.Add(m_TitleBar);
            // Sets m_Theme before the title bar's first paint, which reads it.
            SetTheme(InactiveTheme);
            ResumeLayout(false);
        }

        #region Properties

        public bool TitleBarVisible
        {
            get { return m_TitleBar.Visible; }
            set { m_TitleBar.Visible = value; }
        }

        /// <summary>Gets the text of the selected control, which the title bar shows.</summary>
        public string TitleBarText
        {
            get { return GetTabText(SelectedTabControl); }
        }

        /// <summary>Gets every control docked here, hidden ones included.</summary>
        public IList<Control> DockedControls
        {
            get { return m_DockedControls.AsReadOnly(); }
        }

        public bool HasDockedControl
        {
            get { return m_DockedControls.Count > 0; }
        }

        /// <summary>Gets whether no docked control is visible.</summary>
        public bool ControlsInvisible
        {
            // Compares counts only, which holds because m_HiddenControls is always a subset of
            // m_DockedControls; an empty panel counts as invisible.
            get { return m_HiddenControls.Count == m_DockedControls.Count; }
        }

        /// <summary>Gets the control of the selected tab, or null when no tab is shown.</summary>
        public Control SelectedTabControl
        {
            // Tab pages are matched to their controls through Tag, as SelectTabPage also does.
            get { return m_TabControl.SelectedTab == null ? null : m_TabControl.SelectedTab.Tag as Control; }
        }

        #endregion

        #region Methods

        public void DockControl(Control control)
        {
            Precondition.ArgumentNotNull(control, "control");
            // A control may be docked only once; a hidden control still counts as docked.
            Precondition.Argument(!m_DockedControls.Contains(control), "control is already docked to this panel");

            m_DockedControls.Add(control);
            AddTab(control);
        }

        public void RemoveControl(Control control)
        {
            Precondition.ArgumentNotNull(control, "control");
            Precondition.Argument(m_DockedControls.Contains(control), "control is not docked to this panel");

            // A hidden control has no tab, so only a visible one needs its page removed. RemoveTab
            // sets m_ChangingTabs, so any undock event the tab control raises here is not
            // forwarded as ControlUndocked.
            if (!m_HiddenControls.Remove(control))
            {
                RemoveTab(control);
            }
            m_DockedControls.Remove(control);
            UpdateTitle();
        }

        public void ShowControl(Control control)
        {
            Precondition.ArgumentNotNull(control, "control");
            Precondition.Argument(m_DockedControls.Contains(control), "control is not docked to this panel");

            // Only a hidden control gets a new tab; a control that already has one is just made
            // visible and selected.
            if (m_HiddenControls.Remove(control))
            {
                AddTab(control);
            }
            control.Visible = true;
            // Selecting the page raises the tab control's Selected event when the selection
            // changes, and with m_ChangingTabs clear here that is reported as ControlSelected.
            SelectTabPage(control);
        }

        public void HideControl(Control control)
        {
            Precondition.ArgumentNotNull(control, "control");
            Precondition.Argument(m_DockedControls.Contains(control), "control is not docked to this panel");

            // Hiding twice is a no-op; the control's own Visible property is never changed here,
            // only its tab goes.
            if (m_HiddenControls.Contains(control))
            {
                return;
            }
            RemoveTab(control);
            m_HiddenControls.Add(control);
            UpdateTitle();
        }

        public void SelectTabPage(Control control)
        {
            // A control without a page, hidden or not docked here, leaves the selection unchanged,
            // but the title is still refreshed.
            foreach (TabPage page in m_TabControl.TabPages)
            {
                if (page.Tag == control)
                {
                    m_TabControl.SelectedTab = page;
                    break;
                }
            }
            UpdateTitle();
        }

        #endregion

        #region Tabs

        private void AddTab(Control control)
        {
            // Cleared in finally so that an exception from the tab control does not leave later
            // user tear-offs and selections ignored.
            m_ChangingTabs = true;
            try
            {
                m_TabControl.AddTabPage(control);
            }
            finally
            {
                m_ChangingTabs = false;
            }
            UpdateTitle();
            // Every AddTab reports ControlDocked, whether the control is new (DockControl) or
            // coming back from hidden (ShowControl).
            OnControlDocked(control);
        }

        private void RemoveTab(Control control)
        {
            m_ChangingTabs = true;
            try
            {
                m_TabControl.RemoveTabPage(control);
            }
            finally
            {
                m_ChangingTabs = false;
            }
        }

        private void OnTabControlDocked(object sender, ControlEventArgs e)
        {
            // Docking always goes through AddTab, which reports it itself.
        }

        /// <summary>A tab torn off by the user: its control leaves this panel.</summary>
        private void OnTabControlUndocked(object sender, ControlEventArgs e)
        {
            // Tabs moved by AddTab or RemoveTab are not user tear-offs.
            if (m_ChangingTabs)
            {
                return;
            }
            // The torn-off control leaves m_DockedControls only; it cannot be in m_HiddenControls,
            // because a hidden control has no tab to tear.
            m_DockedControls.Remove(e.Control);
            UpdateTitle();
            if (ControlUndocked != null)
            {
                ControlUndocked(this, e);
            }
        }

        private void OnTabSelected(object sender, TabControlEventArgs e)
        {
            UpdateTitle();
            Control selected = SelectedTabControl;
            // The title follows every selection change, but ControlSelected is raised only for
            // changes not made inside AddTab or RemoveTab and only while a tab is selected.
            if (!m_ChangingTabs && selected != null && ControlSelected != null)
            {
                ControlSelected(this, new ControlEventArgs(selected));
            }
        }

        private void OnControlDocked(Control control)
        {
            if (ControlDocked != null)
            {
                ControlDocked(this, new ControlEventArgs(control));
            }
        }

        /// <summary>
        /// ISpecifyTabText lets a control show a tab text other than its Text; with no control the
        /// result is an empty string, which blanks the title bar.
        /// </summary>
        private static string GetTabText(Control control)
        {
            if (control == null)
            {
                return string.Empty;
            }
            ISpecifyTabText tabText = control as ISpecifyTabText;
            return tabText != null ? tabText.TabText : control.Text;
        }

        /// <summary>Shows the selected control's text in the title bar and as this panel's Text.</summary>
        private void UpdateTitle()
        {
            m_TitleLabel.Text = TitleBarText;
            Text = TitleBarText;
        }

        #endregion

        #region Title bar

        private void OnCloseButtonClick(object sender, EventArgs e)
        {
            // The button closes nothing itself: it names the selected control to
            // CloseButtonClicked, and does nothing when no tab is shown or nobody listens.
            Control selected = SelectedTabControl;
            if (selected != null && CloseButtonClicked != null)
            {
                CloseButtonClicked(this, new ControlEventArgs(selected));
            }
        }

        private void OnTitleBarMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                m_TitleBarPressed = true;
                m_TitleBarMouseDown = e.Location;
            }
        }

        private void OnTitleBarMouseUp(object sender, MouseEventArgs e)
        {
            // Released by any button, so a later move without a fresh left press never starts a
            // drag.
            m_TitleBarPressed = false;
        }

        /// <summary>
        /// Dragging the title bar further than the system drag size undocks every control of this
        /// panel; the hidden ones stay hidden in the floating window.
        /// </summary>
        private void OnTitleBarMouseMove(object sender, MouseEventArgs e)
        {
            if (!m_TitleBarPressed || e.Button != MouseButtons.Left || !HasDockedControl)
            {
                return;
            }
            // Inflating an empty rectangle at the press point by DragSize grows it by that size on
            // each side: with a 4x4 drag size and a press at (10, 5) the box spans x 6 to 13 and y
            // 1 to 8, so a move to (14, 5) leaves it and undocks.
            Rectangle dragBox = new Rectangle(m_TitleBarMouseDown, Size.Empty);
            dragBox.Inflate(SystemInformation.DragSize);
            if (dragBox.Contains(e.Location))
            {
                return;
            }
            // Cleared first so that further moves of the same press do not undock again.
            m_TitleBarPressed = false;
            UndockAll();
        }

        private void UndockAll()
        {
            // The lists are copied before they are cleared below, so the event carries the panel's
            // former controls, hidden ones and selection while the panel itself ends empty.
            PanelDockChangedArguments arguments = new PanelDockChangedArguments(
                new List<Control>(m_DockedControls), new List<Control>(m_HiddenControls), SelectedTabControl);
            m_TabControl.Clear();
            m_DockedControls.Clear();
            m_HiddenControls.Clear();
            UpdateTitle();
            // Raised last, so handlers find the panel already empty and its title blank.
            if (PanelDockChanged != null)
            {
                PanelDockChanged(this, arguments);
            }
        }

        private void OnTitleBarPaint(object sender, PaintEventArgs e)
        {
            Rectangle bounds = m_TitleBar.ClientRectangle;
            // A linear gradient brush cannot be built on an empty rectangle, which is what the bar
            // has while it is collapsed or hidden.
            if (bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }
            using (Brush brush = new LinearGradientBrush(bounds, m_Theme.TopColor, m_Theme.BottomColor, LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(brush, bounds);
            }
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            // Enter and Leave fire when focus moves into or out of any control inside the panel,
            // so the title bar looks active while any docked control has focus.
            SetTheme(ActiveTheme);
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            SetTheme(InactiveTheme);
        }

        private void SetTheme(TitleBarThemeInfo theme)
        {
            m_Theme = theme;
            m_TitleLabel.ForeColor = theme.TextLabelForeColor;
            // The gradient is drawn only in OnTitleBarPaint, so the bar must repaint for the new
            // colours to show.
            m_TitleBar.Invalidate();
        }

        #endregion
    }
}
