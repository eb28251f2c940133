/*
 * A Windows Forms wizard page that asks, separately for the first and the last boundary of a
 * constrained path, whether parts cannot move past it or may move freely. Each boundary has its
 * own pair of radio buttons, and each pair sits in its own panel. The two bool properties read and
 * write those pairs. Both "cannot move" buttons start checked, so both properties start true.
 */
using System.Windows.Forms;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards.Pages
{
  /// <summary>
  /// Represents a wizard page the asks whether boundaries can be moved beyond the first/last key
  /// frames of a constrained movement.
  /// </summary>
  internal class KeyFrameBoundaryPage : WizardPageBase
  {
    /// <summary>
    /// Gets or sets the flag that indicates whether the first boundary (of long key frame
    /// sequence) is fixed (that is, cannot be moved).
    /// </summary>
    public bool FirstBoundaryFixed
    {
      get { return m_FBCannotMove.Checked; }
      set 
      { 
        // Setting a radio button to unchecked does not check its sibling, so both buttons are
        // written to keep exactly one checked.
        m_FBCannotMove.Checked = value;
        m_FBMoveFreely.Checked = !value; 
      }
    }

    /// <summary>
    /// Gets or sets the flag that indicates whether the last boundary (of long key frame sequence)
    /// is fixed (that is, cannot be moved).
    /// </summary>
    public bool LastBoundaryFixed
    {
      get { return m_LBCannotMove.Checked; }
      set
      {
        m_LBCannotMove.Checked = value;
        m_LBMoveFreely.Checked = !value;
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="KeyFrameBoundaryPage"/> class.
    /// </summary>
    public KeyFrameBoundaryPage()
    {
      // The properties read the radio buttons, so they can only be used after this call creates
      // them.
      InitializeComponent();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">
    /// <b>true</b> if managed resources should be disposed;
    /// otherwise, <b>false</b>.
    /// </param>
    protected override void Dispose(bool disposing)
    {
      // Nothing assigns components, so it stays null and this branch is skipped.
      if (disposing && components != null)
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
      this.m_GeneralLabel = new System.Windows.Forms.Label();
      this.m_FirstBoundaryLabel = new System.Windows.Forms.Label();
      this.panel1 = new System.Windows.Forms.Panel();
      this.m_FBMoveFreely = new System.Windows.Forms.RadioButton();
      this.m_FBCannotMove = new System.Windows.Forms.RadioButton();
      this.m_LastBoundaryLabel = new System.Windows.Forms.Label();
      this.panel2 = new System.Windows.Forms.Panel();
      this.m_LBMoveFreely = new System.Windows.Forms.RadioButton();
      this.m_LBCannotMove = new System.Windows.Forms.RadioButton();
      this.panel1.SuspendLayout();
      this.panel2.SuspendLayout();
      this.SuspendLayout();
      // 
      // PageTitleLabel
      // 
      this.PageTitleLabel.Text = "Constrained Path Boundaries";
      // 
      // PageDescriptionLabel
      // 
      this.PageDescriptionLabel.Text = "A constrained path has two boundaries.";
      // 
      // m_GeneralLabel
      // 
      this.m_GeneralLabel.Location = new System.Drawing.Point(12, 85);
      this.m_GeneralLabel.Name = "m_GeneralLabel";
      this.m_GeneralLabel.Size = new System.Drawing.Size(364, 37);
      this.m_GeneralLabel.TabIndex = 5;
      this.m_GeneralLabel.Text = "Specify whether the constrained parts can be moved past their animated path boun" +
          "daries:";
      // 
      // m_FirstBoundaryLabel
      // 
      this.m_FirstBoundaryLabel.AutoSize = true;
      this.m_FirstBoundaryLabel.Location = new System.Drawing.Point(12, 122);
      this.m_FirstBoundaryLabel.Name = "m_FirstBoundaryLabel";
      this.m_FirstBoundaryLabel.Size = new System.Drawing.Size(267, 13);
      this.m_FirstBoundaryLabel.TabIndex = 6;
      this.m_FirstBoundaryLabel.Text = "Move parts past their starting position in first key frame:";
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.m_FBMoveFreely);
      this.panel1.Controls.Add(this.m_FBCannotMove);
      this.panel1.Location = new System.Drawing.Point(15, 138);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(200, 52);
      this.panel1.TabIndex = 7;
      // 
      // m_FBMoveFreely
      // 
      this.m_FBMoveFreely.AutoSize = true;
      this.m_FBMoveFreely.Location = new System.Drawing.Point(13, 28);
      this.m_FBMoveFreely.Name = "m_FBMoveFreely";
      this.m_FBMoveFreely.Size = new System.Drawing.Size(80, 17);
      this.m_FBMoveFreely.TabIndex = 1;
      this.m_FBMoveFreely.Text = "Move freely";
      this.m_FBMoveFreely.UseVisualStyleBackColor = true;
      // 
      // m_FBCannotMove
      // 
      this.m_FBCannotMove.AutoSize = true;
      this.m_FBCannotMove.Checked = true;
      this.m_FBCannotMove.Location = new System.Drawing.Point(13, 4);
      this.m_FBCannotMove.Name = "m_FBCannotMove";
      this.m_FBCannotMove.Size = new System.Drawing.Size(88, 17);
      this.m_FBCannotMove.TabIndex = 0;
      this.m_FBCannotMove.TabStop = true;
      this.m_FBCannotMove.Text = "Cannot move";
      this.m_FBCannotMove.UseVisualStyleBackColor = true;
      // 
      // m_LastBoundaryLabel
      // 
      this.m_LastBoundaryLabel.AutoSize = true;
      this.m_LastBoundaryLabel.Location = new System.Drawing.Point(15, 207);
      this.m_LastBoundaryLabel.Name = "m_LastBoundaryLabel";
      this.m_LastBoundaryLabel.Size = new System.Drawing.Size(265, 13);
      this.m_LastBoundaryLabel.TabIndex = 8;
      this.m_LastBoundaryLabel.Text = "Move parts past their ending position in last key frame:";
      // 
      // panel2
      // 
      this.panel2.Controls.Add(this.m_LBMoveFreely);
      this.panel2.Controls.Add(this.m_LBCannotMove);
      this.panel2.Location = new System.Drawing.Point(15, 224);
      this.panel2.Name = "panel2";
      this.panel2.Size = new System.Drawing.Size(200, 55);
      this.panel2.TabIndex = 9;
      // 
      // m_LBMoveFreely
      // 
      this.m_LBMoveFreely.AutoSize = true;
      this.m_LBMoveFreely.Location = new System.Drawing.Point(13, 28);
      this.m_LBMoveFreely.Name = "m_LBMoveFreely";
      this.m_LBMoveFreely.Size = new System.Drawing.Size(80, 17);
      this.m_LBMoveFreely.TabIndex = 1;
      this.m_LBMoveFreely.Text = "Move freely";
      this.m_LBMoveFreely.UseVisualStyleBackColor = true;
      // 
      // m_LBCannotMove
      // 
      this.m_LBCannotMove.AutoSize = true;
      this.m_LBCannotMove.Checked = true;
      this.m_LBCannotMove.Location = new System.Drawing.Point(13, 4);
      this.m_LBCannotMove.Name = "m_LBCannotMove";
      this.m_LBCannotMove.Size = new System.Drawing.Size(88, 17);
      this.m_LBCannotMove.TabIndex = 0;
      this.m_LBCannotMove.TabStop = true;
      this.m_LBCannotMove.Text = "Cannot move";
      this.m_LBCannotMove.UseVisualStyleBackColor = true;
      // 
      // KeyFrameBoundaryPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.panel2);
      this.Controls.Add(this.m_LastBoundaryLabel);
      this.Controls.Add(this.m_GeneralLabel);
      this.Controls.Add(this.m_FirstBoundaryLabel);
      this.Controls.Add(this.panel1);
      this.Name = "KeyFrameBoundaryPage";
      this.Controls.SetChildIndex(this.panel1, 0);
      this.Controls.SetChildIndex(this.m_FirstBoundaryLabel, 0);
      this.Controls.SetChildIndex(this.m_GeneralLabel, 0);
      this.Controls.SetChildIndex(this.m_LastBoundaryLabel, 0);
      this.Controls.SetChildIndex(this.panel2, 0);
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.panel2.ResumeLayout(false);
      this.panel2.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.Label m_GeneralLabel;
    private System.Windows.Forms.Label m_FirstBoundaryLabel;
    /// <summary>
    /// Each panel holds one radio pair, which keeps the first-boundary and last-boundary choices
    /// independent.
    /// </summary>
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.RadioButton m_FBMoveFreely;
    private System.Windows.Forms.RadioButton m_FBCannotMove;
    private System.Windows.Forms.Label m_LastBoundaryLabel;
    private System.Windows.Forms.Panel panel2;
    private System.Windows.Forms.RadioButton m_LBMoveFreely;
    private System.Windows.Forms.RadioButton m_LBCannotMove;
  }
}
