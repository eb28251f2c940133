/*
 * A base control for wizard pages, giving each page a title panel, Back and Next/Finish buttons,
 * and links to its neighbouring pages. Pages are chained as they are built: passing a previous
 * page to the constructor makes that page's next link point at the new one. Back and Next hide the
 * current page, show the linked neighbour and raise that neighbour's WizardPageLoaded; at the ends
 * of the chain, Back raises BackRequested and Next raises Finished instead. The constructor also
 * builds event registration and firing managers from the EventHubKey of the constraint utility's
 * context, and Cleanup clears those registrations and drops the utility.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.JulietApplication.Resources.Strings;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards.Pages
{
    /// <summary>
    /// Defines behavior for pages in the Moving Parts Constraint wizard.
    /// </summary>
    internal class WizardPageBase : UserControl
    {
        #region Construction and Cleanup

        /// <summary>
        /// Visual designer constructor.
        /// </summary>
        internal WizardPageBase()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Instantiate the wizard page.
        /// </summary>
        /// <param name="previousPage">Previous page.</param>
        /// <param name="constraintUtility">Constraint utility.</param>
        public WizardPageBase(WizardPageBase previousPage, ConstraintUtility constraintUtility)
        {
            // The utility is required because its Context is read as a KnowledgeObjectContext to
            // get the EventHubKey below.
            Precondition.ArgumentNotNull(constraintUtility, "constraint utility");

            InitializeComponent();

            m_PreviousPage = previousPage;
            m_ConstraintUtility = constraintUtility;
            m_EventRegistrationManager = new EventRegistrationManager(
                (constraintUtility.Context as KnowledgeObjectContext).EventHubKey);
            m_EventFiringManager = new EventFiringManager(this, (constraintUtility.Context as KnowledgeObjectContext).EventHubKey);

            // The first page has no previous page, so its Back button starts disabled.
            BackButton.Enabled = (m_PreviousPage != null);

            // Linking here also relabels the previous page's button from Finish to Next.
            if (previousPage != null)
            {
                previousPage.NextPage = this;
            }
        }

        /// <summary>
        /// Virtual so derived pages can release more; afterwards m_ConstraintUtility is null for
        /// them.
        /// </summary>
        public virtual void Cleanup()
        {
            m_EventRegistrationManager.ClearAllEvents();
            m_ConstraintUtility = null;
        }

        #endregion

        #region Public Methods

        public void SetBackButtonState(bool visible, bool enabled)
        {
            BackButton.Enabled = enabled;
            BackButton.Visible = visible;
        }

        /// <summary>
        /// isLastPage chooses the Finish or Next caption from the string resources.
        /// </summary>
        public void SetNextButtonState(bool visible, bool enabled, bool isLastPage)
        {
            NextFinishButton.Enabled = enabled;
            NextFinishButton.Visible = visible;
            NextFinishButton.Text = isLastPage ? ConstraintsStrings.FinishButtonText : ConstraintsStrings.NextButtonText;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Write-only and set by the following page's constructor; a null value is rejected.
        /// </summary>
        protected WizardPageBase NextPage
        {
            set
            {
                Precondition.ArgumentNotNull(value, "NextPage");
                m_NextPage = value;
                NextFinishButton.Text = ConstraintsStrings.NextButtonText;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised when Back is clicked on a page with no previous page.
        /// </summary>
        public event EventHandler BackRequested;
        /// <summary>
        /// Raised when Next/Finish is clicked on a page with no next page.
        /// </summary>
        public event EventHandler Finished;
        /// <summary>
        /// Raised on the page being shown, so listeners must subscribe on each page.
        /// </summary>
        public event EventHandler WizardPageLoaded;

        #endregion

        #region Protected Event Firing Methods

        protected virtual void OnWizardPageLoaded()
        {
            if (WizardPageLoaded != null)
                WizardPageLoaded(this, EventArgs.Empty);
        }

        protected virtual void OnFinished()
        {
            if (Finished != null)
                Finished(this, EventArgs.Empty);
        }

        protected virtual void OnBackRequested()
        {
            if (BackRequested != null)
                BackRequested(this, EventArgs.Empty);
        }

        /// <summary>
        /// For pages A then B, Back on B hides B, shows A and raises A's WizardPageLoaded.
        /// </summary>
        protected virtual void OnBackButtonClick(Object sender, EventArgs e)
        {
            if (m_PreviousPage != null)
            {
                Visible = false;
                m_PreviousPage.Visible = true;
                m_PreviousPage.OnWizardPageLoaded();
            }
            else
            {
                OnBackRequested();
            }
        }

        /// <summary>
        /// For pages A then B, Next on A shows B and raises B's WizardPageLoaded; Next on B raises
        /// Finished on B.
        /// </summary>
        protected virtual void OnNextFinishButtonClick(Object sender, EventArgs e)
        {
            if (m_NextPage != null)
            {
                Visible = false;
                m_NextPage.Visible = true;
                m_NextPage.OnWizardPageLoaded();
            }
            else
            {
                OnFinished();
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Shows a modal OK message owned by this page, titled with the product name.
        /// </summary>
        protected void DisplayError(string message)
        {
            MessageBox.Show(this, message, Application.ProductName, MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk);
        }

        #endregion

        #region Cleanup

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose (disposing);
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Null on the first page; m_NextPage stays null until a later page is built with this one
        /// as its previous page.
        /// </summary>
        private WizardPageBase m_PreviousPage;
        private WizardPageBase m_NextPage;

        #endregion

        #region Designer Methods

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(WizardPageBase));
            TitlePanel = new Panel();
            PageDescriptionLabel = new Label();
            PageTitleLabel = new Label();
            BackButton = new Button();
            NextFinishButton = new Button();
            SeparatorLine = new Label();
            TopSeparator = new Label();
            TitlePanel.SuspendLayout();
            SuspendLayout();
            TitlePanel.BackColor = Color.White;
            TitlePanel.Controls.Add(PageDescriptionLabel);
            TitlePanel.Controls.Add(PageTitleLabel);
            resources.ApplyResources(TitlePanel, "TitlePanel");
            TitlePanel.Name = "TitlePanel";
            resources.ApplyResources(PageDescriptionLabel, "PageDescriptionLabel");
            PageDescriptionLabel.Name = "PageDescriptionLabel";
            resources.ApplyResources(PageTitleLabel, "PageTitleLabel");
            PageTitleLabel.Name = "PageTitleLabel";
            resources.ApplyResources(BackButton, "BackButton");
            BackButton.Name = "BackButton";
            BackButton.UseVisualStyleBackColor = true;
            BackButton.Click += OnBackButtonClick;
            resources.ApplyResources(NextFinishButton, "NextFinishButton");
            NextFinishButton.Name = "NextFinishButton";
            NextFinishButton.UseVisualStyleBackColor = true;
            NextFinishButton.Click += OnNextFinishButtonClick;
            resources.ApplyResources(SeparatorLine, "SeparatorLine");
            SeparatorLine.BorderStyle = BorderStyle.Fixed3D;
            SeparatorLine.Name = "SeparatorLine";
            resources.ApplyResources(TopSeparator, "TopSeparator");
            TopSeparator.BorderStyle = BorderStyle.Fixed3D;
            TopSeparator.Name = "TopSeparator";
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(TopSeparator);
            Controls.Add(SeparatorLine);
            Controls.Add(NextFinishButton);
            Controls.Add(BackButton);
            Controls.Add(TitlePanel);
            Name = "WizardPageBase";
            TitlePanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        private Panel TitlePanel;
        protected Label PageTitleLabel;
        protected Label PageDescriptionLabel;
        private Button BackButton;
        private Button NextFinishButton;
        private Label SeparatorLine;
        private Label TopSeparator;
        /// <summary>
        /// Set only by the two-argument constructor and cleared by Cleanup.
        /// </summary>
        protected ConstraintUtility m_ConstraintUtility;
        protected EventRegistrationManager m_EventRegistrationManager;
        protected EventFiringManager m_EventFiringManager;
        private IContainer components;

        #endregion
    }
}
