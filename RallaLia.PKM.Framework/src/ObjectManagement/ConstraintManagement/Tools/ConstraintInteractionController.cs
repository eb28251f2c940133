using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Interaction;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.Selection;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3DServices;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement.Tools
{
    /// <summary>
    /// Controls the interaction with the active KnowledgeObject. This class is aware of specific tools and
    /// thus is allowed to configure and use the ConstraintManager.
    /// </summary>
    public class ConstraintInteractionController : InteractionController
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConstraintInteractionController"/> class.
        /// </summary>
        /// <param name="explicitGroupedPartsSelectionEnabled">Specifies if selection of groups is enabled or only single parts get selected.</param>
        /// <param name="eventHubKey">The eventHub of the host document.</param>
        public ConstraintInteractionController(bool explicitGroupedPartsSelectionEnabled, object eventHubKey)
            : base(explicitGroupedPartsSelectionEnabled, eventHubKey)
        {
        }

        #region Controller Methods

        /// <summary>
        /// Notifies the tool that a mouse button has been pressed inside the RenderCanvas.
        /// </summary>
        /// <param name="mouseState">The state of the mouse.</param>
        /// <returns><see langword="true"/> if the event has been handled and should not be dispatched to another
        /// handler; otherwise, <see langword="false"/>.</returns>
        public override bool MouseDown(MouseState mouseState)
        {
            IHierarchyPartNode target = GetPartUnderCursor(mouseState.Point);
            bool multiSelect = (mouseState.ModifierKeys & Keys.Control) == Keys.Control && CurrentContext.RenderCanvas.AllowMultiplePartSelection;

            // first off, update the selection of external constraints
            if (target != null)
            {
                if (Tool is ManipulateTool || Tool is RotateTool)
                {
                    // External constraints are updated before the tool switch below, because the
                    // new tool is chosen from the constraints this update activates.
                    UpdateExternalConstraintsWithSelection(target, multiSelect);
                }
            }

            // Tool switching applies only in the primary viewport; other viewports still update
            // the constraint selection above.
            if (CurrentContext.IsPrimaryViewportActive && target != null)
            {
                // switch to manipulation mode if there is a fixed external constraint under the
                // cursor
                if (Tool is ManipulateTool || Tool is RotateTool)
                {
                    // it does not make a difference whether there is only one selected constraint or
                    // there are multiple selections, as there is at most one external constraint
                    // per part
                    SwitchInteractionTool(CurrentContext.CurrentState);
                }
            }

            // The base handler always runs afterwards, so the click is also processed by the tool
            // that is current at that point.
            return base.MouseDown(mouseState);
        }

#endregion

#region Protected Methods

        /// <inheritdoc/>
        protected override IInteractionTool GetNewInteractionTool(KnowledgeObjectContextState oldState, bool explicitGroupedPartsSelectionEnabled)
        {
            // first check if we should create a manipulation tool (this happens if we have a fixed
            // external constraint and should switch to its corresponding state)
            if (CurrentContext.IsManipulationMode || CurrentContext.IsRotationMode)
            {
                if (CurrentContext.IsPrimaryViewportActive)
                {
                    IList<IConstraint> activeExternalConstraints = CurrentContext.ConstraintManager.ActiveExternalConstraints;
                    // A tool is derived from a constraint only when exactly one external
                    // constraint is active; zero or several fall through to the mode checks below.
                    if (activeExternalConstraints.Count == 1)
                    {
                        IConstraint constraint = activeExternalConstraints[0];
                        switch (constraint.Type)
                        {
                            // Coincident and point locus constraints map to the move tool, a
                            // planar locus constraint to the rotate tool; any other type falls
                            // through.
                            case ConstraintType.CoincidentLocus:
                            case ConstraintType.PointLocus:
                                return new ManipulateTool(CurrentContext, explicitGroupedPartsSelectionEnabled);

                            case ConstraintType.PlanarLocus:
                                return new RotateTool(CurrentContext, explicitGroupedPartsSelectionEnabled);
                        }
                    }
                }

                // if no single fixed external constraint decides the tool, we should still keep the
                // current tool if it matches the mode
                if (Tool != null)
                {
                    // The existing tool instance is returned unchanged when it already fits the
                    // current mode, so no new tool is created.
                    if ((Tool is ManipulateTool && CurrentContext.IsManipulationMode) ||
                        (Tool is RotateTool && CurrentContext.IsRotationMode))
                    {
                        return Tool;
                    }
                }
            }

            // Outside manipulation and rotation mode, or when no tool fits, the base class decides
            // the tool.
            return base.GetNewInteractionTool(oldState, explicitGroupedPartsSelectionEnabled);
        }

#endregion

#region Private Methods

        private IHierarchyPartNode GetPartUnderCursor(Point mousePoint)
        {
            IWorkspaceObject workspaceObject;
            IViewport activeViewport = CurrentContext.ActiveViewport;
            // Overscaled VPCs are hidden only while picking so they cannot be hit; the finally
            // block restores them even if the pick throws.
            activeViewport.HideOverscaledVPCs();

            try
            {
                workspaceObject = ((IWorkspace)CurrentContext.RenderCanvas.TargetWorkspace).SelectWorkspaceObject(mousePoint);
            }
            finally
            {
                activeViewport.ShowOverscaledVPCs();
            }

            if (workspaceObject != null)
            {
                // A picked workspace object that does not belong to the available parts may still
                // yield no part from GetPart.
                return CurrentContext.KnowledgeObject.AvailableParts.GetPart(workspaceObject);
            }

            return null;
        }

        private void UpdateExternalConstraintsWithSelection(IHierarchyPartNode part, bool multiSelectMode)
        {
            List<IHierarchyPartNode> selectedParts = new List<IHierarchyPartNode>();
            // The selector combines selected nodes with part nodes, so every collected node is
            // expected to be a part node.
            foreach (IHierarchyNode node in CurrentContext.HierarchyRoot.Collect(NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes).Values)
            {
                IHierarchyPartNode selectedPart = node as IHierarchyPartNode;
                Invariant.ObjectNotNull(selectedPart, "selectedPart");
                selectedParts.Add(selectedPart);
            }

            // Obtain the new set of selected parts.
            bool partsChanged = QueryNewSelection(selectedParts, part, multiSelectMode);
            // Only in node selection style is the changed selection grown by
            // ExtendCurrentSelection; an unchanged selection is passed on as it is.
            if (partsChanged && CurrentContext.SelectionController.SelectionStyle == SelectionStyle.NodeSelection)
            {
                Invariant.Check(CurrentContext.SelectionController is SelectionControllerBase, "SelectionController is not a SelectionControllerBase.");
                // The extension is appended to the same list, so duplicates may reach
                // UpdateExternalConstraints if the returned parts overlap the current ones.
                selectedParts.AddRange((CurrentContext.SelectionController as SelectionControllerBase).ExtendCurrentSelection(selectedParts, true));
            }

            (CurrentContext.ConstraintManager as ConstraintManager).UpdateExternalConstraints(selectedParts);
        }

        /// <summary>
        /// Extends the current selection if <paramref name="multiSelectMode"/> is <see langword="true"/>. If not the selection is set on the only part.
        /// </summary>
        /// <param name="selectedParts">The currently selected parts.</param>
        /// <param name="part">The part to be added/extended to the selection.</param>
        /// <param name="multiSelectMode">Specifies whether to extend the selection.</param>
        /// <returns><see langword="true"/> if the <paramref name="selectedParts"/> where changed; <see
        /// langword="false"/> otherwise.</returns>
        private bool QueryNewSelection(IList<IHierarchyPartNode> selectedParts, IHierarchyPartNode part, bool multiSelectMode)
        {
            Precondition.ArgumentNotNull(selectedParts, "selectedParts");
            Precondition.ArgumentNotNull(part, "part");

            bool partsChanged = true;

            // Here we treat the replacing of a group of parts in a very specific way. If the old
            // group and the new group are the same we don't update the current selection.
            if (multiSelectMode)
            {
                // With Ctrl held, clicking toggles the part: an already selected part is removed
                // and any other part is added, so the selection can become empty.
                if (selectedParts.Contains(part))
                {
                    selectedParts.Remove(part);
                }
                else
                {
                    selectedParts.Add(part);
                }
            }
            else
            {
                // Clicking a part that is already selected without Ctrl keeps a multi-part
                // selection as it is, so a group can be grabbed without being collapsed to one
                // part.
                if (!selectedParts.Contains(part))
                {
                    selectedParts.Clear();
                    selectedParts.Add(part);
                }
                else
                {
                    partsChanged = false;
                }
            }

            return partsChanged;
        }

        /// <summary>
        /// Returns a new list holding only the active constraints among the external constraints of
        /// the selected parts; the list is empty when none are active.
        /// </summary>
        private IList<IConstraint> GetActiveExternalConstraints()
        {
            Invariant.ObjectNotNull(CurrentContext, "CurrentContext");
            ConstraintManager manager = CurrentContext.ConstraintManager as ConstraintManager;
            Invariant.ObjectNotNull(manager, "manager");

            List<IConstraint> activeConstraints = new List<IConstraint>();
            foreach (IConstraint constraint in manager.ExternalConstraintsInSelectedParts)
            {
                if (constraint.Active)
                {
                    activeConstraints.Add(constraint);
                }
            }

            return activeConstraints;
        }

#endregion
    }
}
