/*
 * Shows loading progress for the event hub named by the key passed to the constructor, advancing a
 * 25-step bar and naming the current step as load events arrive. The constructor adds the control
 * to its parent, centres and hides it, and registers three listeners, each of which calls
 * PerformStep. BeginFileLoading brings the control to the front and shows it, while EndFileLoading
 * fills, repaints, resets and hides it. Dispose removes the listeners if the key is still set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Events;

namespace RallaLia.PKM.Framework.UserInterface
{
	/// <summary>
	/// A class to represent the load file progress bar
	/// </summary>
	public class FileLoadProgressBar : UserControl, IEventAware
	{
		/// <summary>
		/// Text shown beside the Loading label for each step; load-reference types map to the first
		/// seven, while Geometry and Animations come from the scene-model and context events.
		/// </summary>
		private static readonly string Hierarchy = "Hierarchy";
		private static readonly string Startup = "Startup State";
		private static readonly string Cameras = "Cameras";
		private static readonly string Callouts = "Callouts";
		private static readonly string Tasks = "Tasks";
		private static readonly string Links = "Links";
		private static readonly string Labels = "Labels";
		private static readonly string Geometry = "Geometry";
		private static readonly string Animations = "Animations";
		/// <summary>
		/// The bar steps by 1 up to 25; steps beyond that leave the bar full.
		/// </summary>
		private static readonly int MaximumValue = 25;

		/// <summary>
		/// Set by the constructor and cleared by UnregisterForEventNotification; Dispose
		/// unregisters only while it is non-null, so the listeners are removed once.
		/// </summary>
		private object m_EventHubKey;

		/// <summary>
		/// The key used to communicated on the event hub
		/// </summary>
		public object EventHubKey
		{
			get 
			{
				return m_EventHubKey;
			}
		}

		/// <summary>
		/// Setup event registration
		/// </summary>
		/// <param name="eventHubKey"></param>
		public void RegisterForEventNotification(object eventHubKey)
		{
			// Looks up the hub by the field, not the parameter, so m_EventHubKey must be assigned
			// before this is called, as the constructor does; with no hub for the key nothing is
			// registered.
			EventHub eventHub = EventHubController.Instance[m_EventHubKey];
			if (null != eventHub)
			{
				eventHub.RegisterAsListenerForEvent(typeof(LoadSceneModels), new LoadSceneModels.Delegate(OnLoadSceneModels));
				eventHub.RegisterAsListenerForEvent(typeof(LoadDataReference), new LoadDataReference.Delegate(OnLoadDataReference));
				eventHub.RegisterAsListenerForEvent(typeof(ContextChanged), new ContextChanged.Delegate(OnContextChanged));
			}
		}

		/// <summary>
		/// Clean up event registration
		/// </summary>
		/// <param name="eventHubKey"></param>
		public void UnregisterForEventNotification(object eventHubKey)
		{
			EventHub eventHub = EventHubController.Instance[eventHubKey];
			if (null != eventHub)
			{
				eventHub.UnRegisterAsListenerForEvent(typeof(LoadSceneModels), new LoadSceneModels.Delegate(OnLoadSceneModels));
				eventHub.UnRegisterAsListenerForEvent(typeof(LoadDataReference), new LoadDataReference.Delegate(OnLoadDataReference));
				eventHub.UnRegisterAsListenerForEvent(typeof(ContextChanged), new ContextChanged.Delegate(OnContextChanged));
			}
			// Cleared even when no hub was found, so a later Dispose does not try again.
			m_EventHubKey = null;
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.Windows.Forms.ProgressBar m_LoadProgressBar;
		private System.Windows.Forms.Label m_LoadingLabel;
		private System.Windows.Forms.Label m_LoadedReferenceText;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Default constructor for Load File Progress Bar
		/// </summary>
		public FileLoadProgressBar(object eventHubKey, Control parent)
		{
			Precondition.Check(null != eventHubKey, "FileLoadProgressBar: cannot have null event hub key.");
			Precondition.Check(null != parent, "FileLoadProrgressBar: parent cannot be null.");

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Attaches to the parent first because the centring below reads Parent's size; the
			// position is computed once and is not updated when the parent resizes. An 800 by 600
			// parent and this 440 by 62 control give (180, 269).
			this.Parent = parent;
			parent.Controls.Add(this);

			m_EventHubKey = eventHubKey;

			RegisterForEventNotification(m_EventHubKey);

			m_LoadProgressBar.Value = 0;
			m_LoadProgressBar.Maximum = MaximumValue;
			m_LoadProgressBar.Step = 1;
			this.Location = new Point(this.Parent.Width/2 - this.Width/2, this.Parent.Height/2 - this.Height/2);
			// Starts hidden; events still advance the bar before BeginFileLoading shows it.
			this.Hide();
		}

		#region Public Methods

		/// <summary>
		/// Begin to show the progress bar
		/// </summary>
		public void BeginFileLoading()
		{
			this.BringToFront();
			this.Show();
		}

		/// <summary>
		/// End showing the load file progress bar
		/// </summary>
		public void EndFileLoading()
		{
			// Fills the bar and repaints at once, so the full bar is painted before the reset and
			// hide.
			m_LoadProgressBar.Value = m_LoadProgressBar.Maximum;
			this.Update();

			m_LoadedReferenceText.Text = string.Empty;
			m_LoadProgressBar.Value = 0;
			this.Hide();
		}

		#endregion

		#region Overridden Methods

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (null != m_EventHubKey)
				{
					UnregisterForEventNotification(m_EventHubKey);
					m_EventHubKey = null;
				}

				if (null != components) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Private Methods

		private void OnLoadDataReference(object sender, LoadDataReference.Arguments arguments)
		{
			string nextStepName;
			// Matches the type name exactly and case-sensitively; any other type still advances
			// the bar but clears the label.
			switch (arguments.ValueObject.DataReferenceType)
			{
				case "hierarchy":
					nextStepName = Hierarchy;
					break;
				case "SceneState":
					nextStepName = Startup;
					break;
				case "link":
					nextStepName = Links;
					break;
				case "callout":
					nextStepName = Callouts;
					break;
				case "label":
					nextStepName = Labels;
					break;
				case "camera":
					nextStepName = Cameras;
					break;
				case "task":
					nextStepName = Tasks;
					break;
				default:
					nextStepName = string.Empty;
					break;
			}
			PerformStep(nextStepName);
		}

		private void OnLoadSceneModels(object sender, LoadSceneModels.Arguments arguments)
		{
			PerformStep(Geometry);
		}

		private void OnContextChanged(object sender, ContextChanged.Arguments arguments)
		{
			PerformStep(Animations);
		}

		private void PerformStep(string stepName)
		{
			// Each call advances one step whatever its name, and Update paints the new value and
			// text immediately rather than waiting for the message loop.
			m_LoadProgressBar.PerformStep();
			m_LoadedReferenceText.Text = stepName;
			this.Update();
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_LoadProgressBar = new System.Windows.Forms.ProgressBar();
			this.m_LoadingLabel = new System.Windows.Forms.Label();
			this.m_LoadedReferenceText = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_LoadProgressBar
			// 
			this.m_LoadProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_LoadProgressBar.Location = new System.Drawing.Point(16, 16);
			this.m_LoadProgressBar.Name = "m_LoadProgressBar";
			this.m_LoadProgressBar.Size = new System.Drawing.Size(416, 16);
			this.m_LoadProgressBar.TabIndex = 0;
			// 
			// m_LoadingLabel
			// 
			this.m_LoadingLabel.Location = new System.Drawing.Point(16, 40);
			this.m_LoadingLabel.Name = "m_LoadingLabel";
			this.m_LoadingLabel.Size = new System.Drawing.Size(48, 16);
			this.m_LoadingLabel.TabIndex = 1;
			this.m_LoadingLabel.Text = "Loading:";
			// 
			// m_LoadedReferenceText
			// 
			this.m_LoadedReferenceText.Location = new System.Drawing.Point(72, 40);
			this.m_LoadedReferenceText.Name = "m_LoadedReferenceText";
			this.m_LoadedReferenceText.Size = new System.Drawing.Size(360, 16);
			this.m_LoadedReferenceText.TabIndex = 2;
			// 
			// FileLoadProgressBar
			// 
			this.ClientSize = new System.Drawing.Size(440, 62);
			this.Controls.Add(this.m_LoadedReferenceText);
			this.Controls.Add(this.m_LoadingLabel);
			this.Controls.Add(this.m_LoadProgressBar);
			this.Name = "FileLoadProgressBar";
			this.ResumeLayout(false);

		}
		#endregion

		#region IEventAware Members

		/// <summary>
		/// Forwards to Control.IsDisposed.
		/// </summary>
		bool IEventAware.IsDisposed
		{
			get
			{
				return IsDisposed;
			}
		}

		#endregion

	}
}
