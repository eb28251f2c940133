using System;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.N3DServices;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

using RallaLia.Extensibility.Plugins.Tasks;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard.ContextMenus
{
    /// <summary>
    /// A tool strip menu item that contains embedded menu items 
    /// to capture options
    /// </summary>
    public class CaptureOptionMenuItems : ToolStripMenuItem
    {
        // Type of capture for which to prepare the menu items
        public enum CaptureTarget
        {
            Workspace,
            PartsBins
        }

        #region Private Member Variables

        // Handlers of the capture flow visibilities click event
        private EventHandler m_CaptureFlowVisibilitiesClick;

        // Required designer variable
        private System.ComponentModel.IContainer components = null;

        // Capture option menu items
        private ToolStripMenuItem m_ViewItem;
        private ToolStripMenuItem m_SelectedPartPositionItem;
        private ToolStripMenuItem m_SelectedPartVisibilityItem;
        private ToolStripMenuItem m_FlowVisibilitiesItem;
        private ToolStripSeparator m_AbovePartPositionSeparator;
        private ToolStripSeparator m_AboveFlowVisibilitySeparator;

        #endregion Private Member Variables

        #region Public Events

        public event EventHandler CaptureViewClick;
        public event EventHandler CaptureSelectedPartPositionClick;
        public event EventHandler CaptureSelectedPartVisibilityClick;
        public event EventHandler CaptureFlowVisibilitiesClick
        {
            add
            {
                m_CaptureFlowVisibilitiesClick += value;
                // Subscribing is what makes the Flow Visibilities option appear; any subscriber
                // shows it, even if added twice.
                m_FlowVisibilitiesItem.Visible = true;
                m_AboveFlowVisibilitySeparator.Visible = true;
            }
            remove
            {
                m_CaptureFlowVisibilitiesClick -= value;
                // Hides the item and its separator only when the last subscriber is removed; a
                // remove for a handler never added still hides them when none remain.
                m_FlowVisibilitiesItem.Visible = (m_CaptureFlowVisibilitiesClick != null);
                m_AboveFlowVisibilitySeparator.Visible = m_FlowVisibilitiesItem.Visible;
            }
        }

        #endregion Public Events

        #region Constructor

        public CaptureOptionMenuItems()
        {
            // Standard initialization
            InitializeComponent();

            // Hook up the click events for the capture options
            m_ViewItem.Click += new EventHandler(OnViewItemClick);
            m_SelectedPartPositionItem.Click += new EventHandler(OnSelectedPartPositionItemClick);
            m_SelectedPartVisibilityItem.Click += new EventHandler(OnSelectedPartVisibilityItemClick);

            // Kept hidden until a CaptureFlowVisibilitiesClick subscriber exists, since clicking
            // it would otherwise do nothing.
            m_FlowVisibilitiesItem.Visible = false;
            m_AboveFlowVisibilitySeparator.Visible = false;
            m_FlowVisibilitiesItem.Click += new EventHandler(OnFlowVisibilitiesItemClick);
        }

        #endregion Constructor

        #region Internal Methods

        /// <summary>
        /// Returns true when at least one capture item ends up enabled; when the board does not
        /// allow step state manipulation nothing is changed and false is returned.
        /// </summary>
        internal bool PrepareMenuItems(CaptureTarget captureTarget, TaskStoryBoard currentBoard, IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(currentBoard, "currentBoard");
            Precondition.ArgumentNotNull(context, "context");

            // Return value
            bool result = false;

            // If the current story board should allow manipulation of step states
            if (currentBoard.ShouldAllowManipulateStepStates)
            {
                // Precondition
                Invariant.ObjectNotNull(currentBoard.SelectedItems, "currentBoard.SelectedItems");

                // Indicates if it is safe to capture the view
                bool safeToCaptureView = true;

                // For each selected item
                foreach (TaskStoryItem item in currentBoard.SelectedItems)
                {
                    Invariant.Check((item is TaskStoryStep) || (item is TaskStartState),
                        "The selected item must be a task story step or a task start state");

                    // A workspace capture needs every selected item to have a start state; one
                    // missing start state disables the view capture.
                    if ((captureTarget == CaptureTarget.Workspace) &&
                        (item.StartState == null))
                    {
                        safeToCaptureView = false;
                    }
                    else if (captureTarget == CaptureTarget.PartsBins)
                    {
                        // A parts bin capture needs each bin's Parts and PartsVisibility to be
                        // set; the inner break only leaves the bin loop, and the check below then
                        // leaves the item loop.
                        foreach (ITaskPartsBinData taskPartsBinData in item.StartPartsBinState)
                        {
                            if (taskPartsBinData.Parts == null ||
                                taskPartsBinData.PartsVisibility == null)
                            {
                                safeToCaptureView = false;

                                // Break out of the loop
                                break;
                            }
                        }
                    }

                    // If it is not safe to capture the view
                    if (!safeToCaptureView)
                    {
                        // Break out of the loop
                        break;
                    }
                }

                // Enable the menu items based on whether it is safe to capture the view
                result |= m_ViewItem.Enabled = safeToCaptureView;

                // Indicates if it is safe to capture the selected part
                bool safeToCaptureSelectedParts = false;

                // For each hierarchy part
                IHierarchyNodeCollection hierarchyPartList =
                    context.HierarchyRoot.Collect(
                        NodeCollector.Selector.PartNodes & NodeCollector.Selector.SelectedNodes);
                // The collection is read through IDictionary values, so each entry is expected to
                // be a HierarchyPartNode; an empty selection leaves the part items disabled.
                foreach (HierarchyPartNode hierarchyPart in hierarchyPartList.Values)
                {
                    // Determine if the part is in the workspace
                    bool partInWorkspace = context.PrimaryCanvas.TargetWorkspace.Contains(hierarchyPart.Part);

                    // For the workspace, one selected part inside the workspace is enough; for
                    // parts bins, one selected part outside it is enough.
                    if ((captureTarget == CaptureTarget.Workspace) && partInWorkspace)
                    {
                        // Set flag
                        safeToCaptureSelectedParts = true;

                        break;
                    }
                    else if ((captureTarget == CaptureTarget.PartsBins) && !partInWorkspace)
                    {
                        // Set flag
                        safeToCaptureSelectedParts = true;

                        break;
                    }
                }

                // Enable the menu items based on whether it is safe to capture the views
                result |= m_SelectedPartPositionItem.Enabled =
                    m_SelectedPartVisibilityItem.Enabled =
                    safeToCaptureView ? safeToCaptureSelectedParts : false;
            }

            // Return the result
            return result;
        }

        #endregion Internal Methods

        #region Event Handlers

        /// <summary>
        /// Event called when the view item gets clicked.
        /// </summary>
        private void OnViewItemClick(object sender, EventArgs e)
        {
            // If the capture view click event was assigned
            if (CaptureViewClick != null)
            {
                // Fire the capture view click event
                CaptureViewClick(this, null);
            }
        }

        /// <summary>
        /// Event called when the selected part position item gets clicked.
        /// </summary>
        private void OnSelectedPartPositionItemClick(object sender, EventArgs e)
        {
            // If the capture selected part position click event was assigned
            if (CaptureSelectedPartPositionClick != null)
            {
                // Fire the capture selected part position click event
                CaptureSelectedPartPositionClick(this, null);
            }
        }

        /// <summary>
        /// Event called when the selected part visibility item gets clicked.
        /// </summary>
        private void OnSelectedPartVisibilityItemClick(object sender, EventArgs e)
        {
            // If the capture selected part visibility click event was assigned
            if (CaptureSelectedPartVisibilityClick != null)
            {
                // Fire the capture selected part visibility click event
                CaptureSelectedPartVisibilityClick(this, null);
            }
        }

        /// <summary>
        /// Event called when the flow visibility item gets clicked.
        /// </summary>
        private void OnFlowVisibilitiesItemClick(object sender, EventArgs e)
        {
            // If the capture flow visibilities click event was assigned
            if (m_CaptureFlowVisibilitiesClick != null)
            {
                // Fire the capture flow visibilities click event
                m_CaptureFlowVisibilitiesClick(this, null);
            }
        }

        #endregion Event Handlers

        #region Protected Methods

        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Protected Methods

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_ViewItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_SelectedPartPositionItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_SelectedPartVisibilityItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_FlowVisibilitiesItem = new System.Windows.Forms.ToolStripMenuItem();
            // 
            // m_ViewItem
            // 
            this.m_ViewItem.Name = "m_ViewItem";
            this.m_ViewItem.Size = new System.Drawing.Size(189, 22);
            this.m_ViewItem.Text = "&View";
            // 
            // m_SelectedPartPositionItem
            // 
            this.m_SelectedPartPositionItem.Name = "m_SelectedPartPositionItem";
            this.m_SelectedPartPositionItem.Size = new System.Drawing.Size(189, 22);
            this.m_SelectedPartPositionItem.Text = "Selected Part &Position";
            // 
            // m_SelectedPartVisibilityItem
            // 
            this.m_SelectedPartVisibilityItem.Name = "m_SelectedPartVisibilityItem";
            this.m_SelectedPartVisibilityItem.Size = new System.Drawing.Size(189, 22);
            this.m_SelectedPartVisibilityItem.Text = "Selected Part Visi&bility";
            // 
            // m_FlowVisibilitiesItem
            // 
            this.m_FlowVisibilitiesItem.Name = "m_FlowVisibilitiesItem";
            this.m_FlowVisibilitiesItem.Size = new System.Drawing.Size(189, 22);
            this.m_FlowVisibilitiesItem.Text = "&Flow Visibilities";
            // 
            // Separators
            // 
            this.m_AbovePartPositionSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.m_AboveFlowVisibilitySeparator = new System.Windows.Forms.ToolStripSeparator();
            // 
            // CaptureOptionMenuItems
            // 
            this.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.m_ViewItem,
                this.m_AbovePartPositionSeparator,
                this.m_SelectedPartPositionItem,
                this.m_SelectedPartVisibilityItem,
                this.m_AboveFlowVisibilitySeparator,
                this.m_FlowVisibilitiesItem});
            this.Text = "Capture";
        }

        #endregion
    }
}
