using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.UserInterface.Docking.Framework;
using RallaLia.Extensibility.Producer.UserInterfaces;
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RallaLia.PKM.UserInterface.Docking.Pane
{
    /// <summary>
    /// Supports a control that can be docked as a panel or floating window.
    /// </summary>
    public class SplittableDockContainer : UserControl, ISplittableDockContainer
    {
        #region Private Fields

        /// <summary>
        /// Default width in pixels given to a panel docked left or right of the outermost layout;
        /// the work area keeps the rest.
        /// </summary>
        private static readonly int DefaultVerticalDockableAreaSize = 300;
        /// <summary>
        /// Default height in pixels given to a panel docked above or below the outermost layout.
        /// </summary>
        private static readonly int DefaultHorizontalDockableAreaSize = 180;

        /// <summary>
        /// Vertical offset that places a new floating window's title bar under the cursor.
        /// </summary>
        private static readonly int WindowsTitleBarHalfHeight = 12;

        /// <summary>
        /// Maps each docked control to the panel that hosts it. DockControlsToPanel and
        /// MakeControlsFloating move entries between this map and the floating map, so a control
        /// sits in at most one of them.
        /// </summary>
        private Dictionary<Control, DockablePanel> m_DockedControls =
            new Dictionary<Control, DockablePanel>();
        /// <summary>
        /// Maps each floating control to the panel of its floating window.
        /// </summary>
        private Dictionary<Control, DockablePanel> m_FloatingControls =
            new Dictionary<Control, DockablePanel>();

        /// <summary>
        /// Set only between the begin and end of a floating window drag; the dock overlay handler
        /// reads it.
        /// </summary>
        private FloatingDockingWindow m_DraggedWindow = null;
        private DockOptionOverlay m_DockOverlay = new DockOptionOverlay();

        /// <summary>
        /// Zero means no mouse hook is installed; any other value is the hook handle returned by
        /// SetWindowsHookEx.
        /// </summary>
        private IntPtr m_PreviousHook = IntPtr.Zero;
        /// <summary>
        /// Kept in a field so the delegate handed to native code stays referenced for as long as
        /// the hook lives and is not garbage collected.
        /// </summary>
        private NativeWin32.HookProc m_Handler = null;

        private List<Control> m_DockablePanels = new List<Control>();

        private Point m_CurrentMousePoint = Point.Empty;
        /// <summary>
        /// Set when the overlay picks a dock option during a drag and cleared when the drag ends,
        /// after the floating window is closed.
        /// </summary>
        private bool m_ControlsDragDocked = false;

        private IContainer components;
        private Panel WorkPanel;

        #endregion

        #region ISplittableDockContainer implementation

        public void ShowControl(IGuiControl controlToShow)
        {
            ShowControl(controlToShow.Control);
        }

        public void HideControl(IGuiControl controlToHide)
        {
            HideControl(controlToHide.Control);
        }

        public bool ContainsControl(IGuiControl control)
        {
            return ContainsControl(control.Control);
        }

        public event ControlEventHandler DockableControlSelected;

        #endregion

        public SplittableDockContainer()
        {
            InitializeComponent();

            // Created once and reused for every drag, because native code holds a pointer to this
            // exact delegate.
            m_Handler = OnMouseEvent;
            m_DockOverlay.DockOptionSelected += OnDockOverlayDockOptionSelected;
        }

        #region Public Methods/Properties

        [ComVisible(false)]
        public IEnumerable<Control> AllControls
        {
            get
            {
                // Docked controls come first, then floating ones. The sequence is read lazily, so
                // adding or removing controls while enumerating makes the dictionary enumerator
                // throw.
                foreach (Control key in m_DockedControls.Keys)
                {
                    yield return key;
                }

                foreach (Control key in m_FloatingControls.Keys)
                {
                    yield return key;
                }
            }
        }

        [ComVisible(false)]
        public IEnumerable<Control> AllContainers
        {
            // Every panel ever created is listed here, including panels that have since been
            // emptied and taken out of the layout.
            get  { return this.m_DockablePanels; }
        }

        /// <summary>
        /// Dock the controls in the supplied collection to a new area of magnitude direction relating to the CenterArea.
        /// </summary>
        /// <param name="controlsToDock">Set of controls that should all be docked together.</param>
        /// <param name="controlToSelect">The control that should be selected after the control set got docked.</param>
        /// <param name="direction">Where to dock the control on the CenterArea.</param>
        public void DockControls(ICollection<Control> controlsToDock, Control controlToSelect, DockStyle direction)
        {
            Precondition.ArgumentNotNull(controlsToDock, "controlsToDock");
            Precondition.Argument(controlsToDock.Count > 0, "controlsToDock is empty");

            DockablePanel panel = CreateNewDockablePanel();
            // The container always has exactly one child: either the work panel or the outermost
            // split container.
            Invariant.Check(this.Controls.Count == 1, "More than one control is contained in this container.");
            Control child = this.Controls[0];
            // The current root child is moved into the new split container, so the new panel is
            // placed along the outer edge of the whole layout.
            SplitContainer newContainer = AddControlsToNewContainer(panel, child, direction);
            newContainer.Dock = DockStyle.Fill;
            this.Controls.Remove(child);
            // The split container becomes the single root child again, which keeps the one-child
            // rule.
            this.Controls.Add(newContainer);

            DockControlsToPanel(controlsToDock, controlToSelect, panel);            
        }

        /// <summary>
        /// Dock the controls in the supplied collection to a new area of magnitude direction relating to the supplied anchorControl.
        /// </summary>
        /// <param name="controlsToDock">Set of controls that should all be docked together.</param>
        /// <param name="controlToSelect">The control that should be selected after the control set got docked.</param>
        /// <param name="anchorControl">
        /// The control where this control should be added relatively to.
        /// If the anchor control equals the CenterArea, the control will be added relatively to the CenterArea.
        /// The user guarantees that the anchor control belongs to this container.
        /// </param>
        /// <param name="direction">
        /// Where to dock the control on the anchorControl.
        /// If direction is Fill, the controls will be docked to the anchor control's DockablePanel.
        /// </param>
        public void DockControls(ICollection<Control> controlsToDock, Control controlToSelect,
                                 Control anchorControl, DockStyle direction)
        {
            Precondition.ArgumentNotNull(controlsToDock, "controlsToDock");
            Precondition.Argument(controlsToDock.Count > 0, "controlsToDock is empty");
            Precondition.ArgumentNotNull(anchorControl, "anchorControl");
            Precondition.Argument(direction != DockStyle.None, "direction is none");

            Control originalControl = anchorControl;
            // If we do not anchor on the workpanel, we actually anchor on the panel hosting the anchor control
            if (anchorControl != WorkPanel)
            {
                // Docking beside any control other than the work panel means docking beside the
                // panel that hosts it. The anchor must be in one of the maps, or the invariant
                // below fails.
                originalControl = GetControlDockingPanel(anchorControl);
                Invariant.ObjectNotNull(originalControl, "originalControl");
                if (direction == DockStyle.Fill)
                {
                    // With Fill, the controls are added as further tabs of the anchor's panel and
                    // no new split is made.
                    DockControlsToPanel(controlsToDock, controlToSelect, originalControl as DockablePanel);
                    return;
                }
            }

            // Read before the anchor is moved into the split container, because that move changes
            // its Parent.
            Control originalParent = originalControl.Parent;
            DockablePanel panel = CreateNewDockablePanel();
            SplitContainer newContainer = AddControlsToNewContainer(panel, originalControl, direction);
            newContainer.Dock = DockStyle.Fill;
            // The split container takes the anchor's former place in the same parent.
            originalParent.Controls.Add(newContainer);

            DockControlsToPanel(controlsToDock, controlToSelect, panel);            
        }

        /// <summary>
        /// Ensure that the supplied control is visible.
        /// </summary>
        /// <param name="controlToShow">The control to show.</param>
        public void ShowControl(Control controlToShow)
        {
            Precondition.ArgumentNotNull(controlToShow, "controlToShow");

            // A control that belongs to neither map fails the invariant below.
            if (this.m_FloatingControls.ContainsKey(controlToShow))
            {
                ChangeFloatingControlVisibility(controlToShow, true);
                return;
            }
            if (this.m_DockedControls.ContainsKey(controlToShow))
            {
                ChangeDockedControlVisibility(controlToShow, true);
                return;
            }
            Invariant.Check(false, "control to show does not belong to the container");
        }

        /// <summary>
        /// Hide the supplied control, whether it is floating or docked.
        /// </summary>
        /// <param name="controlToHide">The control to hide.</param>
        public void HideControl(Control controlToHide)
        {
            Precondition.ArgumentNotNull(controlToHide, "controlToHide");

            if (m_FloatingControls.ContainsKey(controlToHide))
            {
                ChangeFloatingControlVisibility(controlToHide, false);
                return;
            }
            if (this.m_DockedControls.ContainsKey(controlToHide))
            {
                ChangeDockedControlVisibility(controlToHide, false);
                return;
            }
            Invariant.Check(false, "control to hide does not belong to the container");
        }

        public bool ContainsControl(Control control)
        {
            Precondition.ArgumentNotNull(control, "control");

            return (m_FloatingControls.ContainsKey(control) || m_DockedControls.ContainsKey(control));
        }

        /// <summary>
        /// Gets the panel that should be used as a surrogate parent for all Control
        /// added to this container.
        /// </summary>
        public Panel CenterArea
        {
            get { return WorkPanel; }
        }

        /// <summary>
        /// Determines if a control matching the given predicate is contained within the container.
        /// </summary>
        /// <param name="findDelegate">The delegate that determines whether the searched control is the one you are searching for.</param>
        /// <returns>The first matching Control or null.</returns>
        public Control FindControl(Predicate<Control> findDelegate)
        {
            Precondition.ArgumentNotNull(findDelegate, "findDelegate");

            // Docked controls are searched before floating ones, so when several controls match, a
            // docked control wins.
            foreach (Control control in this.m_DockedControls.Keys)
            {
                if (findDelegate(control))
                {
                    return control;
                }
            }

            foreach (Control control in this.m_FloatingControls.Keys)
            {
                if (findDelegate(control))
                {
                    return control;
                }
            }
            return null;
        }

        /// <summary>
        /// Remove a control from the container.
        /// </summary>
        /// <param name="control">
        /// The control that should be removed. 
        /// The user guarantees this control belongs to this container. 
        /// Otherwise the precondition check fails.
        /// </param>
        public void RemoveControl(Control control)
        {
            // Dictionary.ContainsKey throws on a null key, so a null control raises
            // ArgumentNullException before this check can report.
            Precondition.Check(m_DockedControls.ContainsKey(control) || m_FloatingControls.ContainsKey(control),
                "control not in docking container");

            // Remove docked control and adjust docking container
            if (this.m_DockedControls.ContainsKey(control))
            {
                DockablePanel panel = GetControlDockingPanel(control);
                Invariant.ObjectNotNull(panel, "panel");

                panel.RemoveControl(control);
                // The layout is collapsed only once the panel has no docked control left;
                // otherwise the panel keeps its place.
                if (!panel.HasDockedControl)
                {
                    AdjustPanelContainer(panel);
                }
                m_DockedControls.Remove(control);
            }

            // Remove floating control and hide the floating window if all its controls are hidden
            if (this.m_FloatingControls.ContainsKey(control))
            {
                // A floating control is only hidden and forgotten here. It is not taken out of its
                // floating panel, and the window is hidden once all its controls are hidden.
                this.HideControl(control);
                m_FloatingControls.Remove(control);
            }
        }

        public void RemoveAllControls()
        {
            Invariant.ObjectNotNull(m_DockedControls, "m_DockedControls");
            Invariant.ObjectNotNull(m_FloatingControls, "m_FloatingControls");

            // Have to create temporary list, because controls will be removed from the lists
            // one by one while RemoveControl is called.
            List<Control> controls = new List<Control>(m_DockedControls.Keys);
            controls.AddRange(m_FloatingControls.Keys);

            foreach (Control control in controls)
            {
                RemoveControl(control);
            }
        }

        #endregion

        #region Private Methods

        private void DockControlsToPanel(ICollection<Control> controlsToDock, Control controlToSelect, DockablePanel panel)
        {
            Precondition.ArgumentNotNull(controlsToDock, "controlsToDock");
            Precondition.Argument(controlsToDock.Count > 0, "controlsToDock is empty");
            Precondition.ArgumentNotNull(panel, "panel");

            // Dictionary.Add throws if a control is already docked, so every control passed in
            // must not be docked yet. Floating entries are dropped so each control ends up in only
            // one map.
            foreach (Control control in controlsToDock)
            {
                panel.DockControl(control);
                if (m_FloatingControls.ContainsKey(control))
                {
                    m_FloatingControls.Remove(control);
                }
                m_DockedControls.Add(control, panel);
            }

            // Selection happens after every control has been added, so the selected control is
            // already a tab of the panel.
            panel.SelectTabPage(controlToSelect);
        }


        /// <summary>
        /// Adds newControl to the SplittableDockContainer dependent on direction.
        /// SplittableDockContainer content has to be created yet.
        /// </summary>
        /// <param name="newControl">Control to add.</param>
        /// <param name="originalControl">The control that should be replaced by the new container.</param>
        /// <param name="dockDirection">Where to dock newControl compared to originalControl</param>
        /// <returns>The newly added SplitContainer.</returns>
        private SplitContainer AddControlsToNewContainer(Control newControl, Control originalControl,
                                                         DockStyle dockDirection)
        {
            Precondition.ArgumentNotNull(newControl, "newControl");
            Precondition.ArgumentNotNull(originalControl, "originalControl");
            Precondition.Argument(dockDirection != DockStyle.None, "dockDirection is none");

            // Callers move the returned split container into place themselves; at this point the
            // root still holds its single child.
            Invariant.Check(this.Controls.Count == 1, "Only one control should be contained at any time.");

            SplitContainer newContainer = new SplitContainer();
            // The size is copied so the split distances below are computed from the anchor's size
            // before any layout takes place.
            newContainer.Size = originalControl.Size;
            newContainer.TabStop = false;
            switch (dockDirection)
            {
                case DockStyle.Top:
                case DockStyle.Bottom:
                    newContainer.Orientation = Orientation.Horizontal;
                    // Nested splits keep this half-and-half split. Only a split around the work
                    // panel or around the root child gets a fixed size, and only when there is
                    // room for it.
                    newContainer.SplitterDistance = newContainer.Height/2;
                    if (dockDirection == DockStyle.Top)
                    {
                        // Dock top
                        if (newContainer.Height > DefaultHorizontalDockableAreaSize)
                        {
                            if (originalControl == this.WorkPanel)
                            {
                                newContainer.SplitterDistance = DefaultHorizontalDockableAreaSize;
                            }
                            else if (originalControl == this.Controls[0])
                            {
                                newContainer.SplitterDistance = DefaultHorizontalDockableAreaSize;
                            }
                        }
                        newContainer.Panel1.Controls.Add(newControl);
                        newContainer.Panel2.Controls.Add(originalControl);
                    }
                    else
                    {
                        // Dock bottom
                        if (newContainer.Height > DefaultHorizontalDockableAreaSize)
                        {
                            if (originalControl == this.WorkPanel)
                            {
                                // The new panel sits below, so the splitter is measured from the
                                // bottom. For example, a height of 491 gives 491 - 180 = 311,
                                // which leaves the new panel 180 pixels high.
                                newContainer.SplitterDistance = newContainer.Height - DefaultHorizontalDockableAreaSize;
                            }
                            else if (originalControl == this.Controls[0])
                            {
                                newContainer.SplitterDistance = newContainer.Height - DefaultHorizontalDockableAreaSize;
                            }
                        }
                        newContainer.Panel1.Controls.Add(originalControl);
                        newContainer.Panel2.Controls.Add(newControl);
                    }
                    break;

                case DockStyle.Left:
                case DockStyle.Right:
                    newContainer.Orientation = Orientation.Vertical;
                    newContainer.SplitterDistance = newContainer.Width/2;
                    if (dockDirection == DockStyle.Left)
                    {
                        // Dock left
                        if (newContainer.Width > DefaultVerticalDockableAreaSize)
                        {
                            if (originalControl == this.WorkPanel)
                            {
                                // The new panel is on the left and gets 300 pixels of width. For
                                // example, with a width of 534 the work side keeps 234.
                                newContainer.SplitterDistance = DefaultVerticalDockableAreaSize;
                            }
                            else if (originalControl == this.Controls[0])
                            {
                                newContainer.SplitterDistance = DefaultVerticalDockableAreaSize;
                            }
                        }
                        newContainer.Panel1.Controls.Add(newControl);
                        newContainer.Panel2.Controls.Add(originalControl);
                    }
                    else
                    {
                        // Dock right
                        if (newContainer.Width > DefaultVerticalDockableAreaSize)
                        {
                            if (originalControl == this.WorkPanel)
                            {
                                // The new panel is on the right. For example, a width of 534 gives
                                // 534 - 300 = 234 for the left side.
                                newContainer.SplitterDistance = newContainer.Width - DefaultVerticalDockableAreaSize;
                            }
                            else if (originalControl == this.Controls[0])
                            {
                                newContainer.SplitterDistance = newContainer.Width - DefaultVerticalDockableAreaSize;
                            }
                        }
                        newContainer.Panel1.Controls.Add(originalControl);
                        newContainer.Panel2.Controls.Add(newControl);
                    }
                    break;
            }
            return newContainer;
        }

        /// <summary>
        /// Gets the DockablePanel that surrounds this control.
        /// </summary>
        /// <param name="controlToSearch">A control that is contained by the container.</param>
        /// <returns>A DockablePanel or null.</returns>
        private DockablePanel GetControlDockingPanel(Control controlToSearch)
        {
            Precondition.ArgumentNotNull(controlToSearch, "controlToSearch");

            // A control is looked up in the floating map first. The result is null when the
            // control belongs to neither map.
            if (m_FloatingControls.ContainsKey(controlToSearch))
            {
                return m_FloatingControls[controlToSearch];
            }
            if (m_DockedControls.ContainsKey(controlToSearch))
            {
                return m_DockedControls[controlToSearch];
            }
            return null;
        }

        /// <summary>
        /// Create and configure a new docking panel.
        /// </summary>
        private DockablePanel CreateNewDockablePanel()
        {
            DockablePanel dockablePanel = new DockablePanel();
            dockablePanel.ControlUndocked += OnDockablePanelControlUndocked;
            dockablePanel.PanelDockChanged+= OnSideDockablePanelDockChanged;
            dockablePanel.CloseButtonClicked += OnDockablePanelCloseButtonClicked;
            dockablePanel.ControlSelected += OnControlSelected;
            dockablePanel.Dock = DockStyle.Fill;
            dockablePanel.TitleBarVisible = true;
            // A unique name is needed because ShowPanel finds this panel inside split containers
            // by name.
            dockablePanel.Name = Guid.NewGuid().ToString();
            // Every new panel is listed in m_DockablePanels and exposed through AllContainers.
            m_DockablePanels.Add(dockablePanel);
            return dockablePanel;
        }

        private void OnDockablePanelCloseButtonClicked(object sender, ControlEventArgs arguments)
        {
            this.HideControl(arguments.Control);
        }

        /// <summary>
        /// A control is about to be undocked by user interaction.
        /// </summary>
        private void OnDockablePanelControlUndocked(object sender, ControlEventArgs arguments)
        {
            Precondition.ArgumentNotNull(sender, "sender in OnSideDockablePanelDockChanged");
            Precondition.Argument(sender is DockablePanel, "PanelDockChanged event not fired from DockablePanel");

            DockablePanel panelToAdjust = sender as DockablePanel;

            // Once its last control is undocked, the panel stops handling events and is removed
            // from the layout before the control floats.
            if (!panelToAdjust.HasDockedControl)
            {
                panelToAdjust.ControlUndocked -= OnDockablePanelControlUndocked;
                panelToAdjust.PanelDockChanged -= OnSideDockablePanelDockChanged;
                panelToAdjust.ControlSelected -= OnControlSelected;
                AdjustPanelContainer(panelToAdjust);
            }
            // The undocked control gets its own floating window and becomes that window's selected
            // tab.
            MakeControlsFloating(new[] {arguments.Control}, arguments.Control);
        }

        /// <summary>
        /// The content of panel "sender" has changed. 
        /// Event fired by DockablePanel.
        /// </summary>
        /// <param name="sender">Pane that fired the event.</param>
        /// <param name="arguments">
        /// Arguments for this event.
        /// Contains list of controls that were undocked, and still belong to 
        /// the panel "sender".
        /// </param>
        private void OnSideDockablePanelDockChanged(object sender, PanelDockChangedArguments arguments)
        {
            Precondition.ArgumentNotNull(sender, "sender in OnSideDockablePanelDockChanged");
            Precondition.Argument(sender is DockablePanel, "PanelDockChanged event not fired from DockablePanel");

            DockablePanel panelToAdjust = sender as DockablePanel;

            // The layout is adjusted before the undocked controls float, so the split around the
            // sender panel is already gone when the new window appears.
            AdjustPanelContainer(panelToAdjust);
            MakeControlsFloating(arguments.UndockedControls, arguments.HiddenControls, arguments.SelectedControl);
        }

        /// <summary>
        /// Remove the panel from its parent and collapse the surrounding split container.
        /// </summary>
        /// <param name="panel">The panel to adjust.</param>
        private void AdjustPanelContainer(DockablePanel panel)
        {
            Precondition.ArgumentNotNull(panel, "panel");

            Control panelParent = panel.Parent;
            // A panel whose parent is not a SplitterPanel is only detached; there is no split to
            // collapse.
            panelParent.Controls.Remove(panel);

            // Remove panel's SplittableContainer
            if (panelParent is SplitterPanel)
            {
                SplitContainer splitter = panelParent.Parent as SplitContainer;
                Control splitterParent = splitter.Parent;
                Invariant.ObjectNotNull(splitter, "a SplitterPanel's parent is not a SplitContainer");

                // This picks the side of the split container that did not hold the removed panel.
                SplitterPanel otherPanel = (splitter.Panel1 != panelParent) ? splitter.Panel1 : splitter.Panel2;
                if (otherPanel.Controls.Count > 0)
                {
                    Control panelToReparent = otherPanel.Controls[0];
                    DockablePanel dockPanel = panelToReparent as DockablePanel;
                    // If the remaining side is a panel with every control hidden, it is hidden
                    // instead of promoted, and the split container stays in place.
                    if (dockPanel != null && dockPanel.ControlsInvisible)
                    {
                        this.HidePanel(dockPanel);
                        return;
                    }
                    // The remaining content takes the split container's size and fills its place
                    // in the parent. It is moved out before the split container is removed, so it
                    // stays in the layout.
                    panelToReparent.Size = splitter.Size;
                    panelToReparent.Dock = DockStyle.Fill;
                    splitterParent.Controls.Add(panelToReparent);
                }
                splitterParent.Controls.Remove(splitter);
            }
        }

        /// <summary>
        /// Make the supplied controls floating.
        /// </summary>
        /// <param name="controlsToFloat">The controls to place in a new floating window.</param>
        /// <param name="controlToSelect">The control that becomes selected tab page.</param>
        private void MakeControlsFloating(IList<Control> controlsToFloat, Control controlToSelect)
        {
            Precondition.ArgumentNotNull(controlsToFloat, "controlsToFloat");
            Precondition.Argument(controlsToFloat.Count > 0, "controlsToFloat is empty");

            FloatingDockingWindow floatWindow = new FloatingDockingWindow(controlsToFloat, controlToSelect);
            // The window is centred horizontally on the cursor, with its title bar under it. For
            // example, a cursor at (800, 400) and a width of 300 give a location of (650, 388).
            floatWindow.Location = new Point(Cursor.Position.X - floatWindow.Width/2,
                                             Cursor.Position.Y - SplittableDockContainer.WindowsTitleBarHalfHeight);
            floatWindow.WindowBeginDrag += OnFloatWindowBeginDrag;
            floatWindow.WindowEndDrag += OnFloatWindowEndDrag;
            floatWindow.FloatingPanel.ControlUndocked += OnDockablePanelControlUndocked;
            floatWindow.FloatingPanel.ControlSelected += OnControlSelected;

            foreach (Control control in controlsToFloat)
            {
                m_DockedControls.Remove(control);
                // When a control is undocked from a window that is already floating, it is still
                // in the floating map; the indexer replaces its entry with the new window's panel.
                m_FloatingControls[control] = floatWindow.FloatingPanel;
            }

            // The floating window is owned by the main form, so it stays above that form and
            // closes with it.
            floatWindow.Show(this.FindForm());
        }

        /// <summary>
        /// Make the supplied controls floating.
        /// </summary>
        /// <param name="controlsToFloat">The controls to place in a new floating window.</param>
        /// <param name="hiddenControls">The controls that are hidden after floating.</param>
        /// <param name="controlToSelect">The control that becomes selected tab page.</param>
        private void MakeControlsFloating(
            IList<Control> controlsToFloat,
            IList<Control> hiddenControls,
            Control controlToSelect)
        {
            Precondition.ArgumentNotNull(controlsToFloat, "controlsToFloat");
            Precondition.Argument(controlsToFloat.Count > 0, "controlsToFloat is empty");
            Precondition.ArgumentNotNull(hiddenControls, "hiddenControls");

            // The controls are floated first so they are in the floating map; only then can
            // HideControl find them and hide them.
            MakeControlsFloating(controlsToFloat, controlToSelect);
            foreach (Control control in hiddenControls)
            {
                this.HideControl(control);
            }
        }

        /// <summary>
        /// Starts dragging the window and getting information about docking state.
        /// </summary>
        ///<param name="sender">The floating window being dragged.</param>
        ///<param name="unused">Not used.</param>
        private void OnFloatWindowBeginDrag(object sender, EventArgs unused)
        {
            // Only one hook is installed at a time. A repeated begin-drag while a hook is active
            // is ignored.
            if (m_PreviousHook == IntPtr.Zero)
            {
                Invariant.ObjectNotNull(this.Parent, "dock container parent");
                // The overlay is made to cover exactly this container in screen coordinates. Left
                // and Top are relative to the parent, so the parent converts them.
                m_DockOverlay.Size = this.Size;
                m_DockOverlay.Location = this.Parent.PointToScreen(new Point(Left, Top));
                // Show inactive overlay window.
                NativeWin32.ShowWindow(m_DockOverlay.Handle, NativeWin32.SW_SHOWNOACTIVATE);
                m_DraggedWindow = sender as FloatingDockingWindow;
                // This position is the starting point for the movement check in OnMouseEvent.
                m_CurrentMousePoint = Cursor.Position;
                // A WH_MOUSE hook with no module and the current native thread id sees only this
                // UI thread's mouse messages. It is removed in OnFloatWindowEndDrag.
                m_PreviousHook = NativeWin32.SetWindowsHookEx(NativeWin32.WH_MOUSE, m_Handler, IntPtr.Zero,
                                                              AppDomain.GetCurrentThreadId());
            }
        }

        /// <summary>
        /// User ends draging the floating window.
        /// If the overlay window recognized a docking move, floating documents
        /// are docked to the main container.
        /// </summary>
        ///<param name="sender">The floating window being dragged.</param>
        ///<param name="unused">Not used.</param>
        private void OnFloatWindowEndDrag(object sender, EventArgs unused)
        {
            // The flag is checked after HandleMouseUp, so a dock option the overlay selects during
            // that call is acted on in this same call.
            m_DockOverlay.HandleMouseUp();
            if (m_ControlsDragDocked)
            {
                // disable events, because OnDockablePanelControlUndocked would be called while closing, removing all controls from floating pane.
                m_DraggedWindow.WindowBeginDrag -= OnFloatWindowBeginDrag;
                m_DraggedWindow.WindowEndDrag -= OnFloatWindowEndDrag;
                m_DraggedWindow.FloatingPanel.ControlUndocked -= OnDockablePanelControlUndocked;
                m_DraggedWindow.FloatingPanel.ControlSelected -= OnControlSelected;
                // close floating window
                m_DraggedWindow.Close();
                m_ControlsDragDocked = false;
            }
            m_DockOverlay.Hide();
            m_DraggedWindow = null;
            // The hook is always removed and the handle reset, so the next drag can install a new
            // one.
            NativeWin32.UnhookWindowsHookEx(m_PreviousHook);
            m_PreviousHook = IntPtr.Zero;
        }

        /// <summary>
        /// Delegate hook callback for windows mouse messages.
        /// 
        /// Passes the docked controls to the overlay window whenever the cursor has moved
        /// since the last call.
        /// 
        /// Never consumes mouse messages, always returns windows message procedure result.
        /// </summary>
        /// <param name="code">Hook code. Values less than zero are ignored.</param>
        /// <param name="wParam">Window message. An Int32 value for the specific event.</param>
        /// <param name="lParam">Pointer to a NativeWin32.MouseHookStruct struct.</param>
        /// <returns>The result of NativeWin32.CallNextHookEx.</returns>
        private int OnMouseEvent(int code, IntPtr wParam, IntPtr lParam)
        {
            // A negative code must be passed on without being processed.
            if (code < 0)
            {
                // Retrieves subsequent system events.
                return NativeWin32.CallNextHookEx(m_PreviousHook, code, wParam, lParam);
            }
            // Mouse messages also arrive when the cursor has not moved, so the overlay is updated
            // only when the position actually changes.
            if (m_CurrentMousePoint != Cursor.Position)
            {
                // The overlay receives a snapshot of the docked controls rather than the live
                // dictionary keys.
                Control[] tempArray = new Control[m_DockedControls.Keys.Count];
                m_DockedControls.Keys.CopyTo(tempArray, 0);
                m_DockOverlay.HandleMouseMove(tempArray, WorkPanel);
                m_CurrentMousePoint = Cursor.Position;
            }
            // The message is always passed on, so the hook never swallows mouse input.
            return NativeWin32.CallNextHookEx(m_PreviousHook, code, wParam, lParam);
        }

        /// <summary>
        /// Docking overlay window informs this container of a switch to docking state.
        /// All controls from the floating window are docked into this container.
        /// </summary>
        /// <param name="sender">The object that fired the event.</param>
        /// <param name="arguments">Arguments containing information about the object the user tries to dock on.</param>
        private void OnDockOverlayDockOptionSelected(object sender, DockOptionSelectedArguments arguments)
        {
            // Without an anchor, the controls are docked along the outer edge of the whole layout.
            if (arguments.AnchorControl == null)
            {
                // The docked controls leave the floating map in DockControlsToPanel. The window
                // itself stays open until the drag ends.
                DockControls(m_DraggedWindow.DockedControls, m_DraggedWindow.FloatingPanel.SelectedTabControl,
                             arguments.DockDirection);
            }
            else if (arguments.AnchorControl == WorkPanel)
            {
                DockControls(m_DraggedWindow.DockedControls, m_DraggedWindow.FloatingPanel.SelectedTabControl,
                             WorkPanel, arguments.DockDirection);
            }
            else
            {
                DockControls(m_DraggedWindow.DockedControls, m_DraggedWindow.FloatingPanel.SelectedTabControl,
                             arguments.AnchorControl, arguments.DockDirection);
            }
            // Closes the floating window when the drag ends. (see OnFloatWindowEndDrag)
            m_ControlsDragDocked = true;
        }

        private void OnMainContainerControlUndocked(object sender, ControlEventArgs arguments)
        {
            MakeControlsFloating(new[] {arguments.Control}, arguments.Control);
        }

        /// <summary>
        /// Pass-through the DockableControlSelected event.
        /// </summary>
        private void OnControlSelected(object sender, ControlEventArgs e)
        {
            if (DockableControlSelected != null)
            {
                // The event is raised with this container as sender instead of the panel that
                // fired it.
                DockableControlSelected(this, e);
            }
        }

        /// <summary>
        /// Hide or show a floating control.
        /// </summary>
        /// <param name="floatingControl">The floating control.</param>
        /// <param name="visible">Whether the control should be shown.</param>
        private void ChangeFloatingControlVisibility(Control floatingControl, bool visible)
        {
            Precondition.ArgumentNotNull(floatingControl, "floatingControl");

            DockablePanel panel = m_FloatingControls[floatingControl];
            if (visible)
            {
                panel.ShowControl(floatingControl);
                // The floating window is shown again even if it was hidden because all of its
                // controls were hidden.
                floatingControl.FindForm().Show();
            }
            else
            {
                Form floatingWindow = floatingControl.FindForm();
                panel.HideControl(floatingControl);
                // The window is hidden only when its last visible control has been hidden.
                if (panel.ControlsInvisible)
                {
                    floatingWindow.Hide();
                }
            }
        }

        private void ChangeDockedControlVisibility(Control dockedControl, bool visible)
        {
            Precondition.ArgumentNotNull(dockedControl, "dockedControl");

            DockablePanel panel = m_DockedControls[dockedControl];
            if (visible)
            {
                // The panel, and the split containers collapsed around it, are shown before the
                // control, since HidePanel may have hidden them.
                if (!panel.Visible)
                {
                    this.ShowPanel(panel);
                }
                panel.ShowControl(dockedControl);
            }
            else
            {
                panel.HideControl(dockedControl);
                // The panel is hidden only once none of its controls is visible.
                if (panel.ControlsInvisible)
                {
                    this.HidePanel(panel);
                }
            }
        }

        private void HidePanel(DockablePanel ownerPanel)
        {
            Precondition.ArgumentNotNull( ownerPanel, "ownerPanel" );
            ownerPanel.Visible = false;
            Control parent = ownerPanel.Parent;
            // The walk goes up to this container, so hiding one panel can collapse every split
            // level above it in turn.
            while ( parent != null && parent != this )
            {
                SplitContainer sc = parent as SplitContainer;
                if ( sc != null )
                {
                    bool panel1Invisible = AreAllControlsInPanelInvisible( sc.Panel1 );
                    bool panel2Invisible = AreAllControlsInPanelInvisible( sc.Panel2 );
                    if ( panel1Invisible && panel2Invisible )
                    {
                        // With both sides hidden, the whole split container is hidden, so the next
                        // level up sees this side as invisible.
                        sc.Visible = false;
                    }
                    else if ( panel1Invisible )
                    {
                        sc.Panel1Collapsed = true;
                    }
                    else if ( panel2Invisible )
                    {
                        sc.Panel2Collapsed = true;
                    }
                }
                // The walk stops at this container or at a control with no parent.
                parent = parent.Parent;
            }
        }

        private void ShowPanel( DockablePanel ownerPanel )
        {
            // This reverses HidePanel level by level, from the panel up to this container.
            ownerPanel.Visible = true;
            Control parent = ownerPanel.Parent;
            while (parent != null && parent != this)
            {
                SplitContainer sc = parent as SplitContainer;
                if (sc != null)
                {
                    // Each split container on the way up is shown again, because HidePanel may
                    // have hidden it as a whole.
                    sc.Visible = true;
                    // The search is recursive and by name, which is why panel names are unique; it
                    // finds which side of this split holds the panel.
                    if (sc.Panel1.Controls.Find(ownerPanel.Name, true).Length > 0)
                    {
                        sc.Panel1Collapsed = false;
                        // The other side stays collapsed if nothing in it is visible, so showing a
                        // panel never reveals an empty side.
                        if (AreAllControlsInPanelInvisible(sc.Panel2) && !sc.Panel2Collapsed)
                        {
                            sc.Panel2Collapsed = true;
                        }
                    }
                    else
                    {
                        sc.Panel2Collapsed = false;
                        if (AreAllControlsInPanelInvisible(sc.Panel1) && !sc.Panel1Collapsed)
                        {
                            sc.Panel1Collapsed = true;
                        }
                    }
                }
                parent = parent.Parent;
            }
        }

        private bool AreAllControlsInPanelInvisible(Panel panelToCheck)
        {
            Precondition.ArgumentNotNull(panelToCheck, "panelToCheck");
            // An empty panel counts as invisible. Visible also reads false when any ancestor is
            // hidden, so children of a collapsed side, or of a form not yet shown, count as
            // invisible.
            foreach( Control child in panelToCheck.Controls )
            {
                if ( child.Visible )
                    return false;
            }
            return true;
        }
        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.WorkPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // CenterPanel
            // 
            this.WorkPanel.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.WorkPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.WorkPanel.Location = new System.Drawing.Point(0, 0);
            this.WorkPanel.Name = "CenterPanel";
            this.WorkPanel.Size = new System.Drawing.Size(534, 491);
            this.WorkPanel.TabIndex = 0;
            // 
            // SplittableDockContainer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.WorkPanel);
            this.Name = "SplittableDockContainer";
            this.Size = new System.Drawing.Size(534, 491);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
