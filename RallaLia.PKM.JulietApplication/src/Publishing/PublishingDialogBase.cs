using System.ComponentModel.Design;
using RallaLia.PKM.Extensibility;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework;
using RallaLia.PKM.JulietApplication.Properties;

namespace RallaLia.PKM.JulietApplication.Publishing {
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for PublishingDialogBase.
	/// </summary>
	public class PublishingDialogBase : System.Windows.Forms.Form, IEventAware {
		/// <summary>
		/// No DialogResult is set, so clicking OK does not close the dialog by itself;
		/// OnOKCommandButtonClicked must set DialogResult or close the form. Enter also reaches
		/// this button because it is the AcceptButton.
		/// </summary>
		protected System.Windows.Forms.Button m_OKCommandButton;
		/// <summary>
		/// Its DialogResult is Cancel and it is the form's CancelButton, so clicking it or pressing
		/// Escape closes the dialog with Cancel.
		/// </summary>
		protected System.Windows.Forms.Button m_CancelCommandButton;
		protected System.Windows.Forms.Button m_HelpCommandButton;
		protected System.Windows.Forms.Button m_BrowseCommandButton;
		protected System.Windows.Forms.TextBox m_FolderNameTextBox;
		private System.Windows.Forms.Label		m_FolderNameLabel;
		/// <summary>
		/// It is created inside components, so Dispose releases it along with the container.
		/// </summary>
		private System.Windows.Forms.ErrorProvider m_ErrorProvider;
		/// <summary>
		/// Copied into the label only at Load. The default matches the label's designer text.
		/// </summary>
		protected string m_DestinationText = "Directory";
		/// <summary>
		/// Has the same location, size and click handler as the OK button, so a click on either
		/// ends in OnOKCommandButtonClicked.
		/// </summary>
		protected System.Windows.Forms.Button NextButton;
		/// <summary>
		/// Only the two-argument constructor sets these. Both stay null with the parameterless
		/// constructor.
		/// </summary>
		private	string			m_ConfigurationName		= null;
		private	string			m_KnowledgeObjectFilename		= null;
		private System.ComponentModel.IContainer components;
		
		private	object				m_EventHubKey				= null;

		public object EventHubKey {
			get { return m_EventHubKey; }
		}

		public PublishingDialogBase() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

	}

		/// <summary>
		/// Calls InitializeComponent itself rather than chaining to this(). Chaining as well would
		/// create every control twice.
		/// </summary>
		public PublishingDialogBase(string configurationName, string knowledgeObjectFilename) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			// Null and empty values are rejected, but whitespace-only names pass. The checks run
			// after InitializeComponent, so the controls already exist when one fails.
			Precondition.Check(configurationName != null,					"Configuration name can't be null.");
			Precondition.Check(configurationName != string.Empty,			"Configuration name can't be empty string.");
			Precondition.Check(knowledgeObjectFilename != null,					"Filename can't be null.");
			Precondition.Check(knowledgeObjectFilename != string.Empty,			"Filename can't be empty string.");
			
			m_ConfigurationName			= configurationName;
			m_KnowledgeObjectFilename			= knowledgeObjectFilename;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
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
			if (EventHubKey != null) {
				UnregisterForEventNotification(EventHubKey);
			}
			
			// Retain event hub key
			m_EventHubKey = eventHubKey;
			
			// Gain access to event hub
			EventHub eventHub = EventHubController.Instance[EventHubKey];
			// The key is kept even when no hub is found for it, and OnRegisterEvents is then
			// skipped.
			if (eventHub != null) {
				// Register any methods with specified event hub
				OnRegisterEvents(eventHub);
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
			EventHub eventHub = EventHubController.Instance[EventHubKey];

			// Release event hub key
			m_EventHubKey = null;		
		}

		/// <summary>
		/// OK Command button.
		/// </summary>
		protected System.Windows.Forms.Button OKCommandButton {
			get {
				return (m_OKCommandButton);
			}
			// Assigning only swaps the field; the control already on the form and its wired Click
			// handler stay as they are. The same holds for the other control properties below.
			set {
				m_OKCommandButton = value;
			}
		}
		
		/// <summary>
		/// Cancel Command button.
		/// </summary>
		protected System.Windows.Forms.Button CancelCommandButton {
			get {
				return (m_CancelCommandButton);
			}
			set {
				m_CancelCommandButton = value;
			}
		}

