using RallaLia.PKM.Events;

namespace RallaLia.PKM.JulietApplication.Publishing {
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using RallaLia.PKM.Diagnostics;

	/// <summary>
	/// Summary description for PublishingResultsDialogBase.
	/// </summary>
	public class PublishingResultsDialogBase : System.Windows.Forms.Form, IEventAware {
		/// <summary>
		/// Its DialogResult is OK and it is the form's AcceptButton, so clicking it or pressing
		/// Enter closes the dialog with OK.
		/// </summary>
		protected System.Windows.Forms.Button m_CloseCommandButton;
		protected System.Windows.Forms.Button m_HelpCommandButton;
		/// <summary>
		/// Read-only. Load fills it with the folder path, and each AddResults message is appended
		/// below that.
		/// </summary>
		private System.Windows.Forms.RichTextBox PublishingFolderTextBox;
		private System.Windows.Forms.Label label1;
		protected System.Windows.Forms.Label ErrorSummaryLabel;
		private TextBox KnowledgeObjetNameTextBox;
		private StatusStrip statusStrip1;
		private ToolStripStatusLabel PublishingResultsStatusLabel;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Null means no hub key is held. Dispose unregisters only when this is set.
		/// </summary>
		private	object				m_EventHubKey				= null;
		
		/// <summary>
		/// Only the path constructor sets this. It stays null with the parameterless constructor,
		/// and Load copies it into the folder box either way.
		/// </summary>
		private	string				m_PublishedFromFolderPath	= null;

		public object EventHubKey {
			get { return m_EventHubKey; }
		}
		
		public PublishingResultsDialogBase() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Chains to the parameterless constructor so the controls exist before the path is stored.
		/// Null is rejected, but an empty path passes.
		/// </summary>
		public PublishingResultsDialogBase(string publishedFolderPath) : this() {
			Precondition.Check(publishedFolderPath != null,		"Publishing folder path can't be null.");
			
			m_PublishedFromFolderPath	= publishedFolderPath;
		}
			
		/// <summary>
		/// Returns true if this object is disposed; false otherwise.
		/// </summary>
		bool IEventAware.IsDisposed {
			get {
				return (IsDisposed);
			}
		}

		/// <summary>
		/// Registers this object for event notification methods on this object using
		/// the event hub identified by the specified key.
		/// </summary>
		/// <param name="eventHubKey">
		/// The key for identifying the event hub on which to register for
		/// event notification methods on this object.
		/// </param>
		public virtual void RegisterForEventNotification(object eventHubKey) {
			// If already registered with a hub, unregister
			if (this.EventHubKey != null) {
				// Releasing the old key first means the dialog holds at most one hub key at a
				// time.
				this.UnregisterForEventNotification(this.EventHubKey);
			}
			
			// Retain event hub key
			m_EventHubKey = eventHubKey;
			
			// Gain access to event hub
			EventHub eventHub = EventHubController.Instance[this.EventHubKey];
			// The key is kept even when no hub is found for it, so Dispose will still try to
			// unregister it.
			if (eventHub != null) {
				// Register any methods with specified event hub
				this.OnRegisterEvents(eventHub);
			}
		}
		
		/// <summary>
		/// Unregisters this object for event notification methods on this object in a
		/// previous call to the RegisterForEventNotification method.
		/// </summary>
		/// <param name="eventHubKey">
		/// The key for identifying the event hub on which to unregister for
		/// event notification methods on this object.
		/// </param>
		public virtual void UnregisterForEventNotification(object eventHubKey) {
			// Gain access to event hub
			EventHub eventHub = EventHubController.Instance[eventHubKey];

			// Release event hub key
			m_EventHubKey = null;			
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}

