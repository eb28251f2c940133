using System;
using System.ComponentModel;
using System.Drawing;
using System.Timers;
using System.Windows.Forms;

namespace RallaLia.PKM.Animation.Export.UserInterface
{
	/// <summary>
	/// Represents a window displaying export progress.
	/// </summary>
	public class ProgressWindow : Form
	{
		/// <summary>
		/// Occurs when this window is shown.
		/// </summary>
		public event EventHandler FormShown;

		/// <summary>
		/// Occurs if the cancel button is clicked.
		/// </summary>
		public event EventHandler CancelClicked;

		#region Interface

		/// <summary>
		/// Initializes an instance of the ProgressWindow class.
		/// </summary>
		public ProgressWindow()
		{
			// This call is required by the Windows Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Gets/sets the status line of the window.
		/// </summary>
		public string Status
		{
			get
			{
				return m_StatusLabel.Text;
			}
			set
			{
				m_StatusLabel.Text = value;
			}
		}

		/// <summary>
		/// Gets/sets the progress value.
		/// </summary>
		public int Progress
		{
			get
			{
				return m_ProgressBar.Value;
			}
			set
			{
				// ProgressBar throws if the value falls outside Minimum..Maximum, which keep their
				// default of 0 to 100 here.
				m_ProgressBar.Value = value;
			}
		}

		/// <summary>
		/// Gets/sets the export type associated with this window.  This is used in status
		/// messages and the window caption.
		/// </summary>
		public string ExportType
		{
			get
			{
				return m_ExportType;
			}
			set
			{
				m_ExportType = value;
			}
		}

		#endregion // Interface

		#region Initialization and Destruction

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			
			base.Dispose(disposing);
		}

		#endregion // Initialization and Destruction

		#region Member Event Handlers

		private void OnCancelButtonClick(object sender, EventArgs e)
		{
			// No is the default button, so pressing Enter does not cancel the export by accident.
			DialogResult result = MessageBox.Show(this,
				string.Format(
					Resources.Strings.Messages.ExportCancelConfirmMessage,
					ExportType),
				Application.ProductName,
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question,
				MessageBoxDefaultButton.Button2);

			if (result == DialogResult.No)
			{
				// The cancel button's Cancel result is already set on the form when this runs.
				// Resetting it keeps the modal window open after the user declines.
				DialogResult = DialogResult.None;
			}
			else 
			{
				Status = Resources.Strings.Messages.ExportProgressCancelingMessage;
				// This blocks a second cancel request. Because the Cancel result stays set, the
				// window closes once this handler returns.
				m_CancelButton.Enabled = false;

				if (CancelClicked != null)
				{
					CancelClicked(this, new EventArgs());
				}
			}
		}

		/// <summary>
		/// ExportType must be set before the window loads, since the caption is built from it here.
		/// </summary>
		private void OnFormLoad(object sender, EventArgs e)
		{
			// Start the start timer.
			m_StartTimer.Start();

			// Set up the progress window's caption.
			Text = string.Format(
				Resources.Strings.Messages.ExportProgressWindowCaption,
				ExportType);
		}

		/// <summary>
		/// SynchronizingObject makes this run on the UI thread. Stopping the timer first means
		/// FormShown is raised only once.
		/// </summary>
		private void OnStartTimerTicked(object sender, ElapsedEventArgs e)
		{
			// Stop the start timer.
			m_StartTimer.Stop();

			// Notify anyone who cares that this form has been shown.
			if (FormShown != null)
			{
				FormShown(this, EventArgs.Empty);
			}
		}

		#endregion // Member Event Handlers

		#region Initialize Components

		private void InitializeComponent()
		{
			this.m_ProgressBar = new System.Windows.Forms.ProgressBar();
			this.m_StatusLabel = new System.Windows.Forms.Label();
			this.m_CancelButton = new System.Windows.Forms.Button();
			this.m_StartTimer = new System.Timers.Timer();
			((System.ComponentModel.ISupportInitialize)(this.m_StartTimer)).BeginInit();
			this.SuspendLayout();
			// 
			// m_ProgressBar
			// 
			this.m_ProgressBar.Location = new System.Drawing.Point(14, 16);
			this.m_ProgressBar.Name = "m_ProgressBar";
			this.m_ProgressBar.Size = new System.Drawing.Size(309, 23);
			this.m_ProgressBar.TabIndex = 0;
			// 
			// m_StatusLabel
			// 
			this.m_StatusLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_StatusLabel.Location = new System.Drawing.Point(16, 48);
			this.m_StatusLabel.Name = "m_StatusLabel";
			this.m_StatusLabel.Size = new System.Drawing.Size(304, 16);
			this.m_StatusLabel.TabIndex = 1;
			// 
			// m_CancelButton
			// 
			this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_CancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_CancelButton.Location = new System.Drawing.Point(248, 72);
			this.m_CancelButton.Name = "m_CancelButton";
			this.m_CancelButton.TabIndex = 2;
			this.m_CancelButton.Text = "Cancel";
			this.m_CancelButton.Click += new System.EventHandler(this.OnCancelButtonClick);
			// 
			// m_StartTimer
			// 
			this.m_StartTimer.Enabled = false;
			this.m_StartTimer.SynchronizingObject = this;
			this.m_StartTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.OnStartTimerTicked);
			// 
			// ProgressWindow
			// 
			this.AcceptButton = this.m_CancelButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_CancelButton;
			this.ClientSize = new System.Drawing.Size(336, 102);
			this.ControlBox = false;
			this.Controls.Add(this.m_CancelButton);
			this.Controls.Add(this.m_StatusLabel);
			this.Controls.Add(this.m_ProgressBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressWindow";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Exporting...";
			this.Load += new System.EventHandler(this.OnFormLoad);
			((System.ComponentModel.ISupportInitialize)(this.m_StartTimer)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion // Initialize Components

		#region Member Fields

		// UI components.
		private System.Windows.Forms.ProgressBar m_ProgressBar;
		private System.Windows.Forms.Label m_StatusLabel;
		private System.Windows.Forms.Button m_CancelButton;
		private System.Timers.Timer m_StartTimer;

		// Export type associated with this UI.
		private string m_ExportType;

		// Auto-generated designer member.
		private System.ComponentModel.Container components = null;

		#endregion // Member Fields
	}
}
