/*
 * Floating tool window holding the controls that format the current flow, acting as the view that
 * flow controllers set and listen to. Property setters push values into the controls, and the
 * controls' change events are raised again as the view's events through FlowUtilities.Event.Raise.
 * Two FlowVertexVisualizationStyleView editors cover all points and the selected points, and they
 * share one color dialog. A CurrentFlowVisibilityToggleHelper turns clicks on the single
 * visibility button into ShowClicked or HideClicked. The window takes its owner form when first
 * shown and is hidden, not closed, when the user closes it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.Extensibility.Events;
using RallaLia.PKM.Flows.Producer;
using RallaLia.PKM.UserInterface.Docking.Framework;
using FlowUtilities = RallaLia.PKM.Flows.Core.Utilities;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Flows
{
    /// <summary>
    /// The floating palette that formats the current flow: the spacing of its indicators, the
    /// indicator color, scale and speed of all its points and of the selected ones, and a
    /// button that shows or hides the flow. The flow controllers of RallaLia.PKM.Flows.Producer drive it through
    /// IFlowPaletteView and ICurrentFlowVisibilityView.
    /// </summary>
    internal sealed class FlowPalette : FloatingToolWindow, IFlowPaletteView, ICurrentFlowVisibilityView
    {
        private readonly Label m_FlowNameLabel = new Label();
        private readonly NumericUpDown m_SpacingUpDown = new NumericUpDown();
        /// <summary>
        /// Editor for the indicator style of every point, while m_SelectedVerticesView edits only
        /// the selected points.
        /// </summary>
        private readonly FlowVertexVisualizationStyleView m_AllVerticesView = new FlowVertexVisualizationStyleView();
        private readonly FlowVertexVisualizationStyleView m_SelectedVerticesView = new FlowVertexVisualizationStyleView();
        private readonly Button m_VisibilityButton = new Button();
        /// <summary>
        /// Receives the show and hide enabled states and the button clicks, and reports when the
        /// button should be enabled and which of ShowClicked or HideClicked to raise.
        /// </summary>
        private readonly CurrentFlowVisibilityToggleHelper m_VisibilityToggleHelper = new CurrentFlowVisibilityToggleHelper();
        /// <summary>
        /// The owner passed in if it is a Control, otherwise null.
        /// </summary>
        private readonly Control m_OwnerControl;
        /// <summary>
        /// True while the FlowIndicatorSpacing setter changes the box, so HandleSpacingValueChanged
        /// does not send FlowIndicatorSpacingChanged back to the controller.
        /// </summary>
        private bool m_SettingSpacing;

        public FlowPalette(IWin32Window owner)
        {
            Text = "Flow";
            ShowInTaskbar = false;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.Manual;
            // Placed 300 pixels left of the primary screen's working-area right edge and 120
            // pixels below its top. For a working area from 0 to 1920 wide starting at top 0, that
            // is (1620, 120).
            Location = new Point(Screen.PrimaryScreen.WorkingArea.Right - 300, Screen.PrimaryScreen.WorkingArea.Top + 120);
            ClientSize = new Size(260, 400);

            // One dialog serves both editors.
            ColorDialog colorDialog = new ColorDialog { FullOpen = true };
            m_AllVerticesView.SetIndicatorColorDialog(colorDialog);
            m_SelectedVerticesView.SetIndicatorColorDialog(colorDialog);

            // Spacing runs from 0.01 to 1000 in steps of 0.1 and is shown with two decimals.
            m_SpacingUpDown.DecimalPlaces = 2;
            m_SpacingUpDown.Minimum = 0.01m;
            m_SpacingUpDown.Maximum = 1000m;
            m_SpacingUpDown.Increment = 0.1m;
            m_SpacingUpDown.ValueChanged += HandleSpacingValueChanged;

            // Each editor event is raised again with the same arguments as the matching palette
            // event, whose field is read when the event fires.
            m_AllVerticesView.IndicatorColorChanged += (s, e) => FlowUtilities.Event.Raise(this, AllVerticesIndicatorColorChanged, e);
            m_AllVerticesView.IndicatorScaleChanged += (s, e) => FlowUtilities.Event.Raise(this, AllVerticesIndicatorScaleChanged, e);
            m_AllVerticesView.IndicatorSpeedChanged += (s, e) => FlowUtilities.Event.Raise(this, AllVerticesIndicatorSpeedChanged, e);
            m_AllVerticesView.TransitionIndicatorColorsRequested += (s, e) => FlowUtilities.Event.Raise(this, TransitionAllVerticesIndicatorColorsRequested, e);
            m_SelectedVerticesView.IndicatorColorChanged += (s, e) => FlowUtilities.Event.Raise(this, SelectedVerticesIndicatorColorChanged, e);
            m_SelectedVerticesView.IndicatorScaleChanged += (s, e) => FlowUtilities.Event.Raise(this, SelectedVerticesIndicatorScaleChanged, e);
            m_SelectedVerticesView.IndicatorSpeedChanged += (s, e) => FlowUtilities.Event.Raise(this, SelectedVerticesIndicatorSpeedChanged, e);
            m_SelectedVerticesView.TransitionIndicatorColorsRequested += (s, e) => FlowUtilities.Event.Raise(this, TransitionSelectedVerticesIndicatorColorsRequested, e);

            m_VisibilityButton.Text = "Show / Hide Flow";
            // Disabled until the toggle helper reports that it is enabled.
            m_VisibilityButton.Enabled = false;
            m_VisibilityButton.Click += (s, e) => m_VisibilityToggleHelper.PerformClick();
            m_VisibilityToggleHelper.EnabledChanged += (s, e) => m_VisibilityButton.Enabled = e.Value;
            m_VisibilityToggleHelper.HideClicked += (s, e) => FlowUtilities.Event.Raise(this, HideClicked);
            m_VisibilityToggleHelper.ShowClicked += (s, e) => FlowUtilities.Event.Raise(this, ShowClicked);

            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, AutoScroll = true };
            layout.Controls.Add(m_FlowNameLabel);
            layout.Controls.Add(new Label { Text = "Indicator spacing", AutoSize = true });
            layout.Controls.Add(m_SpacingUpDown);
            layout.Controls.Add(new Label { Text = "All points", AutoSize = true });
            layout.Controls.Add(m_AllVerticesView);
            layout.Controls.Add(new Label { Text = "Selected points", AutoSize = true });
            layout.Controls.Add(m_SelectedVerticesView);
            layout.Controls.Add(m_VisibilityButton);
            m_FlowNameLabel.AutoSize = true;
            m_FlowNameLabel.Font = new Font(Font, FontStyle.Bold);
            Controls.Add(layout);

            m_OwnerControl = owner as Control;
        }

        public string FlowName
        {
            // Null shows as an empty label.
            set { m_FlowNameLabel.Text = value ?? string.Empty; }
        }

        /// <summary>Null when the points differ; the box then shows no value.</summary>
        public double? FlowIndicatorSpacing
        {
            set
            {
                // The flag is reset in finally, so a failed set does not silence later user
                // changes.
                m_SettingSpacing = true;
                try
                {
                    if (value.HasValue)
                    {
                        // The value is clamped into the box's range, because Value throws for
                        // values outside Minimum and Maximum. For example, 0.004 becomes 0.01 and
                        // 2500 becomes 1000.
                        m_SpacingUpDown.Value = Math.Max(m_SpacingUpDown.Minimum, Math.Min(m_SpacingUpDown.Maximum, (decimal)value.Value));
                    }
                    else
                    {
                        m_SpacingUpDown.Text = string.Empty;
                    }
                }
                finally
                {
                    m_SettingSpacing = false;
                }
            }
        }

        public IEnumerable<Color> AllVerticesIndicatorColors
        {
            set { m_AllVerticesView.SetIndicatorColors(value); }
        }

        public IEnumerable<double> AllVerticesIndicatorScales
        {
            set { m_AllVerticesView.SetIndicatorScales(value); }
        }

        public IEnumerable<double> AllVerticesIndicatorSpeeds
        {
            set { m_AllVerticesView.SetIndicatorSpeeds(value); }
        }

        public IEnumerable<Color> SelectedVerticesIndicatorColors
        {
            set { m_SelectedVerticesView.SetIndicatorColors(value); }
        }

        public IEnumerable<double> SelectedVerticesIndicatorScales
        {
            set { m_SelectedVerticesView.SetIndicatorScales(value); }
        }

        public IEnumerable<double> SelectedVerticesIndicatorSpeeds
        {
            set { m_SelectedVerticesView.SetIndicatorSpeeds(value); }
        }

        /// <summary>With no selected point the selected-points editor is disabled.</summary>
        public int ApplicableVertexCount
        {
            set { m_SelectedVerticesView.Enabled = value > 0; }
        }

        public bool HideEnabled
        {
            // Both enabled states go to the toggle helper, which drives the button.
            set { m_VisibilityToggleHelper.HideEnabled = value; }
        }

        public bool ShowEnabled
        {
            set { m_VisibilityToggleHelper.ShowEnabled = value; }
        }

        public event EventHandler<EventArgs<double>> FlowIndicatorSpacingChanged;

        public event EventHandler<EventArgs<Color>> AllVerticesIndicatorColorChanged;

        public event EventHandler<EventArgs<double>> AllVerticesIndicatorScaleChanged;

        public event EventHandler<EventArgs<double>> AllVerticesIndicatorSpeedChanged;

        public event EventHandler<EventArgs<Color, Color>> TransitionAllVerticesIndicatorColorsRequested;

        public event EventHandler<EventArgs<Color>> SelectedVerticesIndicatorColorChanged;

        public event EventHandler<EventArgs<double>> SelectedVerticesIndicatorScaleChanged;

        public event EventHandler<EventArgs<double>> SelectedVerticesIndicatorSpeedChanged;

        public event EventHandler<EventArgs<Color, Color>> TransitionSelectedVerticesIndicatorColorsRequested;

        public event EventHandler HideClicked;

        public event EventHandler ShowClicked;

        private EventHandler<EventArgs<bool>> m_VisibleChanged;

        /// <summary>
        /// Implemented explicitly because Form already has a VisibleChanged event with plain
        /// EventArgs. This one carries the new Visible value.
        /// </summary>
        event EventHandler<EventArgs<bool>> IFlowPaletteView.VisibleChanged
        {
            add { m_VisibleChanged += value; }
            remove { m_VisibleChanged -= value; }
        }

        /// <summary>
        /// The palette floats over the window of the form that made it; that window is known
        /// only once the form has been placed in it, so it is taken when the palette is shown.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            // Owner is set at most once: only when the palette is shown, has no owner yet, and the
            // owner control sits on a form.
            if (Visible && Owner == null && m_OwnerControl != null && m_OwnerControl.FindForm() != null)
            {
                Owner = m_OwnerControl.FindForm();
            }
            base.OnVisibleChanged(e);
            // Raised after the base handling, with the current Visible value, on every show and
            // hide.
            FlowUtilities.Event.Raise(this, m_VisibleChanged, Visible);
        }

        /// <summary>Closing only hides the palette; the flow controllers show it again.</summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Only a user close becomes a Hide. Other reasons, such as the owner form closing or
            // Windows shutting down, close the form.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }

        private void HandleSpacingValueChanged(object sender, EventArgs e)
        {
            if (!m_SettingSpacing)
            {
                // Only changes made by the user reach here with the flag clear, and the value is
                // sent as a double.
                FlowUtilities.Event.Raise(this, FlowIndicatorSpacingChanged, (double)m_SpacingUpDown.Value);
            }
        }
    }
}