		/// <summary>
		/// Help Command button.
		/// </summary>
		protected System.Windows.Forms.Button HelpCommandButton {
			get {
				return (m_HelpCommandButton);
			}
			set {
				m_HelpCommandButton = value;
			}
		}

		/// <summary>
		/// Browse Command button.
		/// </summary>
		protected System.Windows.Forms.Button BrowseButton {
			get {
				return (m_BrowseCommandButton);
			}
			set {
				m_BrowseCommandButton = value;
			}
		}

		/// <summary>
		/// Sets the text of text box label.
		/// </summary>
		protected string PublishDestinationLabel {
			// Write-only and read once at Load, so set it before the form is shown. Later changes
			// do not reach the label.
			set {
				m_DestinationText = value;
			}
		}
		
		/// <summary>
		/// Folder name text box.
		/// </summary>
		protected System.Windows.Forms.TextBox FolderNameTextBox {
			get {
				return (m_FolderNameTextBox);
			}
			set {
				m_FolderNameTextBox = value;
			}
		}

		/// <summary>
		/// The configuration name of the configuration which will be used to publish knowledge object
		/// </summary>
		protected string ConfigurationName {
			get {
				return (m_ConfigurationName);
			}
		}

		/// <summary>
		/// The Filename of the configuration
		/// </summary>
		protected string KnowledgeObjectFilename {
			get {
				return (m_KnowledgeObjectFilename);
			}
			// Unlike the constructor, this setter does not reject null or empty names.
			set {
				m_KnowledgeObjectFilename = value;
			}
		}

		/// <summary>
		/// The controls ErrorProvider.
		/// </summary>
		protected System.Windows.Forms.ErrorProvider ErrorProvider {
			get {
				return (m_ErrorProvider);
			}
			set {
				m_ErrorProvider = value;
			}
		}
		
