using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Mobilizer.API.Tasks;
using Xunit;
using MobilizerControl = RallaLia.PKM.Mobilizer.Mobilizer;

namespace RallaLia.Tests.Mobilizer
{
    // The viewer plays a task the Producer made and saved (Data/task.3ko: "Task 1", a step that selects the cover,
    // then a multiple-choice question whose wrong answer fails with inline feedback).
    [Collection("Mobilizer")]
    public class TaskPlayerTests : IDisposable
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.NonPublic;
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "taskplayer-" + Guid.NewGuid().ToString("N"));

        public TaskPlayerTests()
        {
            Directory.CreateDirectory(m_Folder);
        }

        public void Dispose()
        {
            Directory.Delete(m_Folder, true);
        }

        [Fact]
        public void TheListedTaskPlaysItsStepsGivesFeedbackOnAWrongAnswerAndFinishesOnTheRightOne()
        {
            MobilizerControl mobilizer;
            using (Open("task.3ko", out mobilizer))
            {
                var tasks = (TaskController)mobilizer.TaskController;
                var events = new List<string>();
                tasks.TaskStepStarted += (sender, e) => events.Add(e.Step.Title);
                tasks.TaskCompleted += (sender, e) => events.Add("completed");

                // The side panel lists the task; it is started as a double click on it starts it.
                ListView list = Controls(mobilizer).OfType<ListView>().Single(c => c.GetType().Name == "TaskExplorerBar");
                Assert.Equal(new[] { "Task 1" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
                tasks.StartTask((string)tasks.TaskIDs[0]);
                Pump();
                Assert.Equal(new[] { "Select Cover" }, events);

                var context = (IKnowledgeObjectContext)typeof(MobilizerControl).GetField("m_KnowledgeObjectContext", Members).GetValue(mobilizer);
                SelectCover(mobilizer, context);
                Pump();
                Assert.Equal(new[] { "Select Cover", "Question" }, events);
                Assert.Contains("Which part covers the base?", Texts(Dialog()).Select(t => t.Trim()));

                // The wrong answer: the question is asked again, with the feedback of the chosen answer.
                Answer(0);
                Assert.Equal(new[] { "Select Cover", "Question", "Question" }, events);
                Assert.Contains("No, the base is below.", Texts(Dialog()));

                Answer(1);
                Assert.Equal(new[] { "Select Cover", "Question", "Question", "completed" }, events);
                Assert.Null(Dialog());
            }
        }

        [Fact]
        public void ThePlayButtonIsEnabledAgainWhenATaskThatRanAnActionEnds()
        {
            MobilizerControl mobilizer;
            using (Open("task.3ko", out mobilizer))
            {
                var tasks = (TaskController)mobilizer.TaskController;
                ToolStripItem play = ((ToolStrip)mobilizer.Controls.Find("m_Toolbar", true).Single()).Items.Cast<ToolStripItem>().Single(i => (string)i.Tag == "Play");
                tasks.StartTask((string)tasks.TaskIDs[0]);
                var context = (IKnowledgeObjectContext)typeof(MobilizerControl).GetField("m_KnowledgeObjectContext", Members).GetValue(mobilizer);
                SelectCover(mobilizer, context);
                Pump();

                // The wrong answer's feedback action leaves the play buttons off while the task runs.
                Answer(0);
                Assert.False(play.Enabled);
                Answer(1);
                Assert.True(play.Enabled);
            }
        }

        [Fact]
        public void AGoToStepInAStepsActionCollectionJumpsToItsStep()
        {
            MobilizerControl mobilizer;
            using (Open("task.3ko", out mobilizer))
            {
                var tasks = (TaskController)mobilizer.TaskController;
                var events = new List<string>();
                tasks.TaskStepStarted += (sender, e) => events.Add(e.Step.Title);
                var context = (IKnowledgeObjectContext)typeof(MobilizerControl).GetField("m_KnowledgeObjectContext", Members).GetValue(mobilizer);

                // The question's failure action list, which holds its inline feedback, gets a Go to step to the first step.
                ITaskStep question = context.ActiveConfiguration.TaskDataManager.GetTask((string)tasks.TaskIDs[0]).StepList[1];
                ((ActionCollection)question.FailureActions[0]).Add(new GoToAction(question) { StepIndex = 0 });
                tasks.StartTask((string)tasks.TaskIDs[0]);
                SelectCover(mobilizer, context);
                Pump();

                Answer(0);
                Assert.Equal(new[] { "Select Cover", "Question", "Select Cover" }, events);
            }
        }

        [Fact]
        public void AQuestionAnsweredRightAndPlayedAgainByAGoToStepOpensUnanswered()
        {
            MobilizerControl mobilizer;
            using (Open("task.3ko", out mobilizer))
            {
                var tasks = (TaskController)mobilizer.TaskController;
                var context = (IKnowledgeObjectContext)typeof(MobilizerControl).GetField("m_KnowledgeObjectContext", Members).GetValue(mobilizer);
                ITaskStep question = context.ActiveConfiguration.TaskDataManager.GetTask((string)tasks.TaskIDs[0]).StepList[1];
                question.SuccessAction = ActionCollection.WrapInCollectionIfRequired(new GoToAction(question) { StepIndex = 1 });
                tasks.StartTask((string)tasks.TaskIDs[0]);
                SelectCover(mobilizer, context);
                Pump();

                // Wrong, then right: the success action's Go to step plays the question again, with no answer chosen.
                Answer(0);
                Answer(1);
                Assert.Empty(Controls(Dialog()).OfType<RadioButton>().Where(r => r.Checked));
            }
        }

        [Fact]
        public void AStepWhoseStartShowsACalloutForZeroSecondsStarts()
        {
            // Data/callout.3ko: "Task 1", a short-answer question whose start action shows a callout, its seconds set to 0.
            MobilizerControl mobilizer;
            using (Open("callout.3ko", out mobilizer))
            {
                var tasks = (TaskController)mobilizer.TaskController;
                var events = new List<string>();
                tasks.TaskStepStarted += (sender, e) => events.Add(e.Step.Title);
                tasks.StartTask((string)tasks.TaskIDs[0]);
                Pump();
                Assert.Equal(new[] { "Question" }, events);
            }
        }

        // Opens a copy of the data file in the viewer, as the viewer's start does.
        private global::ViewerForm.ViewerForm Open(string name, out MobilizerControl mobilizer)
        {
            string file = Path.Combine(m_Folder, name);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "Mobilizer", "Data", name), file);
            var viewer = new global::ViewerForm.ViewerForm(new[] { file, "Configuration1" });
            typeof(Form).GetMethod("OnActivated", Members).Invoke(viewer, new object[] { EventArgs.Empty });
            mobilizer = viewer.Controls.OfType<MobilizerControl>().Single();
            return viewer;
        }

        // A click on the cover in the workspace selects it and ends the selection.
        private static void SelectCover(MobilizerControl mobilizer, IKnowledgeObjectContext context)
        {
            mobilizer.SelectionController.SelectNode(context.HierarchyRoot.Children.Values.Cast<IHierarchyNode>().Single(n => n.Name == "Cover"), false);
            mobilizer.SelectionController.CompleteSelection();
        }

        private static Form Dialog()
        {
            return Application.OpenForms.Cast<Form>().SingleOrDefault(f => f.GetType().Name == "MultipleChoiceQuestionDialog" && f.Visible);
        }

        // Chooses the answer and submits it, as the learner does in the question's window.
        private static void Answer(int answer)
        {
            Form dialog = Dialog();
            ButtonBase choice = Controls(dialog).OfType<ButtonBase>().Single(b => answer.Equals(b.Tag));
            Assert.True(choice.Enabled);
            if (choice is RadioButton) ((RadioButton)choice).Checked = true; else ((CheckBox)choice).Checked = true;
            ((Button)dialog.GetType().GetField("m_SubmitButton", Members).GetValue(dialog)).PerformClick();
            Pump();
        }

        private static IEnumerable<Control> Controls(Control root)
        {
            return root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));
        }

        private static IEnumerable<string> Texts(Control root)
        {
            return Controls(root).Where(c => c.Visible).Select(c => c.Text);
        }

        private static void Pump()
        {
            for (DateTime end = DateTime.Now.AddSeconds(1); DateTime.Now < end; System.Threading.Thread.Sleep(20))
            {
                Application.DoEvents();
            }
        }
    }
}
