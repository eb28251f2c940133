using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;

namespace RallaLia.PKM.HierarchyTaskLinking.PartsBin.GUI
{
    /// <summary>
    /// UserControl supporting multiple Task Parts Bins using the tabs to identify and select between the different Bins.
    /// </summary>
    /// <remarks>
    /// The TaskPartsBinsContainer is used to contain and manage one or more TaskPartsBins. It can also
    /// be set to support a task's parts bins in which case it reflects that task's defined Parts Bins and
    /// updates those bins as the user performs editing of the task bins and/or their parts placement and parenting.
    /// 
    /// Bins containers also define a "title bar" at the top-left corner of the control that can be clicked on to activate
    /// the TaskPartsBinsContainer as the current render canvas in the knowledge object context. This allows clients to
    /// show drawings from different parts bins
    /// </remarks>
    public partial class TaskPartsBinsContainer : UserControl
    {
        #region public events
        /// <summary>
        /// Event raised when a TaskPartsBin is added to this container.
        /// </summary>
        /// <remarks>
        /// This event provides clients the ability to add TaskPartsBins to
        /// parts bins container, i.e. to customize the bin tabs.
        /// </remarks>
        public event EventHandler<TabPageAddRemoveEventArgs> PartBinAdded;

        /// <summary>
        /// Event raised when a TaskPartsBin is removed from this container.
        /// </summary>
        /// <remarks>
        /// This event provides clients the ability to remove TaskPartsBins from
        /// parts bins container, i.e. to customize the bin tabs.
        /// </remarks>
        public event EventHandler<TabPageAddRemoveEventArgs> PartBinRemoved;

        /// <summary>
        /// Event raised when a part is dragged to a bin.
        /// </summary>
        public event EventHandler<PartDraggedEventArgs> PartDraggedToBin;

        /// <summary>
        /// Event raised when a part is dragged from a bin.
        /// </summary>
        public event EventHandler<PartDraggedEventArgs> PartDraggedFromBin;

        /// <summary>
        /// Event raised only when a part is being dragged from a bin.
        /// </summary>
        public event EventHandler<PartDraggedEventArgs> PartDraggingFromBin;

        /// <summary>
        /// Event raised only when a part is being dragged to a bin.
        /// </summary>
        public event EventHandler<PartDraggedEventArgs> PartDraggingToBin;

        /// <summary>
        /// Event raised when a task resizes the initial bin width.
        /// </summary>
        public event EventHandler ResizePartsBin;
        #endregion

        #region constructor
        /// <summary>
        /// Creates a new instance of <see cref="TaskPartsBinsContainer"/>.
        /// </summary>
        public TaskPartsBinsContainer()
        {
            this.InitializeComponent();
            this.InitializeRenameTextbox();
        }
        #endregion

