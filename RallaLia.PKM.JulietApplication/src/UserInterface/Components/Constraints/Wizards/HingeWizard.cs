/*
 * Builds the hinge constraint wizard from four pages chained in order: static part, name, position
 * and rotational range. Each page is constructed with the page before it and the shared
 * m_ConstraintUtility. Pages are docked to fill the form and added to Controls, where
 * WizardFormBase picks up their WizardPageLoaded events. The static part and name pages keep their
 * default visibility, while the position and rotational range pages start hidden. When the
 * rotational range page raises Finished, the base OnWizardFinished closes the form with
 * DialogResult.OK.
 */
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.Producer;

using RallaLia.PKM.Diagnostics;

using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints;
using RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards.Pages;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards
{
    internal class HingeWizard : WizardFormBase
    {
        #region Constructor

        /// <summary>
        /// Here the position page takes its render canvas from context rather than from the
        /// workspace. isEditing only reaches the static part and name pages.
        /// </summary>
        public HingeWizard(IPhysicalConstraint constraint, IKnowledgeObjectContext context, Workspace parent,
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
            // The static part page is built with a null previous page, so it starts the chain.
            // Controls.Add triggers the base's subscription to its page-loaded event.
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
            m_PositionPage = new ConstraintPositionPage(m_NamePage, m_ConstraintUtility,
                context.RenderCanvas);
            m_PositionPage.Dock = System.Windows.Forms.DockStyle.Fill;
            // Hidden at creation, like the rotational range page that follows it.
            m_PositionPage.Visible = false;
            Controls.Add(m_PositionPage);

            // ========================================
            // create an RotationPage
            // ========================================
            m_RotationalRangePage = new RotationalRangePage(m_PositionPage, m_ConstraintUtility);
            m_RotationalRangePage.Dock = System.Windows.Forms.DockStyle.Fill;
            m_RotationalRangePage.Visible = false;
            // listen to when we are done configuring the constraint
            m_RotationalRangePage.Finished += OnWizardFinished;
            // The rotational range page is the last link, so its Finished event is the one that
            // ends the wizard.
            Controls.Add(m_RotationalRangePage);
        }

        #endregion

        #region cleanup
        protected override void Dispose(bool disposing)
        {
            // Disposes designer components if any exist, then lets WizardFormBase clean up the
            // pages and detach from the constraint.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HingeWizard));
            this.SuspendLayout();
            // 
            // HingeWizard
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "HingeWizard";
            this.ResumeLayout(false);

        }
        #endregion

        #endregion

        #region Private Data

        /// <summary>
        /// These references live as long as the form. The base Dispose reaches the pages through
        /// Controls, not through these fields.
        /// </summary>
        private StaticPartPage m_StaticPartPage;
        private ConstraintNamePage m_NamePage;
        private ConstraintPositionPage m_PositionPage;
        private RotationalRangePage m_RotationalRangePage;
        private System.ComponentModel.IContainer components;

        #endregion

        
        
    }
}
