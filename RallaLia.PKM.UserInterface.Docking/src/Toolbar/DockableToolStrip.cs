/*
 * A tool strip that can be dragged off its ToolStripPanel into a FloatingToolStripWindow and
 * docked back again. When a drag ends over no candidate panel, HandleToolStripEndDrag records the
 * panel and position it left and moves the strip into a new floating window. Moving that window
 * over a candidate panel, or double-clicking its title bar, calls DockToolStrip, which joins the
 * strip to the panel and closes the window. The candidates are the current parent and the panels
 * in m_DockableAreas, each tested by IsMouseOverToolStripPanel against the cursor. The Locked and
 * Dockable flags decide whether automatic docking happens.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;
using System.Drawing;
using System.Collections;


namespace RallaLia.PKM.UserInterface.Docking.Toolbar
{
    public class DockableToolStrip : ToolStrip
    {
        [System.Runtime.InteropServices.ComVisible(false)]
        public ReadOnlyCollection<ToolStripPanel> DockableAreas
        {
            get
            {
                return new ReadOnlyCollection<ToolStripPanel>(m_DockableAreas);
            }
        }

        /// <summary>
        /// Appends to any panels already held rather than replacing them; call ClearDockableAreas
        /// first to replace the set. An empty collection fails the precondition.
        /// </summary>
        public void SetDockableAreas(ICollection<ToolStripPanel> dockableAreas)
        {
            Precondition.ArgumentNotNull(dockableAreas, "dockableAreas");
            Precondition.Argument(dockableAreas.Count > 0, "dockableAreas list is empty.");

            m_DockableAreas.AddRange(dockableAreas);
        }


        public void AddDockableArea(ToolStripPanel dockableArea)
        {
            Precondition.ArgumentNotNull(dockableArea, "dockableArea");
            // The same panel cannot be added twice through this method.
            Invariant.Check(!m_DockableAreas.Contains(dockableArea), "The dockable area is already contained in the list.");
            
            m_DockableAreas.Add(dockableArea);
        }

        public void ClearDockableAreas()
        {
            m_DockableAreas.Clear();
        }

        public void RemoveDockableArea(ToolStripPanel dockableArea)
        {
            Precondition.ArgumentNotNull(dockableArea, "dockableArea");
            Invariant.Check(m_DockableAreas.Contains(dockableArea), "Cannot remove a dockable area that is not contained in the list.");
            
            m_DockableAreas.Remove(dockableArea);
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public bool Locked
        {
            set
            {
                // Hiding the grip stops the user dragging the strip; m_Locked also stops the
                // floating window docking itself when it is moved.
                if (value == true)
                {
                    this.GripStyle = ToolStripGripStyle.Hidden;
                }
                else
                {
                    // The grip is restored only when the strip is docked; in a floating window the
                    // grip stays hidden and the window is moved by its title bar.
                    if (this.FindForm() is FloatingToolStripWindow == false)
                    {
                        this.GripStyle = ToolStripGripStyle.Visible;
                    }
                }

                m_Locked = value;
            }
        }

        public bool IsFloating
        {
            // Tests the direct parent, while Locked and SetVisibleCore test the form returned by
            // FindForm.
            get { return this.Parent is FloatingToolStripWindow; }
        }

        public bool Dockable
        {
            get { return m_Dockable; }
            set { m_Dockable = value; }
        }

        public void MakeToolStripFloating(Point location)
        {
            // Does not set m_LastDockedParent, so a later title-bar double-click docks the strip
            // only if a previous drag recorded a panel.
            Form mainForm = this.FindForm();
            ShowToolStripInFloatingWindow(mainForm, location);
        }

        protected override void OnEndDrag(EventArgs arguments)
        {
            // The base drag handling runs first, so the strip's final parent is known before
            // deciding whether to float it.
            base.OnEndDrag(arguments);
            HandleToolStripEndDrag();
        }

        protected override void SetVisibleCore(bool visible)
        {
            Form toolbarForm = this.FindForm();

            // While floating, showing or hiding the strip also shows or hides its whole window,
            // using the window's owner, so no empty window is left on screen.
            if (toolbarForm is FloatingToolStripWindow)
            {
                if (visible)
                {
                    toolbarForm.Show(toolbarForm.Owner);
                }
                else
                {
                    toolbarForm.Hide();
                }
            }

            base.SetVisibleCore(visible);
        }

        private void HandleToolStripEndDrag()
        {
            ToolStripPanel dockPanel = GetClosestPanel();

            // A drop over any candidate panel is left to the base ToolStrip handling; only a drop
            // over no panel makes the strip float.
            if (dockPanel == null)
            {
                // Remembered so that a title-bar double-click can put the strip back in this panel
                // at this point.
                m_LastDockedPoint = this.Location;
                m_LastDockedParent = this.Parent as ToolStripPanel;

                Form mainForm = this.FindForm();

                Parent.Controls.Remove(this);
                ShowToolStripInFloatingWindow(mainForm);
            }
        }

        private void ShowToolStripInFloatingWindow(Form mainForm)
        {
            // (-1, -1) tells the overload to place the window at the cursor.
            this.ShowToolStripInFloatingWindow(mainForm, new Point(-1, -1));
        }



        private void ShowToolStripInFloatingWindow(Form mainForm, Point location)
        {
            Precondition.ArgumentNotNull(mainForm, "mainForm");

            // Dock Top stretches the strip across the window and the grip is hidden;
            // RemoveToolStripFromFloatingWindow undoes both.
            this.Dock = DockStyle.Top;
            this.GripStyle = ToolStripGripStyle.Hidden;

            // Read before the strip is moved into the window, which has not been shown yet,
            // because a control inside a hidden parent reports Visible as false.
            bool isVisible = this.Visible;

            FloatingToolStripWindow toolstripWindow = new FloatingToolStripWindow();
            this.Location = new Point(0, 0);

            toolstripWindow.Text = this.Text;

            // Both coordinates must be positive, so (0, 300) or the default (-1, -1) falls back to
            // the current cursor position.
            if (location.X > 0 && location.Y > 0)
            {
                toolstripWindow.Location = location;
            }
            else
            {
                toolstripWindow.Location = Cursor.Position;
            }

            // The window's client area is made exactly the size of the strip.
            toolstripWindow.ClientSize = new System.Drawing.Size(this.Width, this.Height);
            toolstripWindow.Controls.Add(this);

            RegisterToolWindowEvents(toolstripWindow);

            if (isVisible)
            {
                toolstripWindow.Show(mainForm);

            }
            else
            {
                // A hidden strip's window is only given an owner, not shown, so SetVisibleCore can
                // later show it with that owner.
                toolstripWindow.Owner = mainForm;
            }

        }

        private void RemoveToolStripFromFloatingWindow(FloatingToolStripWindow window)
        {
            Precondition.ArgumentNotNull(window, "window");
            Precondition.Argument(window.Controls.Contains(this), "toolstrip cannot be found in the floating window");

            window.Controls.Remove(this);
            // Dock None lets the panel place the strip freely again.
            this.Dock = DockStyle.None;
            this.GripStyle = ToolStripGripStyle.Visible;
        }

        private void RegisterToolWindowEvents(FloatingToolStripWindow window)
        {
            Precondition.ArgumentNotNull(window, "window");

            window.LocationChanged += new EventHandler(OnFloatingToolbarWindowLocationChanged);
            window.TitleBarDoubleClick += new EventHandler(OnToolWindowTitleBarDoubleClicked);
        }

        private void UnregisterToolWindowEvents(FloatingToolStripWindow window)
        {
            Precondition.ArgumentNotNull(window, "window");

            // Removal works with new delegate instances because delegates compare equal when their
            // target and method match.
            window.LocationChanged -= new EventHandler(OnFloatingToolbarWindowLocationChanged);
            window.TitleBarDoubleClick -= new EventHandler(OnToolWindowTitleBarDoubleClicked);
        }

        /// <summary>
        /// A drag docks at the cursor's position in panel coordinates, and a double-click docks at
        /// m_LastDockedPoint. The strip must leave the window before Join, and events are unhooked
        /// before the window is closed.
        /// </summary>
        private void DockToolStrip(ToolStripPanel panelToDock, bool isMouseDragged)
        {
            Invariant.Check(m_Dockable, "should not dock when m_Dockable is false");
            Precondition.ArgumentNotNull(panelToDock, "panelToDock");

            FloatingToolStripWindow window = this.FindForm() as FloatingToolStripWindow;
            Point dockedPoint = m_LastDockedPoint;

            if (isMouseDragged)
            {
                dockedPoint = panelToDock.PointToClient(Cursor.Position);
            }

            RemoveToolStripFromFloatingWindow(window);

            panelToDock.Join(this, dockedPoint);
            UnregisterToolWindowEvents(window);

            window.Close();
            // After Join, FindForm returns the form that holds the panel, so focus goes back to
            // that form.
            this.FindForm().Focus();
        }

        private void OnFloatingToolbarWindowLocationChanged(object sender, EventArgs unused)
        {
            // Runs on every move of the floating window. While floating, the parent is the window,
            // so only m_DockableAreas is searched. The last parent is then tried as well, even
            // when it is not in that list.
            if (m_Locked == false && m_Dockable == true)
            {
                ToolStripPanel panel = GetClosestPanel();

                if (panel != null)
                {
                    DockToolStrip(panel, true);
                }
                else if (m_LastDockedParent != null && IsMouseOverToolStripPanel(m_LastDockedParent))
                {
                    DockToolStrip(m_LastDockedParent, true);
                }
            }
        }

        private void OnToolWindowTitleBarDoubleClicked(object sender, EventArgs unused)
        {
            if (m_Dockable && m_LastDockedParent != null)
            {
                DockToolStrip(m_LastDockedParent, false);
            }
        }

        /// <summary>
        /// The current parent is checked first, then the list in order; the first panel under the
        /// cursor wins, and the result is null when there is none.
        /// </summary>
        private ToolStripPanel GetClosestPanel()
        {
            if (this.Parent is ToolStripPanel && IsMouseOverToolStripPanel(this.Parent as ToolStripPanel))
            {
                return this.Parent as ToolStripPanel;
            }

            foreach (ToolStripPanel panel in m_DockableAreas)
            {
                if (IsMouseOverToolStripPanel(panel))
                {
                    return panel;
                }
            }

            return null;
        }

        private bool IsMouseOverToolStripPanel(ToolStripPanel toolStripPanel)
        {
            Point mousePoint = toolStripPanel.PointToClient(Cursor.Position);
            Rectangle panelRect = toolStripPanel.ClientRectangle;

            switch (toolStripPanel.Orientation)
            {
                case Orientation.Horizontal:
                    // An empty panel has zero depth and could never contain the cursor, so it is
                    // given DefaultToolStripSize pixels of depth. Bottom and right panels grow
                    // outward, so an empty bottom panel at (0,0,800,0) becomes (0,-25,800,25).
                    if (panelRect.Height == 0)
                    {
                        if (toolStripPanel.Dock == DockStyle.Bottom) panelRect.Location = new Point(panelRect.Left, panelRect.Top - DefaultToolStripSize);

                        panelRect.Height = DefaultToolStripSize;
                    }

                    break;
                case Orientation.Vertical:
                    if (panelRect.Width == 0)
                    {
                        if (toolStripPanel.Dock == DockStyle.Right) panelRect.Location = new Point(panelRect.Left - DefaultToolStripSize, panelRect.Top);

                        panelRect.Width = DefaultToolStripSize;
                    }

                    break;
            }

            return panelRect.Contains(mousePoint);
        }

        /// <summary>
        /// Position inside the last panel, used when docking back from a title-bar double-click.
        /// </summary>
        private Point m_LastDockedPoint = Point.Empty;
        private List<ToolStripPanel> m_DockableAreas = new List<ToolStripPanel>();
        private ToolStripPanel m_LastDockedParent;
        private bool m_Locked = false;
        private bool m_Dockable = true;
        /// <summary>
        /// Depth in pixels given to empty panels so the cursor can still hit them.
        /// </summary>
        private static readonly int DefaultToolStripSize = 25;
    }
}
