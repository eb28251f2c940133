/*
 * Header row of a screen tip: a bold part name followed by a link icon and a callout icon.
 * RefillLabels sets the name and shows each icon only when the node found by the stored ID has
 * links or callouts. RepositionComponents then packs the visible pieces from left to right and
 * makes the control as wide as they are together. RightAlignIcons can instead pin the icons to the
 * right edge of the parent ScreenTipsBox, inside its margin.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Properties;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;


namespace RallaLia.PKM.Framework.ObjectManagement.ScreenTipManagement
{
	public class ScreenTipsBoxTitle : System.Windows.Forms.UserControl
	{		
		private System.Windows.Forms.Label m_PartNameLabel;
		private System.Windows.Forms.PictureBox m_LinkImageBox;
		private System.Windows.Forms.PictureBox m_CalloutsImageBox;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Shown in place of the name when an empty part name is passed.
		/// </summary>
		private const string EMPTY_DESCRIPTION_MESSAGE = "Part information is not given.";
        private const string LOCKED_ASSEMBLY_NAME = "Assembly";

		private object m_EventHubKey;
		private string m_TargetNodeID = string.Empty;

		/// <summary>
		/// The target node ID must be neither null nor empty, because RefillLabels looks the node
		/// up by it.
		/// </summary>
		public ScreenTipsBoxTitle(object eventHubKey, string targetNodeID)
		{
			Precondition.Check(targetNodeID != string.Empty && targetNodeID != null, "ScreenTips cannot have null target ID");

			// This call is required by the Windows.Forms Designer.
			this.InitializeComponent();
			m_EventHubKey = eventHubKey;
			m_TargetNodeID = targetNodeID;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.m_PartNameLabel = new System.Windows.Forms.Label();
			this.m_LinkImageBox = new System.Windows.Forms.PictureBox();
			this.m_CalloutsImageBox = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.m_LinkImageBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_CalloutsImageBox)).BeginInit();
			this.SuspendLayout();

			//
			// m_Part nameLabel
			//
			this.m_PartNameLabel.AutoSize = true;
			this.m_PartNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, 
				System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_PartNameLabel.Location = new System.Drawing.Point(0, 3);
			this.m_PartNameLabel.Name = "m_PartNameLabel";
			this.m_PartNameLabel.Size = new System.Drawing.Size(0, 13);
			this.m_PartNameLabel.TabIndex = 0;
			this.m_PartNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

			// 
			// m_LinkImageBox
			// 
			this.m_LinkImageBox.Dock = System.Windows.Forms.DockStyle.Right;
			this.m_LinkImageBox.Image = global::RallaLia.PKM.Framework.Properties.Resources.Links;
			this.m_LinkImageBox.Location = new System.Drawing.Point(71, 0);
			this.m_LinkImageBox.Name = "m_LinkImageBox";
			this.m_LinkImageBox.Size = new System.Drawing.Size(16, 19);
			this.m_LinkImageBox.TabIndex = 2;
			this.m_LinkImageBox.TabStop = false;

			//
			// m_CalloutsImageBox
			//
			this.m_CalloutsImageBox.Dock = System.Windows.Forms.DockStyle.Right;
			this.m_CalloutsImageBox.Image = global::RallaLia.PKM.Framework.Properties.Resources.callout;
			this.m_CalloutsImageBox.Location = new System.Drawing.Point(55, 0);
			this.m_CalloutsImageBox.Name = "m_CalloutsImageBox";
			this.m_CalloutsImageBox.Size = new System.Drawing.Size(16, 19);
			this.m_CalloutsImageBox.TabIndex = 4;
			this.m_CalloutsImageBox.TabStop = false;

			//
			// ScreenTipsBoxTitle
			//
			this.BackColor = System.Drawing.SystemColors.Info;
			this.Controls.Add(this.m_CalloutsImageBox);
			this.Controls.Add(this.m_LinkImageBox);
			this.Controls.Add(this.m_PartNameLabel);
			
			this.Name = "ScreenTipsBoxTitle";
			this.Size = new System.Drawing.Size(87, 19);
			((System.ComponentModel.ISupportInitialize)(this.m_LinkImageBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_CalloutsImageBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Every control is first reset to the origin, so hidden ones don't keep an old position.
		/// Example: a name 90 wide and two 16-pixel icons put the link at 90 and the callouts at
		/// 106, for a width of 122.
		/// </summary>
		private void RepositionComponents()
		{			
			
			foreach (Control ctl in this.Controls)
			{
				ctl.Location = new System.Drawing.Point(0, 0);
			}

			this.Width = 0;
			if (this.m_PartNameLabel.Visible)
			{
				this.m_PartNameLabel.Location = new Point(0, 0);
				this.Width += this.m_PartNameLabel.Width;
			}
			if (this.m_LinkImageBox.Visible)
			{
				this.m_LinkImageBox.Location = new Point(this.Width, 0);
				this.Width += this.m_LinkImageBox.Width;
			}

			if (this.m_CalloutsImageBox.Visible)
			{
				this.m_CalloutsImageBox.Location = new Point(Width, 0);
				this.Width += this.m_CalloutsImageBox.Width;
			}
		}

		/// <summary>
		/// Needs the parent to be a ScreenTipsBox. The icons are placed from the parent's width
		/// less its border margin. Example: parent width 181, margin 3 and icons 16 wide put the
		/// link at 146 and the callouts at 162.
		/// </summary>
		public void RightAlignIcons()
		{
			Precondition.Check(this.m_LinkImageBox != null && this.m_CalloutsImageBox != null, 
				"ScreenTipsBoxTitle has a null reference");

			ScreenTipsBox parent = null;
			try 
			{
				parent = (ScreenTipsBox)this.Parent; 
			}
			catch
			{
				// A parent of any other type is reported as ArgumentNullException.
				throw new ArgumentNullException();
			}
			this.m_LinkImageBox.Location = new Point(
				((parent.Width - parent.MarginOffset) - this.m_CalloutsImageBox.Width) - this.m_LinkImageBox.Width, 
				this.m_LinkImageBox.Location.Y);
			this.m_CalloutsImageBox.Location = new Point(m_LinkImageBox.Location.X + this.m_LinkImageBox.Width, 
				this.m_CalloutsImageBox.Location.Y);

			// The callout icon is brought to the front so it draws over anything it overlaps.
			this.m_CalloutsImageBox.BringToFront();
		}

		public void RefillLabels(string nameOfPart, IKnowledgeObjectContext currentContext)
		{
			this.m_PartNameLabel.Text = string.Empty;
			this.m_PartNameLabel.Width = 0;
			if (nameOfPart != string.Empty)
			{
				// Three trailing spaces keep the name apart from the icons packed right after it.
				this.m_PartNameLabel.Text = nameOfPart + "   ";
				this.m_CalloutsImageBox.Visible = true;
				IHierarchyNode targetNode = currentContext.ActiveConfiguration.HierarchyDataManager.FindNode(this.m_TargetNodeID);
				// Each icon is shown only when the node has at least one callout or link. The node
				// is looked up in the current configuration by the stored ID.
				this.m_CalloutsImageBox.Visible = targetNode.Details.Callouts.Count > 0;
				this.m_LinkImageBox.Visible =
					currentContext.ActiveConfiguration.HierarchyDataManager.FindNode(m_TargetNodeID
                    ).Details.Links.Count > 0;
			}
			else
			{
				// With no name, the fixed message is shown and both icons are hidden.
				this.m_PartNameLabel.Text = ScreenTipsBoxTitle.EMPTY_DESCRIPTION_MESSAGE;
				this.m_CalloutsImageBox.Visible = this.m_LinkImageBox.Visible = false;
			}
			
			this.RepositionComponents();
		}
	}
}
