using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Timers;

using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.Plugins.Tasks;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.ScreenTipManagement;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Framework.Utility;
using IViewport = RallaLia.Extensibility.KnowledgeObject.IViewport;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using NodeModifier = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;


namespace RallaLia.PKM.HierarchyTaskLinking.PartsBin.GUI
{
    ///<summary>
    /// Provides the basic intelligence for the Tasks Parts Bin.
    ///</summary>

    internal partial class TaskPartsBin : System.Windows.Forms.UserControl, IEventAware, ITaskPartsBin
    {
        ///<summary>
        /// Describes the event arguments for PartsDraggedFromBin and PartsDraggedToBin events.
        ///</summary>
        internal class PartDraggedEventArgs : EventArgs
        {
            private Dictionary<IHierarchyPartNode, IMatrix4x4> m_Part;

            ///<summary>
            /// Gets the dictionary of part and its world transformation.
            ///</summary>
            public Dictionary<IHierarchyPartNode, IMatrix4x4> Parts
            {
                get { return m_Part; }
            }

            ///<summary>
            /// Initializes a new instance of the PartDraggedEventArgs class with the specified parameter.
            ///</summary>
            /// <param name="part">Specified Part Node.</param>
            public PartDraggedEventArgs(Dictionary<IHierarchyPartNode, IMatrix4x4> part)
            {
                Precondition.ArgumentNotNull(part, "part");
                m_Part = part;
            }
        } // class PartDraggedEventArgs

        internal event EventHandler<PartDraggedEventArgs> PartsDraggedFromBin;
        internal event EventHandler<PartDraggedEventArgs> PartsDraggedToBin;
        internal event EventHandler<PartDraggedEventArgs> PartsDraggingFromBin;
        internal event EventHandler<PartDraggedEventArgs> PartsDraggingToBin;

        private static readonly I3DFactory m_N3DFactory = KnowledgeObjectContext.N3DFactory;
        private static readonly Color DefaultBackgroundColor = Color.FromArgb(192, 192, 192);
        private static readonly IPoint3D m_DefaultCameraLocation = m_N3DFactory.PrimitivesFactory.CreatePoint3D(0.0, 0.0, -10000.0);
        private static readonly Double ScreenTipsTimerInterval = 700.0;

        private IKnowledgeObjectContext m_Context;
        private String m_TaskBinName;
        private List<IHierarchyPartNode> m_Parts = new List<IHierarchyPartNode>();
        private Dictionary<IHierarchyPartNode, IMatrix4x4> m_NodesRemoved = new Dictionary<IHierarchyPartNode, IMatrix4x4>();
        private IRenderCanvas m_MainCanvas;
        private IHierarchyNodeCollection m_NodesAdded;
        private Boolean m_SourceBin;
        private Boolean m_FromMainCanvas;
        private FrameworkWorkspace m_Workspace;
        private Point m_MouseEnterPoint;
        private SizeF m_SelectionBoundingRectangle = new SizeF(Single.MinValue, Single.MinValue);
        private List<IHierarchyPartNode> m_SelectedParts = new List<IHierarchyPartNode>();
        private Cursor m_OriginalCursor;
        private ScreenTipsManager m_ScreenTipsManager;
        private System.Timers.Timer m_ScreenTipsTimer;
        private Point m_MousePoint;
        private Boolean m_IsRegisteredForPartsBinRenderCanvasEvents;
        private Boolean m_SelectionEventsRegistered;
        private Boolean m_RegisteredBeforeSuspend;

        ///<summary>
        /// Gets the associated EventHub key.
        ///</summary>
        public Object EventHubKey
        {
            get { return m_Context.EventHubKey; }
        }

        ///<summary>
        /// Gets the associated part bin render canvas.
        ///</summary>
        public IRenderCanvas PartsBinCanvas
        {
            get { return PartsBinRenderCanvas; }
        }



        ///<summary>
        /// Gets the parameterized curret state of Parts bin.
        ///</summary>
        public ITaskPartsBinData CurrentState
        {
            get
            {
                Precondition.ObjectNotNull(m_Parts, "m_Parts");

                // Keys are part IDs, so the snapshot can be matched again by ID when it is
                // restored.
                Dictionary<String, IMatrix4x4> taskPartsBinData = new Dictionary<String, IMatrix4x4>();
                Dictionary<String, Boolean> taskPartsVisibility = new Dictionary<String, Boolean>();
                
                foreach (IHierarchyPartNode part in m_Parts)
                {
                    // Each part ID may appear only once in the bin; a duplicate would make
                    // Dictionary.Add throw, so the invariant fails first with a readable message.
                    Invariant.Check(!taskPartsBinData.ContainsKey(part.ID), "Part already added");
                    // The matrix is copied element by element, so later moves of the part do not
                    // change the saved snapshot.
                    taskPartsBinData.Add(part.ID, CopyMatrix(part.Part.WorldTransform));
                    taskPartsVisibility.Add(part.ID, part.Visible);
                }

                // The camera transformation is cloned for the same reason, so the snapshot keeps
                // the camera as it was when this getter ran.
                return new TaskPartsBinData(BinName, taskPartsBinData, taskPartsVisibility, PartsBinCanvas.ActiveViewport.ActiveCamera.Transformation.Clone());
            }
            set
            {
                Precondition.ArgumentNotNull(value, "value");

                PartsBinCanvas.Display.LockDisplay();
                m_MainCanvas.Display.LockDisplay();

                if (value.Name != this.BinName)
                {
                    BinName = value.Name;
                }

                if (value.Parts != null)
                {
                    // First, remove all the parts that are in the parts bin but not in value.Parts
                    List<IHierarchyPartNode> partsToRemove = new List<IHierarchyPartNode>();
                    foreach (IHierarchyPartNode part in m_Parts)
                    {
                        if (!value.Parts.Keys.Contains(part.ID))
                        {
                            partsToRemove.Add(part);
                        }
                    }

                    foreach (IHierarchyPartNode part in partsToRemove)
                    {
                        RemovePart(part, false);
                    }

                    // Second, add all the parts in value.Parts and not in parts bin's m_Parts; and update all the parts in value.Parts and parts bin's m_parts.
                    // The second step should be executed after the removal of extraneous parts because of the potential name binding conflictions between the old parts and the new-added parts.
                    IHierarchyNodeCollection allPartNodes = m_Context.HierarchyRoot.Collect(!NodeCollector.Selector.Root);

                    // A saved key that no longer names a node in the hierarchy is skipped without
                    // notice, so a stale saved state restores only the parts that still exist.
                    foreach (KeyValuePair<String, IMatrix4x4> item in value.Parts)
                    {
                        IHierarchyNode node = allPartNodes.GetByKey(item.Key);
                        if (node != null)
                        {
                            IHierarchyPartNode part = node as IHierarchyPartNode;
                            if (part != null)
                            {
                                if (m_Parts.Contains(part))
                                {
                                    // A null saved matrix keeps a part already in the bin where it
                                    // is. For a newly added part it means its current world
                                    // transform is used.
                                    if (item.Value != null)
                                    {
                                        part.Part.SetWorldTransform(item.Value, true);
                                    }
                                } 
                                else
                                {
                                    AddPart(part, (item.Value != null? item.Value : part.Part.WorldTransform), false);
                                }

                                if (value.PartsVisibility != null)
                                {
                                    // When a visibility map is present, every part named in
                                    // value.Parts must also have an entry in it, or the invariant
                                    // fails. When the map is null, visibility is left as it
                                    // stands.
                                    Invariant.Check(value.PartsVisibility.ContainsKey(part.ID), "Part in parts bin state does not exist in the parts bin.");
                                    part.Visible = value.PartsVisibility[part.ID];   
                                }
                            } 
                            else
                            {
                                // Why are we setting the transformation of the parts in the joints, considering that such parts are not exported?
                                // Because we have no way of knowing which parts are going to be used. Anyway, it is faster to save all the joint parts because not many joints are used.
                                foreach (IHierarchyPartNode joinedPart in (node as IHierarchyBranchNode).Collect(NodeCollector.Selector.PartNodes).Values)
                                {
                                    IMatrix4x4 matrix = m_N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                                    if (m_Parts.Contains(joinedPart))
                                    {
                                        joinedPart.Part.SetWorldTransform(matrix, true);
                                    }
                                    else
                                    {
                                        AddPart(joinedPart, matrix, false);
                                    }

                                    joinedPart.Visible = true;    // All the parts joined are left visible.
                                }
                            }
                        }
                    }
                }

                // Raises UpdateLeftIcons after the part set has changed, as the drag-to-bin path
                // does. A missing hub for this key fails the invariant.
                EventHub hub = EventHubController.Instance[EventHubKey];
                Invariant.ObjectNotNull(hub, "hub");
                hub.Events[typeof(UpdateLeftIcons)].Invoke(this, null);
                
                // recover the camera parameters.
                if (value.CameraTransform != null)
                {
                    PartsBinCanvas.ActiveViewport.ActiveCamera.Transformation = value.CameraTransform;
                }

                // restore the selected parts in the parts bin.
                foreach (IHierarchyPartNode part in m_Parts)
                {
                    if (part.Selected)
                    {
                        m_Context.SelectionController.SelectNode(part, true);
                    }
                }

                // Invalidation runs while the displays are still locked, so the following unlocks
                // and UpdateScreen draw the restored state in one pass.
                m_MainCanvas.Display.Invalidate();
                PartsBinRenderCanvas.Display.Invalidate();
                PartsBinCanvas.Display.UnlockDisplay();
                m_MainCanvas.Display.UnlockDisplay();
                UpdateScreen();
            }
        }

