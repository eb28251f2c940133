using Microsoft.VisualBasic.CompilerServices;
namespace WebFile;
[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
public partial class frmPassword : global::System.Windows.Forms.Form
{
	//Form overrides dispose to clean up the component list.
	[global::System.Diagnostics.DebuggerNonUserCode()]
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (components is not null)
			{
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	private global::System.ComponentModel.IContainer components;

	//NOTE: The following procedure is required by the Windows Form Designer
	//It can be modified using the Windows Form Designer.  
	//Do not modify it using the code editor.
	[global::System.Diagnostics.DebuggerStepThrough()]
	private void InitializeComponent()
	{
		var resources = new global::System.Resources.ResourceManager(typeof(frmPassword));
		_lblRealm = new global::System.Windows.Forms.Label();
		_txtUserName = new global::System.Windows.Forms.TextBox();
		_txtPassword = new global::System.Windows.Forms.TextBox();
		_btnOK = new global::System.Windows.Forms.Button();
		_btnCancel = new global::System.Windows.Forms.Button();
		_Label1 = new global::System.Windows.Forms.Label();
		_Label2 = new global::System.Windows.Forms.Label();
		_pnlDomain = new global::System.Windows.Forms.Panel();
		_txtDomain = new global::System.Windows.Forms.TextBox();
		_Label3 = new global::System.Windows.Forms.Label();
		_pnlDomain.SuspendLayout();
		SuspendLayout();
		_lblRealm.AccessibleDescription = Conversions.ToString(resources.GetObject("lblRealm.AccessibleDescription"));
		_lblRealm.AccessibleName = Conversions.ToString(resources.GetObject("lblRealm.AccessibleName"));
		_lblRealm.Anchor = (global::System.Windows.Forms.AnchorStyles)Conversions.ToInteger(resources.GetObject("lblRealm.Anchor"));
		_lblRealm.AutoSize = Conversions.ToBoolean(resources.GetObject("lblRealm.AutoSize"));
		_lblRealm.Dock = (global::System.Windows.Forms.DockStyle)Conversions.ToInteger(resources.GetObject("lblRealm.Dock"));
		_lblRealm.Enabled = Conversions.ToBoolean(resources.GetObject("lblRealm.Enabled"));
		_lblRealm.Font = (global::System.Drawing.Font)resources.GetObject("lblRealm.Font");
		_lblRealm.Image = (global::System.Drawing.Image)resources.GetObject("lblRealm.Image");
		_lblRealm.ImageAlign = (global::System.Drawing.ContentAlignment)Conversions.ToInteger(resources.GetObject("lblRealm.ImageAlign"));
		_lblRealm.ImageIndex = Conversions.ToInteger(resources.GetObject("lblRealm.ImageIndex"));
		_lblRealm.ImeMode = (global::System.Windows.Forms.ImeMode)Conversions.ToInteger(resources.GetObject("lblRealm.ImeMode"));
		_lblRealm.Location = (global::System.Drawing.Point)(resources.GetObject("lblRealm.Location") ?? new global::System.Drawing.Point(0, 0));
		_lblRealm.Name = "lblRealm";
		_lblRealm.RightToLeft = (global::System.Windows.Forms.RightToLeft)Conversions.ToInteger(resources.GetObject("lblRealm.RightToLeft"));
		_lblRealm.Size = (global::System.Drawing.Size)(resources.GetObject("lblRealm.Size") ?? new global::System.Drawing.Size(0, 0));
		_lblRealm.TabIndex = Conversions.ToInteger(resources.GetObject("lblRealm.TabIndex"));
		_lblRealm.Text = resources.GetString("lblRealm.Text");
		_lblRealm.TextAlign = (global::System.Drawing.ContentAlignment)Conversions.ToInteger(resources.GetObject("lblRealm.TextAlign"));
		_lblRealm.Visible = Conversions.ToBoolean(resources.GetObject("lblRealm.Visible"));
		_txtUserName.AccessibleDescription = Conversions.ToString(resources.GetObject("txtUserName.AccessibleDescription"));
		_txtUserName.AccessibleName = Conversions.ToString(resources.GetObject("txtUserName.AccessibleName"));
		_txtUserName.Anchor = (global::System.Windows.Forms.AnchorStyles)Conversions.ToInteger(resources.GetObject("txtUserName.Anchor"));
		_txtUserName.AutoSize = Conversions.ToBoolean(resources.GetObject("txtUserName.AutoSize"));
		_txtUserName.BackgroundImage = (global::System.Drawing.Image)resources.GetObject("txtUserName.BackgroundImage");
		_txtUserName.Dock = (global::System.Windows.Forms.DockStyle)Conversions.ToInteger(resources.GetObject("txtUserName.Dock"));
		_txtUserName.Enabled = Conversions.ToBoolean(resources.GetObject("txtUserName.Enabled"));
		_txtUserName.Font = (global::System.Drawing.Font)resources.GetObject("txtUserName.Font");
		_txtUserName.ImeMode = (global::System.Windows.Forms.ImeMode)Conversions.ToInteger(resources.GetObject("txtUserName.ImeMode"));
		_txtUserName.Location = (global::System.Drawing.Point)(resources.GetObject("txtUserName.Location") ?? new global::System.Drawing.Point(0, 0));
		_txtUserName.MaxLength = Conversions.ToInteger(resources.GetObject("txtUserName.MaxLength"));
		_txtUserName.Multiline = Conversions.ToBoolean(resources.GetObject("txtUserName.Multiline"));
		_txtUserName.Name = "txtUserName";
		_txtUserName.PasswordChar = Conversions.ToChar(resources.GetObject("txtUserName.PasswordChar"));
		_txtUserName.RightToLeft = (global::System.Windows.Forms.RightToLeft)Conversions.ToInteger(resources.GetObject("txtUserName.RightToLeft"));
		_txtUserName.ScrollBars = (global::System.Windows.Forms.ScrollBars)Conversions.ToInteger(resources.GetObject("txtUserName.ScrollBars"));
		_txtUserName.Size = (global::System.Drawing.Size)(resources.GetObject("txtUserName.Size") ?? new global::System.Drawing.Size(0, 0));
		_txtUserName.TabIndex = Conversions.ToInteger(resources.GetObject("txtUserName.TabIndex"));
		_txtUserName.Text = resources.GetString("txtUserName.Text");
		_txtUserName.TextAlign = (global::System.Windows.Forms.HorizontalAlignment)Conversions.ToInteger(resources.GetObject("txtUserName.TextAlign"));
		_txtUserName.Visible = Conversions.ToBoolean(resources.GetObject("txtUserName.Visible"));
		_txtUserName.WordWrap = Conversions.ToBoolean(resources.GetObject("txtUserName.WordWrap"));
		_txtPassword.AccessibleDescription = Conversions.ToString(resources.GetObject("txtPassword.AccessibleDescription"));
		_txtPassword.AccessibleName = Conversions.ToString(resources.GetObject("txtPassword.AccessibleName"));
		_txtPassword.Anchor = (global::System.Windows.Forms.AnchorStyles)Conversions.ToInteger(resources.GetObject("txtPassword.Anchor"));
		_txtPassword.AutoSize = Conversions.ToBoolean(resources.GetObject("txtPassword.AutoSize"));
		_txtPassword.BackgroundImage = (global::System.Drawing.Image)resources.GetObject("txtPassword.BackgroundImage");
		_txtPassword.Dock = (global::System.Windows.Forms.DockStyle)Conversions.ToInteger(resources.GetObject("txtPassword.Dock"));
		_txtPassword.Enabled = Conversions.ToBoolean(resources.GetObject("txtPassword.Enabled"));
		_txtPassword.Font = (global::System.Drawing.Font)resources.GetObject("txtPassword.Font");
		_txtPassword.ImeMode = (global::System.Windows.Forms.ImeMode)Conversions.ToInteger(resources.GetObject("txtPassword.ImeMode"));
		_txtPassword.Location = (global::System.Drawing.Point)(resources.GetObject("txtPassword.Location") ?? new global::System.Drawing.Point(0, 0));
		_txtPassword.MaxLength = Conversions.ToInteger(resources.GetObject("txtPassword.MaxLength"));
		_txtPassword.Multiline = Conversions.ToBoolean(resources.GetObject("txtPassword.Multiline"));
		_txtPassword.Name = "txtPassword";
		_txtPassword.PasswordChar = Conversions.ToChar(resources.GetObject("txtPassword.PasswordChar"));
		_txtPassword.RightToLeft = (global::System.Windows.Forms.RightToLeft)Conversions.ToInteger(resources.GetObject("txtPassword.RightToLeft"));
		_txtPassword.ScrollBars = (global::System.Windows.Forms.ScrollBars)Conversions.ToInteger(resources.GetObject("txtPassword.ScrollBars"));
		_txtPassword.Size = (global::System.Drawing.Size)(resources.GetObject("txtPassword.Size") ?? new global::System.Drawing.Size(0, 0));
		_txtPassword.TabIndex = Conversions.ToInteger(resources.GetObject("txtPassword.TabIndex"));
		_txtPassword.Text = resources.GetString("txtPassword.Text");
		_txtPassword.TextAlign = (global::System.Windows.Forms.HorizontalAlignment)Conversions.ToInteger(resources.GetObject("txtPassword.TextAlign"));
		_txtPassword.Visible = Conversions.ToBoolean(resources.GetObject("txtPassword.Visible"));
		_txtPassword.WordWrap = Conversions.ToBoolean(resources.GetObject("txtPassword.WordWrap"));
		_btnOK.AccessibleDescription = Conversions.ToString(resources.GetObject("btnOK.AccessibleDescription"));
		_btnOK.AccessibleName = Conversions.ToString(resources.GetObject("btnOK.AccessibleName"));
		_btnOK.Anchor = (global::System.Windows.Forms.AnchorStyles)Conversions.ToInteger(resources.GetObject("btnOK.Anchor"));
		_btnOK.BackgroundImage = (global::System.Drawing.Image)resources.GetObject("btnOK.BackgroundImage");
		_btnOK.DialogResult = global::System.Windows.Forms.DialogResult.OK;
		_btnOK.Dock = (global::System.Windows.Forms.DockStyle)Conversions.ToInteger(resources.GetObject("btnOK.Dock"));
		_btnOK.Enabled = Conversions.ToBoolean(resources.GetObject("btnOK.Enabled"));
		_btnOK.FlatStyle = (global::System.Windows.Forms.FlatStyle)Conversions.ToInteger(resources.GetObject("btnOK.FlatStyle"));
		_btnOK.Font = (global::System.Drawing.Font)resources.GetObject("btnOK.Font");
		_btnOK.Image = (global::System.Drawing.Image)resources.GetObject("btnOK.Image");
		_btnOK.ImageAlign = (global::System.Drawing.ContentAlignment)Conversions.ToInteger(resources.GetObject("btnOK.ImageAlign"));
		_btnOK.ImageIndex = Conversions.ToInteger(resources.GetObject("btnOK.ImageIndex"));
		_btnOK.ImeMode = (global::System.Windows.Forms.ImeMode)Conversions.ToInteger(resources.GetObject("btnOK.ImeMode"));
		_btnOK.Location = (global::System.Drawing.Point)(resources.GetObject("btnOK.Location") ?? new global::System.Drawing.Point(0, 0));
		_btnOK.Name = "btnOK";
		_btnOK.RightToLeft = (global::System.Windows.Forms.RightToLeft)Conversions.ToInteger(resources.GetObject("btnOK.RightToLeft"));
		_btnOK.Size = (global::System.Drawing.Size)(resources.GetObject("btnOK.Size") ?? new global::System.Drawing.Size(0, 0));
		_btnOK.TabIndex = Conversions.ToInteger(resources.GetObject("btnOK.TabIndex"));
		_btnOK.Text = resources.GetString("btnOK.Text");
		_btnOK.TextAlign = (global::System.Drawing.ContentAlignment)Conversions.ToInteger(resources.GetObject("btnOK.TextAlign"));
		_btnOK.Visible = Conversions.ToBoolean(resources.GetObject("btnOK.Visible"));
		_btnCancel.AccessibleDescription = Conversions.ToString(resources.GetObject("btnCancel.AccessibleDescription"));
		_btnCancel.AccessibleName = Conversions.ToString(resources.GetObject("btnCancel.AccessibleName"));
		_btnCancel.Anchor = (global::System.Windows.Forms.AnchorStyles)Conversions.ToInteger(resources.GetObject("btnCancel.Anchor"));
		_btnCancel.BackgroundImage = (global::System.Drawing.Image)resources.GetObject("btnCancel.BackgroundImage");
		_btnCancel.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
		_btnCancel.Dock = (global::System.Windows.Forms.DockStyle)Conversions.ToInteger(resources.GetObject("btnCancel.Dock"));
		_btnCancel.Enabled = Conversions.ToBoolean(resources.GetObject("btnCancel.Enabled"));
		_btnCancel.FlatStyle = (global::System.Windows.Forms.FlatStyle)Conversions.ToInteger(resources.GetObject("btnCancel.FlatStyle"));
		_btnCancel.Font = (global::System.Drawing.Font)resources.GetObject("btnCancel.Font");
		_btnCancel.Image = (global::System.Drawing.Image)resources.GetObject("btnCancel.Image");
		_btnCancel.ImageAlign = (global::System.Drawing.ContentAlignment)Conversions.ToInteger(resources.GetObject("btnCancel.ImageAlign"));
		_btnCancel.ImageIndex = Conversions.ToInteger(resources.GetObject("btnCancel.ImageIndex"));
		_btnCancel.ImeMode = (global::System.Windows.Forms.ImeMode)Conversions.ToInteger(resources.GetObject("btnCancel.ImeMode"));
		_btnCancel.Location = (global::System.Drawing.Point)(resources.GetObject("btnCancel.Location") ?? new global::System.Drawing.Point(0, 0));
		_btnCancel.Name = "btnCancel";
		_btnCancel.RightToLeft = (global::System.Windows.Forms.RightToLeft)Conversions.ToInteger(resources.GetObject("btnCancel.RightToLeft"));
		_btnCancel.Size = (global::System.Drawing.Size)(resources.GetObject("btnCancel.Size") ?? new global::System.Drawing.Size(0, 0));
		_btnCancel.TabIndex = Conversions.ToInteger(resources.GetObject("btnCancel.TabIndex"));
		_btnCancel.Text = resources.GetString("btnCancel.Text");
		_btnCancel.TextAlign = (global::System.Drawing.ContentAlignment)Conversions.ToInteger(resources.GetObject("btnCancel.TextAlign"));
		_btnCancel.Visible = Conversions.ToBoolean(resources.GetObject("btnCancel.Visible"));
		_Label1.AccessibleDescription = Conversions.ToString(resources.GetObject("Label1.AccessibleDescription"));
		_Label1.AccessibleName = Conversions.ToString(resources.GetObject("Label1.AccessibleName"));
		_Label1.Anchor = (global::System.Windows.Forms.AnchorStyles)Conversions.ToInteger(resources.GetObject("Label1.Anchor"));
		_Label1.AutoSize = Conversions.ToBoolean(resources.GetObject("Label1.AutoSize"));
		_Label1.Dock = (global::System.Windows.Forms.DockStyle)Conversions.ToInteger(resources.GetObject("Label1.Dock"));
		_Label1.Enabled = Conversions.ToBoolean(resources.GetObject("Label1.Enabled"));
		_Label1.Font = (global::System.Drawing.Font)resources.GetObject("Label1.Font");
		_Label1.Image = (global::System.Drawing.Image)resources.GetObject("Label1.Image");
		_Label1.ImageAlign = (global::System.Drawing.ContentAlignment)Conversions.ToInteger(resources.GetObject("Label1.ImageAlign"));
		_Label1.ImageIndex = Conversions.ToInteger(resources.GetObject("Label1.ImageIndex"));
		_Label1.ImeMode = (global::System.Windows.Forms.ImeMode)Conversions.ToInteger(resources.GetObject("Label1.ImeMode"));
		_Label1.Location = (global::System.Drawing.Point)(resources.GetObject("Label1.Location") ?? new global::System.Drawing.Point(0, 0));
		_Label1.Name = "Label1";
		_Label1.RightToLeft = (global::System.Windows.Forms.RightToLeft)Conversions.ToInteger(resources.GetObject("Label1.RightToLeft"));
		_Label1.Size = (global::System.Drawing.Size)(resources.GetObject("Label1.Size") ?? new global::System.Drawing.Size(0, 0));
		_Label1.TabIndex = Conversions.ToInteger(resources.GetObject("Label1.TabIndex"));
		_Label1.Text = resources.GetString("Label1.Text");
		_Label1.TextAlign = (global::System.Drawing.ContentAlignment)Conversions.ToInteger(resources.GetObject("Label1.TextAlign"));
		_Label1.Visible = Conversions.ToBoolean(resources.GetObject("Label1.Visible"));
		_Label2.AccessibleDescription = Conversions.ToString(resources.GetObject("Label2.AccessibleDescription"));
		_Label2.AccessibleName = Conversions.ToString(resources.GetObject("Label2.AccessibleName"));
		_Label2.Anchor = (global::System.Windows.Forms.AnchorStyles)Conversions.ToInteger(resources.GetObject("Label2.Anchor"));
		_Label2.AutoSize = Conversions.ToBoolean(resources.GetObject("Label2.AutoSize"));
		_Label2.Dock = (global::System.Windows.Forms.DockStyle)Conversions.ToInteger(resources.GetObject("Label2.Dock"));
		_Label2.Enabled = Conversions.ToBoolean(resources.GetObject("Label2.Enabled"));
		_Label2.Font = (global::System.Drawing.Font)resources.GetObject("Label2.Font");
		_Label2.Image = (global::System.Drawing.Image)resources.GetObject("Label2.Image");
		_Label2.ImageAlign = (global::System.Drawing.ContentAlignment)Conversions.ToInteger(resources.GetObject("Label2.ImageAlign"));
		_Label2.ImageIndex = Conversions.ToInteger(resources.GetObject("Label2.ImageIndex"));
		_Label2.ImeMode = (global::System.Windows.Forms.ImeMode)Conversions.ToInteger(resources.GetObject("Label2.ImeMode"));
		_Label2.Location = (global::System.Drawing.Point)(resources.GetObject("Label2.Location") ?? new global::System.Drawing.Point(0, 0));
		_Label2.Name = "Label2";
		_Label2.RightToLeft = (global::System.Windows.Forms.RightToLeft)Conversions.ToInteger(resources.GetObject("Label2.RightToLeft"));
		_Label2.Size = (global::System.Drawing.Size)(resources.GetObject("Label2.Size") ?? new global::System.Drawing.Size(0, 0));
		_Label2.TabIndex = Conversions.ToInteger(resources.GetObject("Label2.TabIndex"));
		_Label2.Text = resources.GetString("Label2.Text");
		_Label2.TextAlign = (global::System.Drawing.ContentAlignment)Conversions.ToInteger(resources.GetObject("Label2.TextAlign"));
		_Label2.Visible = Conversions.ToBoolean(resources.GetObject("Label2.Visible"));
		_pnlDomain.AccessibleDescription = Conversions.ToString(resources.GetObject("pnlDomain.AccessibleDescription"));
		_pnlDomain.AccessibleName = Conversions.ToString(resources.GetObject("pnlDomain.AccessibleName"));
		_pnlDomain.Anchor = (global::System.Windows.Forms.AnchorStyles)Conversions.ToInteger(resources.GetObject("pnlDomain.Anchor"));
		_pnlDomain.AutoScroll = Conversions.ToBoolean(resources.GetObject("pnlDomain.AutoScroll"));
		_pnlDomain.AutoScrollMargin = (global::System.Drawing.Size)(resources.GetObject("pnlDomain.AutoScrollMargin") ?? new global::System.Drawing.Size(0, 0));
		_pnlDomain.AutoScrollMinSize = (global::System.Drawing.Size)(resources.GetObject("pnlDomain.AutoScrollMinSize") ?? new global::System.Drawing.Size(0, 0));
		_pnlDomain.BackgroundImage = (global::System.Drawing.Image)resources.GetObject("pnlDomain.BackgroundImage");
		_pnlDomain.Controls.AddRange(new global::System.Windows.Forms.Control[] { _txtDomain, _Label3 });
		_pnlDomain.Dock = (global::System.Windows.Forms.DockStyle)Conversions.ToInteger(resources.GetObject("pnlDomain.Dock"));
		_pnlDomain.Enabled = Conversions.ToBoolean(resources.GetObject("pnlDomain.Enabled"));
		_pnlDomain.Font = (global::System.Drawing.Font)resources.GetObject("pnlDomain.Font");
		_pnlDomain.ImeMode = (global::System.Windows.Forms.ImeMode)Conversions.ToInteger(resources.GetObject("pnlDomain.ImeMode"));
		_pnlDomain.Location = (global::System.Drawing.Point)(resources.GetObject("pnlDomain.Location") ?? new global::System.Drawing.Point(0, 0));
		_pnlDomain.Name = "pnlDomain";
		_pnlDomain.RightToLeft = (global::System.Windows.Forms.RightToLeft)Conversions.ToInteger(resources.GetObject("pnlDomain.RightToLeft"));
		_pnlDomain.Size = (global::System.Drawing.Size)(resources.GetObject("pnlDomain.Size") ?? new global::System.Drawing.Size(0, 0));
		_pnlDomain.TabIndex = Conversions.ToInteger(resources.GetObject("pnlDomain.TabIndex"));
		_pnlDomain.Text = resources.GetString("pnlDomain.Text");
		_pnlDomain.Visible = Conversions.ToBoolean(resources.GetObject("pnlDomain.Visible"));
		_txtDomain.AccessibleDescription = Conversions.ToString(resources.GetObject("txtDomain.AccessibleDescription"));
		_txtDomain.AccessibleName = Conversions.ToString(resources.GetObject("txtDomain.AccessibleName"));
		_txtDomain.Anchor = (global::System.Windows.Forms.AnchorStyles)Conversions.ToInteger(resources.GetObject("txtDomain.Anchor"));
		_txtDomain.AutoSize = Conversions.ToBoolean(resources.GetObject("txtDomain.AutoSize"));
		_txtDomain.BackgroundImage = (global::System.Drawing.Image)resources.GetObject("txtDomain.BackgroundImage");
		_txtDomain.Dock = (global::System.Windows.Forms.DockStyle)Conversions.ToInteger(resources.GetObject("txtDomain.Dock"));
		_txtDomain.Enabled = Conversions.ToBoolean(resources.GetObject("txtDomain.Enabled"));
		_txtDomain.Font = (global::System.Drawing.Font)resources.GetObject("txtDomain.Font");
		_txtDomain.ImeMode = (global::System.Windows.Forms.ImeMode)Conversions.ToInteger(resources.GetObject("txtDomain.ImeMode"));
		_txtDomain.Location = (global::System.Drawing.Point)(resources.GetObject("txtDomain.Location") ?? new global::System.Drawing.Point(0, 0));
		_txtDomain.MaxLength = Conversions.ToInteger(resources.GetObject("txtDomain.MaxLength"));
		_txtDomain.Multiline = Conversions.ToBoolean(resources.GetObject("txtDomain.Multiline"));
		_txtDomain.Name = "txtDomain";
		_txtDomain.PasswordChar = Conversions.ToChar(resources.GetObject("txtDomain.PasswordChar"));
		_txtDomain.RightToLeft = (global::System.Windows.Forms.RightToLeft)Conversions.ToInteger(resources.GetObject("txtDomain.RightToLeft"));
		_txtDomain.ScrollBars = (global::System.Windows.Forms.ScrollBars)Conversions.ToInteger(resources.GetObject("txtDomain.ScrollBars"));
		_txtDomain.Size = (global::System.Drawing.Size)(resources.GetObject("txtDomain.Size") ?? new global::System.Drawing.Size(0, 0));
		_txtDomain.TabIndex = Conversions.ToInteger(resources.GetObject("txtDomain.TabIndex"));
		_txtDomain.Text = resources.GetString("txtDomain.Text");
		_txtDomain.TextAlign = (global::System.Windows.Forms.HorizontalAlignment)Conversions.ToInteger(resources.GetObject("txtDomain.TextAlign"));
		_txtDomain.Visible = Conversions.ToBoolean(resources.GetObject("txtDomain.Visible"));
		_txtDomain.WordWrap = Conversions.ToBoolean(resources.GetObject("txtDomain.WordWrap"));
		_Label3.AccessibleDescription = Conversions.ToString(resources.GetObject("Label3.AccessibleDescription"));
		_Label3.AccessibleName = Conversions.ToString(resources.GetObject("Label3.AccessibleName"));
		_Label3.Anchor = (global::System.Windows.Forms.AnchorStyles)Conversions.ToInteger(resources.GetObject("Label3.Anchor"));
		_Label3.AutoSize = Conversions.ToBoolean(resources.GetObject("Label3.AutoSize"));
		_Label3.Dock = (global::System.Windows.Forms.DockStyle)Conversions.ToInteger(resources.GetObject("Label3.Dock"));
		_Label3.Enabled = Conversions.ToBoolean(resources.GetObject("Label3.Enabled"));
		_Label3.Font = (global::System.Drawing.Font)resources.GetObject("Label3.Font");
		_Label3.Image = (global::System.Drawing.Image)resources.GetObject("Label3.Image");
		_Label3.ImageAlign = (global::System.Drawing.ContentAlignment)Conversions.ToInteger(resources.GetObject("Label3.ImageAlign"));
		_Label3.ImageIndex = Conversions.ToInteger(resources.GetObject("Label3.ImageIndex"));
		_Label3.ImeMode = (global::System.Windows.Forms.ImeMode)Conversions.ToInteger(resources.GetObject("Label3.ImeMode"));
		_Label3.Location = (global::System.Drawing.Point)(resources.GetObject("Label3.Location") ?? new global::System.Drawing.Point(0, 0));
		_Label3.Name = "Label3";
		_Label3.RightToLeft = (global::System.Windows.Forms.RightToLeft)Conversions.ToInteger(resources.GetObject("Label3.RightToLeft"));
		_Label3.Size = (global::System.Drawing.Size)(resources.GetObject("Label3.Size") ?? new global::System.Drawing.Size(0, 0));
		_Label3.TabIndex = Conversions.ToInteger(resources.GetObject("Label3.TabIndex"));
		_Label3.Text = resources.GetString("Label3.Text");
		_Label3.TextAlign = (global::System.Drawing.ContentAlignment)Conversions.ToInteger(resources.GetObject("Label3.TextAlign"));
		_Label3.Visible = Conversions.ToBoolean(resources.GetObject("Label3.Visible"));
		AccessibleDescription = Conversions.ToString(resources.GetObject("$this.AccessibleDescription"));
		AccessibleName = Conversions.ToString(resources.GetObject("$this.AccessibleName"));
		Anchor = (global::System.Windows.Forms.AnchorStyles)Conversions.ToInteger(resources.GetObject("$this.Anchor"));
		AutoScaleBaseSize = (global::System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize") ?? new global::System.Drawing.Size(0, 0));
		AutoScroll = Conversions.ToBoolean(resources.GetObject("$this.AutoScroll"));
		AutoScrollMargin = (global::System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin") ?? new global::System.Drawing.Size(0, 0));
		AutoScrollMinSize = (global::System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize") ?? new global::System.Drawing.Size(0, 0));
		BackgroundImage = (global::System.Drawing.Image)resources.GetObject("$this.BackgroundImage");
		ClientSize = (global::System.Drawing.Size)(resources.GetObject("$this.ClientSize") ?? new global::System.Drawing.Size(0, 0));
		Controls.AddRange(new global::System.Windows.Forms.Control[] { _pnlDomain, _Label2, _Label1, _btnCancel, _btnOK, _txtPassword, _txtUserName, _lblRealm });
		Dock = (global::System.Windows.Forms.DockStyle)Conversions.ToInteger(resources.GetObject("$this.Dock"));
		Enabled = Conversions.ToBoolean(resources.GetObject("$this.Enabled"));
		Font = (global::System.Drawing.Font)resources.GetObject("$this.Font");
		FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedDialog;
		Icon = (global::System.Drawing.Icon)resources.GetObject("$this.Icon");
		ImeMode = (global::System.Windows.Forms.ImeMode)Conversions.ToInteger(resources.GetObject("$this.ImeMode"));
		Location = (global::System.Drawing.Point)(resources.GetObject("$this.Location") ?? new global::System.Drawing.Point(0, 0));
		MaximizeBox = false;
		MaximumSize = (global::System.Drawing.Size)(resources.GetObject("$this.MaximumSize") ?? new global::System.Drawing.Size(0, 0));
		MinimizeBox = false;
		MinimumSize = (global::System.Drawing.Size)(resources.GetObject("$this.MinimumSize") ?? new global::System.Drawing.Size(0, 0));
		Name = "frmPassword";
		RightToLeft = (global::System.Windows.Forms.RightToLeft)Conversions.ToInteger(resources.GetObject("$this.RightToLeft"));
		StartPosition = (global::System.Windows.Forms.FormStartPosition)Conversions.ToInteger(resources.GetObject("$this.StartPosition"));
		Text = resources.GetString("$this.Text");
		Visible = Conversions.ToBoolean(resources.GetObject("$this.Visible"));
		_pnlDomain.ResumeLayout(false);
		ResumeLayout(false);
	}

	private global::System.Windows.Forms.Label _lblRealm;

	internal virtual global::System.Windows.Forms.Label lblRealm
	{
		get { return _lblRealm; }

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		set { _lblRealm = value; }
	}

	private global::System.Windows.Forms.TextBox _txtUserName;

	internal virtual global::System.Windows.Forms.TextBox txtUserName
	{
		get { return _txtUserName; }

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		set { _txtUserName = value; }
	}

	private global::System.Windows.Forms.TextBox _txtPassword;

	internal virtual global::System.Windows.Forms.TextBox txtPassword
	{
		get { return _txtPassword; }

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		set { _txtPassword = value; }
	}

	private global::System.Windows.Forms.Button _btnOK;

	internal virtual global::System.Windows.Forms.Button btnOK
	{
		get { return _btnOK; }

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		set { _btnOK = value; }
	}

	private global::System.Windows.Forms.Button _btnCancel;

	internal virtual global::System.Windows.Forms.Button btnCancel
	{
		get { return _btnCancel; }

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		set { _btnCancel = value; }
	}

	private global::System.Windows.Forms.Label _Label1;

	internal virtual global::System.Windows.Forms.Label Label1
	{
		get { return _Label1; }

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		set { _Label1 = value; }
	}

	private global::System.Windows.Forms.Label _Label2;

	internal virtual global::System.Windows.Forms.Label Label2
	{
		get { return _Label2; }

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		set { _Label2 = value; }
	}

	private global::System.Windows.Forms.Label _Label3;

	internal virtual global::System.Windows.Forms.Label Label3
	{
		get { return _Label3; }

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		set { _Label3 = value; }
	}

	private global::System.Windows.Forms.Panel _pnlDomain;

	internal virtual global::System.Windows.Forms.Panel pnlDomain
	{
		get { return _pnlDomain; }

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		set { _pnlDomain = value; }
	}

	private global::System.Windows.Forms.TextBox _txtDomain;

	internal virtual global::System.Windows.Forms.TextBox txtDomain
	{
		get { return _txtDomain; }

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		set { _txtDomain = value; }
	}
}
