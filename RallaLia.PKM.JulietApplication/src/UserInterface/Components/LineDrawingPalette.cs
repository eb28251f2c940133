/*
 * Shows and edits the active camera's outline surface detail as a percentage in a small fixed
 * dialog. The dialog subscribes to an event hub for three events: configuration activated, which
 * stores the context and loads and enables the value; context closed, which clears it; and change
 * line drawing details, which loads a new detail number. A user edit writes the converted value
 * back to the camera, invalidates every region through the event firing manager and repaints.
 * Edits only take effect after RegisterForEventNotification has run and a configuration has been
 * activated.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
	public class LineDrawingPalette : Form, IEventAware
	{
        private IKnowledgeObjectContext m_Context = null;
        private object m_EventHubKey = null;
		private EventFiringManager m_EventFiringManager = null;
         
		public LineDrawingPalette()
		{
			InitializeComponent();
		}

		public void SetPaletteEnabledState(bool enabled)
		{
			DetailLevelUpDown.Enabled = enabled;
		}

		public void RefreshDetailValue()
		{
			if (m_Context != null)
				DetailLevelUpDown.Value = SurfaceDetailToPercentage(m_Context.ActiveViewport.RenderViewport.ActiveCamera.OutlineSurfaceDetail);
		}

		public object EventHubKey
		{
            get { return m_EventHubKey; }
		}

        public void RegisterForEventNotification(object eventHubKey)
		{
			// Drops the listeners on any earlier hub first, so the form is never subscribed to two
			// hubs.
			if (m_EventHubKey != null)
				UnregisterForEventNotification(m_EventHubKey);

			m_EventHubKey = eventHubKey;
			m_EventFiringManager = new EventFiringManager(this, eventHubKey);
			EventHub eventHub = EventHubController.Instance[m_EventHubKey];
			if (eventHub != null)
			{
				eventHub.RegisterAsListenerForEvent(typeof(ConfigurationActivated), new ConfigurationActivated.Delegate(OnConfigurationActivated));
				eventHub.RegisterAsListenerForEvent(typeof(ContextClosed), new ContextClosed.Delegate(OnContextClosed));
				eventHub.RegisterAsListenerForEvent(typeof(ChangeLineDrawingDetails), new ChangeLineDrawingDetails.Delegate(OnChangeLineDrawingDetails));
			}
		}

		public void UnregisterForEventNotification(object eventHubKey)
		{
			EventHub eventHub = EventHubController.Instance[eventHubKey];
			if (eventHub != null)
			{
				eventHub.UnRegisterAsListenerForEvent(typeof(ConfigurationActivated), new ConfigurationActivated.Delegate(OnConfigurationActivated));
				eventHub.UnRegisterAsListenerForEvent(typeof(ContextClosed), new ContextClosed.Delegate(OnContextClosed));
				eventHub.UnRegisterAsListenerForEvent(typeof(ChangeLineDrawingDetails), new ChangeLineDrawingDetails.Delegate(OnChangeLineDrawingDetails));
			}
			m_EventHubKey = null;
			m_EventFiringManager = null;
		}
 
		private void OnConfigurationActivated(object sender, ConfigurationActivated.Arguments args)
		{
			m_Context = args.ValueObject.Context;
			// Assigning Value raises ValueChanged when it differs, so loading a value also pushes
			// it back to the camera and invalidates.
			DetailLevelUpDown.Value = SurfaceDetailToPercentage(m_Context.ActiveViewport.RenderViewport.ActiveCamera.OutlineSurfaceDetail);
			DetailLevelUpDown.Enabled = true;
		}

		private void OnContextClosed(object sender, ContextClosed.Arguments args)
		{
			DetailLevelUpDown.Enabled = false;
			// Value must lie within the control's Minimum and Maximum or NumericUpDown throws.
			DetailLevelUpDown.Value = 0.0m;
			m_Context = null;
		}

		private void OnChangeLineDrawingDetails(object sender, ChangeLineDrawingDetails.Arguments args)
		{
			if (m_Context != null)
				DetailLevelUpDown.Value = SurfaceDetailToPercentage(args.ValueObject.DetailNumber);
		}

		/// <summary>
		/// Percentage = 101 - detail * 200, and detail = (101 - percentage) / 200, so detail 0.5
		/// gives 1 and detail 0 gives 101.
		/// </summary>
		private static readonly decimal RatioInDecimal = 200m;
		private static readonly float RatioInFloat = 200f;
		private static readonly float InverseAmount = 101;

		private void OnDetailLevelUpDownValueChanged(object sender, EventArgs e)
		{
			if (m_Context != null && m_Context.ActiveConfiguration != null)
			{
				m_Context.ActiveViewport.RenderViewport.ActiveCamera.OutlineSurfaceDetail = PercentageToSurfaceDetail(DetailLevelUpDown.Value);
				// This dereferences the firing manager without a check, so it relies on
				// RegisterForEventNotification having set it before a context arrives.
				m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
				this.Refresh();
			}
		}

		private decimal SurfaceDetailToPercentage(float surfaceDetailValue)
		{
			// Goes through float, so the result can carry float rounding before the control shows
			// it.
			return Convert.ToDecimal(InverseAmount - (surfaceDetailValue * RatioInFloat));
		}

		private float PercentageToSurfaceDetail(decimal percentage)
		{
			return Convert.ToSingle(((decimal)InverseAmount - percentage) / RatioInDecimal);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region IEventAware Members

		bool IEventAware.IsDisposed
		{
			// Lets the event code ask the form whether it has been disposed.
			get { return this.IsDisposed; }
		}

		#endregion

		/// <summary>
		/// Control sizes, text and range come from the form's resources; the value starts at 1.
		/// </summary>
		private void InitializeComponent()
		{
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LineDrawingPalette));
            this.DetailLevelUpDown = new System.Windows.Forms.NumericUpDown();
            this.DetailLevelLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.DetailLevelUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // DetailLevelUpDown
            // 
            resources.ApplyResources(this.DetailLevelUpDown, "DetailLevelUpDown");
            this.DetailLevelUpDown.Name = "DetailLevelUpDown";
            this.DetailLevelUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.DetailLevelUpDown.ValueChanged += new System.EventHandler(this.OnDetailLevelUpDownValueChanged);
            // 
            // DetailLevelLabel
            // 
            resources.ApplyResources(this.DetailLevelLabel, "DetailLevelLabel");
            this.DetailLevelLabel.Name = "DetailLevelLabel";
            // 
            // LineDrawingPalette
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.DetailLevelLabel);
            this.Controls.Add(this.DetailLevelUpDown);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LineDrawingPalette";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            ((System.ComponentModel.ISupportInitialize)(this.DetailLevelUpDown)).EndInit();
            this.ResumeLayout(false);

		}

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.NumericUpDown DetailLevelUpDown;
        private System.Windows.Forms.Label DetailLevelLabel; 
	}
}