        ///<summary>
        /// Gets or sets the task's parts bin name.
        ///</summary>
        public String BinName
        {
            get { return m_TaskBinName; }
            set
            {
                Precondition.ArgumentNotNull(value, "task bin name");
                Precondition.ArgumentNotEmpty(value, "task bin name");
                m_TaskBinName = value;
            }
        }

        ///<summary>
        /// Gets the part list in the parts bin.
        ///</summary>
        public List<IHierarchyPartNode> Parts
        {
            // Returns a copy, so callers cannot add or remove bin parts without going through
            // AddPart and RemovePart.
            get { return new List<IHierarchyPartNode>(m_Parts); }
        }

        ///<summary>
        /// Gets or sets the boolean value that indicates whether the screen tips of the parts bin is visible.
        ///</summary>
        public Boolean ScreenTipsVisible
        {
            get { return (m_ScreenTipsManager.ScreenTipsBox.Enabled); }
            set { m_ScreenTipsManager.ScreenTipsBox.Enabled = value; }
        }

        /// <summary>
        /// Performs initialization. The implementor is responsible for initializing this object with the specified parameters.
        /// </summary>
        /// <param name="context">Supplies the knowledge object context.</param>
        /// <param name="mainCanvas">Supplies the main canvas of application.</param>
        /// <param name="taskBinName">Supplies the logical name of task parts bin, which is stored in the context.Variant["Task_Bin"].</param>
        public TaskPartsBin(IKnowledgeObjectContext context, IRenderCanvas mainCanvas, String taskBinName)
            : this(context, mainCanvas, taskBinName, false)
        {
        } // constructor

        private Dictionary<IOutlineDrawing, Boolean> m_MovedPartsToShape = new Dictionary<IOutlineDrawing, Boolean>();
        ///<summary>
        /// Performs initialization. The implementor is responsible for initializing this object with the specified parameters.
        ///</summary>
        /// <param name="context">Supplies the knowledge object context.</param>
        /// <param name="mainCanvas">Supplies the main canvas of application.</param>
        /// <param name="taskBinName">Supplies the logical name of task parts bin, which is stored in the context.Variant["Task_Bin"].</param>
        /// <param name="ignoreHiddenLabels">Supplies the boolean value indicating whether to ignore the hidden labels.</param>
        public TaskPartsBin(IKnowledgeObjectContext context, IRenderCanvas mainCanvas, String taskBinName, Boolean ignoreHiddenLabels)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(mainCanvas, "mainCanvas");

            InitializeComponent();

            m_Context = context;
            m_MainCanvas = mainCanvas;
            m_TaskBinName = taskBinName;
            
            // 
            // RenderContext
            //
            InitializeRenderCanvas();

            //
            // ScreenTips
            //
            InitializeScreenTips(ignoreHiddenLabels);

            //
            // PartsBinWorkspace
            //
            m_Workspace = new FrameworkWorkspace(m_Context, PartsBinCanvas.Client, PartsBinCanvas.ActiveViewport.RenderViewport);
            PartsBinCanvas.TargetWorkspace = m_Workspace;

            RegisterForEventNotification(EventHubKey);

            UpdateScreen();
        } // constructor

        ///<summary>
        /// Registers with the KnowledgeObjectContext to receive event notification.
        ///</summary>
        /// <param name="eventHubKey">Supplies the event hub used to register with events for.</param>
        public void RegisterForEventNotification(Object eventHubKey)
        {
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");

            //Register for update drawing of part bin if necessary.
            PartsBinRenderCanvas.RegisterForEventNotification(eventHubKey);

            EventHub hub = EventHubController.Instance[eventHubKey];
            Invariant.ObjectNotNull(hub, "eventHub");
            Invariant.ObjectNotNull(m_Context, "m_Context");
            Invariant.ObjectNotNull(m_Context.SelectionController, "m_Context.SelectionController");


            m_Context.SelectionController.SelectionCompleted += new EventHandler(OnSelectionCompleted);

            (m_MainCanvas as RenderCanvas).MouseDown += new MouseEventHandler(OnMainCanvasMouseDown);
            (m_MainCanvas as RenderCanvas).DragDrop += new DragEventHandler(OnMainCanvasDragDrop);
            (m_MainCanvas as RenderCanvas).DragEnter += new DragEventHandler(OnMainCanvasDragEnter);
            (m_MainCanvas as RenderCanvas).DragOver += new DragEventHandler(OnMainCanvasDragOver);
        } // RegisterForEventNotification(Object eventHubKey)

        ///<summary>
        /// Unregisters from knowledge object context notification.
        ///</summary>
        /// <param name="eventHubKey">Supplies the event hub for unregistering events.</param>
        public void UnregisterForEventNotification(Object eventHubKey)
        {
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");
            PartsBinRenderCanvas.UnregisterForEventNotification(eventHubKey);
            Invariant.ObjectNotNull(m_Context, "m_Context");
            Invariant.ObjectNotNull(m_Context.SelectionController, "m_Context.SelectionController");


            m_Context.SelectionController.SelectionCompleted -= new EventHandler(OnSelectionCompleted);

            (m_MainCanvas as RenderCanvas).MouseDown -= new MouseEventHandler(OnMainCanvasMouseDown);
            (m_MainCanvas as RenderCanvas).DragDrop -= new DragEventHandler(OnMainCanvasDragDrop);
            (m_MainCanvas as RenderCanvas).DragEnter -= new DragEventHandler(OnMainCanvasDragEnter);
            (m_MainCanvas as RenderCanvas).DragOver -= new DragEventHandler(OnMainCanvasDragOver);

            UnRegisterForSelectionEvents();
        } // UnregisterForEventNotification(Object eventHubKey)

        ///<summary>
        /// Adds a part to view.
        ///</summary>
        /// <param name="part">Supplies the part to add.</param>
        /// <param name="initialTransform">Supplies the transformation matrix.</param>
        /// <param name="isUpdateRequired">Supplies the boolean value indicating whether update display needed.</param>
        public void AddPart(IHierarchyPartNode part, IMatrix4x4 initialTransform, Boolean isUpdateRequired)
        {
            Precondition.ArgumentNotNull(part, "part");

            // A null initialTransform falls back to the part's home location.
            IMatrix4x4 positionMatrix = initialTransform ?? part.Part.WorldHomeLocation;

            InsertPartToViewport(part, positionMatrix);
            if (isUpdateRequired) 
            {
                UpdateScreen();
                InvalidateViewports();
            }
        } // AddPart(IHierarchyPartNode part, IMatrix4x4 initialTransform, Boolean isUpdateRequired)

        ///<summary>
        /// Removes a part from the view.
        ///</summary>
        /// <param name="part">Supplies the part to remove.</param>
        /// <param name="isUpdateRequired">Supplies the boolean value indicating whether need to update the display.</param>
        public void RemovePart(IHierarchyPartNode part, Boolean isUpdateRequired)
        {
            Precondition.ArgumentNotNull(part, "part");

            // The part is sent back to its home location and returned to the main workspace. The
            // m_Parts entry is dropped afterwards, so a part that is not in the bin still gets
            // moved home.
            RemovePartFromViewport(part, part.Part.WorldHomeLocation);
            if (isUpdateRequired) 
            {
                UpdateScreen();
            }
            if (m_Parts.Contains(part)) 
            {
                m_Parts.Remove(part);
            }
            if (isUpdateRequired) 
            {
                InvalidateViewports();
            }
        } // RemovePart(IHierarchyPartNode part, Boolean isUpdateRequired)

