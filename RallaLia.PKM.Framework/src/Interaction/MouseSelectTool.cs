/*
 * Selects parts with the mouse. On mouse-down it hit-tests the screen point against the render
 * canvas's workspace and raises HierarchyNodeClicked for a part it hits. It then selects or
 * deselects through SelectionController, inside before/after undo notifications, and posts the
 * selected-part count to the status bar. Each hit-test hides overscaled VPCs and restores them in
 * a finally block. The hit part, or its locked assembly root, is cached in m_PartNodeUnderCursor;
 * m_PickedObject, which this class only reads, feeds GetPartUnderMouse and
 * GetCachedMouseDownWorldPoint.
 */
using System;
using System.Windows.Forms;

using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Events;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.UndoRedo;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using IViewport = RallaLia.Extensibility.KnowledgeObject.IViewport;

namespace RallaLia.PKM.Framework.Interaction
{
	public class MouseSelectTool : InteractionTool
	{
        /// <summary>
        /// The part node over which the mouse was clicked down. Valid after successful select action
        /// with this tool.
        /// </summary>
        protected IHierarchyNode	m_PartNodeUnderCursor;

        /// <summary>
        /// The picked object which is under the mouse cursor after the last mouse select.
        /// </summary>
        protected IPickedObject     m_PickedObject;

        /// <summary>
        /// Set by each selection attempt; true only when Ctrl is held and the canvas allows
        /// multiple selection. It keeps its earlier value when the canvas refuses part selection,
        /// because DoMouseSelection returns before assigning it.
        /// </summary>
        private bool                m_MultiSelectMode;

        private bool                m_ExplicitGroupedPartsSelectionEnabled = true;

        internal MouseSelectTool(IKnowledgeObjectContext knowledgeObjectContext, bool explicitGroupedPartsSelectionEnabled) : base(knowledgeObjectContext)
        {
            m_ExplicitGroupedPartsSelectionEnabled = explicitGroupedPartsSelectionEnabled;
        }

        public bool MultiSelectMode { get { return m_MultiSelectMode; } }
        public IHierarchyNode NodeUnderCursor { get { return m_PartNodeUnderCursor; } }

        #region ICursor

        public override void Dispose()
        {
            base.Dispose();
        }

        #endregion

        #region Interface IInteractionTool

        public override bool MouseDown(MouseState mouseState)
        {
            Precondition.ArgumentNotNull(mouseState, "mouseState");

            // Base handling runs first, then the click notification. IsDisposed is checked
            // afterwards because the tool may have been disposed in the meantime; in that case the
            // base result is returned and no selection is done.
            bool returnValue = base.MouseDown(mouseState);

            NotifyPartClicked(mouseState.Point);

            if (IsDisposed)
            {
                return returnValue;
            }

            ///
            /// Mouse click means immediately select or deselect object under cursor:
            /// Always reset the cached part node
            ///
            m_PartNodeUnderCursor = null;

            return DoMouseSelection(mouseState);
        }

        #endregion

        /// <summary>
        /// Returns null when nothing was picked or the pick did not land on a voxel; otherwise the
        /// part is looked up by the picked VPC's id.
        /// </summary>
        protected IHierarchyPartNode GetPartUnderMouse()
        {
            if ((m_PickedObject == null) || (!m_PickedObject.PointsToAVoxel()))
            {
                return null;
            }

            return m_KnowledgeObjectContext.KnowledgeObject.AvailableParts.GetPart(m_PickedObject.VPC.Id); 
        }

        /// <summary>
        /// Requires m_PickedObject to be non-null; it maps the picked model-space position to world
        /// space using the VPC's local transform, size and scale.
        /// </summary>
        protected IPoint3D GetCachedMouseDownWorldPoint()
        {
            IVPixelCube	vpc = m_PickedObject.VPC;

            return CoordinateConverter.ModelToWorld(m_PickedObject.Position, vpc.TransformationMatrixLocal, vpc.Size, vpc.LocalScale);
        }

