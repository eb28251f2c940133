/*
 * A WinForms panel that shows and edits the ResetToStartState flag of one ActionCollection through
 * a single checkbox, and supplies a 16x16 attempt icon. The constructor builds the controls and
 * then loads the attempt image as the only entry in IconImageList, which Icon returns. Assigning
 * Collection copies the flag into the checkbox, and each later CheckedChanged writes the checkbox
 * state back into Collection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.UserInterface.Controls;
using RallaLia.PKM.HierarchyTaskLinking.Properties;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StepProperties
{
    public class AttemptProperties : UserControl
    {
        public AttemptProperties()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates IconImageList.
            PopulateImageLists();
        }

        public ActionCollection Collection
        {
            get
            {
                return m_Collection;
            }
            set
            {
                // Assigned before the checkbox is set, because changing Checked raises
                // CheckedChanged, whose handler writes into Collection and must already see the
                // new collection. A null value throws on the next line.
                m_Collection = value;
                m_ResetCheckbox.Checked = m_Collection.ResetToStartState;
            }
        }

        public Image Icon
        {
            get
            {
                // Checks that the list is not empty before index 0 is read.
                Precondition.Check(IconImageList.Images.Count > 0, "Icon missing");
                return IconImageList.Images[0];
            }
        }

        private void PopulateImageLists()
        {
            // Clearing first keeps the attempt image at index 0, the only index Icon reads.
            IconImageList.Images.Clear();
            IconImageList.Images.Add(Properties.Resources.Attempt);
        }

        private void OnResetCheckboxCheckedChanged(object sender, EventArgs e)
        {
            // If the checkbox changes while Collection is still null, this line throws.
            Collection.ResetToStartState = m_ResetCheckbox.Checked;
        }

        private ActionCollection m_Collection;

        #region Generated
        protected override void Dispose( bool disposing )
        {
            // IconImageList was created with this container, so disposing components disposes the
            // image list too.
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AttemptProperties));
            this.m_Label = new System.Windows.Forms.Label();
            this.IconImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_ResetLabel = new System.Windows.Forms.Label();
            this.m_ResetCheckbox = new System.Windows.Forms.CheckBox();
            this.m_PartPositionLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_Label
            // 
            this.m_Label.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.m_Label.Location = new System.Drawing.Point(3, 40);
            this.m_Label.Name = "m_Label";
            this.m_Label.Size = new System.Drawing.Size(219, 199);
            this.m_Label.TabIndex = 2;
            this.m_Label.Text = resources.GetString("m_Label.Text");
            this.m_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // IconImageList
            // 
            this.IconImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.IconImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.IconImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // m_ResetLabel
            // 
            this.m_ResetLabel.AutoSize = true;
            this.m_ResetLabel.Location = new System.Drawing.Point(3, 4);
            this.m_ResetLabel.Name = "m_ResetLabel";
            this.m_ResetLabel.Size = new System.Drawing.Size(120, 13);
            this.m_ResetLabel.TabIndex = 3;
            this.m_ResetLabel.Text = "After this failure attempt:";
            // 
            // m_ResetCheckbox
            // 
            this.m_ResetCheckbox.AutoSize = true;
            this.m_ResetCheckbox.Location = new System.Drawing.Point(6, 20);
            this.m_ResetCheckbox.Name = "m_ResetCheckbox";
            this.m_ResetCheckbox.Size = new System.Drawing.Size(163, 17);
            this.m_ResetCheckbox.TabIndex = 4;
            this.m_ResetCheckbox.Text = "Reset view to step start state";
            this.m_ResetCheckbox.UseVisualStyleBackColor = true;
            this.m_ResetCheckbox.CheckedChanged += new System.EventHandler(this.OnResetCheckboxCheckedChanged);
            // 
            // m_PartPositionLabel
            // 
            this.m_PartPositionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_PartPositionLabel.Location = new System.Drawing.Point(3, 40);
            this.m_PartPositionLabel.Name = "m_PartPositionLabel";
            this.m_PartPositionLabel.Size = new System.Drawing.Size(219, 26);
            this.m_PartPositionLabel.TabIndex = 5;
            this.m_PartPositionLabel.Text = "Part position is always reset to step start state.";
            // 
            // AttemptProperties
            // 
            this.Controls.Add(this.m_PartPositionLabel);
            this.Controls.Add(this.m_ResetCheckbox);
            this.Controls.Add(this.m_ResetLabel);
            this.Controls.Add(this.m_Label);
            this.Name = "AttemptProperties";
            this.Size = new System.Drawing.Size(225, 250);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private IContainer components;
        private Label m_Label;
        private ImageList IconImageList;
        private Label m_ResetLabel;
        private CheckBox m_ResetCheckbox;
        /// <summary>
        /// Shares location (3, 40) with m_Label but is added to Controls first, so it is drawn in
        /// front of it.
        /// </summary>
        private System.Windows.Forms.Label m_PartPositionLabel;
        #endregion
    }
}