	#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.m_FolderNameLabel = new System.Windows.Forms.Label();
			this.m_FolderNameTextBox = new System.Windows.Forms.TextBox();
			this.m_OKCommandButton = new System.Windows.Forms.Button();
			this.m_CancelCommandButton = new System.Windows.Forms.Button();
			this.m_HelpCommandButton = new System.Windows.Forms.Button();
			this.NextButton = new System.Windows.Forms.Button();
			this.m_ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.m_BrowseCommandButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize) (this.m_ErrorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// m_FolderNameLabel
			// 
			this.m_FolderNameLabel.Location = new System.Drawing.Point(16, 8);
			this.m_FolderNameLabel.Name = "m_FolderNameLabel";
			this.m_FolderNameLabel.Size = new System.Drawing.Size(88, 16);
			this.m_FolderNameLabel.TabIndex = 0;
			this.m_FolderNameLabel.Text = "Directory";
			// 
			// m_FolderNameTextBox
			// 
			this.m_FolderNameTextBox.Location = new System.Drawing.Point(16, 24);
			this.m_FolderNameTextBox.Name = "m_FolderNameTextBox";
			this.m_FolderNameTextBox.Size = new System.Drawing.Size(312, 20);
			this.m_FolderNameTextBox.TabIndex = 1;
			// 
			// m_OKCommandButton
			// 
			this.m_OKCommandButton.Location = new System.Drawing.Point(128, 64);
			this.m_OKCommandButton.Name = "m_OKCommandButton";
			this.m_OKCommandButton.Size = new System.Drawing.Size(75, 23);
			this.m_OKCommandButton.TabIndex = 3;
			this.m_OKCommandButton.Text = "OK";
			this.m_OKCommandButton.Click += new System.EventHandler(this.OnOKCommandButtonClicked);
			// 
			// m_CancelCommandButton
			// 
			this.m_CancelCommandButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_CancelCommandButton.Location = new System.Drawing.Point(208, 64);
			this.m_CancelCommandButton.Name = "m_CancelCommandButton";
			this.m_CancelCommandButton.Size = new System.Drawing.Size(75, 23);
			this.m_CancelCommandButton.TabIndex = 4;
			this.m_CancelCommandButton.Text = "Cancel";
			// 
			// m_HelpCommandButton
			// 
			this.m_HelpCommandButton.Location = new System.Drawing.Point(288, 64);
			this.m_HelpCommandButton.Name = "m_HelpCommandButton";
			this.m_HelpCommandButton.Size = new System.Drawing.Size(75, 23);
			this.m_HelpCommandButton.TabIndex = 5;
			this.m_HelpCommandButton.Text = "Help";
			this.m_HelpCommandButton.Click += new System.EventHandler(this.HelpCommandButton_Click);
			// 
			// NextButton
			// 
			this.NextButton.Location = new System.Drawing.Point(128, 64);
			this.NextButton.Name = "NextButton";
			this.NextButton.Size = new System.Drawing.Size(75, 23);
			this.NextButton.TabIndex = 6;
			this.NextButton.Text = "Next";
			this.NextButton.Click += new System.EventHandler(this.OnOKCommandButtonClicked);
			// 
			// m_ErrorProvider
			// 
			this.m_ErrorProvider.ContainerControl = this;
			// 
			// m_BrowseCommandButton
			// 
			this.m_BrowseCommandButton.Image = Properties.Resources.Folder_Open;
			this.m_BrowseCommandButton.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.m_BrowseCommandButton.Location = new System.Drawing.Point(334, 21);
			this.m_BrowseCommandButton.Name = "m_BrowseCommandButton";
			this.m_BrowseCommandButton.Size = new System.Drawing.Size(26, 24);
			this.m_BrowseCommandButton.TabIndex = 2;
			this.m_BrowseCommandButton.Click += new System.EventHandler(this.BrowseCommandButton_Click);
			// 
			// PublishingDialogBase
			// 
			this.AcceptButton = this.m_OKCommandButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_CancelCommandButton;
			this.ClientSize = new System.Drawing.Size(376, 102);
			this.Controls.Add(this.m_HelpCommandButton);
			this.Controls.Add(this.m_CancelCommandButton);
			this.Controls.Add(this.m_OKCommandButton);
			this.Controls.Add(this.m_BrowseCommandButton);
			this.Controls.Add(this.m_FolderNameTextBox);
			this.Controls.Add(this.m_FolderNameLabel);
			this.Controls.Add(this.NextButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PublishingDialogBase";
			this.ShowInTaskbar = false;
			this.Text = "PublishingDialogbase";
			this.Load += new System.EventHandler(this.PublishingDialogBase_Load);
			((System.ComponentModel.ISupportInitialize) (this.m_ErrorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
		
		//
		// EVENT HANDLERS
		//

		/// <summary>
		/// Called when the OK button has been clicked.
		/// </summary>
		/// <param name="sender">
		/// The sender of this event.
		/// </param>
		/// <param name="e">
		/// The event arguments associated with this event.
		/// </param>
		protected virtual void OnOKCommandButtonClicked(object sender, EventArgs e) {
		}

		/// <summary>
		/// Called when the Help button has been clicked.
		/// </summary>
		/// <param name="sender">
		/// The sender of this event.
		/// </param>
		/// <param name="e">
		/// The event arguments associated with this event.
		/// </param>
		protected virtual void HelpCommandButton_Click(object sender, EventArgs e) {
		}
		/// <summary>
		/// Called when the Browse button has been clicked.
		/// </summary>
		/// <param name="sender">
		/// The sender of this event.
		/// </param>
		/// <param name="e">
		/// The event arguments associated with this event.
		/// </param>
		protected virtual void BrowseCommandButton_Click(object sender, EventArgs e) {
		}

		//
		// METHODS
		//

		/// <summary>
		/// Called to register with the specified event hub for event notification
		/// methods on this object.
		/// </summary>
		/// <param name="eventHub">
		/// The event hub with which to register for event notification
		/// methods on this object.
		/// </param>
		protected void OnRegisterEvents(EventHub eventHub) {
		}

		/// <summary>
		/// Called to unregister with the specified event hub for event notification
		/// methods on this object.
		/// </summary>
		/// <param name="eventHub">
		/// The event hub with which to unregister for event notification
		/// methods on this object.
		/// </param>
		protected void OnUnregisterEvents(EventHub eventHub) {
		}

		bool IEventAware.IsDisposed {
			get
			{
				return IsDisposed;
			}
		}

		/// <summary>
		/// This is the only place the destination text reaches the label.
		/// </summary>
		private void PublishingDialogBase_Load(object sender, EventArgs e) {
			m_FolderNameLabel.Text = m_DestinationText;
		}
	}
}
