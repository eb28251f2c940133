/*
 * Wizard page where the user captures the constraint's inner boundary end point and chooses
 * whether that point moves freely or stays fixed. The capture button asks the constraint to
 * capture the point. If no inner point results while an outer one exists, it adds a pure
 * translational transform instead. RefreshBehaviorButtons keeps the two radio buttons in step with
 * the captured point, and the radio handlers write the chosen behavior back to it. Moving on is
 * refused until an inner boundary point exists.
 */
#region

using System;
using System.ComponentModel;
using System.Windows.Forms;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.JulietApplication.Resources.Strings;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints;

#endregion

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards.Pages
{
  internal class InnerBoundaryPage : WizardPageBase
  {
    public InnerBoundaryPage(WizardPageBase previousPage, ConstraintUtility constraintUtility)
      : base(previousPage, constraintUtility)
    {
      InitializeComponent();
      RefreshBehaviorButtons();
    }

    private void OnCaptureInnerBoundaryButtonClick(object sender, EventArgs unused)
    {
      m_ConstraintUtility.Constraint.CaptureEndPoint(ConstraintUtility.InnerBoundaryName);

      // Re-read after the capture, since CaptureEndPoint returns nothing to say whether a point
      // was taken.
      if (m_ConstraintUtility.Constraint.GetEndPoint(ConstraintUtility.InnerBoundaryName) == null)
      {
        if (m_ConstraintUtility.Constraint.GetEndPoint(ConstraintUtility.OuterBoundaryName) != null)
        {
          m_ConstraintUtility.AddPureTranslationalTransform();
        }
      }

      // Refresh after the capture so the radio buttons become enabled once a point exists.
      RefreshBehaviorButtons();
      m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
    }

    private void FreeMovementRadioButtonClick(object sender, EventArgs unused)
    {
      // Wired to CheckedChanged, which fires on both the button being checked and unchecked, so
      // only the newly checked button acts.
      if (FreeMovementRadioButton.Checked)
      {
        UpdatePointBehavior(RallaLia.Extensibility.KnowledgeObject.Constraint.ConstraintPointBehavior.Movable);
      }
    }

    private void FixedPositionRadioButtonClick(object sender, EventArgs unused)
    {
      if (FixedPositionRadioButton.Checked)
      {
        UpdatePointBehavior(RallaLia.Extensibility.KnowledgeObject.Constraint.ConstraintPointBehavior.Static);
      }
    }

    /// <summary>
    /// Setting Checked here raises CheckedChanged on the radio buttons, which calls
    /// UpdatePointBehavior with the behavior the point already has, so syncing the buttons does not
    /// change the point.
    /// </summary>
    private void RefreshBehaviorButtons()
    {
      var innerBoundary = m_ConstraintUtility.Constraint.GetEndPoint(ConstraintUtility.InnerBoundaryName);

      if (innerBoundary != null)
      {
        FreeMovementRadioButton.Enabled = FixedPositionRadioButton.Enabled = true;
        FreeMovementRadioButton.Checked = innerBoundary.Behavior ==
                                          RallaLia.Extensibility.KnowledgeObject.Constraint.ConstraintPointBehavior.Movable;
        FixedPositionRadioButton.Checked = innerBoundary.Behavior ==
                                           RallaLia.Extensibility.KnowledgeObject.Constraint.ConstraintPointBehavior.Static;
      }
      else
      {
        // Without an inner point there is nothing to apply a behavior to, so both choices are
        // disabled and keep their last checked state.
        FreeMovementRadioButton.Enabled = FixedPositionRadioButton.Enabled = false;
      }
    }

    private void UpdatePointBehavior(RallaLia.Extensibility.KnowledgeObject.Constraint.ConstraintPointBehavior behavior)
    {
      #region Assertions

      RallaLia.PKM.Diagnostics.Invariant.ObjectNotNull(m_ConstraintUtility, "contraint utility");
      RallaLia.PKM.Diagnostics.Invariant.ObjectNotNull(m_ConstraintUtility.Constraint, "constraint");

      #endregion

      var innerBoundaryPoint =
        m_ConstraintUtility.Constraint.GetEndPoint(ConstraintUtility.InnerBoundaryName);

      // Writing only on a real change keeps the refresh-driven CheckedChanged calls from
      // reassigning an unchanged behavior.
      if (innerBoundaryPoint != null && innerBoundaryPoint.Behavior != behavior)
      {
        innerBoundaryPoint.Behavior = behavior;
      }
    }

    protected override void OnWizardPageLoaded()
    {
      base.OnWizardPageLoaded();
      // Refresh on every load, since the end point may have changed while another page was shown.
      RefreshBehaviorButtons();
    }

    protected override void OnNextFinishButtonClick(object sender, EventArgs e)
    {
      // Blocks Next/Finish with an error until the inner boundary has been captured.
      if (m_ConstraintUtility.Constraint.GetEndPoint(ConstraintUtility.InnerBoundaryName) == null)
      {
        DisplayError(ConstraintsStrings.ErrorMustHaveInnerBoundary);
      }
      else
      {
        base.OnNextFinishButtonClick(sender, e);
      }
    }

    #region Designer Generated Code

    private IContainer components;
    private Label MovePartsLabel;
    private Button CaptureInnerBoundaryButton;
    private Label BoundaryBehaviorLabel;
    private RadioButton FixedPositionRadioButton;
    private RadioButton FreeMovementRadioButton;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      var resources =
        new global::System.ComponentModel.ComponentResourceManager(typeof (InnerBoundaryPage));
      MovePartsLabel = new global::System.Windows.Forms.Label();
      CaptureInnerBoundaryButton = new global::System.Windows.Forms.Button();
      BoundaryBehaviorLabel = new global::System.Windows.Forms.Label();
      FixedPositionRadioButton = new global::System.Windows.Forms.RadioButton();
      FreeMovementRadioButton = new global::System.Windows.Forms.RadioButton();
      SuspendLayout();
      // 
      // PageTitleLabel
      // 
      resources.ApplyResources(PageTitleLabel, "PageTitleLabel");
      // 
      // PageDescriptionLabel
      // 
      resources.ApplyResources(PageDescriptionLabel, "PageDescriptionLabel");
      // 
      // MovePartsLabel
      // 
      resources.ApplyResources(MovePartsLabel, "MovePartsLabel");
      MovePartsLabel.Name = "MovePartsLabel";
      // 
      // CaptureInnerBoundaryButton
      // 
      resources.ApplyResources(CaptureInnerBoundaryButton, "CaptureInnerBoundaryButton");
      CaptureInnerBoundaryButton.Name = "CaptureInnerBoundaryButton";
      CaptureInnerBoundaryButton.UseVisualStyleBackColor = true;
      CaptureInnerBoundaryButton.Click +=
        new global::System.EventHandler(OnCaptureInnerBoundaryButtonClick);
      // 
      // BoundaryBehaviorLabel
      // 
      resources.ApplyResources(BoundaryBehaviorLabel, "BoundaryBehaviorLabel");
      BoundaryBehaviorLabel.Name = "BoundaryBehaviorLabel";
      // 
      // FixedPositionRadioButton
      // 
      FixedPositionRadioButton.Checked = true;
      resources.ApplyResources(FixedPositionRadioButton, "FixedPositionRadioButton");
      FixedPositionRadioButton.Name = "FixedPositionRadioButton";
      FixedPositionRadioButton.TabStop = true;
      FixedPositionRadioButton.UseVisualStyleBackColor = true;
      FixedPositionRadioButton.CheckedChanged +=
        new global::System.EventHandler(FixedPositionRadioButtonClick);
      // 
      // FreeMovementRadioButton
      // 
      resources.ApplyResources(FreeMovementRadioButton, "FreeMovementRadioButton");
      FreeMovementRadioButton.Name = "FreeMovementRadioButton";
      FreeMovementRadioButton.UseVisualStyleBackColor = true;
      FreeMovementRadioButton.CheckedChanged +=
        new global::System.EventHandler(FreeMovementRadioButtonClick);
      // 
      // $this
      // 
      resources.ApplyResources(this, "$this");
      Controls.Add(BoundaryBehaviorLabel);
      Controls.Add(MovePartsLabel);
      Controls.Add(CaptureInnerBoundaryButton);
      Controls.Add(FixedPositionRadioButton);
      Controls.Add(FreeMovementRadioButton);
      Name = "InnerBoundaryPage";
      Controls.SetChildIndex(FreeMovementRadioButton, 0);
      Controls.SetChildIndex(FixedPositionRadioButton, 0);
      Controls.SetChildIndex(CaptureInnerBoundaryButton, 0);
      Controls.SetChildIndex(MovePartsLabel, 0);
      Controls.SetChildIndex(BoundaryBehaviorLabel, 0);
      ResumeLayout(false);
    }


    #endregion
  }
}
