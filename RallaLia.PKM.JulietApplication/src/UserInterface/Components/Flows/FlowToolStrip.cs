using System;
using System.Windows.Forms;
using RallaLia.Extensibility;
using RallaLia.Extensibility.Producer;
using RallaLia.PKM.Flows.Core;
using RallaLia.PKM.Flows.Producer;
using RallaLia.PKM.UserInterface.Docking.Toolbar;
using RallaLia.PKM.JulietApplication.Properties;
using FlowUtilities = RallaLia.PKM.Flows.Core.Utilities;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Flows
{
    /// <summary>
    /// Defines a view for interacting with the primary <see cref="IFlowProducer"/> features.
    /// </summary>
    internal sealed class FlowToolStrip : DockableToolStrip, IFlowEditModeView
    {
        private readonly ToolStripButton m_FlowsToolStripButton;

        private bool m_FlowsToolStripButtonEnabled;

        /// <summary>
        /// Initializes a new instance of the <see cref="FlowToolStrip"/> class.
        /// </summary>
        public FlowToolStrip()
        {
            // CheckOnClick flips Checked before Click fires, so the click handler reads the state
            // the user just chose.
            m_FlowsToolStripButton = new ToolStripButton { CheckOnClick = true,
                                                           DisplayStyle = ToolStripItemDisplayStyle.Image,
                                                           Image = Properties.Resources.Mouse_Flow_Edit,
                                                           Text = @"Flows" };

            // The click handler reads Checked to decide which of the two events to raise.
            m_FlowsToolStripButton.Click += HandleFlowsToolStripButtonClick;


            // In paid editions this handler restores the stored enabled state whenever something
            // else changes Enabled. In free editions it is not attached, so the button's enabled
            // state is left to the control manager below.
            if(!FeatureFlags.IsFree)
                m_FlowsToolStripButton.EnabledChanged += HandleFlowsToolStripButtonEnabledChanged;

            Dock = DockStyle.None;
            // Set before the button joins the strip, so the button starts disabled until the
            // presenter enables path editing.
            EditPathEnabled = false;

            Items.AddRange(new ToolStripItem[]{
                                                  m_FlowsToolStripButton });

            Text = @"Flows";

            // Registering here lets the manager swap in the paid-feature image for this button.
            FeatureFlaggedControlManager.Instance.Add(m_FlowsToolStripButton, Properties.Resources.Mouse_Flow_Edit_Paid);
        }

        /// <summary>
        /// Sets whether the editing menu item in the flow menu should be enabled.
        /// </summary>
        public bool EditPathEnabled
        {
            set
            {
                // Stored first, so the EnabledChanged handler triggered by the next line sees the
                // new value and leaves it alone.
                m_FlowsToolStripButtonEnabled = value;
                m_FlowsToolStripButton.Enabled = value;
            }
        }

        /// <summary>
        /// Sets whether the editing menu item in the flow menu should be checked.
        /// </summary>
        public bool EditPathActive
        {
            set { m_FlowsToolStripButton.Checked = value; }
        }

        /// <summary>
        /// Fires whenever the user clicks on the button to begin editing the flow.
        /// </summary>
        public event EventHandler BeginEditPathClicked;

        /// <summary>
        /// Fires whenever the user clicks on the button to stop editing the flow.
        /// </summary>
        public event EventHandler EndEditPathClicked;

        private void HandleFlowsToolStripButtonClick(object sender, EventArgs unused)
        {
            // Checked already holds the post-click value, so true means editing has just been
            // switched on.
            var flowEditModeActive = m_FlowsToolStripButton.Checked;
            FlowUtilities.Event.Raise(this,
                                  flowEditModeActive
                                      ? BeginEditPathClicked
                                      : EndEditPathClicked);
        }

        private void HandleFlowsToolStripButtonEnabledChanged(object sender, EventArgs e)
        {
            // Writing Enabled only when it differs keeps this handler from firing itself again
            // without end.
            if (m_FlowsToolStripButton.Enabled != m_FlowsToolStripButtonEnabled)
            {
                m_FlowsToolStripButton.Enabled = m_FlowsToolStripButtonEnabled;
            }
        }

    }
}