				// This runs before base.Dispose, so the hub key is released while the form is
				// still live.
				if (((IEventAware) this).IsDisposed == false) {
					// Remove event wiring
					if (this.EventHubKey != null) {
						this.UnregisterForEventNotification(this.EventHubKey);
					}
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PublishingResultsDialogBase));
			this.m_CloseCommandButton = new System.Windows.Forms.Button();
			this.m_HelpCommandButton = new System.Windows.Forms.Button();
			this.PublishingFolderTextBox = new System.Windows.Forms.RichTextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.ErrorSummaryLabel = new System.Windows.Forms.Label();
			this.KnowledgeObjetNameTextBox = new System.Windows.Forms.TextBox();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.PublishingResultsStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.statusStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_CloseCommandButton
			// 
			this.m_CloseCommandButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_CloseCommandButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.m_CloseCommandButton.Location = new System.Drawing.Point(136, 368);
			this.m_CloseCommandButton.Name = "m_CloseCommandButton";
			this.m_CloseCommandButton.Size = new System.Drawing.Size(80, 24);
			this.m_CloseCommandButton.TabIndex = 5;
			this.m_CloseCommandButton.Text = "Close";
			// 
			// m_HelpCommandButton
			// 
			this.m_HelpCommandButton.Location = new System.Drawing.Point(280, 368);
			this.m_HelpCommandButton.Name = "m_HelpCommandButton";
			this.m_HelpCommandButton.Size = new System.Drawing.Size(80, 24);
			this.m_HelpCommandButton.TabIndex = 6;
			this.m_HelpCommandButton.Text = "Help";
			this.m_HelpCommandButton.Click += new System.EventHandler(this.HelpCommandButton_Click);
			// 
			// PublishingFolderTextBox
			// 
			this.PublishingFolderTextBox.CausesValidation = false;
			this.PublishingFolderTextBox.Location = new System.Drawing.Point(16, 64);
			this.PublishingFolderTextBox.Name = "PublishingFolderTextBox";
			this.PublishingFolderTextBox.ReadOnly = true;
			this.PublishingFolderTextBox.Size = new System.Drawing.Size(344, 248);
			this.PublishingFolderTextBox.TabIndex = 2;
			this.PublishingFolderTextBox.Text = "";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 32);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 23);
			this.label1.TabIndex = 3;
			this.label1.Text = "Target Directory";
			// 
			// ErrorSummaryLabel
			// 
			this.ErrorSummaryLabel.Image = ((System.Drawing.Image)(resources.GetObject("ErrorSummaryLabel.Image")));
			this.ErrorSummaryLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ErrorSummaryLabel.Location = new System.Drawing.Point(16, 8);
			this.ErrorSummaryLabel.Name = "ErrorSummaryLabel";
			this.ErrorSummaryLabel.Size = new System.Drawing.Size(344, 23);
			this.ErrorSummaryLabel.TabIndex = 1;
			this.ErrorSummaryLabel.Text = "  Publishing Results and Messages";
			// 
			// KnowledgeObjetNameTextBox
			// 
			this.KnowledgeObjetNameTextBox.CausesValidation = false;
			this.KnowledgeObjetNameTextBox.Location = new System.Drawing.Point(16, 326);
			this.KnowledgeObjetNameTextBox.Name = "KnowledgeObjetNameTextBox";
			this.KnowledgeObjetNameTextBox.ReadOnly = true;
			this.KnowledgeObjetNameTextBox.Size = new System.Drawing.Size(344, 20);
			this.KnowledgeObjetNameTextBox.TabIndex = 2;
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PublishingResultsStatusLabel});
			this.statusStrip1.Location = new System.Drawing.Point(0, 403);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(377, 22);
			this.statusStrip1.TabIndex = 7;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// PublishingResultsStatusLabel
			// 
			this.PublishingResultsStatusLabel.Name = "PublishingResultsStatusLabel";
			this.PublishingResultsStatusLabel.Size = new System.Drawing.Size(0, 17);
			// 
			// PublishingResultsDialogBase
			// 
			this.AcceptButton = this.m_CloseCommandButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(377, 425);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.m_HelpCommandButton);
			this.Controls.Add(this.KnowledgeObjetNameTextBox);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.ErrorSummaryLabel);
			this.Controls.Add(this.m_CloseCommandButton);
			this.Controls.Add(this.PublishingFolderTextBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PublishingResultsDialogBase";
			this.ShowInTaskbar = false;
			this.Text = "Publishing ResultsDialog";
			this.Load += new System.EventHandler(this.PublishingResultsDialogBase_Load);
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		
		#region Additional publishing results dialog-specific methods

		/// <summary>
		/// Populates top label and results textbox.
		/// </summary>
		/// <param name="successCount">
		/// The number of successfully published configurations.
		/// </param>
		/// <param name="failureCount">
		/// The number of configurations published with error.
		/// </param>
		/// <param name="message">
		/// The message describing what happened.
		/// </param>
		public void AddResults(int successCount, int failureCount, string message) {
			// Apply message to text display
			ErrorSummaryLabel.Text = message;

			// Apply publishing messages to text display
			PublishingFolderTextBox.Text += message + Environment.NewLine;
		}

		/// <summary>
		/// Replaces the name box text, whereas the message overload appends to the results box.
		/// </summary>
		public void AddResults(string filename) {
			// Apply message to text display
			KnowledgeObjetNameTextBox.Text = filename;
		}

		#endregion

		#region Additional event hub-related methods

		/// <summary>
		/// Called to register the specified event hub for notification
		/// methods on this object.
		/// </summary>
		/// <param name="eventHub">
		/// The event hub with which to register for event notification
		/// methods on this object.
		/// </param>
		void OnRegisterEvents(EventHub eventHub) {
		}

		#endregion

		//
		// EVENT HANDLERS
		//

		/// <summary>
		/// Handles the click event raised by the help command button.
		/// </summary>
		/// <param name="sender">
		/// The sender of this event.
		/// </param>
		/// <param name="args">
		/// The event arguments associated with this event.
		/// </param>
		private void HelpCommandButton_Click(object sender, System.EventArgs args) {
		}

		/// <summary>
		/// Load runs when the form is first shown, after construction. Results added before then
		/// are lost, because the name box is cleared and the folder box is overwritten with the
		/// path. Call AddResults only after the form has loaded.
		/// </summary>
		private void PublishingResultsDialogBase_Load(object sender, EventArgs e) {
			ErrorSummaryLabel.Enabled = false;

			KnowledgeObjetNameTextBox.Text = "";
			
			// Render publishing directory into text display
			PublishingFolderTextBox.Text = m_PublishedFromFolderPath;
		}
	}
}
