/*
 * Lets the user set the bolt's number of rotations and thread handedness. Each change is written
 * straight into the BoltEffectTransform found at the constraint's inner boundary end point. When
 * the page becomes visible, it creates that transform if none exists and copies its values into
 * the controls. The m_IsSetup flag marks that copy, so the change handlers skip
 * UpdateOuterBoundaryMatrix while it runs. Outside setup, every user change updates the transform
 * and then calls UpdateOuterBoundaryMatrix with the constraint.
 */
using System;
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement.Transforms;

using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards.Pages
{
    internal class BoltRotationPage : WizardPageBase
    {
        #region Constructors

        public BoltRotationPage(WizardPageBase previousPage, ConstraintUtility constraintUtility)
            : base(previousPage, constraintUtility)
        {
            InitializeComponent();
        }

        #endregion

        #region Handle UI Events

        /// <summary>
        /// Reads the up-down value as a double and writes it only when it differs from the
        /// transform's count, so reapplying the same value does nothing. While m_IsSetup is set,
        /// the new count is stored but the outer boundary matrix is left alone.
        /// </summary>
        private void OnNumberOfRotationsChanged(Object sender, EventArgs unused)
        {
            BoltEffectTransform transform =
                m_ConstraintUtility.FindBoltEffectAtEndPoint(ConstraintUtility.InnerBoundaryName);

            // Asserts the transform exists; the visibility handler adds it the first time the page
            // is shown.
            Invariant.ObjectNotNull(transform, "transform");

            double value = Convert.ToDouble(NumberOfRotationsUpDown.Value);

            // Example: the transform holds 2 and the user steps the up-down to 2.5. The values
            // differ, so 2.5 is stored and, outside setup, the outer boundary matrix is updated.
            if (transform.NumberOfRotation != value)
            {
                transform.NumberOfRotation = value;

                if (!m_IsSetup)
                    transform.UpdateOuterBoundaryMatrix(m_ConstraintUtility.Constraint);
            }
        }

        private void OnRightHandThreadCheckedChanged(object sender, EventArgs e)
        {
            // A radio button raises CheckedChanged both when it becomes checked and when it
            // becomes unchecked. Only the newly checked button writes ThreadType; the event from
            // the button losing its check is ignored.
            if (RightHandThreadRadioButton.Checked)
            {
                BoltEffectTransform transform =
                    m_ConstraintUtility.FindBoltEffectAtEndPoint(ConstraintUtility.InnerBoundaryName);

                Invariant.ObjectNotNull(transform, "transform");

                transform.ThreadType = BoltThreadType.RightHanded;

                if (!m_IsSetup)
                    transform.UpdateOuterBoundaryMatrix(m_ConstraintUtility.Constraint);
            }
        }

        private void OnLeftHandThreadCheckedChanged(object sender, EventArgs e)
        {
            // Same rule as the right-hand handler: only the button that just became checked sets
            // the thread type.
            if (LeftHandThreadRadioButton.Checked)
            {
                BoltEffectTransform transform =
                    m_ConstraintUtility.FindBoltEffectAtEndPoint(ConstraintUtility.InnerBoundaryName);

                Invariant.ObjectNotNull(transform, "transform");

                transform.ThreadType = BoltThreadType.LeftHanded;

                if (!m_IsSetup)
                    transform.UpdateOuterBoundaryMatrix(m_ConstraintUtility.Constraint);
            }
        }

        /// <summary>
        /// Acts only when the page is being shown. Hiding the page leaves the transform and the
        /// controls untouched.
        /// </summary>
        private void OnBoltRotationPageVisibleChanged(object sender, EventArgs e)
        {
            // determine which page is visible
            if (Visible)
            {
                // create the bolt effect transform
                if (m_ConstraintUtility.FindBoltEffectAtEndPoint(ConstraintUtility.InnerBoundaryName) == null)
                    m_ConstraintUtility.AddBoltTranslationTransform();

                // The transform is looked up again after the possible add, so the rest of the
                // method works the same whether the transform is new or already existed.
                BoltEffectTransform transform =
                    m_ConstraintUtility.FindBoltEffectAtEndPoint(ConstraintUtility.InnerBoundaryName);

                // store off the existing state information
                Invariant.ObjectNotNull(transform, "transform");
                // Asserts that the stored count lies within the up-down's Minimum and Maximum. The
                // clamping below still keeps Value in range, since NumericUpDown.Value throws
                // ArgumentOutOfRangeException outside those bounds.
                Invariant.Check((transform.NumberOfRotation >= (double)NumberOfRotationsUpDown.Minimum) &&
                    (transform.NumberOfRotation <= (double)NumberOfRotationsUpDown.Maximum),
                    "invalid rotation range");

                // decide whether to use the saved rotation value
                decimal currentRotationValue = Convert.ToDecimal(transform.NumberOfRotation);
                // Example: with a Maximum of 10, a stored 12.5 becomes 10; with a Minimum of 0, a
                // stored -1 becomes 0. Values already inside the range pass through unchanged.
                currentRotationValue = (currentRotationValue > NumberOfRotationsUpDown.Maximum) ?
                    NumberOfRotationsUpDown.Maximum : currentRotationValue;
                currentRotationValue = (currentRotationValue < NumberOfRotationsUpDown.Minimum) ?
                    NumberOfRotationsUpDown.Minimum : currentRotationValue;

                // update the UI, suspending events while we do it
                m_IsSetup = true;
                // The finally block resets m_IsSetup even if a control assignment throws, so later
                // user edits are not left without matrix updates.
                try
                {
                    // ValueChanged fires only if the value actually changes. The handler then
                    // copies the value back into the transform, which writes something only when
                    // clamping altered it.
                    NumberOfRotationsUpDown.Value = currentRotationValue;

                    // Both buttons are set from ThreadType. Each assignment can raise
                    // CheckedChanged, whose handler only stores the thread type while m_IsSetup is
                    // true.
                    RightHandThreadRadioButton.Checked = transform.ThreadType == BoltThreadType.RightHanded;
                    LeftHandThreadRadioButton.Checked = transform.ThreadType == BoltThreadType.LeftHanded;
                }
                finally
                {
                    m_IsSetup = false;
                }
            }
        }

        #endregion

        #region cleanup

        /// <summary>
        /// Disposes designer components if present, then defers to WizardPageBase.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // invoke the base
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BoltRotationPage));
            this.NumberOfRotationsLabel = new System.Windows.Forms.Label();
            this.RotationDirectionLabel = new System.Windows.Forms.Label();
            this.RightHandThreadRadioButton = new System.Windows.Forms.RadioButton();
            this.LeftHandThreadRadioButton = new System.Windows.Forms.RadioButton();
            this.NumberOfRotationsUpDown = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.NumberOfRotationsUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // PageTitleLabel
            // 
            resources.ApplyResources(this.PageTitleLabel, "PageTitleLabel");
            // 
            // PageDescriptionLabel
            // 
            resources.ApplyResources(this.PageDescriptionLabel, "PageDescriptionLabel");
            // 
            // NumberOfRotationsLabel
            // 
            resources.ApplyResources(this.NumberOfRotationsLabel, "NumberOfRotationsLabel");
            this.NumberOfRotationsLabel.Name = "NumberOfRotationsLabel";
            // 
            // RotationDirectionLabel
            // 
            resources.ApplyResources(this.RotationDirectionLabel, "RotationDirectionLabel");
            this.RotationDirectionLabel.Name = "RotationDirectionLabel";
            // 
            // RightHandThreadRadioButton
            // 
            resources.ApplyResources(this.RightHandThreadRadioButton, "RightHandThreadRadioButton");
            this.RightHandThreadRadioButton.Checked = true;
            this.RightHandThreadRadioButton.Name = "RightHandThreadRadioButton";
            this.RightHandThreadRadioButton.TabStop = true;
            this.RightHandThreadRadioButton.UseVisualStyleBackColor = true;
            this.RightHandThreadRadioButton.CheckedChanged += new System.EventHandler(this.OnRightHandThreadCheckedChanged);
            // 
            // LeftHandThreadRadioButton
            // 
            resources.ApplyResources(this.LeftHandThreadRadioButton, "LeftHandThreadRadioButton");
            this.LeftHandThreadRadioButton.Name = "LeftHandThreadRadioButton";
            this.LeftHandThreadRadioButton.UseVisualStyleBackColor = true;
            this.LeftHandThreadRadioButton.CheckedChanged += new System.EventHandler(this.OnLeftHandThreadCheckedChanged);
            // 
            // NumberOfRotationsUpDown
            // 
            this.NumberOfRotationsUpDown.DecimalPlaces = 2;
            resources.ApplyResources(this.NumberOfRotationsUpDown, "NumberOfRotationsUpDown");
            this.NumberOfRotationsUpDown.Name = "NumberOfRotationsUpDown";
            this.NumberOfRotationsUpDown.ValueChanged += new System.EventHandler(this.OnNumberOfRotationsChanged);
            // 
            // BoltRotationPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.NumberOfRotationsUpDown);
            this.Controls.Add(this.LeftHandThreadRadioButton);
            this.Controls.Add(this.RightHandThreadRadioButton);
            this.Controls.Add(this.RotationDirectionLabel);
            this.Controls.Add(this.NumberOfRotationsLabel);
            this.Name = "BoltRotationPage";
            this.VisibleChanged += new System.EventHandler(this.OnBoltRotationPageVisibleChanged);
            this.Controls.SetChildIndex(this.NumberOfRotationsLabel, 0);
            this.Controls.SetChildIndex(this.RotationDirectionLabel, 0);
            this.Controls.SetChildIndex(this.RightHandThreadRadioButton, 0);
            this.Controls.SetChildIndex(this.LeftHandThreadRadioButton, 0);
            this.Controls.SetChildIndex(this.NumberOfRotationsUpDown, 0);
            ((System.ComponentModel.ISupportInitialize)(this.NumberOfRotationsUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region private data members

        /// <summary>
        /// True only while the visibility handler copies transform values into the controls. The
        /// three change handlers read it to skip UpdateOuterBoundaryMatrix.
        /// </summary>
        private bool m_IsSetup = false;

        #endregion

        private System.ComponentModel.IContainer components;
        private Label NumberOfRotationsLabel;
        private Label RotationDirectionLabel;
        private RadioButton RightHandThreadRadioButton;
        private RadioButton LeftHandThreadRadioButton;
        /// <summary>
        /// Shows the rotation count with two decimal places. Its Minimum and Maximum bound the
        /// values the visibility handler will load.
        /// </summary>
        private NumericUpDown NumberOfRotationsUpDown;

        
    }
}
