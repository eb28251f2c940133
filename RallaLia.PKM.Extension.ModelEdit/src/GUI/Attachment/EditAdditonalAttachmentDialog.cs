/*
 * Adds a Capture button and a confirmation step to the default attachment editor. Capture deletes
 * the current attach relationship from the producer session's context and creates a new one with
 * the same type, child, parent and location, then tells the user. Any text change in the
 * attach-location combo box sets a flag. When OK is clicked with that flag set, the user must
 * answer Yes to a warning before the base OK handling runs.
 */
#region Using Directives
using System;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.Producer;
using RallaLia.PKM.DialogManagement;
using RallaLia.PKM.Extension.ModelEdit.Resources.Strings;
using RallaLia.PKM.Events;


#endregion

namespace RallaLia.PKM.Extension.ModelEdit.GUI.Attachment
{
  /// <summary>
  /// Edit Additional Attachment Dialog
  /// </summary>
  public partial class EditAdditonalAttachmentDialog : EditDefaultAttachmentDialog
  {
    private static readonly string LocationCaptured = "The attachment location is captured";
    private bool m_IsAttachedLocationChanged;
    /// <summary>
    /// Key passed to DoNotShowAgainDialog for the location-change warning.
    /// </summary>
    private readonly string EditLocationWarningID = "EditLocationWarningDialog";
    #region Constructor

    /// <summary>
    /// Constructor
    /// </summary>
    protected EditAdditonalAttachmentDialog()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="relationship">A relationship</param>
    /// <param name="producerSession">A producer session</param>
    /// <param name="nodesToAvoidHiding">The nodes To avoid Shiding</param>
    public EditAdditonalAttachmentDialog(IAttachRelationship relationship, ISession producerSession, IHierarchyNodeCollection nodesToAvoidHiding) :
      base(relationship,producerSession,nodesToAvoidHiding)
    {
      InitializeComponent();
    }

    #endregion

    protected override void OnOKButtonClicked(object sender, EventArgs e)
    {
      // Starts as Yes so that OK goes straight to the base handling when the location was not
      // changed.
      DialogResult result = DialogResult.Yes;

      // The flag is never cleared here, so after one combo text change every later OK click shows
      // the warning.
      if (m_IsAttachedLocationChanged)
      {
        result = DoNotShowAgainDialog.Show(WarningMessages.ChangeAdditionalAttachmentLocation, Application.ProductName,
                                           MessageBoxButtons.YesNo, MessageBoxIcon.Warning, DialogResult.Yes, EditLocationWarningID);
      }

      if (result == DialogResult.Yes)
      {
        base.OnOKButtonClicked(sender, e);
      }
    }


    private void OnCaptureButtonClick(object sender, EventArgs e)
    {
      // The old relationship is deleted first. The new one reads Type, Child, Parent and Location
      // from the old object, and m_CurrentRelationship is replaced so later base-class code uses
      // the new relationship.
      this.m_ProducerSession.Context.AttachRelationships.DeleteAttachRelationship(this.m_CurrentRelationship);
      this.m_CurrentRelationship = this.m_ProducerSession.Context.AttachRelationships.NewAttachRelationship(
                                                              this.m_CurrentRelationship.Type,
                                                              this.m_CurrentRelationship.Child,
                                                              this.m_CurrentRelationship.Parent,
                                                              this.m_CurrentRelationship.Location);

      MessageBox.Show(this, LocationCaptured, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }


    private void OnAttachLocationChanged(object sender, EventArgs arg)
    {
      // Wired to the combo box's TextChanged, so a text change made either by typing or from code
      // marks the location as changed.
      m_IsAttachedLocationChanged = true;
    }
  }
}
