/*
 * Wizard page that edits the rotation range at the constraint's inner boundary through two angle
 * spinners and two capture buttons. The constructor seeds the spinners from any existing rotation
 * transform, and loading the page adds a rotation if none exists. Spinner changes are pushed to
 * the constraint utility, and capture buttons ask the utility for the current angle and write it
 * into a spinner. Every change invalidates the whole view so it is redrawn.
 */
#region

using System;
using System.ComponentModel;
using System.Windows.Forms;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.JulietApplication.Resources.Strings;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement.Transforms;
#endregion

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards.Pages
{
  internal class RotationalRangePage : WizardPageBase
  {
    public RotationalRangePage(WizardPageBase previousPage, ConstraintUtility constraintUtility)
      : base(previousPage, constraintUtility)
    {
      InitializeComponent();

      // On a first visit this can be null, because the rotation is only added when the page is
      // loaded. The spinners then keep their designer value.
      RotationTransform rotationTransform = m_ConstraintUtility.FindRotationAtEndPoint(ConstraintUtility.InnerBoundaryName);

      if (rotationTransform != null)
      {

        // Handlers are already attached by InitializeComponent, so a seeded value that differs
        // from the current one raises ValueChanged and is sent back through
        // UpdateMinAngleAtEndPoint. Values outside the spinner range of -360 to 360 throw.
        MinAngleUpDown.Value = Convert.ToDecimal(rotationTransform.StartAngle);
        MaxAngleUpDown.Value = Convert.ToDecimal(rotationTransform.StopAngle);
      }
    }

    protected override void OnWizardPageLoaded()
    {
      base.OnWizardPageLoaded();
      CheckAndAddRotationAtInnerBoundary();
    }

    private void OnMinAngleUpDownValueChanged(object sender, EventArgs unused)
    {
      m_ConstraintUtility.UpdateMinAngleAtEndPoint(ConstraintUtility.InnerBoundaryName,
        Convert.ToDouble(MinAngleUpDown.Value));

      m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
    }

    private void OnMaxAngleUpDownValueChanged(object sender, EventArgs unused)
    {
      m_ConstraintUtility.UpdateMaxAngleAtEndPoint(ConstraintUtility.InnerBoundaryName,
        Convert.ToDouble(MaxAngleUpDown.Value));

      m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
    }

    private void OnMaxAngleCaptureButtonClick(object sender, EventArgs unused)
    {
      // Setting Value raises OnMaxAngleUpDownValueChanged when the captured angle differs, so the
      // utility is updated through the spinner path as well.
      MaxAngleUpDown.Value = Convert.ToDecimal(m_ConstraintUtility.CaptureStopAngleAtEndPoint(ConstraintUtility.InnerBoundaryName));

      m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
    }

    private void OnMinAngleCaptureButtonClick(object sender, EventArgs unused)
    {
      MinAngleUpDown.Value = Convert.ToDecimal(m_ConstraintUtility.CaptureStartAngleAtEndPoint(ConstraintUtility.InnerBoundaryName));

      m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
    }

    private void CheckAndAddRotationAtInnerBoundary()
    {
      // Only adds a rotation when none is found, so revisiting the page keeps the angles already
      // set.
      if (m_ConstraintUtility.FindRotationAtEndPoint(ConstraintUtility.InnerBoundaryName) == null)
      {
        m_ConstraintUtility.AddRotationAtEndPoint(ConstraintUtility.InnerBoundaryName);
      }
    }

    #region Designer Generated Code

    private IContainer components;
    private Label RotationalRangeLabel;
    private Label MaxAngleLabel;
    private Label MinAngleLabel;
    private NumericUpDown MinAngleUpDown;
    private NumericUpDown MaxAngleUpDown;
    private Button MinAngleCaptureButton;
    private Button MaxAngleCaptureButton;
    private GroupBox MinimumAngleBox;
    private GroupBox MaximumAngleGroup;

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
        new global::System.ComponentModel.ComponentResourceManager(typeof (RotationalRangePage));
      RotationalRangeLabel = new global::System.Windows.Forms.Label();
      MaxAngleLabel = new global::System.Windows.Forms.Label();
      MinAngleLabel = new global::System.Windows.Forms.Label();
      MinAngleUpDown = new global::System.Windows.Forms.NumericUpDown();
      MaxAngleUpDown = new global::System.Windows.Forms.NumericUpDown();
      MinAngleCaptureButton = new global::System.Windows.Forms.Button();
      MaxAngleCaptureButton = new global::System.Windows.Forms.Button();
      MinimumAngleBox = new global::System.Windows.Forms.GroupBox();
      MaximumAngleGroup = new global::System.Windows.Forms.GroupBox();
      ((global::System.ComponentModel.ISupportInitialize)(MinAngleUpDown)).BeginInit();
      ((global::System.ComponentModel.ISupportInitialize)(MaxAngleUpDown)).BeginInit();
      MinimumAngleBox.SuspendLayout();
      MaximumAngleGroup.SuspendLayout();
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
      // RotationalRangeLabel
      // 
      resources.ApplyResources(RotationalRangeLabel, "RotationalRangeLabel");
      RotationalRangeLabel.Name = "RotationalRangeLabel";
      // 
      // MaxAngleLabel
      // 
      resources.ApplyResources(MaxAngleLabel, "MaxAngleLabel");
      MaxAngleLabel.Name = "MaxAngleLabel";
      // 
      // MinAngleLabel
      // 
      resources.ApplyResources(MinAngleLabel, "MinAngleLabel");
      MinAngleLabel.Name = "MinAngleLabel";
      // 
      // MinAngleUpDown
      // 
      MinAngleUpDown.DecimalPlaces = 2;
      resources.ApplyResources(MinAngleUpDown, "MinAngleUpDown");
      MinAngleUpDown.Maximum = new decimal(new int[]
                {
                    360,
                    0,
                    0,
                    0});
      MinAngleUpDown.Minimum = new decimal(new int[]
                {
                    360,
                    0,
                    0,
                    -2147483648});
      MinAngleUpDown.Name = "MinAngleUpDown";
      MinAngleUpDown.ValueChanged +=
        new global::System.EventHandler(OnMinAngleUpDownValueChanged);
      // 
      // MaxAngleUpDown
      // 
      MaxAngleUpDown.DecimalPlaces = 2;
      resources.ApplyResources(MaxAngleUpDown, "MaxAngleUpDown");
      MaxAngleUpDown.Maximum = new decimal(new int[]
                {
                    360,
                    0,
                    0,
                    0});
      MaxAngleUpDown.Minimum = new decimal(new int[]
                {
                    360,
                    0,
                    0,
                    -2147483648});
      MaxAngleUpDown.Name = "MaxAngleUpDown";
      MaxAngleUpDown.ValueChanged +=
        new global::System.EventHandler(OnMaxAngleUpDownValueChanged);
      // 
      // MinAngleCaptureButton
      // 
      resources.ApplyResources(MinAngleCaptureButton, "MinAngleCaptureButton");
      MinAngleCaptureButton.Name = "MinAngleCaptureButton";
      MinAngleCaptureButton.UseVisualStyleBackColor = true;
      MinAngleCaptureButton.Click +=
        new global::System.EventHandler(OnMinAngleCaptureButtonClick);
      // 
      // MaxAngleCaptureButton
      // 
      resources.ApplyResources(MaxAngleCaptureButton, "MaxAngleCaptureButton");
      MaxAngleCaptureButton.Name = "MaxAngleCaptureButton";
      MaxAngleCaptureButton.UseVisualStyleBackColor = true;
      MaxAngleCaptureButton.Click +=
        new global::System.EventHandler(OnMaxAngleCaptureButtonClick);
      // 
      // MinimumAngleBox
      // 
      MinimumAngleBox.Controls.Add(MinAngleLabel);
      MinimumAngleBox.Controls.Add(MinAngleCaptureButton);
      MinimumAngleBox.Controls.Add(MinAngleUpDown);
      resources.ApplyResources(MinimumAngleBox, "MinimumAngleBox");
      MinimumAngleBox.Name = "MinimumAngleBox";
      MinimumAngleBox.TabStop = false;
      // 
      // MaximumAngleGroup
      // 
      MaximumAngleGroup.Controls.Add(MaxAngleLabel);
      MaximumAngleGroup.Controls.Add(MaxAngleCaptureButton);
      MaximumAngleGroup.Controls.Add(MaxAngleUpDown);
      resources.ApplyResources(MaximumAngleGroup, "MaximumAngleGroup");
      MaximumAngleGroup.Name = "MaximumAngleGroup";
      MaximumAngleGroup.TabStop = false;
      // 
      // $this
      // 
      resources.ApplyResources(this, "$this");
      AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
      Controls.Add(MinimumAngleBox);
      Controls.Add(RotationalRangeLabel);
      Controls.Add(MaximumAngleGroup);
      Name = "RotationalRangePage";
      Controls.SetChildIndex(MaximumAngleGroup, 0);
      Controls.SetChildIndex(RotationalRangeLabel, 0);
      Controls.SetChildIndex(MinimumAngleBox, 0);
      ((global::System.ComponentModel.ISupportInitialize)(MinAngleUpDown)).EndInit();
      ((global::System.ComponentModel.ISupportInitialize)(MaxAngleUpDown)).EndInit();
      MinimumAngleBox.ResumeLayout(false);
      MaximumAngleGroup.ResumeLayout(false);
      ResumeLayout(false);
    }


    #endregion
  }
}
