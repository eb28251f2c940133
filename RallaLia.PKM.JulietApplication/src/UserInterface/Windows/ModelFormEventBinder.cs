/*
 * Carries out the model-mode form's commands against the current workspace: switching to
 * configuration mode, resetting the scene to its startup look, creating constraints through a
 * palette or wizard, and changing a part's pivot point. Each constraint command first builds a
 * constraint from the first selected part, then opens a model edit on the form and shows a
 * modeless window. That window's FormClosed handler later adds or disposes the constraint, redraws
 * and ends the edit. The edit is ended only when the user closes the window. ShowWizard and
 * OnWizardFormClosed share one saved part-gizmo flag. It is set when a wizard opens and restored
 * when that wizard closes.
 */
#region Using Directives

using System;
using System.Collections;
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.Extensibility.Producer;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.JulietApplication.UserInterface.Components;
using RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints;
using RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.Flows.Producer;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using NodeModifier = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;
using Workspace = RallaLia.PKM.JulietApplication.UserInterface.Components.Workspace;
using PresetViews = RallaLia.Extensibility.KnowledgeObject.Camera.PresetViews;

#endregion

namespace RallaLia.PKM.JulietApplication.UserInterface.Windows
{
	/// <summary>
	/// Extends MainFormEventBinder with model-mode commands, keeping its own reference to the model
	/// form and its own EventFiringManager.
	/// </summary>
	internal class ModelFormEventBinder : MainFormEventBinder
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <exception cref="ArgumentNullException"></exception>
		internal ModelFormEventBinder(ModelModeForm mainForm, 
                                      object eventHubKey)
            : base(mainForm, eventHubKey)
		{
            // These checks run after the base constructor has already received the same two
            // arguments.
            Precondition.ArgumentNotNull(mainForm, "main form");
            Precondition.ArgumentNotNull(eventHubKey, "Event Hub Key");

            // The EventFiringManager is built from the same form and key, and is used here to lock
            // and unlock the display, invalidate the view, update icons, disable constraints and
            // report context changes.
            this.m_EventFiringManager = new EventFiringManager(mainForm, eventHubKey);
            this.m_MainForm = mainForm;
		}

        /// <summary>
        /// The mode-switch action from model edit to configuration is committed at once. It goes
        /// onto the undo stack only when both the session manager and its stack exist; otherwise
        /// the switch still happens but is not recorded.
        /// </summary>
        public virtual void SwitchToConfigModeAtomic()
        {
            Producer.SwitchModeAction switchMode = new Producer.SwitchModeAction(this.m_MainForm.ProducerContext, Producer.Modes.ModelEditMode, Producer.Modes.ConfigurationMode);
            switchMode.Commit();

            if (m_MainForm.SessionManager != null && m_MainForm.SessionManager.UndoRedoStack != null)
            {
                m_MainForm.SessionManager.UndoRedoStack.Push(switchMode);
            }
        }

        /// <summary>
        /// Leaves animation, drawing or callout-manipulation mode by returning the context to
        /// manipulation mode. Any other current mode is left as it is.
        /// </summary>
        public void RestoreModelModeData()
        {
            Invariant.ObjectNotNull(m_MainForm.SessionManager, "SessionManager is null.");
            Invariant.ObjectNotNull(m_MainForm.SessionManager.Workspace, "Workspace is null.");

            IKnowledgeObjectContext curContext = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext;

            if (curContext.IsAnimationMode ||
                curContext.IsDrawingMode ||
                curContext.IsCalloutManipulationMode)
            {
                curContext.SetManipulationMode();
            }
        }

        /// <summary>
        /// Every change to the scene is made between LockDisplay and UnlockDisplay, with the left
        /// icons updated before unlocking. This method checks for no null session manager or
        /// workspace.
        /// </summary>
        public void ResetModelStartupState()
        {
            Workspace currentWorkspace = this.m_MainForm.SessionManager.Workspace;

            // Return configurations to home state.
            this.m_EventFiringManager.LockDisplay();

            // Only the active configuration's hierarchy is returned home; afterwards all part
            // nodes in the context hierarchy are shown again.
            currentWorkspace.KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.HierarchyRoot.ReturnToHome();

            // Reset visibility
            currentWorkspace.KnowledgeObjectContext.HierarchyRoot.Apply(NodeModifier.Modifier.ShowParts, NodeCollector.Selector.PartNodes);

            currentWorkspace.KnowledgeObjectContext.SelectionController.DeselectAll();

            // The camera of the active viewport is moved to the isometric right-front preset.
            currentWorkspace.KnowledgeObjectContext.ActiveViewport.ActiveCamera.ActivatePresetView(PresetViews.IsoRightFront);

            // The model-mode background is set on the active viewport here, while
            // SetBackgroundImage sets the same image on the primary viewport.
            IEmbeddedImage modelModeBackground = new RallaLia.PKM.Framework.Utility.EmbeddedImage(RallaLia.PKM.JulietApplication.Resources.Images.ImageList.ModelModeBackgroundImage, ModelFormBackgroundImageName);
            currentWorkspace.KnowledgeObjectContext.ActiveViewport.SetBackground(modelModeBackground);

            currentWorkspace.KnowledgeObjectContext.SetNormalViewMode();

            // All callouts are hidden as part of the startup look.
            currentWorkspace.KnowledgeObjectContext.CalloutManager.SetAllCalloutsVisibility(false);

            this.m_EventFiringManager.UpdateLeftIcons();

            this.m_EventFiringManager.UnlockDisplay();
        }

