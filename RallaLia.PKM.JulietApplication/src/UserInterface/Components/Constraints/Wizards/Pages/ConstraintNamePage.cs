/*
 * Wizard page where the user names a constraint held by a ConstraintUtility. The constructor
 * records the constraint's current name. Each page load asks the utility to update a default name
 * from that recorded name and the editing flag, then shows the constraint's name. Pressing Next or
 * Finish checks the typed name and copies it to the constraint before handing control to the base
 * page. When BasicMode is set, both the checks and the copy are skipped.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.JulietApplication.Resources;
using RallaLia.PKM.JulietApplication.Resources.Strings;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints;
using RallaLia.PKM.UserInterface.Controls;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards.Pages
{
    /// <summary>
    /// Summary description for ConstraintNamePage.
    /// </summary>
    internal class ConstraintNamePage : WizardPageBase
    {
        private System.Windows.Forms.Label ConstraintNameLabel;
        private System.Windows.Forms.TextBox ConstraintNameTextBox;

        private System.ComponentModel.IContainer components;

        #region Constructors and Destructors

        /// <summary>
        /// Sets BasicMode, so Next or Finish passes straight to the base page without reading the
        /// text box.
        /// </summary>
        internal ConstraintNamePage()
        {	
            InitializeComponent();

            this.BasicMode = true;
        }

        public ConstraintNamePage(WizardPageBase previousPage, ConstraintUtility constraintUtility, bool isEditing) : base(previousPage, constraintUtility) 
        {
            InitializeComponent();

            m_IsEditing = isEditing;

            // Stores the name as it was before any change on this page; OnWizardPageLoaded passes
            // this same value to UpdateDefaultName on every load.
            this.ConstraintNameTextBox.Text = this.m_OriginalConstraintName = m_ConstraintUtility.Constraint.Name;
        }

        #endregion Constructors and Destructors


        #region Methods

        protected override void OnNextFinishButtonClick(object sender, EventArgs e)
        {
            if (this.BasicMode)
            {
                base.OnNextFinishButtonClick(sender, e);
                return;
            }

            // Only an exactly empty string is rejected here; a name made of spaces passes on to
            // the duplicate check.
            if (this.ConstraintNameTextBox.Text.Equals(string.Empty))
            {
                DisplayError(ConstraintsStrings.ErrorNameCannotBeEmpty);
                this.ConstraintNameTextBox.SelectAll();
                return;
            }

            // A name taken by some constraint is refused unless it equals this constraint's
            // current name, so keeping the name unchanged is allowed: a constraint named A may
            // stay A.
            if (this.m_ConstraintUtility.Context.ConstraintManager.ConstraintNameExists(this.ConstraintNameTextBox.Text) &&
                !this.ConstraintNameTextBox.Text.Equals(this.m_ConstraintUtility.Constraint.Name))
            {
                DisplayError(ConstraintsStrings.ErrorNameAlreadyExist);
                this.ConstraintNameTextBox.SelectAll();
                return;
            }

            // Written only after both checks pass, so a refused name never reaches the constraint.
            m_ConstraintUtility.Constraint.Name = this.ConstraintNameTextBox.Text;
         
            base.OnNextFinishButtonClick(sender, e);
        }


        protected override void OnWizardPageLoaded()
        {
            base.OnWizardPageLoaded ();

            if (m_ConstraintUtility == null)
            {
                return;
            }

            // The text box is then overwritten from the constraint, so text typed but not
            // committed by Next is replaced whenever the page loads again.
            m_ConstraintUtility.UpdateDefaultName (m_OriginalConstraintName, m_IsEditing);

            this.ConstraintNameTextBox.Text = m_ConstraintUtility.Constraint.Name;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConstraintNamePage));
            this.ConstraintNameLabel = new System.Windows.Forms.Label();
            this.ConstraintNameTextBox = new System.Windows.Forms.TextBox();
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
            // ConstraintNameLabel
            // 
            resources.ApplyResources(this.ConstraintNameLabel, "ConstraintNameLabel");
            this.ConstraintNameLabel.Name = "ConstraintNameLabel";
            //
            // ConstraintNameTextBox
            // 
            resources.ApplyResources(this.ConstraintNameTextBox, "ConstraintNameTextBox");
            this.ConstraintNameTextBox.Name = "ConstraintNameTextBox";
            // 
            // ConstraintNamePage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ConstraintNameTextBox);
            this.Controls.Add(this.ConstraintNameLabel);
            this.Name = "ConstraintNamePage";
            this.Controls.SetChildIndex(this.ConstraintNameLabel, 0);
            this.Controls.SetChildIndex(this.ConstraintNameTextBox, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #endregion Methods


        #region Accessors

        internal bool BasicMode
        {
            get;
            set;
        }

        /// <summary>
        /// Reads and writes the text box only, not the constraint; the setter refuses a null or
        /// empty value.
        /// </summary>
        internal string ConstraintName 
        {
            get { return this.ConstraintNameTextBox.Text; }
            set 
            { 
                Precondition.ArgumentNotNull (value, "name");
                Precondition.ArgumentNotEmpty (value, "name");
                this.ConstraintNameTextBox.Text = value; 
            }
        }

        #endregion Accessors

        #region Fields

        bool m_IsEditing = false;
        string m_OriginalConstraintName;

        #endregion Fields
    }
}
