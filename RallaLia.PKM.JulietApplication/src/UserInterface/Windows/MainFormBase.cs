/*
 * Builds the shell of the main window: a user control that hosts the main menu, dockable toolbars,
 * a dock container for panels, floating palettes and the session's current workspace, and keeps
 * each command's enabled and checked state in step with the open knowledge object context. The
 * public constructor wires session events and creates the palettes. FinishLoadingForm must then
 * run once to build the undo GUI, the status bar and the hub subscriptions, and OnLoad merges and
 * positions the tool strips before a first refresh. Hub and session events drive the Refresh
 * methods while the form is visible, and user commands are passed on to a MainFormEventBinder.
 * HideMode and ShowMode hand the shared workspace, its context menu and the owned forms from one
 * form to another; per-form flags such as m_ControlsDisabled gate the refreshes, while the camera
 * palette and the model-edit flag are static and shared by every form.
 */
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
namespace RallaLia.PKM.JulietApplication.UserInterface.Windows
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using RallaLia.Extensibility.KnowledgeObject;
    using RallaLia.Extensibility.KnowledgeObject.Attachments;
    using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
    using RallaLia.Extensibility.N3D;
    using RallaLia.Extensibility.Producer;
    using RallaLia.Extensibility.Producer.UserInterfaces;
    using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.Events;
    using RallaLia.PKM.Framework.Events;
    using RallaLia.PKM.Framework.Exceptions;
    using RallaLia.PKM.Framework.Help;
    using RallaLia.PKM.Framework.ObjectManagement;
    using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
    using RallaLia.PKM.JulietApplication.FileManager;
    using RallaLia.PKM.JulietApplication.Resources.Strings;
    using RallaLia.PKM.JulietApplication.UserInterface.Components;
    using RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints;
    using RallaLia.PKM.JulietApplication.UserInterface.Utility;
    using RallaLia.PKM.UserInterface.Controls.ToolStrips;
    using RallaLia.PKM.UserInterface.Docking.Pane;
    using RallaLia.PKM.Animation.UserInterface.Windows.Timeline;
    using RallaLia.PKM.Animation.UserInterface.Windows.TreeView;
    using RallaLia.PKM.UserInterface.Docking.Toolbar;
    
    /// <summary>
    /// Implements IProducerWindow, so extensions can add tool items, dock controls, look up menu
    /// bars and enable or show tools by name. Derived forms override the virtual refresh, mode and
    /// click methods, and several methods test whether this is a ModelModeForm to choose model-edit
    /// behaviour.
    /// </summary>
    internal class MainFormBase : UserControl, IProducerWindow
    {
        /// <summary>
        /// Raised through OnPanelDockingReset at the end of a panel reset, after DockExplorers has
        /// docked the panels again and while IsResettingPanels still returns true.
        /// </summary>
        public event EventHandler PanelDockingReset;

        /// <summary>
        /// Starts true. The SuspendHandling hub event clears it and ResumeHandling sets it again,
        /// and OnContextStateChanged reads it before calling RefreshStateCursor.
        /// </summary>
        private bool m_AllowChangeCursor = true;

        /// <summary>
        /// Filled by HideForm with the owned forms that were visible when HideMode ran, and emptied
        /// by ShowMode once they are shown again. HideMode adds to it without clearing it first, so
        /// it depends on ShowMode having emptied it.
        /// </summary>
        private List<Form> m_ChildForms = new List<Form>();

        /// <summary>
        /// Holds the last non-default mode cursor chosen by RefreshStateCursor. When
        /// ChangeMouseCursor is asked for the default cursor while a workspace exists, it puts this
        /// cursor on the workspace, so a plain reset returns to the mode cursor instead of the
        /// arrow.
        /// </summary>
        private Cursor m_StateCursor = Cursors.Default;

        /// <summary>
        /// Static, so this value is shared across all forms.
        /// </summary>
        protected static bool m_FileOpenedInModelEdit;

        /// <summary>
        /// Identifies the event hub. The keyboard manager, event binder, registration manager,
        /// palettes, properties explorer and constraints panel all receive this same key, so they
        /// talk through one hub. It stays null when the designer constructor is used.
        /// </summary>
        protected object m_EventHubKey;

        /// <summary>
        /// Holds the subscriptions made in RegisterEvents and is also handed to the shortcut
        /// designer. Dispose clears every event on it and then sets it to null.
        /// </summary>
        protected EventRegistrationManager m_EventRegistrationManager;

        /// <summary>
        /// Holds the dockable toolbars this form manages. RecordAvailableToolStrips fills it at
        /// load from the top, left and right panels, and InsertToolItem appends the strips it
        /// creates. SetToolEnabled, SetToolVisible, ToggleAllControls, the lock command and the
        /// toolbar list menu all walk this list.
        /// </summary>
        private List<ToolStrip> m_AllToolbars = new List<ToolStrip>();
        /// <summary>
        /// Receives most commands: file operations, selection, attaching, zoom, camera quality and
        /// mode changes are delegated to it instead of being carried out here.
        /// </summary>
        private MainFormEventBinder m_EventBinder;

        /// <summary>
        /// The current zoom as a fraction in text form, which OnZoomChanged uses for relative
        /// changes.
        /// </summary>
        private string m_CurrentScale = ConstantStrings.StartUpZoomScale;
        /// <summary>
        /// Static, so every form shares one camera palette, and each constructed form replaces it.
        /// </summary>
        private static CameraPalette m_CameraPalette;
        /// <summary>
        /// Per-form, unlike the camera palette. Only its CrossSectionTool is registered with the
        /// hub and switched on or off by RefreshPalettes.
        /// </summary>
        private CrossSectionPalette m_CrossSectionPalette;

        /// <summary>
        /// Tool items added through InsertToolItem, kept so that RefreshExtensionCommandButtons can
        /// ask each one to refresh its status.
        /// </summary>
        private List<IToolItem> m_ExtensionToolItems = new List<IToolItem>();
        /// <summary>
        /// Menu bars by name. FinishLoadingForm adds the main menu under
        /// ConstantStrings.MainMenuName, and the WorkspaceContextMenu setter stores the workspace
        /// menu under ConstantStrings.WorkspaceName.
        /// </summary>
        private Dictionary<string, IMenuBar> m_MenuBars = new Dictionary<string, IMenuBar>();
        /// <summary>
        /// Docked panel created in the constructor; InitializeEventAwareComponents gives it its
        /// name, title and hub registration, and the Properties menu item brings it into view.
        /// </summary>
        protected PropertiesExplorer m_PropertiesExplorer;
        /// <summary>
        /// Null until the WorkspaceContextMenu setter runs. While it is null, HideMode, ShowMode
        /// and OnWorkspaceChanged skip every merge with the workspace's own context menu.
        /// </summary>
        private ExtensibleContextMenuStrip m_WorkspaceContextMenu;
        private PreferenceManager m_PreferenceManager;
        /// <summary>
        /// Sees key messages before the base control does, in both ProcessCmdKey and
        /// ProcessKeyMessage.
        /// </summary>
        private KeyboardManager m_KeyboardManager;
        /// <summary>
        /// Created only in FinishLoadingForm. Until then RefreshUndoRedoList forces undo and redo
        /// off, and OnWorkspaceChanged skips updating it.
        /// </summary>
        private UndoRedoGUI m_UndoRedoGUI;
        private Producer m_ProducerContext;
        private SessionManager m_SessionManager;
        /// <summary>
        /// Created in FinishLoadingForm around ApplicationStatusLabel with the hub key; no other
        /// code here uses it after that.
        /// </summary>
        private StatusBarManager m_StatusBarManager;
        /// <summary>
        /// Created in InitializeEventAwareComponents, which FinishLoadingForm calls.
        /// OnWorkspaceChanged passes it the new workspace and OnWorkspaceClosed passes null.
        /// </summary>
        private ConstraintsPanel m_ConstraintsPanel;
        /// <summary>
        /// Per-form palette. Its IsInModelEdit flag is set from this form's type each time
        /// ToggleGuidesPalette shows it and in UpdateCurrentMode.
        /// </summary>
        private GuidePalette m_GuidePalette;

        /// <summary>
        /// Tracks the HideMode and ShowMode state, which can differ from Visible while Show or Hide
        /// is still running.
        /// </summary>
        private bool m_IsShowing = true;

        /// <summary>
        /// True after ToggleAllControls(false) and false after ToggleAllControls(true). While it is
        /// true RefreshAll does nothing, and every active-configuration test in the refresh methods
        /// fails, so those buttons stay off.
        /// </summary>
        private bool m_ControlsDisabled;
        /// <summary>
        /// True only while code writes ZoomComboBox.Text, so OnZoomComboBoxSelectedIndexChanged
        /// ignores that change instead of sending it to ChangeZoom.
        /// </summary>
        private bool m_IsUpdatingZoomBox;
        /// <summary>
        /// Exposed through IsResettingPanels and true only inside OnResetPanelDockingsClicked.
        /// </summary>
        private bool m_IsResettingPanel;

        /// <summary>
        /// Background of the dock container's centre area, where the workspace control is placed;
        /// the constructor applies it once.
        /// </summary>
        private readonly Color WorkspaceColor = Color.FromArgb(58, 50, 53);

        /// <summary>
        /// designer only constructor.
        /// </summary>
        protected MainFormBase()
        {
            // No session manager, preference manager or hub key is given here, so every field that
            // needs them stays null and this instance serves only the forms designer. The tool
            // strips are laid out at once, while the public constructor leaves that to OnLoad.
            InitializeComponent();
            InitializeMergedControls();
        }

        /// <summary>
        /// Takes the four collaborators, creates the hub-bound helpers and the palettes, and builds
        /// the designer controls. The form is not ready for use until FinishLoadingForm has run,
        /// because the undo GUI, status bar, constraints panel and hub subscriptions are made
        /// there.
        /// </summary>
        public MainFormBase(
            SessionManager sessionManager,
            PreferenceManager preferenceManager,
            Producer producerContext,
            object eventHubKey)
        {
            // All four dependencies are required, and the event hub key ties every event manager
            // created below to the same hub.
            Precondition.ArgumentNotNull(sessionManager, "sessionManager");
            Precondition.ArgumentNotNull(preferenceManager, "preferenceManager");
            Precondition.ArgumentNotNull(producerContext, "producerContext");
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");

            m_EventHubKey = eventHubKey;
            m_PreferenceManager = preferenceManager;
            m_ProducerContext = producerContext;
            // The keyboard manager, binder and registration manager are built from the key before
            // InitializeComponent, so they already exist when the first key message or control
            // event arrives.
            m_KeyboardManager = new KeyboardManager(m_EventHubKey);
            m_EventBinder = new MainFormEventBinder(this, m_EventHubKey);
            m_EventRegistrationManager = new EventRegistrationManager(m_EventHubKey);

            m_SessionManager = sessionManager;
            // Subscribed before the designer controls exist. OnWorkspaceChanged uses
            // MainDockContainer, which InitializeComponent creates, and m_ConstraintsPanel, which
            // FinishLoadingForm creates.
            m_SessionManager.WorkspaceChanged += OnWorkspaceChanged;
            m_SessionManager.WorkspaceClosed += OnWorkspaceClosed;

            // have to call this before creating all the menus and toolbars
            // because we need to add new ones specific to the main form
            InitializeComponent();

            // Configuring the workspace area.
            MainDockContainer.CenterArea.BackColor = WorkspaceColor;

            // The palettes are created before InitializeEventAwareComponents, which checks that
            // they are not null.
            m_CrossSectionPalette = new CrossSectionPalette();
            m_CameraPalette = new CameraPalette();
            m_PropertiesExplorer = new PropertiesExplorer();
            m_GuidePalette = new GuidePalette();
            // OnWorkspaceClosed writes the same title back when the workspace closes.
            this.Text = Producer.ProductNameVersion;
        }

        /// <summary>
        /// Reads m_IsShowing, which ShowMode sets and HideMode clears, not the control's Visible
        /// flag.
        /// </summary>
        protected internal bool IsShowing
        {
            get { return m_IsShowing; }
        }

        /// <summary>
        /// Get or set the context menu that will be merged to the workspace.
        /// </summary>
        [Description("Get or set the context menu that will be merged to the workspace.")]
        [DefaultValue(null)]
        protected internal ExtensibleContextMenuStrip WorkspaceContextMenu
        {
            get { return m_WorkspaceContextMenu; }
            // The menu is also registered under the workspace name, so GetMenuBar and
            // RefreshExtensionCommandButtons include it.
            set
            {
                Precondition.ArgumentNotNull(value, "value");
                m_WorkspaceContextMenu = value;
                // The indexer replaces any earlier workspace menu under the same key, so setting
                // the property again leaves a single entry, unlike the Add that FinishLoadingForm
                // uses for the main menu.
                m_MenuBars[ConstantStrings.WorkspaceName] = value;
            }
        }

        protected internal EventRegistrationManager EventRegistrationManager
        {
            get { return m_EventRegistrationManager; }
        }

        /// <summary>
        /// Backed by m_ControlsDisabled; each active-configuration test in the refresh methods
        /// starts with its negation.
        /// </summary>
        protected bool AllControlsDisabled 
        {
            get { return m_ControlsDisabled; }
        }

        /// <summary>
        /// Returns the live dictionary, so derived forms can register further menu bars that
        /// GetMenuBar and RefreshExtensionCommandButtons will then see.
        /// </summary>
        protected internal Dictionary<string, IMenuBar> ExtensibleMenuBars
        {
            get { return m_MenuBars; }
        }

        protected internal Producer ProducerContext
        {
            get { return m_ProducerContext; }
        }

        protected internal ConstraintsPanel ConstraintsPanel
        {
            get { return m_ConstraintsPanel; }
        }

        internal PreferenceManager PreferenceManager
        {
            get { return m_PreferenceManager; }
        }

        /// <summary>
        /// The designer's open dialog, preset with the 3ko default extension, its filter and title.
        /// </summary>
        internal OpenFileDialog OpenFileDialog
        {
            get { return m_FileOpenDialog; }
        }

        internal object EventHubKey
        {
            get { return m_EventHubKey; }
        }

        /// <summary>
        /// True only when the context's primary canvas is the canvas currently rendering. Null
        /// links anywhere in the chain give false.
        /// </summary>
        protected bool IsPrimaryCanvasActive
        {
            get
            {
                return SessionManager != null
                    && SessionManager.Workspace != null
                    && SessionManager.Workspace.KnowledgeObjectContext != null
                    && SessionManager.Workspace.KnowledgeObjectContext.PrimaryCanvas == SessionManager.Workspace.KnowledgeObjectContext.RenderCanvas;
            }
        }

        /// <summary>
        /// Must run once after construction. The undo GUI is created first so its list can be
        /// filled, and events are registered after the event-aware components exist. Dictionary.Add
        /// throws if the main menu key is already present, so a second call fails.
        /// </summary>
        protected internal virtual void FinishLoadingForm()
        {
            // The undo GUI drives both the split toolbar buttons and the Edit menu items, so both
            // pairs are handed to it here.
            m_UndoRedoGUI = new UndoRedoGUI(
                this,
                this.EventHubKey,
                UndoToolStripButton,
                RedoToolStripButton,
                UndoCommandButton,
                RedoCommandButton);

            m_UndoRedoGUI.UpdateUndoRedoListGui();

            m_StatusBarManager = new StatusBarManager(
                ApplicationStatusLabel,
                m_EventHubKey);

            // Needs the palettes made by the constructor, and creates the constraints panel that
            // the workspace handlers use later.
            InitializeEventAwareComponents();
            // Hub handlers are attached only now, after the undo GUI, status bar and constraints
            // panel exist, because those handlers call RefreshAll and reach these objects.
            RegisterEvents();

            // Registered last. From here on GetMenuBar can return the main menu by name, and
            // RefreshExtensionCommandButtons refreshes it.
            m_MenuBars.Add(ConstantStrings.MainMenuName, m_ExtensibleMainMenuBarImp);
        }

        public SessionManager SessionManager
        {
            get { return m_SessionManager; }
        }

        protected bool IsResettingPanels
        {
            get { return m_IsResettingPanel; }
        }

        /// <summary>
        /// Delegates to the binder and returns its success flag; OnOpenFileClick and the drag-drop
        /// handler call FileOpened only when it is true. Null is rejected, but an empty string is
        /// accepted and passed on unchanged.
        /// </summary>
        public virtual bool OpenFile(String path)
        {
            Precondition.ArgumentNotNull(path, "path");
            return m_EventBinder.OpenFile(path);
        }

        // what control does a tool group item belong to?
        public void InsertToolItem(IToolItem toolItem)
        {
            // Adds an extension's button to the toolbar named by ToolStripName, creating a new
            // dockable toolbar in the top panel when no toolbar in m_AllToolbars has that name. A
            // null item or a null button is rejected first.
            Precondition.ArgumentNotNull(toolItem, "toolItem");
            Precondition.ArgumentNotNull(toolItem.Button, "menuItem.Button");

            // the menu depends on the extensible/predefined status.
            ToolStrip toolStrip = null;

            // Only strips already in m_AllToolbars are matched, so a strip that is not in that
            // list never receives the item, and a new strip is created instead.
            foreach (ToolStrip anExistingtoolStrip in
                m_AllToolbars)
            {
                // No break here, so if several toolbars share a name, the last match in
                // m_AllToolbars wins.
                if (anExistingtoolStrip.Name == toolItem.ToolStripName)
                {
                    toolStrip = anExistingtoolStrip;
                }
            }

            // No match was found, so a new dockable strip is built, named and joined to the top
            // panel.
            if (toolStrip == null)
            {
                toolStrip = new DockableToolStrip();
                toolStrip.Items.Add(toolItem.Button);

                // resets to the default
                ToolStripDockingDesigner.SetCanDock(toolStrip as DockableToolStrip, true);

                Point location = new Point(0, 0);

                // Rows is read only when the panel holds at least one control; an empty panel
                // leaves the new strip at the origin (0, 0).
                if (TopToolStripPanel.Controls.Count > 0)
                {
                    ToolStripPanelRow row =
                        TopToolStripPanel.Rows[TopToolStripPanel.Rows.Length - 1];

                    // Takes the last control of the last row as the anchor for the new
                    // strip's position.
                    Control lastStrip =
                        row.Controls[row.Controls.Length - 1];
                    // The new strip starts at the right edge of that control, on the same line.
                    // For a last strip spanning x 120 to 300 with its top at 24, the new strip is
                    // joined at (300, 24).
                    location.X = lastStrip.Right;
                    location.Y = lastStrip.Top;
                }

                toolStrip.Name = toolItem.ToolStripName;
                toolStrip.Text = toolItem.ToolStripName;
                TopToolStripPanel.Join(toolStrip, location);

                // Registered before the toolbar list menu is rebuilt, so the new toolbar gets its
                // own entry there and is covered by locking, SetToolEnabled and ToggleAllControls.
                m_AllToolbars.Add(toolStrip);
                CreateAvailableToolStripContextMenu();
            }

            // A merge index is honoured only when it lies strictly between 0 and the last item.
            // For a strip with 5 items, indexes 1 to 3 insert and anything else appends.
            if (toolItem.Button.MergeAction == MergeAction.Insert
                && toolItem.Button.MergeIndex > 0
                && toolItem.Button.MergeIndex < toolStrip.Items.Count - 1)
            {
                toolStrip.Items.Insert(toolItem.Button.MergeIndex, toolItem.Button);
            }
            else
            {
                toolStrip.Items.Add(toolItem.Button);
            }

            // Kept so that RefreshExtensionCommandButtons can refresh the item's status later.
            m_ExtensionToolItems.Add(toolItem);
        }

        public void InsertControl(IGuiControl userControl)
        {
            // A control whose ParentControl differs from string.Empty is docked next to the
            // control of that name. The comparison is with string.Empty, so a null name also takes
            // the first branch.
            Precondition.ArgumentNotNull(userControl, "userControl");
            Precondition.ArgumentNotNull(userControl.Control, "userControl.MainControl");

            // A named parent docks the control beside that parent and brings the parent into view.
            // An empty name docks the control at the root of the container.
            if (userControl.ParentControl != string.Empty)
            {
                // Searches the dock container for the first control whose Name equals
                // ParentControl.
                Control parent = MainDockContainer.FindControl(
                    (delegate(Control control)
                    {
                        return control.Name == userControl.ParentControl;
                    })
                );

                // The control is passed both as the list to dock and as the control to show, with
                // the dock style mapped from its DockingLocation; Center maps to Fill.
                MainDockContainer.DockControls(
                new Control[] { userControl.Control },
                userControl.Control,
                parent,
                DockAreaToDockStyle(userControl.DockingLocation)
                );

                MainDockContainer.ShowControl(parent);
            }
            else
            {
                MainDockContainer.DockControls(
                    new Control[] { userControl.Control },
                    userControl.Control,
                    DockAreaToDockStyle(userControl.DockingLocation));
            }
        }

        /// <summary>
        /// does our main containers contain control IGuiControl
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public bool IsControlActive(IGuiControl control)
        {
            Precondition.ArgumentNotNull(control, "control");
            // The control must be docked in MainDockContainer. It counts as active only when its
            // tab page is the selected tab. A page with no parent counts as inactive.
            Precondition.Argument(control is Control, "An IGuiControl must be a Control");
            Precondition.Argument(
                MainDockContainer.ContainsControl(control as Control),
                "Specified control is not part of the dock container.");

            // Walks from the control up to the tab page that hosts it in the dock container.
            TabPage parent = TabPage.GetTabPageOfComponent(control);

            if (parent.Parent != null)
            {
                Invariant.Check(
                    parent.Parent is TabControl,
                    "Invalid parent for a tab page.");
                return (parent.Parent as TabControl).SelectedTab == parent;
            }

            return false;
        }

        /// <summary>
        /// Extensions reach the main menu through the wrapper built in InitializeComponent, not
        /// through the MenuStrip itself.
        /// </summary>
        IMenuBar IProducerWindow.MainMenu
        {
            get
            {
                return m_ExtensibleMainMenuBarImp;
            }
        }

        /// <summary>
        /// Returns null for an unknown name instead of throwing. Before FinishLoadingForm the main
        /// menu name is not yet registered, and before the WorkspaceContextMenu setter runs the
        /// workspace name is not either.
        /// </summary>
        public IMenuBar GetMenuBar(String menuBarName)
        {
            if (m_MenuBars.ContainsKey(menuBarName))
            {
                return m_MenuBars[menuBarName];
            }

            return null;
        }

        /// <summary>
        /// Exposes MainDockContainer through its interface, for extensions that dock their own
        /// panels.
        /// </summary>
        public ISplittableDockContainer DockContainer
        {
            get { return MainDockContainer; }
        }

        /// <summary>
        /// Find with searchAllChildren false matches only the top-level items of each strip by
        /// Name, so items inside drop-downs are not affected.
        /// </summary>
        public void SetToolEnabled(string toolName, bool enabled)
        {
            // Null and empty names are both rejected before any toolbar is searched. A name that
            // matches no item leaves everything unchanged.
            Precondition.ArgumentNotNull(toolName, "toolName");
            Precondition.ArgumentNotEmpty(toolName, "toolName");

            foreach (ToolStrip toolStrip in m_AllToolbars)
            {
                foreach (ToolStripItem item in toolStrip.Items.Find(toolName, false))
                {
                    item.Enabled = enabled;
                }
            }
        }

        /// <summary>
        /// Uses the same search as SetToolEnabled but writes only Visible. Items inside drop-downs
        /// and items on strips outside m_AllToolbars are left as they are.
        /// </summary>
        public void SetToolVisible(string toolName, bool visible)
        {
            Precondition.ArgumentNotNull(toolName, "toolName");
            Precondition.ArgumentNotEmpty(toolName, "toolName");

            foreach (ToolStrip toolStrip in m_AllToolbars)
            {
                foreach (ToolStripItem item in toolStrip.Items.Find(toolName, false))
                {
                    item.Visible = visible;
                }
            }
        }

        /// <summary>
        /// Hides this form and all its owned forms, and detaches the workspace from the centre
        /// area. Each form that was visible is recorded, recursing through owned forms of owned
        /// forms, so that ShowMode brings back exactly those forms.
        /// </summary>
        public virtual void HideMode(bool isUndo)
        {
            // HideMode needs a hosting Form, because that form's owned forms are the ones recorded
            // for ShowMode.
            Form parentForm = this.FindForm();
            Invariant.ObjectNotNull(parentForm, "parentForm");

            // Each owned form goes to HideForm, which then recurses into the forms that it owns in
            // turn.
            foreach (Form form in parentForm.OwnedForms)
            {
                HideForm(form);
            }

            // The workspace and its menu are detached only when a session with a workspace exists.
            if (EventHubKey != null
                && m_SessionManager != null
                && m_SessionManager.Workspace != null)
            {
                // this works for both 3d and cad workspaces as cad is a
                // subclass of 3dworkspace
                if (MainDockContainer.CenterArea.Controls.Contains(m_SessionManager.Workspace))
                {
                    // Removing the shared workspace here lets another form's ShowMode add it to
                    // that form's own centre area.
                    MainDockContainer.CenterArea.Controls.Remove(m_SessionManager.Workspace);
                }

                if (m_WorkspaceContextMenu != null)
                {
                    // The merge is undone before the form hides, so the workspace menu does not
                    // keep this form's items while another form owns it.
                    ToolStripManager.RevertMerge(
                        m_SessionManager.Workspace.ContextMenuStrip,
                        m_WorkspaceContextMenu);
                }
            }

            // block off the menu
            ToggleToolStripItemsState(MainMenu, false);

            this.Hide();
            // Cleared after Hide, the mirror of ShowMode, which sets the flag before Show.
            m_IsShowing = false;
        }

        /// <summary>
        /// m_IsShowing is set before Show, so handlers that run during Show already see this form
        /// as the active one.
        /// </summary>
        public virtual void ShowMode(bool isUndo)
        {
            m_IsShowing = true;

            this.Show();

            // Enables every main menu item and sub-item that HideMode disabled. This ignores the
            // per-command rules, which RefreshAll applies again at the end of this method.
            ToggleToolStripItemsState(MainMenu, true);

            Form parentForm = this.FindForm();
            Invariant.ObjectNotNull(parentForm, "parentForm");
            // Shows the forms that HideMode recorded, in the order they were recorded.
            ShowForm();
            // The recorded forms are cleared once they are shown, so a later HideMode starts from
            // an empty list.
            m_ChildForms.Clear();

            // Hands the parent form's menu shortcut handling to this form's menu.
            parentForm.MainMenuStrip = MainMenu;

            if ((EventHubKey != null) &&
                (m_SessionManager != null) &&
                (m_SessionManager.Workspace != null))
            {
                Workspace currentWorkspace = m_SessionManager.Workspace;

                // The workspace may still be hosted by this form. It is added only when it is
                // missing, so it is never added twice.
                if (!MainDockContainer.CenterArea.Controls.Contains(currentWorkspace))
                {
                    MainDockContainer.CenterArea.Controls.Add(currentWorkspace);
                    currentWorkspace.Show();
                }

                // The undo GUI is pointed at the current workspace on every show, even when the
                // workspace was already attached here.
                m_UndoRedoGUI.UpdateWorkspace(currentWorkspace);

                if (m_WorkspaceContextMenu != null)
                {
                    // Merges this form's workspace menu into the workspace's context menu, the
                    // reverse of the RevertMerge in HideMode.
                    ToolStripManager.Merge(
                        m_WorkspaceContextMenu,
                        currentWorkspace.ContextMenuStrip);
                }

                // update the selection points
                ISelectionController selectionController =
                    currentWorkspace.KnowledgeObjectContext.SelectionController;
                // An empty begin/end pair makes the selection controller recompute and redraw the
                // selection points for this form.
                selectionController.BeginSelectionUpdate();
                selectionController.EndSelectionUpdate();
            }

            // Called last, so button states reflect the workspace that has just been attached.
            RefreshAll();
            // Focus is taken last, so keyboard input reaches this form once the switch is
            // complete.
            this.Focus();
        }

        /// <summary>
        /// Runs only while the form is visible, not disposed, and not in the state set by
        /// ToggleAllControls(false). Otherwise the buttons that ToggleAllControls switched off
        /// would be switched back on.
        /// </summary>
        public virtual void RefreshAll()
        {
            if ((IsDisposed == false) &&
                (m_SessionManager != null) &&
                (m_ControlsDisabled == false) &&
                (Visible == true))
            {
                // The modified flag is read from the context at this moment; OnContextModified
                // instead passes the flag carried by its event.
                RefreshFileButtons(IsContextModified());
                RefreshEditButtons();
                RefreshViewButtons();
                RefreshToolButtons();
                RefreshPalettes();
                RefreshUndoRedoList();
                RefreshExtensionCommandButtons();
            }
        }

        /// <summary>
        /// Pushes whether this is a ModelModeForm into the selection controller and both palettes.
        /// Locked assemblies are selectable only outside model mode. Both palettes are hidden, so
        /// that they reopen with the new mode flag.
        /// </summary>
        internal void UpdateCurrentMode()
        {
            // The invariant checks throw when there is no session, no workspace, or a selection
            // controller of another type.
            Invariant.ObjectNotNull(m_SessionManager, "SessionManager does not exist");
            Invariant.ObjectNotNull(m_SessionManager.Workspace, "Workspace does not exist.");
            Invariant.Check(
                m_SessionManager.Workspace.KnowledgeObjectContext.SelectionController is SelectionController,
                "Context's selection controller is not a SelectionController.");

            SelectionController selectionController = m_SessionManager.Workspace.KnowledgeObjectContext.SelectionController as SelectionController;
            // One chained assignment gives all three the same value: true for a ModelModeForm and
            // false for any other form.
            selectionController.IsInModelEditMode
                = m_GuidePalette.IsInModelEdit
                = m_CameraPalette.IsInModelEdit
                = this is ModelModeForm;
            m_SessionManager.Workspace.RenderCanvas.AllowLockedAssemblySelection = !(this is ModelModeForm);
            m_GuidePalette.Hide();
            m_CameraPalette.Hide();
        }

        /// <summary>
        /// Asks every registered menu bar, then every inserted tool item, to recompute its own
        /// status; RefreshAll calls this last.
        /// </summary>
        public void RefreshExtensionCommandButtons()
        {
            foreach (IMenuBar menu in m_MenuBars.Values)
            {
                menu.RefreshStatus();
            }

            foreach (IToolItem toolItem in m_ExtensionToolItems)
            {
                toolItem.RefreshStatus();
            }
        }

        /// <summary>
        /// Without an undo GUI, both undo and redo are forced off. Otherwise the menu items copy
        /// the toolbar buttons that the GUI just updated.
        /// </summary>
        public virtual void RefreshUndoRedoList()
        {
            if (m_UndoRedoGUI != null)
            {
                // The toolbar split buttons are updated first, and the menu items then copy their
                // Enabled, so both pairs stay in step.
                m_UndoRedoGUI.UpdateUndoRedoListGui();
                UndoCommandButton.Enabled = UndoToolStripButton.Enabled;
                RedoCommandButton.Enabled = RedoToolStripButton.Enabled;
            }
            else
            {
                UndoCommandButton.Enabled = UndoToolStripButton.Enabled = false;
                RedoCommandButton.Enabled = RedoToolStripButton.Enabled = false;
            }
        }

        /// <summary>
        /// Open and Exit depend only on the File menu being enabled. Save also needs a knowledge
        /// context and unsaved changes.
        /// </summary>
        public virtual void RefreshFileButtons(bool contextModified)
        {
            // Without a session manager nothing is touched, and the buttons keep whatever state
            // they had.
            if (m_SessionManager != null)
            {
                // the workspace must exist and have a KnowledgeObjectContext
                bool knowledgeContextExists =
                    !AllControlsDisabled
                    && m_SessionManager.Workspace != null
                    && m_SessionManager.Workspace.KnowledgeObjectContext != null;

                // Open and Exit also go off while the controls are disabled. The
                // AllControlsDisabled tests matter in this method because OnContextModified calls
                // it directly, outside the guard in RefreshAll.
                OpenCommandButton.Enabled
                    = ExitCommandButton.Enabled
                    = (!AllControlsDisabled && FileCommandBar.Enabled);

                // The toolbar Open button follows FileToolStrip.Enabled, not the File menu.
                OpenToolStripButton.Enabled
                    = !AllControlsDisabled && FileToolStrip.Enabled;

                // these only rely on existence of a knowledge context
                // and file command bar enabled state
                SaveAsCommandButton.Enabled
                    = CloseCommandButton.Enabled
                    = (knowledgeContextExists && FileCommandBar.Enabled);

                // saving is a special case, depends only on the knowledge context
                // existing and being modified.
                SaveCommandButton.Enabled
                    = (FileCommandBar.Enabled == false
                       || knowledgeContextExists == false)
                    ? false // short circuit out early
                    : contextModified;

                // For example, with the controls enabled, the strip enabled and a context present,
                // Save is on only when contextModified is true; with the strip disabled, Save is
                // off whatever the flag says.
                SaveToolStripButton.Enabled
                    = (FileToolStrip.Enabled == false
                       || knowledgeContextExists == false)
                    ? false // short circuit out early
                    : contextModified;
            }
        }

        /// <summary>
        /// Sets selection, attach and show/hide items from the current selection. Every attach and
        /// show/hide item is then ANDed with IsPrimaryCanvasActive, so those items stay off
        /// whenever the primary canvas is not the render canvas.
        /// </summary>
        public void RefreshEditButtons()
        {
            if (m_SessionManager != null)
            {
                // these all require a current active configuration
                bool activeConfigurationExists =
                    !AllControlsDisabled
                    && m_SessionManager.Workspace != null
                    && m_SessionManager.Workspace.KnowledgeObjectContext != null
                    && m_SessionManager.Workspace.KnowledgeObjectContext.ActiveConfiguration != null;

                // these only require the active configuration
                InvertSelectionCommandButton.Enabled
                    = InvertSelectionToolStripButton.Enabled
                    = SelectAllCommandButton.Enabled
                    = SelectAllToolStripButton.Enabled
                    = activeConfigurationExists;

                ShowScreenTipsStateButton.Checked
                    = m_PreferenceManager.ShowScreenTips;

                // handle the attach/show/hide menu items
                if (activeConfigurationExists)
                {
                    KnowledgeObjectContext context = m_SessionManager.Workspace.KnowledgeObjectContext;
                    // The collection holds the selected part nodes, which drive attach, Attach To
                    // and show/hide below.
                    HierarchyNodeCollection selectedNodes = new HierarchyNodeCollection();
                    // Only nodes that are both selected and parts count. Selected non-part nodes
                    // do not enable any of these items.
                    selectedNodes.Add(
                            context.HierarchyRoot.Collect(
                                NodeCollector.Selector.SelectedNodes
                                & NodeCollector.Selector.PartNodes).Values);
                    // Attach in the menu and Attach on the toolbar share this single result.
                    bool canAttachSelected =
                        Workspace.CanAttachSelection(context, selectedNodes);

                    // attach existing
                    AttachCommandButton.Enabled = AttachToolStripButton.Enabled = canAttachSelected;

                    // attach all
                    if (AttachCommandButton.Enabled)
                    {
                        // When the selection itself can be attached, Attach All is enabled without
                        // testing every part node.
                        AttachAllCommandButton.Enabled = AttachAllToolStripButton.Enabled = true;
                    }
                    else
                    {
                        // Otherwise every part node in the hierarchy, selected or not, is tested.
                        IHierarchyNodeCollection allNodes
                            = context.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes);
                        AttachAllCommandButton.Enabled = AttachAllToolStripButton.Enabled
                            = Workspace.CanAttachSelection(context, allNodes);
                    }

                    // if one item is selected, fill in the attach to menu button
                    if (selectedNodes.Count == 1)
                    {
                        // With exactly one selected part, the Attach To submenu is rebuilt, and
                        // PopulateAttachToMenu decides whether it is enabled.
                        PopulateAttachToMenu();
                    }
                    else
                    {
                        // Zero selected parts or more than one disable Attach To.
                        m_AttachToStripButton.Enabled = false;
                    }

                    // handle the show/hide
                    HideCommandButton.Enabled
                        = selectedNodes.TrueForAny(new Predicate<IHierarchyNode>(HierarchyNodeBase.IsNodeVisible))
                          && context.IsInContextView == false;

                    // Show needs at least one selected part that is invisible, and Hide needs one
                    // that is visible; both go off in context view. A selection that mixes visible
                    // and invisible parts enables both.
                    ShowCommandButton.Enabled
                        = selectedNodes.TrueForAny(new Predicate<IHierarchyNode>(HierarchyNodeBase.IsNodeInvisible))
                          && context.IsInContextView == false;

                    // The toggle item is on when either Show or Hide is on.
                    ShowHideToggleToolStripMenuItem.Enabled
                        = HideCommandButton.Enabled || ShowCommandButton.Enabled;

                    AttachCommandButton.Enabled
                        &= IsPrimaryCanvasActive;
                    AttachToolStripButton.Enabled
                        &= IsPrimaryCanvasActive;
                    AttachAllCommandButton.Enabled
                        &= IsPrimaryCanvasActive;
                    AttachAllToolStripButton.Enabled
                        &= IsPrimaryCanvasActive;
                    m_AttachToStripButton.Enabled
                        &= IsPrimaryCanvasActive;
                    HideCommandButton.Enabled
                        &= IsPrimaryCanvasActive;
                    ShowCommandButton.Enabled
                        &= IsPrimaryCanvasActive;
                    ShowHideToggleToolStripMenuItem.Enabled
                        &= IsPrimaryCanvasActive;
                }
                else
                {
                    // handle the attach/show/hide menu items
                    AttachCommandButton.Enabled =
                        AttachToolStripButton.Enabled =
                        AttachAllCommandButton.Enabled =
                        AttachAllToolStripButton.Enabled =
                        m_AttachToStripButton.Enabled =
                        HideCommandButton.Enabled =
                        ShowCommandButton.Enabled =
                        ShowHideToggleToolStripMenuItem.Enabled =
                        false;
                }

                // Runs after either branch, so the attached-parts selection buttons update whether
                // or not a configuration is active.
                RefreshExtensiveSelectionModeButtons();
            }
        }

        public virtual void RefreshViewButtons()
        {
            if (m_SessionManager != null)
            {
                // common way to figure out if the buttons should be enabled
                bool activeConfigurationExists =
                    !AllControlsDisabled
                    && m_SessionManager.Workspace != null
                    && m_SessionManager.Workspace.KnowledgeObjectContext != null
                    && m_SessionManager.Workspace.KnowledgeObjectContext.ActiveConfiguration != null;

                // the active camera disables the zoom
                ZoomInCommandButton.Enabled
                    = GuidesPaletteToolStripButton.Enabled
                    = GuidesMenuItem.Enabled
                    = ZoomInToolStripButton.Enabled
                    = ZoomOutCommandButton.Enabled
                    = ZoomOutToolStripButton.Enabled
                    = ZoomComboBox.Enabled
                    = ZoomOnRegionModeCommandButton.Enabled
                    = HighSpeedStateButton.Enabled
                    = EnhancedQualityStateButton.Enabled
                    = ZoomComboBox.Enabled
                    = PreciseCameraRotationCommandButton.Enabled
                    = PreciseCameraRotationToolStripButton.Enabled
                    = m_PartGizmoToolStripButton.Enabled
                    = m_CenterPartsToolStripButton.Enabled
                    = activeConfigurationExists;

                // This group needs the primary canvas as well as a configuration. These items are
                // set after the group above, so the value here wins for GuidesMenuItem and
                // GuidesPaletteToolStripButton.
                CrossSectionPaletteCommandButton.Enabled =
                    CrossSectionPaletteToolStripButton.Enabled =
                    GridStateButton.Enabled =
                    CameraPaletteCommandButton.Enabled =
                    CameraPaletteToolStripButton.Enabled =
                    GuidesMenuItem.Enabled =
                    GuidesPaletteToolStripButton.Enabled =
                    ContextViewStateButton.Enabled =
                    ContextViewToolStripButton.Enabled =
                    activeConfigurationExists && IsPrimaryCanvasActive;

                // The rotation tool items are checked only when a configuration exists and the
                // workspace's rotation control is visible.
                PreciseCameraRotationCommandButton.Checked
                    = PreciseCameraRotationToolStripButton.Checked
                    = activeConfigurationExists && m_SessionManager.Workspace.CameraRotationControlVisible;

                // Checked states for context view, grid and part gizmo are read whenever a context
                // exists, even if the buttons themselves were just disabled.
                if (m_SessionManager.Workspace != null &&
                    m_SessionManager.Workspace.KnowledgeObjectContext != null)
                {
                    KnowledgeObjectContext context =
                        m_SessionManager.Workspace.KnowledgeObjectContext;
                    ContextViewStateButton.Checked = ContextViewToolStripButton.Checked
                        = context.IsInContextView;
                    GridStateButton.Checked = m_SessionManager.Workspace.GridVisible;
                    m_PartGizmoToolStripButton.Checked = m_SessionManager.Workspace.PartGizmoEnabled;
                }
            }
        }

        public void RefreshToolButtons()
        {
            if (m_SessionManager != null)
            {
                // common method for enabled/disabling buttons
                bool activeConfigurationExists =
                    !AllControlsDisabled
                    && m_SessionManager.Workspace != null
                    && m_SessionManager.Workspace.KnowledgeObjectContext != null
                    && m_SessionManager.Workspace.KnowledgeObjectContext.ActiveConfiguration != null;

                // handle the world and part buttons
                MoveWorldCommandButton.Enabled =
                    RotateWorldCommandButton.Enabled =
                    MovePartCommandButton.Enabled =
                    RotatePartCommandButton.Enabled =
                    ZoomOnRegionModeCommandButton.Enabled =
                    activeConfigurationExists;

                // set the button states for enabled buttons
                if (m_SessionManager.Workspace != null &&
                    m_SessionManager.Workspace.KnowledgeObjectContext != null)
                {
                    KnowledgeObjectContext context =
                        m_SessionManager.Workspace.KnowledgeObjectContext;
                    // Each mode button mirrors its own context flag, so several can show as
                    // checked if the context reports several modes at once.
                    MoveWorldCommandButton.Checked = context.IsMoveCameraMode;
                    RotateWorldCommandButton.Checked = context.IsRotateCameraMode;
                    MovePartCommandButton.Checked = context.IsManipulationMode;
                    RotatePartCommandButton.Checked = context.IsRotationMode;
                    ZoomOnRegionModeCommandButton.Checked = context.IsScalingMode;

                    // if the camera is missing there will be exceptions when switching
                    // modes.
                    if (context.ActiveViewport != null &&
                        context.ActiveViewport.ActiveCamera != null)
                    {
                        // NOTE: the zoom percent should always be an integer, although I can't
                        // seem to find that fact written down anywhere. There are many
                        // locations in the code that take the intValue of the zoom percent.
                        m_IsUpdatingZoomBox = true;
                        try
                        {
                            // Rounded to a whole percent, for example 149.6 shows as 150%.
                            ZoomComboBox.Text =
                                Math.Round(context.ActiveViewport.ActiveCamera.Zoom, 0).ToString()
                                    + ConstantStrings.PercentSign;
                        }
                        finally
                        {
                            m_IsUpdatingZoomBox = false;
                        }
                    }
                } // else do nothing
            }
        }

        /// <summary>
        /// Updates the cursor from the context's mode. Default is never pushed, so mode-less states
        /// leave the current cursor alone. The chosen cursor is kept in m_StateCursor, so
        /// ChangeMouseCursor can restore it.
        /// </summary>
        public void RefreshStateCursor()
        {
            if (m_SessionManager != null &&
                m_SessionManager.Workspace != null &&
                m_SessionManager.Workspace.KnowledgeObjectContext != null)
            {
                KnowledgeObjectContext context = m_SessionManager.Workspace.KnowledgeObjectContext;
                // GetStateCursor asks FindStateCursor first and then falls back to the built-in
                // mode cursors.
                Cursor stateCursor = GetStateCursor(context);

                // now we just wish that the cursor hooks directly into the hand
                // driver for these properties.
                if (stateCursor != Cursors.Default &&
                    Cursor.Current != stateCursor)
                {
                    m_StateCursor = stateCursor;
                    // The binder carries out the change; the Cursor.Current test only avoids
                    // pushing a cursor that is already showing.
                    m_EventBinder.ChangeMouseCursor(stateCursor);
                }
            }
        }

        public virtual void RefreshPalettes()
        {
            if (m_SessionManager != null)
            {
                // Palettes need a context on the primary canvas but, unlike most view buttons, no
                // active configuration.
                bool shouldEnablePalette =
                    !AllControlsDisabled && m_SessionManager.Workspace != null 
                    && m_SessionManager.Workspace.KnowledgeObjectContext != null
                    && IsPrimaryCanvasActive;
                m_GuidePalette.SetPaletteEnabledState(shouldEnablePalette);
                m_CameraPalette.SetPaletteEnabledState(shouldEnablePalette);
                // Only the tool inside the cross-section palette is switched here, not the palette
                // window.
                m_CrossSectionPalette.CrossSectionTool.Enabled = shouldEnablePalette;
            }
        }

        /// <summary>
        /// Enables or disables the menus, toolbars and docked panels together. The order matters:
        /// m_ControlsDisabled is written last, so that refresh calls during this method still see
        /// the old state. After it is written, every Refresh method treats the controls as
        /// disabled.
        /// </summary>
        public virtual void ToggleAllControls(bool enable)
        {
            Precondition.ObjectNotNull(SessionManager, "SessionManager");
            Precondition.ObjectNotNull(SessionManager.Workspace, "SessionManager.Workspace");

            // iterate over all top level menus
            foreach (ToolStripItem item in MainMenu.Items)
            {
                // Only top-level menu items are passed on; SetToolStripMenuItemEnabledState then
                // recurses into their sub-menus.
                if (item is ToolStripMenuItem)
                {
                    SetToolStripMenuItemEnabledState(item as ToolStripMenuItem, enable);
                }
            }

            // iterate over all loaded tool strips
            foreach (ToolStrip toolStrip in m_AllToolbars)
            {
                // disable all non tab and IEventAware items. We also have
                // checked for event awareness and event arg which are used
                // by produced IEventAwared items.
                if (toolStrip.Tag == null || ((toolStrip is IEventArgument) == false))
                {
                    // A strip is skipped only when it has a Tag and also implements
                    // IEventArgument; every other strip has its items switched. An untagged strip
                    // is switched even when it implements IEventArgument.
                    foreach (ToolStripItem item in toolStrip.Items)
                    {
                        // Items that implement IEventAware keep their own Enabled state and are
                        // not touched.
                        if ((item is IEventAware) == false)
                        {
                            item.Enabled = enable;
                        }
                    }
                }
            }

            // iterate over all docked windows
            foreach (Control control in MainDockContainer.AllControls)
            {
                // Animation panels get their own toggle, so they can keep some inner controls
                // usable. All other panels are switched as a whole.
                if (control is AnimationTreeExplorer)
                {
                    (control as AnimationTreeExplorer).ToggleAllControls(enable);
                }
                else if (control is AnimationTimeline)
                {
                    (control as AnimationTimeline).ToggleAllControls(enable);
                }
                else
                {
                    control.Enabled = enable;
                }
            }

            if (enable == false)
            {
                // While everything is disabled, focus is parked on the render canvas so keystrokes
                // still reach the view.
                SessionManager.Workspace.RenderCanvas.Focus();
            }

            // handle the non dockable windows
            m_CameraPalette.Enabled = m_CrossSectionPalette.Enabled = enable;

            // no need to call refresh here as the ui is redrawn a lot, 
            // we just set the controls to be enabled
            UndoCommandButton.Enabled = UndoToolStripButton.Enabled = enable;
            RedoCommandButton.Enabled = RedoToolStripButton.Enabled = enable;

            // update the disable flag so any future code knows if the controls
            // were disabled or not
            m_ControlsDisabled = !enable;
        }

        /// <summary>
        /// Subscribes to selection style changes for the opened context, so the attached-parts
        /// buttons follow changes made elsewhere. It records the form's mode in a static flag
        /// shared by all forms.
        /// </summary>
        internal virtual void FileOpened()
        {
            Invariant.ObjectNotNull(m_SessionManager, "SessionManager is null");
            Invariant.ObjectNotNull(m_SessionManager.Workspace, "Workspace is null");

            KnowledgeObjectContext knowledgeContext =
                m_SessionManager.Workspace.KnowledgeObjectContext;

            Invariant.ObjectNotNull(knowledgeContext, "context after file opened");
            
            // listen for selection style changes, so we can update the SES button
            // in the application
            knowledgeContext.SelectionController.SelectionStyleChanged
                += OnSelectionControllerSelectionStyleChanged;

            // Written on every open, so whichever form opened a file last decides the shared
            // value.
            m_FileOpenedInModelEdit = this is ModelModeForm;
        }

        protected virtual void RefreshExtensiveSelectionModeButtons()
        {
            if (m_SessionManager != null)
            {
                // common method for enabled/disabling buttons
                bool activeConfigurationExists =
                    !AllControlsDisabled
                    && m_SessionManager.Workspace != null
                    && m_SessionManager.Workspace.KnowledgeObjectContext != null
                    && m_SessionManager.Workspace.KnowledgeObjectContext.ActiveConfiguration != null;

                // enabled/disabled state
                SelectAttachedAndConstrainedPartsButton.Enabled
                    = SelectAttachedAndConstrainedPartsToolStripButton.Enabled
                    = activeConfigurationExists;

                // check state
                if (activeConfigurationExists)
                {
                    IKnowledgeObjectContext context = m_SessionManager.Workspace.KnowledgeObjectContext;
                    // The menu item and the toolbar button are checked only for the
                    // attached-and-constrained style. With no configuration their check is left as
                    // it was.
                    SelectAttachedAndConstrainedPartsButton.Checked
                        = SelectAttachedAndConstrainedPartsToolStripButton.Checked
                        = (context.SelectionController.SelectionStyle == SelectionStyle.SelectAttachedAndConstrainedParts);
                }
            }
        }

        /// <summary>
        /// The base version only lays out the tool strips. OnLoad calls it, and so does the
        /// designer constructor.
        /// </summary>
        protected virtual void InitializeMergedControls()
        {
            LayoutToolStrips();
        }

        /// <summary>
        /// Empty here. Derived forms dock their panels in it, and OnResetPanelDockingsClicked calls
        /// it after every docked control has been removed.
        /// </summary>
        protected virtual void DockExplorers()
        {
        }

        #region Event Handlers

        /// <summary>
        /// An empty path is passed, and FileOpened runs only when OpenFile reports success.
        /// </summary>
        private void OnOpenFileClick(object sender, EventArgs e)
        {
            if (OpenFile(string.Empty))
            {
                FileOpened();
            }
        }

        protected virtual void OnSaveFileClick(object sender, EventArgs e)
        {
            m_EventBinder.SaveFile();
        }

        protected virtual void OnCloseCommandButtonClick(object sender, EventArgs e)
        {
            m_EventBinder.CloseFile();
        }

        protected virtual void OnSaveAsCommandButtonClick(object sender, EventArgs e)
        {
            m_EventBinder.SaveAsFile();
        }

        private void OnExitCommandButtonClick(object sender, EventArgs e)
        {
            // Exit closes through the producer context, not through this control's own form.
            m_ProducerContext.Close();
        }

        private void OnSelectAllPartsClick(object sender, EventArgs e)
        {
            m_EventBinder.SelectAll();
        }

        private void OnInvertSelectionClick(object sender, EventArgs e)
        {
            m_EventBinder.InvertSelect();
        }

        private void OnUndoClick(object sender, EventArgs e)
        {
            // Only the workspace and its context are checked before the undo GUI handles the
            // request.
            if (m_SessionManager.Workspace != null &&
                m_SessionManager.Workspace.KnowledgeObjectContext != null)
            {
                m_UndoRedoGUI.HandleUndo(m_SessionManager.Workspace);
            }
        }

        private void OnRedoClick(object sender, EventArgs e)
        {
            if (m_SessionManager.Workspace != null &&
                m_SessionManager.Workspace.KnowledgeObjectContext != null)
            {
                m_UndoRedoGUI.HandleRedo(m_SessionManager.Workspace);
            }
        }

        private void OnAttachAllClick(object sender, EventArgs e)
        {
            m_EventBinder.AttachAll();
        }

        private void OnAttachClick(object sender, EventArgs e)
        {
            m_EventBinder.AttachSelected();
        }

        /// <summary>
        /// Closing either drop-down refreshes the undo list and the matching menu items.
        /// </summary>
        private void OnRedoToolDreopDownClosed(object sender, EventArgs e)
        {
            RefreshUndoRedoList();
        }

        private void OnUndoToolDropDownClosed(object sender, EventArgs e)
        {
            RefreshUndoRedoList();
        }

        private void OnShowCommandButtonClick(object sender, EventArgs e)
        {
            m_EventBinder.ShowParts();
        }

        private void OnHideCommandButtonClick(object sender, EventArgs e)
        {
            m_EventBinder.HideParts();
        }

        /// <summary>
        /// Does nothing in context view, which matches the disabled state set by
        /// RefreshEditButtons.
        /// </summary>
        private void OnShowHideCommandButtonClick(object sender, EventArgs e)
        {
            KnowledgeObjectContext context = m_SessionManager.Workspace.KnowledgeObjectContext;

            if (context.IsInContextView)
            {
                return;
            }

            // After toggling, a full refresh sets Show, Hide and the other buttons from the new
            // visibility.
            context.ToggleVisible();
            RefreshAll();
        }

        private void OnShowScreenTipsStateButtonClick(object sender, EventArgs e)
        {
            m_EventBinder.ToggleScreenTips();
        }

        private void OnResetWarningDialogsCommandButtonClick(object sender, EventArgs e)
        {
            m_EventBinder.ResetViewPreferences();
        }

        private void OnAttachToMenuItemClick(object sender, EventArgs e)
        {
            // The sender is one of the items built by PopulateAttachToMenu, whose Tag holds its
            // relationship; the Attach To item's own Tag holds the selected part.
            m_EventBinder.AttachToSelected(sender, m_AttachToStripButton);
        }

        private void OnSelectAttachedAndConstrainedPartsItemClicked(object sender, EventArgs e)
        {
            Invariant.ObjectNotNull(m_SessionManager, "m_SessionManager");
            Invariant.ObjectNotNull(m_SessionManager.Workspace, "m_SessionManager.Workspace");

            IKnowledgeObjectContext context = m_SessionManager.Workspace.KnowledgeObjectContext;
            Invariant.ObjectNotNull(context, "context");

            bool isChecked = false;

            // With CheckOnClick the item flips its check before Click is raised, so the new state
            // is read from whichever item was clicked.
            if (sender is ToolStripMenuItem)
            {
                isChecked = (sender as ToolStripMenuItem).Checked;
            }
            else
            {
                Invariant.Check(sender is ToolStripButton, "invalid sender");
                isChecked = (sender as ToolStripButton).Checked;
            }

            // Checked means attached-and-constrained selection, and unchecked means normal
            // selection. The menu item and the toolbar button both route here.
            context.SelectionController.SelectionStyle = isChecked
                ? SelectionStyle.SelectAttachedAndConstrainedParts
                : SelectionStyle.Normal;
        }

        /// <summary>
        /// The flag is set while panels are removed and docked again, so handlers can tell a reset
        /// from a user closing a panel. The finally block clears it even if docking throws.
        /// </summary>
        private void OnResetPanelDockingsClicked(object sender, EventArgs unused)
        {
            Invariant.ObjectNotNull(MainDockContainer, "MainDockContainer");

            m_IsResettingPanel = true;
            try
            {
                // Every docked control is removed before DockExplorers docks the panels again.
                MainDockContainer.RemoveAllControls();
                DockExplorers();
                OnPanelDockingReset();
            }
            finally
            {
                m_IsResettingPanel = false;
            }
        }

        protected virtual void OnContextViewClick(object sender, EventArgs e)
        {
            m_EventBinder.ToggleContextView();
        }

        private void OnZoomInClick(object sender, EventArgs e)
        {
            m_EventBinder.ZoomInCamera();
        }

        private void OnZoomOutClick(object sender, EventArgs e)
        {
            m_EventBinder.ZoomOutCamera();
        }

        protected virtual void OnZoomOnRegionClick(object sender, EventArgs e)
        {
            // The button is checked at once; RefreshToolButtons later copies IsScalingMode from
            // the context over it.
            ZoomOnRegionModeCommandButton.Checked = true;
            m_EventBinder.EnterZoomRegionMode();
        }

        private void OnCrossSectionPaletteClick(object sender, EventArgs e)
        {
            ToggleCrossSectionPalette();
        }

        private void OnCameraPaletteButtonClick(object sender, EventArgs e)
        {
            ToggleCameraPalette();
        }

        private void OnHighSpeedClick(object sender, EventArgs e)
        {
            m_EventBinder.ChangeCameraToHighSpeed();
        }

        private void OnHighQualityClick(object sender, EventArgs e)
        {
            m_EventBinder.ChangeCameraToHighQuality();
        }

        private void OnEnhancedQualityClick(object sender, EventArgs e)
        {
            m_EventBinder.ChangeCameraToEnhancedQuality();
        }

        private void OnGridClick(object sender, EventArgs e)
        {
            m_EventBinder.ToggleGrid();
        }

        /// <summary>
        /// Every entry in m_AllToolbars is cast to DockableToolStrip here. Only DockableToolStrip
        /// instances are ever added to the list.
        /// </summary>
        private void OnLockToolbarsClick(object sender, EventArgs e)
        {
            foreach (DockableToolStrip toolStrip in m_AllToolbars)
            {
                // Every toolbar takes the new check state of the lock item.
                toolStrip.Locked = LockToolbarsCommandButton.Checked;
            }
        }

        protected virtual void OnFilterPopupDropdownOpening(object sender, EventArgs unused)
        {
            // The quality items are checked again from the context's filter each time the submenu
            // opens; with no context they keep their last state.
            if (m_SessionManager.Workspace != null &&
                m_SessionManager.Workspace.KnowledgeObjectContext != null)
            {
                HighSpeedStateButton.Checked =
                    m_SessionManager.Workspace.KnowledgeObjectContext.Filter == CameraFilterType.HighSpeed;
                EnhancedQualityStateButton.Checked =
                    m_SessionManager.Workspace.KnowledgeObjectContext.Filter == CameraFilterType.EnhancedQuality;
            }
        }

        /// <summary>
        /// Applies a zoom picked from the list. It returns at once while the box is being filled
        /// from code, and when there is no active configuration to zoom.
        /// </summary>
        private void OnZoomComboBoxSelectedIndexChanged(object sender, EventArgs unused)
        {
            if (m_IsUpdatingZoomBox)
            {
                return;
            }

            if (m_SessionManager.Workspace == null
                || m_SessionManager.Workspace.KnowledgeObjectContext == null
                || m_SessionManager.Workspace.KnowledgeObjectContext.ActiveConfiguration == null)
            {
                return;
            }

            // A percent sign is appended when missing, so typed "80" and listed "80%" both parse
            // after the sign is stripped.
            if (!ZoomComboBox.Text.EndsWith(ConstantStrings.PercentSign))
            {
                ZoomComboBox.Text += ConstantStrings.PercentSign;
            }

            try
            {
                double zoom = Convert.ToDouble(
                    ZoomComboBox.Text.Replace(ConstantStrings.PercentSign, string.Empty));
                // The binder applies the zoom, and going past a limit surfaces as one of the two
                // zoom exceptions below.
                m_EventBinder.ChangeZoom(zoom);
            }
            catch (ZoomLevelExceededException)
            {
                DisplayError(ErrorMessages.CameraCannotZoomInFurther);
            }
            catch (ZoomLevelLowerLimitExceededException)
            {
                DisplayError(ErrorMessages.CameraCannotZoomOutFurther);
            }
            catch
            {
                // Any other failure, such as text that is not a number, shows the positive-number
                // message and rewrites the box with the camera's current zoom, rounded, so the bad
                // text does not stay.
                DisplayError(ErrorMessages.PositiveNumberNeededForZoom);
                ZoomComboBox.Text =
                    Math.Round(SessionManager.Workspace.KnowledgeObjectContext.ActiveViewport.ActiveCamera.Zoom, 0).ToString()
                        + ConstantStrings.PercentSign;
            }
        }

        /// <summary>
        /// Applies typed zoom text only when Enter is pressed. The character code is mapped to a
        /// Keys name, and carriage return (13) maps to Keys.Return. Characters with no matching
        /// Keys name are ignored.
        /// </summary>
        private void OnZoomComboBoxKeyPress(object sender, KeyPressEventArgs eventArgument)
        {
            // Typed keys are ignored when there is no configuration to zoom.
            if (m_SessionManager.Workspace == null
                || m_SessionManager.Workspace.KnowledgeObjectContext == null
                || m_SessionManager.Workspace.KnowledgeObjectContext.ActiveConfiguration == null)
            {
                return;
            }

            uint keyCode = Convert.ToUInt32(eventArgument.KeyChar);
            string keyName = Enum.GetName(typeof(Keys), keyCode);

            if (keyName != null)
            {
                // Parsing the name back gives the Keys value; only Return goes on to apply the
                // zoom.
                Keys key = (Keys)Enum.Parse(typeof(Keys), keyName);

                if (key == Keys.Return)
                {
                    if (!ZoomComboBox.Text.EndsWith(ConstantStrings.PercentSign))
                    {
                        ZoomComboBox.Text += ConstantStrings.PercentSign;
                    }

                    try
                    {
                        try
                        {
                            double zoom = Convert.ToDouble(
                                ZoomComboBox.Text.Replace(ConstantStrings.PercentSign, string.Empty));
                            // Same parse-and-apply path as the list selection, with the same three
                            // error messages.
                            m_EventBinder.ChangeZoom(zoom);
                        }
                        catch (ZoomLevelExceededException)
                        {
                            DisplayError(ErrorMessages.CameraCannotZoomInFurther);
                        }
                        catch (ZoomLevelLowerLimitExceededException)
                        {
                            DisplayError(ErrorMessages.CameraCannotZoomOutFurther);
                        }
                        catch
                        {
                            DisplayError(ErrorMessages.PositiveNumberNeededForZoom);
                            ZoomComboBox.Text =
                                Math.Round(m_SessionManager.Workspace.KnowledgeObjectContext.ActiveViewport.ActiveCamera.Zoom, 0).ToString()
                                    + ConstantStrings.PercentSign;
                        }
                    }
                    finally
                    {
                        // Focus goes back to the render canvas whether the zoom succeeded or not,
                        // so keyboard shortcuts reach the canvas again.
                        m_SessionManager.Workspace.RenderCanvas.Focus();
                    }
                }
            }
        }

        private void OnPreciseCameraRotationClick(object sender, EventArgs e)
        {
            m_EventBinder.TogglePreciseCameraRotation();
        }

        private void OnPartGizmoClick(object sender, EventArgs e)
        {
            m_EventBinder.TogglePartGizmo();
        }

        private void OnPropertiesExplorerClick(object sender, EventArgs e)
        {
            // Brings the docked properties panel into view.
            MainDockContainer.ShowControl(m_PropertiesExplorer);
        }

        private void OnConstraintsPanelClick(object sender, EventArgs e)
        {
            MainDockContainer.ShowControl(ConstraintsPanel);
        }

        private void OnCenterPartsToolStripButtonClick(object sender, EventArgs e)
        {
            Invariant.ObjectNotNull(m_EventBinder, "m_EventBinder");
            m_EventBinder.CenterSelectedParts();
        }

        private void OnGuidesPaletteClick(object sender, EventArgs e)
        {
            ToggleGuidesPalette();
        }

        private void OnHelpClick(object sender, EventArgs e)
        {
            // An empty topic is passed to the help manager.
            HelpManager.Instance.ProcessHelpRequest(string.Empty);
        }

        private void OnLicenseManagerCommandButtonClick(object sender, EventArgs e)
        {
            m_EventBinder.RequestActivationsManager();
        }

        private void AboutCommandButtonClickOn(object sender, EventArgs e)
        {
            m_EventBinder.ActivateAboutScreen();
        }

        public virtual void OnMoveWorldClick(object sender, EventArgs e)
        {
            // Each mode button checks itself before the binder changes mode; RefreshToolButtons
            // later sets every mode button's Checked from the context, which clears the others.
            MoveWorldCommandButton.Checked = true;
            m_EventBinder.EnterMoveAllMode();
        }

        public virtual void OnRotateWorldClick(object sender, EventArgs e)
        {
            RotateWorldCommandButton.Checked = true;
            m_EventBinder.EnterRotateAllMode();
        }

        public virtual void OnMovePartClick(object sender, EventArgs e)
        {
            MovePartCommandButton.Checked = true;
            m_EventBinder.EnterMovePartMode();
        }

        public virtual void OnRotatePartClick(object sender, EventArgs e)
        {
            RotatePartCommandButton.Checked = true;
            m_EventBinder.EnterRotatePartMode();
        }

        private void RegisterEvents()
        {
            // Most of these handlers act only while the form is visible. ToggleAllControls, zoom
            // changes and suspend or resume handling are applied whether or not it is.
            m_EventRegistrationManager.ConfigurationLoaded += OnConfigurationLoaded;
            m_EventRegistrationManager.ContextStateChanged += OnContextStateChanged;
            m_EventRegistrationManager.ContextClosed += OnContextClosed;
            m_EventRegistrationManager.ContextModified += OnContextModified;
            m_EventRegistrationManager.NodeSelectionUpdated += OnNodeSelectionUpdated;
            m_EventRegistrationManager.ToggleAllControls += OnToggleAllControls;
            m_EventRegistrationManager.ChangeMouseCursor += OnChangeMouseCursor;
            m_EventRegistrationManager.RefreshUserInterface += OnRefreshUserInterface;
            m_EventRegistrationManager.SuspendHandling += OnSuspenHandling;
            m_EventRegistrationManager.ResumeHandling += OnResumeHandling;
            m_EventRegistrationManager.ZoomChanged += OnZoomChanged;
        }

        /// <summary>
        /// Ignored while the form is hidden, so only the showing form reacts.
        /// </summary>
        protected virtual void OnContextStateChanged(object sender, ContextStateChanged.Arguments arguments)
        {
            if (Visible)
            {
                RefreshAll();

                if (m_AllowChangeCursor)
                {
                    RefreshStateCursor();
                }
            }
        }

        /// <summary>
        /// Keeps the zoom box in step with camera zoom events, but only for the active camera of
        /// the render canvas. When the change is relative, NewZoom is a factor of the last known
        /// scale. With a stored scale of "1.5" and a NewZoom of 2, the box shows 300%, and then "3"
        /// is stored.
        /// </summary>
        private void OnZoomChanged(object sender, ZoomChanged.Arguments arguments)
        {
            if (m_SessionManager != null
                && m_SessionManager.Workspace != null
                && m_SessionManager.Workspace.KnowledgeObjectContext != null
                && m_SessionManager.Workspace.KnowledgeObjectContext.ActiveViewport != null
                && m_SessionManager.Workspace.KnowledgeObjectContext.RenderCanvas.ActiveViewport.ActiveCamera == arguments.ValueObject.Camera)
            {
                double zoom = arguments.ValueObject.NewZoom;

                if (arguments.ValueObject.IsRelative)
                {
                    // m_CurrentScale holds a fraction such as "1" for 100%. Multiplying by 100
                    // turns it into the percent that the box shows.
                    zoom *= Convert.ToDouble(m_CurrentScale) * 100d;
                }

                // Math.Round(double) rounds halves to the even number, so 150.5 shows as 150% and
                // 151.5 as 152%.
                string zoomText = Math.Round(zoom).ToString() + ConstantStrings.PercentSign;

                if (zoomText != ZoomComboBox.Text)
                {
                    // The flag stops OnZoomComboBoxSelectedIndexChanged from feeding this
                    // programmatic text change back into ChangeZoom.
                    m_IsUpdatingZoomBox = true;
                    try
                    {
                        ZoomComboBox.Text = zoomText;
                    }
                    finally
                    {
                        m_IsUpdatingZoomBox = false;
                    }
                }

                // An absolute change is stored as a fraction too: a NewZoom of 80 stores "0.8".
                // The stored value comes from the unrounded percent, not from the box text.
                zoom *= 0.01;
                m_CurrentScale = zoom.ToString();
            }
        }

        private void OnRefreshUserInterface(object sender, RefreshUserInterface.Arguments arguments)
        {
            if (Visible)
            {
                RefreshAll();
            }
        }

        private void OnChangeMouseCursor(object sender, ChangeMouseCursor.Arguments arguments)
        {
            if (Visible)
            {
                // Only the visible form changes its cursor.
                ChangeMouseCursor(arguments.ValueObject.MouseCursor);
            }
        }

        /// <summary>
        /// While handling is suspended, context state changes still refresh the buttons but leave
        /// the cursor alone.
        /// </summary>
        private void OnSuspenHandling(object sender, SuspendHandling.Arguments unused)
        {
            m_AllowChangeCursor = false;
        }

        private void OnResumeHandling(object sender, ResumeHandling.Arguments args)
        {
            m_AllowChangeCursor = true;
        }

        private void OnToggleAllControls(object sender, ToggleAllControls.Arguments arguments)
        {
            // Not gated on Visible, so hidden forms also switch their controls and their
            // m_ControlsDisabled flag.
            ToggleAllControls(arguments.ValueObject.AllControlsEnabled);
        }

        protected virtual void OnContextModified(object sender, ContextModified.Arguments arguments)
        {
            if (Visible)
            {
                // Only the file buttons follow a modified change, using the flag carried by the
                // event.
                RefreshFileButtons(arguments.ValueObject.Modified);
            }
        }

        protected virtual void OnContextClosed(object sender, ContextClosed.Arguments arguments)
        {
            if (Visible)
            {
                RefreshAll();
            }
        }

        protected virtual void OnConfigurationLoaded(object sender, ConfigurationLoaded.Arguments arguments)
        {
            if (Visible)
            {
                // The buttons refresh before the binder does its own loaded-configuration work.
                RefreshAll();
                m_EventBinder.OnConfigurationLoaded();
            }
        }

        protected virtual void OnNodeSelectionUpdated(object sender, NodeSelectionUpdated.Arguments arguments)
        {
            if (Visible)
            {
                RefreshAll();
            }
        }

        /// <summary>
        /// The workspace is added to the centre area only while this form is visible. The undo GUI
        /// and the constraints panel follow the new workspace whether or not the form is visible.
        /// </summary>
        private void OnWorkspaceChanged(object sender, SessionManager.WorkspaceChangedEventArguments arguments)
        {
            if (arguments.Workspace != null && Visible)
            {
                MainDockContainer.CenterArea.Controls.Add(arguments.Workspace);
                arguments.Workspace.Dock = DockStyle.Fill;
                // The task parts bins are hidden before the workspace is shown in this form.
                arguments.Workspace.HideTaskPartsBins();
                arguments.Workspace.Show();

                if (m_WorkspaceContextMenu != null)
                {
                    ToolStripManager.Merge(
                        m_WorkspaceContextMenu,
                        m_SessionManager.Workspace.ContextMenuStrip);
                }
            }

            if (m_UndoRedoGUI != null)
            {
                m_UndoRedoGUI.UpdateWorkspace(arguments.Workspace);
            }

            m_ConstraintsPanel.SetWorkspace(arguments.Workspace);
            // Canvas switches change which buttons apply, because many depend on
            // IsPrimaryCanvasActive.
            if (arguments.Workspace != null && arguments.Workspace.KnowledgeObjectContext != null)
            {
                // A handler is added for each context passed here, so render canvas changes call
                // RefreshAll whether or not this form is visible.
                arguments.Workspace.KnowledgeObjectContext.RenderCanvasChanged += OnRenderCanvasChanged;
            }
        }

        private void OnWorkspaceClosed(object sender, EventArgs e)
        {
            // Closing the workspace resets the title and detaches the constraints panel.
            this.Text = Producer.ProductNameVersion;
            m_ConstraintsPanel.SetWorkspace(null);
        }

        private void OnRenderCanvasChanged(object sender, EventArgs e)
        {
            RefreshAll();
        }

        /// <summary>
        /// Drops are accepted only while Open is enabled and the form can take focus. Only the
        /// first dropped file is opened.
        /// </summary>
        private void OnMainFormBaseDragDrop(object sender, DragEventArgs dragDropEventArguments)
        {
            if (OpenCommandButton.Enabled && CanFocus)
            {
                string[] files =
                    dragDropEventArguments.Data.GetData(DataFormats.FileDrop, false) as string[];

                if (files != null && files.Length > 0)
                {
                    string path = files[0];

                    if (OpenFile(path))
                    {
                        FileOpened();
                    }
                }
            }
        }

        /// <summary>
        /// The Copy effect is offered only when the first dragged file has the 3ko extension,
        /// compared case-insensitively. Otherwise the effect stays at its default and the drop is
        /// refused.
        /// </summary>
        private void OnMainFormBaseDragEnter(object sender, DragEventArgs dragEnterEventArgument)
        {
            if (dragEnterEventArgument.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] files =
                    dragEnterEventArgument.Data.GetData(DataFormats.FileDrop, false) as string[];

                if (files != null && files.Length > 0)
                {
                    string path = files[0];
                    int comparison = string.Compare(
                        Path.GetExtension(path),
                        Juliet.GetString(ConstantStrings.FileExtension3koResourceKey),
                        true);

                    if (comparison == 0)
                    {
                        dragEnterEventArgument.Effect = DragDropEffects.Copy;
                    }
                }
            }
        }

        private void OnSelectionControllerSelectionStyleChanged(object sender, EventArgs e)
        {
            // Keeps the attached-parts buttons in step when the selection style changes through
            // the context and not through these buttons.
            RefreshExtensiveSelectionModeButtons();
        }

        #endregion Event Handlers

        /// <summary>
        /// Simply shows or hides the guides palette window.
        /// </summary>
        private void ToggleGuidesPalette()
        {
            Boolean showWindow = !m_GuidePalette.Visible;
            if (showWindow)
            {
                // The mode flag is set before showing, so the palette opens in the right mode.
                m_GuidePalette.IsInModelEdit = this is ModelModeForm;
                // Shown with this control as its owner window.
                m_GuidePalette.Show(this);
            }
            else
            {
                m_GuidePalette.Hide();
                // Focus returns to this control after the palette hides.
                this.Focus();
            }

            // The menu item and the toolbar button show the same state.
            GuidesMenuItem.Checked
                = GuidesPaletteToolStripButton.Checked
                = showWindow;
        }

        /// <summary>
        /// Converts a dock area defined for a guicontrol into a dock style that can be
        /// used by the dockable controls.
        /// </summary>
        /// <param name="dockArea"></param>
        /// <returns></returns>
        private DockStyle DockAreaToDockStyle(DockAreaLocation dockArea)
        {
            // Unknown areas fail the invariant check and fall back to None.
            switch (dockArea)
            {
                case DockAreaLocation.Top: return DockStyle.Top;
                case DockAreaLocation.Left: return DockStyle.Left;
                case DockAreaLocation.Right: return DockStyle.Right;
                case DockAreaLocation.Bottom: return DockStyle.Bottom;
                case DockAreaLocation.Center: return DockStyle.Fill;
                default:
                    Invariant.Check(false, "Invalid docking area.");
                    return DockStyle.None;
            }
        }

        /// <summary>
        /// Fills Attach To with the free attach points for the first selected part that lies in the
        /// primary canvas's workspace. The part is kept in the submenu's Tag for the click handler.
        /// Classified parts look up relationships by classification and others by the part itself.
        /// The submenu stays disabled when nothing is free.
        /// </summary>
        private void PopulateAttachToMenu()
        {
            KnowledgeObjectContext context = SessionManager.Workspace.KnowledgeObjectContext;
            Invariant.ObjectNotNull(context, "context");

            // Selected part nodes are narrowed to those in the primary canvas's target workspace
            // before the first one is taken.
            IHierarchyNodeCollection selectedParts =
                context.HierarchyRoot.Collect(
                    NodeCollector.Selector.SelectedNodes &
                    NodeCollector.Selector.PartNodes).RemoveNodesNotInMainRenderCanvas(
                        context.PrimaryCanvas.TargetWorkspace);

            m_AttachToStripButton.DropDownItems.Clear();
            IHierarchyPartNode firstSelectedPartNode = null;
            // Only the first node yielded by Values is used; the loop stops after it.
            foreach (IHierarchyPartNode node in selectedParts.Values)
            {
                firstSelectedPartNode = node;
                m_AttachToStripButton.Tag = node;
                break;
            }

            // When no part is left after the canvas filter, Attach To is disabled and its items
            // stay cleared.
            if (firstSelectedPartNode == null)
            {
                m_AttachToStripButton.Enabled = false;
                return;
            }

            ICollection<IAttachRelationship> attachables = null;

            if (firstSelectedPartNode.Part.IsClassified)
            {
                attachables = SessionManager.Workspace.KnowledgeObjectContext.AttachRelationships.GetAttachRelationships(
                firstSelectedPartNode.Part.Classification);
            }
            else
            {
                attachables = SessionManager.Workspace.KnowledgeObjectContext.AttachRelationships.GetAttachRelationshipsForChild(
                firstSelectedPartNode.Part);
            }

            // Only relationships with no active attachment remain as menu entries.
            ICollection<IAttachRelationship> unoccupied =
                SessionManager.Workspace.KnowledgeObjectContext.ActiveAttachments.GetUnoccupiedAttachRelationships(attachables);

            foreach (IAttachRelationship attachRelationship in unoccupied)
            {
                string text = attachRelationship.Parent.Name;

                // Relationships with a user-set location show it after the parent name, for
                // example "Frame: Left".
                if (attachRelationship.HasUserSpecifiedLocation)
                {
                    text = String.Format("{0}: {1}", text, attachRelationship.Location);
                }

                // Add(text) returns the new item, which then gets the relationship and the click
                // handler.
                ToolStripItem stripButton = m_AttachToStripButton.DropDownItems.Add(text);

                // The click handler reads the relationship back from this Tag.
                stripButton.Tag = attachRelationship;
                stripButton.Click += OnAttachToMenuItemClick;
            }

            m_AttachToStripButton.Enabled = m_AttachToStripButton.DropDownItems.Count != 0;
        }

        public void DisplayError(String message)
        {
            // Shown modally over this control, with the application's product name as title and an
            // information icon, whatever the message.
            MessageBox.Show(this, message, Application.ProductName,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void LayoutToolStrips()
        {
            // Merging runs before positioning, so merge children have already left their panels
            // when the remaining strips are ordered.
            MergeToolStrips();

            // Each panel is laid out separately, and a null panel is skipped.
            if (TopToolStripPanel != null)
            {
                PositionToolStrips(TopToolStripPanel);
            }

            if (BottomToolStripPanel != null)
            {
                PositionToolStrips(BottomToolStripPanel);
            }

            if (LeftToolStripPanel != null)
            {
                PositionToolStrips(LeftToolStripPanel);
            }

            if (RightToolStripPanel != null)
            {
                PositionToolStrips(RightToolStripPanel);
            }
        }

        /// <summary>
        /// Rebuilds one panel's strips in layout order. Each strip is forced visible while it is
        /// placed and its own visibility is restored at the end. Without that, hidden strips would
        /// be left out of the ordering, because merged strips never get a position of their own.
        /// </summary>
        private void PositionToolStrips(ToolStripPanel panel)
        {
            // this is the number of the row that toolstrips are placed in. 
            // incremented by one when a new row is placed.
            int rowNumber = -1;

            // the merge index of the current row
            int? currentRowIndex = null;

            List<ToolStrip> toolStrips = new List<ToolStrip>();

            // record if a toolstrip is visible, we'll force it visible for positioning
            // to get its real position. We have to do this since the toolstrip ordering
            // is used for positioning, and merged toolstrips never get a position.
            Dictionary<ToolStrip, bool> visibles = new Dictionary<ToolStrip, bool>();
            foreach (ToolStrip strip in panel.Controls)
            {
                toolStrips.Add(strip);
                visibles[strip] = strip.Visible;
                strip.Visible = true;
            }

            // Sorted by layout row, then by cell with larger cells first. List.Sort is not stable,
            // so strips with equal indexes may come out in either order.
            toolStrips.Sort(
            (
                delegate(ToolStrip x, ToolStrip y)
                {
                    return CompareToolStripLayout(x, y);
                }
            ));

            // clear the controls collection so we roll the toolstrips
            // into the arrangement that we want based on position
            // of each toolstrip going into the strip array.
            panel.Controls.Clear();

            // For the designer's top panel this joins MainMenu into row 0, then Help (cell 60),
            // View (30), Edit (20) and File (10) into row 1, in that order.
            foreach (ToolStrip strip in toolStrips)
            {
                // A new panel row is opened each time the layout row index changes. Layout indexes
                // only group strips, so layout rows 0 and 1 become panel rows 0 and 1 here, and
                // layout rows 2 and 5 would also become 0 and 1.
                int stripRowIndex = m_ToolStripLayout.GetRowIndex(strip);


                // currentRowIndex starts null, so the first strip always opens panel row 0.
                if (stripRowIndex != currentRowIndex)
                {
                    currentRowIndex = stripRowIndex;
                    rowNumber++;
                }

                // Join(strip, row) puts the strip into that panel row.
                panel.Join(strip, rowNumber);
            }

            // Restores the visibility recorded before sorting. Strips the user had hidden stay
            // hidden.
            foreach (ToolStrip strip in visibles.Keys)
            {
                strip.Visible = visibles[strip];
            }
        }

        /// <summary>
        /// Compare two toolstrips based on their ordering, known as a
        /// Comparison in .NET. The ordering is based on 
        /// each toolstrip's roworder and cellorder defined in the layout file, 
        /// These orders are lexicographical in that the row order is the most
        /// important consideration.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private int CompareToolStripLayout(ToolStrip x, ToolStrip y)
        {
            if (x == null || y == null)
            {
                Precondition.Check(false, "One or more of the given toolstrips are null.");
            }

            // Rows are compared first. The cast to uint makes negative indexes sort after every
            // non-negative one; for example -1 becomes 4294967295.
            int xRow = m_ToolStripLayout.GetRowIndex(x);
            int yRow = m_ToolStripLayout.GetRowIndex(y);

            if (xRow != yRow)
            {
                return ((uint)xRow).CompareTo((uint)yRow);
            }

            // The arguments are swapped on purpose, so a larger cell index sorts earlier within a
            // row.
            return ((uint)m_ToolStripLayout.GetCellIndex(y)).CompareTo(
                (uint)m_ToolStripLayout.GetCellIndex(x));
        }

        /// <summary>
        /// Merges each child strip into its parent from the layout, then takes the child out of its
        /// panel so that only the merge target shows its items. A strip must never name itself as
        /// its own merge parent.
        /// </summary>
        private void MergeToolStrips()
        {
            // Each merge child named in the layout is merged in the order AllMergeChildren yields
            // them.
            foreach (ToolStrip childToolStrip in m_ToolStripLayout.AllMergeChildren)
            {
                ToolStrip mergeTarget = m_ToolStripLayout.GetMergeParent(childToolStrip);
                Invariant.ObjectNotNull(mergeTarget, "mergeTarget");
                Invariant.Check(mergeTarget != childToolStrip, "Cannot merge a ToolDtrip to itself.");

                // The child's items are merged into the target following each item's MergeAction
                // and MergeIndex.
                ToolStripManager.Merge(childToolStrip, mergeTarget);

                // make sure the merge child is not in the tool strip panel
                if (childToolStrip.Parent != null &&
                    childToolStrip.Parent.Contains(childToolStrip))
                {
                    childToolStrip.Parent.Controls.Remove(childToolStrip);
                }
            }
        }

        /// <summary>
        /// Simply shows or hides the camera palette window.
        /// </summary>
        private void ToggleCameraPalette()
        {
            Boolean showWindow = !m_CameraPalette.Visible;
            if (showWindow)
            {
                // The mode flag is refreshed before each show, as for the guides palette.
                m_CameraPalette.IsInModelEdit = this is ModelModeForm;
                m_CameraPalette.Show(this);
            }
            else
            {
                m_CameraPalette.Hide();
                this.Focus();
            }

            CameraPaletteCommandButton.Checked
                = CameraPaletteToolStripButton.Checked
                = showWindow;
        }

        /// <summary>
        /// Simply shows or hides the cross section palette window.
        /// </summary>
        private void ToggleCrossSectionPalette()
        {
            Boolean showWindow = !m_CrossSectionPalette.Visible;
            if (showWindow)
            {
                // Unlike the other two palettes, no mode flag is set before showing.
                m_CrossSectionPalette.Show(this);
            }
            else
            {
                m_CrossSectionPalette.Hide();
                this.Focus();
            }

            CrossSectionPaletteCommandButton.Checked
                = CrossSectionPaletteToolStripButton.Checked
                = showWindow;
        }

        #region Initialization

        /// <summary>
        /// Palettes must already exist, because the constructor creates them. The constraints panel
        /// is created here, not in the constructor, because it takes this form and the session
        /// manager.
        /// </summary>
        private void InitializeEventAwareComponents()
        {
            Invariant.ObjectNotNull(m_GuidePalette, "m_GuidePalette");
            // Each palette is registered with the same hub key, and its FormClosing is routed to
            // OnPaletteWindowClosing.
            m_GuidePalette.RegisterForEventNotification(m_EventHubKey);
            m_GuidePalette.FormClosing += OnPaletteWindowClosing;

            // The shortcut designer is given the same registration manager that RegisterEvents
            // uses.
            ToolStripShortcutDesigner.RegisterEventNotification(m_EventRegistrationManager);
            
            Invariant.ObjectNotNull(m_CameraPalette, "m_CameraPalette");
            m_CameraPalette.RegisterForEventNotification(m_EventHubKey);
            m_CameraPalette.FormClosing += OnPaletteWindowClosing;

            Invariant.ObjectNotNull(m_CrossSectionPalette, "m_CrossSectionPalette");
            // For the cross-section palette only its tool registers with the hub, not the window.
            m_CrossSectionPalette.CrossSectionTool.RegisterForEventNotification(m_EventHubKey);
            m_CrossSectionPalette.FormClosing += OnPaletteWindowClosing;

            Invariant.ObjectNotNull(m_PropertiesExplorer, "m_PropertiesExplorer");
            // The pane name comes from ChildPaneKeys, so the panel can be found by that name.
            m_PropertiesExplorer.Name = ChildPaneKeys.PropertyExplorer;
            m_PropertiesExplorer.Text = "Properties";
            m_PropertiesExplorer.RegisterForEventNotification(m_EventHubKey);
  
            // Receives the hub key, the session manager and this form.
            m_ConstraintsPanel = new ConstraintsPanel(m_EventHubKey, SessionManager, this);
        
        }
      
        /// <summary>
        /// A palette closed by the user is hidden instead of closed. Cancelling keeps the form
        /// alive for reuse, and its menu and toolbar checks are cleared. Closes for other reasons
        /// go ahead.
        /// </summary>
        private void OnPaletteWindowClosing(object sender, FormClosingEventArgs arguments)
        {
            if (arguments.CloseReason == CloseReason.UserClosing)
            {
                if (sender == m_CrossSectionPalette)
                {
                    CrossSectionPaletteCommandButton.Checked =
                        CrossSectionPaletteToolStripButton.Checked = false;
                    m_CrossSectionPalette.Hide();
                    // Cancelling keeps the palette object alive, so the next toggle shows the same
                    // instance.
                    arguments.Cancel = true;
                    this.Focus();
                }
                else if (sender == m_GuidePalette)
                {
                    GuidesMenuItem.Checked =
                        GuidesPaletteToolStripButton.Checked = false;
                    m_GuidePalette.Hide();
                    arguments.Cancel = true;
                    this.Focus();
                }
                else if (sender == m_CameraPalette)
                {
                    CameraPaletteCommandButton.Checked =
                        CameraPaletteToolStripButton.Checked = false;
                    m_CameraPalette.Hide();
                    arguments.Cancel = true;
                    this.Focus();
                }
            }
        }

        /// <summary>
        /// Recurses only through menu items. Separators and other item types are left as they are.
        /// </summary>
        private void SetToolStripMenuItemEnabledState(ToolStripMenuItem item, Boolean enabled)
        {
            Precondition.ArgumentNotNull(item, "item");

            // The parent is set before its children here, the reverse of
            // ToggleAllChilrenItemsState.
            item.Enabled = enabled;

            if (item.HasDropDownItems)
            {
                foreach (ToolStripItem subItem in item.DropDownItems)
                {
                    if (subItem is ToolStripMenuItem)
                    {
                        SetToolStripMenuItemEnabledState(subItem as ToolStripMenuItem, enabled);
                    }
                }
            }
        }

        /// <summary>
        /// Changes or clears the cursor
        /// </summary>
        /// <param name="cursor"></param>
        protected void ChangeMouseCursor(Cursor cursor)
        {
            // With a workspace and a render canvas, wait and cross cursors go on this control. Any
            // other cursor resets this control to the default and goes to the workspace; a request
            // for the default puts m_StateCursor there.
            if (m_SessionManager.Workspace != null &&
                m_SessionManager.Workspace.RenderCanvas != null)
            {
                // if the cursor is a mouse down or other cursor, set the
                // cursor to reflect it.
                if (cursor.Equals(Cursors.WaitCursor) || cursor.Equals(Cursors.Cross))
                {
                    this.Cursor = cursor;
                }
                else
                {
                    // we infer from the cursor that we should set the control back to default.
                    this.Cursor = Cursors.Default;
                    m_SessionManager.Workspace.Cursor = cursor.Equals(Cursors.Default) ?
                        m_StateCursor : cursor;
                }
            }
            else
            {
                // Without a workspace or canvas, the cursor goes straight onto this control.
                this.Cursor = cursor;
            }
        }

        /// <summary>
        /// Only DockableToolStrip controls in the top, left and right panels are recorded. The
        /// bottom panel and the main menu strip are left out.
        /// </summary>
        private void RecordAvailableToolStrips()
        {
            // Clearing first means the list is rebuilt from what the panels hold at this moment.
            m_AllToolbars.Clear();
            FindAndAddToolStripsInPanel(TopToolStripPanel);
            FindAndAddToolStripsInPanel(LeftToolStripPanel);
            FindAndAddToolStripsInPanel(RightToolStripPanel);
            // The toolbar list menu is rebuilt to match the new list.
            CreateAvailableToolStripContextMenu();
        }

        private void FindAndAddToolStripsInPanel(ToolStripPanel panel)
        {
            Precondition.ArgumentNotNull(panel, "panel");
            Invariant.ObjectNotNull(m_AllToolbars, "m_AllToolbars");

            foreach (Control control in panel.Controls)
            {
                // Plain ToolStrip and MenuStrip controls are skipped, so the main menu does not
                // enter the list.
                if (control is DockableToolStrip)
                {
                    m_AllToolbars.Add(control as ToolStrip);
                }
            }
        }

        /// <summary>
        /// Rebuilds the toolbar list with one checkable item per toolbar, followed by the separator
        /// and the lock item. Clearing the menu also removes those two items, so they are added
        /// back each time.
        /// </summary>
        private void CreateAvailableToolStripContextMenu()
        {
            Invariant.ObjectNotNull(
                ToolStripListContextMenu, "ToolStripListContextMenu");

            // Layout is suspended while every item is removed and added again.
            ToolStripListContextMenu.SuspendLayout();
            ToolStripListContextMenu.Items.Clear();
            foreach (DockableToolStrip toolStrip in m_AllToolbars)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(
                    toolStrip.Text,
                    null,
                    OnToolStripListContextMenuItemClicked);

                // CheckOnClick flips the check before OnToolStripListContextMenuItemClicked reads
                // it to set Visible.
                item.CheckOnClick = true;
                item.Tag = toolStrip;
                ToolStripListContextMenu.Items.Add(item);
            }

            ToolStripListContextMenu.Items.Add(ToolStripListSeparator);
            ToolStripListContextMenu.Items.Add(LockToolbarsCommandButton);
            ToolStripListContextMenu.ResumeLayout();
        }

        /// <summary>
        /// The checks are synced with the toolbars' actual visibility each time the menu opens,
        /// because strips can also be hidden by other means.
        /// </summary>
        private void OnToolStripListContextMenuOpening(object sender, CancelEventArgs unused)
        {
            foreach (ToolStripItem item in ToolStripListContextMenu.Items)
            {
                if (item is ToolStripMenuItem &&
                    item.Tag != null &&
                    item.Tag is DockableToolStrip)
                {
                    (item as ToolStripMenuItem).Checked =
                        (item.Tag as DockableToolStrip).Visible;
                }
            }
        }

        private void OnToolStripListContextMenuItemClicked(object sender, EventArgs unused)
        {
            Invariant.Check(sender is ToolStripMenuItem, "sender is not a toolstrip menu item");

            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;

            Invariant.Check(menuItem.Tag is DockableToolStrip, "toolstrip list context menu"
                            + " item's tag is not a toolstrip");

            DockableToolStrip toolStrip = menuItem.Tag as DockableToolStrip;

            // A checked item shows the toolbar and an unchecked one hides it.
            toolStrip.Visible = menuItem.Checked;
        }

        /// <summary>
        /// Depth-first: a visible form is recorded before its owned forms, so ShowForm shows owners
        /// before the forms they own.
        /// </summary>
        private void HideForm(Form parentForm)
        {
            Precondition.ArgumentNotNull(parentForm, "parentForm");

            // Hidden forms are not recorded, but the forms they own are still visited.
            if (parentForm.Visible)
            {
                m_ChildForms.Add(parentForm);
                parentForm.Hide();
            }

            foreach (Form childForm in parentForm.OwnedForms)
            {
                HideForm(childForm);
            }
        }

        private void ShowForm()
        {
            Invariant.ObjectNotNull(m_ChildForms, "m_ChildForms");

            foreach (Form form in m_ChildForms)
            {
                // Forms that were already hidden before HideMode are not in the list and stay
                // hidden.
                form.Show();
            }
        }

        private void ToggleToolStripItemsState(
            MenuStrip menuStripTODisable,
            bool enable)
        {
            // block off the menu
            foreach (ToolStripItem item in menuStripTODisable.Items)
            {
                // Covers every top-level item and all of its descendants.
                ToggleAllChilrenItemsState(item, enable);
            }
        }

        /// <summary>
        /// Children are set before their parent. Enabled is written only when it differs, to avoid
        /// needless redraws.
        /// </summary>
        private void ToggleAllChilrenItemsState(ToolStripItem item, bool enable)
        {
            // Items that are not menu items have no drop-down and are set directly.
            ToolStripMenuItem menuItem = item as ToolStripMenuItem;

            if (menuItem != null && menuItem.DropDownItems.Count > 0)
            {
                foreach (ToolStripItem subItem in menuItem.DropDownItems)
                {
                    ToggleAllChilrenItemsState(subItem, enable);
                }
            }

            if (item.Enabled != enable)
            {
                item.Enabled = enable;
            }
        }

        /// <summary>
        /// Detects if the context was modified
        /// </summary>
        /// <returns></returns>
        private bool IsContextModified()
        {
            // No session, workspace or context all count as unmodified.
            if (m_SessionManager == null)
            {
                return (false);
            }

            Workspace workspace = m_SessionManager.Workspace;

            if (workspace == null)
            {
                return (false);
            }

            KnowledgeObjectContext knowledgeObjectContext = workspace.KnowledgeObjectContext;

            if (knowledgeObjectContext == null)
            {
                return (false);
            }

            // The context's own flag decides once session, workspace and context all exist.
            return (knowledgeObjectContext.ContextModified);
        }

        /// <summary>
        /// Layout is suspended while strips are merged, positioned and recorded. Toolbars are
        /// recorded only after merging, so merge children that left their panel are not listed.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // base.OnLoad runs first, which raises the Load event.
            base.OnLoad(e);

            // layout the tool strips
            SuspendLayout();
            // Strips are merged and positioned before they are recorded.
            InitializeMergedControls();
            RecordAvailableToolStrips();
            ResumeLayout();

            // after the toolstrips/menus are laid out, do a final refresh
            // to refresh enabled/disabled statuses.
            RefreshAll();
        }

        /// <summary>
        /// The keyboard manager sees each key first. A key it consumes never reaches menu
        /// shortcuts.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // True means the keyboard manager consumed the key, so menu shortcuts and the base
            // handling are skipped.
            if (m_KeyboardManager.FilterMessage(ref msg))
            {
                return (true);
            }

            return (base.ProcessCmdKey(ref msg, keyData));
        }

        protected override bool ProcessKeyMessage(ref Message m)
        {
            // The same filter applies to raw key messages.
            if (m_KeyboardManager.FilterMessage(ref m))
            {
                return (true);
            }

            return (base.ProcessKeyMessage(ref m));
        }

        protected virtual void OnPanelDockingReset()
        {
            // Raised only when subscribers exist, with empty arguments.
            if (PanelDockingReset != null)
            {
                PanelDockingReset(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Should be overridden by derived classes, to return a cursor to use for certain.
        /// basse context states. If no cursor is defined and it is not baked in here
        /// the default is chosen.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        protected virtual Cursor FindStateCursor(IKnowledgeObjectContext context)
        {
            // when these states are entered, the workspace toogles the cursor to the
            // temporary cursor, which it stores in the controlstate, so the
            // form does not need to store its own temporary one
            return null;
        }

        /// <summary>
        /// Gets the cursor of the current context, concrete implementation.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private Cursor GetStateCursor(IKnowledgeObjectContext context)
        {
            // A non-null cursor from an override wins over every built-in mode cursor.
            Cursor cursor = FindStateCursor(context);

            if (cursor != null)
            {
                return cursor;
            }

            // now look for in bakedin base cursors before defaulting
            if (context.IsMoveCameraMode)
            {
                // The modes are checked in the order move camera, rotate camera, manipulation,
                // scaling, rotation, so if several are set the first one wins.
                return ProducerCursors.MoveHand;
            }
            else if (context.IsRotateCameraMode)
            {
                return ProducerCursors.RotateHand;
            }
            else if (context.IsManipulationMode)
            {
                return ProducerCursors.MoveArrow;
            }
            else if (context.IsScalingMode)
            {
                return ProducerCursors.ZoomArea;
            }
            else if (context.IsRotationMode)
            {
                return ProducerCursors.RotateArrow;
            }
            else
            {
                return Cursors.Default;
            }
        }

        /// <summary>
        /// Event handlers are cleared on dispose, so the hub stops calling into a disposed form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            if (disposing && m_EventRegistrationManager != null)
            {
                // Cleared only when disposing; a call with disposing false leaves the manager
                // alone.
                m_EventRegistrationManager.ClearAllEvents();
                m_EventRegistrationManager = null;
            }

            base.Dispose(disposing);
        }
        #endregion Initialization

        #region Component Designer generated code

        /// <summary>
        /// Designer-generated setup of the menus, toolbars, panels, status strip and dock
        /// container, with every click handler wired here. Layout indexes place MainMenu at row 0,
        /// cell 0 and the File, Edit, View and Help strips in row 1 at cells 10, 20, 30 and 60; the
        /// hand tools strip sits in the left panel. ToolStripListContextMenu serves all four panels
        /// and the Toolbars submenu, the bottom panel is set not to accept docking, and the zoom
        /// box lists 25% to 250%. The undo and redo split buttons use ButtonClick.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.ToolStripListContextMenu = new ContextMenuStrip(this.components);
            this.ToolStripListSeparator = new ToolStripSeparator();
            this.LockToolbarsCommandButton = new ToolStripMenuItem();
            this.AvailableToolbarsPopup = new ToolStripMenuItem();
            this.MainMenu = new MenuStrip();
            this.FileCommandBar = new ToolStripMenuItem();
            this.OpenCommandButton = new ToolStripMenuItem();
            this.CloseCommandButton = new ToolStripMenuItem();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.SaveCommandButton = new ToolStripMenuItem();
            this.SaveAsCommandButton = new ToolStripMenuItem();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.ExitCommandButton = new ToolStripMenuItem();
            this.EditCommandBar = new ToolStripMenuItem();
            this.UndoCommandButton = new ToolStripMenuItem();
            this.RedoCommandButton = new ToolStripMenuItem();
            this.toolStripSeparator21 = new ToolStripSeparator();
            this.SelectAllCommandButton = new ToolStripMenuItem();
            this.InvertSelectionCommandButton = new ToolStripMenuItem();
            this.SelectAttachedAndConstrainedPartsButton = new ToolStripMenuItem();
            this.toolStripSeparator6 = new ToolStripSeparator();
            this.AttachAllCommandButton = new ToolStripMenuItem();
            this.AttachCommandButton = new ToolStripMenuItem();
            this.m_AttachToStripButton = new ToolStripMenuItem();
            this.ShowHideToggleToolStripMenuItem = new ToolStripMenuItem();
            this.ShowCommandButton = new ToolStripMenuItem();
            this.HideCommandButton = new ToolStripMenuItem();
            this.toolStripSeparator7 = new ToolStripSeparator();
            this.ResetWarningDialogsCommandButton = new ToolStripMenuItem();
            this.toolStripSeparator27 = new ToolStripSeparator();
            this.ViewCommandBar = new ToolStripMenuItem();
            this.FilterPopup = new ToolStripMenuItem();
            this.HighSpeedStateButton = new ToolStripMenuItem();
            this.EnhancedQualityStateButton = new ToolStripMenuItem();
            this.toolStripSeparator8 = new ToolStripSeparator();
            this.ContextViewStateButton = new ToolStripMenuItem();
            this.toolStripSeparator9 = new ToolStripSeparator();
            this.ZoomInCommandButton = new ToolStripMenuItem();
            this.ZoomOutCommandButton = new ToolStripMenuItem();
            this.toolStripSeparator10 = new ToolStripSeparator();
            this.ShowScreenTipsStateButton = new ToolStripMenuItem();
            this.GridStateButton = new ToolStripMenuItem();
            this.PreciseCameraRotationCommandButton = new ToolStripMenuItem();
            this.toolStripSeparator22 = new ToolStripSeparator();
            this.CameraPaletteCommandButton = new ToolStripMenuItem();
            this.CrossSectionPaletteCommandButton = new ToolStripMenuItem();
            this.GuidesMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator20 = new ToolStripSeparator();
            this.PanelsCommandBar = new ToolStripMenuItem();
            this.ConstraintsPanelCommandButton = new ToolStripMenuItem();
            this.PropertiesExplorerCommandButton = new ToolStripMenuItem();
            this.toolStripSeparator28 = new ToolStripSeparator();
            this.ResetPanelDockingsToolStripMenuItem = new ToolStripMenuItem();
            this.HelpCommandBar = new ToolStripMenuItem();
            this.HelpCommandButton = new ToolStripMenuItem();
            this.toolStripSeparator16 = new ToolStripSeparator();
            this.LicenseManagerCommandButton = new ToolStripMenuItem();
            this.toolStripSeparator17 = new ToolStripSeparator();
            this.AboutCommandButton = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.MainStatusStrip = new StatusStrip();
            this.ApplicationStatusLabel = new StatusLabel();
            this.m_FileSaveDialog = new SaveFileDialog();
            this.m_FileOpenDialog = new OpenFileDialog();
            this.TopToolStripPanel = new ToolStripPanel();
            this.ViewToolStrip = new DockableToolStrip();
            this.ContextViewToolStripButton = new ToolStripButton();
            this.toolStripSeparator11 = new ToolStripSeparator();
            this.ZoomInToolStripButton = new ToolStripButton();
            this.ZoomOutToolStripButton = new ToolStripButton();
            this.ZoomOnRegionModeCommandButton = new ToolStripButton();
            this.ZoomComboBox = new FixedSizeToolStripComboBox();
            this.toolStripSeparator5 = new ToolStripSeparator();
            this.m_CenterPartsToolStripButton = new ToolStripButton();
            this.PreciseCameraRotationToolStripButton = new ToolStripButton();
            this.CameraPaletteToolStripButton = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.m_PartGizmoToolStripButton = new ToolStripButton();
            this.CrossSectionPaletteToolStripButton = new ToolStripButton();
            this.GuidesPaletteToolStripButton = new ToolStripButton();
            this.HelpToolStrip = new DockableToolStrip();
            this.HelpToolStripButton = new ToolStripButton();
            this.FileToolStrip = new DockableToolStrip();
            this.OpenToolStripButton = new ToolStripButton();
            this.SaveToolStripButton = new ToolStripButton();
            this.EditToolStrip = new DockableToolStrip();
            this.AttachAllToolStripButton = new ToolStripButton();
            this.AttachToolStripButton = new ToolStripButton();
            this.toolStripSeparator12 = new ToolStripSeparator();
            this.UndoToolStripButton = new ToolStripSplitButton();
            this.RedoToolStripButton = new ToolStripSplitButton();
            this.toolStripSeparator13 = new ToolStripSeparator();
            this.SelectAllToolStripButton = new ToolStripButton();
            this.InvertSelectionToolStripButton = new ToolStripButton();
            this.SelectAttachedAndConstrainedPartsToolStripButton = new ToolStripButton();
            this.BottomToolStripPanel = new ToolStripPanel();
            this.LeftToolStripPanel = new ToolStripPanel();
            this.HandToolsToolStrip = new DockableToolStrip();
            this.MoveWorldCommandButton = new ToolStripButton();
            this.RotateWorldCommandButton = new ToolStripButton();
            this.toolStripSeparator18 = new ToolStripSeparator();
            this.MovePartCommandButton = new ToolStripButton();
            this.RotatePartCommandButton = new ToolStripButton();
            this.RightToolStripPanel = new ToolStripPanel();
            this.MainDockContainer = new SplittableDockContainer();
            this.ToolStripDockingDesigner = new ToolStripDockingDesigner(this.components);
            this.m_ExtensibleMainMenuBarImp = new ExtensibleMenuBarImp(this.components);
            this.ToolStripShortcutDesigner = new ToolStripButtonShortcut(this.components);
            this.m_ToolStripLayout = new ToolStripLayout(this.components);
            this.ToolStripListContextMenu.SuspendLayout();
            this.MainMenu.SuspendLayout();
            this.MainStatusStrip.SuspendLayout();
            this.TopToolStripPanel.SuspendLayout();
            this.ViewToolStrip.SuspendLayout();
            this.HelpToolStrip.SuspendLayout();
            this.FileToolStrip.SuspendLayout();
            this.EditToolStrip.SuspendLayout();
            this.LeftToolStripPanel.SuspendLayout();
            this.HandToolsToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // ToolStripListContextMenu
            // 
            this.ToolStripListContextMenu.Items.AddRange(new ToolStripItem[] {
            this.ToolStripListSeparator,
            this.LockToolbarsCommandButton});
            this.ToolStripListContextMenu.Name = "ToolStripListContextMenu";
            this.ToolStripListContextMenu.OwnerItem = this.AvailableToolbarsPopup;
            this.ToolStripListContextMenu.Size = new Size(170, 32);
            this.ToolStripListContextMenu.Opening += new CancelEventHandler(this.OnToolStripListContextMenuOpening);
            // 
            // ToolStripListSeparator
            // 
            this.ToolStripListSeparator.Name = "ToolStripListSeparator";
            this.ToolStripListSeparator.Size = new Size(165, 6);
            // 
            // LockToolbarsCommandButton
            // 
            this.LockToolbarsCommandButton.CheckOnClick = true;
            this.LockToolbarsCommandButton.Name = "LockToolbarsCommandButton";
            this.LockToolbarsCommandButton.Size = new Size(168, 22);
            this.LockToolbarsCommandButton.Text = "&Lock the Toolbars";
            this.LockToolbarsCommandButton.Click += new EventHandler(this.OnLockToolbarsClick);
            // 
            // AvailableToolbarsPopup
            // 
            this.AvailableToolbarsPopup.DropDown = this.ToolStripListContextMenu;
            this.AvailableToolbarsPopup.Name = "AvailableToolbarsPopup";
            this.AvailableToolbarsPopup.Size = new Size(188, 22);
            this.AvailableToolbarsPopup.Text = "&Toolbars";
            // 
            // MainMenu
            // 
            this.m_ToolStripLayout.SetCellIndex(this.MainMenu, 0);
            this.MainMenu.Dock = DockStyle.None;
            this.MainMenu.GripStyle = ToolStripGripStyle.Visible;
            this.MainMenu.Items.AddRange(new ToolStripItem[] {
            this.FileCommandBar,
            this.EditCommandBar,
            this.ViewCommandBar,
            this.HelpCommandBar});
            this.MainMenu.Location = new Point(0, 0);
            this.MainMenu.Name = "MainMenu";
            this.m_ToolStripLayout.SetRowIndex(this.MainMenu, 0);
            this.MainMenu.Size = new Size(843, 24);
            this.MainMenu.TabIndex = 0;
            // 
            // FileCommandBar
            // 
            this.FileCommandBar.DropDownItems.AddRange(new ToolStripItem[] {
            this.OpenCommandButton,
            this.CloseCommandButton,
            this.toolStripSeparator3,
            this.SaveCommandButton,
            this.SaveAsCommandButton,
            this.toolStripSeparator4,
            this.ExitCommandButton});
            this.FileCommandBar.Name = "FileCommandBar";
            this.FileCommandBar.ShortcutKeys = Keys.Alt | Keys.F;
            this.FileCommandBar.Size = new Size(35, 20);
            this.FileCommandBar.Text = "&File";
            // 
            // OpenCommandButton
            // 
            this.OpenCommandButton.Image = Properties.Resources.Folder_Open;
            this.OpenCommandButton.Name = "OpenCommandButton";
            this.OpenCommandButton.ShortcutKeys = Keys.Control | Keys.O;
            this.OpenCommandButton.Size = new Size(153, 22);
            this.OpenCommandButton.Text = "&Open";
            this.OpenCommandButton.Click += new EventHandler(this.OnOpenFileClick);
            // 
            // CloseCommandButton
            // 
            this.CloseCommandButton.Enabled = false;
            this.CloseCommandButton.Name = "CloseCommandButton";
            this.CloseCommandButton.ShortcutKeys = Keys.Control | Keys.W;
            this.CloseCommandButton.Size = new Size(153, 22);
            this.CloseCommandButton.Text = "&Close";
            this.CloseCommandButton.Click += new EventHandler(this.OnCloseCommandButtonClick);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(150, 6);
            // 
            // SaveCommandButton
            // 
            this.SaveCommandButton.Enabled = false;
            this.SaveCommandButton.Image = Properties.Resources.Save;
            this.SaveCommandButton.Name = "SaveCommandButton";
            this.SaveCommandButton.ShortcutKeys = Keys.Control | Keys.S;
            this.SaveCommandButton.Size = new Size(153, 22);
            this.SaveCommandButton.Text = "&Save";
            this.SaveCommandButton.Click += new EventHandler(this.OnSaveFileClick);
            // 
            // SaveAsCommandButton
            // 
            this.SaveAsCommandButton.Enabled = false;
            this.SaveAsCommandButton.Name = "SaveAsCommandButton";
            this.SaveAsCommandButton.Size = new Size(153, 22);
            this.SaveAsCommandButton.Text = "Save &As...";
            this.SaveAsCommandButton.Click += new EventHandler(this.OnSaveAsCommandButtonClick);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new Size(150, 6);
            // 
            // ExitCommandButton
            // 
            this.ExitCommandButton.Name = "ExitCommandButton";
            this.ExitCommandButton.Size = new Size(153, 22);
            this.ExitCommandButton.Text = "E&xit";
            this.ExitCommandButton.Click += new EventHandler(this.OnExitCommandButtonClick);
            // 
            // EditCommandBar
            // 
            this.EditCommandBar.DropDownItems.AddRange(new ToolStripItem[] {
            this.UndoCommandButton,
            this.RedoCommandButton,
            this.toolStripSeparator21,
            this.SelectAllCommandButton,
            this.InvertSelectionCommandButton,
            this.SelectAttachedAndConstrainedPartsButton,
            this.toolStripSeparator6,
            this.AttachAllCommandButton,
            this.AttachCommandButton,
            this.m_AttachToStripButton,
            this.ShowHideToggleToolStripMenuItem,
            this.ShowCommandButton,
            this.HideCommandButton,
            this.toolStripSeparator7,
            this.ResetWarningDialogsCommandButton,
            this.toolStripSeparator27});
            this.EditCommandBar.Name = "EditCommandBar";
            this.EditCommandBar.ShortcutKeys = Keys.Alt | Keys.E;
            this.EditCommandBar.Size = new Size(37, 20);
            this.EditCommandBar.Text = "&Edit";
            // 
            // UndoCommandButton
            // 
            this.UndoCommandButton.Enabled = false;
            this.UndoCommandButton.Image = Properties.Resources.Undo;
            this.UndoCommandButton.Name = "UndoCommandButton";
            this.UndoCommandButton.ShortcutKeys = Keys.Control | Keys.Z;
            this.UndoCommandButton.Size = new Size(230, 22);
            this.UndoCommandButton.Text = "&Undo";
            this.UndoCommandButton.Click += new EventHandler(this.OnUndoClick);
            // 
            // RedoCommandButton
            // 
            this.RedoCommandButton.Enabled = false;
            this.RedoCommandButton.Image = Properties.Resources.Redo;
            this.RedoCommandButton.Name = "RedoCommandButton";
            this.RedoCommandButton.ShortcutKeys = Keys.Control | Keys.Y;
            this.RedoCommandButton.Size = new Size(230, 22);
            this.RedoCommandButton.Text = "&Redo";
            this.RedoCommandButton.Click += new EventHandler(this.OnRedoClick);
            // 
            // toolStripSeparator21
            // 
            this.toolStripSeparator21.Name = "toolStripSeparator21";
            this.toolStripSeparator21.Size = new Size(227, 6);
            // 
            // SelectAllCommandButton
            // 
            this.SelectAllCommandButton.Enabled = false;
            this.SelectAllCommandButton.Image = Properties.Resources.select_all;
            this.SelectAllCommandButton.Name = "SelectAllCommandButton";
            this.SelectAllCommandButton.ShortcutKeys = Keys.Control | Keys.A;
            this.SelectAllCommandButton.Size = new Size(230, 22);
            this.SelectAllCommandButton.Text = "&Select All";
            this.SelectAllCommandButton.Click += new EventHandler(this.OnSelectAllPartsClick);
            // 
            // InvertSelectionCommandButton
            // 
            this.InvertSelectionCommandButton.Enabled = false;
            this.InvertSelectionCommandButton.Image = Properties.Resources.invert_selection;
            this.InvertSelectionCommandButton.Name = "InvertSelectionCommandButton";
            this.InvertSelectionCommandButton.ShortcutKeys = Keys.Control | Keys.Shift | Keys.A;
            this.InvertSelectionCommandButton.Size = new Size(230, 22);
            this.InvertSelectionCommandButton.Text = "&Invert Selection";
            this.InvertSelectionCommandButton.Click += new EventHandler(this.OnInvertSelectionClick);
            // 
            // SelectAttachedAndConstrainedPartsButton
            // 
            this.SelectAttachedAndConstrainedPartsButton.CheckOnClick = true;
            this.SelectAttachedAndConstrainedPartsButton.Enabled = false;
            this.SelectAttachedAndConstrainedPartsButton.Image = Properties.Resources.attached_parts;
            this.SelectAttachedAndConstrainedPartsButton.Name = "SelectAttachedAndConstrainedPartsButton";
            this.SelectAttachedAndConstrainedPartsButton.Size = new Size(230, 22);
            this.SelectAttachedAndConstrainedPartsButton.Text = "Attached &Parts Selection";
            this.SelectAttachedAndConstrainedPartsButton.Click += new EventHandler(this.OnSelectAttachedAndConstrainedPartsItemClicked);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new Size(227, 6);
            // 
            // AttachAllCommandButton
            // 
            this.AttachAllCommandButton.Enabled = false;
            this.AttachAllCommandButton.Image = Properties.Resources.attach_all;
            this.AttachAllCommandButton.Name = "AttachAllCommandButton";
            this.AttachAllCommandButton.ShortcutKeys = Keys.Control | Keys.L;
            this.AttachAllCommandButton.Size = new Size(230, 22);
            this.AttachAllCommandButton.Text = "&Attach All";
            this.AttachAllCommandButton.Click += new EventHandler(this.OnAttachAllClick);
            // 
            // AttachCommandButton
            // 
            this.AttachCommandButton.Enabled = false;
            this.AttachCommandButton.Image = Properties.Resources.attach;
            this.AttachCommandButton.Name = "AttachCommandButton";
            this.AttachCommandButton.ShortcutKeys = Keys.Control | Keys.T;
            this.AttachCommandButton.Size = new Size(230, 22);
            this.AttachCommandButton.Text = "A&ttach";
            this.AttachCommandButton.Click += new EventHandler(this.OnAttachClick);
            // 
            // m_AttachToStripButton
            // 
            this.m_AttachToStripButton.Enabled = false;
            this.m_AttachToStripButton.Name = "m_AttachToStripButton";
            this.m_AttachToStripButton.Size = new Size(230, 22);
            this.m_AttachToStripButton.Text = "Atta&ch To";
            // 
            // ShowHideToggleToolStripMenuItem
            // 
            this.ShowHideToggleToolStripMenuItem.Enabled = false;
            this.ShowHideToggleToolStripMenuItem.Name = "ShowHideToggleToolStripMenuItem";
            this.ShowHideToggleToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.H;
            this.ShowHideToggleToolStripMenuItem.Size = new Size(230, 22);
            this.ShowHideToggleToolStripMenuItem.Text = "Show/&Hide";
            this.ShowHideToggleToolStripMenuItem.Click += new EventHandler(this.OnShowHideCommandButtonClick);
            // 
            // ShowCommandButton
            // 
            this.ShowCommandButton.Enabled = false;
            this.ShowCommandButton.Name = "ShowCommandButton";
            this.ShowCommandButton.Size = new Size(230, 22);
            this.ShowCommandButton.Text = "Sh&ow";
            this.ShowCommandButton.Click += new EventHandler(this.OnShowCommandButtonClick);
            // 
            // HideCommandButton
            // 
            this.HideCommandButton.Enabled = false;
            this.HideCommandButton.Name = "HideCommandButton";
            this.HideCommandButton.Size = new Size(230, 22);
            this.HideCommandButton.Text = "Hi&de";
            this.HideCommandButton.Click += new EventHandler(this.OnHideCommandButtonClick);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new Size(227, 6);
            // 
            // ResetWarningDialogsCommandButton
            // 
            this.ResetWarningDialogsCommandButton.Name = "ResetWarningDialogsCommandButton";
            this.ResetWarningDialogsCommandButton.Size = new Size(230, 22);
            this.ResetWarningDialogsCommandButton.Text = "Reset &Warning Dialogs";
            this.ResetWarningDialogsCommandButton.Click += new EventHandler(this.OnResetWarningDialogsCommandButtonClick);
            // 
            // toolStripSeparator27
            // 
            this.toolStripSeparator27.Name = "toolStripSeparator27";
            this.toolStripSeparator27.Size = new Size(227, 6);
            // 
            // ViewCommandBar
            // 
            this.ViewCommandBar.DropDownItems.AddRange(new ToolStripItem[] {
            this.FilterPopup,
            this.toolStripSeparator8,
            this.ContextViewStateButton,
            this.toolStripSeparator9,
            this.ZoomInCommandButton,
            this.ZoomOutCommandButton,
            this.toolStripSeparator10,
            this.ShowScreenTipsStateButton,
            this.GridStateButton,
            this.PreciseCameraRotationCommandButton,
            this.toolStripSeparator22,
            this.CameraPaletteCommandButton,
            this.CrossSectionPaletteCommandButton,
            this.GuidesMenuItem,
            this.toolStripSeparator20,
            this.AvailableToolbarsPopup,
            this.PanelsCommandBar});
            this.ViewCommandBar.Name = "ViewCommandBar";
            this.ViewCommandBar.ShortcutKeys = Keys.Alt | Keys.V;
            this.ViewCommandBar.Size = new Size(41, 20);
            this.ViewCommandBar.Text = "&View";
            // 
            // FilterPopup
            // 
            this.FilterPopup.DropDownItems.AddRange(new ToolStripItem[] {
            this.HighSpeedStateButton,
            this.EnhancedQualityStateButton});
            this.FilterPopup.Name = "FilterPopup";
            this.FilterPopup.Size = new Size(188, 22);
            this.FilterPopup.Text = "Visual &Quality";
            this.FilterPopup.DropDownOpening += new EventHandler(this.OnFilterPopupDropdownOpening);
            // 
            // HighSpeedStateButton
            // 
            this.HighSpeedStateButton.CheckOnClick = true;
            this.HighSpeedStateButton.Name = "HighSpeedStateButton";
            this.HighSpeedStateButton.Size = new Size(121, 22);
            this.HighSpeedStateButton.Text = "&Medium";
            this.HighSpeedStateButton.Click += new EventHandler(this.OnHighSpeedClick);
            // 
            // EnhancedQualityStateButton
            // 
            this.EnhancedQualityStateButton.CheckOnClick = true;
            this.EnhancedQualityStateButton.Name = "EnhancedQualityStateButton";
            this.EnhancedQualityStateButton.Size = new Size(121, 22);
            this.EnhancedQualityStateButton.Text = "&High";
            this.EnhancedQualityStateButton.Click += new EventHandler(this.OnEnhancedQualityClick);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new Size(185, 6);
            // 
            // ContextViewStateButton
            // 
            this.ContextViewStateButton.CheckOnClick = true;
            this.ContextViewStateButton.Enabled = false;
            this.ContextViewStateButton.Image = Properties.Resources.context_view;
            this.ContextViewStateButton.Name = "ContextViewStateButton";
            this.ContextViewStateButton.ShortcutKeys = Keys.Control | Keys.E;
            this.ContextViewStateButton.Size = new Size(188, 22);
            this.ContextViewStateButton.Text = "&Context View";
            this.ContextViewStateButton.Click += new EventHandler(this.OnContextViewClick);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new Size(185, 6);
            // 
            // ZoomInCommandButton
            // 
            this.ZoomInCommandButton.Enabled = false;
            this.ZoomInCommandButton.Image = Properties.Resources.Zoom_In;
            this.ZoomInCommandButton.Name = "ZoomInCommandButton";
            this.ZoomInCommandButton.Size = new Size(188, 22);
            this.ZoomInCommandButton.Text = "Zoom &In";
            this.ZoomInCommandButton.Click += new EventHandler(this.OnZoomInClick);
            // 
            // ZoomOutCommandButton
            // 
            this.ZoomOutCommandButton.Enabled = false;
            this.ZoomOutCommandButton.Image = Properties.Resources.Zoom_Out;
            this.ZoomOutCommandButton.Name = "ZoomOutCommandButton";
            this.ZoomOutCommandButton.Size = new Size(188, 22);
            this.ZoomOutCommandButton.Text = "Zoom &Out";
            this.ZoomOutCommandButton.Click += new EventHandler(this.OnZoomOutClick);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new Size(185, 6);
            // 
            // ShowScreenTipsStateButton
            // 
            this.ShowScreenTipsStateButton.Checked = true;
            this.ShowScreenTipsStateButton.CheckOnClick = true;
            this.ShowScreenTipsStateButton.CheckState = CheckState.Checked;
            this.ShowScreenTipsStateButton.Name = "ShowScreenTipsStateButton";
            this.ShowScreenTipsStateButton.Size = new Size(188, 22);
            this.ShowScreenTipsStateButton.Text = "Scr&eenTips";
            this.ShowScreenTipsStateButton.Click += new EventHandler(this.OnShowScreenTipsStateButtonClick);
            // 
            // GridStateButton
            // 
            this.GridStateButton.CheckOnClick = true;
            this.GridStateButton.Name = "GridStateButton";
            this.GridStateButton.Size = new Size(188, 22);
            this.GridStateButton.Text = "&Grid";
            this.GridStateButton.Click += new EventHandler(this.OnGridClick);
            // 
            // PreciseCameraRotationCommandButton
            // 
            this.PreciseCameraRotationCommandButton.Image = Properties.Resources.rotation_tool;
            this.PreciseCameraRotationCommandButton.Name = "PreciseCameraRotationCommandButton";
            this.PreciseCameraRotationCommandButton.ShortcutKeys = Keys.Control | Keys.R;
            this.PreciseCameraRotationCommandButton.Size = new Size(188, 22);
            this.PreciseCameraRotationCommandButton.Text = "&Rotation Tool";
            this.PreciseCameraRotationCommandButton.Click += new EventHandler(this.OnPreciseCameraRotationClick);
            // 
            // toolStripSeparator22
            // 
            this.toolStripSeparator22.Name = "toolStripSeparator22";
            this.toolStripSeparator22.Size = new Size(185, 6);
            // 
            // CameraPaletteCommandButton
            // 
            this.CameraPaletteCommandButton.CheckOnClick = true;
            this.CameraPaletteCommandButton.Image = Properties.Resources.views;
            this.CameraPaletteCommandButton.Name = "CameraPaletteCommandButton";
            this.CameraPaletteCommandButton.Size = new Size(188, 22);
            this.CameraPaletteCommandButton.Text = "&Views";
            this.CameraPaletteCommandButton.Click += new EventHandler(this.OnCameraPaletteButtonClick);
            // 
            // CrossSectionPaletteCommandButton
            // 
            this.CrossSectionPaletteCommandButton.CheckOnClick = true;
            this.CrossSectionPaletteCommandButton.Image = Properties.Resources.cross_section;
            this.CrossSectionPaletteCommandButton.Name = "CrossSectionPaletteCommandButton";
            this.CrossSectionPaletteCommandButton.Size = new Size(188, 22);
            this.CrossSectionPaletteCommandButton.Text = "Cross-&section";
            this.CrossSectionPaletteCommandButton.Click += new EventHandler(this.OnCrossSectionPaletteClick);
            // 
            // GuidesMenuItem
            // 
            this.GuidesMenuItem.CheckOnClick = true;
            this.GuidesMenuItem.Enabled = false;
            this.GuidesMenuItem.Image = Properties.Resources.guides;
            this.GuidesMenuItem.MergeAction = MergeAction.Insert;
            this.GuidesMenuItem.MergeIndex = 17;
            this.GuidesMenuItem.Name = "GuidesMenuItem";
            this.GuidesMenuItem.Size = new Size(188, 22);
            this.GuidesMenuItem.Text = "G&uides";
            this.GuidesMenuItem.Click += new EventHandler(this.OnGuidesPaletteClick);
            // 
            // toolStripSeparator20
            // 
            this.toolStripSeparator20.Name = "toolStripSeparator20";
            this.toolStripSeparator20.Size = new Size(185, 6);
            // 
            // PanelsCommandBar
            // 
            this.PanelsCommandBar.DropDownItems.AddRange(new ToolStripItem[] {
            this.ConstraintsPanelCommandButton,
            this.PropertiesExplorerCommandButton,
            this.toolStripSeparator28,
            this.ResetPanelDockingsToolStripMenuItem});
            this.PanelsCommandBar.Name = "PanelsCommandBar";
            this.PanelsCommandBar.Size = new Size(188, 22);
            this.PanelsCommandBar.Text = "Pa&nels";
            // 
            // ConstraintsPanelCommandButton
            // 
            this.ConstraintsPanelCommandButton.MergeIndex = 1;
            this.ConstraintsPanelCommandButton.Name = "ConstraintsPanelCommandButton";
            this.ConstraintsPanelCommandButton.Size = new Size(187, 22);
            this.ConstraintsPanelCommandButton.Text = "&Constraints";
            this.ConstraintsPanelCommandButton.Click += new EventHandler(this.OnConstraintsPanelClick);
            // 
            // PropertiesExplorerCommandButton
            // 
            this.PropertiesExplorerCommandButton.Name = "PropertiesExplorerCommandButton";
            this.PropertiesExplorerCommandButton.Size = new Size(187, 22);
            this.PropertiesExplorerCommandButton.Text = "P&roperties";
            this.PropertiesExplorerCommandButton.Click += new EventHandler(this.OnPropertiesExplorerClick);
            // 
            // toolStripSeparator28
            // 
            this.toolStripSeparator28.Name = "toolStripSeparator28";
            this.toolStripSeparator28.Size = new Size(184, 6);
            // 
            // ResetPanelDockingsToolStripMenuItem
            // 
            this.ResetPanelDockingsToolStripMenuItem.Name = "ResetPanelDockingsToolStripMenuItem";
            this.ResetPanelDockingsToolStripMenuItem.Size = new Size(187, 22);
            this.ResetPanelDockingsToolStripMenuItem.Text = "R&eset Panel Positions";
            this.ResetPanelDockingsToolStripMenuItem.Click += new EventHandler(this.OnResetPanelDockingsClicked);
            // 
            // HelpCommandBar
            // 
            this.HelpCommandBar.DropDownItems.AddRange(new ToolStripItem[] {
            this.HelpCommandButton,
            this.toolStripSeparator16,
            this.LicenseManagerCommandButton,
            this.toolStripSeparator17,
            this.AboutCommandButton});
            this.HelpCommandBar.Name = "HelpCommandBar";
            this.HelpCommandBar.ShortcutKeys = Keys.Alt | Keys.H;
            this.HelpCommandBar.Size = new Size(40, 20);
            this.HelpCommandBar.Text = "&Help";
            // 
            // HelpCommandButton
            // 
            this.HelpCommandButton.Image = Properties.Resources.RALLALIA_Help;
            this.HelpCommandButton.Name = "HelpCommandButton";
            this.HelpCommandButton.ShortcutKeys = Keys.F1;
            this.HelpCommandButton.Size = new Size(232, 22);
            this.HelpCommandButton.Text = "&RALLALIA Producer Pro Help";
            this.HelpCommandButton.Click += new EventHandler(this.OnHelpClick);
            // 
            // toolStripSeparator16
            // 
            this.toolStripSeparator16.Name = "toolStripSeparator16";
            this.toolStripSeparator16.Size = new Size(229, 6);
            // 
            // LicenseManagerCommandButton
            // 
            this.LicenseManagerCommandButton.Name = "LicenseManagerCommandButton";
            this.LicenseManagerCommandButton.Size = new Size(232, 22);
            this.LicenseManagerCommandButton.Text = "License &Manager...";
            this.LicenseManagerCommandButton.Click += new EventHandler(this.OnLicenseManagerCommandButtonClick);
            // 
            // toolStripSeparator17
            // 
            this.toolStripSeparator17.Name = "toolStripSeparator17";
            this.toolStripSeparator17.Size = new Size(229, 6);
            // 
            // AboutCommandButton
            // 
            this.AboutCommandButton.Image = Properties.Resources.About;
            this.AboutCommandButton.Name = "AboutCommandButton";
            this.AboutCommandButton.Size = new Size(232, 22);
            this.AboutCommandButton.Text = "&About RALLALIA Producer Pro";
            this.AboutCommandButton.Click += new EventHandler(this.AboutCommandButtonClickOn);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(233, 6);
            // 
            // MainStatusStrip
            // 
            this.MainStatusStrip.Items.AddRange(new ToolStripItem[] {
            this.ApplicationStatusLabel});
            this.MainStatusStrip.Location = new Point(0, 564);
            this.MainStatusStrip.Name = "MainStatusStrip";
            this.MainStatusStrip.Size = new Size(843, 22);
            this.MainStatusStrip.TabIndex = 4;
            this.MainStatusStrip.Text = "statusStrip1";
            // 
            // ApplicationStatusLabel
            // 
            this.ApplicationStatusLabel.BackColor = Color.Transparent;
            this.ApplicationStatusLabel.Name = "ApplicationStatusLabel";
            this.ApplicationStatusLabel.ParentStatusStrip = this.MainStatusStrip;
            this.ApplicationStatusLabel.Size = new Size(38, 20);
            this.ApplicationStatusLabel.Text = "Ready";
            this.ApplicationStatusLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // m_FileOpenDialog
            // 
            this.m_FileOpenDialog.DefaultExt = "3ko";
            this.m_FileOpenDialog.Filter = "RALLALIA 3D Knowledge Object (*.3ko)|*.3ko";
            this.m_FileOpenDialog.Title = "Open RALLALIA File";
            // 
            // TopToolStripPanel
            // 
            this.TopToolStripPanel.ContextMenuStrip = this.ToolStripListContextMenu;
            this.TopToolStripPanel.Controls.Add(this.MainMenu);
            this.TopToolStripPanel.Controls.Add(this.ViewToolStrip);
            this.TopToolStripPanel.Controls.Add(this.HelpToolStrip);
            this.TopToolStripPanel.Controls.Add(this.FileToolStrip);
            this.TopToolStripPanel.Controls.Add(this.EditToolStrip);
            this.TopToolStripPanel.Dock = DockStyle.Top;
            this.TopToolStripPanel.Location = new Point(0, 0);
            this.TopToolStripPanel.Name = "TopToolStripPanel";
            this.TopToolStripPanel.Orientation = Orientation.Horizontal;
            this.TopToolStripPanel.RowMargin = new Padding(3, 0, 0, 0);
            this.TopToolStripPanel.Size = new Size(843, 49);
            this.ToolStripDockingDesigner.SetSupportToolbarDocking(this.TopToolStripPanel, true);
            // 
            // ViewToolStrip
            // 
            this.m_ToolStripLayout.SetCellIndex(this.ViewToolStrip, 30);
            this.ViewToolStrip.Dock = DockStyle.None;
            this.ViewToolStrip.Dockable = true;
            this.ViewToolStrip.Items.AddRange(new ToolStripItem[] {
            this.ContextViewToolStripButton,
            this.toolStripSeparator11,
            this.ZoomInToolStripButton,
            this.ZoomOutToolStripButton,
            this.ZoomOnRegionModeCommandButton,
            this.ZoomComboBox,
            this.toolStripSeparator5,
            this.m_CenterPartsToolStripButton,
            this.PreciseCameraRotationToolStripButton,
            this.CameraPaletteToolStripButton,
            this.toolStripSeparator2,
            this.m_PartGizmoToolStripButton,
            this.CrossSectionPaletteToolStripButton,
            this.GuidesPaletteToolStripButton});
            this.ViewToolStrip.Location = new Point(39, 24);
            this.ViewToolStrip.Name = "ViewToolStrip";
            this.m_ToolStripLayout.SetRowIndex(this.ViewToolStrip, 1);
            this.ViewToolStrip.Size = new Size(340, 25);
            this.ViewToolStrip.TabIndex = 2;
            this.ViewToolStrip.Text = "View";
            // 
            // ContextViewToolStripButton
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.ContextViewToolStripButton, Keys.Control | Keys.E);
            this.ContextViewToolStripButton.CheckOnClick = true;
            this.ContextViewToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.ContextViewToolStripButton.Image = Properties.Resources.context_view;
            this.ContextViewToolStripButton.ImageTransparentColor = Color.Magenta;
            this.ContextViewToolStripButton.Name = "ContextViewToolStripButton";
            this.ContextViewToolStripButton.Size = new Size(23, 22);
            this.ContextViewToolStripButton.Text = "Context View (Ctrl+E)";
            this.ContextViewToolStripButton.Click += new EventHandler(this.OnContextViewClick);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new Size(6, 25);
            // 
            // ZoomInToolStripButton
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.ZoomInToolStripButton, Keys.None);
            this.ZoomInToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.ZoomInToolStripButton.Image = Properties.Resources.Zoom_In;
            this.ZoomInToolStripButton.ImageTransparentColor = Color.Magenta;
            this.ZoomInToolStripButton.Name = "ZoomInToolStripButton";
            this.ZoomInToolStripButton.Size = new Size(23, 22);
            this.ZoomInToolStripButton.Text = "Zoom In";
            this.ZoomInToolStripButton.ToolTipText = "Zoom In";
            this.ZoomInToolStripButton.Click += new EventHandler(this.OnZoomInClick);
            // 
            // ZoomOutToolStripButton
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.ZoomOutToolStripButton, Keys.None);
            this.ZoomOutToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.ZoomOutToolStripButton.Image = Properties.Resources.Zoom_Out;
            this.ZoomOutToolStripButton.ImageTransparentColor = Color.Magenta;
            this.ZoomOutToolStripButton.Name = "ZoomOutToolStripButton";
            this.ZoomOutToolStripButton.Size = new Size(23, 22);
            this.ZoomOutToolStripButton.Text = "Zoom Out";
            this.ZoomOutToolStripButton.ToolTipText = "Zoom Out";
            this.ZoomOutToolStripButton.Click += new EventHandler(this.OnZoomOutClick);
            // 
            // ZoomOnRegionModeCommandButton
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.ZoomOnRegionModeCommandButton, Keys.None);
            this.ZoomOnRegionModeCommandButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.ZoomOnRegionModeCommandButton.Image = Properties.Resources.Zoom_On_Region;
            this.ZoomOnRegionModeCommandButton.ImageTransparentColor = Color.Magenta;
            this.ZoomOnRegionModeCommandButton.Name = "ZoomOnRegionModeCommandButton";
            this.ZoomOnRegionModeCommandButton.Size = new Size(23, 22);
            this.ZoomOnRegionModeCommandButton.Text = "Zoom on Region";
            this.ZoomOnRegionModeCommandButton.Click += new EventHandler(this.OnZoomOnRegionClick);
            // 
            // ZoomComboBox
            // 
            this.ZoomComboBox.AutoSize = false;
            this.ZoomComboBox.ControlAlign = ContentAlignment.MiddleLeft;
            this.ZoomComboBox.Items.AddRange(new object[] {
            "25%",
            "50%",
            "75%",
            "100%",
            "125%",
            "150%",
            "175%",
            "200%",
            "225%",
            "250%"});
            this.ZoomComboBox.Name = "ZoomComboBox";
            this.ZoomComboBox.Size = new Size(78, 21);
            this.ZoomComboBox.ToolTipText = "Zoom";
            this.ZoomComboBox.SelectedIndexChanged += new EventHandler(this.OnZoomComboBoxSelectedIndexChanged);
            this.ZoomComboBox.KeyPress += new KeyPressEventHandler(this.OnZoomComboBoxKeyPress);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new Size(6, 25);
            // 
            // m_CenterPartsToolStripButton
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.m_CenterPartsToolStripButton, Keys.Control | Keys.D);
            this.m_CenterPartsToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_CenterPartsToolStripButton.Image = Properties.Resources.Center;
            this.m_CenterPartsToolStripButton.ImageTransparentColor = Color.Magenta;
            this.m_CenterPartsToolStripButton.Name = "m_CenterPartsToolStripButton";
            this.m_CenterPartsToolStripButton.Size = new Size(23, 22);
            this.m_CenterPartsToolStripButton.Text = "Center Parts (Ctrl+D)";
            this.m_CenterPartsToolStripButton.ToolTipText = "Center Parts (Ctrl+D)";
            this.m_CenterPartsToolStripButton.Click += new EventHandler(this.OnCenterPartsToolStripButtonClick);
            // 
            // PreciseCameraRotationToolStripButton
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.PreciseCameraRotationToolStripButton, Keys.Control | Keys.R);
            this.PreciseCameraRotationToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.PreciseCameraRotationToolStripButton.Image = Properties.Resources.rotation_tool;
            this.PreciseCameraRotationToolStripButton.ImageTransparentColor = Color.Magenta;
            this.PreciseCameraRotationToolStripButton.Name = "PreciseCameraRotationToolStripButton";
            this.PreciseCameraRotationToolStripButton.Size = new Size(23, 22);
            this.PreciseCameraRotationToolStripButton.Text = "Rotation Tool (Ctrl+R)";
            this.PreciseCameraRotationToolStripButton.ToolTipText = "Rotation Tool (Ctrl+R)";
            this.PreciseCameraRotationToolStripButton.Click += new EventHandler(this.OnPreciseCameraRotationClick);
            // 
            // CameraPaletteToolStripButton
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.CameraPaletteToolStripButton, Keys.None);
            this.CameraPaletteToolStripButton.CheckOnClick = true;
            this.CameraPaletteToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.CameraPaletteToolStripButton.Image = Properties.Resources.views;
            this.CameraPaletteToolStripButton.ImageTransparentColor = Color.Magenta;
            this.CameraPaletteToolStripButton.Name = "CameraPaletteToolStripButton";
            this.CameraPaletteToolStripButton.Size = new Size(23, 22);
            this.CameraPaletteToolStripButton.Text = "Views";
            this.CameraPaletteToolStripButton.Click += new EventHandler(this.OnCameraPaletteButtonClick);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(6, 25);
            // 
            // m_PartGizmoToolStripButton
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.m_PartGizmoToolStripButton, Keys.Control | Keys.G);
            this.m_PartGizmoToolStripButton.CheckOnClick = true;
            this.m_PartGizmoToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_PartGizmoToolStripButton.Image = Properties.Resources.Part_Gizmo;
            this.m_PartGizmoToolStripButton.ImageTransparentColor = Color.Magenta;
            this.m_PartGizmoToolStripButton.Name = "m_PartGizmoToolStripButton";
            this.m_PartGizmoToolStripButton.Size = new Size(23, 22);
            this.m_PartGizmoToolStripButton.Text = "Part Slider (Ctrl+G)";
            this.m_PartGizmoToolStripButton.ToolTipText = "Part Slider (Ctrl+G)";
            this.m_PartGizmoToolStripButton.Click += new EventHandler(this.OnPartGizmoClick);
            // 
            // CrossSectionPaletteToolStripButton
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.CrossSectionPaletteToolStripButton, Keys.None);
            this.CrossSectionPaletteToolStripButton.CheckOnClick = true;
            this.CrossSectionPaletteToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.CrossSectionPaletteToolStripButton.Image = Properties.Resources.cross_section;
            this.CrossSectionPaletteToolStripButton.ImageTransparentColor = Color.Magenta;
            this.CrossSectionPaletteToolStripButton.Name = "CrossSectionPaletteToolStripButton";
            this.CrossSectionPaletteToolStripButton.Size = new Size(23, 22);
            this.CrossSectionPaletteToolStripButton.Text = "Cross-section";
            this.CrossSectionPaletteToolStripButton.Click += new EventHandler(this.OnCrossSectionPaletteClick);
            // 
            // GuidesPaletteToolStripButton
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.GuidesPaletteToolStripButton, Keys.None);
            this.GuidesPaletteToolStripButton.CheckOnClick = true;
            this.GuidesPaletteToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.GuidesPaletteToolStripButton.Image = Properties.Resources.guides;
            this.GuidesPaletteToolStripButton.ImageTransparentColor = Color.Magenta;
            this.GuidesPaletteToolStripButton.Name = "GuidesPaletteToolStripButton";
            this.GuidesPaletteToolStripButton.Size = new Size(23, 22);
            this.GuidesPaletteToolStripButton.Text = "Guides";
            this.GuidesPaletteToolStripButton.Click += new EventHandler(this.OnGuidesPaletteClick);
            // 
            // HelpToolStrip
            // 
            this.m_ToolStripLayout.SetCellIndex(this.HelpToolStrip, 60);
            this.HelpToolStrip.Dock = DockStyle.None;
            this.HelpToolStrip.Dockable = true;
            this.HelpToolStrip.Items.AddRange(new ToolStripItem[] {
            this.HelpToolStripButton});
            this.HelpToolStrip.Location = new Point(442, 24);
            this.HelpToolStrip.Name = "HelpToolStrip";
            this.m_ToolStripLayout.SetRowIndex(this.HelpToolStrip, 1);
            this.HelpToolStrip.Size = new Size(35, 25);
            this.HelpToolStrip.TabIndex = 5;
            this.HelpToolStrip.Text = "Help";
            // 
            // HelpToolStripButton
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.HelpToolStripButton, Keys.F1);
            this.HelpToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.HelpToolStripButton.Image = Properties.Resources.RALLALIA_Help;
            this.HelpToolStripButton.ImageTransparentColor = Color.Magenta;
            this.HelpToolStripButton.Name = "HelpToolStripButton";
            this.HelpToolStripButton.Size = new Size(23, 22);
            this.HelpToolStripButton.Text = "Help (F1)";
            this.HelpToolStripButton.Click += new EventHandler(this.OnHelpClick);
            // 
            // FileToolStrip
            // 
            this.m_ToolStripLayout.SetCellIndex(this.FileToolStrip, 10);
            this.FileToolStrip.Dock = DockStyle.None;
            this.FileToolStrip.Dockable = true;
            this.FileToolStrip.Items.AddRange(new ToolStripItem[] {
            this.OpenToolStripButton,
            this.SaveToolStripButton});
            this.FileToolStrip.Location = new Point(488, 24);
            this.FileToolStrip.Name = "FileToolStrip";
            this.m_ToolStripLayout.SetRowIndex(this.FileToolStrip, 1);
            this.FileToolStrip.Size = new Size(58, 25);
            this.FileToolStrip.TabIndex = 0;
            this.FileToolStrip.Text = "File";
            // 
            // OpenToolStripButton
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.OpenToolStripButton, Keys.Control | Keys.O);
            this.OpenToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.OpenToolStripButton.Image = Properties.Resources.Folder_Open;
            this.OpenToolStripButton.ImageTransparentColor = Color.Magenta;
            this.OpenToolStripButton.Name = "OpenToolStripButton";
            this.OpenToolStripButton.Size = new Size(23, 22);
            this.OpenToolStripButton.Text = "Open (Ctrl+O)";
            this.OpenToolStripButton.ToolTipText = "Open (Ctrl+O)";
            this.OpenToolStripButton.Click += new EventHandler(this.OnOpenFileClick);
            // 
            // SaveToolStripButton
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.SaveToolStripButton, Keys.Control | Keys.S);
            this.SaveToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.SaveToolStripButton.Image = Properties.Resources.Save;
            this.SaveToolStripButton.ImageTransparentColor = Color.Magenta;
            this.SaveToolStripButton.Name = "SaveToolStripButton";
            this.SaveToolStripButton.Size = new Size(23, 22);
            this.SaveToolStripButton.Text = "Save (Ctrl+S)";
            this.SaveToolStripButton.Click += new EventHandler(this.OnSaveFileClick);
            // 
            // EditToolStrip
            // 
            this.m_ToolStripLayout.SetCellIndex(this.EditToolStrip, 20);
            this.EditToolStrip.Dock = DockStyle.None;
            this.EditToolStrip.Dockable = true;
            this.EditToolStrip.Items.AddRange(new ToolStripItem[] {
            this.SelectAllToolStripButton,
            this.InvertSelectionToolStripButton,
            this.SelectAttachedAndConstrainedPartsToolStripButton,
            this.toolStripSeparator12,
            this.UndoToolStripButton,
            this.RedoToolStripButton,
            this.toolStripSeparator13,
            this.AttachAllToolStripButton,
            this.AttachToolStripButton});
            this.EditToolStrip.Location = new Point(557, 24);
            this.EditToolStrip.Name = "EditToolStrip";
            this.m_ToolStripLayout.SetRowIndex(this.EditToolStrip, 1);
            this.EditToolStrip.Size = new Size(203, 25);
            this.EditToolStrip.TabIndex = 1;
            this.EditToolStrip.Text = "Edit";
            // 
            // AttachAllToolStripButton
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.AttachAllToolStripButton, Keys.Control | Keys.L);
            this.AttachAllToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.AttachAllToolStripButton.Image = Properties.Resources.attach_all;
            this.AttachAllToolStripButton.ImageTransparentColor = Color.Magenta;
            this.AttachAllToolStripButton.Name = "AttachAllToolStripButton";
            this.AttachAllToolStripButton.Size = new Size(23, 22);
            this.AttachAllToolStripButton.Text = "Attach All (Ctrl+L)";
            this.AttachAllToolStripButton.Click += new EventHandler(this.OnAttachAllClick);
            // 
            // AttachToolStripButton
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.AttachToolStripButton, Keys.Control | Keys.T);
            this.AttachToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.AttachToolStripButton.Image = Properties.Resources.attach;
            this.AttachToolStripButton.ImageTransparentColor = Color.Magenta;
            this.AttachToolStripButton.Name = "AttachToolStripButton";
            this.AttachToolStripButton.Size = new Size(23, 22);
            this.AttachToolStripButton.Text = "Attach (Ctrl+T)";
            this.AttachToolStripButton.Click += new EventHandler(this.OnAttachClick);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            this.toolStripSeparator12.Size = new Size(6, 25);
            // 
            // UndoToolStripButton
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.UndoToolStripButton, Keys.None);
            this.UndoToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.UndoToolStripButton.Enabled = false;
            this.UndoToolStripButton.Image = Properties.Resources.Undo;
            this.UndoToolStripButton.ImageTransparentColor = Color.Magenta;
            this.UndoToolStripButton.Name = "UndoToolStripButton";
            this.UndoToolStripButton.Size = new Size(32, 22);
            this.UndoToolStripButton.Text = "Undo (Ctrl+Z)";
            this.UndoToolStripButton.ButtonClick += new EventHandler(this.OnUndoClick);
            this.UndoToolStripButton.DropDownClosed += new EventHandler(this.OnUndoToolDropDownClosed);
            // 
            // RedoToolStripButton
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.RedoToolStripButton, Keys.None);
            this.RedoToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.RedoToolStripButton.Enabled = false;
            this.RedoToolStripButton.Image = Properties.Resources.Redo;
            this.RedoToolStripButton.ImageTransparentColor = Color.Magenta;
            this.RedoToolStripButton.Name = "RedoToolStripButton";
            this.RedoToolStripButton.Size = new Size(32, 22);
            this.RedoToolStripButton.Text = "Redo (Ctrl+Y)";
            this.RedoToolStripButton.ButtonClick += new EventHandler(this.OnRedoClick);
            this.RedoToolStripButton.DropDownClosed += new EventHandler(this.OnRedoToolDreopDownClosed);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            this.toolStripSeparator13.Size = new Size(6, 25);
            // 
            // SelectAllToolStripButton
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.SelectAllToolStripButton, Keys.Control | Keys.A);
            this.SelectAllToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.SelectAllToolStripButton.Image = Properties.Resources.select_all;
            this.SelectAllToolStripButton.ImageTransparentColor = Color.Magenta;
            this.SelectAllToolStripButton.Name = "SelectAllToolStripButton";
            this.SelectAllToolStripButton.Size = new Size(23, 22);
            this.SelectAllToolStripButton.Text = "Select All (Ctrl+A)";
            this.SelectAllToolStripButton.Click += new EventHandler(this.OnSelectAllPartsClick);
            // 
            // InvertSelectionToolStripButton
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.InvertSelectionToolStripButton, Keys.Control | Keys.Shift | Keys.A);
            this.InvertSelectionToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.InvertSelectionToolStripButton.Image = Properties.Resources.invert_selection;
            this.InvertSelectionToolStripButton.ImageTransparentColor = Color.Magenta;
            this.InvertSelectionToolStripButton.Name = "InvertSelectionToolStripButton";
            this.InvertSelectionToolStripButton.Size = new Size(23, 22);
            this.InvertSelectionToolStripButton.Text = "Invert Selection (Ctrl+Shift+A)";
            this.InvertSelectionToolStripButton.Click += new EventHandler(this.OnInvertSelectionClick);
            // 
            // SelectAttachedAndConstrainedPartsToolStripButton
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.SelectAttachedAndConstrainedPartsToolStripButton, Keys.None);
            this.SelectAttachedAndConstrainedPartsToolStripButton.CheckOnClick = true;
            this.SelectAttachedAndConstrainedPartsToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.SelectAttachedAndConstrainedPartsToolStripButton.Image = Properties.Resources.attached_parts;
            this.SelectAttachedAndConstrainedPartsToolStripButton.ImageTransparentColor = Color.Magenta;
            this.SelectAttachedAndConstrainedPartsToolStripButton.Name = "SelectAttachedAndConstrainedPartsToolStripButton";
            this.SelectAttachedAndConstrainedPartsToolStripButton.Size = new Size(23, 22);
            this.SelectAttachedAndConstrainedPartsToolStripButton.Text = "Attached Parts Selection";
            this.SelectAttachedAndConstrainedPartsToolStripButton.Click += new EventHandler(this.OnSelectAttachedAndConstrainedPartsItemClicked);
            // 
            // BottomToolStripPanel
            // 
            this.BottomToolStripPanel.ContextMenuStrip = this.ToolStripListContextMenu;
            this.BottomToolStripPanel.Dock = DockStyle.Bottom;
            this.BottomToolStripPanel.Location = new Point(0, 564);
            this.BottomToolStripPanel.Name = "BottomToolStripPanel";
            this.BottomToolStripPanel.Orientation = Orientation.Horizontal;
            this.BottomToolStripPanel.RowMargin = new Padding(3, 0, 0, 0);
            this.BottomToolStripPanel.Size = new Size(843, 0);
            this.ToolStripDockingDesigner.SetSupportToolbarDocking(this.BottomToolStripPanel, false);
            // 
            // LeftToolStripPanel
            // 
            this.LeftToolStripPanel.ContextMenuStrip = this.ToolStripListContextMenu;
            this.LeftToolStripPanel.Controls.Add(this.HandToolsToolStrip);
            this.LeftToolStripPanel.Dock = DockStyle.Left;
            this.LeftToolStripPanel.Location = new Point(0, 49);
            this.LeftToolStripPanel.Name = "LeftToolStripPanel";
            this.LeftToolStripPanel.Orientation = Orientation.Vertical;
            this.LeftToolStripPanel.RowMargin = new Padding(0, 3, 0, 0);
            this.LeftToolStripPanel.Size = new Size(24, 515);
            this.ToolStripDockingDesigner.SetSupportToolbarDocking(this.LeftToolStripPanel, true);
            // 
            // HandToolsToolStrip
            // 
            this.m_ToolStripLayout.SetCellIndex(this.HandToolsToolStrip, 10);
            this.HandToolsToolStrip.Dock = DockStyle.None;
            this.HandToolsToolStrip.Dockable = true;
            this.HandToolsToolStrip.Items.AddRange(new ToolStripItem[] {
            this.MoveWorldCommandButton,
            this.RotateWorldCommandButton,
            this.toolStripSeparator18,
            this.MovePartCommandButton,
            this.RotatePartCommandButton});
            this.HandToolsToolStrip.Location = new Point(0, 3);
            this.HandToolsToolStrip.Name = "HandToolsToolStrip";
            this.m_ToolStripLayout.SetRowIndex(this.HandToolsToolStrip, 0);
            this.HandToolsToolStrip.Size = new Size(24, 109);
            this.HandToolsToolStrip.TabIndex = 0;
            this.HandToolsToolStrip.Text = "Modes";
            // 
            // MoveWorldCommandButton
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.MoveWorldCommandButton, Keys.None);
            this.MoveWorldCommandButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.MoveWorldCommandButton.Image = Properties.Resources.Mouse_Move_All;
            this.MoveWorldCommandButton.ImageTransparentColor = Color.Magenta;
            this.MoveWorldCommandButton.Name = "MoveWorldCommandButton";
            this.MoveWorldCommandButton.Size = new Size(22, 20);
            this.MoveWorldCommandButton.Text = "Move All";
            this.MoveWorldCommandButton.Click += new EventHandler(this.OnMoveWorldClick);
            // 
            // RotateWorldCommandButton
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.RotateWorldCommandButton, Keys.None);
            this.RotateWorldCommandButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.RotateWorldCommandButton.Image = Properties.Resources.Mouse_Rotate_All;
            this.RotateWorldCommandButton.ImageTransparentColor = Color.Magenta;
            this.RotateWorldCommandButton.Name = "RotateWorldCommandButton";
            this.RotateWorldCommandButton.Size = new Size(22, 20);
            this.RotateWorldCommandButton.Text = "Rotate All";
            this.RotateWorldCommandButton.Click += new EventHandler(this.OnRotateWorldClick);
            // 
            // toolStripSeparator18
            // 
            this.toolStripSeparator18.Name = "toolStripSeparator18";
            this.toolStripSeparator18.Size = new Size(22, 6);
            // 
            // MovePartCommandButton
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.MovePartCommandButton, Keys.None);
            this.MovePartCommandButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.MovePartCommandButton.Image = Properties.Resources.Mouse_Move_Part;
            this.MovePartCommandButton.ImageTransparentColor = Color.Magenta;
            this.MovePartCommandButton.Name = "MovePartCommandButton";
            this.MovePartCommandButton.Size = new Size(22, 20);
            this.MovePartCommandButton.Text = "Move Part";
            this.MovePartCommandButton.Click += new EventHandler(this.OnMovePartClick);
            // 
            // RotatePartCommandButton
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.RotatePartCommandButton, Keys.None);
            this.RotatePartCommandButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.RotatePartCommandButton.Image = Properties.Resources.Mouse_Rotate_Part;
            this.RotatePartCommandButton.ImageTransparentColor = Color.Magenta;
            this.RotatePartCommandButton.Name = "RotatePartCommandButton";
            this.RotatePartCommandButton.Size = new Size(22, 20);
            this.RotatePartCommandButton.Text = "Rotate Part";
            this.RotatePartCommandButton.Click += new EventHandler(this.OnRotatePartClick);
            // 
            // RightToolStripPanel
            // 
            this.RightToolStripPanel.ContextMenuStrip = this.ToolStripListContextMenu;
            this.RightToolStripPanel.Dock = DockStyle.Right;
            this.RightToolStripPanel.Location = new Point(843, 49);
            this.RightToolStripPanel.Name = "RightToolStripPanel";
            this.RightToolStripPanel.Orientation = Orientation.Vertical;
            this.RightToolStripPanel.RowMargin = new Padding(0, 3, 0, 0);
            this.RightToolStripPanel.Size = new Size(0, 515);
            this.ToolStripDockingDesigner.SetSupportToolbarDocking(this.RightToolStripPanel, true);
            // 
            // MainDockContainer
            // 
            this.MainDockContainer.BackColor = SystemColors.Control;
            this.MainDockContainer.Dock = DockStyle.Fill;
            this.MainDockContainer.Location = new Point(24, 49);
            this.MainDockContainer.Name = "MainDockContainer";
            this.MainDockContainer.Size = new Size(819, 515);
            this.MainDockContainer.TabIndex = 0;
            // 
            // m_ExtensibleMainMenuBarImp
            // 
            this.m_ExtensibleMainMenuBarImp.MenuStrip = this.MainMenu;
            // 
            // ToolStripShortcutDesigner
            // 
            this.ToolStripShortcutDesigner.Owner = this;
            // 
            // MainFormBase
            // 
            this.AllowDrop = true;
            this.Controls.Add(this.MainDockContainer);
            this.Controls.Add(this.RightToolStripPanel);
            this.Controls.Add(this.LeftToolStripPanel);
            this.Controls.Add(this.BottomToolStripPanel);
            this.Controls.Add(this.TopToolStripPanel);
            this.Controls.Add(this.MainStatusStrip);
            this.Name = "MainFormBase";
            this.Size = new Size(843, 586);
            this.DragDrop += new DragEventHandler(this.OnMainFormBaseDragDrop);
            this.DragEnter += new DragEventHandler(this.OnMainFormBaseDragEnter);
            this.ToolStripListContextMenu.ResumeLayout(false);
            this.MainMenu.ResumeLayout(false);
            this.MainMenu.PerformLayout();
            this.MainStatusStrip.ResumeLayout(false);
            this.MainStatusStrip.PerformLayout();
            this.TopToolStripPanel.ResumeLayout(false);
            this.TopToolStripPanel.PerformLayout();
            this.ViewToolStrip.ResumeLayout(false);
            this.ViewToolStrip.PerformLayout();
            this.HelpToolStrip.ResumeLayout(false);
            this.HelpToolStrip.PerformLayout();
            this.FileToolStrip.ResumeLayout(false);
            this.FileToolStrip.PerformLayout();
            this.EditToolStrip.ResumeLayout(false);
            this.EditToolStrip.PerformLayout();
            this.LeftToolStripPanel.ResumeLayout(false);
            this.LeftToolStripPanel.PerformLayout();
            this.HandToolsToolStrip.ResumeLayout(false);
            this.HandToolsToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Owns designer components such as the context menu and the layout, shortcut and docking
        /// extenders; Dispose releases it.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Shared by all four tool strip panels and used as the drop-down of the Toolbars item;
        /// CreateAvailableToolStripContextMenu rebuilds its items.
        /// </summary>
        private ContextMenuStrip ToolStripListContextMenu;
        private ToolStripSeparator ToolStripListSeparator;
        /// <summary>
        /// Its Click locks or unlocks every toolbar; it is added back at the end of the menu on
        /// each rebuild.
        /// </summary>
        private ToolStripMenuItem LockToolbarsCommandButton;
        private ToolStripMenuItem AvailableToolbarsPopup;

        private ToolStripButton RotatePartCommandButton;
        private ToolStripButton MovePartCommandButton;
        private ToolStripSeparator toolStripSeparator18;
        private ToolStripButton MoveWorldCommandButton;
        private ToolStripButton RotateWorldCommandButton;

        private ToolStripButton SelectAllToolStripButton;
        private ToolStripButton InvertSelectionToolStripButton;
        private ToolStripButton AttachAllToolStripButton;
        private ToolStripButton AttachToolStripButton;

        private ToolStripMenuItem EditCommandBar;
        private ToolStripMenuItem SelectAllCommandButton;
        private ToolStripMenuItem InvertSelectionCommandButton;
        private ToolStripMenuItem AttachAllCommandButton;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripSeparator toolStripSeparator21;
        private ToolStripSeparator toolStripSeparator22;

        private ToolStripMenuItem ShowScreenTipsStateButton;
        private ToolStripMenuItem ResetWarningDialogsCommandButton;
        private ToolStripMenuItem ViewCommandBar;
        private ToolStripMenuItem FilterPopup;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripSeparator toolStripSeparator28;
        private ToolStripMenuItem ContextViewStateButton;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripMenuItem ZoomInCommandButton;
        private ToolStripMenuItem ZoomOutCommandButton;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripMenuItem GridStateButton;
        private ToolStripMenuItem CameraPaletteCommandButton;
        private ToolStripMenuItem CrossSectionPaletteCommandButton;
        private ToolStripSeparator toolStripSeparator20;
        private ToolStripSeparator toolStripSeparator27;

        private ToolStripMenuItem HelpCommandBar;
        private ToolStripMenuItem HelpCommandButton;
        private ToolStripSeparator toolStripSeparator16;
        private ToolStripMenuItem LicenseManagerCommandButton;
        private ToolStripSeparator toolStripSeparator17;
        protected ToolStripMenuItem AboutCommandButton;

        private ToolStripButton ContextViewToolStripButton;
        private ToolStripButton ZoomInToolStripButton;
        private ToolStripButton ZoomOutToolStripButton;
        /// <summary>
        /// Holds the zoom as text with a percent sign; both the user and code under
        /// m_IsUpdatingZoomBox write to it.
        /// </summary>
        private FixedSizeToolStripComboBox ZoomComboBox;
        private ToolStripButton CrossSectionPaletteToolStripButton;
        private ToolStripButton CameraPaletteToolStripButton;
        private ToolStripButton HelpToolStripButton;

        private StatusLabel ApplicationStatusLabel;
        private StatusStrip MainStatusStrip;
        private SaveFileDialog m_FileSaveDialog;
        /// <summary>
        /// Exposed through the OpenFileDialog property.
        /// </summary>
        private OpenFileDialog m_FileOpenDialog;

        private ToolStripSeparator toolStripSeparator3;
        private ToolStripSeparator toolStripSeparator4;
        private DockableToolStrip HandToolsToolStrip;
        private DockableToolStrip HelpToolStrip;
        protected ToolStripMenuItem FileCommandBar;
        protected ToolStripMenuItem OpenCommandButton;
        protected ToolStripMenuItem CloseCommandButton;
        protected ToolStripMenuItem SaveCommandButton;
        protected ToolStripMenuItem SaveAsCommandButton;
        protected ToolStripButton SaveToolStripButton;
        protected ToolStripButton OpenToolStripButton;
        protected ToolStripMenuItem ExitCommandButton;
        /// <summary>
        /// The button part undoes through ButtonClick, and closing the drop-down refreshes the undo
        /// list.
        /// </summary>
        protected ToolStripSplitButton UndoToolStripButton;
        protected ToolStripSplitButton RedoToolStripButton;
        protected ToolStripMenuItem UndoCommandButton;
        protected ToolStripMenuItem RedoCommandButton;
        protected DockableToolStrip ViewToolStrip;
        protected DockableToolStrip FileToolStrip;
        protected SplittableDockContainer MainDockContainer;

        /// <summary>
        /// Extender holding each strip's row and cell index and each merge child's parent;
        /// MergeToolStrips, PositionToolStrips and CompareToolStripLayout read it.
        /// </summary>
        protected ToolStripLayout m_ToolStripLayout;
        /// <summary>
        /// Holds the main menu and the File, Edit, View and Help toolbars at design time;
        /// InsertToolItem adds new toolbars here.
        /// </summary>
        protected ToolStripPanel TopToolStripPanel;
        protected ToolStripPanel LeftToolStripPanel;
        protected ToolStripPanel RightToolStripPanel;
        protected ToolStripPanel BottomToolStripPanel;
        /// <summary>
        /// ToggleAllControls, HideMode and ShowMode switch its items, and ShowMode makes it the
        /// parent form's MainMenuStrip.
        /// </summary>
        protected MenuStrip MainMenu;
        protected ToolStripMenuItem PanelsCommandBar;
        /// <summary>
        /// Extender that gives toolbar buttons keyboard shortcuts; its Owner is this control.
        /// </summary>
        protected ToolStripButtonShortcut ToolStripShortcutDesigner;
        /// <summary>
        /// Extender that decides which panels accept toolbar docking.
        /// </summary>
        protected ToolStripDockingDesigner ToolStripDockingDesigner;

        protected ToolStripMenuItem HighSpeedStateButton;
        protected ToolStripMenuItem EnhancedQualityStateButton;

        protected ToolStripMenuItem SelectAttachedAndConstrainedPartsButton;
        protected ToolStripButton SelectAttachedAndConstrainedPartsToolStripButton;
        
        /// Our Camera rotate tool stuff
        private ToolStripButton PreciseCameraRotationToolStripButton;
        private ToolStripMenuItem PreciseCameraRotationCommandButton;
        private ToolStripMenuItem PropertiesExplorerCommandButton;
        /// <summary>
        /// Wraps MainMenu for extensions; FinishLoadingForm registers it in m_MenuBars.
        /// </summary>
        private ExtensibleMenuBarImp m_ExtensibleMainMenuBarImp;
        private ToolStripButton ZoomOnRegionModeCommandButton;
        private ToolStripMenuItem ConstraintsPanelCommandButton;
        private ToolStripMenuItem ShowCommandButton;
        private ToolStripMenuItem HideCommandButton;
        private ToolStripMenuItem AttachCommandButton;
        /// <summary>
        /// The Attach To submenu; PopulateAttachToMenu rebuilds its drop-down items and stores the
        /// chosen part in its Tag.
        /// </summary>
        private ToolStripMenuItem m_AttachToStripButton;
        private ToolStripButton m_CenterPartsToolStripButton;
        private ToolStripMenuItem ResetPanelDockingsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton m_PartGizmoToolStripButton;
        private ToolStripButton GuidesPaletteToolStripButton;
        /// <summary>
        /// Set to MergeAction.Insert at index 17 in the designer; its Checked follows the guides
        /// palette and its Enabled is set twice in RefreshViewButtons.
        /// </summary>
        private ToolStripMenuItem GuidesMenuItem;
        /// this toolstrip is internal to make it available for default Model/Design form instantiation.
        protected internal DockableToolStrip EditToolStrip;
        private ToolStripMenuItem ShowHideToggleToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator11;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator12;
        private ToolStripSeparator toolStripSeparator13;
    }
}