        /// <summary>
        /// Applies the model-mode background to the primary viewport alone, without locking the
        /// display or changing any other state.
        /// </summary>
        public void SetBackgroundImage()
        {
            Workspace currentWorkspace = this.m_MainForm.SessionManager.Workspace;

            IEmbeddedImage modelModeBackground = new RallaLia.PKM.Framework.Utility.EmbeddedImage(RallaLia.PKM.JulietApplication.Resources.Images.ImageList.ModelModeBackgroundImage, ModelFormBackgroundImageName);
            currentWorkspace.KnowledgeObjectContext.PrimaryViewport.SetBackground(modelModeBackground);
        }

        /// <summary>
        /// Opens a custom constraint in a modeless palette. No edit is started when
        /// CreateConstraint returns null. The edit begun here is ended in OnPaletteFormClosed.
        /// </summary>
        public void CreateConstraintWithPalette()
        {
            IPhysicalConstraint constraint = CreateConstraint(ConstraintType.Custom);

            if (constraint != null)
            {
                m_MainForm.BeginModelEdit();

                var palette = new ConstraintPalette(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext,
                  constraint, m_MainForm.SessionManager.Workspace, m_MainForm.SessionManager, false);

                // The handler is attached before the palette is shown, and the handler itself
                // detaches it.
                palette.FormClosed += this.OnPaletteFormClosed;
                palette.Show(m_MainForm);
            }
        }

