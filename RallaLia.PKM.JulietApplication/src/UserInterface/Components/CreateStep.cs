/*
 * A small panel with a prompt label and an Add Step button; clicking the button raises
 * AddStepRequested, so subscribers decide what adding a step does.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
	public class CreateStep : UserControl
	{
		private IContainer components;
		private Label AddStepDescription;
		private Button AddStepButton;

		public event EventHandler AddStepRequested;

		public CreateStep()
		{
			InitializeComponent();
		}

		private void OnAddStepButtonClicked(object sender, EventArgs e)
		{
			if(AddStepRequested != null)
			{
				// The event argument is null rather than EventArgs.Empty, so handlers must not
				// read members of it.
				AddStepRequested(this, null);
			}
		}

		protected override void Dispose( bool disposing )
		{
			if(disposing && (components != null))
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
			this.AddStepDescription = new System.Windows.Forms.Label();
			this.AddStepButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// AddStepDescription
			// 
            this.AddStepDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.AddStepDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AddStepDescription.Location = new System.Drawing.Point(3, 68);
			this.AddStepDescription.Margin = new System.Windows.Forms.Padding(3);
			this.AddStepDescription.Name = "AddStepDescription";
			this.AddStepDescription.Size = new System.Drawing.Size(210, 20);
			this.AddStepDescription.TabIndex = 3;
			this.AddStepDescription.Text = "To create a step, click Add Step.";
			this.AddStepDescription.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// AddStepButton
			// 
            this.AddStepButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.AddStepButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.AddStepButton.Location = new System.Drawing.Point(70, 94);
			this.AddStepButton.Name = "AddStepButton";
			this.AddStepButton.Size = new System.Drawing.Size(75, 23);
			this.AddStepButton.TabIndex = 2;
			this.AddStepButton.Text = "&Add Step";
			this.AddStepButton.UseVisualStyleBackColor = true;
			this.AddStepButton.Click += new System.EventHandler(this.OnAddStepButtonClicked);
			// 
			// CreateStep
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.AddStepDescription);
			this.Controls.Add(this.AddStepButton);
			this.Name = "CreateStep";
			this.Size = new System.Drawing.Size(216, 154);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
