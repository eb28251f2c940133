namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
	partial class ShapeFormattingToolStrip
	{
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShapeFormattingToolStrip));
			this.FillColorPickerToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.UnfillShapesToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.PenColorPickerToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.LineStyleToolStripButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.ZeroPixelLineStyleMenuItem = new RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem();
			this.OnePixelLineStyleMenuItem = new RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem();
			this.TwoPixelLineStyleMenuItem = new RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem();
			this.ThreePixelLineStyleMenuItem = new RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem();
			this.FourPixelLineStyleMenuItem = new RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem();
			this.SixPixelLineStyleMenuItem = new RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem();
			this.EightPixelLineStyleMenuItem = new RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem();
			this.DashStyleToolStripButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.SolidDashStyleMenuItem = new RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem();
			this.DotDashStyleMenuItem = new RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem();
			this.DashDashStyleMenuItem = new RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem();
			this.DashDotDashStyleMenuItem = new RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem();
			this.LongDashDashStyleMenuItem = new RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem();
			this.m_ColorDialog = new System.Windows.Forms.ColorDialog();
			this.SuspendLayout();
			// 
			// FillColorPickerToolStripButton
			// 
			this.FillColorPickerToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.FillColorPickerToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("FillColorPickerToolStripButton.Image")));
			this.FillColorPickerToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.FillColorPickerToolStripButton.Name = "FillColorPickerToolStripButton";
			this.FillColorPickerToolStripButton.Size = new System.Drawing.Size(23, 22);
			this.FillColorPickerToolStripButton.Text = "Fill Color";
			this.FillColorPickerToolStripButton.Click += new System.EventHandler(this.OnFillColorPickerToolStripButtonClick);
			// 
			// UnfillShapesToolStripButton
			// 
			this.UnfillShapesToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.UnfillShapesToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("UnfillShapesToolStripButton.Image")));
			this.UnfillShapesToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.UnfillShapesToolStripButton.Name = "UnfillShapesToolStripButton";
			this.UnfillShapesToolStripButton.Size = new System.Drawing.Size(23, 22);
			this.UnfillShapesToolStripButton.Text = "No Fill";
			this.UnfillShapesToolStripButton.Click += new System.EventHandler(this.OnUnfillColorPickerToolStripButtonClick);
			// 
			// PenColorPickerToolStripButton
			// 
			this.PenColorPickerToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.PenColorPickerToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("PenColorPickerToolStripButton.Image")));
			this.PenColorPickerToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.PenColorPickerToolStripButton.Name = "PenColorPickerToolStripButton";
			this.PenColorPickerToolStripButton.Size = new System.Drawing.Size(23, 22);
			this.PenColorPickerToolStripButton.Text = "Line Color";
			this.PenColorPickerToolStripButton.Click += new System.EventHandler(this.OnLineColorToolStripButtonClick);
			// 
			// LineStyleToolStripButton
			// 
			this.LineStyleToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.LineStyleToolStripButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.ZeroPixelLineStyleMenuItem,
				this.OnePixelLineStyleMenuItem,
				this.TwoPixelLineStyleMenuItem,
				this.ThreePixelLineStyleMenuItem,
				this.FourPixelLineStyleMenuItem,
				this.SixPixelLineStyleMenuItem,
				this.EightPixelLineStyleMenuItem});
			this.LineStyleToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("LineStyleToolStripButton.Image")));
			this.LineStyleToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.LineStyleToolStripButton.Name = "LineStyleToolStripButton";
			this.LineStyleToolStripButton.Size = new System.Drawing.Size(29, 20);
			this.LineStyleToolStripButton.Text = "Line Width";
			// 
			// ZeroPixelLineStyleMenuItem
			// 
			this.ZeroPixelLineStyleMenuItem.BackColor = System.Drawing.Color.White;
			this.ZeroPixelLineStyleMenuItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ZeroPixelLineStyleMenuItem.BackgroundImage")));
			this.ZeroPixelLineStyleMenuItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.ZeroPixelLineStyleMenuItem.CheckOnClick = true;
			this.ZeroPixelLineStyleMenuItem.Name = "ZeroPixelLineStyleMenuItem";
			this.ZeroPixelLineStyleMenuItem.Size = new System.Drawing.Size(170, 22);
			this.ZeroPixelLineStyleMenuItem.Tag = 0;
			this.ZeroPixelLineStyleMenuItem.Text = "ffffffffffffffffffffffff";
			this.ZeroPixelLineStyleMenuItem.Click += new System.EventHandler(this.OnLineStyleMenuItemClick);
			// 
			// OnePixelLineStyleMenuItem
			// 
			this.OnePixelLineStyleMenuItem.BackColor = System.Drawing.Color.White;
			this.OnePixelLineStyleMenuItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("OnePixelLineStyleMenuItem.BackgroundImage")));
			this.OnePixelLineStyleMenuItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.OnePixelLineStyleMenuItem.CheckOnClick = true;
			this.OnePixelLineStyleMenuItem.Name = "OnePixelLineStyleMenuItem";
			this.OnePixelLineStyleMenuItem.Size = new System.Drawing.Size(170, 22);
			this.OnePixelLineStyleMenuItem.Tag = 1;
			this.OnePixelLineStyleMenuItem.Click += new System.EventHandler(this.OnLineStyleMenuItemClick);
			// 
			// TwoPixelLineStyleMenuItem
			// 
			this.TwoPixelLineStyleMenuItem.BackColor = System.Drawing.Color.White;
			this.TwoPixelLineStyleMenuItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("TwoPixelLineStyleMenuItem.BackgroundImage")));
			this.TwoPixelLineStyleMenuItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.TwoPixelLineStyleMenuItem.CheckOnClick = true;
			this.TwoPixelLineStyleMenuItem.Name = "TwoPixelLineStyleMenuItem";
			this.TwoPixelLineStyleMenuItem.Size = new System.Drawing.Size(170, 22);
			this.TwoPixelLineStyleMenuItem.Tag = 2;
			this.TwoPixelLineStyleMenuItem.Click += new System.EventHandler(this.OnLineStyleMenuItemClick);
			// 
			// ThreePixelLineStyleMenuItem
			// 
			this.ThreePixelLineStyleMenuItem.BackColor = System.Drawing.Color.White;
			this.ThreePixelLineStyleMenuItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ThreePixelLineStyleMenuItem.BackgroundImage")));
			this.ThreePixelLineStyleMenuItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.ThreePixelLineStyleMenuItem.CheckOnClick = true;
			this.ThreePixelLineStyleMenuItem.Name = "ThreePixelLineStyleMenuItem";
			this.ThreePixelLineStyleMenuItem.Size = new System.Drawing.Size(170, 22);
			this.ThreePixelLineStyleMenuItem.Tag = 3;
			this.ThreePixelLineStyleMenuItem.Click += new System.EventHandler(this.OnLineStyleMenuItemClick);
			// 
			// FourPixelLineStyleMenuItem
			// 
			this.FourPixelLineStyleMenuItem.BackColor = System.Drawing.Color.White;
			this.FourPixelLineStyleMenuItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("FourPixelLineStyleMenuItem.BackgroundImage")));
			this.FourPixelLineStyleMenuItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.FourPixelLineStyleMenuItem.CheckOnClick = true;
			this.FourPixelLineStyleMenuItem.Name = "FourPixelLineStyleMenuItem";
			this.FourPixelLineStyleMenuItem.Size = new System.Drawing.Size(170, 22);
			this.FourPixelLineStyleMenuItem.Tag = 4;
			this.FourPixelLineStyleMenuItem.Click += new System.EventHandler(this.OnLineStyleMenuItemClick);
			// 
			// SixPixelLineStyleMenuItem
			// 
			this.SixPixelLineStyleMenuItem.BackColor = System.Drawing.Color.White;
			this.SixPixelLineStyleMenuItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("SixPixelLineStyleMenuItem.BackgroundImage")));
			this.SixPixelLineStyleMenuItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.SixPixelLineStyleMenuItem.CheckOnClick = true;
			this.SixPixelLineStyleMenuItem.Name = "SixPixelLineStyleMenuItem";
			this.SixPixelLineStyleMenuItem.Size = new System.Drawing.Size(170, 22);
			this.SixPixelLineStyleMenuItem.Tag = 6;
			this.SixPixelLineStyleMenuItem.Click += new System.EventHandler(this.OnLineStyleMenuItemClick);
			// 
			// EightPixelLineStyleMenuItem
			// 
			this.EightPixelLineStyleMenuItem.BackColor = System.Drawing.Color.White;
			this.EightPixelLineStyleMenuItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("EightPixelLineStyleMenuItem.BackgroundImage")));
			this.EightPixelLineStyleMenuItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.EightPixelLineStyleMenuItem.CheckOnClick = true;
			this.EightPixelLineStyleMenuItem.Name = "EightPixelLineStyleMenuItem";
			this.EightPixelLineStyleMenuItem.RightToLeftAutoMirrorImage = true;
			this.EightPixelLineStyleMenuItem.Size = new System.Drawing.Size(170, 22);
			this.EightPixelLineStyleMenuItem.Tag = 8;
			this.EightPixelLineStyleMenuItem.Click += new System.EventHandler(this.OnLineStyleMenuItemClick);
			// 
			// DashStyleToolStripButton
			// 
			this.DashStyleToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.DashStyleToolStripButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.SolidDashStyleMenuItem,
				this.DotDashStyleMenuItem,
				this.DashDashStyleMenuItem,
				this.DashDotDashStyleMenuItem,
				this.LongDashDashStyleMenuItem});
			this.DashStyleToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("DashStyleToolStripButton.Image")));
			this.DashStyleToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.DashStyleToolStripButton.Name = "DashStyleToolStripButton";
			this.DashStyleToolStripButton.Size = new System.Drawing.Size(29, 20);
			this.DashStyleToolStripButton.Text = "Dash Style";
			// 
			// SolidDashStyleMenuItem
			// 
			this.SolidDashStyleMenuItem.BackColor = System.Drawing.Color.White;
			this.SolidDashStyleMenuItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("SolidDashStyleMenuItem.BackgroundImage")));
			this.SolidDashStyleMenuItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.SolidDashStyleMenuItem.CheckOnClick = true;
			this.SolidDashStyleMenuItem.Name = "SolidDashStyleMenuItem";
			this.SolidDashStyleMenuItem.Size = new System.Drawing.Size(170, 22);
			this.SolidDashStyleMenuItem.Tag = "Solid";
			this.SolidDashStyleMenuItem.Text = "ffffffffffffffffffffffff";
			this.SolidDashStyleMenuItem.ToolTipText = "Solid";
			this.SolidDashStyleMenuItem.Click += new System.EventHandler(this.OnDashStyleMenuItemClick);
			// 
			// DotDashStyleMenuItem
			// 
			this.DotDashStyleMenuItem.BackColor = System.Drawing.Color.White;
			this.DotDashStyleMenuItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("DotDashStyleMenuItem.BackgroundImage")));
			this.DotDashStyleMenuItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.DotDashStyleMenuItem.CheckOnClick = true;
			this.DotDashStyleMenuItem.Name = "DotDashStyleMenuItem";
			this.DotDashStyleMenuItem.Size = new System.Drawing.Size(170, 22);
			this.DotDashStyleMenuItem.Tag = "Dot";
			this.DotDashStyleMenuItem.ToolTipText = "Dot";
			this.DotDashStyleMenuItem.Click += new System.EventHandler(this.OnDashStyleMenuItemClick);
			// 
			// DashDashStyleMenuItem
			// 
			this.DashDashStyleMenuItem.BackColor = System.Drawing.Color.White;
			this.DashDashStyleMenuItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("DashDashStyleMenuItem.BackgroundImage")));
			this.DashDashStyleMenuItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.DashDashStyleMenuItem.CheckOnClick = true;
			this.DashDashStyleMenuItem.Name = "DashDashStyleMenuItem";
			this.DashDashStyleMenuItem.Size = new System.Drawing.Size(170, 22);
			this.DashDashStyleMenuItem.Tag = "Dash";
			this.DashDashStyleMenuItem.ToolTipText = "Dash";
			this.DashDashStyleMenuItem.Click += new System.EventHandler(this.OnDashStyleMenuItemClick);
			// 
			// DashDotDashStyleMenuItem
			// 
			this.DashDotDashStyleMenuItem.BackColor = System.Drawing.Color.White;
			this.DashDotDashStyleMenuItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("DashDotDashStyleMenuItem.BackgroundImage")));
			this.DashDotDashStyleMenuItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.DashDotDashStyleMenuItem.CheckOnClick = true;
			this.DashDotDashStyleMenuItem.Name = "DashDotDashStyleMenuItem";
			this.DashDotDashStyleMenuItem.Size = new System.Drawing.Size(170, 22);
			this.DashDotDashStyleMenuItem.Tag = "DashDot";
			this.DashDotDashStyleMenuItem.ToolTipText = "Dash Dot";
			this.DashDotDashStyleMenuItem.Click += new System.EventHandler(this.OnDashStyleMenuItemClick);
			// 
			// LongDashDashStyleMenuItem
			// 
			this.LongDashDashStyleMenuItem.BackColor = System.Drawing.Color.White;
			this.LongDashDashStyleMenuItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("LongDashDashStyleMenuItem.BackgroundImage")));
			this.LongDashDashStyleMenuItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.LongDashDashStyleMenuItem.CheckOnClick = true;
			this.LongDashDashStyleMenuItem.Name = "LongDashDashStyleMenuItem";
			this.LongDashDashStyleMenuItem.Size = new System.Drawing.Size(170, 22);
			this.LongDashDashStyleMenuItem.Tag = "LongDash";
			this.LongDashDashStyleMenuItem.ToolTipText = "Long Dash";
			this.LongDashDashStyleMenuItem.Click += new System.EventHandler(this.OnDashStyleMenuItemClick);
			// 
			// ShapeFormattingToolStrip
			// 
			this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.FillColorPickerToolStripButton,
				this.UnfillShapesToolStripButton,
				this.PenColorPickerToolStripButton,
				this.LineStyleToolStripButton,
				this.DashStyleToolStripButton});
			this.ResumeLayout(false);
		}
		#endregion

		private System.Windows.Forms.ToolStripButton FillColorPickerToolStripButton;
		private System.Windows.Forms.ToolStripButton UnfillShapesToolStripButton;
		private System.Windows.Forms.ToolStripButton PenColorPickerToolStripButton;
		private System.Windows.Forms.ToolStripDropDownButton LineStyleToolStripButton;
		private System.Windows.Forms.ToolStripDropDownButton DashStyleToolStripButton;
		private RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem ZeroPixelLineStyleMenuItem;
		private RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem OnePixelLineStyleMenuItem;
		private RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem TwoPixelLineStyleMenuItem;
		private RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem ThreePixelLineStyleMenuItem;
		private RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem FourPixelLineStyleMenuItem;
		private RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem SixPixelLineStyleMenuItem;
		private RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem EightPixelLineStyleMenuItem;
		private RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem SolidDashStyleMenuItem;
		private RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem DotDashStyleMenuItem;
		private RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem DashDashStyleMenuItem;
		private RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem DashDotDashStyleMenuItem;
		private RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem LongDashDashStyleMenuItem;
		private System.Windows.Forms.ColorDialog m_ColorDialog;
	}
}
