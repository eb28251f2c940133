using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.Producer;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Extension.ModelEdit.Properties;
using RallaLia.PKM.Extension.ModelEdit.UndoRedo;

namespace RallaLia.PKM.Extension.ModelEdit.GUI.Attachment
{
    /// <summary>
    /// Provides an interface for adding new attachments.
    /// </summary>
    /// <remarks>
    /// I work on two parts.
    /// </remarks>
    public class AddAttachmentDialog : EditDefaultAttachmentDialog
    {
        #region Fields

        /// <summary>
        /// Part B is the relationship's parent at construction and Part A its child.
        /// </summary>
        private IPart m_PartB;
        private IPart m_PartA;
        /// <summary>
        /// Yields "Location 1", "Location 2", and so on.
        /// </summary>
        private static readonly string LocationStringFormat = "Location {0}";
        private IContainer components;
        private GroupBox m_DirectionGroupBox;
        private Label m_DirectionLabel;
        private RadioButton m_AToBRadioButton;
        private RadioButton m_BToARadioButton;
        private Label m_CaptureWarningLabel;

        #endregion

        #region Construction

        internal AddAttachmentDialog()
        {
            InitializeComponent();
        }

        public AddAttachmentDialog(IAttachRelationship relationship, ISession producerSession, IHierarchyNodeCollection nodesToAvoidHiding) 
            : base(relationship, producerSession, nodesToAvoidHiding)
        {
            // These checks run after the base constructor, which has already used both the
            // relationship and the nodes.
            Invariant.Check(nodesToAvoidHiding.Count == 2, "must only create an attach relationship with two parts");
            Invariant.Check(relationship.Child is IPart, "child is not a part");
            Invariant.Check(relationship.Parent is IPart, "parent is not a part");
            // This runs after the base InitializeComponent, so the inherited controls it
            // repositions already exist.
            InitializeComponent();

            m_PartA = relationship.Child as IPart;
            m_PartB = relationship.Parent as IPart;

            // the algorithm doesn't work if we don't know which is the base part
            // so get the base part by disabling the baseparts radiobutton
            IWorkspaceObject basePart = m_ProducerSession.Context.GetBasePart();
            // Disables the direction in which the base part would be the child. The comparison is
            // by reference.
            if (m_PartA == basePart) 
            {
                m_AToBRadioButton.Enabled = false;
            }
            else if (m_PartB == basePart)
            {
                m_BToARadioButton.Enabled = false;
            }

            // assign the strings to the radio buttons
            m_AToBRadioButton.Text = string.Format(m_AToBRadioButton.Text, m_PartA.AssociatedHierarchyNode.Name, m_PartB.AssociatedHierarchyNode.Name);
            m_BToARadioButton.Text = string.Format(m_BToARadioButton.Text, m_PartB.AssociatedHierarchyNode.Name, m_PartA.AssociatedHierarchyNode.Name);
        }

        /// <summary>
        /// CheckedChanged fires for both the button being cleared and the one being set. The guard
        /// makes only the newly set direction rebuild the relationship.
        /// </summary>
        private void OnAToBCheckChanged(object sender, EventArgs e)
        {
            if (m_AToBRadioButton.Checked)
            {
                // recreate attachment for A to B attachment
                m_ProducerSession.Context.AttachRelationships.DeleteAttachRelationship(m_CurrentRelationship);
                // The name is generated after the delete, so the old name is free again. For
                // example, switching from A-to-B "Location 1" to B-to-A and back yields "Location
                // 1" again if no other attachment on B uses it.
                m_CurrentRelationship = m_ProducerSession.Context.AttachRelationships.NewAttachRelationship(m_CurrentRelationship.Type,
                    m_PartA, m_PartB, GenerateNewLocation(m_PartB));
                RefreshAttachLocationList(m_CurrentRelationship);
            }
        }

        private void OnBToACheckChanged(object sender, EventArgs e)
        {
            if (m_BToARadioButton.Checked)
            {
                // recreate attachment for B to A attachment
                m_ProducerSession.Context.AttachRelationships.DeleteAttachRelationship(m_CurrentRelationship);
                m_CurrentRelationship = m_ProducerSession.Context.AttachRelationships.NewAttachRelationship(m_CurrentRelationship.Type,
                    m_PartB, m_PartA, GenerateNewLocation(m_PartA));
                RefreshAttachLocationList(m_CurrentRelationship);
            }
        }

