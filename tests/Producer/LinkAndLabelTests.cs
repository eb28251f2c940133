using System;
using System.Linq;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.UserInterface.Links;
using Xunit;

namespace RallaLia.Tests.Producer
{
    // The Links tab's Add Link and the Labels editor's label dialog, in the Producer's session.
    public partial class SessionTests
    {
        [Fact]
        public void AnEmptyLinkIsRefusedWithAMessageAndNotAdded()
        {
            Assert.Equal("message: True, links: 0", Run(AddAnEmptyLink)["link"]);
        }

        [Fact]
        public void ANewLabelKeepsTheDescriptionLabelAndItsValues()
        {
            Assert.Equal("Description: Base desc", Run(AddALabelSaveAndReopen)["reopened"]);
        }

        [Fact]
        public void TwoLabelsSwappedThroughATemporaryNameAreSavedSwapped()
        {
            Assert.Equal("A: b, B: a", Run(SwapTwoLabelsSaveAndReopen)["reopened"]);
        }

        // Edit Labels...: A renamed to T, B to A, then T to B in the name column, then Submit.
        private static void SwapTwoLabelsSaveAndReopen()
        {
            KnowledgeObjectContext context = Open("sample.3ko");
            foreach (string label in new[] { "A", "B" })
            {
                context.ActiveConfiguration.LabelDataManager.AddLabel(label);
                Part(context, "Base").Details.Labels.SetByLabelName(label, label.ToLower());
            }
            Answering(() => ((Form)New("UserInterface.Components.LabelEditDialog", context)).ShowDialog(), form =>
            {
                var grid = (DataGridView)Get(form, "m_LabelPropertiesTable");
                foreach (string[] rename in new[] { new[] { "A", "T" }, new[] { "B", "A" }, new[] { "T", "B" } })
                {
                    grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == rename[0]).Cells[0];
                    grid.BeginEdit(true);
                    grid.EditingControl.Text = rename[1];
                    grid.EndEdit();
                }
                ((Button)Get(form, "m_SubmitButton")).PerformClick();
            });
            s_Session.SaveFile(context);
            Call(Get(s_Session, "Workspace"), "Close");
            var labels = Part(Open("sample.3ko"), "Base").Details.Labels;
            Report("reopened", "A: " + labels.GetByLabelName("A") + ", B: " + labels.GetByLabelName("B"));
        }

        // OK on the empty editor, then Cancel once its message is closed.
        private static void AddAnEmptyLink()
        {
            KnowledgeObjectContext context = Open("sample.3ko");
            Pick(context, "Base", false);
            bool clicked = false, message = false;
            Answering(() => Call(Get(Get(s_Producer, "m_ConfigurationForm"), "m_LinksExplorer"), "OnNewLinkButtonClick", null, EventArgs.Empty), form =>
            {
                if (!(form is LinkEditor))
                {
                    message = true;
                    form.Close();
                }
                else if (!clicked)
                {
                    clicked = true;
                    form.BeginInvoke((MethodInvoker)((Button)form.AcceptButton).PerformClick);
                }
                else if (message)
                {
                    form.Close();
                }
            });
            Report("link", "message: " + message + ", links: " + Part(context, "Base").Details.Links.Count);
        }

        // Edit Labels... of the Labels editor: Create New Label, then Submit.
        private static void AddALabelSaveAndReopen()
        {
            KnowledgeObjectContext context = Open("sample.3ko");
            Part(context, "Base").Details.Labels.SetByLabelName("Description", "Base desc");
            Answering(() => ((Form)New("UserInterface.Components.LabelEditDialog", context)).ShowDialog(), form =>
            {
                ((Button)Get(form, "m_CreateNewLabelButton")).PerformClick();
                ((Button)Get(form, "m_SubmitButton")).PerformClick();
            });
            s_Session.SaveFile(context);
            Call(Get(s_Session, "Workspace"), "Close");
            Report("reopened", "Description: " + Part(Open("sample.3ko"), "Base").Details.Labels.GetByLabelName("Description"));
        }

        private static IHierarchyNode Part(KnowledgeObjectContext context, string name)
        {
            return context.HierarchyRoot.Children.Values.Cast<IHierarchyNode>().Single(n => n.Name == name);
        }

        // Shows a dialog while a timer hands each modal window to answer, the session's guard held meanwhile.
        private static void Answering(MethodInvoker show, Action<Form> answer)
        {
            s_Guard.Stop();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, args) => Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList().ForEach(answer);
            timer.Start();
            try
            {
                show();
            }
            finally
            {
                timer.Dispose();
                s_Guard.Start();
            }
        }
    }
}
