/*
 * Presents a modal form for editing a task step's start, success and failure actions, one tab
 * each. The constructors build the designer controls first, then PopulateTabPages puts a
 * MultipleActionsProperties editor on each tab. The single start and success actions are passed in
 * as lists of zero or one item, and failure actions as a list. Optional constructors pick the
 * opening tab or enable editors by step state. On OK, the three editors are validated, and the
 * step is updated only if all of them pass.
 */
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.Extensibility.Producer;
using RallaLia.Extensibility.Producer.Tasks;
using RallaLia.PKM.Diagnostics;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StepProperties {
  internal class AdvancedPropertiesDialog : Form {
    private readonly IProducerHost m_Host;
    private readonly ITaskStep m_Step;

    public static readonly string TitleFormat = "Edit Step Actions: {0}";

    /// <summary>
    /// These indices must match the order in which InitializeComponent adds the tabs to m_Tabs:
    /// start, success, failure.
    /// </summary>
    private static readonly int StartActionPageIndex = 0;
    private static readonly int SuccessActionPageIndex = 1;
    private static readonly int FailureActionsPageIndex = 2;

    private MultipleActionsProperties m_StartActionPage;
    private MultipleActionsProperties m_SuccessActionPage;
    private MultipleActionsProperties m_FailureActionsPage;

    private System.ComponentModel.IContainer components;
    private Panel panel1;
    private TabControl m_Tabs;
    private TabPage m_StartActionTab;
    private TabPage m_SuccessActionTab;
    private TabPage m_FailureActionTabs;
    private Button m_OKButton;
    private Button m_CancelButton;



    public AdvancedPropertiesDialog() {
      InitializeComponent();
    }


    /// <summary>
    /// Chaining to this() runs InitializeComponent first, so m_Tabs and its pages exist before
    /// PopulateTabPages indexes into them.
    /// </summary>
    public AdvancedPropertiesDialog(ITaskStep step, IProducerHost host) : this() {
      Precondition.ArgumentNotNull(step, "step");
      Precondition.ArgumentNotNull(host, "host");

      m_Step = step;
      m_Host = host;

      PopulateTabPages();
    }


    /// <summary>
    /// A page value not matched here leaves the designer's default selection, the start tab at
    /// index 0.
    /// </summary>
    public AdvancedPropertiesDialog(ITaskStep step, IProducerHost host, StepActionEditorPageType page) : this(step, host) {
      switch (page) {
        case StepActionEditorPageType.StartAction:
          m_Tabs.SelectedTab = m_StartActionTab;
          break;
        case StepActionEditorPageType.SuccessAction:
          m_Tabs.SelectedTab = m_SuccessActionTab;
          break;
        case StepActionEditorPageType.FailureActions:
          m_Tabs.SelectedTab = m_FailureActionTabs;
          break;
      }
    }


    /// <summary>
    /// For example, Start enables only the start editor and shows its tab. Any other state disables
    /// the start editor, enables the success and failure editors, and shows the success tab. A null
    /// state leaves all editors enabled.
    /// </summary>
    public AdvancedPropertiesDialog(ITaskStep step, IProducerHost host, StepStateType? stepState) : this(step, host) {
      if (stepState.HasValue) {
        m_StartActionPage.Enabled = (stepState == StepStateType.Start);
        m_SuccessActionPage.Enabled = m_FailureActionsPage.Enabled = !m_StartActionPage.Enabled;
        m_Tabs.SelectedTab = (stepState == StepStateType.Start) ? m_StartActionTab : m_SuccessActionTab;
      }
    }


    private void PopulateTabPages() {
      Precondition.ObjectNotNull(m_Step, "m_Step");
      Precondition.ObjectNotNull(m_Host, "m_Host");

      // Guards each TabPages index lookup so a missing tab is reported instead of failing on the
      // indexer.
      Invariant.Check(m_Tabs.TabCount > StartActionPageIndex, "Missing tab");
      m_StartActionPage = new MultipleActionsProperties(m_Step, WrapInActionList(m_Step.StartAction), m_Host, ActionSequence.Start, false);
      m_StartActionPage.Dock = DockStyle.Fill;
      m_Tabs.TabPages[StartActionPageIndex].Controls.Add(m_StartActionPage);

      Invariant.Check(m_Tabs.TabCount > SuccessActionPageIndex, "Missing tab");
      m_SuccessActionPage = new MultipleActionsProperties(m_Step, WrapInActionList(m_Step.SuccessAction), m_Host, ActionSequence.Success, false);
      m_SuccessActionPage.Dock = DockStyle.Fill;
      m_Tabs.TabPages[SuccessActionPageIndex].Controls.Add(m_SuccessActionPage);

      Invariant.Check(m_Tabs.TabCount > FailureActionsPageIndex, "Missing Tab");
      // A null FailureActions becomes an empty list, so the editor always receives a sequence.
      IEnumerable<ITaskAction> failureActions = m_Step.FailureActions ?? new List<ITaskAction>();
      m_FailureActionsPage = new MultipleActionsProperties(m_Step, failureActions, m_Host, ActionSequence.Failure, true);
      m_FailureActionsPage.Dock = DockStyle.Fill;
      m_Tabs.TabPages[FailureActionsPageIndex].Controls.Add(m_FailureActionsPage);
    }


    /// <summary>
    /// Checks if the action has valid properties. If so, these properties are assigned
    /// to the step. If not, the dialog result is set to cancel.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnOKClicked(object sender, EventArgs e) {
      Precondition.ObjectNotNull(m_Step, "m_Step");
      bool isValid = true;

      // The non-short-circuit &= runs every page's validation even after an earlier one fails.
      isValid &= m_StartActionPage.ValidateActionProperties(ActionSequence.Start);
      isValid &= m_SuccessActionPage.ValidateActionProperties(ActionSequence.Success);
      isValid &= m_FailureActionsPage.ValidateActionProperties(ActionSequence.Failure);

      // The OK button carries DialogResult.OK, so the dialog closes as accepted unless this
      // handler switches the result to Cancel on a validation failure.
      if (isValid) {
        // Only the first edited action is kept; an empty list clears the step's action to null.
        m_Step.StartAction = ExtractStartOrSuccessAction(m_StartActionPage.Actions);
        m_Step.SuccessAction = ExtractStartOrSuccessAction(m_SuccessActionPage.Actions);
        m_Step.FailureActions = m_FailureActionsPage.Actions;
      } else
        DialogResult = DialogResult.Cancel;
    }


    /// <summary>
    /// Turns an optional single action into a zero- or one-item list for the list-based editor.
    /// </summary>
    private IEnumerable<ITaskAction> WrapInActionList(ITaskAction action) {
      if (action == null)
        return new List<ITaskAction>();
      else
        return new List<ITaskAction>() { action };
    }


    /// <summary>
    /// Extracts the single <see cref="ITaskAction"/> from <paramref name="list"/>. The argument is a list
    /// to accomodate potential changes to the framework in the future.
    /// </summary>
    /// <returns><see langword="null"/> if there are no actions in <paramref name="list"/>, otherwise the single <see cref="ITaskAction"/></returns>
    private ITaskAction ExtractStartOrSuccessAction(IList<ITaskAction> list) {
      // Both a null list and an empty list yield null.
      if (list == null || list.Count <= 0)
        return null;
      else
        return list[0];
    }


    protected override void Dispose(bool disposing) {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }


    #region Windows Form Designer generated code
    /// <summary>
    /// The CancelButton assignment makes Escape close the dialog with DialogResult.Cancel, leaving
    /// the step unchanged.
    /// </summary>
    private void InitializeComponent() {
      this.panel1 = new Panel();
      this.m_Tabs = new TabControl();
      this.m_StartActionTab = new TabPage();
      this.m_SuccessActionTab = new TabPage();
      this.m_FailureActionTabs = new TabPage();
      this.m_OKButton = new Button();
      this.m_CancelButton = new Button();
      this.panel1.SuspendLayout();
      this.m_Tabs.SuspendLayout();
      this.SuspendLayout();
      // 
      // panel1
      // 
      this.panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      this.panel1.Controls.Add(this.m_Tabs);
      this.panel1.Location = new Point(13, 18);
      this.panel1.Name = "panel1";
      this.panel1.Size = new Size(518, 328);
      this.panel1.TabIndex = 0;
      // 
      // m_Tabs
      // 
      this.m_Tabs.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      this.m_Tabs.Controls.Add(this.m_StartActionTab);
      this.m_Tabs.Controls.Add(this.m_SuccessActionTab);
      this.m_Tabs.Controls.Add(this.m_FailureActionTabs);
      this.m_Tabs.Location = new Point(0, 0);
      this.m_Tabs.Name = "m_Tabs";
      this.m_Tabs.SelectedIndex = 0;
      this.m_Tabs.Size = new Size(518, 328);
      this.m_Tabs.TabIndex = 0;
      // 
      // m_StartActionTab
      // 
      this.m_StartActionTab.Location = new Point(4, 22);
      this.m_StartActionTab.Name = "m_StartActionTab";
      this.m_StartActionTab.Padding = new Padding(3);
      this.m_StartActionTab.Size = new Size(510, 302);
      this.m_StartActionTab.TabIndex = 0;
      this.m_StartActionTab.Text = "Start Actions";
      this.m_StartActionTab.UseVisualStyleBackColor = true;
      // 
      // m_SuccessActionTab
      // 
      this.m_SuccessActionTab.Location = new Point(4, 22);
      this.m_SuccessActionTab.Name = "m_SuccessActionTab";
      this.m_SuccessActionTab.Padding = new Padding(3);
      this.m_SuccessActionTab.Size = new Size(510, 302);
      this.m_SuccessActionTab.TabIndex = 1;
      this.m_SuccessActionTab.Text = "Success Actions";
      this.m_SuccessActionTab.UseVisualStyleBackColor = true;
      // 
      // m_FailureActionTabs
      // 
      this.m_FailureActionTabs.Location = new Point(4, 22);
      this.m_FailureActionTabs.Name = "m_FailureActionTabs";
      this.m_FailureActionTabs.Padding = new Padding(3);
      this.m_FailureActionTabs.Size = new Size(510, 302);
      this.m_FailureActionTabs.TabIndex = 2;
      this.m_FailureActionTabs.Text = "Failure Actions";
      this.m_FailureActionTabs.UseVisualStyleBackColor = true;
      // 
      // m_OKButton
      // 
      this.m_OKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.m_OKButton.DialogResult = DialogResult.OK;
      this.m_OKButton.Location = new Point(335, 352);
      this.m_OKButton.Name = "m_OKButton";
      this.m_OKButton.Size = new Size(95, 24);
      this.m_OKButton.TabIndex = 1;
      this.m_OKButton.Text = "OK";
      this.m_OKButton.UseVisualStyleBackColor = true;
      this.m_OKButton.Click += new EventHandler(this.OnOKClicked);
      // 
      // m_CancelButton
      // 
      this.m_CancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.m_CancelButton.DialogResult = DialogResult.Cancel;
      this.m_CancelButton.Location = new Point(436, 352);
      this.m_CancelButton.Name = "m_CancelButton";
      this.m_CancelButton.Size = new Size(95, 24);
      this.m_CancelButton.TabIndex = 2;
      this.m_CancelButton.Text = "Cancel";
      this.m_CancelButton.UseVisualStyleBackColor = true;
      // 
      // AdvancedPropertiesDialog
      // 
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.CancelButton = this.m_CancelButton;
      this.ClientSize = new Size(544, 381);
      this.Controls.Add(this.m_CancelButton);
      this.Controls.Add(this.m_OKButton);
      this.Controls.Add(this.panel1);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new Size(510, 350);
      this.Name = "AdvancedPropertiesDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.CenterParent;
      this.Text = "Edit Step Actions";
      this.panel1.ResumeLayout(false);
      this.m_Tabs.ResumeLayout(false);
      this.ResumeLayout(false);
    }
    #endregion
  }
}
