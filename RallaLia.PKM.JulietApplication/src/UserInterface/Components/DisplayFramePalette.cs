/*
 * Implements a tool-window form for two settings: the base region size (width and height) kept by
 * the active configuration's camera data manager, and whether the workspace shows its display
 * frame. SetWorkspace attaches the palette to a loaded workspace and calls SetupPalette.
 * SetupPalette seeds the spin boxes from the camera data and subscribes to its size-change event
 * so the boxes follow outside edits. When an empty size is found, it uses the viewport minus
 * borders, and it clamps to MinDimension..MaxDimension. User edits go back through
 * CommitDisplayFrameSize when a spin box validates, which writes the size and reports a modified
 * context through the event firing manager. That manager exists only after
 * RegisterForEventNotification, and closing the workspace or the context detaches the palette and
 * disables its controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.JulietApplication.UserInterface.Components;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    internal class DisplayFramePalette
        : Form
        , IEventAware
    {
        /// <summary>
        /// Key of the hub the palette was last registered with; null until
        /// RegisterForEventNotification runs, and UnregisterForEventNotification does not reset it.
        /// </summary>
        public object EventHubKey
        {
            get { return m_EventHubKey; }
        }

        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        public DisplayFramePalette()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Detaches from the previous workspace's Closed and Load events first so handlers never
        /// stack up across calls; passing null only detaches.
        /// </summary>
        public void SetWorkspace(Workspace workspace)
        {
            if (m_Workspace != null)
            {
                m_Workspace.Closed -= new EventHandler(OnWorkspaceClosed);
                m_Workspace.Load -= new EventHandler(OnWorkspaceLoad);
            }

            m_Workspace = workspace;

            if (workspace != null)
            {
                // The palette reads sizes and viewport from the workspace's context, so a
                // workspace that is not yet visible is rejected.
                Precondition.Check(workspace.Visible, "Workspace is not yet loaded");

                SetupPalette();

                // respond when the workspace is closed
                workspace.Closed += new EventHandler(OnWorkspaceClosed);

                // respond when the workspace layout is updated and the client areas are changed
                workspace.Load += new EventHandler(OnWorkspaceLoad);
            }
        }

        /// <summary>
        /// Listens on one hub at a time: an existing registration is removed before the new one is
        /// made. The firing manager created here is bound to the new key and is what
        /// CommitDisplayFrameSize uses to report size edits.
        /// </summary>
        public void RegisterForEventNotification(object eventHubKey)
        {
            Precondition.ObjectNotNull(eventHubKey, "eventHubKey");
            EventHub hub = EventHubController.Instance[eventHubKey];
            Precondition.ObjectNotNull(hub, "hub");

            // if it currently listening on events, stop
            if (m_EventHubKey != null)
            {
                UnregisterForEventNotification(m_EventHubKey);
            }

            m_EventFiringManager = new EventFiringManager(this, eventHubKey);
            m_EventHubKey = eventHubKey;
            hub.RegisterAsListenerForEvent(typeof(ConfigurationActivated),
                new ConfigurationActivated.Delegate(OnConfigurationActivated));

            hub.RegisterAsListenerForEvent(typeof(ContextClosed),
                new ContextClosed.Delegate(OnContextClosed));
        }

        public void UnregisterForEventNotification(object eventHubKey)
        {
            Precondition.ObjectNotNull(eventHubKey, "eventHubKey");
            EventHub hub = EventHubController.Instance[eventHubKey];
            Precondition.ObjectNotNull(hub, "hub");

            // New delegates over the same target and method compare equal to the ones passed at
            // registration, which is what lets them identify the listeners to remove.
            hub.UnRegisterAsListenerForEvent(typeof(ConfigurationActivated),
                new ConfigurationActivated.Delegate(OnConfigurationActivated));
            hub.UnRegisterAsListenerForEvent(typeof(ContextClosed),
                new ContextClosed.Delegate(OnContextClosed));

            // m_EventHubKey keeps its value here; only the firing manager is dropped.
            m_EventFiringManager = null;
        }

        #endregion Public Methods

        #region Event Handlers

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

        /// <summary>
        /// Validating fires when focus leaves the spin box, including the Return key handling below
        /// that moves focus to the group box; without a workspace there is no camera data to write.
        /// </summary>
        private void OnWidthUpDownValidating(object sender, CancelEventArgs e)
        {
            if (m_Workspace == null)
            {
                return;
            }

            // set the base region size
            CommitDisplayFrameSize();
        }

        private void OnHeightUpDownValidating(object sender, CancelEventArgs e)
        {
            if (m_Workspace == null)
            {
                return;
            }

            // set the base region size
            CommitDisplayFrameSize();
        }

        /// <summary>
        /// Resets the palette to an unattached state. Checked = false raises CheckedChanged while
        /// the checkbox is still enabled, so the closing workspace's DisplayFrameVisible is set to
        /// false as well.
        /// </summary>
        private void OnWorkspaceClosed(object sender, EventArgs e)
        {
            Invariant.ObjectNotNull(m_Workspace, "m_Workspace");
            if (m_Workspace.KnowledgeObjectContext != null &&
                m_Workspace.KnowledgeObjectContext.ActiveConfiguration != null)
            {
                m_Workspace.KnowledgeObjectContext
                    .ActiveConfiguration.CameraDataManager.BaseRegionSizeChanged -=
                    new EventHandler(OnBaseRegionSizeChanged);
            }
            m_ShowDisplayFrameCheckBox.Checked = false;
            // The chained assignment sets Minimum to 0 before Value, so 0 is in range when
            // assigned; NumericUpDown rejects a Value below Minimum. SetupPalette raises Minimum
            // back to MinDimension.
            m_HeightUpDown.Value = m_HeightUpDown.Minimum = 0;
            m_WidthUpDown.Value = m_WidthUpDown.Minimum = 0;
            SetWorkspace(null);
            SetControlsEnabled(false);
        }

        /// <summary>
        /// Always writes the spin box values to the camera data, but reports a modified context
        /// only on a real change: stored 640x480 with boxes at 640x500 writes and fires, while
        /// boxes at 640x480 write and fire nothing.
        /// </summary>
        private void CommitDisplayFrameSize()
        {
            Invariant.ObjectNotNull(m_Workspace, "m_Workspace");
            Invariant.ObjectNotNull(m_Workspace.KnowledgeObjectContext,
                "m_Workspace.KnowledgeObjectContext");
            ICameraDataManager cameraData =
                m_Workspace.KnowledgeObjectContext.ActiveConfiguration.CameraDataManager;

            // The old size is captured before the write so the comparison below sees the values
            // from before the assignment.
            int oldHeight = cameraData.BaseRegionSize.Height,
                oldWidth = cameraData.BaseRegionSize.Width,
                newHeight = (int)m_HeightUpDown.Value,
                newWidth = (int)m_WidthUpDown.Value;

            cameraData.BaseRegionSize = new Size(newWidth,
                newHeight);

            if (newHeight != oldHeight ||
                newWidth != oldWidth)
            {
                m_EventFiringManager.ContextModified(
                    m_Workspace.KnowledgeObjectContext, true);
            }
        }

        /// <summary>
        /// Called on attach, on workspace Load and on configuration activation. Without a context
        /// or an active configuration the controls are disabled and nothing else is touched.
        /// </summary>
        private void SetupPalette()
        {
            Invariant.ObjectNotNull(m_Workspace, "Workspace");
            if (m_Workspace.KnowledgeObjectContext == null ||
                m_Workspace.KnowledgeObjectContext.ActiveConfiguration == null)
            {
                SetControlsEnabled(false);
                return;
            }

            KnowledgeObjectContext context = m_Workspace.KnowledgeObjectContext;
            // Removing the handler first keeps exactly one subscription after repeated calls, and
            // keeps any change notifications from the writes below from reaching
            // OnBaseRegionSizeChanged mid-setup.
            context.ActiveConfiguration.CameraDataManager.BaseRegionSizeChanged -=
                new EventHandler(OnBaseRegionSizeChanged);

            Size currentBase = m_Workspace.KnowledgeObjectContext.ActiveConfiguration.
                CameraDataManager.BaseRegionSize;
            Size newBase = currentBase;
            // if there is no base region size, use the viewport
            if (newBase.IsEmpty)
            {
                // An empty size means width and height are both 0. The border is removed from each
                // side, so an 800x600 viewport gives 792x592.
                newBase = new Size(context.ActiveViewport.Size.Width -
                        2 * DisplayFrameBorderWidth,
                        context.ActiveViewport.Size.Height -
                        2 * DisplayFrameBorderWidth);

                m_Workspace.KnowledgeObjectContext.ActiveConfiguration.
                    CameraDataManager.BaseRegionSize = newBase;
            }

            // make sure that the values are within min and max
            if (newBase.Width > MaxDimension ||
                newBase.Width < MinDimension ||
                newBase.Height > MaxDimension ||
                newBase.Height < MinDimension)
            {
                // Each dimension is forced into MinDimension..MaxDimension, e.g. 2500x50 becomes
                // 2000x100, and the clamped size is stored back so camera data and spin boxes
                // agree.
                newBase.Width = Math.Max(newBase.Width, MinDimension);
                newBase.Width = Math.Min(newBase.Width, MaxDimension);
                newBase.Height = Math.Max(newBase.Height, MinDimension);
                newBase.Height = Math.Min(newBase.Height, MaxDimension);

                m_Workspace.KnowledgeObjectContext.ActiveConfiguration.
                    CameraDataManager.BaseRegionSize = newBase;
            }

            // These values are already within 100..2000, which fits both the lowered minimum of 0
            // left by OnWorkspaceClosed and the minimum restored on the next line.
            m_WidthUpDown.Value = newBase.Width;
            m_HeightUpDown.Value = newBase.Height;
            m_HeightUpDown.Minimum = m_WidthUpDown.Minimum = MinDimension;

            // If the checkbox is enabled at this point, its change handler writes this same value
            // back to the workspace.
            m_ShowDisplayFrameCheckBox.Checked = m_Workspace.DisplayFrameVisible;

            context.ActiveConfiguration.CameraDataManager.BaseRegionSizeChanged +=
                new EventHandler(OnBaseRegionSizeChanged);
            SetControlsEnabled(true);
        }

        /// <summary>
        /// Only top-level controls are visited: the checkbox and the group box, whose Enabled state
        /// also governs the spin boxes and labels inside it.
        /// </summary>
        private void SetControlsEnabled(bool enabled)
        {
            foreach (Control c in this.Controls)
            {
                c.Enabled = enabled;
            }
        }

        private void OnWorkspaceLoad(object sender, EventArgs e)
        {
            SetupPalette();   
        }

        /// <summary>
        /// Mirrors size changes made elsewhere into the spin boxes. NumericUpDown throws for values
        /// outside Minimum..Maximum, so incoming sizes are expected within 100..2000.
        /// </summary>
        private void OnBaseRegionSizeChanged(object sender, EventArgs e)
        {
            Invariant.ObjectNotNull(m_Workspace, "Workspace");
            Invariant.ObjectNotNull(m_Workspace.KnowledgeObjectContext,
                "Workspace.KnowledgeObjectContext");
            Size currentBase = m_Workspace.KnowledgeObjectContext.ActiveConfiguration.
                CameraDataManager.BaseRegionSize;
            m_WidthUpDown.Value = currentBase.Width;
            m_HeightUpDown.Value = currentBase.Height;
        }
        

        /// <summary>
        /// Return moves focus to the group box, which makes the spin box validate and commit its
        /// value; Handled keeps the key from being processed further.
        /// </summary>
        private void OnHeightUpDownKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.ActiveControl = m_SizeGroupBox;
                e.Handled = true;
            }
        }

        private void OnWidthUpDownKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.ActiveControl = m_SizeGroupBox;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Changes made while the checkbox is disabled are not forwarded to the workspace.
        /// </summary>
        private void OnShowDisplayFrameCheckBoxCheckChanged(object sender, EventArgs e)
        {
            if (!m_ShowDisplayFrameCheckBox.Enabled)
            {
                return;
            }

            Precondition.ObjectNotNull(m_Workspace, "Workspace");
            m_Workspace.DisplayFrameVisible =
                m_ShowDisplayFrameCheckBox.Checked;
        }

        /// <summary>
        /// A newly active configuration has its own camera data, so the palette reloads from it;
        /// ignored while no workspace is attached.
        /// </summary>
        private void OnConfigurationActivated(object sender, ConfigurationActivated.Arguments notused)
        {
            if (m_Workspace != null)
            {
                SetupPalette();
            }
        }

        /// <summary>
        /// Unlike OnWorkspaceClosed, this leaves the spin box values, their minimums and the
        /// checkbox state as they are.
        /// </summary>
        private void OnContextClosed(object sender, ContextClosed.Arguments notused)
        {
            SetWorkspace(null);
            SetControlsEnabled(false);
        }

        #endregion Event Handlers

        #region Windows Form Designer Generated Code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DisplayFramePalette));
            this.m_SizeGroupBox = new System.Windows.Forms.GroupBox();
            this.m_HeightUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_WidthLabel = new System.Windows.Forms.Label();
            this.m_HeightLabel = new System.Windows.Forms.Label();
            this.m_WidthUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_ShowDisplayFrameCheckBox = new System.Windows.Forms.CheckBox();
            this.m_SizeGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_HeightUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_WidthUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // m_SizeGroupBox
            // 
            this.m_SizeGroupBox.Controls.Add(this.m_HeightUpDown);
            this.m_SizeGroupBox.Controls.Add(this.m_WidthLabel);
            this.m_SizeGroupBox.Controls.Add(this.m_HeightLabel);
            this.m_SizeGroupBox.Controls.Add(this.m_WidthUpDown);
            resources.ApplyResources(this.m_SizeGroupBox, "m_SizeGroupBox");
            this.m_SizeGroupBox.Name = "m_SizeGroupBox";
            this.m_SizeGroupBox.TabStop = false;
            // 
            // m_HeightUpDown
            // 
            resources.ApplyResources(this.m_HeightUpDown, "m_HeightUpDown");
            this.m_HeightUpDown.Maximum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.m_HeightUpDown.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.m_HeightUpDown.Name = "m_HeightUpDown";
            this.m_HeightUpDown.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.m_HeightUpDown.KeyDown += new KeyEventHandler(this.OnHeightUpDownKeyDown);
            this.m_HeightUpDown.Validating += new CancelEventHandler(this.OnHeightUpDownValidating);
            // 
            // m_WidthLabel
            // 
            resources.ApplyResources(this.m_WidthLabel, "m_WidthLabel");
            this.m_WidthLabel.Name = "m_WidthLabel";
            // 
            // m_HeightLabel
            // 
            resources.ApplyResources(this.m_HeightLabel, "m_HeightLabel");
            this.m_HeightLabel.Name = "m_HeightLabel";
            // 
            // m_WidthUpDown
            // 
            resources.ApplyResources(this.m_WidthUpDown, "m_WidthUpDown");
            this.m_WidthUpDown.Maximum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.m_WidthUpDown.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.m_WidthUpDown.Name = "m_WidthUpDown";
            this.m_WidthUpDown.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.m_WidthUpDown.KeyDown += new KeyEventHandler(this.OnWidthUpDownKeyDown);
            this.m_WidthUpDown.Validating += new CancelEventHandler(this.OnWidthUpDownValidating);
            // 
            // m_ShowDisplayFrameCheckBox
            // 
            resources.ApplyResources(this.m_ShowDisplayFrameCheckBox, "m_ShowDisplayFrameCheckBox");
            this.m_ShowDisplayFrameCheckBox.Name = "m_ShowDisplayFrameCheckBox";
            this.m_ShowDisplayFrameCheckBox.CheckedChanged += new EventHandler(this.OnShowDisplayFrameCheckBoxCheckChanged);
            // 
            // DisplayFramePalette
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_ShowDisplayFrameCheckBox);
            this.Controls.Add(this.m_SizeGroupBox);            
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DisplayFramePalette";
            this.ShowInTaskbar = false;
            this.m_SizeGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_HeightUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_WidthUpDown)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion Windows Form Designer Generated Code

		#region IEventAware Members

		/// <summary>
		/// Exposes the form's own disposal state through the IEventAware contract.
		/// </summary>
		bool IEventAware.IsDisposed
		{
			get { return this.IsDisposed; }
		}

		#endregion

        #region Fields

        System.Windows.Forms.GroupBox m_SizeGroupBox;
        System.Windows.Forms.CheckBox m_ShowDisplayFrameCheckBox;
        System.Windows.Forms.Label m_WidthLabel;
        System.Windows.Forms.Label m_HeightLabel;
        System.Windows.Forms.NumericUpDown m_HeightUpDown;
        System.Windows.Forms.NumericUpDown m_WidthUpDown;
        private System.ComponentModel.Container components;
        private object m_EventHubKey;
        private Workspace m_Workspace;
        private EventFiringManager m_EventFiringManager;
        /// <summary>
        /// Subtracted once per side from the viewport when no base size is stored; the minimum and
        /// maximum match the limits set on the spin boxes in InitializeComponent.
        /// </summary>
        private static readonly int DisplayFrameBorderWidth = 4;
        private static readonly int MinDimension = 100;
        private static readonly int MaxDimension = 2000;
        #endregion Fields
    }
}
