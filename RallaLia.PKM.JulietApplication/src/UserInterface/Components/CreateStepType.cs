/*
 * Lets the user pick a step kind with three radio buttons and shows a matching picture loaded from
 * embedded resources. Each button's CheckedChanged goes to OnStepTypeChanged, which swaps the
 * picture and then forwards the change through StepTypeChanged. StepType reads or sets the choice.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.ComponentModel;
using System.Drawing;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
	public class CreateStepType : UserControl
	{
        #region Images and Text
        /// <summary>
        /// These are full manifest resource names; a name that does not match an embedded resource
        /// makes GetResourceImage return null.
        /// </summary>
        private static readonly string AttachImage = "RallaLia.PKM.JulietApplication.UserInterface.Components.Animation_To_Task_Wizard.Resources.Attach.jpg";

        private static readonly string DetachImage = "RallaLia.PKM.JulietApplication.UserInterface.Components.Animation_To_Task_Wizard.Resources.Detach.jpg";

        private static readonly string SelectImage = "RallaLia.PKM.JulietApplication.UserInterface.Components.Animation_To_Task_Wizard.Resources.Select.jpg";
 
        #endregion

		public event EventHandler StepTypeChanged;

		/// <summary>
		/// StepType returns None when no radio button is checked; no button stands for None.
		/// </summary>
		public enum StepTypes
		{
			Selection,
			Detach,
			Attach,
			None
		}

		#region form designer genrated
		private IContainer components;
		private RadioButton m_AttachButton;
		private RadioButton m_DetachButton;
		private RadioButton m_SelectionButton;
		private PictureBox m_Picture;
		private Label m_FirstSentence;
		private Label m_Instructions;

		public CreateStepType()
		{
			InitializeComponent();
		}

		public StepTypes StepType
		{
			get
			{
				if(m_SelectionButton.Checked)
				{
					return StepTypes.Selection;
				}
				else if(m_DetachButton.Checked)
				{
					return StepTypes.Detach;
				}
				else if(m_AttachButton.Checked)
				{
					return StepTypes.Attach;
				}
				else
				{
					return StepTypes.None;
				}
			}
			// Setting None unchecks all three buttons. Each change can fire CheckedChanged, so one
			// set may raise StepTypeChanged more than once.
			set
			{
				m_SelectionButton.Checked = (value == StepTypes.Selection);
				m_DetachButton.Checked = (value == StepTypes.Detach);
				m_AttachButton.Checked = (value == StepTypes.Attach);
			}
		}

		/// <summary>
		/// A missing resource yields a null stream, so Image.FromStream throws. The catch turns
		/// that, or unreadable image data, into null, which leaves the picture box empty.
		/// </summary>
		private Image GetResourceImage(string ResourceName)
		{
			try
			{
				Stream resourceStream = null;
				
				// create a stream object to load the image out of the linked assembly
				resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ResourceName);
				
				// return the image object
				return Image.FromStream(resourceStream);
			}
			catch(Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// This runs for both the button being unchecked and the one being checked, so one user
		/// switch raises StepTypeChanged twice. When nothing is checked, the old picture stays.
		/// </summary>
		private void OnStepTypeChanged(object sender, EventArgs e)
		{
            if(m_AttachButton.Checked)
            {
                m_Picture.BackgroundImage = GetResourceImage(AttachImage);
            }
            else if(m_DetachButton.Checked)
            {
                m_Picture.BackgroundImage = GetResourceImage(DetachImage);
            }
            else if(m_SelectionButton.Checked)
            {
                m_Picture.BackgroundImage = GetResourceImage(SelectImage);
            }

			if(StepTypeChanged != null)
			{
				StepTypeChanged(this, e);
			}
		}

		protected override void Dispose( bool disposing )
		{
			if(disposing && (components != null))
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
			this.m_AttachButton = new System.Windows.Forms.RadioButton();
			this.m_DetachButton = new System.Windows.Forms.RadioButton();
			this.m_SelectionButton = new System.Windows.Forms.RadioButton();
			this.m_FirstSentence = new System.Windows.Forms.Label();
			this.m_Instructions = new System.Windows.Forms.Label();
			this.m_Picture = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.m_Picture)).BeginInit();
			this.SuspendLayout();
			// 
			// m_AttachButton
			// 
			this.m_AttachButton.AutoSize = true;
			this.m_AttachButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_AttachButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_AttachButton.Location = new System.Drawing.Point(72, 100);
			this.m_AttachButton.Name = "m_AttachButton";
			this.m_AttachButton.Size = new System.Drawing.Size(56, 17);
			this.m_AttachButton.TabIndex = 2;
			this.m_AttachButton.TabStop = true;
			this.m_AttachButton.Text = "Attach";
			this.m_AttachButton.UseVisualStyleBackColor = true;
			this.m_AttachButton.CheckedChanged += new System.EventHandler(this.OnStepTypeChanged);
			// 
			// m_DetachButton
			// 
			this.m_DetachButton.AutoSize = true;
			this.m_DetachButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_DetachButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_DetachButton.Location = new System.Drawing.Point(72, 81);
			this.m_DetachButton.Name = "m_DetachButton";
			this.m_DetachButton.Size = new System.Drawing.Size(65, 17);
			this.m_DetachButton.TabIndex = 1;
			this.m_DetachButton.TabStop = true;
			this.m_DetachButton.Text = "Remove";
			this.m_DetachButton.UseVisualStyleBackColor = true;
			this.m_DetachButton.CheckedChanged += new System.EventHandler(this.OnStepTypeChanged);
			// 
			// m_SelectionButton
			// 
			this.m_SelectionButton.AutoSize = true;
			this.m_SelectionButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_SelectionButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_SelectionButton.Location = new System.Drawing.Point(72, 119);
			this.m_SelectionButton.Name = "m_SelectionButton";
			this.m_SelectionButton.Size = new System.Drawing.Size(55, 17);
			this.m_SelectionButton.TabIndex = 0;
			this.m_SelectionButton.TabStop = true;
			this.m_SelectionButton.Text = "Select";
			this.m_SelectionButton.UseVisualStyleBackColor = true;
			this.m_SelectionButton.CheckedChanged += new System.EventHandler(this.OnStepTypeChanged);
			// 
			// m_FirstSentence
			// 
			this.m_FirstSentence.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_FirstSentence.Location = new System.Drawing.Point(3, 3);
			this.m_FirstSentence.Margin = new System.Windows.Forms.Padding(3);
			this.m_FirstSentence.Name = "m_FirstSentence";
			this.m_FirstSentence.Size = new System.Drawing.Size(212, 45);
			this.m_FirstSentence.TabIndex = 17;
			this.m_FirstSentence.Text = "In the workspace, select one or more parts that you want the user to remove, atta" +
				"ch or select. ";
			// 
			// m_Instructions
			// 
			this.m_Instructions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_Instructions.Location = new System.Drawing.Point(3, 48);
			this.m_Instructions.Margin = new System.Windows.Forms.Padding(3);
			this.m_Instructions.Name = "m_Instructions";
			this.m_Instructions.Size = new System.Drawing.Size(212, 27);
			this.m_Instructions.TabIndex = 18;
			this.m_Instructions.Text = "Then, select the type of step that you want to create and click Next.";
			// 
			// m_Picture
			// 
			this.m_Picture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.m_Picture.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_Picture.Location = new System.Drawing.Point(32, 142);
			this.m_Picture.Name = "m_Picture";
			this.m_Picture.Size = new System.Drawing.Size(148, 148);
			this.m_Picture.TabIndex = 16;
			this.m_Picture.TabStop = false;
			// 
			// CreateStepType
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_Instructions);
			this.Controls.Add(this.m_FirstSentence);
			this.Controls.Add(this.m_Picture);
			this.Controls.Add(this.m_AttachButton);
			this.Controls.Add(this.m_DetachButton);
			this.Controls.Add(this.m_SelectionButton);
			this.Name = "CreateStepType";
			this.Size = new System.Drawing.Size(218, 295);
			((System.ComponentModel.ISupportInitialize)(this.m_Picture)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
		#endregion
	}
}