        ///<summary>
        /// Clears the view.
        ///</summary>
        public void Clear() 
        {
            PartsBinCanvas.Display.LockDisplay();
            m_MainCanvas.Display.LockDisplay();

            // Iterates over a copy because RemovePart removes entries from m_Parts.
            List<IHierarchyPartNode> tempParts = new List<IHierarchyPartNode>(m_Parts);

            foreach (IHierarchyPartNode part in tempParts)
            {
                RemovePart(part, false);
            }

            m_Parts.Clear();

            // When the bin is registered for display-context events, the canvas is taken to
            // refresh itself; otherwise it is invalidated here by hand.
            if (!m_IsRegisteredForPartsBinRenderCanvasEvents)
            {
                PartsBinCanvas.Display.Invalidate();
            }

            PartsBinCanvas.Display.UnlockDisplay();
            m_MainCanvas.Display.UnlockDisplay();

            UpdateScreen();
        } // Clear()


        ///<summary>
        /// Supends drawing events.
        ///</summary>
        public void SuspendDrawingEventsHandling()
        {
            // Saves the registration state so that Resume re-registers only when Suspend actually
            // unregistered. A second Suspend before Resume overwrites the saved flag with false.
            m_RegisteredBeforeSuspend = m_IsRegisteredForPartsBinRenderCanvasEvents;
            if (m_IsRegisteredForPartsBinRenderCanvasEvents)
            {
                UnregisterForDisplayContextEvents();
            }
        } // SuspendDrawingEventsHandling()

        ///<summary>
        /// Resumes drawing events.
        ///</summary>
        public void ResumeDrawingEventsHandling()
        {
            if (m_RegisteredBeforeSuspend)
            {
                RegisterForDisplayContextEvents();
                m_RegisteredBeforeSuspend = false;
            }
        } // ResumeDrawingEventsHandling()
        #region Event Raising Methods

        ///<summary>
        /// Raises PartsDraggedToBin Event.
        ///</summary>
        /// <param name="args">Supplies the supporting arguments for PartsDraggedToBin Event.</param>
        protected virtual void OnPartsDraggedToBin(PartDraggedEventArgs args)
        {
            Precondition.ArgumentNotNull(args, "args");

            if (PartsDraggedToBin != null)
            {
                PartsDraggedToBin(this, args);
            }
        } // OnPartsDraggedToBin(PartDraggedEventArgs args)

        ///<summary>
        /// Raises PartsDraggedFromBin Event.
        ///</summary>
        /// <param name="args">Supplies the supporting arguments for PartsDraggedFromBin Event.</param>
        protected virtual void OnPartsDraggedFromBin(PartDraggedEventArgs args)
        {
            Precondition.ArgumentNotNull(args, "args");

            if (PartsDraggedFromBin != null)
            {
                PartsDraggedFromBin(this, args);
            }
        } // OnPartsDraggedFromBin(PartDraggedEventArgs args)


        ///<summary>
        /// Raises PartsDraggingFromBin Event.
        ///</summary>
        /// <param name="args">Supplies the supporting arguments for PartsDraggingFromBin Event.</param>
        protected virtual void OnPartsDraggingFromBin(PartDraggedEventArgs args)
        {
            Precondition.ArgumentNotNull(args, "args");

            if (PartsDraggingFromBin != null)
            {
                PartsDraggingFromBin(this, args);
            }
        } // OnPartsDraggingFromBin(PartDraggedEventArgs args)

        ///<summary>
        /// Raises PartsDraggingToBin Event.
        ///</summary>
        /// <param name="args">Supplies the supporting arguments for PartsDraggingToBin Event.</param>
        protected virtual void OnPartsDraggingToBin(PartDraggedEventArgs args)
        {
            Precondition.ArgumentNotNull(args, "args");

            if (PartsDraggingToBin != null)
            {
                PartsDraggingToBin(this, args);
            }
        } // OnPartsDraggingToBin(PartDraggedEventArgs args)
        #endregion Event Raising Methods

        #region Private Methods

        ///<summary>
        /// Initializes the screen tips.
        ///</summary>
        /// <param name="ignoreHiddenLabels">Supplies the boolean value indicating whether to ignore hidden labels.</param>
        private void InitializeScreenTips(Boolean ignoreHiddenLabels)
        {
            m_ScreenTipsManager = new ScreenTipsManager(m_Context, PartsBinRenderCanvas);
            m_ScreenTipsManager.OrderLabels = true;
            m_ScreenTipsManager.IgnoreHiddenLabels = ignoreHiddenLabels;

            m_ScreenTipsManager.RegisterForEventNotification(m_Context.EventHubKey);
            
            // One-shot timer (AutoReset is false): each mouse move restarts it, so a tip appears
            // only after the pointer has rested for the interval, which is 700 ms.
            m_ScreenTipsTimer = new System.Timers.Timer(ScreenTipsTimerInterval);
            m_ScreenTipsTimer.AutoReset = false;
            m_ScreenTipsTimer.Elapsed += new ElapsedEventHandler(OnScreenTipsTimerTick);

            // Screen tips start disabled and must be turned on through ScreenTipsVisible.
            ScreenTipsVisible = false;
        } // InitializeScreenTips()

        ///<summary>
        /// Handles the MouseDown Event of the main canvas.
        ///</summary>
        /// <param name="sender">Supplies the source of the event.</param>
        /// <param name="e">Supplies an MouseEventArgs that contains the event data.</param>
        private void OnMainCanvasMouseDown(object sender, MouseEventArgs e)
        {
            UnregisterForDisplayContextEvents();
        } // OnMainCanvasMouseDown(object sender, MouseEventArgs e)

        ///<summary>
        /// Handles the DragDrop Event of the MainCanvas.
        ///</summary>
        /// <param name="sender">Supplies the source of the event.</param>
        /// <param name="e">Supplies an DragEventArgs that contains the event data.</param>
        private void OnMainCanvasDragDrop(object sender, DragEventArgs e)
        {
            // m_SourceBin is true only when the current drag began in the bin. Drops coming from
            // elsewhere are left to the main canvas's own handling.
            if (m_SourceBin && !IsDisposed)
            {
                // Replays the drop as a mouse-up on the main canvas's interaction controller, so
                // its active tool completes the move.
                PerformRelativeToCanvas(new Point(e.X, e.Y), (RenderCanvas)m_MainCanvas, 
                    delegate(IInteractionController controller, MouseState mouseState)
                    {
                        controller.MouseUp(mouseState);
                    });
                m_SourceBin = false;

                if (!IsDisposed)
                {
                    InvalidateViewports();
                }

                // m_NodesRemoved is never filled in this class, so the event fires only if
                // something else has added entries to it.
                if (m_NodesRemoved.Count > 0)
                {
                    OnPartsDraggedFromBin(new PartDraggedEventArgs(m_NodesRemoved));
                }
            }
        } // OnMainCanvasDragDrop(object sender, DragEventArgs e)

