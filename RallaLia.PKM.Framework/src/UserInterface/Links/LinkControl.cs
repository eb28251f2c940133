/*
 * Builds a user control for entering a link target as a text box beside a browse button, plus a
 * sorted details combo box holding two resource strings. The constructor selects a details entry,
 * and callers reach the parts through read-only properties, since the control wires no events
 * itself.
 */
#region Using clauses

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
#endregion

namespace RallaLia.PKM.Framework.UserInterface.Links
{
	internal class LinkControl : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox m_DetailsComboBox;
        private System.Windows.Forms.Label m_DetailsLabel;
        private System.Windows.Forms.Label m_LinkTargetLabel;
        private System.Windows.Forms.TextBox m_LinkTarget;
        private System.Windows.Forms.Button m_Browse;

		#region Constructor
		public LinkControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            // This must run after InitializeComponent has added the items, because an empty list
            // makes index 0 throw. Because the list is sorted, index 0 is whichever string sorts
            // first.
            m_DetailsComboBox.SelectedIndex = 0;
		}
		#endregion

		#region Public Methods and Properties

        public System.Windows.Forms.ComboBox DetailsComboBox
        {
            get { return m_DetailsComboBox; }
         
        }

        public TextBox LinkTarget
        {
            get { return m_LinkTarget; }
          
        }

        public System.Windows.Forms.Label DetailsLabel
        {
            get { return m_DetailsLabel; }
           
        }

        /// <summary>
        /// Nothing here handles the button's Click, so the host must attach one.
        /// </summary>
        public System.Windows.Forms.Button Browse
        {
            get { return m_Browse; }
          
        }	
		#endregion

		#region Methods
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LinkControl));
            this.m_DetailsComboBox = new System.Windows.Forms.ComboBox();
            this.m_DetailsLabel = new System.Windows.Forms.Label();
            this.m_LinkTargetLabel = new System.Windows.Forms.Label();
            this.m_LinkTarget = new System.Windows.Forms.TextBox();
            this.m_Browse = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_DetailsComboBox
            // 
            this.m_DetailsComboBox.FormattingEnabled = true;
            this.m_DetailsComboBox.Items.AddRange(new object[] {
            resources.GetString("m_DetailsComboBox.Items"),
            resources.GetString("m_DetailsComboBox.Items1")});
            resources.ApplyResources(this.m_DetailsComboBox, "m_DetailsComboBox");
            this.m_DetailsComboBox.Name = "m_DetailsComboBox";
            this.m_DetailsComboBox.Sorted = true;
            // 
            // m_DetailsLabel
            // 
            resources.ApplyResources(this.m_DetailsLabel, "m_DetailsLabel");
            this.m_DetailsLabel.Name = "m_DetailsLabel";
            // 
            // m_LinkTargetLabel
            // 
            resources.ApplyResources(this.m_LinkTargetLabel, "m_LinkTargetLabel");
            this.m_LinkTargetLabel.Name = "m_LinkTargetLabel";
            // 
            // m_LinkTarget
            // 
            resources.ApplyResources(this.m_LinkTarget, "m_LinkTarget");
            this.m_LinkTarget.Name = "m_LinkTarget";
            // 
            // m_Browse
            // 
            resources.ApplyResources(this.m_Browse, "m_Browse");
            this.m_Browse.Name = "m_Browse";
            this.m_Browse.UseVisualStyleBackColor = true;
            // 
            // LinkControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_DetailsComboBox);
            this.Controls.Add(this.m_DetailsLabel);
            this.Controls.Add(this.m_LinkTargetLabel);
            this.Controls.Add(this.m_LinkTarget);
            this.Controls.Add(this.m_Browse);
            this.Name = "LinkControl";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
		#endregion
	}
}
