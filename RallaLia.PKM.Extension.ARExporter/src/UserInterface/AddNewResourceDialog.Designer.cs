namespace RallaLia.PKM.Extension.ARExporter.UserInterface
{
  public partial class AddNewResourceDialog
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

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddNewResourceDialog));
      this.panel1 = new System.Windows.Forms.Panel();
      this.m_CancelButton = new System.Windows.Forms.Button();
      this.m_OKButton = new System.Windows.Forms.Button();
      this.m_InstructionText = new System.Windows.Forms.Label();
      this.panel2 = new System.Windows.Forms.Panel();
      this.m_BrowseButton = new System.Windows.Forms.Button();
      this.m_FilePathBox = new System.Windows.Forms.TextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.m_FileChooser = new System.Windows.Forms.OpenFileDialog();
      this.panel1.SuspendLayout();
      this.panel2.SuspendLayout();
      this.SuspendLayout();
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.m_CancelButton);
      this.panel1.Controls.Add(this.m_OKButton);
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Name = "panel1";
      // 
      // m_CancelButton
      // 
      resources.ApplyResources(this.m_CancelButton, "m_CancelButton");
      this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.m_CancelButton.Name = "m_CancelButton";
      this.m_CancelButton.UseVisualStyleBackColor = true;
      this.m_CancelButton.Click += new System.EventHandler(this.CancelButtonClickedHandler);
      // 
      // m_OKButton
      // 
      resources.ApplyResources(this.m_OKButton, "m_OKButton");
      this.m_OKButton.Name = "m_OKButton";
      this.m_OKButton.UseVisualStyleBackColor = true;
      this.m_OKButton.Click += new System.EventHandler(this.OKButtonClickedHandler);
      // 
      // m_InstructionText
      // 
      resources.ApplyResources(this.m_InstructionText, "m_InstructionText");
      this.m_InstructionText.Name = "m_InstructionText";
      // 
      // panel2
      // 
      this.panel2.BackColor = System.Drawing.SystemColors.ControlLight;
      this.panel2.Controls.Add(this.m_BrowseButton);
      this.panel2.Controls.Add(this.m_FilePathBox);
      this.panel2.Controls.Add(this.label2);
      resources.ApplyResources(this.panel2, "panel2");
      this.panel2.Name = "panel2";
      // 
      // m_BrowseButton
      // 
      resources.ApplyResources(this.m_BrowseButton, "m_BrowseButton");
      this.m_BrowseButton.Name = "m_BrowseButton";
      this.m_BrowseButton.UseVisualStyleBackColor = true;
      this.m_BrowseButton.Click += new System.EventHandler(this.BrowseButtonClickedHandler);
      // 
      // m_FilePathBox
      // 
      resources.ApplyResources(this.m_FilePathBox, "m_FilePathBox");
      this.m_FilePathBox.Name = "m_FilePathBox";
      this.m_FilePathBox.TextChanged += new System.EventHandler(this.FileNameTextChangedHandler);
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // m_FileChooser
      // 
      resources.ApplyResources(this.m_FileChooser, "m_FileChooser");
      this.m_FileChooser.Multiselect = true;
      // 
      // AddNewResourceDialog
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.m_CancelButton;
      this.Controls.Add(this.panel2);
      this.Controls.Add(this.m_InstructionText);
      this.Controls.Add(this.panel1);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "AddNewResourceDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.panel1.ResumeLayout(false);
      this.panel2.ResumeLayout(false);
      this.panel2.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Button m_OKButton;
    private System.Windows.Forms.Button m_CancelButton;
    private System.Windows.Forms.Label m_InstructionText;
    private System.Windows.Forms.Panel panel2;
    private System.Windows.Forms.Button m_BrowseButton;
    private System.Windows.Forms.TextBox m_FilePathBox;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.OpenFileDialog m_FileChooser;
  }
}
