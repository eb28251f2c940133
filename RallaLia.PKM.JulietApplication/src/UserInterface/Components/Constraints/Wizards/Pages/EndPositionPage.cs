/*
 * Variant of the outer boundary page for an end position. Next is refused while the outer boundary
 * end point is missing, and the point is made mobile when it is first captured. It reuses the base
 * page's capture flow and overrides only the check and the capture step.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.JulietApplication.Resources;
using RallaLia.PKM.JulietApplication.Resources.Strings;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.UserInterface.Controls;


namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards.Pages
{
	/// <summary>
	/// Summary description for EndPositionPage.
	/// </summary>
	internal class EndPositionPage : OuterBoundaryPage
	{
		private System.ComponentModel.IContainer components;

		public EndPositionPage(WizardPageBase previousPage, ConstraintUtility constraintUtility) : base (previousPage, constraintUtility)
		{
			InitializeComponent();

            // The base constructor has already disabled the behaviour buttons for a missing
            // boundary, so this only preselects Free movement. The resulting CheckedChanged finds
            // no end point and changes nothing.
            if (m_ConstraintUtility.Constraint.GetEndPoint (ConstraintUtility.OuterBoundaryName) == null)
            {
                FreeMovementRadioButton.Checked = true;
            }
		}

        protected override void OnNextFinishButtonClick(object sender, System.EventArgs e)
        {
            // Same test as the base page but with this page's own message; when it passes, the
            // base check passes too.
            if (m_ConstraintUtility.Constraint.GetEndPoint (ConstraintUtility.OuterBoundaryName) == null)
            {
                DisplayError(ConstraintsStrings.ErrorMustHaveEndPosition);
                return;
            }
         
            base.OnNextFinishButtonClick(sender, e);
        }

        protected override void CaptureOuterBoundary()
        {
            base.CaptureOuterBoundary();
            
            // Free movement is still disabled when RefreshBehaviorButtons last saw no outer
            // boundary, as on a first capture, because the click handler refreshes the buttons
            // only after this method returns. In that case the new point is set to Mobile. Later
            // captures find the buttons enabled and keep the user's choice.
            if (!this.FreeMovementRadioButton.Enabled)
            {
                IConstraintPoint outerBoundary = m_ConstraintUtility.Constraint.GetEndPoint(ConstraintUtility.OuterBoundaryName);
                Invariant.ObjectNotNull (outerBoundary, "outerBoundary");
                
                outerBoundary.Behavior = ConstraintPointBehavior.Mobile;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EndPositionPage));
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
            // EndPositionPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "EndPositionPage";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