        /// <summary>
        /// Acts only when the close reason is UserClosing. For any other reason the constraint is
        /// neither added nor disposed, and EndModelEdit is not called from here.
        /// </summary>
        private void OnPaletteFormClosed(object sender, FormClosedEventArgs args)
        {
            ConstraintPalette palette = sender as ConstraintPalette;
            Invariant.ObjectNotNull(palette, "palette in ModelModeForm.OnPaletteFormClosed");

            palette.FormClosed -= this.OnPaletteFormClosed;

            if (args.CloseReason == CloseReason.UserClosing)
            {
                // On OK the constraint is registered, hidden and enabled; on any other dialog
                // result it is disposed. Unlike OnWizardFormClosed, this path neither reports a
                // context change nor touches the gizmo state.
                if (palette.DialogResult == DialogResult.OK)
                {
                    // Add the constraint to the list, and show it
                    m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.ConstraintManager.AddConstraint(palette.CurrentConstraint);

                    palette.CurrentConstraint.Visible = false;
                    palette.CurrentConstraint.Enabled = true;
                }
                else
                {
                    // Dispose the constraint
                    palette.CurrentConstraint.Dispose();
                }

                this.m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);

                this.m_MainForm.EndModelEdit();
            }
        }

        #region constraint related

        /// <summary>
        /// Create a bolt constraint with a bolt constraint application wizard
        /// </summary>
        public void CreateBoltConstraint()
        {
            IPhysicalConstraint constraint = CreateConstraint(ConstraintType.Bolt);

            if (constraint != null)
            {
                // The edit session starts only after a constraint exists and is ended by
                // OnWizardFormClosed.
                m_MainForm.BeginModelEdit();

                var wizard = new BoltWizard(constraint, m_MainForm.SessionManager.Workspace.KnowledgeObjectContext,
                    m_MainForm.SessionManager.Workspace, m_MainForm.SessionManager, false);

                wizard.FormClosed += this.OnWizardFormClosed;
                // ShowWizard saves the gizmo state and turns the gizmo off before the wizard
                // appears.
                this.ShowWizard(m_MainForm, wizard);
            }
        }

        /// <summary>
        /// Create a new animated constraint or edit an existing animated constraint
        /// </summary>
        /// <param name="constraint">IAnimatedConstraint: existing animated constraint
        /// to modify; null if new constraint.</param>
        public void CreateOrEditAnimatedConstraint(IAnimatedConstraint constraint)
        {
            // The controller's ShowWizard returns a bool once the wizard is done. No model edit is
            // opened for this path, and the context is reported modified only when the wizard
            // reports success.
            KnowledgeObjectContext knowledgeObjectContext = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext;
            Invariant.ObjectNotNull(knowledgeObjectContext, "knowledgeObjectContext");

            var controller = new AnimatedConstraintWizardController(knowledgeObjectContext,new AnimatedConstraintWizard(),
                constraint);

            bool ok = controller.ShowWizard();

            // See if wizard exited successfully.  If so, tell application that context was modified.

            if (ok)
            {
                m_EventFiringManager.ContextModified(knowledgeObjectContext, true);
            }

        }

        /// <summary>
        /// Follows the same create, begin edit, subscribe and show sequence as
        /// CreateBoltConstraint, using a hinge constraint and HingeWizard.
        /// </summary>
        public void CreateHingeConstraint()
        {
            IPhysicalConstraint constraint = CreateConstraint(ConstraintType.Hinge);

            if (constraint != null)
            {
                m_MainForm.BeginModelEdit();

                var wizard = new HingeWizard(constraint, m_MainForm.SessionManager.Workspace.KnowledgeObjectContext,
                    m_MainForm.SessionManager.Workspace, m_MainForm.SessionManager, false);

                wizard.FormClosed += this.OnWizardFormClosed;

                this.ShowWizard(m_MainForm, wizard);
            }
        }

        /// <summary>
        /// Follows the same sequence again, using a movement constraint and MovementWizard.
        /// </summary>
        public void CreateMovementConstraint()
        {
            IPhysicalConstraint constraint = CreateConstraint(ConstraintType.Movement);

            if (constraint != null)
            {
                m_MainForm.BeginModelEdit();

                var wizard = new MovementWizard(constraint, m_MainForm.SessionManager.Workspace.KnowledgeObjectContext,
                    m_MainForm.SessionManager.Workspace, m_MainForm.SessionManager, false);

                wizard.FormClosed += this.OnWizardFormClosed;
                this.ShowWizard(m_MainForm, wizard);
            }
        }

        /// <summary>
        /// Shared close handler for the bolt, hinge and movement wizards. On a user close it
        /// commits or disposes the constraint, restores the saved gizmo state, invalidates the
        /// whole view and ends the model edit.
        /// </summary>
        private void OnWizardFormClosed(object sender, FormClosedEventArgs argument)
        {
            WizardFormBase wizard = sender as WizardFormBase;
            Invariant.ObjectNotNull(wizard, "wizard in OnWizardFormClosed");

            wizard.FormClosed -= this.OnWizardFormClosed;

            if (argument.CloseReason == CloseReason.UserClosing)
            {
                if (wizard.DialogResult == DialogResult.OK)
                {
                    // Add the constraint to the list, and show it
                    m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.ConstraintManager.AddConstraint(wizard.Constraint);

                    wizard.Constraint.Visible = false;
                    wizard.Constraint.Enabled = true;
                    // Only the OK path reports the context as modified.
                    m_EventFiringManager.ContextModified(m_MainForm.SessionManager.Workspace.KnowledgeObjectContext, true);
                }
                else
                {
                    // Dispose the constraint
                    wizard.Constraint.Dispose();
                }

                // The gizmo state saved by ShowWizard is restored whether the wizard ended with OK
                // or not.
                m_MainForm.SessionManager.Workspace.PartGizmoEnabled = m_GizmoEnabledBeforeWizard;

                this.m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);

                this.m_MainForm.EndModelEdit();
            }
        }

        /// <summary>
        /// Saves the part-gizmo flag in the single shared field before showing the wizard
        /// modelessly against the given owner.
        /// </summary>
        private void ShowWizard(ModelModeForm owner, WizardFormBase wizard)
        {
            // Remember the current state, and disable the part gizmo
            m_GizmoEnabledBeforeWizard = m_MainForm.SessionManager.Workspace.PartGizmoEnabled;

            if (m_GizmoEnabledBeforeWizard)
            {
                m_MainForm.SessionManager.Workspace.PartGizmoEnabled = false;
            }

            wizard.Show(owner);
        }

        /// <summary>
        /// Collects the nodes that match the part and selected selectors, takes the first one as
        /// the part, and asks the constraint manager to create a constraint of the given type.
        /// Creation and deselection run while the display is locked and are followed by a full
        /// invalidate.
        /// </summary>
        private IPhysicalConstraint CreateConstraint(ConstraintType type)
        {
            IKnowledgeObjectContext knowledgeObjectContext = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext;
            Invariant.ObjectNotNull(knowledgeObjectContext, "Context in session manager's workspace.");

            // Get the selected part.  Don't have to check for null, because the button will only be enabled if there is at
            // least one part selected in the hierarchy tree
            ArrayList parts = new ArrayList(knowledgeObjectContext.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes
                                                               & NodeCollector.Selector.SelectedNodes).Values);
            // The as-cast yields null when the first collected value is not an IHierarchyPartNode.
            // That null is passed on to the constraint manager.
            IHierarchyPartNode partNode = parts[0] as IHierarchyPartNode;

            // The name is a template with {0} and {1} placeholders, for example "Rotate {0} around
            // {1}". It is passed on without being formatted here.
            string newConstraintName = CreateNewConstraintName(type);

            m_EventFiringManager.LockDisplay();

            IPhysicalConstraint constraint = knowledgeObjectContext.ConstraintManager.CreateConstraint(newConstraintName,
                type, partNode);

            // Selection is cleared after the constraint is created from the selected part.
            knowledgeObjectContext.SelectionController.DeselectAll();
            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);

            m_EventFiringManager.UnlockDisplay();

            return constraint;
        }

        /// <summary>
        /// Maps each of the four known constraint types to its name template. Any other type gives
        /// null.
        /// </summary>
        private string CreateNewConstraintName(ConstraintType type)
        {
            String name;

            switch (type)
            {
                case ConstraintType.Bolt:
                    name = BoltConstraintName;
                    break;

                case ConstraintType.Hinge:
                    name = HingeConstraintName;
                    break;

                case ConstraintType.Movement:
                    name = MovementConstraintName;
                    break;

                case ConstraintType.Custom:
                    name = CustomConstraintName;
                    break;

                default:
                    name = null;
                    break;
            }
            return name;
        }

        /// <summary>
        /// Hands every currently enabled constraint of the workspace context to the
        /// EventFiringManager to be disabled.
        /// </summary>
        public void DisableConstraints()
        {
            Invariant.ObjectNotNull(m_EventFiringManager, "m_EventFiringManager");
            Invariant.ObjectNotNull(m_MainForm, "m_MainForm");

            IKnowledgeObjectContext knowledgeObjectContext = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext;
            Invariant.ObjectNotNull(knowledgeObjectContext, "Context in session manager's workspace.");

            m_EventFiringManager.DisableConstraints(knowledgeObjectContext.ConstraintManager.AllEnabledConstraints);
        }

        #endregion

        /// <summary>
        /// Change the part's pivot point
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        internal void ChangePartPivotPoint(IHierarchyPartNode part)
        {
            Precondition.ArgumentNotNull(part, "part");
            Invariant.ObjectNotNull(m_MainForm, "m_MainForm");

            // Before the dialog opens, this begins a model edit, disables all form controls, turns
            // the part gizmo off and switches the context to camera-rotate mode. The previous
            // gizmo flag and context state are kept in locals for the close handler.
            m_MainForm.BeginModelEdit();

            m_MainForm.ToggleAllControls(false);
            bool wasGizmoEnabled = m_MainForm.SessionManager.Workspace.PartGizmoEnabled;
            m_MainForm.SessionManager.Workspace.PartGizmoEnabled = false;

            KnowledgeObjectContextState oldState = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.CurrentState;
            m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.SetRotateCameraMode();

            ChangePivotPointDialog dialog = new ChangePivotPointDialog(part, m_MainForm.SessionManager.Workspace.KnowledgeObjectContext);

            // The anonymous handler captures oldState and wasGizmoEnabled. On a user close it
            // restores them, re-enables the controls and ends the edit.
            dialog.FormClosed += delegate(object unusedSender, FormClosedEventArgs args)
            {
                if (args.CloseReason == CloseReason.UserClosing)
                {
                    m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.CurrentState = oldState;
                    m_MainForm.SessionManager.Workspace.PartGizmoEnabled = wasGizmoEnabled;
                    m_MainForm.ToggleAllControls(true);

                    m_MainForm.EndModelEdit();
                }
            };

            // The dialog is modeless, so this method returns while the dialog is still open.
            dialog.Show(m_MainForm);
        }

        #region Private Fields

        /// <summary>
        /// Holds the gizmo state from before the most recent ShowWizard call. OnWizardFormClosed
        /// reads it back.
        /// </summary>
        private bool m_GizmoEnabledBeforeWizard;

        private EventFiringManager m_EventFiringManager;
        private ModelModeForm m_MainForm;

        #endregion Private Fields

        #region Static fields

        /// <summary>
        /// The four constraint name templates each take two format arguments.
        /// </summary>
        private static readonly string
            NonConstraintType = "This is not a valid constraint type.",
            BoltConstraintName = "Unscrew {0} from {1}",
            HingeConstraintName = "Rotate {0} around {1}",
            MovementConstraintName = "Move {0} in relation to {1}",
            CustomConstraintName = "Constrain {0} by {1}";

        /// <summary>
        /// This name is passed together with the model-mode background image whenever an
        /// EmbeddedImage is built.
        /// </summary>
        private static readonly string ModelFormBackgroundImageName = "ModelModeBackgroundImage";
        #endregion Static fields
    }
}
