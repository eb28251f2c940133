/*
 * Wizard page that picks the static part of a physical constraint from the current part selection.
 * The constructor fills the constraint name into the label and listens for selection and
 * static-part changes. The capture button becomes available only when exactly one part is selected
 * and the page is not editing. Capturing goes through the constraint utility, and the resulting
 * StaticPartChanged event fills the read-only name box. Next is refused while that box is empty,
 * and the selection is cleared on load and before leaving.
 */
#region

using System;
using System.ComponentModel;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.JulietApplication.Resources.Strings;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

#endregion

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards.Pages
{
  internal class StaticPartPage : WizardPageBase
  {
    private bool m_IsEditing;

    public StaticPartPage(WizardPageBase previousPage, ConstraintUtility constraintUtility, bool isEditing)
      : base(previousPage, constraintUtility)
    {
      InitializeComponent();

      // Cast with as, so a constraint that is not a PhysicalConstraint yields null and the next
      // line throws.
      var _constraint = m_ConstraintUtility.Constraint as PhysicalConstraint;

      // The designer text serves as the format string, with the original constrained part filling
      // its placeholder.
      ConstraintNameLabel.Text = string.Format(ConstraintNameLabel.Text, _constraint.OriginalConstrainedPart);

      m_EventRegistrationManager.NodeSelectionUpdated += OnNodeSelectionUpdate;
      _constraint.StaticPartChanged += OnStaticPartChanged;

      // An existing static part is shown at once and the capture button starts disabled until a
      // selection update re-evaluates it.
      if (_constraint.StaticPart != null)
      {
        StaticPartCaptureButton.Enabled = false;
        StaticPartNameBox.Text = _constraint.StaticPart.Name;
      }

      m_IsEditing = isEditing;

    }

    public override void Cleanup()
    {
      // Detaches the handler from the constraint, which can outlive this page.
      m_ConstraintUtility.Constraint.StaticPartChanged -= OnStaticPartChanged;
      base.Cleanup();
    }

    private void OnStaticPartCaptureButtonClick(object sender, EventArgs e)
    {
      // The name box is not set here; it changes through OnStaticPartChanged once the utility
      // updates the part.
      m_ConstraintUtility.UpdateStaticPart();
    }

    private void OnNodeSelectionUpdate(object sender, NodeSelectionUpdated.Arguments arguments)
    {
      var _selection = m_ConstraintUtility.Context.HierarchyRoot.Collect(NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes);

      // Example: two selected parts give a count of 2 and keep the button disabled, and while
      // editing it stays disabled even for a single part.
      StaticPartCaptureButton.Enabled = (_selection.Count == 1) && (!m_IsEditing);
    }

    private void OnStaticPartChanged(object sender, EventArgs e)
    {
      #region Assertions

      Invariant.ObjectNotNull(m_ConstraintUtility.Constraint.StaticPart, "constraint's static part");

      #endregion

      StaticPartNameBox.Text = m_ConstraintUtility.Constraint.StaticPart.Name;
    }

    protected override void OnWizardPageLoaded()
    {
      base.OnWizardPageLoaded();
      // Clears the selection on entry, so a part must be selected again on this page to enable
      // capture.
      m_ConstraintUtility.Context.SelectionController.DeselectAll();
    }

    protected override void OnNextFinishButtonClick(object sender, EventArgs e)
    {
      // The box is read-only and filled only from the constraint's static part, so an empty box
      // means no part has been captured.
      if (string.IsNullOrEmpty(StaticPartNameBox.Text))
      {
        DisplayError(ConstraintsStrings.ErrorStaticPartNameCannotBeEmpty);
        return;
      }

      m_ConstraintUtility.Context.SelectionController.DeselectAll();
      base.OnNextFinishButtonClick(sender, e);
    }
     
    #region Designer Generated Code

    private IContainer components;
    private Label label1;
    private Button StaticPartCaptureButton;
    private TextBox StaticPartNameBox;
    private Label ConstraintNameLabel;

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
        new global::System.ComponentModel.ComponentResourceManager(typeof (StaticPartPage));
      label1 = new global::System.Windows.Forms.Label();
      StaticPartCaptureButton = new global::System.Windows.Forms.Button();
      StaticPartNameBox = new global::System.Windows.Forms.TextBox();
      ConstraintNameLabel = new global::System.Windows.Forms.Label();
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
      // label1
      // 
      resources.ApplyResources(label1, "label1");
      label1.Name = "label1";
      // 
      // StaticPartCaptureButton
      // 
      resources.ApplyResources(StaticPartCaptureButton, "StaticPartCaptureButton");
      StaticPartCaptureButton.Name = "StaticPartCaptureButton";
      StaticPartCaptureButton.UseVisualStyleBackColor = true;
      StaticPartCaptureButton.Click +=
        new global::System.EventHandler(OnStaticPartCaptureButtonClick);
      // 
      // StaticPartNameBox
      // 
      resources.ApplyResources(StaticPartNameBox, "StaticPartNameBox");
      StaticPartNameBox.Name = "StaticPartNameBox";
      StaticPartNameBox.ReadOnly = true;
      // 
      // ConstraintNameLabel
      // 
      resources.ApplyResources(ConstraintNameLabel, "ConstraintNameLabel");
      ConstraintNameLabel.Name = "ConstraintNameLabel";
      // 
      // $this
      // 
      resources.ApplyResources(this, "$this");
      AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
      Controls.Add(label1);
      Controls.Add(StaticPartCaptureButton);
      Controls.Add(StaticPartNameBox);
      Controls.Add(ConstraintNameLabel);
      Name = "StaticPartPage";
      Controls.SetChildIndex(ConstraintNameLabel, 0);
      Controls.SetChildIndex(StaticPartNameBox, 0);
      Controls.SetChildIndex(StaticPartCaptureButton, 0);
      Controls.SetChildIndex(label1, 0);
      ResumeLayout(false);
      PerformLayout();
    }


    #endregion
  }
}