        private void OnMainCanvasDragEnter(object sender, DragEventArgs e)
        {
            // Because we have a problem that protocluster controls enabled previously may be enabled again when dragged back from parts bin.
            // This should not happen because features must only be enabled after the node is attached to the main tree.
            // The following code is to correct the situation.
            IHierarchyNodeCollection partNodesAdded = m_Context.HierarchyRoot.
                Collect(NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes);
            // Runs only when the drag began in the bin (the context canvas is still the bin) and
            // some part is selected. Entering the main canvas from any other source does nothing
            // here.
            if (m_Context.RenderCanvas == PartsBinRenderCanvas && partNodesAdded.Values.Count > 0)
            {
                m_MainCanvas.Display.LockDisplay();
                PartsBinCanvas.Display.LockDisplay();
                
                // Hide the invisible nodes first.
                IHierarchyNodeCollection invisibleNodes = m_Context.HierarchyRoot.
                    Collect(NodeCollector.Selector.VisibleNodes & NodeCollector.Selector.PartNodes & !NodeCollector.Selector.SelectedNodes);
                invisibleNodes.Apply(NodeModifier.Modifier.HideParts);

                // Show the part nodes first.
                partNodesAdded.Apply(NodeModifier.Modifier.ShowParts);

                // Constraint handling stays suspended until after the active state of the
                // constraints is refreshed below; the note that follows explains why.
                m_Context.ConstraintManager.SuspendConstraintHandling();

                // Insert the selected part nodes to main viewport
                //
                // ot_InActiveHide constraint mode issue
                // The issue is in the border case that the part has an ot_InAtiveHide constraint, such
                // constraint mode will set the ot_Enabled|ot_UserUnenabled constraint mode. As there 
                // are more than one ot_Enabled constraints with different mode, 
                // the expected situation is that the NodeA becomes visible in the main viewport.
                //
                // However, with the current implementation there were 3 steps:
                //      1. PartsBin insert selected nodes to main viewport and update constraints
                //      2. PartsBin update constraints erroneously whinch leads to NodeA and NodeB cannot be dragged together back to main viewport.
                //      3. Main viewport update constraints correctly.
                //
                // With the fact that parts bin not have its own constraint manager, the simplest
                // solution is to suspend the constraints before insert the parts.
                InsertSelectedPartsToMainViewport(partNodesAdded, new Point(e.X, e.Y));

                if (m_NodesRemoved.Count > 0)
                {
                    OnPartsDraggingFromBin(new PartDraggedEventArgs(m_NodesRemoved));
                }

                // Gives the main canvas's tool its starting mouse state, so the DragOver moves
                // that follow are measured from the point of entry.
                PerformRelativeToCanvas(new Point(e.X, e.Y), (RenderCanvas)m_MainCanvas,
                    delegate(IInteractionController controller, MouseState mouseState)
                    {
                        controller.Tool.CacheInitialMouseState(mouseState);
                    });

                // Fixes the protocluster problem when dragging from parts bin.
                // Whenever there is protocluster attached to the parts, its behavior may be very strange and dangerous,
                // so the active state of the associated constraints is refreshed again.
                SetAssociatedConstraintsEnabled(partNodesAdded);

                // Makes the main canvas the active canvas, so later drags and the next bin
                // DragEnter see the parts as coming from the main view.
                m_Context.RenderCanvas = m_MainCanvas;
                // The two flags are kept opposite, so only one drop handler acts when the drag
                // ends.
                m_SourceBin = !m_FromMainCanvas;
                m_Context.ConstraintManager.ResumeConstraintHandling();

                invisibleNodes.Apply(NodeModifier.Modifier.ShowParts);
                m_MainCanvas.Display.UnlockDisplay();
                PartsBinCanvas.Display.UnlockDisplay();

                InvalidateViewports();
                UpdateScreen();

                // Leaving the bin switches it from display-context events back to selection
                // events, so it still repaints when the selection changes.
                UnregisterForDisplayContextEvents();
                ((RenderCanvas)m_MainCanvas).Focus();
            }
        } // OnMainCanvasDragEnter(object sender, DragEventArgs e)

        private void OnMainCanvasDragOver(object sender, DragEventArgs e)
        {
            Invariant.ObjectNotNull(m_MainCanvas, "m_MainCanvas");
            PerformRelativeToCanvas(new Point(e.X, e.Y), (RenderCanvas)m_MainCanvas,
                delegate(IInteractionController controller, MouseState mouseState)
                {
                    controller.MouseMove(mouseState);
                });
        } // OnMainCanvasDragOver(object sender, DragEventArgs e)

        private void OnPartsBinRenderCanvasDragDrop(object sender, DragEventArgs e)
        {
            // Acts only for drags that entered the bin from the main canvas; m_FromMainCanvas is
            // set in OnPartsBinRenderCanvasDragEnter.
            if (m_FromMainCanvas)
            {
                PerformRelativeToCanvas(new Point(e.X, e.Y), PartsBinRenderCanvas,
                    delegate(IInteractionController controller, MouseState mouseState)
                    {
                        controller.MouseUp(mouseState);
                    });
                m_FromMainCanvas = false;
                InvalidateViewports();

                if (m_NodesAdded.Count > 0)
                {
                    Dictionary<IHierarchyPartNode, IMatrix4x4> removedItems = new Dictionary<IHierarchyPartNode, IMatrix4x4>(m_NodesAdded.Count);
                    foreach (IHierarchyPartNode node in m_NodesAdded.Values)
                    {
                        // Clones each transform, so event handlers see the positions as they were
                        // at the drop.
                        removedItems.Add(node, node.Part.WorldTransform.Clone());
                    }

                    OnPartsDraggedToBin(new PartDraggedEventArgs(removedItems));
                }
            }
        } // OnPartsBinRenderCanvasDragDrop(object sender, DragEventArgs e)

        ///<summary>
        /// Compute the matrix of moved nodes. See the effects like SolidWorks.
        ///</summary>
        /// <param name="referenceNodeOriginalPosition">Supplies the translation point of reference node.</param>
        /// <param name="referenceNodeInsertPosition">Supplies the mouse coordinates in the prim3D world.</param>
        /// <param name="part">Supplies the part moved.</param>
        private IMatrix4x4 ComputePartTransformWithReferenceNode(IPoint3D referenceNodeOriginalPosition, IPoint3D referenceNodeInsertPosition, IHierarchyPartNode part)
        {
            Precondition.ArgumentNotNull(part, "part");

            // The part's offset from the reference node. Example: part at (5,0,0) and reference at
            // (2,0,0) give (3,0,0), so with an insert point of (10,0,0) the part ends up at
            // (13,0,0).
            IPoint3D relativeTranslation = part.Part.WorldTransform.Translation.Subtract(referenceNodeOriginalPosition);

            IMatrix4x4 matrix = m_N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            // Keeps the part's rotation but moves its origin to the insert point, then adds the
            // offset to the reference node.
            matrix.AddTransform(part.Part.WorldTransform);
            matrix.AddTranslation(part.Part.WorldTransform.Translation.Negate());
            matrix.AddTranslation(referenceNodeInsertPosition);
            matrix.AddTranslation(relativeTranslation);

            return matrix;
        } // ComputePartTransformWithReferenceNode(IPoint3D referenceNodeOriginalPosition, IPoint3D referenceNodeInsertPosition, IHierarchyPartNode part)

        ///<summary>
        /// Compute the matrix of moved nodes dragging to main viewport. See the effects like SolidWorks.
        ///</summary>
        /// <param name="referenceNodeOriginalTransform">Supplies the translation point of reference node.</param>
        /// <param name="referenceNodeInsertTransform">Supplies the mouse coordinates in the prim3D world.</param>
        /// <param name="part">Supplies the part moved.</param>
        private IMatrix4x4 ComputePartTransformWithReferenceNodeInMainCanvas(
            IMatrix4x4 referenceNodeOriginalTransform, IMatrix4x4 referenceNodeInsertTransform, IHierarchyPartNode part)
        {
            Precondition.ArgumentNotNull(part, "part");

            // Get the relative transform of the two reference nodes which are actually the same one in the two different render canvases.
            IMatrix4x4 relativeTransform = MathLibrary.CalculateRelativeTransform(referenceNodeOriginalTransform, referenceNodeInsertTransform);
            return MathLibrary.CalculateWorldTransform(part.Part.WorldTransform, relativeTransform);
        } // ComputePartTransformWithReferenceNodeInMainCanvas(IMatrix4x4 referenceNodeOriginalTransform, IMatrix4x4 referenceNodeInsertTransform, IHierarchyPartNode part)

