namespace RallaLia.PKM.Extension.ARExporter.UserInterface
{
	partial class WorkOrdersTab
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkOrdersTab));
			this.m_InstructionsPanel = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.m_WorkOrderList = new ReorderableControls();
			this.m_InstructionsPanel.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_InstructionsPanel
			// 
			this.m_InstructionsPanel.Controls.Add(this.label1);
			resources.ApplyResources(this.m_InstructionsPanel, "m_InstructionsPanel");
			this.m_InstructionsPanel.Name = "m_InstructionsPanel";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.m_WorkOrderList);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// m_WorkOrderList
			// 
			resources.ApplyResources(this.m_WorkOrderList, "m_WorkOrderList");
			this.m_WorkOrderList.Name = "m_WorkOrderList";
			this.m_WorkOrderList.SelectedIndex = 0;
			this.m_WorkOrderList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			// 
			// WorkOrdersTab
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.m_InstructionsPanel);
			this.Name = "WorkOrdersTab";
			this.m_InstructionsPanel.ResumeLayout(false);
			this.m_InstructionsPanel.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Panel m_InstructionsPanel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panel1;
		private ReorderableControls m_WorkOrderList;
	}
}
