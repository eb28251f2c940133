/*
 * A Windows Forms panel that shows and edits the indicator colour, speed and size shared by a set
 * of selected flow steps, and raises events for each edit without changing the steps itself. The
 * owner first passes in a colour dialog, then feeds the current values through the Set methods.
 * SetIndicatorColors stores the first and last colours and the distinct set, which
 * UpdateIndicatorColorControls turns into the swatch text, swatch colour and Transition button
 * state. Clicks on the swatch, the "…" button and Transition open dialogs and raise events only
 * when the user confirms with OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.Extensibility.Events;
using RallaLia.PKM.Diagnostics;

using RallaLia.PKM.Flows.Core;
using RallaLia.PKM.Flows.Core.Extensions;
using RallaLia.PKM.Flows.Core.Utilities;
using RallaLia.PKM.UserInterface.Controls;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Flows
{
    /// <summary>
    /// Edits the indicator colour, speed and size of the selected flow steps and reports each
    /// change through its events.
    /// </summary>
    public class FlowVertexVisualizationStyleView : UserControl
    {
        #region Constructors

        /// <summary>
        /// SetIndicatorColorDialog must still be called before SetIndicatorColors or any colour
        /// click, because both read the dialog field.
        /// </summary>
        public FlowVertexVisualizationStyleView()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The three caption properties read and write the label text directly, so a caption set
        /// here replaces the designer text.
        /// </summary>
        public string IndicatorColorLabelText
        {
            get { return m_IndicatorColorLabel.Text; }
            set { m_IndicatorColorLabel.Text = value; }
        }

        public string IndicatorSpeedLabelText
        {
            get { return m_IndicatorSpeedLabel.Text; }
            set { m_IndicatorSpeedLabel.Text = value; }
        }

        public string IndicatorScaleLabelText
        {
            get { return m_IndicatorScaleLabel.Text; }
            set { m_IndicatorScaleLabel.Text = value; }
        }

        /// <summary>
        /// Passed unchanged to the transition dialog's constructor each time Transition is clicked.
        /// </summary>
        public string TransitionApplicableVerticesReplacementText { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Stored as given. The same dialog instance is read by SetIndicatorColors, used by the
        /// colour click and handed to the transition dialog.
        /// </summary>
        public void SetIndicatorColorDialog(ColorDialog indicatorColorDialog)
        {
            m_IndicatorColorDialog = indicatorColorDialog;
        }

        /// <summary>
        /// Takes the indicator colours of the selected steps in order. It sets the transition end
        /// points, the dialog's starting colour and the swatch.
        /// </summary>
        public void SetIndicatorColors(IEnumerable<Color> indicatorColors)
        {
            // Copying into a list lets the sequence be enumerated once, then indexed for the first
            // and last entries and counted.
            List<Color> orderedIndicatorColors = new List<Color>(indicatorColors);
            int numberIndicatorColors = orderedIndicatorColors.Count;
            if (numberIndicatorColors == 0)
            {
                m_CanTransition = false;
                m_TransitionStartColor = null;
                m_TransitionEndColor = null;
            }
            else
            {
                // A transition needs at least two colours, taken in the given order from first to
                // last. For example, red, green, blue gives start red and end blue. A single
                // colour sets start and end to the same value and keeps the Transition button
                // disabled.
                m_CanTransition = numberIndicatorColors > 1;
                m_TransitionStartColor = orderedIndicatorColors[0];
                m_TransitionEndColor = orderedIndicatorColors[numberIndicatorColors - 1];
            }
            // Needs SetIndicatorColorDialog to have been called first. The dialog opens on the
            // last colour, or on the base style colour when no colours were given.
            m_IndicatorColorDialog.Color = m_TransitionEndColor != null
                ? m_TransitionEndColor.Value
                : FlowVisualizationStyle.Base.IndicatorColor.Value;

            m_DistinctIndicatorColors.Clear();
            // The distinct count, not the raw count, picks the swatch text. Ten steps that share
            // one colour show a plain swatch, not "mixed".
            m_DistinctIndicatorColors.AddRange(orderedIndicatorColors.Distinct());

            UpdateIndicatorColorControls();
        }

        /// <summary>
        /// The spin box receives the values and decides what it shows. This method raises no event
        /// itself.
        /// </summary>
        public void SetIndicatorScales(IEnumerable<double> indicatorScales)
        {
            m_IndicatorScales.PresentValues(indicatorScales);
        }
        public void SetIndicatorSpeeds(IEnumerable<double> indicatorSpeeds)
        {
            m_IndicatorSpeeds.PresentValues(indicatorSpeeds);
        }
        #endregion

        #region Events

        /// <summary>
        /// Raised only after OK in the colour dialog, always with alpha 255.
        /// </summary>
        public event EventHandler<EventArgs<Color>> IndicatorColorChanged;

        /// <summary>
        /// Raised on every ValueChanged of the size spin box, with its value converted to double.
        /// </summary>
        public event EventHandler<EventArgs<double>> IndicatorScaleChanged;

        public event EventHandler<EventArgs<double>> IndicatorSpeedChanged;

        /// <summary>
        /// Raised with the start and end colours the user confirmed in the transition dialog.
        /// </summary>
        public event EventHandler<EventArgs<Color, Color>>
            TransitionIndicatorColorsRequested;

        #endregion

        #region Overrides

        /// <summary>
        /// Re-evaluates the swatch and the Transition button, whose state depends on Enabled as
        /// well as on the colours.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            UpdateIndicatorColorControls();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Both the swatch label and the "…" button are wired to this handler in
        /// InitializeComponent.
        /// </summary>
        private void HandleIndicatorColorClick(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(
                m_IndicatorColorDialog,
                "SetIndicatorColorDialog must be called before making full use of this control.");

            // On Cancel nothing is raised. The swatch is not repainted here either; it changes
            // only through SetIndicatorColors and Enabled changes.
            if (m_IndicatorColorDialog.ShowDialog(this) == DialogResult.OK)
            {
                // Alpha is forced to 255, so the raised colour is always opaque whatever the
                // dialog returns.
                Color newColor = Color.FromArgb(255, m_IndicatorColorDialog.Color);
                Event.Raise(this, IndicatorColorChanged, newColor);
            }
        }

        private void HandleIndicatorScaleValueChanged(object sender, EventArgs e)
        {
            // The control's decimal value, limited to 1 to 1000 with one decimal place, is
            // reported as a double.
            Event.Raise(this, IndicatorScaleChanged, (double) m_IndicatorScales.Value);
        }

        /// <summary>
        /// Works like the size handler, with the same range of 1 to 1000 and one decimal place.
        /// </summary>
        private void HandleIndicatorSpeedValueChanged(object sender, EventArgs e)
        {
            Event.Raise(this, IndicatorSpeedChanged, (double) m_IndicatorSpeeds.Value);
        }

        private void HandleTransitionClick(object sender, EventArgs e)
        {
            // Both are set whenever SetIndicatorColors received at least one colour. The button is
            // only enabled when it received two or more.
            Precondition.Check(
                m_TransitionStartColor != null,
                "m_TransitionStartColor must have a value.");
            Precondition.Check(
                m_TransitionEndColor != null,
                "m_TransitionEndColor must have a value.");

            // The dialog opens on the first and last colours stored by SetIndicatorColors and
            // shares the colour dialog passed to this control.
            TransitionVertexIndicatorColorsDialog dialog =
                new TransitionVertexIndicatorColorsDialog(
                    m_IndicatorColorDialog, TransitionApplicableVerticesReplacementText)
                {
                    StartColor = m_TransitionStartColor.Value,
                    EndColor = m_TransitionEndColor.Value
                };
            try
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    Event.Raise(this, TransitionIndicatorColorsRequested, dialog.StartColor,
                                dialog.EndColor);
                }
            }
            finally
            {
                // The transition dialog is created per click and released here even when raising
                // the event throws.
                if (dialog != null) dialog.Dispose();
            }
        }

        /// <summary>
        /// The border keeps the swatch visible when UpdateIndicatorColorControls gives it the
        /// panel's own background colour.
        /// </summary>
        private void HandleIndicatorColorLabelPaint(object sender, PaintEventArgs e)
        {
            ControlPaint.DrawBorder(e.Graphics, m_IndicatorColor.DisplayRectangle, SystemColors.ActiveBorder, ButtonBorderStyle.Solid);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Only the components container is disposed here. Child controls are released by the base
        /// class through the Controls collection.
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
        /// Builds and places the child controls. Both spin boxes allow 1 to 1000 with one decimal
        /// place and start at 1. The Lime swatch and the "mixed" text stay only until
        /// UpdateIndicatorColorControls first runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_IndicatorColorLabel = new System.Windows.Forms.Label();
            this.m_IndicatorSpeedLabel = new System.Windows.Forms.Label();
            this.m_IndicatorScaleLabel = new System.Windows.Forms.Label();
            this.m_Transition = new System.Windows.Forms.Button();
            this.m_IndicatorColor = new System.Windows.Forms.Label();
            this.m_IndicatorColorButton = new System.Windows.Forms.Button();
            this.m_IndicatorScales = new MultiNumericUpDown();
            this.m_IndicatorSpeeds = new MultiNumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.m_IndicatorScales)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_IndicatorSpeeds)).BeginInit();
            this.SuspendLayout();
            // 
            // m_IndicatorColorLabel
            // 
            this.m_IndicatorColorLabel.Location = new System.Drawing.Point(0, 10);
            this.m_IndicatorColorLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.m_IndicatorColorLabel.Name = "m_IndicatorColorLabel";
            this.m_IndicatorColorLabel.Size = new System.Drawing.Size(71, 20);
            this.m_IndicatorColorLabel.TabIndex = 0;
            this.m_IndicatorColorLabel.Text = "Color:";
            this.m_IndicatorColorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_IndicatorSpeedLabel
            // 
            this.m_IndicatorSpeedLabel.Location = new System.Drawing.Point(0, 42);
            this.m_IndicatorSpeedLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.m_IndicatorSpeedLabel.Name = "m_IndicatorSpeedLabel";
            this.m_IndicatorSpeedLabel.Size = new System.Drawing.Size(71, 20);
            this.m_IndicatorSpeedLabel.TabIndex = 2;
            this.m_IndicatorSpeedLabel.Text = "Speed:";
            this.m_IndicatorSpeedLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // m_IndicatorScaleLabel
            // 
            this.m_IndicatorScaleLabel.Location = new System.Drawing.Point(0, 71);
            this.m_IndicatorScaleLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.m_IndicatorScaleLabel.Name = "m_IndicatorScaleLabel";
            this.m_IndicatorScaleLabel.Size = new System.Drawing.Size(71, 20);
            this.m_IndicatorScaleLabel.TabIndex = 3;
            this.m_IndicatorScaleLabel.Text = "Size:";
            this.m_IndicatorScaleLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // m_Transition
            // 
            this.m_Transition.Location = new System.Drawing.Point(147, 8);
            this.m_Transition.Name = "m_Transition";
            this.m_Transition.Size = new System.Drawing.Size(75, 24);
            this.m_Transition.TabIndex = 1;
            this.m_Transition.Text = "Transition…";
            this.m_Transition.UseVisualStyleBackColor = true;
            this.m_Transition.Click += new System.EventHandler(this.HandleTransitionClick);
            // 
            // m_IndicatorColor
            // 
            this.m_IndicatorColor.BackColor = System.Drawing.Color.Lime;
            this.m_IndicatorColor.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_IndicatorColor.Location = new System.Drawing.Point(74, 9);
            this.m_IndicatorColor.Name = "m_IndicatorColor";
            this.m_IndicatorColor.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.m_IndicatorColor.Size = new System.Drawing.Size(48, 22);
            this.m_IndicatorColor.TabIndex = 0;
            this.m_IndicatorColor.Text = " - mixed - ";
            this.m_IndicatorColor.Click += new System.EventHandler(this.HandleIndicatorColorClick);
            this.m_IndicatorColor.Paint += new System.Windows.Forms.PaintEventHandler(this.HandleIndicatorColorLabelPaint);
            // 
            // m_IndicatorColorButton
            // 
            this.m_IndicatorColorButton.Location = new System.Drawing.Point(121, 8);
            this.m_IndicatorColorButton.Name = "m_IndicatorColorButton";
            this.m_IndicatorColorButton.Size = new System.Drawing.Size(18, 24);
            this.m_IndicatorColorButton.TabIndex = 0;
            this.m_IndicatorColorButton.Text = "…";
            this.m_IndicatorColorButton.UseVisualStyleBackColor = true;
            this.m_IndicatorColorButton.Click += new System.EventHandler(this.HandleIndicatorColorClick);
            // 
            // m_IndicatorScales
            // 
            this.m_IndicatorScales.DecimalPlaces = 1;
            this.m_IndicatorScales.Location = new System.Drawing.Point(74, 69);
            this.m_IndicatorScales.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.m_IndicatorScales.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_IndicatorScales.Name = "m_IndicatorScales";
            this.m_IndicatorScales.Size = new System.Drawing.Size(64, 20);
            this.m_IndicatorScales.TabIndex = 3;
            this.m_IndicatorScales.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_IndicatorScales.ValueChanged += new System.EventHandler(this.HandleIndicatorScaleValueChanged);
            // 
            // m_IndicatorSpeeds
            // 
            this.m_IndicatorSpeeds.DecimalPlaces = 1;
            this.m_IndicatorSpeeds.Location = new System.Drawing.Point(74, 40);
            this.m_IndicatorSpeeds.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.m_IndicatorSpeeds.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_IndicatorSpeeds.Name = "m_IndicatorSpeeds";
            this.m_IndicatorSpeeds.Size = new System.Drawing.Size(64, 20);
            this.m_IndicatorSpeeds.TabIndex = 2;
            this.m_IndicatorSpeeds.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_IndicatorSpeeds.ValueChanged += new System.EventHandler(this.HandleIndicatorSpeedValueChanged);
            // 
            // FlowVertexVisualizationStyleView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_IndicatorColor);
            this.Controls.Add(this.m_IndicatorScales);
            this.Controls.Add(this.m_IndicatorSpeeds);
            this.Controls.Add(this.m_Transition);
            this.Controls.Add(this.m_IndicatorScaleLabel);
            this.Controls.Add(this.m_IndicatorSpeedLabel);
            this.Controls.Add(this.m_IndicatorColorLabel);
            this.Controls.Add(this.m_IndicatorColorButton);
            this.Name = "FlowVertexVisualizationStyleView";
            this.Size = new System.Drawing.Size(234, 96);
            ((System.ComponentModel.ISupportInitialize)(this.m_IndicatorScales)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_IndicatorSpeeds)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
        /// <summary>
        /// Called from SetIndicatorColors and OnEnabledChanged. For example, red, red, blue gives
        /// two distinct colours, so the swatch shows " - mixed - " on the panel background.
        /// </summary>
        private void UpdateIndicatorColorControls()
        {
            switch (m_DistinctIndicatorColors.Count)
            {
                case 0:
                    m_IndicatorColor.Text = " - none - ";
                    break;
                case 1:
                    // Empty text lets the single shared colour fill the swatch.
                    m_IndicatorColor.Text = string.Empty;
                    break;
                default:
                    m_IndicatorColor.Text = " - mixed - ";
                    break;
            }

            // When disabled, or when there is no single colour, the swatch takes the panel
            // background so it never shows a colour that cannot be edited.
            if (Enabled && m_DistinctIndicatorColors.Count == 1)
            {
                Color indicatorColor = m_DistinctIndicatorColors[0];
                m_IndicatorColor.BackColor = indicatorColor;
            }
            else
            {
                m_IndicatorColor.BackColor = BackColor;
            }
            // m_CanTransition comes from the raw count, not the distinct count. So red, red
            // enables Transition while the swatch shows plain red.
            m_Transition.Enabled = Enabled && m_CanTransition;
        }

        #region Private Fields

        /// <summary>
        /// Set from outside through SetIndicatorColorDialog and never created by this control.
        /// </summary>
        private ColorDialog m_IndicatorColorDialog;
        /// <summary>
        /// True only when the last SetIndicatorColors call received two or more colours, duplicates
        /// included.
        /// </summary>
        private bool m_CanTransition;
        /// <summary>
        /// Refilled on each SetIndicatorColors call in first-seen order. Its count of 0, 1 or more
        /// picks the swatch state.
        /// </summary>
        private readonly List<Color> m_DistinctIndicatorColors = new List<Color>();
        /// <summary>
        /// Both transition colours are null only before any colours arrive or after an empty call,
        /// and are set together otherwise.
        /// </summary>
        private Color? m_TransitionStartColor;
        private Color? m_TransitionEndColor;

        #endregion

        #region Controls

        /// <summary>
        /// Disposed in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label m_IndicatorColorLabel;
        private System.Windows.Forms.Label m_IndicatorSpeedLabel;
        private System.Windows.Forms.Label m_IndicatorScaleLabel;
        private System.Windows.Forms.Button m_Transition;
        private MultiNumericUpDown m_IndicatorSpeeds;
        private MultiNumericUpDown m_IndicatorScales;
        private System.Windows.Forms.Label m_IndicatorColor;
        private System.Windows.Forms.Button m_IndicatorColorButton;
        #endregion
    }
}