        /// <summary>
        /// Inserts a part into the viewport, in the specified position.
        /// </summary>
        /// <param name="part">Supplies the part node.</param>
        /// <param name="positionMatrix">Supplies the part originating long axis location.</param>
        private void InsertPartToViewport(IHierarchyPartNode part, IMatrix4x4 positionMatrix)
        {
            Precondition.ArgumentNotNull(part, "part");
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ObjectNotNull(m_MainCanvas, "m_MainCanvas");
            Precondition.ObjectNotNull(m_Workspace, "m_Workspace");
            Precondition.ObjectNotNull(PartsBinRenderCanvas, "PartsBinRenderCanvas");

            // A part lives in only one workspace at a time: it is taken out of the main workspace
            // before it goes into the bin's.
            m_Context.PrimaryCanvas.TargetWorkspace.Remove(part.Part, false);  // To avoid the part in the parts bin does not exist in the main viewport.

            // Visibility, callouts and outline drawings are touched only the first time a part
            // enters the bin. A repeat insert only moves it.
            if (!m_Parts.Contains(part))
            {
                m_Parts.Add(part);
                if (!part.Visible)
                {
                    part.Visible = true;
                }

                foreach (ICallout callout in part.Details.Callouts)
                {
                    if (callout.IsVisible)
                    {
                        callout.IsVisible = false;
                    }
                }

                ReadOnlyCollection<IOutlineDrawing> outlineDrawings = m_Context.ActiveConfiguration.DrawingManager.AllDrawings;
                foreach (IOutlineDrawing outlineDrawing in outlineDrawings)
                {
                    if (outlineDrawing.AssociatedPart == part)
                    {
                        // Remembers each drawing's visibility so RemovePartFromViewport can
                        // restore it. Dictionary.Add throws if the same drawing is recorded twice.
                        m_MovedPartsToShape.Add(outlineDrawing, (outlineDrawing as Control).Visible);
                        (outlineDrawing as Control).Visible = false;
                    }
                }
            }

            part.Part.SetWorldTransform(positionMatrix, true);
            m_Workspace.Insert(part.Part, false);
        } // InsertPartToViewport(IHierarchyPartNode part, IMatrix4x4 positionMatrix)

        /// <summary>
        /// Removes a part from the viewport.
        /// </summary>
        /// <param name="part">Supplies the part node.</param>
        /// <param name="positionMatrix">Supplies the part originating position.</param>
        private void RemovePartFromViewport(IHierarchyPartNode part, IMatrix4x4 positionMatrix)
        {
            Precondition.ArgumentNotNull(part, "part");
            Invariant.ObjectNotNull(m_MainCanvas, "m_MainCanvas");
            Invariant.ObjectNotNull(PartsBinRenderCanvas, "PartsBinRenderCanvas");

            m_Workspace.Remove(part.Part, false);

            // Puts the part back in the main workspace, skipping the insert if it is already there
            // so it is not added twice.
            if (!m_Context.PrimaryCanvas.TargetWorkspace.Contains(part.Part))
            {
                m_Context.PrimaryCanvas.TargetWorkspace.Insert(part.Part, false);
            }
            // Iterates over a copy of the keys because matching entries are removed inside the
            // loop.
            List<IOutlineDrawing> movedItems = new List<IOutlineDrawing>(m_MovedPartsToShape.Keys);
            foreach(IOutlineDrawing outlineDrawing in movedItems)
            {
                if (outlineDrawing.AssociatedPart == part && m_MovedPartsToShape.ContainsKey(outlineDrawing))
                {
                    (outlineDrawing as Control).Visible = m_MovedPartsToShape[outlineDrawing];
                    m_MovedPartsToShape.Remove(outlineDrawing);
                }
            }
            part.Part.SetWorldTransform(positionMatrix, true);

        } // RemovePartFromViewport(IHierarchyPartNode part, IMatrix4x4 positionMatrix)

        ///<summary>
        /// updates the screen if it is required.
        ///</summary>
        private void UpdateScreen()
        {
            // A locked display skips both the redraw and the DisplayUpdated event. Callers that
            // lock must call this again after unlocking.
            if (!PartsBinRenderCanvas.IsDisplayLocked)
            {
                PartsBinRenderCanvas.UpdateScreen();
                FireDisplayUpdated();
            }
        } // UpdateScreen()


        // Parts Bin Render Context Methods
        ///<summary>
        /// Handles the Resize event for the PartsBinRenderCanvas embedded canvas.
        ///</summary>
        /// <param name="sender">Supplies the source of the event.</param>
        /// <param name="e">Supplies an EventArgs that contains the event data.</param>
        private void OnPartsBinRenderCanvasResize(object sender, EventArgs e)
        {
            Invariant.ObjectNotNull(PartsBinRenderCanvas, "PartsBinRenderCanvas");

            if (PartsBinRenderCanvas.Client != null && PartsBinRenderCanvas.Client.Initialized && PartsBinRenderCanvas.ActiveViewport != null)
            {
                // Width and height are clamped to at least 1 so a collapsed panel never gives the
                // viewport an empty rectangle.
                PartsBinRenderCanvas.ActiveViewport.RenderViewport.Resize(m_N3DFactory.PrimitivesFactory.CreateRect2D(0, 0,
                    Math.Max(1, PartsBinRenderCanvas.Width), Math.Max(1, PartsBinRenderCanvas.Height)));

                if (!m_IsRegisteredForPartsBinRenderCanvasEvents)
                {
                    PartsBinCanvas.Display.Invalidate();
                }
                UpdateScreen();
            }
        } // OnPartsBinRenderCanvasResize(object sender, EventArgs e)

        ///<summary>
        /// Handles the DragEnter event for the PartsBinRenderCanvas embedded canvas.
        ///</summary>
        /// <param name="sender">Supplies the source of the event.</param>
        /// <param name="e">Supplies an DragEventArgs that contains the event data.</param>
        private void OnPartsBinRenderCanvasDragEnter(object sender, DragEventArgs e)
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");
            Invariant.ObjectNotNull(m_MainCanvas, "m_MainCanvas");
            Invariant.ObjectNotNull(PartsBinRenderCanvas, "PartsBinRenderCanvas");

            RegisterForDisplayContextEvents();

            m_MouseEnterPoint = new Point(e.X, e.Y);