        /// <summary>
        /// The base restores the relationship that existed when the dialog opened. Deleting it as
        /// well means a cancelled add leaves no attachment behind.
        /// </summary>
        protected override void OnCancelButtonClicked(object sender, EventArgs e)
        {
            // delete the attachment
            base.OnCancelButtonClicked(sender, e);
            m_ProducerSession.Context.AttachRelationships.DeleteAttachRelationship(m_PreviousRelationship);
        }

        protected override void OnOKButtonClicked(object sender, EventArgs e)
        {
            // replace the edit action used by the base with the add action we want
            m_ProducerSession.Context.AttachRelationships.DeleteAttachRelationship(m_CurrentRelationship);
            // Rebuilt from type, child, parent and location only, with no transform argument,
            // before the base flow reads RelativeChildTransform from it.
            m_CurrentRelationship = m_ProducerSession.Context.AttachRelationships.NewAttachRelationship
                (m_CurrentRelationship.Type, m_CurrentRelationship.Child, m_CurrentRelationship.Parent, m_CurrentRelationship.Location);
            base.OnOKButtonClicked(sender, e);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates an undoable action for an attach relationship that is *supposed* to have not
        /// existed before.
        /// </summary>
        /// <remarks>
        /// This is because the flow of this dialog is to create a new generic attach relationship
        /// and then if the user decides to rename it, the dialog remembers the redo so that the
        /// push to the edit dialog can do intelligent undo/redo. However, if the user decides to
        /// cancel out of the operation, then the push to the edit dialog will not happen, causing
        /// unknown behavior when the user causes an undo, i.e. the ModifyAttachmentAction already
        /// exists in the stack. The original goal of this undoable action is to undo the attach 
        /// operation, and only that operation.
        /// </remarks>
        /// <returns></returns>
        protected override IAtomicAction CreateUndoAction()
        {
            // Unlike the base, m_PreviousRelationship is not restored here, so the undo entry
            // covers only adding m_CurrentRelationship.
            return new AddAttachmentAction(m_ProducerSession.Context, m_CurrentRelationship);
        }

        /// <summary>
        /// Returns the lowest-numbered free name on the given parent. With "Location 1" and
        /// "Location 3" taken, it returns "Location 2"; with none taken, it returns "Location 1".
        /// </summary>
        private string GenerateNewLocation(IPart parent)
        {
            List<string> existingLocations = new List<string>();
            // loop through all attachments
            foreach (IAttachRelationship iter in m_ProducerSession.Context.AttachRelationships.GetAttachRelationshipsForParent(parent))
            {
                // add this relationship's location to a list of existing locations
                existingLocations.Add(iter.Location);
            }
            // loop through (Location 1, Location 2, Location 3, ...) names until
            // we find one that doesn't exist
            int startIndex = 1;
            string startLocation = string.Format(LocationStringFormat, startIndex.ToString());
            while (existingLocations.Contains(startLocation))
            {
                // The pre-increment tries the next number before formatting.
                startLocation = string.Format(LocationStringFormat, (++startIndex).ToString());
            }
            return startLocation;
        }

        #endregion

        #region Form Housekeeping

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Moves and relabels inherited controls and adds the direction controls. Setting the
        /// cancel button's DialogResult together with the form's CancelButton makes Escape close
        /// the dialog as Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_DirectionGroupBox = new System.Windows.Forms.GroupBox();
            this.m_BToARadioButton = new System.Windows.Forms.RadioButton();
            this.m_AToBRadioButton = new System.Windows.Forms.RadioButton();
            this.m_DirectionLabel = new System.Windows.Forms.Label();
            this.m_CaptureWarningLabel = new System.Windows.Forms.Label();
            this.m_AttachLocationGroupBox.SuspendLayout();
            this.m_DirectionGroupBox.SuspendLayout();
            this.SuspendLayout();
            // m_AttachLocationGroupBox
            this.m_AttachLocationGroupBox.Location = new System.Drawing.Point(8, 126);
            this.m_AttachLocationGroupBox.Size = new System.Drawing.Size(319, 65);
            // m_HidePartsCheckBox
            this.m_HidePartsCheckBox.Location = new System.Drawing.Point(8, 236);
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelButton.Location = new System.Drawing.Point(252, 236);
            // 
            // m_OKButton
            // 
            this.m_OKButton.Location = new System.Drawing.Point(170, 236);
            this.m_OKButton.Text = "&Capture";
            // 
            // m_DirectionGroupBox
            // 
            this.m_DirectionGroupBox.Controls.Add(this.m_BToARadioButton);
            this.m_DirectionGroupBox.Controls.Add(this.m_AToBRadioButton);
            this.m_DirectionGroupBox.Controls.Add(this.m_DirectionLabel);
            this.m_DirectionGroupBox.Location = new System.Drawing.Point(8, 5);
            this.m_DirectionGroupBox.Name = "m_DirectionGroupBox";
            this.m_DirectionGroupBox.Size = new System.Drawing.Size(319, 115);
            this.m_DirectionGroupBox.TabIndex = 0;
            this.m_DirectionGroupBox.TabStop = false;
            this.m_DirectionGroupBox.Text = "Attach direction";
            // 
            // m_BToARadioButton
            // 
            this.m_BToARadioButton.Location = new System.Drawing.Point(12, 72);
            this.m_BToARadioButton.Name = "m_BToARadioButton";
            this.m_BToARadioButton.Size = new System.Drawing.Size(292, 37);
            this.m_BToARadioButton.TabIndex = 2;
            this.m_BToARadioButton.TabStop = true;
            this.m_BToARadioButton.Text = "{0} attaches to {1}";
            this.m_BToARadioButton.UseVisualStyleBackColor = true;
            this.m_BToARadioButton.CheckedChanged += new System.EventHandler(this.OnBToACheckChanged);
            // 
            // m_AToBRadioButton
            // 
            this.m_AToBRadioButton.Location = new System.Drawing.Point(12, 30);
            this.m_AToBRadioButton.Name = "m_AToBRadioButton";
            this.m_AToBRadioButton.Size = new System.Drawing.Size(292, 36);
            this.m_AToBRadioButton.TabIndex = 1;
            this.m_AToBRadioButton.TabStop = true;
            this.m_AToBRadioButton.Text = "{0} attaches to {1}";
            this.m_AToBRadioButton.UseVisualStyleBackColor = true;
            this.m_AToBRadioButton.CheckedChanged += new System.EventHandler(this.OnAToBCheckChanged);
            // 
            // m_DirectionLabel
            // 
            this.m_DirectionLabel.Location = new System.Drawing.Point(9, 16);
            this.m_DirectionLabel.Name = "m_DirectionLabel";
            this.m_DirectionLabel.Size = new System.Drawing.Size(286, 23);
            this.m_DirectionLabel.TabIndex = 0;
            this.m_DirectionLabel.Text = "Specify the direction of the attachment:";
            // 
            // m_CaptureWarningLabel
            // 
            this.m_CaptureWarningLabel.Location = new System.Drawing.Point(8, 197);
            this.m_CaptureWarningLabel.Name = "m_CaptureWarningLabel";
            this.m_CaptureWarningLabel.Size = new System.Drawing.Size(319, 30);
            this.m_CaptureWarningLabel.TabIndex = 8;
            this.m_CaptureWarningLabel.Text = "Before you click Capture, ensure the part is attached to the new attach location.";
            // 
            // AddAttachmentDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_CancelButton;
            this.ClientSize = new System.Drawing.Size(335, 265);
            this.Controls.Add(this.m_CaptureWarningLabel);
            this.Controls.Add(this.m_DirectionGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "AddAttachmentDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add an Attachment";
            this.Controls.SetChildIndex(this.m_CancelButton, 0);
            this.Controls.SetChildIndex(this.m_HidePartsCheckBox, 0);
            this.Controls.SetChildIndex(this.m_OKButton, 0);
            this.Controls.SetChildIndex(this.m_AttachLocationGroupBox, 0);
            this.Controls.SetChildIndex(this.m_DirectionGroupBox, 0);
            this.Controls.SetChildIndex(this.m_CaptureWarningLabel, 0);
            this.m_AttachLocationGroupBox.ResumeLayout(false);
            this.m_DirectionGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
