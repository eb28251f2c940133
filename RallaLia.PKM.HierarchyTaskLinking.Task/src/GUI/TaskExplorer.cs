/*
 * A Windows Forms control that puts a toolbar (create task, move up, move down) above a
 * TaskViewPanel, which shows tasks and their steps as a tree. Each change in the tree's selection
 * is turned into a cached selected task plus a list of its selected steps, checked for
 * consistency, and announced through TreeSelectionChanged. m_CanSelectTask gates selection:
 * programmatic selections are cancelled until a task is created or added, or the user clicks a
 * node. Event-hub listeners, keyed by m_EventHubKey, enable and disable the control and handle
 * Ctrl+N. The designer starts the control disabled, so it stays inert until a ContextActivated or
 * ToggleAllControls event enables it.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.UserInterface.Controls;
using RallaLia.PKM.Framework.Events;
using RallaLia.Extensibility;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Producer.Tasks;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI
{
    /// <summary>
    /// The control displays/synchronizes task trees and is responsible for 
    /// displaying/updating steps pane. 
    /// </summary>
    public class TaskExplorer: UserControl, IEventAware, ITaskExplorer
    {
        /// <summary>
        /// Backing delegate for TreeSelectionChanged; both FireTreeSelectionChanged and
        /// OnSelectedTaskChanged invoke it.
        /// </summary>
        event EventHandler m_TreeSelectionChanged;
        public event EventHandler TreeSelectionChanged
        {
            add
            { m_TreeSelectionChanged += value; }
            remove
            { m_TreeSelectionChanged -= value; }
        }

        /// <summary>
        /// Gets the current selected task. Returns null if task is not selected.
        /// </summary>
        public ITask SelectedTask
        {
            get 
            {
                // Set to null when the context closes, the configuration changes or a task is
                // deleted, and while ProcessSelectionChanged rebuilds the selection.
                return m_SelectedTask;
            }
        }
        
        /// <summary>
        /// Gets the current selected TaskSteps. Always return an non null collection, 
        /// returns 0 count if steps are not selected.
        /// </summary>
        public IList<ITaskStep> SelectedTaskSteps
        {
            get 
            {
                // Returns the live list rather than a copy, so a caller holding it sees later
                // Clear and Add calls.
                return m_SelectedTaskSteps;
            }
        }

        #region IEventAware Interface
        #region Properties
        public object EventHubKey
        {
            get
            {
                // Null until RegisterForEventNotification runs, and null again after
                // UnregisterForEventNotification.
                return m_EventHubKey;
            }
        }

        bool IEventAware.IsDisposed
        {
            get
            {
                // Explicit interface member that forwards to Control.IsDisposed.
                return this.IsDisposed;
            }
        }
        #endregion // Properties

        #endregion

        /// <summary>
        /// A single instance for the control's lifetime that is only cleared and refilled, never
        /// replaced, which keeps SelectedTaskSteps non-null.
        /// </summary>
        private IList<ITaskStep> m_SelectedTaskSteps = new List<ITaskStep>();
        /// <summary>
        /// <see cref="TaskExplorer"/>
        /// </summary>
        public TaskExplorer()
        {
            //
            // Required for Windows Forms Designer support
            //
            InitializeComponent();

            //
            // We want the step view panel to be visible.
            //
            m_StepViewPanel.Visible = true;

            //
            // Set up the hook for the 'random' left-mouse-downs that start a drag operation.
            //
            m_StepViewPanel.TaskTreeView.BeforeSelect += new TreeViewCancelEventHandler(OnTreeBeforeSelect);
            m_StepViewPanel.TaskTreeView.MouseDown += new MouseEventHandler(OnTreeViewMouseDown);
            // Creating a task in the panel opens the selection gate, so the new node's
            // programmatic selection is not cancelled.
            m_StepViewPanel.TaskCreated += new EventHandler(OnTaskTreeNodeCreated);
            m_StepViewPanel.TaskTreeView.AfterSelect += new TreeViewEventHandler(OnTreeAfterSelect);
            // A deleted task drops the cached selection before the tree settles on a new node.
            m_StepViewPanel.TaskDeleted += new EventHandler(OnTaskDeleted);
            // The inner tree's focus is re-raised as this control's own GotFocus.
            m_StepViewPanel.TaskTreeView.GotFocus += new EventHandler(OnControlGotFocus);
        }

        #region Public commands
        /// <summary>
        /// Creates new Task and add to Task Tree. 
        /// </summary>
        internal void CreateTask()
        {
            Precondition.ObjectNotNull(m_StepViewPanel, "m_StepViewPanel");
            m_StepViewPanel.CreateTask();
        }

        /// <summary>
        /// Creates duplicate task from selected task.
        /// </summary>
        internal void CreateDuplicateTask()
        {
            Invariant.ObjectNotNull(m_StepViewPanel, "m_StepViewPanel");
            // m_SelectedTask may be null here; the panel receives whatever is cached.
            m_StepViewPanel.CreateDuplicateTask(m_SelectedTask);
        }
        
        internal void CombineTasks()
        {
            Invariant.ObjectNotNull(m_StepViewPanel, "m_StepViewPanel");
            m_StepViewPanel.CombineTasks();

        }
        
        /// <summary>
        /// Deletes selected Task from Task Tree.
        /// </summary>
        internal void DeleteSelectedTask()
        {
            Precondition.ObjectNotNull(m_StepViewPanel, "m_StepViewPanel");
            // Selecting the cached task first makes RemoveSelectedTask act on the task this
            // control reports, even if the tree's own selection has moved.
            m_StepViewPanel.SelectTask(m_SelectedTask);
            m_StepViewPanel.RemoveSelectedTask();
        }

        #endregion // Public commands

        #region Non-public methods

        #region IEventAware
        public void RegisterForEventNotification(object eventHubKey)
        {
            // Registering again under a new key first removes the listeners from the old hub, so
            // handlers are not attached twice.
            if( m_EventHubKey != null )
            {
                UnregisterForEventNotification(m_EventHubKey);
            }

            m_StepViewPanel.RegisterForEventNotification(eventHubKey);
            
            m_EventHubKey = eventHubKey;

            // Looks up the hub for the stored key; the invariant requires that a hub exists for
            // it.
            EventHub hub = EventHubController.Instance[ m_EventHubKey ];
            Invariant.ObjectNotNull(hub, "hub");
            hub.RegisterAsListenerForEvent( typeof( ToggleAllControls ),            new ToggleAllControls.Delegate( this.OnToggleAllControls ) );
            hub.RegisterAsListenerForEvent( typeof( KeyDown ),                      new KeyDown.Delegate( this.OnKeyDown ) );
            hub.RegisterAsListenerForEvent( typeof( ContextClosed ),                new ContextClosed.Delegate( this.OnContextClosed ) );
            hub.RegisterAsListenerForEvent( typeof( ContextActivated ),             new ContextActivated.Delegate( this.OnContextActivated ) );
            hub.RegisterAsListenerForEvent( typeof( ConfigurationChanged ),         new ConfigurationChanged.Delegate( this.OnConfigurationChanged ) );
        }

        public void UnregisterForEventNotification(object eventHubKey)
        {
            // The key passed in, not the stored one, picks the hub whose listeners are removed.
            // New delegates built from the same method and target compare equal in .NET, which
            // lets them stand for the ones added at registration.
            m_EventHubKey = eventHubKey;
            m_StepViewPanel.UnregisterForEventNotification(eventHubKey);

            EventHub hub = EventHubController.Instance[ m_EventHubKey ];
            Invariant.ObjectNotNull(hub, "hub");
            hub.UnRegisterAsListenerForEvent( typeof( ToggleAllControls ),            new ToggleAllControls.Delegate( this.OnToggleAllControls ) );
            hub.UnRegisterAsListenerForEvent( typeof( KeyDown ),                      new KeyDown.Delegate( this.OnKeyDown ) );
            hub.UnRegisterAsListenerForEvent( typeof( ContextClosed ),                new ContextClosed.Delegate( this.OnContextClosed ) );
            hub.UnRegisterAsListenerForEvent( typeof( ContextActivated ),             new ContextActivated.Delegate( this.OnContextActivated ) );
            hub.UnRegisterAsListenerForEvent( typeof( ConfigurationChanged ),         new ConfigurationChanged.Delegate( this.OnConfigurationChanged ) );

            // Clearing the key stops a later RegisterForEventNotification from unregistering a
            // second time.
            m_EventHubKey = null;
        }

        #endregion // IEventAware

        /// <summary>
        /// Opens the selection gate before adding, so OnTreeBeforeSelect does not cancel the
        /// programmatic selection. When selectTask is true, subscribers are notified from
        /// ProcessSelectionChanged and again from OnSelectedTaskChanged, so they can receive
        /// TreeSelectionChanged twice.
        /// </summary>
        public void AddTask(ITask task, bool selectTask)
        {
            Precondition.ArgumentNotNull(task, "task");
            Precondition.ObjectNotNull(m_StepViewPanel, "m_StepViewPanel");
            // tells everyone this guy wants to be able to select a task.
            this.m_CanSelectTask = true;

            m_StepViewPanel.AddNewTask(task, selectTask);
            if (selectTask)
            {
                UpdateSelection();
                OnSelectedTaskChanged();
            }
        }

        /// <summary>
        /// Changes only the panel; the cached task and steps here are refreshed through the tree's
        /// AfterSelect handler.
        /// </summary>
        internal void SychronizeSelection(ITask activeTask, IList<ITaskStep> selectedSteps)
        {
            Precondition.ArgumentNotNull(activeTask, "activeTask");
            Precondition.ArgumentNotNull(selectedSteps, "selectedSteps");
            m_StepViewPanel.SychronizeSelection(activeTask, selectedSteps);
        }
        
        internal void RePopulateSelectedTask()
        {
            Precondition.ObjectNotNull(m_StepViewPanel, "m_StepViewPanel");
            // Needs a selected task; it is null after the context closes, the configuration
            // changes or a task is deleted.
            Precondition.ObjectNotNull(m_SelectedTask, "m_SelectedTask");
            m_StepViewPanel.RePopulateSelectedTask(m_SelectedTask);
        }

        /// <summary>
        /// Check whether the taskTreeView contains the targetTask.
        /// </summary>
        /// <param name="targetTask">targetTask.</param>
        internal bool ContainsTask(ITask targetTask)
        {
            Precondition.ArgumentNotNull(targetTask, "targetTask");
            Invariant.ObjectNotNull(m_StepViewPanel , "m_StepViewPanel");
            return m_StepViewPanel.ContainsTask(targetTask);
        }
        
        #region Event handlers

        void OnControlGotFocus(object sender, EventArgs e)
        {
            // Bubbles focus from the tree and toolstrip up to this control's GotFocus subscribers.
            this.OnGotFocus(e);
        }

        void OnToggleAllControls( object sender, ToggleAllControls.Arguments args )
        {
            this.Enabled = args.ValueObject.AllControlsEnabled;
        }

        void OnContextClosed( object sender, ContextClosed.Arguments unused )
        {
            // Disable this control.
            this.Enabled = false;
            // Closing the gate makes programmatic selections cancelled again until the user clicks
            // a node or a task is created or added.
            m_CanSelectTask = false;
            m_SelectedTask = null;
            m_SelectedTaskSteps.Clear();
        }

        void OnContextActivated( object sender, ContextActivated.Arguments unused )
        {
            this.Enabled = true;
        }

        // this event sent from the top-level (NPLannerUserControl)
        // is a sign that most-likely the entire task data has been replaced
        // (i.e. read in from a file, database, or app-initialized)
        // so, our HMS selected task is abandoned.
        void OnConfigurationChanged( object sender, ConfigurationChanged.Arguments unused )
        {
            // clear out whatever was selected - about to be stale...
            m_SelectedTask = null;
        }

        /// <summary>
        /// Acts only when focus is inside this control and no other listener has handled the key.
        /// </summary>
        void OnKeyDown(object sender, KeyDown.Arguments args)
        {
            if (false == this.ContainsFocus)
                return;

            // Ctrl+N matches exactly, so Ctrl+Shift+N is ignored; setting Handled stops later hub
            // listeners from acting on it too.
            if (args.Handled)
                return;
            
            //we check for CTrl + N here because the tool is not yet docked
            //and we cannot use app's message filter to do so.. we do it
            //manually here. tricky isn't it?
            if (args.ValueObject.KeysPressed == (Keys.N | Keys.Control))
            {
                m_StepViewPanel.CreateTask();
                args.Handled = true;
            }
        }

        /// <summary>
        /// Clicks on empty toolstrip space give the toolstrip focus, which then re-raises this
        /// control's GotFocus through OnControlGotFocus.
        /// </summary>
        void OnToolStripClick(object sender, EventArgs e)
        {
            // Semmingly, the toolstrip is not responsible for 
            // setting focus to this control. This forces the issue...
            m_ToolStrip.Focus();
        }
    
        /// <summary>
        /// Adds a task to the task tree.
        /// </summary>
        void OnAddTaskButtonClick(object sender, EventArgs e)
        {
            m_StepViewPanel.CreateTask();
        }

        void OnMoveDownClicked(object sender, EventArgs e)
        {
            m_StepViewPanel.MoveSelectedItemDown();
        }

        void OnMoveUpClicked(object sender, EventArgs e)
        {
            m_StepViewPanel.MoveSelectedItemUp();
        }
        
        /// <summary>
        /// Updates my own selection-knowledge.
        /// </summary>
        void OnTaskDeleted(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_StepViewPanel, "m_StepViewPanel");

            m_SelectedTask = null;
            m_SelectedTaskSteps.Clear();
            
            // The cache is rebuilt here only when no node remains selected. Otherwise it stays
            // empty until the next AfterSelect or UpdateSelection.
            if (m_StepViewPanel.TaskTreeView.SelectedNode == null )
            {
                ProcessSelectionChanged();
            }
        }

        /// <summary>
        /// Handles the OnTaskCreated event received from the TaskViewPanel
        /// </summary>
        void OnTaskTreeNodeCreated(object sender, EventArgs e)
        {
            m_CanSelectTask = true;
        }

        void OnTreeViewMouseDown(object sender, MouseEventArgs e)
        {
            if (false == m_CanSelectTask)
            {
                // Hit-tests the current cursor position in tree client coordinates; a click on
                // empty tree space leaves the gate closed.
                TreeViewHitTestInfo hitTestInfo = m_StepViewPanel.TaskTreeView.HitTest(m_StepViewPanel.TaskTreeView.PointToClient(Control.MousePosition));
                if (hitTestInfo.Node != null)
                {
                    m_CanSelectTask = true;
                }
            }
        }

        void OnTreeBeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // Only selections with Action Unknown, meaning they came from code rather than mouse
            // or keyboard, are cancelled while the gate is closed.
            if (e.Action == TreeViewAction.Unknown && !m_CanSelectTask)
            {
                e.Cancel = true;
            }
        }

        void OnTreeAfterSelect(object sender, TreeViewEventArgs e)
        {
            UpdateSelection();
        }
        #endregion // Event handlers

        #region Private helper methods
        /// <summary>
        /// Updates the state of task explorer when a selection changes within it.
        /// </summary>
        void UpdateSelection()
        {
            // Rebuilds the cache and raises the event before the panel's property explorer is
            // refreshed.
            ProcessSelectionChanged();
            m_StepViewPanel.UpdatePropertyExplorer();
        }

        void ProcessSelectionChanged()
        {
            // With nothing selected, m_SelectedTask is kept while the steps are still cleared.
            if( 0 < m_StepViewPanel.TaskTreeView.SelectedNodes.Count )
            {
                // Clear out m_SelectedTask if the selection mechanics are dictating
                //  that we are in the process of updating the selection...
                
                // Assert: this is the moment wherein a slection refresh is occuring.  Thus
                //  we cannot trust this value and it should be set to false...

                // If we can trust this value and it is set, then 'Task N' does not update to 
                //  'Task N ', and editing has not occurred...
                m_SelectedTask = null;
            }

            m_SelectedTaskSteps.Clear();

            // Example: nodes {step s1 of A, task B} first set A through GetParentTask and then
            // overwrite it with B, leaving steps [s1]; the invariant below then fails unless B's
            // StepList contains s1. With several task nodes, the last one wins.
            foreach( TreeNode selectedNode in m_StepViewPanel.TaskTreeView.SelectedNodes )
            {
                if( selectedNode.Tag is ITask )
                {
                    m_SelectedTask = (selectedNode.Tag as ITask);
                }
                else // It is a step.
                {
                    m_SelectedTaskSteps.Add(selectedNode.Tag as ITaskStep);

                    if( m_SelectedTask == null )
                    {
                        m_SelectedTask = TaskViewPanel.GetParentTask(selectedNode);
                    }
                }
            }

            // Checked before any notification, so subscribers only see a task-and-steps pair that
            // passed IsTreeSelectionValid.
            Invariant.Check(IsTreeSelectionValid(), "The current tree selections represent an invalid state.");

            FireTreeSelectionChanged();
            
            // With no selected node the move buttons keep their previous enabled state.
            if(m_StepViewPanel.TaskTreeView.SelectedNode != null)
            {
                UpdateOrderButtons(m_StepViewPanel.TaskTreeView.SelectedNode);
            }
        }

        /// <summary>
        /// Reordering is offered only for tasks, and indexes are compared with the root Nodes
        /// count. Example: three tasks at index 0 give Up off and Down on; index 2 gives Up on and
        /// Down off. Any step disables both buttons.
        /// </summary>
        void UpdateOrderButtons(TreeNode selectedNode)
        {
            if ( (selectedNode == null) || (selectedNode.Tag is ITaskStep ))
            {
                m_MoveUp.Enabled = false;
                m_MoveDown.Enabled = false;
                return;
            }

            m_MoveUp.Enabled = (selectedNode.Index == 0) ? false : true;
            m_MoveDown.Enabled = (m_StepViewPanel.TaskTreeView.Nodes.Count == 0) 
                                    || (selectedNode.Index >= (m_StepViewPanel.TaskTreeView.Nodes.Count-1)) 
                                    ? false 
                                    : true;
        }

        void FireTreeSelectionChanged()
        {
            if (m_TreeSelectionChanged != null)
            {
                m_TreeSelectionChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Valid when there is no task and no steps, or when every selected step is in the task's
        /// StepList. A task with zero steps selected is also valid.
        /// </summary>
        bool IsTreeSelectionValid()
        {
            Invariant.ObjectNotNull(m_SelectedTaskSteps, "m_SelectedTaskSteps");
            if(m_SelectedTask == null)
            {
                return m_SelectedTaskSteps.Count == 0;
            }

            //otherwise, lets build a collection from the steps in the list.
            foreach (ITaskStep step in m_SelectedTaskSteps)
            {
                Invariant.ObjectNotNull(m_SelectedTask.StepList, "m_SelectedTask.StepList");
                if (m_SelectedTask.StepList.Contains(step) == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Raises the same event as FireTreeSelectionChanged; AddTask calls it after
        /// UpdateSelection.
        /// </summary>
        void OnSelectedTaskChanged()
        {
            if (m_TreeSelectionChanged != null)
            {
                m_TreeSelectionChanged(this, EventArgs.Empty);
            }
        }
        #endregion // Private helper methods

        #endregion // Non-public methods

        #region Methods for designer

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the designer's container only on an explicit Dispose; finalizer calls go
			// straight to the base class.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
            
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskExplorer));
			this.m_ToolStrip = new System.Windows.Forms.ToolStrip();
			this.m_AddTaskButton = new System.Windows.Forms.ToolStripButton();
			this.m_StepViewPanel = new TaskViewPanel();
			this.m_MoveDown = new System.Windows.Forms.ToolStripButton();
			this.m_MoveUp = new System.Windows.Forms.ToolStripButton();
			this.m_ToolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_ToolStrip
			// 
			this.m_ToolStrip.AllowMerge = false;
			this.m_ToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.m_ToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_AddTaskButton,
            this.m_MoveDown,
            this.m_MoveUp});
			this.m_ToolStrip.Location = new System.Drawing.Point(8, 8);
			this.m_ToolStrip.Name = "m_ToolStrip";
			this.m_ToolStrip.Dock = DockStyle.Top;
			this.m_ToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.m_ToolStrip.Size = new System.Drawing.Size(224, 29);
			this.m_ToolStrip.TabIndex = 0;
			this.m_ToolStrip.Click += new System.EventHandler(this.OnToolStripClick);
			this.m_ToolStrip.GotFocus += new System.EventHandler(this.OnControlGotFocus);
			// 
			// m_AddTaskButton
			// 
			this.m_AddTaskButton.AutoSize = false;
			this.m_AddTaskButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_AddTaskButton.Image = Properties.Resources.Create_Task;
			this.m_AddTaskButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.m_AddTaskButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_AddTaskButton.Name = "m_AddTaskButton";
			this.m_AddTaskButton.Size = new System.Drawing.Size(26, 26);
			this.m_AddTaskButton.Text = "Create Task";
			this.m_AddTaskButton.ToolTipText = "Create Task (Ctrl+N)";
			this.m_AddTaskButton.Click += new System.EventHandler(this.OnAddTaskButtonClick);
			// 
			// m_MoveDown
			// 
			this.m_MoveDown.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.m_MoveDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_MoveDown.Image = Properties.Resources.MoveDown;
			this.m_MoveDown.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_MoveDown.Name = "m_MoveDown";
			this.m_MoveDown.Size = new System.Drawing.Size(23, 26);
			this.m_MoveDown.Text = "Move Down";
			this.m_MoveDown.Click += new System.EventHandler(this.OnMoveDownClicked);
			// 
			// m_MoveUp
			// 
			this.m_MoveUp.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.m_MoveUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_MoveUp.Image = Properties.Resources.MoveUp;
			this.m_MoveUp.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_MoveUp.Name = "m_MoveUp";
			this.m_MoveUp.Size = new System.Drawing.Size(23, 26);
			this.m_MoveUp.Text = "Move Up";
			this.m_MoveUp.Click += new System.EventHandler(this.OnMoveUpClicked);
			// 
			// m_StepViewPanel
			// 
			this.m_StepViewPanel.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
			this.m_StepViewPanel.Location = new System.Drawing.Point(8, 40);
			this.m_StepViewPanel.Dock = DockStyle.Fill;
			this.m_StepViewPanel.Name = "m_StepViewPanel";
			this.m_StepViewPanel.Size = new System.Drawing.Size(224, 320);
			this.m_StepViewPanel.TabIndex = 1;
			// 
			// TaskExplorer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_StepViewPanel);
			this.Controls.Add(this.m_ToolStrip);
			this.Enabled = false;
			this.Name = "TaskExplorer";
			this.Padding = new System.Windows.Forms.Padding(1, 1, 1, 2);
			this.Size = new System.Drawing.Size(240, 368);
			this.m_ToolStrip.ResumeLayout(false);
			this.m_ToolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
            
		}
        #endregion
    
	    #endregion // Methods for designer

	    #region Members
		IContainer components = null;
		ToolStrip m_ToolStrip;
		ToolStripButton m_AddTaskButton;
	    /// <summary>
	    /// Key of the hub whose events this control currently listens to.
	    /// </summary>
	    object m_EventHubKey = null;
		/// <summary>
		/// Selection gate that OnTreeBeforeSelect reads. It is set by AddTask, task creation and
		/// clicks on a node, and cleared only when the context closes.
		/// </summary>
		bool m_CanSelectTask = false;
		TaskViewPanel m_StepViewPanel;
		/// <summary>
		/// Cached task behind the current tree selection; for step-only selections it is the first
		/// step's parent task.
		/// </summary>
		RallaLia.Extensibility.KnowledgeObject.Tasks.ITask m_SelectedTask = null;
        private ToolStripButton m_MoveUp;
        private ToolStripButton m_MoveDown;
        #endregion // Members

        #region ITaskExplorer interface implementation
        /// <summary>
        /// Explicit interface members forward to the inherited Control members of the same name.
        /// </summary>
        bool ITaskExplorer.Focus()
        {
            return this.Focus();
        }

        void ITaskExplorer.Hide()
        {
            this.Hide();
        }

        bool ITaskExplorer.Enabled
        {
            get { return this.Enabled; }
            set { this.Enabled = value; }
        }

        /// <summary>
        /// Subscriptions go straight to Control.EnabledChanged, so handlers fire on every Enabled
        /// change, including those from hub events.
        /// </summary>
        event EventHandler ITaskExplorer.EnabledChanged
        {
            add { this.EnabledChanged += value; }
            remove { this.EnabledChanged -= value; }
        }
        #endregion
    }
}
