/*
 * Hosts a constraint-editing wizard: derived wizards add a chain of WizardPageBase pages, and this
 * form ties them to a shared ConstraintUtility, tracks page loads and handles finish, cancel and
 * cleanup. Construction opens a constraint edit on the workspace. OnShown makes the constraint's
 * axis gizmo visible and begins an undo/redo marked mode. OnFormClosed, for a UserClosing close,
 * reverses these steps while display firings are locked. A checkbox for hiding unconstrained parts
 * is initialized from the original constrained part and the static part. It follows the current
 * page unless the user has clicked it.
 */
using System;
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.Producer;

using RallaLia.PKM.Diagnostics;

using RallaLia.PKM.DialogManagement;

using RallaLia.PKM.Framework;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.UserInterface;
using RallaLia.PKM.Framework.Events;

using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints;
using RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards.Pages;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards
{
    internal class WizardFormBase : Form
    {
        #region Constructors
        /// <summary>
        /// constraint, context and parent must be non-null. session is not checked here, but
        /// OnShown and OnFormClosed assert it. The context must be a KnowledgeObjectContext at
        /// runtime, since the event hub key is read through that cast. BeginConstraintEdit here is
        /// matched by EndConstraintEdit in OnFormClosed.
        /// </summary>
        protected WizardFormBase(IPhysicalConstraint constraint, IKnowledgeObjectContext context, Workspace parent, ISession session)
        {
            Precondition.ArgumentNotNull(constraint, "constraint");
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(parent, "parent");

            // Must run before the checkbox setup below, because InitializeHidePartsCheckbox uses
            // the designer-created HideUnconstrainedPartsCheckbox.
            InitializeComponent();

            // create the constraint util object
            m_ConstraintUtility = new ConstraintUtility(this, context, constraint);

            // create firing manager
            m_EventFiringManager = new EventFiringManager(this,
                (m_ConstraintUtility.Context as KnowledgeObjectContext).EventHubKey);

            m_Workspace = parent;
            m_Workspace.BeginConstraintEdit(m_ConstraintUtility.Constraint);

            // setup the session (should be the same session as m_ConstraintUtility.PhysicalConstraint's session)
            m_Session = session;

            // setup the UI
            if (m_ConstraintUtility.Constraint.StaticPart != null)
            {
                // The checkbox collection includes the static part, so without one the setup waits
                // for StaticPartChanged.
                InitializeHidePartsCheckbox();
            }
            else
            {
                // Removed again in Dispose, so the constraint keeps no reference to this form.
                m_ConstraintUtility.Constraint.StaticPartChanged += OnStaticPartChanged;
            }
        }

        #endregion

        #region Manage wizard state

        /// <summary>
        /// Derived wizards attach this to their last page's Finished event. It asserts the state
        /// the close path relies on, then closes with DialogResult.OK.
        /// </summary>
        protected virtual void OnWizardFinished(object sender, EventArgs e)
        {
            Invariant.ObjectNotNull(m_ConstraintUtility, "constraint utility");
            Invariant.ObjectNotNull(m_ConstraintUtility.Context, "context");
            Invariant.ObjectNotNull(m_Workspace, "m_Workspace");

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        #endregion

        #region OnX functions

        /// <summary>
        /// Shows the constraint's axis gizmo and begins a marked mode on the session's undo/redo
        /// stack before base.OnShown raises Shown. OnFormClosed ends that mode.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            Invariant.ObjectNotNull(m_Workspace, "m_Workspace");
            Invariant.ObjectNotNull(m_Session, "m_Session");

            // make the constraint visible
            ConstraintGizmoSet gizmo = m_Workspace.GetConstraintVisuals(m_ConstraintUtility.Constraint);

            Invariant.ObjectNotNull(gizmo, "gizmo for editing constraint");
            gizmo.SetAxisVisibility(true);

            // create the new marked mode
            m_Session.UndoRedoStack.BeginMarkedMode();

            // invoke the base
            base.OnShown(e);
        }

        /// <summary>
        /// Cleanup runs only for CloseReason.UserClosing. Any other close reason goes straight to
        /// the base and leaves the gizmo, the constraint edit and the marked mode as they are.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // turn constraint back to normal mode
            if (e.CloseReason == CloseReason.UserClosing)
            {
                // Order matters below: display firings are locked before the checkbox is reset and
                // the full invalidate is sent, and unlocked only after EndMarkedMode. The reset,
                // the redraw and the end of the marked mode therefore all happen under one lock.
                Invariant.ObjectNotNull(m_Workspace, "m_Workspace");
                Invariant.ObjectNotNull(m_Session, "m_Session");

                // make the constraint turn off
                ConstraintGizmoSet gizmo = m_Workspace.GetConstraintVisuals(m_ConstraintUtility.Constraint);
                Invariant.ObjectNotNull(gizmo, "gizmo for editing constraint");
                gizmo.SetAxisVisibility(false);

                // notify the workspace this wizard is finished
                m_Workspace.EndConstraintEdit();

                // suspend firings
                m_EventFiringManager.LockDisplay();

                // reset the hide visuals to render variations
                if (HideUnconstrainedPartsCheckbox.Checked)
                    HideUnconstrainedPartsCheckbox.Checked = false;

                // redraw the parts in their current color
                m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);

                // end the marked mode
                m_Session.UndoRedoStack.EndMarkedMode();

                // resume firings
                m_EventFiringManager.UnlockDisplay();
            }

            // invoke the base
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Each WizardPageBase that is added gets OnWizardPageLoaded attached, including pages that
        /// derived constructors add after this constructor has finished. Other controls pass
        /// through.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            // listen to wizard pages being loaded
            if (e.Control is WizardPageBase)
            {
                WizardPageBase page = e.Control as WizardPageBase;
                page.WizardPageLoaded += OnWizardPageLoaded;
            }

            // invoke the base
            base.OnControlAdded(e);
        }

        /// <summary>
        /// Detaches only after the base has processed the removal, mirroring OnControlAdded.
        /// </summary>
        protected override void OnControlRemoved(ControlEventArgs e)
        {
            // invoke the base
            base.OnControlRemoved(e);

            // breaks listening to wizard pages
            if (e.Control is WizardPageBase)
            {
                WizardPageBase page = e.Control as WizardPageBase;
                page.WizardPageLoaded -= OnWizardPageLoaded;
            }
        }

        #endregion

        #region UI functions

        /// <summary>
        /// The button also carries DialogResult.Cancel and is the form's CancelButton, so Escape
        /// triggers it. This handler sets Cancel explicitly and closes the form.
        /// </summary>
        private void OnCancelWizardButtonClick(object sender, EventArgs e)
        {
            Invariant.ObjectNotNull(m_ConstraintUtility, "constraint utility");
            Invariant.ObjectNotNull(m_ConstraintUtility.Context, "context");
            Invariant.ObjectNotNull(m_Workspace, "m_Workspace");

            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Worked case: loading StaticPartPage gives hide = false, so the checkbox is hidden and,
        /// if never clicked, unchecked. Loading any other page gives hide = true, which shows and
        /// checks it. After a user click, only the visibility keeps following the page.
        /// </summary>
        private void OnWizardPageLoaded(object sender, EventArgs arg)
        {
            var hide = !(sender is Pages.StaticPartPage);

            // hide the show all parts checkbox temporarily when the static part
            // page is being select
            HideUnconstrainedPartsCheckbox.Visible = hide;

            if (false == m_HideCheckboxStateManuallyChanged)
            {
                HideUnconstrainedPartsCheckbox.Checked = hide;
            }
        }

        private void OnStaticPartChanged(object sender, EventArgs e)
        {
            InitializeHidePartsCheckbox();
        }

        /// <summary>
        /// Click is not raised by the programmatic Checked assignments in this class, unlike
        /// CheckedChanged. The flag therefore records only user clicks.
        /// </summary>
        private void OnHideUnconstrainedPartsCheckboxClicked(object sender, EventArgs e)
        {
            m_HideCheckboxStateManuallyChanged = true;
        }

        /// <summary>
        /// Requires the constraint to be a PhysicalConstraint at runtime and both parts to cast to
        /// IHierarchyNode. It runs again on every StaticPartChanged, rebuilding the collection from
        /// the current parts.
        /// </summary>
        private void InitializeHidePartsCheckbox()
        {
            Invariant.ObjectNotNull(m_ConstraintUtility, "m_ConstraintUtility");

            // create all of the parts specified by the constraint
            HierarchyNodeCollection constrained = new HierarchyNodeCollection();
            constrained.Add(
                (IHierarchyNode)(m_ConstraintUtility.Constraint as PhysicalConstraint).OriginalConstrainedPart);
            constrained.Add((IHierarchyNode)m_ConstraintUtility.Constraint.StaticPart);

            HideUnconstrainedPartsCheckbox.InitializeControl(m_ConstraintUtility.Context, constrained);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Calls Cleanup on every WizardPageBase still in Controls and removes the
        /// StaticPartChanged handler. The unhook is skipped when m_ConstraintUtility was never
        /// assigned.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // cleanup wizard pages
            foreach (Control control in this.Controls)
            {
                if (control is WizardPageBase)
                    (control as WizardPageBase).Cleanup();
            }
            if (m_ConstraintUtility != null)
            {
                m_ConstraintUtility.Constraint.StaticPartChanged -= OnStaticPartChanged;
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardFormBase));
            this.CancelWizardButton = new System.Windows.Forms.Button();
            this.HideUnconstrainedPartsCheckbox = new HidePartsCheckBox();
            this.SuspendLayout();
            // 
            // CancelWizardButton
            // 
            resources.ApplyResources(this.CancelWizardButton, "CancelWizardButton");
            this.CancelWizardButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelWizardButton.Name = "CancelWizardButton";
            this.CancelWizardButton.UseVisualStyleBackColor = true;
            this.CancelWizardButton.Click += new System.EventHandler(this.OnCancelWizardButtonClick);
            // 
            // HideUnconstrainedPartsCheckbox
            // 
            resources.ApplyResources(this.HideUnconstrainedPartsCheckbox, "HideUnconstrainedPartsCheckbox");
            this.HideUnconstrainedPartsCheckbox.Name = "HideUnconstrainedPartsCheckbox";
            this.HideUnconstrainedPartsCheckbox.UseVisualStyleBackColor = true;
            this.HideUnconstrainedPartsCheckbox.Click += new System.EventHandler(this.OnHideUnconstrainedPartsCheckboxClicked);
            // 
            // WizardFormBase
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CancelWizardButton;
            this.Controls.Add(this.HideUnconstrainedPartsCheckbox);
            this.Controls.Add(this.CancelWizardButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WizardFormBase";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.ResumeLayout(false);

        }
        #endregion

        #region public accessors

        /// <summary>
        /// Exposes the constraint held by the shared ConstraintUtility, typed as IConstraint.
        /// </summary>
        public IConstraint Constraint
        {
            get { return m_ConstraintUtility.Constraint; }
        }

        #endregion

        #region private data members

        /// <summary>
        /// Created once in the constructor and passed by derived wizards to every page, so the form
        /// and all its pages act on the same constraint.
        /// </summary>
        protected ConstraintUtility m_ConstraintUtility;
        private Workspace m_Workspace;
        /// <summary>
        /// Bound to the context's event hub key. It locks and unlocks display firings around the
        /// close sequence and sends the full invalidate.
        /// </summary>
        private EventFiringManager m_EventFiringManager;
        private ISession m_Session;
        /// <summary>
        /// Set by the first user click on the hide checkbox. From then on, page loads no longer
        /// change the checkbox's checked state.
        /// </summary>
        private bool m_HideCheckboxStateManuallyChanged;
        
        private System.ComponentModel.IContainer components;

        #endregion

        private Button CancelWizardButton;
        private HidePartsCheckBox HideUnconstrainedPartsCheckbox;

    }
}
