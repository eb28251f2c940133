/*
 * Wizard page that captures the constraint's outer boundary end point and lets the user choose
 * whether it stays fixed or moves freely. The capture button runs the virtual
 * CaptureOuterBoundary, refreshes the behaviour buttons from the resulting point, then redraws the
 * whole render region. The behaviour buttons are enabled only while the point exists, and a change
 * of selection is written straight to the point's Behavior. Next or Finish is refused while no
 * outer boundary exists.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.JulietApplication.Resources;
using RallaLia.PKM.JulietApplication.Resources.Strings;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards.Pages
{
    /// <summary>
    /// Summary description for OuterBoundary.
    /// </summary>
    internal class OuterBoundaryPage : WizardPageBase
    {
        protected System.Windows.Forms.Label BoundaryBehaviorLabel;
        /// <summary>
        /// Protected so subclasses can read it; EndPositionPage tests whether this button is
        /// enabled.
        /// </summary>
        protected System.Windows.Forms.RadioButton FreeMovementRadioButton;
        private System.Windows.Forms.RadioButton FixedPositionRadioButton;
        protected System.Windows.Forms.Label MovePartsLabel;
        protected System.Windows.Forms.Button CaptureOuterBoundaryButton;

        private System.ComponentModel.IContainer components;

        public OuterBoundaryPage(WizardPageBase previousPage, ConstraintUtility constraintUtility) : base(previousPage, constraintUtility) 
        {
            InitializeComponent();

            RefreshBehaviorButtons ();
        }

        protected virtual void CaptureOuterBoundary()
        {
            // Must be read before CaptureEndPoint, which may create the point; it tells a first
            // capture from a recapture.
            bool alreadyHadOuterBoundary =
               m_ConstraintUtility.Constraint.GetEndPoint(ConstraintUtility.OuterBoundaryName) != null;

            m_ConstraintUtility.Constraint.CaptureEndPoint(ConstraintUtility.OuterBoundaryName);

            // The pure translational transform is added only on a first capture, and only when an
            // inner boundary already exists. For example, with an inner boundary present and no
            // outer one, the first click adds the transform; a second click finds
            // alreadyHadOuterBoundary true and adds nothing.
            if (!alreadyHadOuterBoundary &&
                m_ConstraintUtility.Constraint.GetEndPoint(ConstraintUtility.InnerBoundaryName) != null)
            {
                m_ConstraintUtility.AddPureTranslationalTransform();
            }
        }

        private void OnCaptureOuterBoundaryClick(object sender, System.EventArgs unused)
        {
      		Invariant.ObjectNotNull (m_ConstraintUtility, "contraint utility");
            Invariant.ObjectNotNull (m_ConstraintUtility.Constraint, "constraint");

            // Capture comes before the refresh so the buttons are enabled and checked from the new
            // point.
            CaptureOuterBoundary();
   			RefreshBehaviorButtons ();
			
			m_EventFiringManager.InvalidateRegion (InvalidateRegion.InvalidateAll);
        }
		
		/// <summary>
		/// Wired to CheckedChanged, which also fires for the button losing its check; the guard
		/// lets only the newly checked option write its behaviour.
		/// </summary>
		private void FreeMovementRadioButtonClick(object sender, System.EventArgs unused)
		{
			if (this.FreeMovementRadioButton.Checked)
			{
				UpdatePointBehavior (ConstraintPointBehavior.Mobile);
			}
		}
		
		private void FixedPositionRadioButtonClick(object sender, System.EventArgs unused)
		{
			if (this.FixedPositionRadioButton.Checked)
			{
				UpdatePointBehavior (ConstraintPointBehavior.Fixed);
			}
		}

        /// <summary>
        /// With a boundary, each button is checked by comparing the point's Behavior, so a
        /// behaviour that is neither Mobile nor Fixed leaves both buttons unchecked. Without one,
        /// the label and both buttons are disabled and their checks are left as they were.
        /// </summary>
        private void RefreshBehaviorButtons()
        {
            IConstraintPoint outerBoundary = m_ConstraintUtility.Constraint.GetEndPoint (ConstraintUtility.OuterBoundaryName);

            if (outerBoundary != null)
            {
                this.BoundaryBehaviorLabel.Enabled 
                    = this.FreeMovementRadioButton.Enabled 
                    = this.FixedPositionRadioButton.Enabled = true;

                this.FreeMovementRadioButton.Checked    = outerBoundary.Behavior == ConstraintPointBehavior.Mobile;
                this.FixedPositionRadioButton.Checked   = outerBoundary.Behavior == ConstraintPointBehavior.Fixed;
            }
            else
            {
                this.BoundaryBehaviorLabel.Enabled
                    = this.FreeMovementRadioButton.Enabled 
                    = this.FixedPositionRadioButton.Enabled = false;
            }
        }
        
        private void UpdatePointBehavior (ConstraintPointBehavior behavior)
        {
            Invariant.ObjectNotNull (m_ConstraintUtility, "contraint utility");
            Invariant.ObjectNotNull (m_ConstraintUtility.Constraint, "constraint");

            IConstraintPoint outerBoundary = m_ConstraintUtility.Constraint.GetEndPoint (ConstraintUtility.OuterBoundaryName);
            if (outerBoundary != null)
            {
                // Assigning Checked in RefreshBehaviorButtons raises CheckedChanged, which calls
                // back here with the point's own behaviour; this comparison makes that round trip
                // leave the point untouched. With no outer boundary nothing is written.
                if (outerBoundary.Behavior != behavior)
                {
                    outerBoundary.Behavior = behavior;
                }
            }
        }

        protected override void OnNextFinishButtonClick(object sender, System.EventArgs e)
        {
            if (m_ConstraintUtility.Constraint.GetEndPoint (ConstraintUtility.OuterBoundaryName) == null)
            {
                DisplayError(ConstraintsStrings.ErrorMustHaveOuterBoundary);
                return;
            }
         
            base.OnNextFinishButtonClick(sender, e);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null)
            {
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OuterBoundaryPage));
            this.FreeMovementRadioButton = new System.Windows.Forms.RadioButton();
            this.FixedPositionRadioButton = new System.Windows.Forms.RadioButton();
            this.BoundaryBehaviorLabel = new System.Windows.Forms.Label();
            this.MovePartsLabel = new System.Windows.Forms.Label();
            this.CaptureOuterBoundaryButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // PageTitleLabel
            // 
            resources.ApplyResources(this.PageTitleLabel, "PageTitleLabel");
            // 
            // PageDescriptionLabel
            // 
            resources.ApplyResources(this.PageDescriptionLabel, "PageDescriptionLabel");
            // 
            // FreeMovementRadioButton
            // 
            resources.ApplyResources(this.FreeMovementRadioButton, "FreeMovementRadioButton");
            this.FreeMovementRadioButton.Name = "FreeMovementRadioButton";
            this.FreeMovementRadioButton.UseVisualStyleBackColor = true;
            this.FreeMovementRadioButton.CheckedChanged += new System.EventHandler(this.FreeMovementRadioButtonClick);
            // 
            // FixedPositionRadioButton
            // 
            resources.ApplyResources(this.FixedPositionRadioButton, "FixedPositionRadioButton");
            this.FixedPositionRadioButton.Checked = true;
            this.FixedPositionRadioButton.Name = "FixedPositionRadioButton";
            this.FixedPositionRadioButton.TabStop = true;
            this.FixedPositionRadioButton.UseVisualStyleBackColor = true;
            this.FixedPositionRadioButton.CheckedChanged += new System.EventHandler(this.FixedPositionRadioButtonClick);
            // 
            // BoundaryBehaviorLabel
            // 
            resources.ApplyResources(this.BoundaryBehaviorLabel, "BoundaryBehaviorLabel");
            this.BoundaryBehaviorLabel.Name = "BoundaryBehaviorLabel";
            // 
            // MovePartsLabel
            // 
            resources.ApplyResources(this.MovePartsLabel, "MovePartsLabel");
            this.MovePartsLabel.Name = "MovePartsLabel";
            // 
            // CaptureOuterBoundaryButton
            // 
            resources.ApplyResources(this.CaptureOuterBoundaryButton, "CaptureOuterBoundaryButton");
            this.CaptureOuterBoundaryButton.Name = "CaptureOuterBoundaryButton";
            this.CaptureOuterBoundaryButton.UseVisualStyleBackColor = true;
            this.CaptureOuterBoundaryButton.Click += new System.EventHandler(this.OnCaptureOuterBoundaryClick);
            // 
            // OuterBoundaryPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.FreeMovementRadioButton);
            this.Controls.Add(this.FixedPositionRadioButton);
            this.Controls.Add(this.BoundaryBehaviorLabel);
            this.Controls.Add(this.MovePartsLabel);
            this.Controls.Add(this.CaptureOuterBoundaryButton);
            this.Name = "OuterBoundaryPage";
            this.Controls.SetChildIndex(this.CaptureOuterBoundaryButton, 0);
            this.Controls.SetChildIndex(this.MovePartsLabel, 0);
            this.Controls.SetChildIndex(this.BoundaryBehaviorLabel, 0);
            this.Controls.SetChildIndex(this.FixedPositionRadioButton, 0);
            this.Controls.SetChildIndex(this.FreeMovementRadioButton, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