        private bool DoMouseSelection(MouseState mouseState)
        {
            ///
            /// If the render canvas does not accept specific selection, try alternative
            /// interaction tool.
            ///
            if (!CurrentContext.RenderCanvas.AllowPartSelection)
            {
                // The event is reported as unhandled, with no undo notification and no status
                // update.
                return false; 
            }

            NotifyBeforeAction(UndoRedoType.SelectAction, new UndoableActionArgs(CurrentContext));

            // Bitwise test, so Ctrl combined with Shift or Alt still counts as multi-select.
            bool multiSelect = ((mouseState.ModifierKeys & Keys.Control) == Keys.Control); 
            m_MultiSelectMode = multiSelect && CurrentContext.RenderCanvas.AllowMultiplePartSelection; 
            bool success = MouseSelect(mouseState.Point, m_MultiSelectMode);

            NotifyAfterAction(UndoRedoType.SelectAction, new UndoableActionArgs(CurrentContext));

            // Runs after every selection attempt, even one that changed nothing, so the status bar
            // shows the current count after each click.
            FireUpdateStatusBarEvent(String.Format(NumberOfPartsSelected, CurrentContext.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes & NodeCollector.Selector.SelectedNodes).Count.ToString()));

            return success; 
        }

        /// <summary>
        /// Always returns true. An empty click clears the selection unless multiSelect is set, in
        /// which case the selection is left as it is. A hit object that is not a part changes
        /// nothing.
        /// </summary>
        private bool MouseSelect(System.Drawing.Point screenLocation, bool multiSelect)
        {
            Precondition.ArgumentNotNull(screenLocation, "screenLocation");

            IWorkspaceObject workspaceObject;

            IViewport viewport = CurrentContext.ActiveViewport;
            // Overscaled VPCs are hidden so the hit-test cannot land on them; the finally block
            // shows them again even if the lookup throws.
            viewport.HideOverscaledVPCs();
            try
            {
                ///
                /// Try to find a part at the given screen position.
                ///
                workspaceObject = CurrentContext.RenderCanvas.TargetWorkspace.SelectWorkspaceObject(screenLocation);
            }
            finally
            {
                viewport.ShowOverscaledVPCs();
            }
            
			if (workspaceObject == null)
			{
				if (!multiSelect)
				{
					///
					/// If the user did not click on a part, deselect all previously selected parts.
					///
                    SelectionController.DeselectAll();
				}
			}
			else
			{
                IHierarchyPartNode partUnderCursor = CurrentContext.KnowledgeObject.AvailableParts.GetPart(workspaceObject);

				///
				/// If the cached pointer points to a part node, select this part node. 
				///
				if (partUnderCursor != null)
                {
                    // A locked part is cached as its locked assembly root, while SelectNode below
                    // still receives the part itself; the casts give both branches of the
                    // conditional one type.
                    m_PartNodeUnderCursor = partUnderCursor.IsLocked ? (HierarchyNodeBase)partUnderCursor.LockedAssemblyRoot : (HierarchyNodeBase)partUnderCursor;

                    SelectionController.BeginSelectionUpdate();
                    {
                        SelectionController.SelectNode(partUnderCursor, multiSelect);
                    }
                    SelectionController.EndSelectionUpdate();
                }
			}

            return true;
		}

        /// <summary>
        /// Performs the same hit-test as MouseSelect, so each mouse-down hit-tests twice. The event
        /// is raised only for parts, with a locked part reported as its assembly root.
        /// </summary>
        private void NotifyPartClicked(System.Drawing.Point screenLocation)
        {
            Precondition.ObjectNotNull(CurrentContext, "CurrentContext");

            IWorkspaceObject workspaceObject;

            IViewport viewport = CurrentContext.ActiveViewport;
            viewport.HideOverscaledVPCs();
            try
            {
                ///
                /// Try to find a part at the given screen position.
                ///
                workspaceObject = CurrentContext.RenderCanvas.TargetWorkspace.SelectWorkspaceObject(screenLocation);
            }
            finally
            {
                viewport.ShowOverscaledVPCs();
            }

            if (workspaceObject == null)
            {
                return;
            }

            IHierarchyPartNode partUnderCursor = CurrentContext.KnowledgeObject.AvailableParts.GetPart(workspaceObject);

            ///
            /// If the cached pointer points to a part node, notify that this part node was clicked. 
            ///
            if (partUnderCursor != null)
            {
                var nodeClicked = partUnderCursor.IsLocked ? (HierarchyNodeBase)partUnderCursor.LockedAssemblyRoot : (HierarchyNodeBase)partUnderCursor;

                // EventHubKey comes from the base tool and picks the hub that receives the click
                // event.
                var hub = EventHubController.Instance[EventHubKey];
                Precondition.ObjectNotNull(hub, "hub");

                hub.Events[typeof(HierarchyNodeClicked)].Invoke(this, new HierarchyNodeClicked.Arguments(new HierarchyNodeClicked.Arguments.Values(nodeClicked)));
            }
        }

    }
}
