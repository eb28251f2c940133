/*
 * Builds the bolt constraint wizard as a linked sequence of five pages: static part, name,
 * position, end position and bolt rotation. Each page is constructed with the page before it and
 * the shared m_ConstraintUtility from WizardFormBase. Each page is docked to fill the form and
 * added to Controls, which lets the base form subscribe to its WizardPageLoaded event. The first
 * two pages keep their default visibility and the rest start hidden. Completion of the bolt
 * rotation page closes the form with DialogResult.OK through the base OnWizardFinished.
 */
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.Producer;

using RallaLia.PKM.Diagnostics;

using RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints;
using RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards.Pages;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards
{
    internal class BoltWizard : WizardFormBase
    {
        #region Constructor

        /// <summary>
        /// isEditing goes only to the static part and name pages. The position page draws on the
        /// workspace's RenderCanvas, taken from parent rather than from context.
        /// </summary>
        public BoltWizard(IPhysicalConstraint constraint, IKnowledgeObjectContext context, Workspace parent,
            ISession session, bool isEditing)
            : base(constraint, context, parent, session)
        {
            // add c'tor code after this point
            InitializeComponent();

            // =========================================
            // create a StaticPartPage
            // =========================================
            m_StaticPartPage = new StaticPartPage(null, m_ConstraintUtility, isEditing);
            m_StaticPartPage.Dock = System.Windows.Forms.DockStyle.Fill;
            // A null previous page makes the static part page the head of the chain. Adding it to
            // Controls raises OnControlAdded in WizardFormBase, which attaches OnWizardPageLoaded
            // to the page.
            Controls.Add(m_StaticPartPage);

            // =========================================
            // create an ConstraintNamePage
            // =========================================
            m_NamePage = new ConstraintNamePage(m_StaticPartPage, m_ConstraintUtility, isEditing);
            m_NamePage.Dock = System.Windows.Forms.DockStyle.Fill;
            Controls.Add(m_NamePage);

            // ========================================
            // create an ConstraintPositionPage
            // ========================================
            m_PositionPage = new ConstraintPositionPage(m_NamePage, m_ConstraintUtility, parent.RenderCanvas);
            m_PositionPage.Dock = System.Windows.Forms.DockStyle.Fill;
            // Every page after the name page is created hidden, unlike the first two.
            m_PositionPage.Visible = false;
            Controls.Add(m_PositionPage);

            // ========================================
            // create an EndPositionPage
            // ========================================
            m_EndPositionPage = new EndPositionPage(m_PositionPage, m_ConstraintUtility);
            m_EndPositionPage.Dock = System.Windows.Forms.DockStyle.Fill;
            m_EndPositionPage.Visible = false;
            Controls.Add(m_EndPositionPage);

            // ========================================
            // create a BoltRotationPage
            // ========================================
            m_BoltRotationPage = new BoltRotationPage(m_EndPositionPage, m_ConstraintUtility);
            m_BoltRotationPage.Dock = System.Windows.Forms.DockStyle.Fill;
            m_BoltRotationPage.Visible = false;
            // listen to when we are done configuring the constraint
            m_BoltRotationPage.Finished += OnWizardFinished;
            // The subscription to Finished is made before the page joins Controls. Only this last
            // page reports completion, so finishing here closes the whole wizard with OK.
            Controls.Add(m_BoltRotationPage);
        }

        #endregion

        #region cleanup
        protected override void Dispose(bool disposing)
        {
            // components is null unless the designer created it. base.Dispose still calls Cleanup
            // on the pages and removes the StaticPartChanged handler.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // invoke the base
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BoltWizard));
            this.SuspendLayout();
            // 
            // BoltWizard
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "BoltWizard";
            this.ResumeLayout(false);

        }
        #endregion

        #endregion

        #region Private Data

        /// <summary>
        /// Each field keeps one link of the chain. The predecessor links are fixed by the order of
        /// creation in the constructor.
        /// </summary>
        private StaticPartPage m_StaticPartPage;
        private ConstraintNamePage m_NamePage;
        private ConstraintPositionPage m_PositionPage;
        private EndPositionPage m_EndPositionPage;
        private BoltRotationPage m_BoltRotationPage;
        private System.ComponentModel.IContainer components;

        #endregion
    }
}
