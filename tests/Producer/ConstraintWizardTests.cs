using System;
using System.Linq;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.PKM.Framework.ObjectManagement;
using Xunit;

namespace RallaLia.Tests.Producer
{
    // The constraint wizards of the model mode, in the Producer's session.
    public partial class SessionTests
    {
        [Fact]
        public void AFinishedHingeMarksTheFileChanged()
        {
            var results = Run(FinishHinge);
            Assert.Equal("save False; finished: save True", results["hinge"]);
        }

        // Constraint > Hinge on Base, Cover chosen as the wizard's Static Part button chooses it, then Finish.
        private static void FinishHinge()
        {
            KnowledgeObjectContext context = Open("sample.3ko");
            Call(Get(Get(s_Producer, "m_ConfigurationForm"), "m_EventBinder"), "SwitchToModelModeAtomic");
            object form = Get(s_Producer, "m_ModelForm");
            var save = (ToolStripMenuItem)Get(form, "SaveCommandButton");
            Pick(context, "Base", false);
            Call(Get(form, "m_EventBinder"), "CreateHingeConstraint");
            Form wizard = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "HingeWizard");
            Pick(context, "Cover", false);
            Call(Get(wizard, "m_ConstraintUtility"), "UpdateStaticPart");
            string before = "save " + save.Enabled;
            Call(wizard, "OnWizardFinished", null, EventArgs.Empty);
            Report("hinge", before + "; finished: save " + save.Enabled);
        }

        [Fact]
        public void AVisibleHingeStaysVisibleAfterItsEditIsConfirmedOrCancelled()
        {
            Assert.Equal("confirmed True; cancelled True", Run(EditVisibleHinge)["visible"]);
        }

        // The hinge of FinishHinge, shown, then the constraints panel's Edit on it, Finish in the wizard; again, Cancel.
        private static void EditVisibleHinge()
        {
            FinishHinge();
            IConstraint hinge = s_Session.Context.ConstraintManager.AvailableConstraints.Single();
            object panel = Get(Get(s_Producer, "m_ModelForm"), "m_ConstraintsPanel");
            var tree = (TreeView)Get(panel, "m_ConstraintsTreeView");
            string visible = "";
            foreach (bool confirm in new[] { true, false })
            {
                hinge.Visible = true;
                Call(tree, "SelectNode", tree.Nodes[0]);
                Call(panel, "OnEditMenuItemClick", null, EventArgs.Empty);
                Form wizard = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "HingeWizard");
                if (confirm)
                    Call(wizard, "OnWizardFinished", null, EventArgs.Empty);
                else
                    ((Button)Get(wizard, "CancelWizardButton")).PerformClick();
                visible += (visible.Length > 0 ? "; cancelled " : "confirmed ") + hinge.Visible;
            }
            Report("visible", visible);
        }

        [Fact]
        public void ACustomConstraintMadeWithThePaletteIsEditedAgain()
        {
            var results = Run(MakeAndEditCustomConstraint);
            Assert.Equal("Cover: edited", results["custom"]);
        }

        // Constraint > Custom on Base, Cover chosen with the palette's Static Part button, OK; then the constraints
        // panel's Edit on that constraint and OK in the palette it opens.
        private static void MakeAndEditCustomConstraint()
        {
            KnowledgeObjectContext context = Open("sample.3ko");
            Call(Get(Get(s_Producer, "m_ConfigurationForm"), "m_EventBinder"), "SwitchToModelModeAtomic");
            object form = Get(s_Producer, "m_ModelForm");
            Pick(context, "Base", false);
            Call(Get(form, "m_EventBinder"), "CreateConstraintWithPalette");
            Form palette = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "ConstraintPalette");
            Pick(context, "Cover", false);
            Call(palette, "OnStaticPartButtonClicked", null, EventArgs.Empty);
            Call(palette, "OnOkButtonClick", null, EventArgs.Empty);

            object panel = Get(form, "m_ConstraintsPanel");
            var tree = (TreeView)Get(panel, "m_ConstraintsTreeView");
            Call(tree, "SelectNode", tree.Nodes[0]);
            Call(panel, "OnEditMenuItemClick", null, EventArgs.Empty);
            palette = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "ConstraintPalette");
            Call(palette, "OnOkButtonClick", null, EventArgs.Empty);
            IConstraint constraint = context.ConstraintManager.AvailableConstraints.Single();
            Report("custom", ((IPhysicalConstraint)constraint).StaticPart.Name + ": edited");
        }
    }
}
