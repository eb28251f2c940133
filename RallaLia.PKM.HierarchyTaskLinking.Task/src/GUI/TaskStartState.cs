using System;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.Extensibility.Producer;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.HierarchyTaskLinking.PartsBin;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI
{
    /// <summary>
    /// Summary description for TaskStartState.
    /// </summary>
    internal class TaskStartState : TaskStoryItem
    {
        // The start state (workspace snapshot) which kicks off the task
        Image m_Snapshot = null;

        // The task itself
        ITask m_Task = null;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// (Nullable) The key frame containing the viewpoint and any arrows or 
        /// vertex widgets to show
        /// </summary>
        public IKeyFrame CurrentKeyFrame
        {
            // Returns null if the task has no captured start state yet.
            get
            {
                Precondition.ObjectNotNull(m_Task, "m_Task");
                return m_Task.StartState;
            }
        }

        /// <summary>
        /// The task represented by this start state
        /// </summary>
        public ITask Task
        {
            get
            {
                return m_Task;
            }
        }

        // The start state of the pieces in the workspace, in a format that can be stored
        public override ICollection<ITaskPartsBinData> StartPartsBinState
        {
            get
            {
                return m_Task.InitialPartsBinState;
            }
        }

        // The start state of the workspace (the viewpoint)
        public override IKeyFrame StartState
        {
            get
            {
                return m_Task.StartState;
            }
        }
        // The end state of the task (the same as the start state as there
        // are no steps in a start state tile)
        public override IKeyFrame EndState
        {
            // A start tile holds no steps, so its end state is the same key frame as its start
            // state.
            get
            {
                return m_Task.StartState;
            }
        }
        // The end state of the pieces in the workspace, in a format that can be stored
        public override ICollection<ITaskPartsBinData> EndPartsBinState
        {
            // Matches StartPartsBinState, because no steps change the bins.
            get
            {
                Precondition.ObjectNotNull(m_Task, "m_Task");
                return m_Task.InitialPartsBinState;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskStartState"/> class.
        /// </summary>
        public TaskStartState() : 
            base()
        {
            SetAsStartState();
        }

        /// <summary>
        /// Initializes the tile
        /// </summary>
        /// <param name="context"></param>
        /// <param name="task"></param>
        public void Initialize(IKnowledgeObjectContext context, ITask task)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(task, "task");
            m_Context = context;
            m_Task = task;

            // If we haven't captured the viewpoint yet, capture
            // it from the current workspace
            if (m_Task.StartState == null)
            {
                m_Task.StartState = GetWorkspaceKeyFrame();
            }
            // Everything below invokes and renders StartState, so it must be set at this point.
            Invariant.ObjectNotNull(m_Task.StartState, "StartState");

            // Invoking the start state will start any animations playing (e.g. pulsing
            // arrows) or other active elements
            m_Task.StartState.Invoke();

            // Capture the screenshot from the workspace and add it as the surface of the tile
            CreateImage(true);
            RedrawThumb();
        }

        /// <summary>
        /// Recaptures the start state from the workspace into the data model (i.e. this tile
        /// represented by the story item)
        /// </summary>
        public void UpdateItemFromWorkspace()
        {
            Precondition.ObjectNotNull(m_Task, "m_Task");
            Precondition.ObjectNotNull(m_Context, "m_Context");

            // Release the resources from the current start-state (stops things like
            // daydreaming being in effect)
            if (m_Task.StartState != null)
            {
                m_Task.StartState.Dispose();
            }
            // Make a new viewpoint and attachment-points-as-used markup db. We set the state below
            m_Task.StartState = GetWorkspaceKeyFrame();

            // Capture the parts bin state
            IProducerHost host = m_Context.Host as IProducerHost;
            ICollection<ITaskPartsBin> bins = host.CurrentSession.PartBins;
            List<ITaskPartsBinData> binData = new List<ITaskPartsBinData>();
            foreach (ITaskPartsBin pb in bins)
            {
                // This doesn't set the selected state, but we can't do that because
                // the selection state may not be correct (spcially if a task child window is active, 
                // the selection may be set depending on whether the task's places are selectable
                // or not)
                binData.Add(pb.CurrentState);
            }
            m_Task.InitialPartsBinState = binData;

            // Capture the locked state
            List<string> assembliesLocked = new List<string>();
            // Collects the IDs of branch nodes that match both selectors combined with "&".
            foreach (IHierarchyBranchNode ht in m_Context.HierarchyRoot.Enumerate(NodeCollector.Selector.NodesWithDescendantsLocked & NodeCollector.Selector.BranchNodes))
            {
                assembliesLocked.Add(ht.ID);
            }
            m_Task.InitialLockedAssemblies = assembliesLocked;

            // The image is taken last, so the restore inside CreateImage uses the parts bin state
            // just captured.
            CreateImage(false);
            RedrawThumb();
        }

        /// <summary>
        /// Re-renders the tile from the stored start state without recapturing anything from the
        /// workspace.
        /// </summary>
        public override void UpdateThumbnails()
        {
            CreateImage(false);
            RedrawThumb();
        }

        /// <summary>
        /// Restores the task's start state in the workspace and captures a snapshot
        /// of it as an image
        /// </summary>
        private void CreateImage(bool isWorkspaceResized)
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ObjectNotNull(m_Task, "m_Task");

            // The parts bins are locked while the start state is restored into the workspace, and
            // the finally block unlocks them even if the restore or snapshot throws.
            TaskUtilities.LockWorkspacePartsBins(m_Context.PrimaryCanvas, (m_Context.Host as IProducerHost).CurrentSession.PartBins);
            try
            {
                // The previous snapshot is disposed before being replaced. If StartState is null,
                // m_Snapshot stays null, and LayoutThumbnail then shows the "not captured" label.
                if (m_Snapshot != null)
                {
                    m_Snapshot.Dispose();
                    m_Snapshot = null;
                }
                if (m_Task.StartState != null)
                {
                    TaskUtilities.RestoreStates(m_Context, m_Task.StartState, m_Task.InitialPartsBinState, (m_Context.Host as IProducerHost).CurrentSession.PartBins, false, true);
                    m_Snapshot = GetWorkspaceSnapshot(isWorkspaceResized);
                }

                // Re-reads the attachments from the piece locations that the restore has just set.
                m_Context.ActiveAttachments.InterpretUsingCurrentLocations();
            }
            finally
            {
                TaskUtilities.UnlockWorkspacePartsBins(m_Context.PrimaryCanvas, (m_Context.Host as IProducerHost).CurrentSession.PartBins);
            }
        }

        /// <summary>
        /// Lays out the contents of the tile and forces it to redraw
        /// </summary>
        private void RedrawThumb()
        {
            LayoutThumbnail();

            // Set the tile background image
            m_StartstateSnapshot.BackgroundImage = m_Snapshot;
        }

        /// <summary>
        /// Lays out the contents of the tile
        /// </summary>
        private void LayoutThumbnail()
        {
            // Don't show the highlighted command button
            m_QuestionBox.Visible = false;

            // The label is visible only when no snapshot could be taken, because the task had no
            // start state.
            m_StartstateNotCapturedLabel.Visible = (m_Snapshot == null);

            // Reads m_Task without a check, so Initialize must have run first.
            AccessibleName = m_Task.Name;
        }

        /// <summary>
        /// The start state belongs to the task and cannot be deleted (its delete button and menu
        /// item are hidden), so there is nothing to do.
        /// </summary>
        protected override void OnDeleteButtonClick(object sender, EventArgs e)
        {
        }

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
