namespace RallaLia.PKM.Extension.ARExporter.UserInterface
{
  partial class ResourceEntry
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResourceEntry));
      this.m_ResourceNameBox = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // m_ResourceNameBox
      // 
      resources.ApplyResources(this.m_ResourceNameBox, "m_ResourceNameBox");
      this.m_ResourceNameBox.MaximumSize = new System.Drawing.Size(275, 20);
      this.m_ResourceNameBox.Name = "m_ResourceNameBox";
      this.m_ResourceNameBox.Click += new System.EventHandler(this.ControlClickHandler);
      this.m_ResourceNameBox.TextChanged += new System.EventHandler(this.ResourceNameChangedHandler);
      // 
      // ResourceEntry
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.m_ResourceNameBox);
      this.Name = "ResourceEntry";
      this.Click += new System.EventHandler(this.ControlClickHandler);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
    private System.Windows.Forms.TextBox m_ResourceNameBox;
  }
}
