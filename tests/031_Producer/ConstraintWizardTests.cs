using System;
using System.Linq;
using System.Windows.Forms;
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
    }
}
