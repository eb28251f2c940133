/*
 * Hosts a split view with a task parts bin on the left and a 3D render canvas plus camera rotation
 * control on the right, and binds both to one knowledge object context. Assigning the
 * KnowledgeObjectContext property tears down and rebuilds the per-context helpers: the part gizmo,
 * display frame manager, save hooks, parts bin and grid. The event hub key ties the control to
 * ToggleAllControls and ConfigurationLoaded notifications. Canvas mouse events feed shared cached
 * points: a one-shot timer shows screen tips when the mouse rests, and right-button drag tracking
 * decides whether the context menu may open. The menu's Opening handler selects the part under the
 * last right-press, shows each item by mode, selection and clipboard, and its click handlers
 * commit attach actions onto the session undo stack before broadcasting changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Timers;
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.UserInterface;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.JulietApplication.FileManager;
using RallaLia.PKM.JulietApplication.UndoRedo.Attachments;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.PartGizmo;
using RallaLia.PKM.UndoRedo;
using RallaLia.PKM.Framework.ObjectManagement.ScreenTipManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.HierarchyTaskLinking.PartsBin.GUI;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Producer.UndoActions;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    /// <summary>
    /// A control object for drawing and displaying the task and render canvas render areas.
    /// This control represents the main working display for the producer application.
    /// </summary>
    internal class Workspace : UserControl, RallaLia.PKM.Events.IEventAware
    {
        #region Fields

        /// <summary>
        /// Pixel distance a right-button drag must exceed before it counts as world rotation;
        /// pressing at (100,100) and moving to (103,104) gives exactly 5 and is not enough, while
        /// (104,104) gives about 5.66 and is.
        /// </summary>
        private static readonly int MinimumMouseMoveDistance = 5;
        //number of milliseconds with a mouse stationary
        private static readonly int ScreenTipInterval = 700;

        /// <summary>
        /// Compared with the description of the first undo entry in the parts-bin drag handlers; a
        /// matching entry is popped without being undone.
        /// </summary>
        private static readonly string MovePartsActionDescription = "Move Parts";

        /// <summary>
        /// Static, so every Workspace shares the one reference read from
        /// KnowledgeObjectContext.N3DFactory when the type is initialized.
        /// </summary>
        private static RallaLia.Extensibility.N3D.I3DFactory m_N3DFactory = RallaLia.PKM.Framework.ObjectManagement.KnowledgeObjectContext.N3DFactory;

        /// <summary>
        /// Used by PopulateAttachToMenu when a relationship has a user-specified location: parent
        /// "Base" with location "Left" becomes "Base: Left".
        /// </summary>
        private static readonly string AttachToFormatString = "{0}: {1}";
        /// <summary>
        /// The Opening handler swaps between these two texts: the part text when at least one
        /// selected part node is collected, the model text otherwise; the ampersand makes r the
        /// mnemonic in both.
        /// </summary>
        private static readonly string CenterModelMenuItemText = "Cente&r Model";
        private static readonly string CenterPartMenuItemText = "Cente&r Part";

        #endregion

        #region Public Events

        /// <summary>
        /// Raised by Close on either side of disposal; each handler list is cleared after it fires,
        /// so a subscriber is called at most once.
        /// </summary>
        public event System.EventHandler Closing;
        /// <summary>
        /// When this fires the control is already disposed, so handlers must not use it as a live
        /// control.
        /// </summary>
        public event System.EventHandler Closed;
        /// <summary>
        /// This event is fired when the editing constraint has changed.  This is
        /// mostly used to update the main toolbar button states.
        /// </summary>
        public event System.EventHandler EditingConstraintChanged;

        #endregion

        /// <summary>
        /// A boolean flag determines whether or not the contextMenu will be shown.
        /// </summary>
        bool m_ShowContextMenu = true;
        /// <summary>
        /// Client point of the last right-button press on any wired canvas; it is the start point
        /// for the drag-distance test and the location used for selection and action lookup when
        /// the context menu opens. While it equals Point.Empty the drag test is skipped.
        /// </summary>
        Point m_PointCache;
        /// <summary>
        /// Last mouse position over the primary canvas, updated in place on every move; the screen
        /// tip tick picks the object under this point.
        /// </summary>
        Point m_MousePoint = new Point( 0, 0 );

        /// <summary>
        /// Supplies the FileManager save events and the undo stack; it stays null when the
        /// parameterless constructor is used.
        /// </summary>
        SessionManager m_ParentSession;
        RallaLia.PKM.Framework.ObjectManagement.KnowledgeObjectContext m_CurrentKnowledgeObjectContext;
        /// <summary>
        /// Set from the context ID each time a non-null context is assigned.
        /// </summary>
        string m_ContextID;
        /// <summary>
        /// A null key means the control is not registered with a hub, which Dispose checks before
        /// unregistering.
        /// </summary>
        object m_EventHubKey;
        RallaLia.PKM.Framework.ObjectManagement.ScreenTipManagement.ScreenTipsManager m_ScreenTipsManager;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a worker thread, which is why the tick handler
        /// marshals to the UI thread.
        /// </summary>
        System.Timers.Timer m_ScreenTipsTimer;
        /// <summary>
        /// Gates ResetScreenTipsTimer; the tick clears it while it works so nothing restarts the
        /// timer midway, then sets it again.
        /// </summary>
        bool m_ScreenTipsTimerActive;
        RallaLia.PKM.Framework.ObjectManagement.RenderCanvas m_RenderCanvas;
        /// <summary>
        /// Set by a right-button drag past the threshold and cleared on each right press; while
        /// true, opening the context menu is cancelled so releasing the button after rotating does
        /// not pop the menu.
        /// </summary>
        private bool m_WorldRotationWithRightMouseButtonInUse = false;
        GridManager m_GridManager;
        /// <summary>
        /// Exists only while a context is assigned; DisplayFrameVisible dereferences it directly,
        /// so that property requires a context.
        /// </summary>
        DisplayFrameManager m_DisplayFrameManager;
        DrawingUIController m_DrawingUIController;
        /// <summary>
        /// Created in RegisterForEventNotification and dropped on unregister; the attach and
        /// context-view handlers use it to change the cursor and broadcast context changes.
        /// </summary>
        EventFiringManager m_EventFiringManager;
        /// <summary>
        /// Keeps track of the part in edit (NULL if no part is in edit).
        /// </summary>
        RallaLia.Extensibility.KnowledgeObject.Constraint.IPhysicalConstraint m_EditingConstraint;
        /// <summary>
        /// Manages the constraint edit controls.
        /// </summary>
        ConstraintGizmoView m_ConstraintGizmo;
        /// <summary>
        /// Manages the part gizmo controls.
        /// </summary>
        PartGizmo m_PartGizmo;
        /// <summary>
        /// Owns the context menu strip, which it disposes only when Dispose runs with disposing
        /// true.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip m_ContextMenu;
        private System.Windows.Forms.ToolStripMenuItem m_ContextViewButton;
        private System.Windows.Forms.ToolStripMenuItem m_HideButton;
        private System.Windows.Forms.ToolStripMenuItem m_ShowHideToggleMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_AttachButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator m_PasteToolStripSeparator;
        private System.Windows.Forms.ToolStripMenuItem m_PasteShapeButton;
        private RallaLia.PKM.Framework.UserInterface.CameraRotationControl m_CameraRotationControl;
        private System.Windows.Forms.ToolStripMenuItem m_AttachToButton;
        /// <summary>
        /// Panel1 holds the parts bin and Panel2 holds the canvas and camera rotation control;
        /// collapsing Panel1 is how the parts bin is hidden.
        /// </summary>
        private System.Windows.Forms.SplitContainer TaskSplitContainer;
        private TaskPartsBinsContainer PartsBinContainer;
        private System.Windows.Forms.ToolStripMenuItem m_CenterPartsButton;

        #region Public Constructors

        /// <summary>
        /// Builds the controls and timer only; no hub key, session, grid, gizmos or drawing
        /// controller are created, so members that touch those need the other constructor.
        /// </summary>
        public Workspace()
        {
            InitializeComponent();

            // Create a timer for displaying screen tips in the RenderCanvas.
            InitializeTimer();
        }

        /// <summary>
        /// Constructs a tasking workspace.
        /// </summary>
        /// <param name="eventHubKey">The unique ID of the associated event hub.</param>
        /// <param name="parentManager">A reference to the parent session.</param>
        public Workspace( object eventHubKey, SessionManager parentManager )
        {
            // Both arguments are checked before any child object is built.
            Precondition.ArgumentNotNull( eventHubKey, "event hub key" );
            Precondition.ArgumentNotNull( parentManager, "parent session manager" );

            // Because the key is stored here, the later RegisterForEventNotification call first
            // runs UnregisterForEventNotification with this same key and then registers again.
            m_EventHubKey = eventHubKey;
            m_ParentSession = parentManager;

            // Required for Windows Designer support.
            InitializeComponent();

            // Overrides the false value that InitializeComponent assigns, so it has to come after
            // that call.
            PartsBinContainer.ContextMenuEnabled = true;
            // Create a timer for displaying screen tips in the RenderCanvas.
            InitializeTimer();

            // Initialize the grid manager.
            m_GridManager = new GridManager( this );

            // Initialize the constraint gizmo state.
            m_ConstraintGizmo = new ConstraintGizmoView( this );

            // Provides CanPaste and PasteShapes for the paste menu item. After this the splitter
            // is set to a quarter of the designer width, 592 / 4 = 148 pixels, and the hub
            // listeners are registered.
            m_DrawingUIController = new DrawingUIController( eventHubKey, parentManager );

            // Initialize parts bin to proper size based on current size
            TaskSplitContainer.SplitterDistance = DefaultPartsBinsWidth;

            // Register for whichever events we are concerned with.
            RegisterForEventNotification( m_EventHubKey );
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Retrieve the event hub key associated with this control.
        /// </summary>
        public object EventHubKey
        {
            get { return m_EventHubKey; }
            // Replaces the key without touching hub listeners; RegisterForEventNotification is the
            // path that moves listeners between hubs.
            set { m_EventHubKey = value; }
        }

        public bool CameraRotationControlVisible
        {
            // The designer starts this control hidden.
            get { return m_CameraRotationControl.Visible; }
            set { m_CameraRotationControl.Visible = value; }
        }

        /// <summary>
        /// Gets and sets the knowledge object context displayed on this screen.
        /// </summary>
        public RallaLia.PKM.Framework.ObjectManagement.KnowledgeObjectContext KnowledgeObjectContext
        {
            get { return this.m_CurrentKnowledgeObjectContext; }

            set
            {
                // Stored first so the steps below, and the null test further down, see the new
                // value.
                this.m_CurrentKnowledgeObjectContext = value;
                // Passes the context, possibly null, to the camera rotation control.
                m_CameraRotationControl.SetContext( value );

                // The old gizmo and frame manager are disposed even when the same context is
                // assigned again.
                if ( m_PartGizmo != null )
                {
                    m_PartGizmo.Dispose();
                    m_PartGizmo = null;
                }

                if ( m_DisplayFrameManager != null )
                {
                    m_DisplayFrameManager.Dispose();
                    m_DisplayFrameManager = null;
                }

                // Save handlers are detached before they may be attached again, so repeated
                // assignments never leave duplicate subscriptions.
                if ( m_ParentSession != null )
                {
                    m_ParentSession.FileManager.BeforeSave3KO -= new EventHandler( OnBeforeSave );
                    m_ParentSession.FileManager.AfterSave3KO -= new EventHandler( OnAfterSave );
                }

                if ( value != null )
                {
                    // A fresh frame manager is bound to the new context and the current hub key.
                    m_DisplayFrameManager = new DisplayFrameManager( value, this.EventHubKey );
                }

                // Tests the new value, since the field was already assigned; for a non-null
                // context m_ParentSession must be set, which only the two-argument constructor
                // does.
                if ( m_CurrentKnowledgeObjectContext != null )
                {
                    m_PartGizmo = new PartGizmo( m_CurrentKnowledgeObjectContext );

                    // The part gizmo is taken out of the scene around each save, through
                    // OnBeforeSave and OnAfterSave.
                    m_ParentSession.FileManager.BeforeSave3KO += new EventHandler( OnBeforeSave );
                    m_ParentSession.FileManager.AfterSave3KO += new EventHandler( OnAfterSave );
                    this.m_ContextID = m_CurrentKnowledgeObjectContext.ID;

                    // When the context is set to null the parts bin and grid are left as they
                    // were; only the helpers above are released.
                    PartsBinContainer.Initialize( m_CurrentKnowledgeObjectContext, RenderCanvas, true );
                    m_GridManager.Initialize( EventHubKey );
                }
            }
        }

        /// <summary>
        /// Returns true if part gizmo support is enabled.
        /// </summary>
        public bool PartGizmoEnabled
        {
            get 
            {
                // With no context there is no gizmo, so the getter reports false instead of
                // failing.
                if ( m_PartGizmo == null )
                {
                    return false;
                }

                return m_PartGizmo.Enabled; 
            }

            set 
            {
                // The setter requires a gizmo, which means a context must already be assigned.
                Precondition.ArgumentNotNull( m_PartGizmo, "m_PartGizmo" );
                m_PartGizmo.Enabled = value; 
            }
        }

        public RenderCanvas RenderCanvas
        {
            get { return m_RenderCanvas; }
        }

        public bool GridVisible
        {
            // GridManager is null after Dispose and under the parameterless constructor.
            get { return m_GridManager.GridVisible; }
            set { m_GridManager.GridVisible = value; }
        }

        public bool DisplayFrameVisible
        {
            get { return m_DisplayFrameManager.Visible; }
            set { m_DisplayFrameManager.Visible = value; }
        }

        internal DrawingUIController ShapeController
        {
            get { return m_DrawingUIController; }
        }

        internal IPhysicalConstraint ConstraintInEdit
        {
            get { return m_EditingConstraint; }
        }

        internal TaskPartsBinsContainer PartsBins
        {
            get { return this.PartsBinContainer; }
        }

        internal bool PartsBinVisible
        {
            // The parts bin counts as visible whenever Panel1 is not collapsed.
            get { return !TaskSplitContainer.Panel1Collapsed; }
        }

        internal int DefaultPartsBinsWidth
        {
            // Integer quarter of the current width; a 592-pixel-wide control gives 148 and a
            // 10-pixel one gives 2.
            get { return this.Width / 4; }
        }

        public override System.Windows.Forms.Cursor Cursor
        {
            get
            {
                return base.Cursor;
            }
            set
            {
                // The cursor goes to the canvas and the parts bin, while the split container is
                // pinned to the default arrow.
                base.Cursor = value;
                TaskSplitContainer.Cursor = System.Windows.Forms.Cursors.Default;
                // The chained assignment sets the parts bin cursor, then gives the canvas the same
                // value.
                RenderCanvas.Cursor = PartsBinContainer.Cursor = value;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Moves listeners to a new hub: it unregisters from the current one if any, recreates the
        /// EventFiringManager for the new key and registers both listeners.
        /// </summary>
        public void RegisterForEventNotification( object eventHubKey )
        {
            if ( m_EventHubKey != null )
            {
                UnregisterForEventNotification( m_EventHubKey );
            }

            m_EventHubKey = eventHubKey;
            // A new EventFiringManager is made for each key, so it always targets the hub
            // currently in use.
            m_EventFiringManager = new EventFiringManager( this, eventHubKey );
            //we're going to listen for the ToggleAllControls event
            EventHubController.Instance[m_EventHubKey].RegisterAsListenerForEvent(
                typeof( RallaLia.PKM.Framework.Events.ToggleAllControls ),
                new RallaLia.PKM.Framework.Events.ToggleAllControls.Delegate( ToggleAllControlsHandler ) );

            // ConfigurationLoaded updates the control text and can recreate the constraint gizmo.
            EventHubController.Instance[m_EventHubKey].RegisterAsListenerForEvent( typeof( RallaLia.PKM.Framework.Events.ConfigurationLoaded ),
                new RallaLia.PKM.Framework.Events.ConfigurationLoaded.Delegate( this.ConfigurationLoadedHandler ) );
        }

        public void UnregisterForEventNotification( object eventHubKey )
        {
            // Only the currently registered key may be passed in.
            Precondition.Check( eventHubKey == m_EventHubKey, "Wrong event hub key." );

            // New delegates wrap the same target and method that were registered, so they stand
            // for the original listeners.
            EventHubController.Instance[m_EventHubKey].UnRegisterAsListenerForEvent(
                typeof( RallaLia.PKM.Framework.Events.ToggleAllControls ),
                new RallaLia.PKM.Framework.Events.ToggleAllControls.Delegate( ToggleAllControlsHandler ) );


            EventHubController.Instance[m_EventHubKey].UnRegisterAsListenerForEvent( typeof( RallaLia.PKM.Framework.Events.ConfigurationLoaded ),
                new RallaLia.PKM.Framework.Events.ConfigurationLoaded.Delegate( this.ConfigurationLoadedHandler ) );

            // Clearing the key marks the control as unregistered so Dispose does not unregister
            // again.
            m_EventHubKey = null;
            m_EventFiringManager = null;
        }

        public void Close()
        {
            // Closing runs while the control is still whole, disposal runs through Dispose(bool),
            // and Closed follows on a disposed control.
            this.OnClosing();
            base.Dispose();
            this.OnClosed();
        }

        /// <summary>
        /// Sets the constraint that is being edited.
        /// </summary>
        /// <param name="constraint">The constraint to start editing.</param>
        public void BeginConstraintEdit( RallaLia.Extensibility.KnowledgeObject.Constraint.IPhysicalConstraint constraint )
        {
            // Only one constraint can be in edit; a second Begin without End fails this check.
            Invariant.Check( m_EditingConstraint == null, "Cannot edit a constraint when editing another constraint." );
            // EditingConstraintChanged is raised after the field changes, so listeners read the
            // new ConstraintInEdit.
            m_EditingConstraint = constraint;
            OnEditingConstraintChanged();
        }

        /// <summary>
        /// Stops editing the constraint (if any).
        /// </summary>
        public void EndConstraintEdit()
        {
            // End needs an edit in progress; each Begin and End raises EditingConstraintChanged
            // once.
            Invariant.ObjectNotNull( m_EditingConstraint, "m_EditingConstraint" );
            m_EditingConstraint = null;
            OnEditingConstraintChanged();
        }

        /// <summary>
        /// Hides the task parts bin (if it is shown) and refreshes this control.
        /// </summary>
        public void HideTaskPartsBins()
        {
            Invariant.ObjectNotNull( TaskSplitContainer, "task split container" );

            // PartsBins only becomes null after Dispose.
            if ( PartsBins != null )
            {
                // This call removes the external resource cleanup handler from every part in the parts bins
                PartsBins.RemoveAllParts();
            }

            // Collapsing first means IsActive is derived from the container's real state.
            TaskSplitContainer.Panel1Collapsed = true;
            PartsBinContainer.IsActive = !TaskSplitContainer.Panel1Collapsed;

            // Makes the primary canvas the context's active canvas again; the Opening handler
            // cancels the menu while any other canvas is active. A context must be assigned.
            this.m_CurrentKnowledgeObjectContext.RenderCanvas = this.m_CurrentKnowledgeObjectContext.PrimaryCanvas;
        }

        public void ResizeTaskPartsBins( int width )
        {
            // The split container must still exist, so this cannot be called after Dispose.
            Invariant.ObjectNotNull( this.TaskSplitContainer, "TaskSplitContainer" );

            // Negative widths clamp to 0, and the splitter width of 2 is added: 100 becomes 102
            // and -5 becomes 2.
            width = ( width < 0 ) ? 0 : width;
            this.TaskSplitContainer.SplitterDistance = width + TaskSplitContainer.SplitterWidth;
        }

        public ConstraintGizmoSet GetConstraintVisuals( RallaLia.Extensibility.KnowledgeObject.Constraint.IConstraint constraint )
        {
            Precondition.ArgumentNotNull( constraint, "constraint" );

            // The gizmo is null after ClearConstraintGizmo, so callers must not use this in that
            // window.
            return m_ConstraintGizmo.GetConstraintVisuals( constraint );
        }

        public bool HasConstraintVisuals( RallaLia.Extensibility.KnowledgeObject.Constraint.IConstraint constraint )
        {
            Invariant.ObjectNotNull( m_ConstraintGizmo, "m_ConstraintGizmo" );
            return m_ConstraintGizmo.HasConstraintVisuals( constraint );
        }

        /// <summary>
        /// Disposes the constraint gizmo once; a second call fails the invariant.
        /// ConfigurationLoadedHandler recreates it when it is missing.
        /// </summary>
        internal void ClearConstraintGizmo()
        {
            Invariant.ObjectNotNull( m_ConstraintGizmo, "The constraint gizmo is already disposed." );
            m_ConstraintGizmo.Dispose();
            m_ConstraintGizmo = null;
        }

        /// <summary>
        /// Shows the task parts bin (if it is hidden) and refreshes this control.
        /// </summary>
        public void ShowTaskPartsBins()
        {
            Invariant.ObjectNotNull( TaskSplitContainer, "task split container" );

            // Showing only uncollapses the panel; it neither repopulates parts nor changes the
            // context's active canvas.
            TaskSplitContainer.Panel1Collapsed = false;
            
            PartsBinContainer.IsActive = !TaskSplitContainer.Panel1Collapsed;
        }

        public void SetModelMode( bool modelMode )
        {
            Invariant.ObjectNotNull( m_ConstraintGizmo, "m_ConstraintGizmo" );
            // Requires a live constraint gizmo, so it fails between ClearConstraintGizmo and the
            // next ConfigurationLoaded.
            m_ConstraintGizmo.SetModelMode( modelMode );
        }

        #endregion

        #region Protected methods

        protected override void Dispose( bool disposing )
        {
            // Listeners are removed first so no hub event reaches a half-disposed control.
            if ( m_EventHubKey != null )
                UnregisterForEventNotification( m_EventHubKey ); //this unregisters for control toggling

            if ( this.ContextMenuStrip != null )
            {
                // Mono throws where .NET returns false when nothing is merged into the menu.
                try { ToolStripManager.RevertMerge( this.ContextMenuStrip ); } catch ( ArgumentNullException ) { }
                // The strip itself is disposed through components below, and only when disposing
                // is true.
                this.ContextMenuStrip = null;
            }

            // Everything after this block runs whether or not disposing is true.
            if ( disposing )
            {
                if ( components != null )
                {
                    components.Dispose();
                }
            }

            if ( PartsBinContainer != null )
            {
                PartsBinContainer.Dispose();
                PartsBinContainer = null;
            }
            // No more screen tips.
            m_ScreenTipsTimerActive = false;
            // Cleanup timer variables.
            if ( m_ScreenTipsTimer != null )
            {
                // Disabled, unhooked, disposed and nulled in that order so no further tick reaches
                // this control.
                m_ScreenTipsTimer.Enabled = false;
                m_ScreenTipsTimer.Elapsed -= new System.Timers.ElapsedEventHandler( OnScreenTipsTimerTick );
                m_ScreenTipsTimer.Dispose();
                m_ScreenTipsTimer = null;
            }
            if ( m_ScreenTipsManager != null )
            {
                m_ScreenTipsManager.Dispose();
                m_ScreenTipsManager = null;
            }
            if ( m_GridManager != null )
            {
                m_GridManager.Dispose();
                m_GridManager = null;
            }
            if ( m_DisplayFrameManager != null )
            {
                m_DisplayFrameManager.Dispose();
                m_DisplayFrameManager = null;
            }

            if ( m_PartGizmo != null )
            {
                m_PartGizmo.Dispose();
                m_PartGizmo = null;
            }

            if ( m_DrawingUIController != null )
            {
                m_DrawingUIController.Dispose();
                m_DrawingUIController = null;
            }
            // should be already disposed.
            if ( m_ConstraintGizmo != null )
            {
                m_ConstraintGizmo.Dispose();
                m_ConstraintGizmo = null;
            }

            // No explicit cleanup of editingconstraint
            if ( EditingConstraintChanged != null )
            {
                // Dropping all subscribers releases their references to this control.
                EditingConstraintChanged = null;
            }

            // Going through the property setter disposes the gizmo and frame manager and detaches
            // the save handlers, which needs m_ParentSession; that is why the session is cleared
            // only afterwards.
            if ( this.KnowledgeObjectContext != null )
            {
                RallaLia.PKM.Framework.ObjectManagement.KnowledgeObjectContext context = this.KnowledgeObjectContext;
                this.KnowledgeObjectContext = null;
                // The local keeps the context so it can be disposed after the property has let go
                // of it.
                context.Dispose();
            }

            if ( m_RenderCanvas != null )
            {
                // The canvas is disposed after the context that may use it.
                m_RenderCanvas.Dispose();
                m_RenderCanvas = null;
            }

            m_ParentSession = null;

            if ( m_CameraRotationControl != null )
            {
                m_CameraRotationControl.Dispose();
                m_CameraRotationControl = null;
            }
            if ( TaskSplitContainer != null )
            {
                TaskSplitContainer.Dispose();
                TaskSplitContainer = null;
            }

            // Base disposal comes last, once every child and helper has been released.
            base.Dispose( disposing );
        }

        /// <summary>
        /// Fires the <see cref="Closing"/> event.
        /// </summary>
        protected virtual void OnClosing()
        {
            if ( this.Closing != null )
            {
                this.Closing( this, System.EventArgs.Empty );
                // Cleared so a repeated Close cannot fire the same handlers twice.
                this.Closing = null; //clean-up handlers
            }
        }

        /// <summary>
        /// Fires the <see cref="Closed"/> event.
        /// </summary>
        protected virtual void OnClosed()
        {
            if ( this.Closed != null )
            {
                this.Closed( this, System.EventArgs.Empty );
                this.Closed = null; //clean-up handlers
            }
        }

        protected override void OnKeyUp( KeyEventArgs e )
        {
            // Key releases without Ctrl return before base.OnKeyUp, so KeyUp subscribers see only
            // Ctrl combinations.
            if ( !e.Control )
            {
                return;
            }

            // Every Ctrl combination, Ctrl+C included, leaves the switch unchanged and reaches
            // base.OnKeyUp.
            switch ( e.KeyCode )
            {
                case Keys.C:
                    break;
                default:
                    break;
            }
            base.OnKeyUp( e );
        }

        /// <summary>
        /// Occurs when the control has been loaded.
        /// </summary>
        /// <param name="e">Call argument.</param>
        protected override void OnLoad( System.EventArgs e )
        {
            base.OnLoad( e );

            // Initialize ScreenTipsManager
            if ( this.KnowledgeObjectContext != null )
            {
                // Screen tips exist only if a context was assigned before load; without one the
                // tick finds no manager and shows nothing.
                m_ScreenTipsManager = new ScreenTipsManager( this.KnowledgeObjectContext );
                m_ScreenTipsManager.OrderLabels = true; // Order the screen tip lables.
                // Listens on the same hub the control registered with.
                m_ScreenTipsManager.RegisterForEventNotification( m_EventHubKey );
            }

            // Broadcasts ApplyPreferences with empty values on this control's hub, so a hub key
            // must be set by load time.
            EventHubController.Instance[m_EventHubKey].Events[typeof( RallaLia.PKM.Framework.Events.ApplyPreferences )].Invoke( this, new RallaLia.PKM.Framework.Events.ApplyPreferences.Arguments( new RallaLia.PKM.Framework.Events.ApplyPreferences.Arguments.Values() ) );
        }

        /// <summary>
        /// Occurs when the control loses focus.
        /// </summary>
        /// <param name="e">Call argument.</param>
        protected override void OnLeave( System.EventArgs e )
        {
            base.OnLeave( e );

            // All callouts become permanent when the current tab is changed.
            if ( this.KnowledgeObjectContext != null )
            {
                // Needs a context; with none, leaving the control does nothing extra.
                this.KnowledgeObjectContext.CalloutManager.ApplyAllCalloutChanges();
            }
        }

        #endregion

        #region Public Methods

        public void OnBeforeSave( object sender, EventArgs args )
        {
            Precondition.ArgumentNotNull( m_PartGizmo, "m_PartGizmo" );
            // Requires a part gizmo, which exists whenever these handlers are attached, since the
            // context setter attaches them only after creating one.
            m_PartGizmo.RemoveFromScene();
        }

        public void OnAfterSave( object sender, EventArgs args )
        {
            Precondition.ArgumentNotNull( m_PartGizmo, "m_PartGizmo" );
            // Puts the gizmo back after the save that OnBeforeSave prepared.
            m_PartGizmo.InsertIntoScene();
        }

        #endregion

        #region RallaLia.PKM.Events.IEventAware Members

        bool RallaLia.PKM.Events.IEventAware.IsDisposed
        {
            // The explicit interface member maps to Control.IsDisposed.
            get { return this.IsDisposed; }
        }

        #endregion

        #region Private Event Handlers

        private void OnRenderCanvasResize( object sender, System.EventArgs e )
        {
            // Without a context there is no grid to refresh.
            if ( m_CurrentKnowledgeObjectContext == null )
            {
                return;
            }
            m_GridManager.UpdateGrid();
        }

        /// <summary>
        /// Attempts to select a part at the <paramref name="screenLocation"/> in the current
        /// rendercanvas.
        /// </summary>
        /// <param name="screenLocation">Mouse position in screen coordinates.</param>
        /// <returns>Whether proceeding mouse actions should be aborted.</returns>
        public bool MouseSelect( Point screenLocation )
        {
            Precondition.ArgumentNotNull( screenLocation, "screenLocation" );

            RallaLia.Extensibility.N3DServices.IWorkspaceObject target = null;

            // Overscaled VPCs are hidden only for the duration of the pick; the finally block
            // restores them even if picking throws.
            RallaLia.Extensibility.KnowledgeObject.IViewport viewport = this.KnowledgeObjectContext.ActiveViewport;
            viewport.HideOverscaledVPCs();
            try
            {
                // Picks in the active canvas's workspace, which may be a parts bin canvas rather
                // than the primary one.
                target = this.KnowledgeObjectContext.RenderCanvas.TargetWorkspace.SelectWorkspaceObject( screenLocation );
            }
            finally
            {
                viewport.ShowOverscaledVPCs();
            }

            // Ctrl is read live from Control.ModifierKeys, not from the event that led here.
            bool controlDown = ( Control.ModifierKeys & Keys.Control ) == Keys.Control;
            bool moveOrRotate = this.KnowledgeObjectContext.IsManipulationMode || this.KnowledgeObjectContext.IsRotationMode;

            // Outside manipulation and rotation modes the selection is untouched and false is
            // returned.
            if ( !moveOrRotate )
            {
                return false;
            }

            RallaLia.Extensibility.KnowledgeObject.ISelectionController selectionController = this.KnowledgeObjectContext.SelectionController;
            // In manipulation mode, a click on empty space without Ctrl clears the selection,
            // while Ctrl keeps it. A hit part is selected with Ctrl as the add flag, and a hit
            // that maps to no part changes nothing but still returns true.
            if ( target == null )
            {
                if ( !controlDown )
                {
                    selectionController.DeselectAll();
                }
            }
            else
            {
                RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyPartNode partNode = this.KnowledgeObjectContext.KnowledgeObject.AvailableParts.GetPart( target );
                if ( partNode != null )
                {
                    selectionController.SelectNode( partNode, controlDown );
                }
            }



            return true;
        }

        void ToggleAllControlsHandler( object sender, RallaLia.PKM.Framework.Events.ToggleAllControls.Arguments arguments )
        {
            // When all controls are disabled this flag cancels every context menu opening.
            this.m_ShowContextMenu = arguments.ValueObject.AllControlsEnabled;
        }

        void ConfigurationLoadedHandler( object sender, RallaLia.PKM.Framework.Events.ConfigurationLoaded.Arguments arguments )
        {
           // The control text follows the loaded configuration's name.
           this.Text = arguments.ValueObject.Configuration.Name;

           // If a bad file is opened the workspace is disposing manually during the load, need to recreate it if it does not exist
           if ( this.m_ConstraintGizmo == null )
           {
              // Recreated here because ClearConstraintGizmo or a failed load can leave it null.
              m_ConstraintGizmo = new ConstraintGizmoView( this );
           }
        }

        private DialogResult DisplayWarningDialog( string message )
        {
            // Returns the Yes or No the user picked; the caption is the application product name.
            return MessageBox.Show( message, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning );
        }

        private void DisplayErrorMessage( string errorMessage )
        {
            // Informational OK box with an asterisk icon and the product name as caption.
            MessageBox.Show( errorMessage, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
        }

        private void RenderCanvas_MouseDown( object sender, System.Windows.Forms.MouseEventArgs mouseArgument )
        {
            // Bitwise test, so a press that includes the right button with other buttons also
            // starts tracking.
            if ( ( mouseArgument.Button & System.Windows.Forms.MouseButtons.Right ) == System.Windows.Forms.MouseButtons.Right )
            {
                m_PointCache = new Point( mouseArgument.X, mouseArgument.Y );
                // Each right press starts a new gesture, so a previous drag's rotation state does
                // not block the menu.
                m_WorldRotationWithRightMouseButtonInUse = false;
            }
        }

        private void OnScreenTipsTimerTick( object sender, System.Timers.ElapsedEventArgs e )
        {
            // Cleared first so nothing this tick triggers restarts the timer before it finishes.
            m_ScreenTipsTimerActive = false;
            // If the threads don't match
            if( this.InvokeRequired )
            {
                // Call the function in the GUI thread so the screentips don't lock up the app.
                this.Invoke( new System.Timers.ElapsedEventHandler( this.OnScreenTipsTimerTick ), new object[] { sender, e } );
                return;
            }

            // Tips need a manager and an enabled tip box; otherwise the tick only rearms the
            // timer.
            if( m_ScreenTipsManager != null && m_ScreenTipsManager.ScreenTipsBox.Enabled )
            {
                RallaLia.Extensibility.N3DServices.IWorkspaceObject target = null;

                RallaLia.Extensibility.KnowledgeObject.IViewport viewport = this.KnowledgeObjectContext.ActiveViewport;
                viewport.HideOverscaledVPCs();
                try
                {
                    // Picks in the active configuration's workspace at the last primary canvas
                    // point, with the same VPC hiding as MouseSelect.
                    target = this.KnowledgeObjectContext.ActiveConfiguration.Workspace.SelectWorkspaceObject( m_MousePoint );
                }
                finally
                {
                    viewport.ShowOverscaledVPCs();
                }

                if( target != null )
                {
                    // Get the node that the workspace has selected.
                    RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyPartNode selectedNode = this.KnowledgeObjectContext.KnowledgeObject.AvailableParts.GetPart( target );

                    if( selectedNode != null )
                    {
                        // Call DisplayScreenTips with the mouse's current screen coordinates.
                        Point point = new Point( m_MousePoint.X, m_MousePoint.Y );
                        string id = selectedNode.ID;
                        // The tip is keyed by the part node ID and placed at the resting mouse
                        // point.
                        m_ScreenTipsManager.DisplayScreenTips( id, point );
                    }
                }
            }

            m_ScreenTipsTimerActive = true;
            // With AutoReset off, rearming here means tips are re-evaluated every 700 ms while the
            // mouse stays over the canvas.
            ResetScreenTipsTimer();
        }

        /// <summary>
        /// Hover does nothing; tips are driven by the timer instead.
        /// </summary>
        private void RenderCanvas_MouseHover( object sender, System.EventArgs unused )
        {
        }

        private void RenderCanvas_MouseLeave( object sender, System.EventArgs unused )
        {
            if ( m_ScreenTipsTimer != null )
            {
                // Leaving stops the timer; the next mouse move starts it again.
                m_ScreenTipsTimer.Stop();
            }
        }

        private void PrimaryCanvas_MouseMove( object sender, System.Windows.Forms.MouseEventArgs mouseArgument )
        {
            // Reset the screen tip timer.
            ResetScreenTipsTimer();

            m_MousePoint.X = mouseArgument.X;
            m_MousePoint.Y = mouseArgument.Y;

            if ( m_ScreenTipsManager != null )
            {
                // The tip box follows the cursor so a later tip appears where the mouse is.
                m_ScreenTipsManager.ScreenTipsBox.Location = new Point( mouseArgument.X, mouseArgument.Y );
            }

            // Only the primary canvas feeds screen tips; parts bin canvases call
            // RenderCanvas_MouseMove directly.
            RenderCanvas_MouseMove( sender, mouseArgument );
        }

        private void RenderCanvas_MouseMove(
            object sender,
            System.Windows.Forms.MouseEventArgs mouseArgument )
        {
            // Equality means only a pure right-button drag counts, unlike the bitwise test in
            // MouseDown.
            if ( mouseArgument.Button == System.Windows.Forms.MouseButtons.Right && m_PointCache != Point.Empty )
            {
                // Euclidean distance from the press point; once it exceeds the threshold the flag
                // stays set until the next right press.
                if ( Math.Sqrt( Math.Pow( mouseArgument.X - m_PointCache.X, 2 ) + Math.Pow( mouseArgument.Y - m_PointCache.Y, 2 ) ) > MinimumMouseMoveDistance )
                {
                    m_WorldRotationWithRightMouseButtonInUse = true;
                }
            }
        }

        private void RenderCanvas_MouseUp(
            object sender,
            System.Windows.Forms.MouseEventArgs unused )
        {
        }

        private void OnPasteShapeButtonClick( object sender, EventArgs e )
        {
            // The paste item is visible only when CanPaste is true, so a click with an empty
            // clipboard fails this check.
            Precondition.Check( m_DrawingUIController.CanPaste, "Cannot paste drawing with an empty clipboard." );
            m_DrawingUIController.PasteShapes();
        }

        private void OnEditingConstraintChanged()
        {
            if( this.EditingConstraintChanged != null )
            {
                // Sender is this control with empty arguments; listeners read ConstraintInEdit for
                // the new state.
                EditingConstraintChanged( this, System.EventArgs.Empty );
            }
        }

        #endregion

        #region Private Task Parts bin event handlers

        private void OnPartDraggingFromBin( object sender, PartDraggedEventArgs args )
        {
            //If this move was the first action in the undo buffer remove it
            if ( m_ParentSession.UndoRedoStack.GetUndoStack()[0].Description == MovePartsActionDescription )
            {
                // The pop goes through the UndoRedoManager instance keyed by the current context
                // ID.
                UndoRedoManager.Instance( this.m_CurrentKnowledgeObjectContext.ID ).PopUndoStackWithoutActing();
            }
        }

        private void OnPartDraggingToBin( object sender, PartDraggedEventArgs args )
        {
            // The same removal applies when a part is dragged into a bin.
            if ( m_ParentSession.UndoRedoStack.GetUndoStack()[0].Description == MovePartsActionDescription )
            {
                UndoRedoManager.Instance( this.m_CurrentKnowledgeObjectContext.ID ).PopUndoStackWithoutActing();
            }
        }

        void OnPartsBinContainerPartBinAdded( object sender, TaskPartsBinsContainer.TabPageAddRemoveEventArgs args )
        {
            //set contextmenu
            args.Page.ContextMenuStrip = m_ContextMenu;

            // A bin canvas must be a Control to be wired up.
            RallaLia.PKM.Diagnostics.Invariant.Check( args.PartBinCanvas is Control, "Unsupported type" );
            Control c = args.PartBinCanvas as Control;

            // Bin canvases get the press and drag handlers but not the primary move handler, so
            // right-drag rotation blocks the menu there too, but they feed no screen tips.
            c.MouseDown += new MouseEventHandler( RenderCanvas_MouseDown );
            c.MouseMove += new MouseEventHandler( RenderCanvas_MouseMove );
        }

        void OnPartsBinContainerPartBinRemoved( object sender, TaskPartsBinsContainer.TabPageAddRemoveEventArgs args )
        {
            RallaLia.PKM.Diagnostics.Invariant.Check( args.PartBinCanvas is Control, "Unsupported type" );
            Control c = args.PartBinCanvas as Control;

            // Unhooks exactly the two handlers added when the bin was created.
            c.MouseDown -= new MouseEventHandler( RenderCanvas_MouseDown );
            c.MouseMove -= new MouseEventHandler( RenderCanvas_MouseMove );
        }

        #endregion

        #region Hide/Show UI event handling

        private void ResetScreenTipsTimer()
        {
            // Does nothing while inactive, which covers the tick in progress and the time after
            // disposal.
            if( m_ScreenTipsTimerActive )
            {
                m_ScreenTipsTimer.Stop();
                m_ScreenTipsTimer.Start();
            }
        }

        private void InitializeTimer()
        {
            m_ScreenTipsTimer = new System.Timers.Timer();
            // One Elapsed per Start; the timer is not started here, and the first mouse move over
            // the primary canvas starts it.
            m_ScreenTipsTimer.AutoReset = false;
            m_ScreenTipsTimer.Interval = ScreenTipInterval;
            m_ScreenTipsTimer.Elapsed += new System.Timers.ElapsedEventHandler( OnScreenTipsTimerTick );
            // Called from both constructors, so tips are armed in either case.
            m_ScreenTipsTimerActive = true;
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_ContextMenu = new System.Windows.Forms.ContextMenuStrip( this.components );
            this.m_ContextViewButton = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.m_CenterPartsButton = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_AttachButton = new System.Windows.Forms.ToolStripMenuItem();
            this.m_AttachToButton = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_HideButton = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ShowHideToggleMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_PasteToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.m_PasteShapeButton = new System.Windows.Forms.ToolStripMenuItem();
            this.TaskSplitContainer = new System.Windows.Forms.SplitContainer();
            this.PartsBinContainer = new RallaLia.PKM.HierarchyTaskLinking.PartsBin.GUI.TaskPartsBinsContainer();
            this.m_CameraRotationControl = new RallaLia.PKM.Framework.UserInterface.CameraRotationControl();
            this.m_RenderCanvas = new RallaLia.PKM.Framework.ObjectManagement.RenderCanvas();
            this.m_ContextMenu.SuspendLayout();
            this.TaskSplitContainer.Panel1.SuspendLayout();
            this.TaskSplitContainer.Panel2.SuspendLayout();
            this.TaskSplitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ContextMenu
            // 
            this.m_ContextMenu.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.m_ContextViewButton,
            this.toolStripSeparator3,
            this.m_CenterPartsButton,
            this.toolStripSeparator1,
            this.m_AttachButton,
            this.m_AttachToButton,
            this.toolStripSeparator2,
            this.m_ShowHideToggleMenuItem,
            this.m_HideButton,
            this.m_PasteToolStripSeparator,
            this.m_PasteShapeButton} );
            this.m_ContextMenu.Name = "m_ContextMenu";
            this.m_ContextMenu.Size = new System.Drawing.Size( 139, 160 );
            this.m_ContextMenu.Opening += new System.ComponentModel.CancelEventHandler( this.m_ContextMenu_Opening );
            // 
            // m_ContextViewButton
            // 
            this.m_ContextViewButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.context_view;
            this.m_ContextViewButton.Name = "m_ContextViewButton";
            this.m_ContextViewButton.Size = new System.Drawing.Size( 138, 22 );
            this.m_ContextViewButton.Text = "&Context View";
            this.m_ContextViewButton.Click += new System.EventHandler( this.m_ContextViewButton_Click );
            this.m_ContextViewButton.ShortcutKeyDisplayString = "Ctrl+E";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size( 135, 6 );
            // 
            // m_CenterPartsButton
            // 
            this.m_CenterPartsButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Center;
            this.m_CenterPartsButton.Name = "CenterPartsButton";
            this.m_CenterPartsButton.Size = new System.Drawing.Size( 138, 22 );
            this.m_CenterPartsButton.Text = CenterPartMenuItemText;
            this.m_CenterPartsButton.ShortcutKeyDisplayString = "Ctrl+D";
            this.m_CenterPartsButton.Click += new System.EventHandler( this.OnCenterPartsButtonClick );
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size( 135, 6 );
            // 
            // m_AttachButton
            // 
            this.m_AttachButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.attach;
            this.m_AttachButton.Name = "m_AttachButton";
            this.m_AttachButton.Size = new System.Drawing.Size( 138, 22 );
            this.m_AttachButton.Text = "&Attach";
            this.m_AttachButton.ShortcutKeyDisplayString = "Ctrl+T";
            this.m_AttachButton.Click += new System.EventHandler( this.OnAttachButtonClicked );
            // 
            // m_AttachToButton
            // 
            this.m_AttachToButton.Name = "m_AttachToButton";
            this.m_AttachToButton.Size = new System.Drawing.Size( 138, 22 );
            this.m_AttachToButton.Text = "Attach &To";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size( 135, 6 );
            // 
            // m_ShowHideToggleMenuItem
            // 
            this.m_ShowHideToggleMenuItem.Name = "m_ShowHideToggleMenuItem";
            this.m_ShowHideToggleMenuItem.ShortcutKeyDisplayString = "Ctrl+H";
            this.m_ShowHideToggleMenuItem.Text = "Show/&Hide";
            this.m_ShowHideToggleMenuItem.Click += new System.EventHandler( this.OnShowHideToggleMenuItemClick );
            // 
            // m_HideButton
            // 
            this.m_HideButton.Name = "m_HideButton";
            this.m_HideButton.Size = new System.Drawing.Size( 138, 22 );
            this.m_HideButton.Text = "Hi&de";
            this.m_HideButton.Click += new System.EventHandler( this.m_HideButton_Click );
            // 
            // m_PasteToolStripSeparator
            // 
            this.m_PasteToolStripSeparator.Name = "m_PasteToolStripSeparator";
            this.m_PasteToolStripSeparator.Size = new System.Drawing.Size( 135, 6 );
            // 
            // m_PasteShapeButton
            // 
            this.m_PasteShapeButton.Name = "m_PasteShapeButton";
            this.m_PasteShapeButton.Size = new System.Drawing.Size( 138, 22 );
            this.m_PasteShapeButton.Text = "Paste";
            this.m_PasteShapeButton.Click += new System.EventHandler( this.OnPasteShapeButtonClick );
            // 
            // TaskSplitContainer
            // 
            this.TaskSplitContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TaskSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TaskSplitContainer.Location = new System.Drawing.Point( 0, 0 );
            this.TaskSplitContainer.Name = "TaskSplitContainer";
            // 
            // TaskSplitContainer.Panel1
            // 
            this.TaskSplitContainer.Panel1.Controls.Add( this.PartsBinContainer );
            this.TaskSplitContainer.Panel1MinSize = 32;
            // 
            // TaskSplitContainer.Panel2
            // 
            this.TaskSplitContainer.Panel2.Controls.Add( this.m_CameraRotationControl );
            this.TaskSplitContainer.Panel2.Controls.Add( this.m_RenderCanvas );
            this.TaskSplitContainer.Size = new System.Drawing.Size( 592, 350 );
            this.TaskSplitContainer.SplitterDistance = 0;
            this.TaskSplitContainer.SplitterWidth = 2;
            this.TaskSplitContainer.TabIndex = 8;
            // 
            // PartsBinContainer
            // 
            this.PartsBinContainer.BackColor = System.Drawing.SystemColors.Control;
            this.PartsBinContainer.ContextMenuEnabled = false;
            this.PartsBinContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PartsBinContainer.Location = new System.Drawing.Point( 0, 0 );
            this.PartsBinContainer.Name = "PartsBinContainer";
            this.PartsBinContainer.SelectedTask = ( RallaLia.Extensibility.KnowledgeObject.Tasks.ITask )null;
            this.PartsBinContainer.Size = new System.Drawing.Size( 0, 98 );
            this.PartsBinContainer.TabIndex = 0;
            this.PartsBinContainer.PartDraggingToBin += new System.EventHandler<RallaLia.PKM.HierarchyTaskLinking.PartsBin.GUI.PartDraggedEventArgs>( this.OnPartDraggingToBin );
            this.PartsBinContainer.PartBinAdded += new System.EventHandler<RallaLia.PKM.HierarchyTaskLinking.PartsBin.GUI.TaskPartsBinsContainer.TabPageAddRemoveEventArgs>( this.OnPartsBinContainerPartBinAdded );
            this.PartsBinContainer.PartDraggingFromBin += new System.EventHandler<RallaLia.PKM.HierarchyTaskLinking.PartsBin.GUI.PartDraggedEventArgs>( this.OnPartDraggingFromBin );
            this.PartsBinContainer.PartBinRemoved += new System.EventHandler<RallaLia.PKM.HierarchyTaskLinking.PartsBin.GUI.TaskPartsBinsContainer.TabPageAddRemoveEventArgs>( this.OnPartsBinContainerPartBinRemoved );
            // 
            // m_CameraRotationControl
            // 
            this.m_CameraRotationControl.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
            this.m_CameraRotationControl.Location = new System.Drawing.Point( 3, 239 );
            this.m_CameraRotationControl.Name = "m_CameraRotationControl";
            this.m_CameraRotationControl.TabIndex = 8;
            this.m_CameraRotationControl.Visible = false;
            // 
            // m_RenderCanvas
            // 
            this.m_RenderCanvas.AllowMultiplePartSelection = true;
            this.m_RenderCanvas.AllowPartSelection = true;
            this.m_RenderCanvas.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 58 ) ) ) ), ( (int)( ( (byte)( 50 ) ) ) ), ( (int)( ( (byte)( 53 ) ) ) ) );
            this.m_RenderCanvas.ContextMenuStrip = this.m_ContextMenu;
            this.m_RenderCanvas.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_RenderCanvas.DragAttachEnabled = false;
            this.m_RenderCanvas.ExplicitGroupedPartsSelectionEnabled = true;
            this.m_RenderCanvas.Font = new System.Drawing.Font( "Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.m_RenderCanvas.Location = new System.Drawing.Point( 0, 0 );
            this.m_RenderCanvas.ModeShortcutsEnabled = true;
            this.m_RenderCanvas.Name = "m_RenderCanvas";
            this.m_RenderCanvas.Size = new System.Drawing.Size( 590, 348 );
            this.m_RenderCanvas.TabIndex = 6;
            this.m_RenderCanvas.MouseMove += new System.Windows.Forms.MouseEventHandler( this.PrimaryCanvas_MouseMove );
            this.m_RenderCanvas.MouseDown += new System.Windows.Forms.MouseEventHandler( this.RenderCanvas_MouseDown );
            this.m_RenderCanvas.Resize += new System.EventHandler( this.OnRenderCanvasResize );
            this.m_RenderCanvas.MouseUp += new System.Windows.Forms.MouseEventHandler( this.RenderCanvas_MouseUp );
            this.m_RenderCanvas.MouseHover += new System.EventHandler( this.RenderCanvas_MouseHover );
            this.m_RenderCanvas.MouseLeave += new System.EventHandler( this.RenderCanvas_MouseLeave );
            // 
            // Workspace
            // 
            this.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 58 ) ) ) ), ( (int)( ( (byte)( 50 ) ) ) ), ( (int)( ( (byte)( 53 ) ) ) ) );
            this.ContextMenuStrip = this.m_ContextMenu;
            this.Controls.Add( this.TaskSplitContainer );
            this.Name = "Workspace";
            this.Size = new System.Drawing.Size( 592, 350 );
            this.m_ContextMenu.ResumeLayout( false );
            this.TaskSplitContainer.Panel1.ResumeLayout( false );
            this.TaskSplitContainer.Panel2.ResumeLayout( false );
            this.TaskSplitContainer.ResumeLayout( false );
            this.ResumeLayout( false );

        }
        #endregion

        private void m_ContextMenu_Opening(
            object sender,
            System.ComponentModel.CancelEventArgs argument )
        {
            // at G2.3 clients don't want to see the context menu from the 
            // workspace, when we are in the process of rotating the world.
            if ( !m_ShowContextMenu ||
                // At g2.8 we'll build a context menu for parts bin tasks
                // too, but there wasn't time for it.
                m_WorldRotationWithRightMouseButtonInUse ||
                m_CurrentKnowledgeObjectContext.PrimaryCanvas != m_CurrentKnowledgeObjectContext.RenderCanvas )
            {
                // The menu is cancelled when controls are disabled, after a rotation drag, or
                // while a canvas other than the primary one is active.
                argument.Cancel = true;
                return;
            }

            // at G2.4 we want to show the context menu even if there is no
            // part selected, to make the "create drawing" buttons available.
            bool shouldShowContextMenu = false;

            if ( this.RenderCanvas.AllowPartSelection )
            {
                // Selects what lies under the last right-press before items are computed, so
                // right-clicking a part makes it the selection the items describe; the return
                // value is ignored.
                MouseSelect( m_PointCache );
            }


            //this updates context visible buttons
            Hashtable availableActionsForPart = KnowledgeObjectContext.GetAvailableAction( m_PointCache );

            // The selected part nodes drive the center text, the attach items and
            // PopulateAttachToMenu.
            RallaLia.Extensibility.KnowledgeObject.IHierarchyNodeCollection selectedHierarchy
                = this.KnowledgeObjectContext.HierarchyRoot.Collect( NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes );

            // Setup center-parts button.
            m_CenterPartsButton.Text = selectedHierarchy.Count > 0 ? CenterPartMenuItemText : CenterModelMenuItemText;
            // Centering is offered only when the primary workspace holds the whole selected range.
            m_CenterPartsButton.Visible = KnowledgeObjectContext.PrimaryCanvas.TargetWorkspace.ContainsRange( selectedHierarchy );

            //we are in manipulation mode, rotation mode or comming into manipulation mode
            //which means we are now in a mode which allows the context view
            bool allowContextView =
                KnowledgeObjectContext.IsManipulationMode
                || KnowledgeObjectContext.IsRotationMode
                || KnowledgeObjectContext.IsRotateCameraMode
                || KnowledgeObjectContext.IsMoveCameraMode;

            m_ContextViewButton.Visible = allowContextView;
            // Any item that applies sets this flag; if none does, the opening is cancelled at the
            // end.
            shouldShowContextMenu |= allowContextView;

            // The check mark mirrors whether context view is on, and the click handler toggles it.
            m_ContextViewButton.Checked = KnowledgeObjectContext.IsInContextView;

            //we are in an mode which allows the manupulation of hierachical objects
            bool allowManipulationModeFunctionality = KnowledgeObjectContext.IsManipulationMode || KnowledgeObjectContext.IsRotationMode;

            // One value drives three Visible properties and the flag: manipulation or rotation
            // mode, a delete-part action at the point, and normal view. In manipulation mode,
            // normal view, with deletion available, the hide items show.
            shouldShowContextMenu |= m_HideButton.Visible
                = m_ShowHideToggleMenuItem.Visible
                = toolStripSeparator2.Visible
                = allowManipulationModeFunctionality && availableActionsForPart.Contains( RallaLia.PKM.Framework.ObjectManagement.Action.actionDeletePart ) && KnowledgeObjectContext.IsInNormalView;

            // If there is anything in the clipboard then add the paste button
            m_PasteShapeButton.Visible = m_PasteToolStripSeparator.Visible = m_DrawingUIController.CanPaste;
            shouldShowContextMenu |= m_PasteShapeButton.Visible;

            // Attach items appear in manipulation or rotation mode when at least one part is
            // selected.
            shouldShowContextMenu |= m_AttachButton.Visible = m_AttachToButton.Visible = toolStripSeparator1.Visible =
                allowManipulationModeFunctionality && selectedHierarchy.Count > 0;
            // Attach is enabled when CanAttachSelection finds something to attach; this also
            // counts toward showing the menu.
            shouldShowContextMenu |= m_AttachButton.Enabled = CanAttachSelection( m_CurrentKnowledgeObjectContext, selectedHierarchy );


            // The drop-down is rebuilt before its count is tested on the next line.
            PopulateAttachToMenu();
            // Attach To needs at least one target, the right mode and exactly one selected part.
            shouldShowContextMenu |= m_AttachToButton.Enabled =
                m_AttachToButton.DropDownItems.Count > 0 &&
                allowManipulationModeFunctionality &&
                selectedHierarchy.Count == 1;

            if ( !shouldShowContextMenu )
            {
                // Nothing applies, so no empty menu is shown.
                argument.Cancel = true;
            }
        }

        /// <summary>
        /// Static so other code can ask the same question without a Workspace.
        /// </summary>
        internal static bool CanAttachSelection( RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext context, RallaLia.Extensibility.KnowledgeObject.IHierarchyNodeCollection selectedHierarchy )
        {
            Precondition.ArgumentNotNull( selectedHierarchy, "selectedHierarchy" );
            Precondition.ArgumentNotNull( context, "context" );
            
            HierarchyPartNode unclassifiedPart = null;
            List<RallaLia.Extensibility.KnowledgeObject.Attachments.IAttachRelationship> oldattachments = new List<RallaLia.Extensibility.KnowledgeObject.Attachments.IAttachRelationship>();

            RallaLia.Extensibility.KnowledgeObject.IFrameworkWorkspace workspace = context.PrimaryCanvas.TargetWorkspace;
            // Only parts in the primary canvas's workspace are considered; the parameter is
            // reassigned locally.
            selectedHierarchy = selectedHierarchy.RemoveNodesNotInMainRenderCanvas( workspace );
            // Each value is cast to HierarchyPartNode, so the collection must hold only that type.
            foreach ( HierarchyPartNode part in selectedHierarchy.Values )
            {
                // A part with a primary parent relationship whose parent is in the workspace
                // contributes that relationship; a part with none is remembered, and the last such
                // part wins.
                var parentRel = context.PrimaryAttachRelationships.GetPrimaryRelationshipByChild( part.Part );
                if ( parentRel != null )
                {
                    if ( workspace.Contains( parentRel.Parent ) )
                    {
                        oldattachments.Add( parentRel );
                    }
                }
                else
                {
                    unclassifiedPart = part;
                }
            }

            var pairedOldUnoccupiedAttachments = context.ActiveAttachments.GetUnoccupiedAttachRelationships( oldattachments );
            // True if any collected relationship is unoccupied, or if the remembered part is not
            // attached. Example: one selected part with no primary relationship and not attached
            // gives true.
            return ( pairedOldUnoccupiedAttachments.Count > 0 )
                || ( unclassifiedPart != null && !unclassifiedPart.Attached );
        }

        private void PopulateAttachToMenu()
        {
            // Clean-up old list of menu items.
            m_AttachToButton.DropDownItems.Clear();

            //generate an attachment list from common classification
            RallaLia.Extensibility.KnowledgeObject.IHierarchyNodeCollection selectedHierarchy
                = this.KnowledgeObjectContext.HierarchyRoot.Collect( NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes );

            // Not exactly one part selected leaves the list empty; Opening then disables the item
            // because the count is zero.
            if ( selectedHierarchy.Count != 1 )
            {
                return;
            }

            //we could view parts from multiple classifications, only populate
            //the attachment list for the FIRST ONE
            RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyPartNode part = null;
            foreach ( RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyPartNode node in selectedHierarchy.Values )
            {
                // Takes the first node, and with one selected node that is the only one.
                part = node;
                // Cache this part for future use.
                m_AttachToButton.Tag = node;
                break;
            }

            //While we need to enable this feature for all the parts in the linking task,
            //we could only do that for classified parts.
            ICollection<RallaLia.Extensibility.KnowledgeObject.Attachments.IAttachRelationship> allattachs = null;
            // Classified parts list relationships by classification; others list those naming this
            // part as the child.
            if ( part.Part.IsClassified )
            {
                allattachs = this.KnowledgeObjectContext.AttachRelationships.GetAttachRelationships( part.Part.Classification );
            }
            else
            {
                //always  attach relationships include that of Printed Circuits and low classified CAD files.
                allattachs = this.KnowledgeObjectContext.AttachRelationships.GetAttachRelationshipsForChild( part.Part );
            }
            // Only relationships that are not yet occupied become menu items.
            ICollection<RallaLia.Extensibility.KnowledgeObject.Attachments.IAttachRelationship> attachments = this.KnowledgeObjectContext.ActiveAttachments.GetUnoccupiedAttachRelationships( allattachs );

            //generate a menu item for each attachment, required.
            RallaLia.Extensibility.KnowledgeObject.IFrameworkWorkspace workspace = this.KnowledgeObjectContext.PrimaryCanvas.TargetWorkspace;
            string text;

            ToolStripItem menuItem = null;
            foreach ( RallaLia.Extensibility.KnowledgeObject.Attachments.IAttachRelationship rel in attachments )
            {
                // Parents outside the primary workspace are skipped.
                if ( !workspace.Contains( rel.Parent ) )
                {
                    continue;
                }
                text = rel.Parent.Name;
                if ( rel.HasUserSpecifiedLocation )
                {
                    // A user-specified location is appended to the parent's name.
                    text = String.Format( AttachToFormatString, text, rel.Location );
                }

                // Add new menu item... This item will be used later on.
                menuItem = m_AttachToButton.DropDownItems.Add( text );
                // The click handler reads the relationship back from this Tag.
                menuItem.Tag = rel;
                menuItem.Click += new EventHandler( OnAttachToMenuItemClick );
            }

            if ( m_AttachToButton.DropDownItems.Count == 0 )
            {
                // Opening recomputes Enabled right after this call as well.
                m_AttachToButton.Enabled = false;
            }
        }
        /// <summary>
        /// Attach Relationship is stored in the Tag property of the MenuItem.
        /// </summary>
        private void OnAttachToMenuItemClick( object sender, EventArgs e )
        {
            // The sender must be a menu item carrying a relationship in its Tag.
            Precondition.Argument( sender is System.Windows.Forms.ToolStripItem, "invalid sender" );
            Precondition.Argument( ( sender as System.Windows.Forms.ToolStripItem ).Tag is RallaLia.Extensibility.KnowledgeObject.Attachments.IAttachRelationship, "invalid tag" );
            // The child part comes from the Tag cached by PopulateAttachToMenu.
            Precondition.Check( m_AttachToButton.Tag is RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyPartNode, "selected Part not populated n the attach to tag" ); //can make this an invariant 

            m_EventFiringManager.ChangeMouseCursor( System.Windows.Forms.Cursors.WaitCursor );

            RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyPartNode childPartNode = m_AttachToButton.Tag as RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyPartNode;
            RallaLia.Extensibility.KnowledgeObject.Attachments.IAttachRelationship attachment = ( sender as System.Windows.Forms.ToolStripItem ).Tag as RallaLia.Extensibility.KnowledgeObject.Attachments.IAttachRelationship;

            // Committed first and then pushed, so the undo stack only holds actions that have been
            // applied.
            AttachToPartAction action = new AttachToPartAction( this.KnowledgeObjectContext, childPartNode, attachment );
            action.Commit();

            m_ParentSession.UndoRedoStack.Push( action );

            // Cleanup cached items.
            m_AttachToButton.Tag = null;

            m_EventFiringManager.ChangeMouseCursor( Cursors.Default );
            // Marks the context modified and refreshes the UI so other views show the new
            // attachment.
            m_EventFiringManager.ContextModified( KnowledgeObjectContext, true );

            m_EventFiringManager.RefreshUserInterface();
        }

        private void m_ContextViewButton_Click( object sender, EventArgs e )
        {
            // Force toggle of contextView.
            RallaLia.PKM.Framework.ObjectManagement.KnowledgeObjectContext context = this.KnowledgeObjectContext;
            // A copy of the state flags is edited and then written back in one assignment.
            RallaLia.Extensibility.KnowledgeObject.KnowledgeObjectContextState newState = context.CurrentState;

            // If we are already in context view, turn it off.
            if ( context.IsInContextView )
            {
                // Turning context view off clears both the context-display and x-ray bits.
                newState &= ~( RallaLia.Extensibility.KnowledgeObject.KnowledgeObjectContextState.ViewContextDisplay | RallaLia.Extensibility.KnowledgeObject.KnowledgeObjectContextState.ViewModelInXRay );
            }
            else
            {
                // If we are in xray mode, switch off, and toggle on, context view.
                if ( context.IsInXRayView )
                {
                    newState &= ~RallaLia.Extensibility.KnowledgeObject.KnowledgeObjectContextState.ViewModelInXRay;
                }

                // Turning it on clears x-ray first, so the two views are not active together.
                newState |= RallaLia.Extensibility.KnowledgeObject.KnowledgeObjectContextState.ViewContextDisplay;
            }

            // Show nothing in context view.
            if ( ( newState & ( RallaLia.Extensibility.KnowledgeObject.KnowledgeObjectContextState.ViewContextDisplay | RallaLia.Extensibility.KnowledgeObject.KnowledgeObjectContextState.ViewModelInXRay ) )
                    != 0x00 && ( newState & ( RallaLia.Extensibility.KnowledgeObject.KnowledgeObjectContextState.ViewContextShowHidden | RallaLia.Extensibility.KnowledgeObject.KnowledgeObjectContextState.ViewContextShowVisible ) ) != 0x00 )
            {
                // Remove the other bits.
                newState &= ~RallaLia.Extensibility.KnowledgeObject.KnowledgeObjectContextState.ViewContextShowHidden;
                // Reached when display or x-ray is on and a show-hidden or show-visible bit is
                // set; both are cleared and replaced by the default bit, so entering context view
                // with ShowHidden set ends with ShowDefault.
                newState &= ~RallaLia.Extensibility.KnowledgeObject.KnowledgeObjectContextState.ViewContextShowVisible;
                // Set the default bit.
                newState |= RallaLia.Extensibility.KnowledgeObject.KnowledgeObjectContextState.ViewContextShowDefault;
            }

            // The state is written back once, and then change and refresh notifications follow.
            context.CurrentState = newState;

            m_EventFiringManager.ContextModified( KnowledgeObjectContext, true );
            m_EventFiringManager.RefreshUserInterface();
        }

        private void m_HideButton_Click( object sender, EventArgs e )
        {
            // Hide acts through the context, not through the selection gathered here.
            KnowledgeObjectContext.MakeInvisible();
        }

        private void OnShowHideToggleMenuItemClick( object sender, EventArgs e )
        {
            // The toggle inverts visibility where Hide only makes things invisible.
            KnowledgeObjectContext.ToggleVisible();
        }

        private void OnAttachButtonClicked( object sender, EventArgs e )
        {
            m_EventFiringManager.ChangeMouseCursor( System.Windows.Forms.Cursors.WaitCursor );

            // The selection is collected again at click time rather than reused from Opening.
            RallaLia.Extensibility.KnowledgeObject.IHierarchyNodeCollection selectedHierarchy
                 = this.KnowledgeObjectContext.HierarchyRoot.Collect( NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes );

            AttachPartsAction action = new AttachPartsAction( this.KnowledgeObjectContext, selectedHierarchy );
            action.Commit();

            // Pushed after Commit so undo reverses an action that has been applied.
            m_ParentSession.UndoRedoStack.Push( action );

            m_EventFiringManager.ChangeMouseCursor( System.Windows.Forms.Cursors.Default );
            m_EventFiringManager.ContextModified( KnowledgeObjectContext, true );

            // Process the necessary UI changes due to the attachments.
            m_EventFiringManager.RefreshUserInterface();
        }

        /// <summary>
        /// The ref flags build up across calls for several nodes; once both visible and invisible
        /// callouts are found, later nodes are not scanned.
        /// </summary>
        private void CheckNodeAttributes( RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.HierarchyNodeBase node, ref bool containsCallouts, ref bool containsVisibleCallouts, ref bool containsInvisibleCallouts )
        {
            Precondition.ArgumentNotNull( node, "node" );
            if ( !containsVisibleCallouts || !containsInvisibleCallouts )
            {
                foreach ( RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Callout callout in node.Details.Callouts )
                {
                    // Null callouts are skipped. A visible one and then a hidden one set all three
                    // flags to true.
                    if ( callout != null )
                    {
                        containsCallouts = true;
                        containsVisibleCallouts = containsVisibleCallouts || callout.IsVisible;
                        containsInvisibleCallouts = containsInvisibleCallouts || !callout.IsVisible;
                    }
                }
            }
        }

        private void OnCenterPartsButtonClick( object sender, EventArgs e )
        {
            Invariant.ObjectNotNull( m_CurrentKnowledgeObjectContext, "m_CurrentKnowledgeObjectContext" );

            // The same selection that chose the item text in Opening is collected again here and
            // passed to the primary viewport's active camera.
            m_CurrentKnowledgeObjectContext.PrimaryViewport.ActiveCamera.CenterParts( m_CurrentKnowledgeObjectContext, m_CurrentKnowledgeObjectContext.HierarchyRoot.Collect( NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes ) );
        }
    }
}
