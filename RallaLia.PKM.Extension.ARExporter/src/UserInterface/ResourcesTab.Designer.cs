namespace RallaLia.PKM.Extension.ARExporter.UserInterface
{
	partial class ResourcesTab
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResourcesTab));
			this.m_SampleArea = new System.Windows.Forms.Panel();
			this.m_SamplePicture = new System.Windows.Forms.PictureBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.m_ResourceList = new ResourceList();
			this.m_SampleArea.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_SamplePicture)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_SampleArea
			// 
			resources.ApplyResources(this.m_SampleArea, "m_SampleArea");
			this.m_SampleArea.Controls.Add(this.m_SamplePicture);
			this.m_SampleArea.Name = "m_SampleArea";
			// 
			// m_SamplePicture
			// 
			this.m_SamplePicture.Image = global::RallaLia.PKM.Extension.ARExporter.Properties.Resources.Resource_sample;
			resources.ApplyResources(this.m_SamplePicture, "m_SamplePicture");
			this.m_SamplePicture.Name = "m_SamplePicture";
			this.m_SamplePicture.TabStop = false;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.m_ResourceList);
			this.panel1.Controls.Add(this.m_SampleArea);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// m_ResourceList
			// 
			resources.ApplyResources(this.m_ResourceList, "m_ResourceList");
			this.m_ResourceList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_ResourceList.Name = "m_ResourceList";
			// 
			// ResourcesTab
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Name = "ResourcesTab";
			this.m_SampleArea.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_SamplePicture)).EndInit();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Panel m_SampleArea;
		private System.Windows.Forms.Panel panel1;
		private ResourceList m_ResourceList;
		private System.Windows.Forms.PictureBox m_SamplePicture;
	}
}