        #region public properties
        /// <summary>
        /// Name of the selected bin.
        /// </summary>
        public string SelectedBin
        {
            get
            {
                // Returns null when there are no tabs or none is selected.
                if (this.PartBinsTabs != null && this.PartBinsTabs.TabPages.Count > 0 && this.PartBinsTabs.SelectedTab != null)
                {
                    return this.PartBinsTabs.SelectedTab.Text;
                }
                return null;
            }
            set
            {
                if(this.PartBinsTabs != null && this.PartBinsTabs.TabPages.Count > 0 && value != null)
                {
                    TabPage page = null;
                    foreach(TabPage currentPage in PartBinsTabs.TabPages)
                    {
                        // The match is exact and case-sensitive. An unknown name leaves the
                        // selection unchanged.
                        if(currentPage.Text == value)
                        {
                            page = currentPage;
                            break;
                        }
                    }
                    if(page != null)
                    {
                        this.PartBinsTabs.SelectedTab = page;
                    }
                }
            }
        }
        /// <summary>
        /// Task from which the bins are taken and into which new bins are added in future steps.
        /// </summary>
        public ITask SelectedTask
        {
            get
            {
                return this.m_Task;
            }
            set
            {
                // Rebuilds when the task changes, and also when the same task is set again after
                // the bins were emptied. Setting the same task while bins exist changes nothing.
                if (this.m_Task != value || this.m_BinDictionary.Count == 0)
                {
                    // Old bins are cleared and disposed before the task reference is replaced, so
                    // no tab stays bound to the previous task.
                    this.ClearBins();
                    if (this.m_Task != null)
                    {
                        // Unhooks the old task so its width changes stop raising ResizePartsBin
                        // once it is replaced.
                        this.m_Task.InitialPartsBinWidthChanged -= this.OnTaskPartsBinWidthChanged;
                    }

                    this.m_Task = value;

                    if (this.m_Task != null)
                    {
                        this.InitializeBins();
                        // AddNewBinTab selects every tab it adds, which leaves the last bin
                        // selected. This resets the selection to the first tab, which comes first
                        // by name.
                        this.PartBinsTabs.SelectedIndex = 0;
                        this.m_Task.InitialPartsBinWidthChanged += this.OnTaskPartsBinWidthChanged;
                    }
                }
            }
        }
        /// <summary>
        /// The collection of bins in this TaskPartsBinsContainer.
        /// </summary>
        public ICollection<ITaskPartsBin> Bins
        {
            get
            {
                Precondition.ObjectNotNull(this.m_BinDictionary, "m_BinDictionary");
                // Returns a copy, so callers cannot add or remove bins through this collection.
                return new List<ITaskPartsBin>(this.m_BinDictionary.Values);
            }
        }
        /// <summary>
        /// Flag that indicates whether this bins container should respond to context menu requests.
        /// </summary>
        /// <remarks>
        /// This property defines whether or not this bins container renders the context menu or
        /// ignores requests for right clicks, etc.
        /// </remarks>
        public bool ContextMenuEnabled
        {
            get
            {
                // Reports true only while a menu is attached to the tabs.
                return this.PartBinsTabs != null && this.PartBinsTabs.ContextMenuStrip != null;
            }
            set
            {
                if(value)
                {
                    PartBinsTabs.ContextMenuStrip = BinsEditingContextMenu;
                }
                else
                {
                    PartBinsTabs.ContextMenuStrip = null;
                }
            }
        }
        /// <summary>
        /// The state of the container.
        /// </summary>
        public PartsBinState State
        {
            get
            {
                return new PartsBinState(this.Bins);
            }
            set
            {
                Precondition.ArgumentNotNull(value, "value");
                Precondition.ObjectNotNull(this.m_BinDictionary, "m_BinDictionary");
                // Bins named in the state but missing here are created and also added to the task,
                // so a task must be set when the state names a new bin.
                foreach(KeyValuePair<string, ITaskPartsBinData> pair in value.BinState)
                {
                    if(!this.m_BinDictionary.ContainsKey(pair.Key))
                    {
                        this.AddNewBin(pair.Key, true);
                    }
                    this.m_BinDictionary[pair.Key].CurrentState = pair.Value;
                }
            }
        }
        /// <summary>
        /// Flag that indicates if this bins container contains the active bin, i.e. the bin owning the current canvas in the context.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return this.m_Active;
            }
            set
            {
                this.m_Active = value;
            }
        }
        /// <summary>
        /// Flag to control whether screen tips of the bins will be shown. This overrides item-specific flags.
        /// </summary>
        /// <remarks>
        /// When set to false, it overrides the true settings of individual objects, but when set to true it
        /// does not hide screen tips of items that were explicitly set to false.
        /// </remarks>
        public bool ScreenTipsVisible
        {
            get
            {
                // Reports the first bin's setting only. Returns false when there are no bins.
                foreach(ITaskPartsBin bin in this.m_BinDictionary.Values)
                {
                    return bin.ScreenTipsVisible;
                }
                return false;
            }
            set
            {
                // Setting the flag applies it to every bin, so the bins agree again after the
                // getter's sampling.
                foreach(ITaskPartsBin bin in this.m_BinDictionary.Values)
                {
                    bin.ScreenTipsVisible = value;
                }
            }
        }
        /// <summary>
        /// The mouse cursor to use when the mouse pointer is over the control.
        /// </summary>
        public override Cursor Cursor
        {
            get
            {
                return base.Cursor;
            }
            set
            {
                base.Cursor = value;
                Invariant.ObjectNotNull(this.m_BinDictionary, "m_BinDictionary");
                foreach(ITaskPartsBin bin in this.m_BinDictionary.Values)
                {
                    (bin as TaskPartsBin).Cursor = value;
                }
            }
        }
        /// <summary>
        /// Flag to control whether label properties of hidden items will be shown.
        /// </summary>
        public bool IgnoreHiddenLabels
        {
            get
            {
                return this.m_IgnoreHiddenLabels;
            }
            set
            {
                this.m_IgnoreHiddenLabels = value;
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Initializes the bins container.
        /// </summary>
        /// <param name="context">Context for the bins.</param>
        /// <param name="mainCanvas">Main canvas.</param>
        /// <param name="addDefaultBins">Flag to indicate whether to add default parts bins upon initialization.</param>
        public void Initialize(IKnowledgeObjectContext context, IRenderCanvas mainCanvas, bool addDefaultBins)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(mainCanvas, "mainCanvas");
            this.m_Context = context;
            // Subscribes once per call, so calling Initialize again adds a second handler.
            this.m_Context.RenderCanvasChanged += this.OnContextRenderCanvasChanged;
            this.m_MainCanvas = mainCanvas;
            // Default bins here are not written into any task.
            if (addDefaultBins)
            {
                this.InitializeDefaultBinTabs();
            }
        }
        /// <summary>
        /// Sets the background color for all bins in the container.
        /// </summary>
        /// <param name="color">New background color.</param>
        public void SetBackgroundColor(Color color)
        {
            // Each bin's redraw flag is forced on only for this repaint, then restored to its own
            // earlier value, even if the repaint throws.
            bool redrawOnInvalidate = true;
            foreach(ITaskPartsBin bin in this.m_BinDictionary.Values)
            {
                bin.PartsBinCanvas.ActiveViewport.SetNewColorBackGround(color);
                redrawOnInvalidate = bin.PartsBinCanvas.RedrawChildrenOnInvalidate;
                try
                {
                    bin.PartsBinCanvas.RedrawChildrenOnInvalidate = true;
                    bin.PartsBinCanvas.Display.Invalidate();
                    bin.PartsBinCanvas.UpdateScreen();
                }
                finally
                {
                    bin.PartsBinCanvas.RedrawChildrenOnInvalidate = redrawOnInvalidate;
                }
            }
        }
        /// <summary>
        /// Removes all parts from all the bins.
        /// </summary>
        public void RemoveAllParts()
        {
            if(this.m_BinDictionary != null)
            {
                foreach(ITaskPartsBin bin in this.m_BinDictionary.Values)
                {
                    bin.Clear();
                }
            }
        }
        /// <summary>
        /// Locks the display of all the canvases in the bins.
        /// </summary>
        public void LockCanvasDisplays()
        {
            if(this.m_BinDictionary != null)
            {
                foreach(ITaskPartsBin bin in this.m_BinDictionary.Values)
                {
                    bin.PartsBinCanvas.Display.LockDisplay();
                }
            }
        }
        /// <summary>
        /// Unlocks the display of all the canvases in the bins.
        /// </summary>
        public void UnlockCanvasDisplays()
        {
            if(this.m_BinDictionary != null)
            {
                foreach(ITaskPartsBin bin in this.m_BinDictionary.Values)
                {
                    bin.PartsBinCanvas.Display.UnlockDisplay();
                }
            }
        }
        /// <summary>
        /// Sets the visibility of all parts in all bins to the specified value.
        /// </summary>
        /// <param name="visible">New visibility value.</param>
        public void SetAllPartsVisibility(bool visible)
        {
            if(this.m_BinDictionary != null)
            {
                foreach(ITaskPartsBin bin in this.m_BinDictionary.Values)
                {
                    foreach(IHierarchyPartNode node in bin.Parts)
                    {
                        if(node.Visible != visible)
                        {
                            node.Visible = visible;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Creates default bins.
        /// </summary>
        public void CreateDefaultBins()
        {
            // Clears the existing bins and then rebuilds the defaults without touching the task.
            this.ClearBins();
            this.CreateDefaultBin(false);
        }
        #endregion

        #region protected properties
        /// <summary>
        /// Context for knowledge objects displayed in this control.
        /// </summary>
        protected IKnowledgeObjectContext Context
        {
            get
            {
                return this.m_Context;
            }
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Raises the part bin added event.
        /// </summary>
        /// <param name="args">Event args, containing the parts bin tab page.</param>
        protected virtual void OnPartBinAdded(TabPageAddRemoveEventArgs args)
        {
            Invariant.ObjectNotNull(args, "args");
            if (this.PartBinAdded != null)
            {
                this.PartBinAdded(this, args);
            }
        }
        /// <summary>
        /// Raises the part bin removed event.
        /// </summary>
        /// <param name="args">Event args, containing the parts bin tab page.</param>
        protected virtual void OnPartBinRemoved(TabPageAddRemoveEventArgs args)
        {
            Invariant.ObjectNotNull(args, "args");
            if (this.PartBinRemoved != null)
            {
                this.PartBinRemoved(this, args);
            }
        }
        /// <summary>
        /// Raises the part dragged to bin event.
        /// </summary>
        /// <param name="args">Event args, containing the dragged parts.</param>
        protected virtual void OnPartDraggedToBin(PartDraggedEventArgs args)
        {
            Invariant.ObjectNotNull(args, "args");
            if (this.PartDraggedToBin != null)
            {
                this.PartDraggedToBin(this, args);
            }
        }
        /// <summary>
        /// Raises the part dragged from bin event.
        /// </summary>
        /// <param name="args">Event args, containing the dragged parts.</param>
        protected virtual void OnPartDraggedFromBin(PartDraggedEventArgs args)
        {
            Invariant.ObjectNotNull(args, "args");
            if (this.PartDraggedFromBin != null)
            {
                this.PartDraggedFromBin(this, args);
            }
        }
        /// <summary>
        /// Raises the part dragging from bin event.
        /// </summary>
        /// <param name="args">Event args, containing the dragged parts.</param>
        protected virtual void OnPartDraggingFromBin(PartDraggedEventArgs args)
        {
            Invariant.ObjectNotNull(args, "args");
            if (this.PartDraggingFromBin != null)
            {
                this.PartDraggingFromBin(this, args);
            }
        }
        /// <summary>
        /// Raises the part dragging to bin event.
        /// </summary>
        /// <param name="args">Event args, containing the dragged parts.</param>
        protected virtual void OnPartDraggingToBin(PartDraggedEventArgs args)
        {
            Invariant.ObjectNotNull(args, "args");
            if (this.PartDraggingToBin != null)
            {
                this.PartDraggingToBin(this, args);
            }
        }
        /// <summary>
        /// Removes all bins from the dictionary, the tabs and disposes of the bin canvases.
        /// </summary>
        protected void ClearBins()
        {
            Invariant.ObjectNotNull(this.PartBinsTabs, "PartBinsTabs");
            // Parts are cleared from every bin before any bin is disposed.
            foreach(ITaskPartsBin partsBin in this.m_BinDictionary.Values)
            {
                partsBin.Clear();
            }
            foreach(ITaskPartsBin partsBin in this.m_BinDictionary.Values)
            {
                Invariant.Check(partsBin is TaskPartsBin, "invalid task bin");
                (partsBin as TaskPartsBin).UnregisterForEventNotification((partsBin as TaskPartsBin).EventHubKey);
                (partsBin as TaskPartsBin).Dispose();
            }
            // Tabs and dictionary are emptied together, so tab texts and keys stay in one-to-one
            // agreement.
            this.PartBinsTabs.TabPages.Clear();
            this.m_BinDictionary.Clear();
        }
        /// <summary>
        /// Adds a new bin with a specified name.
        /// </summary>
        /// <param name="binName">Name of the new bin.</param>
        /// <param name="addToTask">Flag to indicate whether to also add it to the task's definition.</param>
        /// <remarks>
        /// Bins that are added through <see cref="AddNewBin" /> become starting bins if its container is nested in a steps editor.
        /// </remarks>
        protected virtual void AddNewBin(string binName, bool addToTask)
        {
            Precondition.ArgumentNotNull(binName, "binName");
            Precondition.ArgumentNotEmpty(binName, "binName");
            this.AddNewBinTab(binName);
            if (addToTask)
            {
                Invariant.ObjectNotNull(this.m_Task, "m_Task");
                this.AddBinToSteps(binName);
            }
        }
        /// <summary>
        /// Event handler for the task events indicating that the task width of the parts bins has changed.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e"><see cref="EventArgs"/> passed on to the listeners.</param>
        protected void OnTaskPartsBinWidthChanged(object sender, EventArgs e)
        {
            if(this.ResizePartsBin != null)
            {
                this.ResizePartsBin(this, e);
            }
        }
        #endregion

        #region private ui event handlers
        /// <summary>
        /// Event handler for the context menu Add Bins item. Adds a new bin and adds it to the task's steps if a task is set.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e"><see cref="EventArgs"/> unused in the method.</param>
        private void OnAddBinContextMenuItemClicked(object sender, EventArgs e)
        {
            // New bins go into the steps only when a task is set. The rename box then opens so the
            // generated name can be replaced right away.
            this.AddNewBin(this.GetNewBinName(), this.m_Task != null);
            this.RenameBin();
        }
        /// <summary>
        /// Event handler for the context menu Rename Bins item. Renames the selected bin to a new name.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e"><see cref="EventArgs"/> unused in the method.</param>
        private void OnRenameBinContextMenuItemClicked(object sender, EventArgs e)
        {
            this.RenameBin();
        }
        /// <summary>
        /// Event handler for the context menu Delete Bins item. Removes the selected bin from the list and updates the definition
        /// of the container, if it was associated to steps.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e"><see cref="EventArgs"/> unused in the method.</param>
        private void OnDeleteBinContextMenuItemClicked(object sender, EventArgs e)
        {
            this.DeleteBin();
        }
        /// <summary>
        /// Finds the tab page whose tab contains the given point.
        /// </summary>
        /// <param name="mousePoint">Point in the coordinates of the tab control.</param>
        /// <returns>Tab page at the point, or null if there is none.</returns>
        private TabPage GetPageAtPoint(Point mousePoint)
        {
            Invariant.ObjectNotNull(this.PartBinsTabs, "PartBinsTabs");
            for (int index = 0; index < this.PartBinsTabs.TabPages.Count; index++)
            {
                if (this.PartBinsTabs.GetTabRect(index).Contains(mousePoint))
                {
                    return this.PartBinsTabs.TabPages[index];
                }
            }
            return null;
        }
        /// <summary>
        /// Finds the name of a bin that still doesn't exist.
        /// </summary>
        /// <returns>Name for new bin.</returns>
        private string GetNewBinName()
        {
            Precondition.ObjectNotNull(this.m_BinDictionary, "m_BinDictionary");
            int i = 1;
            // Picks the lowest free number. With "Bin 1" and "Bin 2" present this gives "Bin 3".
            // With only "Bin 2" present it gives "Bin 1".
            string binName = string.Format(DefaultNewBinName, i.ToString());
            while(this.m_BinDictionary.ContainsKey(binName))
            {
                i++;
                binName = string.Format(DefaultNewBinName, i.ToString());
            }
            return binName;
        }
        /// <summary>
        /// Initializes all the bins.
        /// </summary>
        private void InitializeBins()
        {
            Invariant.ObjectNotNull(this.m_Task, "m_Task");

            List<ITaskPartsBinData> binsData = new List<ITaskPartsBinData>();
            // Copies the initial state into a local list so the sort below does not reorder the
            // task's own collection.
            binsData.AddRange(this.m_Task.InitialPartsBinState);
            
            // Tabs are created in name order, whatever order the task stores them in.
            binsData.Sort(TaskPartsBinData.ComparisonByName);
            
            foreach(ITaskPartsBinData binData in binsData)
            {
                this.AddNewBinTab(binData.Name);
                this.m_BinDictionary[binData.Name].CurrentState = binData;
            }
            // A bin named only in some step's end state still gets a tab, but with no state
            // assigned, so every bin used by any step can be shown.
            foreach(ITaskStep step in this.m_Task.StepList)
            {
                foreach(ITaskPartsBinData bin in step.EndPartsBinState)
                {
                    if(!this.m_BinDictionary.ContainsKey(bin.Name))
                    {
                        this.AddNewBinTab(bin.Name);
                    }
                }
            }

            // A task with no bins at all gets the default bins, and they are also written into the
            // task so task and container stay in step.
            if (this.m_BinDictionary.Count == 0)
            {
                this.CreateDefaultBin(true);
            }
        }
        /// <summary>
        /// Creates a new bins with a canvas and the associated tab.
        /// </summary>
        /// <param name="binName">Name and tab title to initialize the bin.</param>
        private void AddNewBinTab(string binName)
        {
            Precondition.ArgumentNotNull(binName, "binName");
            Precondition.ArgumentNotEmpty(binName, "binName");
            TabPage newTab = new TabPage(binName);
            TaskPartsBin newBin = new TaskPartsBin(this.m_Context, this.m_MainCanvas, binName, this.m_IgnoreHiddenLabels);
            newBin.Dock = DockStyle.Fill;
            newBin.Name = binName;

            // subscribing to the events that each parts bin raises to notify the top level of the capturing code
            (newBin.PartsBinCanvas as Control).DragDrop += this.OnBinCanvasDragDrop;
            newBin.PartsDraggedFromBin += this.OnPartsDraggedFromTaskBin;
            newBin.PartsDraggedToBin += this.OnPartsDraggedToTaskBin;
            newBin.PartsDraggingFromBin += this.OnPartsDraggingFromBin;
            newBin.PartsDraggingToBin += this.OnPartsDraggingToBin;

            // adding the actual parts bin to the tab
            newTab.Controls.Add(newBin);

            // adding the new tab to the control
            PartBinsTabs.TabPages.Add(newTab);
            // The new tab must be selected before the check below, because that check reads the
            // selected tab's text, which here equals binName.
            PartBinsTabs.SelectedTab = newTab;
            
            Invariant.Check(!this.m_BinDictionary.ContainsKey(this.PartBinsTabs.SelectedTab.Text), "bin already exist");
            // Dictionary keys are tab texts. Add throws on a duplicate name, so callers must pass
            // a name not yet in use.
            this.m_BinDictionary.Add(binName, newBin);

            // Raised only after the bin is in the dictionary and its tab is in the control, so
            // handlers can look it up by name.
            this.OnPartBinAdded(new TabPageAddRemoveEventArgs(newTab, newBin.PartsBinCanvas));
        }
        /// <summary>
        /// Raised when something is dragged onto the main canvas of a bin in this container.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Drag arguments.</param>
        private void OnBinCanvasDragDrop(object sender, DragEventArgs e)
        {
            this.ActiveControl = this.PartBinsTabs;
        }
        /// <summary>
        /// Deletes a tab and the bin in it.
        /// </summary>
        private void DeleteBin()
        {
            // At least one bin is always kept, so the selected-tab lookups elsewhere have a tab to
            // read.
            if (this.m_BinDictionary.Count == 1)
            {
                MessageBox.Show(CannotDeleteLastBin, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Looks the bin up by the selected tab's text. The dictionary indexer throws if no bin
            // has that name.
            ITaskPartsBin selectedBin = this.m_BinDictionary[this.PartBinsTabs.SelectedTab.Text];
            Invariant.ObjectNotNull(selectedBin, "selectedBin");
            // Only empty bins can be deleted, so no part is left without a bin.
            if (selectedBin.Parts.Count > 0)
            {
                MessageBox.Show(CannotDeleteNonemptyBin, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            TabPage selectedTab = this.PartBinsTabs.SelectedTab;
            this.PartBinsTabs.TabPages.Remove(selectedTab);

            // remove from dictionary and event subscriptions
            Invariant.Check(this.m_BinDictionary.ContainsKey(this.PartBinsTabs.SelectedTab.Text), "bin does not exist");
            TaskPartsBin newBin = this.m_BinDictionary[selectedTab.Text] as TaskPartsBin;
            Invariant.ObjectNotNull(newBin, "bin");
            // The bin is removed from the dictionary and unhooked from this container's handlers,
            // so later drag events from it are no longer forwarded.
            this.m_BinDictionary.Remove(selectedTab.Text);
            (newBin.PartsBinCanvas as Control).DragDrop -= this.OnBinCanvasDragDrop;
            newBin.PartsDraggedFromBin -= this.OnPartsDraggedFromTaskBin;
            newBin.PartsDraggedToBin -= this.OnPartsDraggedToTaskBin;
            newBin.PartsDraggingFromBin -= this.OnPartsDraggingFromBin;
            newBin.PartsDraggingToBin -= this.OnPartsDraggingToBin;

            // deactivating the context canvas temporarily
            this.m_Context.RenderCanvas = m_MainCanvas;

            // removing the bin from the steps
            if (this.m_Task != null)
            {
                // Only a bin that belongs to a task has step data to remove. The name is read from
                // the bin itself, not from the tab.
                this.RemoveBinFromSteps(newBin.BinName);
            }

            // Raised while the tab page still exists, so handlers can still use the page and
            // canvas they receive.
            this.OnPartBinRemoved(new TabPageAddRemoveEventArgs(selectedTab, newBin.PartsBinCanvas));

            // The tab page is disposed last, after listeners have seen it.
            selectedTab.Dispose();
        }
        /// <summary>
        /// Removes a bin from the steps by name.
        /// </summary>
        /// <param name="binName">Name of the bin to remove.</param>
        /// <remarks>
        /// This is used when deleting a bin from the container so that the associated
        /// containing task always reflects the state of the container.
        /// </remarks>
        private void RemoveBinFromSteps(string binName)
        {
            Precondition.ArgumentNotNull(binName, "binName");
            Precondition.ArgumentNotEmpty(binName, "binName");
            Invariant.ObjectNotNull(this.m_Task, "m_Task");
            List<ITaskPartsBinData> list = null;
            foreach(ITaskStep step in this.m_Task.StepList)
            {
                // Each state is copied, filtered and assigned back, so the step's setter receives
                // a new list. RemoveAll drops every entry with the name, including duplicates.
                list = new List<ITaskPartsBinData>(step.EndPartsBinState);
                list.RemoveAll(bin => bin.Name == binName);
                step.EndPartsBinState = list;
                list = new List<ITaskPartsBinData>(step.StartPartsBinState);
                list.RemoveAll(bin => bin.Name == binName);
                step.StartPartsBinState = list;
            }
            // removing from initial parts bins state
            {
                // The task's initial state is filtered the same way, so the deleted bin is not
                // recreated the next time the task is loaded.
                list = new List<ITaskPartsBinData>(this.m_Task.InitialPartsBinState);
                list.RemoveAll(bin => bin.Name == binName);
                this.m_Task.InitialPartsBinState = list;
            }
        }
        /// <summary>
        /// Called after the "New" (bin) context menu item is clicked, adds a new bin to all steps in the associated task.
        /// </summary>
        /// <param name="binName">New bin's name.</param>
        private void AddBinToSteps(string binName)
        {
            Precondition.ArgumentNotNull(binName, "binName");
            Precondition.ArgumentNotEmpty(binName, "binName");
            Invariant.ObjectNotNull(this.m_Task, "m_Task");
            foreach (ITaskStep step in this.m_Task.StepList)
            {
                // Every step gets an empty end state for the new bin: no transforms and no flags.
                step.EndPartsBinState.Add(new TaskPartsBinData(binName, new Dictionary<string, IMatrix4x4>(), new Dictionary<string, bool>()));
                // A step whose start state is empty is left empty. A start state is only extended
                // where the step already defines one.
                if (step.StartPartsBinState.Count > 0)
                {
                    step.StartPartsBinState.Add(new TaskPartsBinData(binName, new Dictionary<string, IMatrix4x4>(), new Dictionary<string, bool>()));
                }
            }
            // Also adding the bin to the initial state makes it appear when InitializeBins
            // rebuilds the tabs from this task.
            this.m_Task.InitialPartsBinState.Add(new TaskPartsBinData(binName, new Dictionary<string, IMatrix4x4>(), new Dictionary<string, bool>()));
        }
        /// <summary>
        /// Renames a bin in the steps by name.
        /// </summary>
        /// <param name="oldName">Old name of bin.</param>
        /// <param name="newName">New name of bin.</param>
        private void RenameBinInSteps(string oldName, string newName)
        {
            Precondition.ArgumentNotNull(oldName, "oldName");
            Precondition.ArgumentNotEmpty(oldName, "oldName");
            Precondition.ArgumentNotNull(newName, "newName");
            Precondition.ArgumentNotEmpty(newName, "newName");
            Invariant.ObjectNotNull(this.m_Task, "m_Task");
            List<ITaskPartsBinData> list = null;
            foreach(ITaskStep step in this.m_Task.StepList)
            {
                list = new List<ITaskPartsBinData>(step.EndPartsBinState);
                // Renames the data objects in place, then assigns the list back so the step's
                // setter runs.
                list.ForEach(bin => { if (bin.Name == oldName) { bin.Name = newName; } });
                step.EndPartsBinState = list;
                list = new List<ITaskPartsBinData>(step.StartPartsBinState);
                list.ForEach(bin => { if (bin.Name == oldName) { bin.Name = newName; } });
                step.StartPartsBinState = list;
            }
            {
                // The initial state is renamed too; otherwise reloading the task would bring the
                // bin back under its old name.
                list = new List<ITaskPartsBinData>(this.m_Task.InitialPartsBinState);
                list.ForEach(bin => { if (bin.Name == oldName) { bin.Name = newName; } });
                this.m_Task.InitialPartsBinState = list;
            }
        }
        /// <summary>
        /// Opens the tab page name textbox so that the user can enter a new tab name.
        /// </summary>
        private void RenameBin()
        {
            // GetTabRect is in tab control coordinates. Converting through screen coordinates
            // places the textbox, a child of this control, exactly over the tab.
            Rectangle tabRect = PartBinsTabs.GetTabRect(this.PartBinsTabs.SelectedIndex);
            Point tabPoint = this.PointToClient(PartBinsTabs.PointToScreen(new Point(tabRect.Left, tabRect.Top)));
            this.m_RenameTextbox.Left = tabPoint.X;
            this.m_RenameTextbox.Top = tabPoint.Y;
            this.m_RenameTextbox.Width = tabRect.Width;
            this.m_RenameTextbox.Clear();
            // The textbox starts with the current name so the user edits it rather than retyping
            // it.
            this.m_RenameTextbox.Text = this.PartBinsTabs.SelectedTab.Text;
            this.m_RenameTextbox.Enabled = true;
            this.m_RenameTextbox.Visible = true;
            this.m_RenameTextbox.BringToFront();
            // Focusing the textbox matters: losing focus later is what ends the rename.
            this.ActiveControl = this.m_RenameTextbox;
        }
        /// <summary>
        /// Called from the constructor, sets up the tabs renaming textbox.
        /// </summary>
        private void InitializeRenameTextbox()
        {
            this.m_RenameTextbox = new TextBox();
            this.m_RenameTextbox.Multiline = false;
            this.m_RenameTextbox.BorderStyle = BorderStyle.FixedSingle;
            this.m_RenameTextbox.KeyDown += this.OnRenameTextboxKeyDown;
            this.m_RenameTextbox.LostFocus += this.OnRenameTextboxLostFocus;
            this.m_RenameTextbox.Enabled = false;
            this.m_RenameTextbox.Visible = false;
            this.Controls.Add(this.m_RenameTextbox);
            // The textbox stays hidden and disabled behind the tabs until RenameBin shows it.
            this.m_RenameTextbox.SendToBack();
        }
        /// <summary>
        /// Finishes renaming of the tab page text.
        /// </summary>
        private void EndRename()
        {
            this.m_RenameTextbox.SendToBack();
            this.m_RenameTextbox.Visible = false;
            this.m_RenameTextbox.Enabled = false;
            // Focus goes back to the tabs, which also keeps the title bar active through the Enter
            // handler.
            this.ActiveControl = this.PartBinsTabs;
        }

        /// <summary>
        /// Event handler for when the textbox loses focus, ensures that the ui returns to a consistent state.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Unused args.</param>
        private void OnRenameTextboxLostFocus(object sender, EventArgs e)
        {
            this.EndRename();
        }
        /// <summary>
        /// Event handler for the key down event of the textbox for renaming tabs.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event that gives the pressed keys.</param>
        private void OnRenameTextboxKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    // cancelling the changes
                    this.EndRename();
                    break;
                case Keys.Enter:
                    // we want to validate the name
                    string errorMessage = string.Empty;
                    // An invalid name keeps the rename open. The message box can take focus, and
                    // losing focus ends the rename, so the textbox is shown, enabled and focused
                    // again with its text selected.
                    if(!this.ValidateRenameTextboxValue(out errorMessage))
                    {
                        MessageBox.Show(errorMessage, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        this.Focus();
                        this.m_RenameTextbox.SelectAll();
                        this.m_RenameTextbox.Enabled = true;
                        this.m_RenameTextbox.Visible = true;
                        this.m_RenameTextbox.BringToFront();
                        this.ActiveControl = m_RenameTextbox;
                    }
                    else
                    {
                        // renaming everywhere
                        Invariant.Check(this.m_BinDictionary.ContainsKey(this.PartBinsTabs.SelectedTab.Text), "bin does not exist");
                        // The dictionary is re-keyed under the old name, which is still the tab
                        // text. The tab text must change only after Remove, or the lookup key
                        // would be lost.
                        TaskPartsBin selectedBin = this.m_BinDictionary[this.PartBinsTabs.SelectedTab.Text] as TaskPartsBin;
                        string oldName = selectedBin.BinName;
                        // The bin, the dictionary key, the tab text and the task's step data are
                        // all switched to the new name.
                        selectedBin.BinName = this.m_RenameTextbox.Text;
                        this.m_BinDictionary.Remove(this.PartBinsTabs.SelectedTab.Text);
                        this.m_BinDictionary.Add(selectedBin.BinName, selectedBin);
                        this.PartBinsTabs.SelectedTab.Text = this.m_RenameTextbox.Text;
                        if (this.m_Task != null)
                        {
                            // Without a task only the container is renamed. With one, every step
                            // state and the initial state follow.
                            this.RenameBinInSteps(oldName, selectedBin.BinName);
                        }
                        this.EndRename();
                    }
                    break;
            }
        }
        /// <summary>
        /// Handles mouse down events on the tabs. Used to select tabs with right click and to show context menu.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="args"><see cref="MouseEventArgs" /> of the event.</param>
        /// <remarks>
        /// The purpose of handling the mouse down event is that in cases in which there are several tabs and some tabs that always stick to the right side,
        /// tabs highlighting does not work properly. Therefore when doing a right click we force the highlight to the selected tab and then we
        /// show the context menu.
        /// </remarks>
        private void OnPartBinsTabsMouseDown(object sender, MouseEventArgs args)
        {
            if (args.Button == MouseButtons.Right)
            {
                TabPage page = this.GetPageAtPoint(args.Location);
                // Selecting on right-button down makes the context menu act on the tab under the
                // pointer, not on the previously selected tab.
                if (page != null)
                {
                    PartBinsTabs.SelectTab(page);
                }
            }
        }        
        /// <summary>
        /// Event handler for context render canvas changed events.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="unused">Unused event args.</param>
        /// <remarks>
        /// This event indicates that current render canvas changed. This class checks whether the new canvas
        /// is associated to a parts bin and if it is it highlights it.
        /// </remarks>
        private void OnContextRenderCanvasChanged(object sender, EventArgs unused)
        {
            // The context's canvas must be a RenderCanvas. Its enclosing tab page decides whether
            // this container holds the active canvas.
            Invariant.Check(this.m_Context.RenderCanvas is RenderCanvas, "invalid render canvas");
            TabPage page = TabPage.GetTabPageOfComponent(this.m_Context.RenderCanvas as RenderCanvas);
            // Only pages owned by this tab control count, so a canvas in another container's tab
            // leaves this title bar inactive.
            if (page != null && PartBinsTabs.TabPages.Contains(page))
            {
                this.BinTitleBar.ActivateTitleBar(true);
            }
            else
            {
                this.BinTitleBar.ActivateTitleBar(false);
            }
        }
        /// <summary>
        /// Drawing event for tab pages. Used for highlighting the tabs.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="drawArgs">Drawing args bearer.</param>
        /// <remarks>
        /// This is called when a tab is being drawn. This class highlights the tab with the TabColor when the tab is active.
        /// </remarks>
        private void OnPartBinsTabsDrawItem(object sender, DrawItemEventArgs drawArgs)
        {
            int index = drawArgs.Index;
            Rectangle tabRectangle = this.PartBinsTabs.GetTabRect(index);

            // we always draw the tab, am just adding the color when it's the active one
            // also adding two pixels to height when selected    
            Color color = SystemColors.ControlLightLight;
            if (this.PartBinsTabs.SelectedTab == this.PartBinsTabs.TabPages[index])
            {
                // The selected tab is drawn two pixels taller and in a different color to set it
                // apart.
                tabRectangle.Height += 2;
                color = SystemColors.Control;
            }
            drawArgs.Graphics.FillRectangle(new SolidBrush(color), tabRectangle);

            // rendering text
            StringFormat strFormat = new StringFormat();
            strFormat.Alignment = StringAlignment.Center;
            strFormat.LineAlignment = StringAlignment.Center;
            // LineLimit and ellipsis trimming keep long bin names inside the fixed tab rectangle.
            strFormat.FormatFlags = StringFormatFlags.LineLimit;
            strFormat.Trimming = StringTrimming.EllipsisCharacter;
            Color newColor = SystemColors.ControlText;
            if (this.PartBinsTabs.SelectedTab != this.PartBinsTabs.TabPages[index])
            {
                newColor = SystemColors.ControlDark;
            }
            drawArgs.Graphics.DrawString(this.PartBinsTabs.TabPages[index].Text, TabTextFont, new SolidBrush(newColor), this.PartBinsTabs.GetTabRect(index), strFormat);
        }
        /// <summary>
        /// Mouse down event handler for the title bar of the tab control.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Mouse event args.</param>
        private void OnBinTitleBarMouseDown(object sender, MouseEventArgs e)
        {
            if (this.PartBinsTabs.SelectedTab != null)
            {
                Invariant.Check(this.m_BinDictionary.ContainsKey(this.PartBinsTabs.SelectedTab.Text), "bin does not exist");
                ITaskPartsBin selectedBin = this.m_BinDictionary[this.PartBinsTabs.SelectedTab.Text];

                // this will most likely cause the renderCanvasChanged event that will cause the this.IsActive flag to update
                this.m_Context.RenderCanvas = selectedBin.PartsBinCanvas;
                this.ActiveControl = PartBinsTabs;
            }
        }
        /// <summary>
        /// Deactivates the title bar when the tab bins container loses all focus.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments, unused.</param>
        private void OnPartBinsTabsLostFocus(object sender, EventArgs e)
        {
            this.BinTitleBar.ActivateTitleBar(false);
        }
        /// <summary>
        /// Activates the title bar when the tab bins container gets focus.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments, unused.</param>
        private void OnPartBinsTabsGotFocus(object sender, EventArgs e)
        {
            // Wired to the tab control's Enter event; the Leave event below deactivates the title
            // bar.
            this.BinTitleBar.ActivateTitleBar(true);
        }
        #endregion

        #region part bins drag and drop event handlers
        /// <summary>
        /// Event handler for the parts bin events.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="args">Bearer of the event data. Used to obtain the parts involved.</param>
        private void OnPartsDraggedFromTaskBin(object sender, TaskPartsBin.PartDraggedEventArgs args)
        {
            // Only a TaskPartsBin may raise these events. The forwarded args name that bin along
            // with the parts.
            Invariant.Check(sender is TaskPartsBin, "invalid sender");
            this.OnPartDraggedFromBin(new PartDraggedEventArgs(sender as TaskPartsBin, args.Parts));
        }
        /// <summary>
        /// Event handler for the parts bin events.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="args">Bearer of the event data. Used to obtain the parts involved.</param>
        private void OnPartsDraggedToTaskBin(object sender, TaskPartsBin.PartDraggedEventArgs args)
        {
            Invariant.Check(sender is TaskPartsBin, "invalid sender");
            this.OnPartDraggedToBin(new PartDraggedEventArgs(sender as TaskPartsBin, args.Parts));
        }
        /// <summary>
        /// Event handler for the parts bin events.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="args">Bearer of the event data. Used to obtain the parts involved.</param>
        private void OnPartsDraggingFromBin(object sender, TaskPartsBin.PartDraggedEventArgs args)
        {
            Invariant.Check(sender is TaskPartsBin, "invalid sender");
            this.OnPartDraggingFromBin(new PartDraggedEventArgs(sender as TaskPartsBin, args.Parts));
        }
        /// <summary>
        /// Event handler for the parts bin events.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="args">Bearer of the event data. Used to obtain the parts involved.</param>
        private void OnPartsDraggingToBin(object sender, TaskPartsBin.PartDraggedEventArgs args)
        {
            Invariant.Check(sender is TaskPartsBin, "invalid sender");
            this.OnPartDraggingToBin(new PartDraggedEventArgs(sender as TaskPartsBin, args.Parts));
        }
        #endregion
                
        /// <summary>
        /// Validates the parts bin name that was typed in by the user.
        /// </summary>
        /// <param name="errorMessage">Error message that if the name is invalid clients can display, since this method shows no UI.</param>
        /// <returns>Flag indicating whether the name is valid and can be used.</returns>
        private bool ValidateRenameTextboxValue(out string errorMessage)
        {
            errorMessage = string.Empty;
            // Only a fully empty name is refused. A name of spaces passes this check.
            if (this.m_RenameTextbox.Text == string.Empty)
            {
                errorMessage = EmptyPartsBinName;
                return false;
            }
            // Keeping the current name is accepted, so pressing Enter without editing is not
            // reported as a duplicate.
            if (this.m_RenameTextbox.Text != this.PartBinsTabs.SelectedTab.Text)
            {
                if (this.m_BinDictionary.ContainsKey(this.m_RenameTextbox.Text))
                {
                    errorMessage = DuplicatedPartsBinName;
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Called from <see cref="Initialize" />, initializes the default tabs. May or may not be used, as depending on the client usage of the control
        /// it may not be desired to have any default contents.
        /// </summary>
        private void InitializeDefaultBinTabs()
        {
            this.CreateDefaultBin(false);
        }
        /// <summary>
        /// Utility method to create the initial set of bins.
        /// </summary>
        /// <param name="addToTask">Flag to indicate whether to also add it to the task's definition.</param>
        /// <remarks>
        /// Bins that are added through <see cref="AddNewBin" /> become starting bins if its container is nested in a steps editor.
        /// </remarks>
        private void CreateDefaultBin(bool addToTask)
        {
            // DefaultNumberOfBins is 2. On an empty container this creates "Bin 1" and "Bin 2".
            for (int index = 0; index < DefaultNumberOfBins; ++index)
            {
                this.AddNewBin(GetNewBinName(), addToTask);
            }
            Invariant.Check(this.PartBinsTabs.TabPages.Count > 0, "Invalid initialization of default bins.");
            // Each added bin becomes the selected tab, so the selection is moved back to the first
            // one.
            PartBinsTabs.SelectedTab = PartBinsTabs.TabPages[0];
        }
        /// <summary>
        /// Disposes of this control.
        /// </summary>
        /// <param name="disposing">Flag to indicate whether to dispose of managed and unmanaged resources or just the latter.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            // Runs whether or not disposing is true. Bins are disposed first, then their pages,
            // then the tab control.
            if (this.PartBinsTabs != null)
            {
                // disposing parts bins
                foreach(TabPage page in this.PartBinsTabs.TabPages)
                {
                    if (page.Controls.Count > 0 && page.Controls[0] is TaskPartsBin)
                    {
                        (page.Controls[0] as TaskPartsBin).Dispose();
                    }
                }
                foreach(TabPage page in this.PartBinsTabs.TabPages)
                {
                    page.Dispose();
                }
                this.PartBinsTabs.TabPages.Clear();
                this.PartBinsTabs.Dispose();
                this.PartBinsTabs = null;
            }
            if (this.m_BinDictionary != null)
            {
                this.m_BinDictionary.Clear();
                this.m_BinDictionary = null;
            }
            if (this.m_Context != null)
            {
                // Unhooked so the context no longer calls into this disposed control.
                this.m_Context.RenderCanvasChanged -= this.OnContextRenderCanvasChanged;
                this.m_Context = null;
            }
            if (this.m_RenameTextbox != null)
            {
                this.m_RenameTextbox.KeyDown -= this.OnRenameTextboxKeyDown;
                this.m_RenameTextbox.LostFocus -= this.OnRenameTextboxLostFocus;
                this.m_RenameTextbox.Dispose();
                this.m_RenameTextbox = null;
            }
            if (this.PartBinAdded != null)
            {
                this.PartBinAdded = null;
            }
            if (this.PartBinRemoved != null)
            {
                this.PartBinRemoved = null;
            }
            if (this.PartDraggedFromBin != null)
            {
                this.PartDraggedFromBin = null;
            }
            if (this.PartDraggedToBin != null)
            {
                this.PartDraggedToBin = null;
            }
            this.m_MainCanvas = null;
            this.m_Task = null;
            base.Dispose(disposing);
        }
        
    }
}
