/*
 * A modal Windows Forms dialog in which the user picks a starting and an ending color for points
 * that get their colors from a transition between the two. Each color is held only as the
 * BackColor of a swatch label, which the StartColor and EndColor properties read and write.
 * Clicking a swatch or the "…" button beside it opens a ColorDialog that the caller supplies,
 * already set to the current color. After OK, the chosen colors can be read from the properties.
 */
using System.Drawing;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Flows
{
	public class TransitionVertexIndicatorColorsDialog : Form
	{
		// Constructors and destructors --------------------------------------

		public TransitionVertexIndicatorColorsDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Both arguments must be non-null. The text replaces {0} in the designer's introduction:
		/// passing "selected" gives "colors to the selected points".
		/// </summary>
		public TransitionVertexIndicatorColorsDialog(ColorDialog indicatorColorDialog, string applicableVerticesReplacementText)
			: this()
		{
			Precondition.ArgumentNotNull(indicatorColorDialog, "indicatorColorDialog");
			Precondition.ArgumentNotNull(applicableVerticesReplacementText, "applicableVerticesReplacementString");

			m_IndicatorColorDialog = indicatorColorDialog;

			// This must run after this(), because InitializeComponent sets the text that holds the
			// {0} placeholder.
			m_Introduction.Text = string.Format(m_Introduction.Text, applicableVerticesReplacementText);
		}


		// Private methods ---------------------------------------------------

		/// <summary>
		/// Handles the start and end indicator color label / button's
		/// Click event.
		/// </summary>
		/// <param name="sender">The object that raised the event.</param>
		/// <param name="e">The event argument.</param>
		private void HandleIndicatorColorClick(object sender, System.EventArgs e)
		{
			// The start swatch and its button share this handler with the end pair, so any other
			// sender is treated as the end indicator.
			bool isStartIndicator = sender == m_StartVertexIndicatorColor || sender == m_StartVertexIndicatorColorButton;
			Color currentIndicatorColor = isStartIndicator ? StartColor : EndColor;

			m_IndicatorColorDialog.Color = currentIndicatorColor;

			if (m_IndicatorColorDialog.ShowDialog(this) == DialogResult.OK)
			{
				// Forces alpha to 255 so the swatch is always opaque: ARGB (128, 10, 20, 30)
				// becomes (255, 10, 20, 30).
				Color selectedIndicatorColor = Color.FromArgb(0xff, m_IndicatorColorDialog.Color);

				// Nothing changes when the dialog returns anything other than OK.
				if (isStartIndicator)
					StartColor = selectedIndicatorColor;
				else
					EndColor = selectedIndicatorColor;
			}
		}

		/// <summary>
		/// Handles the start and end indicator color label's Paint event.
		/// </summary>
		/// <param name="sender">The object that raised the event.</param>
		/// <param name="e">The event argument.</param>
		private void HandleIndicatorColorLabelPaint(object sender, PaintEventArgs e)
		{
			Label indicatorColorLabel = (Label)sender;

			// On each repaint, outlines the swatch's display rectangle in the system border color.
			ControlPaint.DrawBorder(
				e.Graphics,
				indicatorColorLabel.DisplayRectangle,
				SystemColors.ActiveBorder,
				ButtonBorderStyle.Solid);
		}


		// Protected methods -------------------------------------------------

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}


		// Private data ------------------------------------------------------

		private readonly ColorDialog m_IndicatorColorDialog;
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label m_StartVertexIndicatorColor;
		private System.Windows.Forms.Button m_StartVertexIndicatorColorButton;
		private System.Windows.Forms.Label m_EndVertexIndicatorColor;
		private System.Windows.Forms.Button m_EndVertexIndicatorColorButton;
		private System.Windows.Forms.Label m_StartVertexIndicatorColorLabel;
		private System.Windows.Forms.Label m_EndVertexIndicatorColorLabel;
		private System.Windows.Forms.Label m_Introduction;
		private System.Windows.Forms.Button m_OK;
		private System.Windows.Forms.Button m_Cancel;


		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_StartVertexIndicatorColor = new System.Windows.Forms.Label();
			this.m_StartVertexIndicatorColorButton = new System.Windows.Forms.Button();
			this.m_EndVertexIndicatorColor = new System.Windows.Forms.Label();
			this.m_EndVertexIndicatorColorButton = new System.Windows.Forms.Button();
			this.m_StartVertexIndicatorColorLabel = new System.Windows.Forms.Label();
			this.m_EndVertexIndicatorColorLabel = new System.Windows.Forms.Label();
			this.m_Introduction = new System.Windows.Forms.Label();
			this.m_OK = new System.Windows.Forms.Button();
			this.m_Cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_StartVertexIndicatorColor
			// 
			this.m_StartVertexIndicatorColor.BackColor = System.Drawing.Color.Lime;
			this.m_StartVertexIndicatorColor.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_StartVertexIndicatorColor.Location = new System.Drawing.Point(148, 69);
			this.m_StartVertexIndicatorColor.Name = "m_StartVertexIndicatorColor";
			this.m_StartVertexIndicatorColor.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
			this.m_StartVertexIndicatorColor.Size = new System.Drawing.Size(48, 20);
			this.m_StartVertexIndicatorColor.TabIndex = 1;
			this.m_StartVertexIndicatorColor.Click += new System.EventHandler(this.HandleIndicatorColorClick);
			this.m_StartVertexIndicatorColor.Paint += new System.Windows.Forms.PaintEventHandler(this.HandleIndicatorColorLabelPaint);
			// 
			// m_StartVertexIndicatorColorButton
			// 
			this.m_StartVertexIndicatorColorButton.Location = new System.Drawing.Point(195, 68);
			this.m_StartVertexIndicatorColorButton.Name = "m_StartVertexIndicatorColorButton";
			this.m_StartVertexIndicatorColorButton.Size = new System.Drawing.Size(18, 22);
			this.m_StartVertexIndicatorColorButton.TabIndex = 1;
			this.m_StartVertexIndicatorColorButton.Text = "…";
			this.m_StartVertexIndicatorColorButton.UseVisualStyleBackColor = true;
			this.m_StartVertexIndicatorColorButton.Click += new System.EventHandler(this.HandleIndicatorColorClick);
			// 
			// m_EndVertexIndicatorColor
			// 
			this.m_EndVertexIndicatorColor.BackColor = System.Drawing.Color.Lime;
			this.m_EndVertexIndicatorColor.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_EndVertexIndicatorColor.Location = new System.Drawing.Point(148, 99);
			this.m_EndVertexIndicatorColor.Name = "m_EndVertexIndicatorColor";
			this.m_EndVertexIndicatorColor.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
			this.m_EndVertexIndicatorColor.Size = new System.Drawing.Size(48, 20);
			this.m_EndVertexIndicatorColor.TabIndex = 2;
			this.m_EndVertexIndicatorColor.Click += new System.EventHandler(this.HandleIndicatorColorClick);
			this.m_EndVertexIndicatorColor.Paint += new System.Windows.Forms.PaintEventHandler(this.HandleIndicatorColorLabelPaint);
			// 
			// m_EndVertexIndicatorColorButton
			// 
			this.m_EndVertexIndicatorColorButton.Location = new System.Drawing.Point(195, 98);
			this.m_EndVertexIndicatorColorButton.Name = "m_EndVertexIndicatorColorButton";
			this.m_EndVertexIndicatorColorButton.Size = new System.Drawing.Size(18, 22);
			this.m_EndVertexIndicatorColorButton.TabIndex = 2;
			this.m_EndVertexIndicatorColorButton.Text = "…";
			this.m_EndVertexIndicatorColorButton.UseVisualStyleBackColor = true;
			this.m_EndVertexIndicatorColorButton.Click += new System.EventHandler(this.HandleIndicatorColorClick);
			// 
			// m_StartVertexIndicatorColorLabel
			// 
			this.m_StartVertexIndicatorColorLabel.Location = new System.Drawing.Point(14, 70);
			this.m_StartVertexIndicatorColorLabel.Name = "m_StartVertexIndicatorColorLabel";
			this.m_StartVertexIndicatorColorLabel.Size = new System.Drawing.Size(128, 18);
			this.m_StartVertexIndicatorColorLabel.TabIndex = 1;
			this.m_StartVertexIndicatorColorLabel.Text = "Starting point color:";
			this.m_StartVertexIndicatorColorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// m_EndVertexIndicatorColorLabel
			// 
			this.m_EndVertexIndicatorColorLabel.Location = new System.Drawing.Point(14, 100);
			this.m_EndVertexIndicatorColorLabel.Name = "m_EndVertexIndicatorColorLabel";
			this.m_EndVertexIndicatorColorLabel.Size = new System.Drawing.Size(128, 18);
			this.m_EndVertexIndicatorColorLabel.TabIndex = 2;
			this.m_EndVertexIndicatorColorLabel.Text = "Ending point color:";
			this.m_EndVertexIndicatorColorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// m_Introduction
			// 
			this.m_Introduction.AutoEllipsis = true;
			this.m_Introduction.Location = new System.Drawing.Point(12, 9);
			this.m_Introduction.Name = "m_Introduction";
			this.m_Introduction.Size = new System.Drawing.Size(218, 40);
			this.m_Introduction.TabIndex = 0;
			this.m_Introduction.Text = "Automatically assign colors to the {0} points based on the transition from the st" +
				"arting and ending point colors.";
			// 
			// m_OK
			// 
			this.m_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_OK.Location = new System.Drawing.Point(74, 139);
			this.m_OK.Name = "m_OK";
			this.m_OK.Size = new System.Drawing.Size(75, 23);
			this.m_OK.TabIndex = 3;
			this.m_OK.Text = "OK";
			this.m_OK.UseVisualStyleBackColor = true;
			// 
			// m_Cancel
			// 
			this.m_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_Cancel.Location = new System.Drawing.Point(155, 139);
			this.m_Cancel.Name = "m_Cancel";
			this.m_Cancel.Size = new System.Drawing.Size(75, 23);
			this.m_Cancel.TabIndex = 4;
			this.m_Cancel.Text = "Cancel";
			this.m_Cancel.UseVisualStyleBackColor = true;
			// 
			// TransitionVertexIndicatorColorsDialog
			// 
			this.AcceptButton = this.m_OK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_Cancel;
			this.ClientSize = new System.Drawing.Size(242, 174);
			this.Controls.Add(this.m_Cancel);
			this.Controls.Add(this.m_OK);
			this.Controls.Add(this.m_Introduction);
			this.Controls.Add(this.m_EndVertexIndicatorColorLabel);
			this.Controls.Add(this.m_StartVertexIndicatorColorLabel);
			this.Controls.Add(this.m_EndVertexIndicatorColor);
			this.Controls.Add(this.m_EndVertexIndicatorColorButton);
			this.Controls.Add(this.m_StartVertexIndicatorColor);
			this.Controls.Add(this.m_StartVertexIndicatorColorButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TransitionVertexIndicatorColorsDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Transition Points\' Colors";
			this.ResumeLayout(false);
		}

		#endregion



		/// <summary>
		/// Gets or sets the color for the start vertex indicator.
		/// </summary>
		/// <value>The color for the start vertex indicator.</value>
		public Color StartColor
		{
			// No separate field holds the color. Until it is set, it is the designer's Lime.
			get { return m_StartVertexIndicatorColor.BackColor; }
			set { m_StartVertexIndicatorColor.BackColor = value; }
		}

		/// <summary>
		/// Gets or sets the color for the end vertex indicator.
		/// </summary>
		/// <value>The color for the end vertex indicator.</value>
		public Color EndColor
		{
			get { return m_EndVertexIndicatorColor.BackColor; }
			set { m_EndVertexIndicatorColor.BackColor = value; }
		}
	}
}
