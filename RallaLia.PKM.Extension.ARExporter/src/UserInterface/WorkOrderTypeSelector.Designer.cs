namespace RallaLia.PKM.Extension.ARExporter.UserInterface
{
	partial class WorkOrderTypeSelector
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkOrderTypeSelector));
			this.panel1 = new System.Windows.Forms.Panel();
			this.m_WorkOrderName = new System.Windows.Forms.Label();
			this.m_WorkOrderTypeSelector = new System.Windows.Forms.ComboBox();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.m_WorkOrderName);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			this.panel1.Click += new System.EventHandler(this.ControlClickedHandler);
			// 
			// m_WorkOrderName
			// 
			resources.ApplyResources(this.m_WorkOrderName, "m_WorkOrderName");
			this.m_WorkOrderName.Name = "m_WorkOrderName";
			this.m_WorkOrderName.Click += new System.EventHandler(this.ControlClickedHandler);
			// 
			// m_WorkOrderTypeSelector
			// 
			resources.ApplyResources(this.m_WorkOrderTypeSelector, "m_WorkOrderTypeSelector");
			this.m_WorkOrderTypeSelector.FormattingEnabled = true;
			this.m_WorkOrderTypeSelector.Items.AddRange(new object[] {
			resources.GetString("m_WorkOrderTypeSelector.Items"),
			resources.GetString("m_WorkOrderTypeSelector.Items1"),
			resources.GetString("m_WorkOrderTypeSelector.Items2")});
			this.m_WorkOrderTypeSelector.Name = "m_WorkOrderTypeSelector";
			this.m_WorkOrderTypeSelector.SelectedIndexChanged += new System.EventHandler(this.WorkOrderTypeChangedHandler);
			this.m_WorkOrderTypeSelector.Click += new System.EventHandler(this.ControlClickedHandler);
			// 
			// WorkOrderTypeSelector
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_WorkOrderTypeSelector);
			this.Controls.Add(this.panel1);
			this.Name = "WorkOrderTypeSelector";
			this.Click += new System.EventHandler(this.ControlClickedHandler);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label m_WorkOrderName;
		private System.Windows.Forms.ComboBox m_WorkOrderTypeSelector;
	}
}