            // Parts are collected only for drags that start in the main canvas. Drags that start
            // inside the bin just register events and invalidate.
            if (m_Context.RenderCanvas == m_MainCanvas)
            {
                m_NodesAdded = m_Context.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes & NodeCollector.Selector.SelectedNodes);
                if (m_NodesAdded.Count > 0)
                {
                    Dictionary<IHierarchyPartNode, IMatrix4x4> removedItems = new Dictionary<IHierarchyPartNode, IMatrix4x4>(m_NodesAdded.Count);
                    foreach (IHierarchyPartNode node in m_NodesAdded.Values)
                    {
                        removedItems.Add(node, node.Part.WorldTransform.Clone());
                    }

                    OnPartsDraggingToBin(new PartDraggedEventArgs(removedItems));

                    PartsBinCanvas.Display.LockDisplay();
                    m_MainCanvas.Display.LockDisplay();

                    // Hide the invisible nodes first.
                    IHierarchyNodeCollection invisibleNodes = 
                        m_Context.HierarchyRoot.Collect(NodeCollector.Selector.VisibleNodes & NodeCollector.Selector.PartNodes);
                    invisibleNodes.Apply(NodeModifier.Modifier.HideParts);

                    // Show the part nodes first.
                    m_NodesAdded.Apply(NodeModifier.Modifier.ShowParts);
                    // Deactivate the associated constraints in the parts bin, such as formation, HoleInHole.
                    // To improve the performance these constraints in the parts bin will be displayed also, 
                    // but the user cannot drag them immediately back to main viewports after the operation.
                    DeactivateAssociatedConstraints(m_NodesAdded);

                    // To avoid the inconsistent between the visualbility of selected nodes and the associated constraints.
                    // eg: some constraints which are active but not visible.
                    m_Context.ConstraintManager.SuspendConstraintHandling();
                 
                    // Insert the selected part nodes to the parts bin viewport
                    InsertSelectedPartsToBinViewport(m_MouseEnterPoint, m_NodesAdded);
                    PerformRelativeToCanvas(m_MouseEnterPoint, PartsBinRenderCanvas,
                        delegate(IInteractionController controller, MouseState mouseState)
                        {
                            controller.Tool.CacheInitialMouseState(mouseState);
                        });

                    m_Context.RenderCanvas = PartsBinRenderCanvas;
                    // Kept opposite to m_SourceBin, so the bin's drop handler ignores drags that
                    // began in the bin.
                    m_FromMainCanvas = !m_SourceBin;

                    m_Context.ConstraintManager.ResumeConstraintHandling();

                    invisibleNodes.Apply(NodeModifier.Modifier.ShowParts);
                    
                    PartsBinCanvas.Display.UnlockDisplay();
                    m_MainCanvas.Display.UnlockDisplay();

                    EventHub hub = EventHubController.Instance[EventHubKey];
                    Invariant.ObjectNotNull(hub, "hub");
                    hub.Events[typeof(UpdateLeftIcons)].Invoke(this, null);
                }
            }
            InvalidateViewports();
        } // OnPartsBinRenderCanvasDragEnter(object sender, DragEventArgs e) 

        private void DeactivateAssociatedConstraints(IHierarchyNodeCollection nodes)
        {
            foreach (IHierarchyPartNode part in nodes.Values)
            {
                foreach (IConstraint constraint in part.Part.AssociatedConstraints)
                {
                    if (constraint.Active)
                    {
                        IPhysicalConstraint physCon = constraint as IPhysicalConstraint;
                        if (physCon != null)
                        {
                            // Only constraints in which this part is the static or the constrained
                            // part are deactivated; other constraint types stay active.
                            if (part == physCon.StaticPart || part == physCon.ConstrainedPart)
                            {
                                constraint.Active = false;
                            }
                        }
                    }
                }
            }
        } // DeactivateAssociatedConstraints(IHierarchyNodeCollection nodes)
   
        private void SetAssociatedConstraintsEnabled(IHierarchyNodeCollection nodes)
        {
            List<IConstraint> constraints = new List<IConstraint>();
            foreach (IHierarchyPartNode part in nodes.Values)
            {
                foreach (IConstraint constraint in part.Part.AssociatedConstraints)
                {
                    if (constraint.Enabled)
                    {
                        constraints.Add(constraint);
                    }
                }
            }

            // Collects the enabled constraints of every dragged part and lets the constraint
            // manager decide again which of them are active.
            m_Context.ConstraintManager.RefreshConstraintsActiveState(constraints);
        } // SetAssociatedConstraintsEnabled(IHierarchyNodeCollection nodes)

        ///<summary>
        /// Handles the DragOver for the PartsBinRenderCanvas embedded canvas.
        ///</summary>
        /// <param name="sender">Supplies the source of the event.</param>
        /// <param name="e">Supplies an DragEventArgs that contains the event data.</param>
        private void OnPartsBinRenderCanvasDragOver(object sender, DragEventArgs e)
        {
            Point currentMousePoint = new Point(e.X, e.Y);
            // The first DragOver often repeats the entry point, and replaying it would move the
            // tool by zero and redraw for nothing.
            if (m_MouseEnterPoint != currentMousePoint) 
            {
                PerformRelativeToCanvas(currentMousePoint, PartsBinRenderCanvas,
                    delegate(IInteractionController controller, MouseState mouseState)
                    {
                        controller.MouseMove(mouseState);
                    });
                UpdateScreen();
            }
        } // OnPartsBinRenderCanvasDragOver(object sender, DragEventArgs e)

        ///<summary>
        /// Handles the OmPartsBinRenderCanvasDragLeave event for the PartsBinRenderCanvas embedded canvas.
        ///</summary>
        /// <param name="sender">Supplies the source of the event.</param>
        /// <param name="e">Supplies an EventArgs that contains the event data.</param>
        private void OnPartsBinRenderCanvasDragLeave(object sender, EventArgs e)
        {
            // Cursor.Position is in screen coordinates, the same kind as the DragEventArgs points;
            // the helper converts them to client coordinates.
            PerformRelativeToCanvas(Cursor.Position, PartsBinRenderCanvas, 
                delegate(IInteractionController controller, MouseState mouseState)
                {
                    controller.MouseUp(mouseState);
                });

            UpdateScreen();
        } // OnPartsBinRenderCanvasDragLeave(object sender, EventArgs e)

        ///<summary>
        /// Performs the specified interaction controller action for the current interaction controller of the specified render canvas.
        ///</summary>
        /// <param name="screenPoint">Supplies the relative screen point to invoke the action upon.</param>
        /// <param name="renderCanvas">Supplies the render canvas to obtain the interaction controller.</param>
        /// <param name="action">Supplies the action for the interaction controller.</param>
        private void PerformRelativeToCanvas(Point screenPoint, RenderCanvas renderCanvas,
                InteractonControllerMouseStateAction action)
        {
            Precondition.ArgumentNotNull(renderCanvas, "renderCanvas");
            Precondition.ArgumentNotNull(action, "action");

            Point clientPoint = renderCanvas.PointToClient(screenPoint);
            // Modifier keys and buttons are read live, so the tool sees the state as of this
            // event.
            MouseState mouseState = new MouseState(clientPoint, Control.ModifierKeys, Control.MouseButtons);

            action(renderCanvas.CurrentInteractionController, mouseState);
        } // PerformRelativeToCanvas(Point mousePoint, RenderCanvas renderCanvas, InteractonControllerMouseStateAction action)

        private delegate void InteractonControllerMouseStateAction(IInteractionController interactionController, MouseState mouseState);

        ///<summary>
        /// Handles the selection completed event.
        ///</summary>
        /// <param name="sender">Supplies the source of the event.</param>
        /// <param name="e">Supplies an EventArgs that contains the event data.</param>
        private void OnSelectionCompleted(object sender, EventArgs e)
        {
            if (!m_IsRegisteredForPartsBinRenderCanvasEvents)
            {
                PartsBinCanvas.Display.Invalidate();
            }

            UpdateScreen();
        } // OnSelectionCompleted()

        ///<summary>
        /// Computes the world coordinates from the point clicked by the user on the parts bin canvas.
        ///</summary>
        /// <param name="screenPoint">Supplies the screen point.</param>
        private IPoint3D ComputeWorldCoordinatesInBinCanvas(Point screenPoint)
        {
            // Moves the screen origin to the viewport centre and flips Y upward. Example: on a
            // 200×100 viewport, point (150,20) becomes (50,30).
            IPoint3D pointInCamera = m_N3DFactory.PrimitivesFactory.CreatePoint3D(
                screenPoint.X - PartsBinRenderCanvas.ActiveViewport.Size.Width / 2.0, PartsBinRenderCanvas.ActiveViewport.Size.Height / 2.0 - screenPoint.Y, 0.0);
            IPoint3D point = PartsBinRenderCanvas.ActiveViewport.ActiveCamera.Transformation.MultiplyPoint(pointInCamera);
            // Re-bases the point from the camera location onto the camera target.
            point.Subtract(PartsBinRenderCanvas.ActiveViewport.ActiveCamera.Location);
            return point.Add(PartsBinRenderCanvas.ActiveViewport.ActiveCamera.Target);
        } // ComputeWorldCoordinatesInBinCanvas(Point screenPoint)

        ///<summary>
        /// Computes the world transform of dragged part in the main canvas.
        ///</summary>
        /// <param name="part">Supplies the node dragged.</param>
        /// <param name="screenPoint">Supplies the screen point that the part currently moves to.</param>
        /// <param name="targetPart">Supplies the expected part node to move after checking the locked assembly.</param>
        /// <param name="targetTransformation">Supplies the matrix of the part node after checking the locked assembly.</param>
        private void ComputeWorldTransformInMainCanvas(
            IHierarchyPartNode part, Point screenPoint, out IHierarchyPartNode targetPart, out IMatrix4x4 targetTransformation)
        {
            IAttachRelationship targetRelationship = null;
            FindPartAndPrimaryAttachment(part, out targetPart, out targetRelationship);
            Invariant.ObjectNotNull(targetPart, "targetPart");

            // The transformation written in parts bin differs from that in main viewport.
            // eg. if a plug was attached to a cylinder hole, only the position of cylinder can be retrieved in the bins and we should calculate the position
            // of plug with the corresponding transformation matrix between the two parts.
            if (targetRelationship != null)
            {
                targetTransformation = MathLibrary.CalculateWorldTransform(targetRelationship.Parent.WorldTransform, targetRelationship.RelativeChildTransform);
            }
            else
            {
                targetTransformation = targetPart.Part.WorldTransform;
            }

            Invariant.ObjectNotNull(m_MainCanvas, "m_MainCanvas");
            // Projects the part's origin to the screen; the difference to the target screen point
            // becomes a world offset.
            Point translatedPoint = 
                CoordinateConverter.WorldToScreen(targetTransformation.Translation, m_MainCanvas.ActiveViewport.RenderViewport.ActiveCamera, m_MainCanvas.ActiveViewport.Size);
            
            IPoint3D partMoveOffset = ComputeWorldOffsetInMainCanvas(translatedPoint, screenPoint);
            targetTransformation.AddTranslation(partMoveOffset);
        } // ComputeWorldTransformInMainCanvas(IHierarchyPartNode part, Point screenPoint, out IHierarchyPartNode targetPart, out IMatrix4x4 targetTransformation)

        protected IPoint3D ComputeWorldOffsetInMainCanvas(Point oldPoint, Point newPoint)
        {
            IMatrix4x4 cameraTransMatrix = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            // Cancels the camera translation so only its rotation is applied. Y is flipped because
            // screen Y grows downward. Example: moving from (10,10) to (15,4) gives the offset
            // (5,6,0) before rotation.
            cameraTransMatrix.AddTransform(m_MainCanvas.ActiveViewport.ActiveCamera.Transformation);
            cameraTransMatrix.AddTranslation(KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(
                -m_MainCanvas.ActiveViewport.ActiveCamera.Transformation.Translation.X,
                -m_MainCanvas.ActiveViewport.ActiveCamera.Transformation.Translation.Y,
                -m_MainCanvas.ActiveViewport.ActiveCamera.Transformation.Translation.Z));

            IPoint3D relativeOffset = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(
                (Double) (newPoint.X - oldPoint.X), (Double) (oldPoint.Y - newPoint.Y), 0.0);

            // Return world coordinate from screen coordinates
            return cameraTransMatrix.MultiplyPoint(relativeOffset);
        } // ComputeWorldOffsetInMainCanvas

        ///<summary>
        /// Calls event notifications for subscribers.
        ///</summary>
        private void FireDisplayUpdated()
        {
            Invariant.ObjectNotNull(PartsBinRenderCanvas, "PartsBinRenderCanvas");
            IScreenPoint origin = m_N3DFactory.PrimitivesFactory.CreateScreenPoint(PartsBinRenderCanvas.ClientRectangle.Left, PartsBinRenderCanvas.ClientRectangle.Top);
            // Right and Bottom are exclusive in a Rectangle, so 1 is subtracted to get the last
            // pixel inside.
            IScreenPoint extent = m_N3DFactory.PrimitivesFactory.CreateScreenPoint(PartsBinRenderCanvas.ClientRectangle.Right - 1, PartsBinRenderCanvas.ClientRectangle.Bottom - 1);
            IRect2D bounds = m_N3DFactory.PrimitivesFactory.CreateRect2D(origin, extent);

            EventHub eventHub = null;

            // Skips notifying once the context is gone, because the hub lookup below needs its
            // key.
            if (m_Context.IsDisposed)
            {
                return;
            }

            eventHub = EventHubController.Instance[EventHubKey];
            Invariant.ObjectNotNull(eventHub, "hub");
            eventHub.Events[typeof(DisplayUpdated)].Invoke(
                this, 
                new DisplayUpdated.Arguments(
                    new DisplayUpdated.Arguments.Values(PartsBinRenderCanvas, bounds)));
        } // FireDisplayUpdated()

        ///<summary>
        /// Coppies the parameterized matrix.
        ///</summary>
        /// <param name="matrix">Supplies the matrix to coppy.</param>
        /// <returns>Returns the copy matrix.</returns>
        private IMatrix4x4 CopyMatrix(IMatrix4x4 matrix)
        {
            Precondition.ArgumentNotNull(matrix, "matrix");
            Precondition.ObjectNotNull(m_Context, "m_Context");

            IMatrix4x4 copyMatrix = m_Context.N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            for (Int32 i = 0; i < 4; i++)
            {
                for (Int32 j = 0; j < 4; j++)
                {
                    copyMatrix.Set(i, j, matrix.Get(i, j));
                }
            }

            return copyMatrix;
        } // CopyMatrix(IMatrix4x4 matrix)

        ///<summary>
        /// Handles mouse leave.
        ///</summary>
        /// <param name="sender">Supplies the source of the event.</param>
        /// <param name="e">Supplies an EventArgs that contains the event data.</param>
        private void OnPartsBinRenderCanvasMouseLeave(object sender, EventArgs e)
        {
            if (m_ScreenTipsTimer != null)
            {
                Cursor = m_OriginalCursor;
                m_ScreenTipsTimer.Stop();
            }
        } // OnPartsBinRenderCanvasMouseLeave(object sender, EventArgs e)

        ///<summary>
        /// Handles the mouse movements.
        ///</summary>
        /// <param name="sender">Supplies the source of the event.</param>
        /// <param name="e">Supplies an EventArgs that contains the event data.</param>
        private void OnPartsBinRenderCanvasMouseMove(object sender, MouseEventArgs e)
        {
            if (m_ScreenTipsTimer != null)
            {
                m_ScreenTipsTimer.Stop();
                m_MousePoint = new Point(e.X, e.Y);
                m_ScreenTipsTimer.Start();
            }
        } // OnPartsBinRenderCanvasMouseMove(object sender, MouseEventArgs e)

        ///<summary>
        /// Handles the MouseEnter event of the parts bin render canvas.
        ///</summary>
        /// <param name="sender">Supplies the source of the event.</param>
        /// <param name="e">Supplies an EventArgs that contains the event data.</param>
        private void OnPartsBinRenderCanvasMouseEnter(object sender, EventArgs e)
        {
            if (m_ScreenTipsTimer != null)
            {
                m_OriginalCursor = this.Cursor;
                if (!m_Context.IsManipulationMode && !m_Context.IsRotationMode && !m_Context.IsMoveCameraMode && !m_Context.IsRotateCameraMode)
                {
                    this.Cursor = Cursors.No;
                }
                m_ScreenTipsTimer.Start();
            }
        } // OnPartsBinRenderCanvasMouseEnter(object sender, EventArgs e)

        ///<summary>
        /// Handles the Enter event for the PartsBinRenderCanvas embedded canvas.
        ///</summary>
        /// <param name="sender">Supplies the source of the event.</param>
        /// <param name="e">Supplies an EventArgs that contains the event data.</param>
        private void OnPartsBinRenderCanvasEnter(object sender, EventArgs e)
        {
            RegisterForDisplayContextEvents();
        } // OnPartsBinRenderCanvasEnter(object sender, EventArgs e)

        ///<summary>
        /// Registers the events related with the rendering canvas.
        ///</summary>
        private void RegisterForDisplayContextEvents()
        {
            Precondition.ArgumentNotNull(PartsBinRenderCanvas, "PartsBinRenderCanvas");

            PartsBinRenderCanvas.RegisterForDisplayContextEvents();
            m_IsRegisteredForPartsBinRenderCanvasEvents = true;

            UnRegisterForSelectionEvents();
        } // RegisterForDisplayContextEvents()

        ///<summary>
        /// Unregisters the events related with the rendering canvas.
        ///</summary>
        private void UnregisterForDisplayContextEvents()
        {
            Precondition.ArgumentNotNull(PartsBinRenderCanvas, "PartsBinRenderCanvas");

            PartsBinRenderCanvas.UnregisterForDisplayContextEvents();
            m_IsRegisteredForPartsBinRenderCanvasEvents = false;

            RegisterForSelectionEvents();
        } // UnregisterForDisplayContextEvents()

        ///<summary>
        /// Registers the node selection updated event.
        ///</summary>
        private void RegisterForSelectionEvents()
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ObjectNotNull(m_SelectedParts, "m_SelectedParts");

            if (!m_SelectionEventsRegistered)
            {
                m_SelectedParts.Clear();

                EventHub hub = EventHubController.Instance[m_Context.EventHubKey];
                Invariant.ObjectNotNull(hub, "hub");
                hub.RegisterAsListenerForEvent(typeof(NodeSelectionUpdated), new NodeSelectionUpdated.Delegate(OnNodeSelectionUpdated));

                m_SelectionEventsRegistered = true;
            }
        } // RegisterForSelectionEvents()

        ///<summary>
        /// Unregisters the node selection updated event.
        ///</summary>
        private void UnRegisterForSelectionEvents()
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ObjectNotNull(m_SelectedParts, "m_SelectedParts");

            if (m_SelectionEventsRegistered)
            {
                EventHub hub = EventHubController.Instance[m_Context.EventHubKey];
                Invariant.ObjectNotNull(hub, "hub");
                hub.UnRegisterAsListenerForEvent(typeof(NodeSelectionUpdated), new NodeSelectionUpdated.Delegate(OnNodeSelectionUpdated));

                m_SelectedParts.Clear();

                m_SelectionEventsRegistered = false;
            }
        } // UnRegisterForSelectionEvents()

        ///<summary>
        /// Handles the screen tips timer tick.
        ///</summary>
        /// <param name="sender">Supplies the source of the event.</param>
        /// <param name="e">Supplies an EventArgs that contains the event data.</param>
        private void OnScreenTipsTimerTick(object sender, ElapsedEventArgs e)
        {
            // The Elapsed event of System.Timers.Timer runs on a thread-pool thread, so the
            // handler moves itself onto the UI thread before touching controls.
            if (this.InvokeRequired)
            {
                Invoke(new ElapsedEventHandler(OnScreenTipsTimerTick), new object[] { sender, e });
                return;
            }

            try
            {
                if (m_ScreenTipsManager != null && m_ScreenTipsManager.ScreenTipsBox != null && m_Context != null && m_Context.Client != null &&
                    m_ScreenTipsManager.ScreenTipsBox.Enabled)
                {
                    IWorkspaceObject workspaceObject;
                    IViewport viewport = PartsBinCanvas.ActiveViewport;
                    // Overscaled items are hidden only during hit testing so they do not catch the
                    // pick; the finally block brings them back even if the pick throws.
                    viewport.HideOverscaledVPCs();
                    try
                    {
                        workspaceObject = PartsBinRenderCanvas.TargetWorkspace.SelectWorkspaceObject(m_MousePoint);
                    }
                    finally
                    {
                        viewport.ShowOverscaledVPCs();
                    }
                   

                    if (workspaceObject != null)
                    {
                        IHierarchyPartNode partNode = m_Context.KnowledgeObject.AvailableParts.GetPart(workspaceObject);
                        if (partNode != null)
                        {
                            Point mousePoint = m_MousePoint;
                            String id = partNode.ID;
                            m_ScreenTipsManager.DisplayScreenTips(id, mousePoint);
                        }
                    }
                }
            }
            finally
            {
                m_ScreenTipsTimer.Stop();
            }
        } // OnScreenTipsTimerTick(object sender, ElapsedEventArgs e)

        ///<summary>
        /// Handles the node selection updated event.
        ///</summary>
        /// <param name="sender">Supplies the source of the event.</param>
        /// <param name="args">Supplies the supporting arguments for the node selection updated event.</param>
        private void OnNodeSelectionUpdated(object sender, NodeSelectionUpdated.Arguments args)
        {
            Precondition.ObjectNotNull(m_SelectedParts, "m_SelectedParts");

            Boolean selectionUpdated = false;
            List<IHierarchyPartNode> newlySelectedParts = new List<IHierarchyPartNode>();
            foreach (IHierarchyPartNode part in m_Parts)
            {
                if (part.Selected)
                {
                    newlySelectedParts.Add(part);
                    // Only records whether anything changed; m_SelectedParts is then replaced by
                    // the new list either way.
                    if (!selectionUpdated && !m_SelectedParts.Contains(part))
                    {
                        selectionUpdated = true;
                    }
                }
                else
                {
                    if (!selectionUpdated && m_SelectedParts.Contains(part))
                    {
                        selectionUpdated = true;
                    }
                }
            }

            // A redraw happens only when some bin part's selected state changed, so selection
            // changes that touch only main-view parts do not repaint the bin.
            m_SelectedParts.Clear();
            m_SelectedParts = newlySelectedParts;

            if (selectionUpdated)
            {
                PartsBinCanvas.Display.Invalidate();
                UpdateScreen();
            }
        } // OnNodeSelectionUpdated(object sender, NodeSelectionUpdated.Arguments args)

        ///<summary>
        /// Finds out the correct part and primary attachment of the specified node.
        ///</summary>
        /// <param name="part">Supplies the node dragged.</param>
        /// <param name="targetPart">Supplies the part node after checking the locked assembly.</param>
        /// <param name="targetRelationship">Supplies the corersponding primary relationship of the part node.</param>
        private void FindPartAndPrimaryAttachment(IHierarchyPartNode part, out IHierarchyPartNode targetPart, out IAttachRelationship targetRelationship)
        {
            Precondition.ArgumentNotNull(part, "part");
            Invariant.ObjectNotNull(m_Context, "m_Context");

            targetPart = null;
            targetRelationship = null;

            // For a locked assembly, the target is the first sibling whose primary parent lies
            // outside the assembly, or that has no primary relationship at all. If every sibling's
            // parent is inside, targetPart stays null and targetRelationship holds the last one
            // looked up.
            if (part.IsLocked)
            {
                IHierarchyNodeCollection parts = part.LockedAssemblyRoot.
                    Collect(NodeCollector.Selector.PartNodes);   // get all the sibling part nodes.

                foreach (IHierarchyPartNode sibling in parts.Values)
                {
                    targetRelationship =
                        m_Context.PrimaryAttachRelationships.GetPrimaryRelationshipByChild(sibling.Part);
                    if (targetRelationship != null)
                    {
                        Part parentPart = targetRelationship.Parent as Part;
                        // A sibling attached to another member of the same assembly is internal
                        // and skipped. Only an attachment to the outside decides where the
                        // assembly is placed.
                        if (parts.Contains(parentPart.AssociatedHierarchyNode.ID))
                        {
                            continue;
                        }
                    }
                    targetPart = sibling;
                    break;
                }
            }
            else
            {
                targetPart = part;
                targetRelationship =
                    m_Context.PrimaryAttachRelationships.GetPrimaryRelationshipByChild(part.Part);
            }
        } // FindPartAndPrimaryAttachment(IHierarchyPartNode part, out IHierarchyPartNode targetPart, out IAttachRelationship targetRelationship)

        #endregion Private Methods

        #region Autogenerated Methods

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private RenderCanvas PartsBinRenderCanvas;

        /// <summary>
        /// Required method for the component designer.
        /// </summary>
        private void InitializeComponent()
        {
            this.PartsBinRenderCanvas = new RenderCanvas();
            this.SuspendLayout();
            // 
            // PartsBinRenderCanvas
            // 
            this.PartsBinRenderCanvas.AllowDrop = true;
            this.PartsBinRenderCanvas.AllowLockedAssemblySelection = true;
            this.PartsBinRenderCanvas.AllowMultiplePartSelection = true;
            this.PartsBinRenderCanvas.AllowPartSelection = true;
            this.PartsBinRenderCanvas.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PartsBinRenderCanvas.DragAttachEnabled = false;
            this.PartsBinRenderCanvas.DragMoveEnabled = true;
            this.PartsBinRenderCanvas.ExplicitGroupedPartsSelectionEnabled = true;
            this.PartsBinRenderCanvas.InteractionEnabled = true;
            this.PartsBinRenderCanvas.Location = new System.Drawing.Point(0, 0);
            this.PartsBinRenderCanvas.ModeShortcutsEnabled = true;
            this.PartsBinRenderCanvas.Name = "PartsBinRenderCanvas";
            this.PartsBinRenderCanvas.Size = new System.Drawing.Size(216, 255);
            this.PartsBinRenderCanvas.TabIndex = 1;
            this.PartsBinRenderCanvas.MouseLeave += new System.EventHandler(this.OnPartsBinRenderCanvasMouseLeave);
            this.PartsBinRenderCanvas.DragOver += new System.Windows.Forms.DragEventHandler(this.OnPartsBinRenderCanvasDragOver);
            this.PartsBinRenderCanvas.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnPartsBinRenderCanvasMouseMove);
            this.PartsBinRenderCanvas.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnPartsBinRenderCanvasDragDrop);
            this.PartsBinRenderCanvas.Resize += new System.EventHandler(this.OnPartsBinRenderCanvasResize);
            this.PartsBinRenderCanvas.Enter += new System.EventHandler(this.OnPartsBinRenderCanvasEnter);
            this.PartsBinRenderCanvas.DragLeave += new System.EventHandler(this.OnPartsBinRenderCanvasDragLeave);
            this.PartsBinRenderCanvas.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnPartsBinRenderCanvasDragEnter);
            this.PartsBinRenderCanvas.MouseEnter += new System.EventHandler(this.OnPartsBinRenderCanvasMouseEnter);
            // 
            // TaskPartsBin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.PartsBinRenderCanvas);
            this.Name = "TaskPartsBin";
            this.Size = new System.Drawing.Size(216, 255);
            this.ResumeLayout(false);
        } // InitializeComponent()

        #region IEventAware Members

        Boolean IEventAware.IsDisposed
        {
            get { return IsDisposed; }
        }

        #endregion

        #endregion
    } // class TaskPartsBin
} // namespace RallaLia.PKM.HierarchyTaskLinking.PartsBin.GUI
