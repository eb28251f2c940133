/*
 * Runs a three-step wizard dialog whose pages are stacked as fill-docked controls, so a page is
 * shown by bringing it to the front. The form does not choose the page order itself: callers
 * subscribe to BackRequested and PageFinished, which pass on each page's own events with the
 * wizard as sender, and then call the matching Show method. The hide-other-parts checkbox is
 * exposed both as a property and as an event that carries its checked value. CompleteWizard ends
 * the dialog with an OK result.
 */
using System;
using System.Windows.Forms;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards
{
    partial class AnimatedConstraintWizard : Form
    {
        public AnimatedConstraintWizard()
        {
            InitializeComponent();
            // The pages are built after the designer controls exist, and each is docked to fill
            // the client area, so the Show methods must raise the cancel button and checkbox above
            // whichever page they bring forward.
            InitializePages();
        }

        public event EventHandler BackRequested
        {
            add { m_BackRequestedHandlers += value; }
            remove { m_BackRequestedHandlers -= value; }
        }

        public event EventHandler PageFinished
        {
            add { m_PageFinishedHandlers += value; }
            remove { m_PageFinishedHandlers -= value; }
        }

        public event EventHandler<RallaLia.Extensibility.Events.EventArgs<bool>> HideOtherPartsCheckedChanged
        {
            add { m_HideOtherPartsCheckedChangedHandlers += value; }
            remove { m_HideOtherPartsCheckedChangedHandlers -= value; }
        }

        public Pages.AnimatedPartsPage AnimationPage { get { return m_AnimationPage; } }
        public Pages.ConstraintNamePage NamePage { get { return m_NamePage; } }
        public Pages.KeyFrameBoundaryPage BoundaryPage { get { return m_BoundaryPage; } }
        public bool HideOtherPartsChecked
        {
            get { return m_HiddenPartsCheckbox.Checked; }
            set { m_HiddenPartsCheckbox.Checked = value; }
        }

        /// <summary>
        /// The checkbox is not raised here, so the fill-docked page covers it on this step even
        /// when it is set visible.
        /// </summary>
        public void ShowAnimationPage()
        {
            m_AnimationPage.BringToFront();
            m_CancelButton.BringToFront();
        }

        public void ShowNamePage()
        {
            m_NamePage.BringToFront();
            m_CancelButton.BringToFront();
            m_HiddenPartsCheckbox.BringToFront();
        }

        public void ShowBoundaryPage()
        {
            m_BoundaryPage.BringToFront();
            m_CancelButton.BringToFront();
            m_HiddenPartsCheckbox.BringToFront();
        }

        public void CompleteWizard()
        {
            // Setting OK before closing lets a ShowDialog caller tell completion apart from the
            // Cancel result of the cancel button.
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        public void SetHideOtherPartsVisible(bool visible)
        {
            m_HiddenPartsCheckbox.Visible = visible;
        }

        /// <summary>
        /// The pages differ only in the arguments passed to their back and next button setters; all
        /// three share the same two relay handlers.
        /// </summary>
        private void InitializePages()
        {
            m_AnimationPage = new Pages.AnimatedPartsPage();
            m_AnimationPage.Dock = DockStyle.Fill;
            m_AnimationPage.SetBackButtonState(true, false);
            m_AnimationPage.SetNextButtonState(true, false, false);
            m_AnimationPage.Finished += OnPageFinished;
            m_AnimationPage.BackRequested += OnBackRequested;
            Controls.Add(m_AnimationPage);

            m_NamePage = new Pages.ConstraintNamePage();
            m_NamePage.Dock = DockStyle.Fill;
            m_NamePage.SetBackButtonState(true, true);
            m_NamePage.SetNextButtonState(true, true, false);
            m_NamePage.BackRequested += OnBackRequested;
            m_NamePage.Finished += OnPageFinished;
            Controls.Add(m_NamePage);

            m_BoundaryPage = new Pages.KeyFrameBoundaryPage();
            m_BoundaryPage.Dock = DockStyle.Fill;
            m_BoundaryPage.SetBackButtonState(true, true);
            m_BoundaryPage.SetNextButtonState(true, true, true);
            m_BoundaryPage.BackRequested += OnBackRequested;
            m_BoundaryPage.Finished += OnPageFinished;
            Controls.Add(m_BoundaryPage);
        }

        /// <summary>
        /// The page passed as sender is discarded and the wizard is sent instead, so subscribers
        /// must track the current page themselves to know which step finished.
        /// </summary>
        private void OnPageFinished(object sender, EventArgs unused)
        {
            if (m_PageFinishedHandlers != null)
                m_PageFinishedHandlers(this, EventArgs.Empty);
        }

        private void OnBackRequested(object sender, EventArgs unused)
        {
            if (m_BackRequestedHandlers != null)
                m_BackRequestedHandlers(this, EventArgs.Empty);
        }

        /// <summary>
        /// The checkbox's CheckedChanged fires for programmatic changes too, so setting
        /// HideOtherPartsChecked to a new value also raises this event.
        /// </summary>
        private void OnHideOtherPartsCheckedChanged(object sender, EventArgs unused)
        {
            if (m_HideOtherPartsCheckedChangedHandlers != null)
                m_HideOtherPartsCheckedChangedHandlers(this, new RallaLia.Extensibility.Events.EventArgs<bool>(m_HiddenPartsCheckbox.Checked));
        }
    }
}
