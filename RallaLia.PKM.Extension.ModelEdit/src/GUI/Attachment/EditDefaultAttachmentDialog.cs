/*
 * Provides a modal Windows Forms dialog for renaming the attach location of one attach
 * relationship in a producer session. The constructor keeps the given relationship as both the
 * previous and the current one, then fills the combo box with locations that other children
 * already use on the same parent. OK deletes the current relationship, rejects a name that already
 * exists, builds a replacement with the same type, child, parent and transform, deletes that
 * again, and then commits and pushes the action from CreateUndoAction. Cancel deletes the current
 * relationship and restores the previous one. Subclasses override the two button handlers and
 * CreateUndoAction to change this flow.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using RallaLia.Extensibility.Producer;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Framework.UserInterface;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Extension.ModelEdit.Properties;
using RallaLia.PKM.Extension.ModelEdit.UndoRedo;
using RallaLia.PKM.Extension.ModelEdit.Resources;

namespace RallaLia.PKM.Extension.ModelEdit.GUI.Attachment
{
    /// <summary>
    /// Edit the current default (generic) attachment for a relationship.
    /// </summary>
    /// <remarks>
    /// This will not allow the user to change the role (child or parent) of
    /// the not-currently orientation of the attachment because we cannot
    /// yet adequately identify which is which (i.e. the attach child may
    /// currently be B).
    /// </remarks>
    public class EditDefaultAttachmentDialog : Form
    {
        #region Protected Members

        /// <summary>
        /// Its Context holds the attach relationships and its UndoRedoStack receives the committed
        /// action; only the public constructor sets it.
        /// </summary>
        protected ISession m_ProducerSession;
        /// <summary>
        /// A "clone" of the relationship edited, before any changes are performed.
        /// </summary>
        protected IAttachRelationship m_PreviousRelationship;
        /// <summary>
        /// The relationship currently being constructed.
        /// </summary>
        protected IAttachRelationship m_CurrentRelationship;

        #endregion 

        #region Fields

        private IContainer components;
        protected System.Windows.Forms.GroupBox m_AttachLocationGroupBox;
        protected System.Windows.Forms.ComboBox m_AttachLocationComboBox;
        protected Label m_LocationNameLabel;
        protected HidePartsCheckBox m_HidePartsCheckBox;
        protected Button m_CancelButton;
        protected Button m_OKButton;

        #endregion

        #region Construction

        /// <summary>
        /// Builds the controls only; the session and both relationships stay unset.
        /// </summary>
        protected EditDefaultAttachmentDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Creates a new default attachment dialog.
        /// </summary>
        public EditDefaultAttachmentDialog(IAttachRelationship relationship, 
            ISession producerSession, IHierarchyNodeCollection nodesToAvoidHiding)
        {
            Precondition.ArgumentNotNull(producerSession, "producerSession");
            Precondition.ArgumentNotNull(nodesToAvoidHiding, "nodes to avoid hiding");
            InitializeComponent();
            m_ProducerSession = producerSession;
            // Both fields start as the same object and diverge only when a handler replaces
            // m_CurrentRelationship; Cancel and CreateUndoAction use m_PreviousRelationship to
            // bring the original back.
            m_PreviousRelationship = relationship;
            m_CurrentRelationship = relationship;

            m_HidePartsCheckBox.InitializeControl(m_ProducerSession.Context, nodesToAvoidHiding);
            // Must run after m_ProducerSession is assigned, because the list is read from the
            // session's context.
            RefreshAttachLocationList(relationship);
        }

        /// <summary>
        /// Lists the user-specified locations that other children use on this relationship's
        /// parent. A location also used by this child, or by any relationship with a default
        /// location, is removed and blocked, so entry order does not matter: if another child has
        /// "Slot 1" and this child is also at "Slot 1", the name is added, then removed and
        /// recorded, and no later entry can add it back.
        /// </summary>
        protected void RefreshAttachLocationList(IAttachRelationship relationship)
        {
            // Always keep the non-default specific locations in the combobox
            m_AttachLocationComboBox.Items.Clear();
            IPart parent = relationship.Parent as IPart;
            // The parent must be an IPart, because locations are looked up per parent part.
            Invariant.ObjectNotNull(parent, "parent");
            ICollection<IAttachRelationship> locations = m_ProducerSession.Context.AttachRelationships.GetAttachRelationshipsForParent(parent);
            // this algorithm is O[n^2] but the size of n is likely small enough to not matter
            List<string> duplicates = new List<string>();
            foreach (IAttachRelationship iter in locations)
            {
                if (!iter.Child.Equals(relationship.Child) && iter.HasUserSpecifiedLocation)
                {
                    if (!m_AttachLocationComboBox.Items.Contains(iter.Location) && !duplicates.Contains(iter.Location))
                    {
                        m_AttachLocationComboBox.Items.Add(iter.Location);
                    }
                }
                else
                {
                    // Removes a name that an earlier entry added, since this entry marks it as
                    // blocked.
                    if (m_AttachLocationComboBox.Items.Contains(iter.Location))
                    {
                        m_AttachLocationComboBox.Items.Remove(iter.Location);
                    }
                    if (!duplicates.Contains(iter.Location))
                    {
                        duplicates.Add(iter.Location);
                    }
                }
            }
            // A default location shows an empty box, and OK turns an empty box into an unnamed
            // relationship.
            m_AttachLocationComboBox.Text = relationship.HasUserSpecifiedLocation ? relationship.Location : String.Empty;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the edited attachment.
        /// </summary>
        public IAttachRelationship EditedAttachment
        {
            // After OK this is the relationship created for the new name, not the one passed in.
            get { return m_CurrentRelationship; }
        }

        /// <summary>
        /// The previous relationship is restored before the action is built, because OK has already
        /// deleted it from the context; the object that RestoreAttachRelationship returns replaces
        /// the stored one.
        /// </summary>
        protected virtual IAtomicAction CreateUndoAction()
        {
            m_PreviousRelationship = m_ProducerSession.Context.AttachRelationships.RestoreAttachRelationship(m_PreviousRelationship);
            return new ModifyAttachmentAction(m_ProducerSession.Context, m_PreviousRelationship, m_CurrentRelationship);
        }

        #endregion

        #region Events

        protected virtual void OnOKButtonClicked(object sender, EventArgs e)
        {
            // delete the old attachment
            m_ProducerSession.Context.AttachRelationships.DeleteAttachRelationship(m_CurrentRelationship);
            // The existence check and the new relationship both use this filtered text, not the
            // raw combo box text.
            string locationText = UserInput.FilterSingleLineOfText(m_AttachLocationComboBox.Text);

            // ensure attachment named locationText doesn't already exist
            bool exists = m_ProducerSession.Context.AttachRelationships.AttachRelationshipExists(m_CurrentRelationship.Child, 
                m_CurrentRelationship.Parent, locationText);
            // On a clash, the relationship deleted at the start of the handler is restored and its
            // object replaced, the text is selected for retyping, and the dialog stays open.
            if (exists)
            {
                MessageBox.Show(this, Resources.Strings.ErrorMessages.AttachRelatonshipAlreadyExist, Application.ProductName,
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                m_CurrentRelationship = m_ProducerSession.Context.AttachRelationships.RestoreAttachRelationship(m_CurrentRelationship);
                m_AttachLocationComboBox.SelectAll();
                return;
            }

            // create a new attachment for the edited name
            if (locationText != String.Empty)
            {
                m_CurrentRelationship = m_ProducerSession.Context.AttachRelationships.NewAttachRelationship(
                    m_CurrentRelationship.Type, m_CurrentRelationship.Child,
                    m_CurrentRelationship.Parent, m_CurrentRelationship.RelativeChildTransform,
                        locationText);
            }
            else
            {
                // Create the attachment so that it has a null name
                m_CurrentRelationship = m_ProducerSession.Context.AttachRelationships.NewAttachRelationship(
                    m_CurrentRelationship.Type, m_CurrentRelationship.Child,
                    m_CurrentRelationship.Parent, m_CurrentRelationship.RelativeChildTransform);
            }
            // Remove the additional one so that the user only has the attachment we want 
            // (we want to create a new-named attachment but delete the old-named ones)
            m_ProducerSession.Context.AttachRelationships.DeleteAttachRelationship(m_CurrentRelationship);

            // create and perform undoable action
            IAtomicAction action = CreateUndoAction();
            // The action is committed before it is pushed, so the stack only holds an action that
            // has already been applied.
            action.Commit();
            m_ProducerSession.UndoRedoStack.Push(action);

            DialogResult = DialogResult.OK;
            Close();
        }

        protected virtual void OnCancelButtonClicked(object sender, EventArgs e)
        {
            // restore the current the relationships to the one set before any changes 
            m_ProducerSession.Context.AttachRelationships.DeleteAttachRelationship(m_CurrentRelationship);
            // The deleted original comes back into the context; the returned object is not stored.
            m_ProducerSession.Context.AttachRelationships.RestoreAttachRelationship(m_PreviousRelationship);
            DialogResult = DialogResult.Cancel;
            Close();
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
        /// A derived dialog moves these protected controls after this runs, so names and handlers
        /// wired here stay in place.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_AttachLocationGroupBox = new System.Windows.Forms.GroupBox();
            this.m_AttachLocationComboBox = new System.Windows.Forms.ComboBox();
            this.m_LocationNameLabel = new System.Windows.Forms.Label();
            this.m_HidePartsCheckBox = new RallaLia.PKM.Framework.UserInterface.HidePartsCheckBox();
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_AttachLocationGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_AttachLocationGroupBox
            // 
            this.m_AttachLocationGroupBox.Controls.Add(this.m_AttachLocationComboBox);
            this.m_AttachLocationGroupBox.Controls.Add(this.m_LocationNameLabel);
            this.m_AttachLocationGroupBox.Location = new System.Drawing.Point(12, 12);
            this.m_AttachLocationGroupBox.Name = "m_AttachLocationGroupBox";
            this.m_AttachLocationGroupBox.Size = new System.Drawing.Size(319, 68);
            this.m_AttachLocationGroupBox.TabIndex = 2;
            this.m_AttachLocationGroupBox.TabStop = false;
            this.m_AttachLocationGroupBox.Text = "Attach location";
            // 
            // m_AttachLocationComboBox
            // 
            this.m_AttachLocationComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_AttachLocationComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.m_AttachLocationComboBox.Location = new System.Drawing.Point(12, 32);
            this.m_AttachLocationComboBox.Name = "m_AttachLocationComboBox";
            this.m_AttachLocationComboBox.Size = new System.Drawing.Size(292, 21);
            this.m_AttachLocationComboBox.TabIndex = 1;
            // m_LocationNameLabel
            // 
            this.m_LocationNameLabel.Location = new System.Drawing.Point(9, 16);
            this.m_LocationNameLabel.Name = "m_LocationNameLabel";
            this.m_LocationNameLabel.Size = new System.Drawing.Size(295, 23);
            this.m_LocationNameLabel.TabIndex = 0;
            this.m_LocationNameLabel.Text = "Enter a name for the attach location:";
            // 
            // m_HidePartsCheckBox
            // 
            this.m_HidePartsCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_HidePartsCheckBox.AutoSize = true;
            this.m_HidePartsCheckBox.Checked = true;
            this.m_HidePartsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_HidePartsCheckBox.Location = new System.Drawing.Point(12, 94);
            this.m_HidePartsCheckBox.Name = "m_HidePartsCheckBox";
            this.m_HidePartsCheckBox.Size = new System.Drawing.Size(101, 17);
            this.m_HidePartsCheckBox.TabIndex = 4;
            this.m_HidePartsCheckBox.Text = "Hide other parts";
            this.m_HidePartsCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CancelButton.Location = new System.Drawing.Point(256, 94);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(75, 23);
            this.m_CancelButton.TabIndex = 7;
            this.m_CancelButton.Text = "Cancel";
            this.m_CancelButton.UseVisualStyleBackColor = true;
            this.m_CancelButton.Click += new System.EventHandler(this.OnCancelButtonClicked);
            // 
            // m_OKButton
            // 
            this.m_OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OKButton.Location = new System.Drawing.Point(174, 94);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.Size = new System.Drawing.Size(75, 23);
            this.m_OKButton.TabIndex = 6;
            this.m_OKButton.Text = "OK";
            this.m_OKButton.UseVisualStyleBackColor = true;
            this.m_OKButton.Click += new System.EventHandler(this.OnOKButtonClicked);
            // 
            // EditDefaultAttachmentDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(341, 123);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_HidePartsCheckBox);
            this.Controls.Add(this.m_AttachLocationGroupBox);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditDefaultAttachmentDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit Default Attachment";
            this.m_AttachLocationGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
