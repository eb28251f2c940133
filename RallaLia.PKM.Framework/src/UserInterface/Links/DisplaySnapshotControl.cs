/*
 * Builds a user control with a sorted drop-down-list snapshot picker and a checkbox that turns a
 * one-decimal length spinner on and off. Callers fill and read the picker, checkbox and spinner
 * through read-only properties, and the text and layout come from the resources.
 */
#region Using clauses

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
#endregion

namespace RallaLia.PKM.Framework.UserInterface.Links
{
    internal class DisplaySnapshotControl : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox m_SnapshotComboBox;
        private System.Windows.Forms.Label m_SnapshotLabel;
        private System.Windows.Forms.CheckBox m_TransitionalAnimationCheckBox;
        private System.Windows.Forms.NumericUpDown m_TransitionalAnimationLengthNumericUpDown;
        private System.Windows.Forms.Label m_TransitionalAnimationLengthLabel;

        #region Constructor
        public DisplaySnapshotControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// The handler is wired after the checkbox's resources are applied, so the spinner's
        /// starting Enabled state is set by InitializeComponent and the resources rather than by
        /// the checkbox.
        /// </summary>
        private void HandleTransitionalAnimationCheckBoxCheckedChanged(object sender, System.EventArgs e)
        {
            m_TransitionalAnimationLengthNumericUpDown.Enabled = m_TransitionalAnimationCheckBox.Checked;
        }
        #endregion

        #region Public Methods and Properties
        public CheckBox TransitionalAnimationCheckBox
        {
            get { return m_TransitionalAnimationCheckBox; }

        }

        /// <summary>
        /// The spinner runs from 0.2 to 10.0 and starts at 2.0, because each decimal constant uses
        /// scale 1: for example, 100 with scale 1 is 10.0.
        /// </summary>
        public NumericUpDown TransitionalAnimationLengthNumbericUpDown
        {
            get { return m_TransitionalAnimationLengthNumericUpDown; }

        }
        /// <summary>
        /// Because Sorted is set, entries added here are kept in order and their indexes shift as
        /// they arrive, and DropDownList allows picking only existing entries.
        /// </summary>
        public ComboBox SnapshotComboBox
        {
            get { return m_SnapshotComboBox; }

        }
        #endregion

        #region Methods
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DisplaySnapshotControl));
            m_SnapshotComboBox = new System.Windows.Forms.ComboBox();
            m_SnapshotLabel = new System.Windows.Forms.Label();
            m_TransitionalAnimationCheckBox = new System.Windows.Forms.CheckBox();
            m_TransitionalAnimationLengthNumericUpDown = new System.Windows.Forms.NumericUpDown();
            m_TransitionalAnimationLengthLabel = new System.Windows.Forms.Label();

            ((System.ComponentModel.ISupportInitialize)(m_TransitionalAnimationLengthNumericUpDown)).BeginInit();
            this.SuspendLayout();

            // m_SnapshotComboBox
            this.m_SnapshotComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_SnapshotComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.m_SnapshotComboBox, "m_SnapshotComboBox");
            this.m_SnapshotComboBox.Name = "m_SnapshotComboBox";
            this.m_SnapshotComboBox.Sorted = true;

            // m_SnapshotLabel
            resources.ApplyResources(this.m_SnapshotLabel, "m_SnapshotLabel");
            this.m_SnapshotLabel.Name = "m_SnapshotLabel";

            // m_TransitionalAnimationCheckBox
            resources.ApplyResources(this.m_TransitionalAnimationCheckBox, "m_TransitionalAnimationCheckBox");
            this.m_TransitionalAnimationCheckBox.Name = "m_TransitionalAnimationCheckBox";
            this.m_TransitionalAnimationCheckBox.UseVisualStyleBackColor = true;
            this.m_TransitionalAnimationCheckBox.CheckedChanged += new System.EventHandler(this.HandleTransitionalAnimationCheckBoxCheckedChanged);

            // m_TransitionalAnimationLengthNumericUpDown
            this.m_TransitionalAnimationLengthNumericUpDown.DecimalPlaces = 1;
            resources.ApplyResources(this.m_TransitionalAnimationLengthNumericUpDown, "m_TransitionalAnimationLengthNumericUpDown");
            this.m_TransitionalAnimationLengthNumericUpDown.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            65536});
            this.m_TransitionalAnimationLengthNumericUpDown.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            65536});
            this.m_TransitionalAnimationLengthNumericUpDown.Name = "m_TransitionalAnimationLengthNumericUpDown";
            this.m_TransitionalAnimationLengthNumericUpDown.Value = new decimal(new int[] {
            20,
            0,
            0,
            65536});

            // m_TransitionalAnimationLengthLabel
            resources.ApplyResources(this.m_TransitionalAnimationLengthLabel, "m_TransitionalAnimationLengthLabel");
            this.m_TransitionalAnimationLengthLabel.Name = "m_TransitionalAnimationLengthLabel";

            // DisplaySnapshotControl
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_TransitionalAnimationLengthLabel);
            this.Controls.Add(this.m_TransitionalAnimationLengthNumericUpDown);
            this.Controls.Add(m_TransitionalAnimationCheckBox);
            this.Controls.Add(this.m_SnapshotComboBox);
            this.Controls.Add(this.m_SnapshotLabel);

            this.Name = "DisplaySnapshotControl";

            ((System.ComponentModel.ISupportInitialize)(m_TransitionalAnimationLengthNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        #endregion
    }
}
