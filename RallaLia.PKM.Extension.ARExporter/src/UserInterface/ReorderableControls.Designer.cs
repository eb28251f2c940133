namespace RallaLia.PKM.Extension.ARExporter.UserInterface
{
  partial class ReorderableControls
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
      if( disposing && ( components != null ) )
      {
        components.Dispose();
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReorderableControls));
      this.m_RowArea = new System.Windows.Forms.Panel();
      this.SuspendLayout();
      // 
      // m_RowArea
      // 
      resources.ApplyResources(this.m_RowArea, "m_RowArea");
      this.m_RowArea.Name = "m_RowArea";
      this.m_RowArea.ClientSizeChanged += new System.EventHandler(this.RowAreaClientSizeChangedHandler);
      // 
      // ReorderableControls
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.m_RowArea);
      this.Name = "ReorderableControls";
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.Panel m_RowArea;
  }
}
