/*
 * Drives the Producer configuration form's handlers to create a task. A multiple-choice question
 * is added through its editor dialog, and a selection step is added after Cover is selected on the
 * context's event hub. The task and the question are described as strings, then the file is saved
 * as a copy and the workspace closed. The copy is reopened and described again, so the fact can
 * compare the text from before and after.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using Xunit;

namespace RallaLia.Tests.Producer
{
    // A task made as the Task menu makes it, in the Producer's session started as SessionTests starts it.
    public partial class SessionTests
    {
        [Fact]
        public void ATaskWithASelectionStepAndAQuestionIsSavedAndOpensAgainIntact()
        {
            var results = Run(MakeSaveAndReopenTask);
            // The question is listed first, so StepList[0] is the MultipleChoiceQuestionStep cast
            // below.
            Assert.Equal("Task 1: Question (MultipleChoiceQuestion), Select Cover (Selection)", results["made"]);
            Assert.Equal("Which part covers the base? The base (wrong: No, the base is below.), The cover (right: Right, the cover.)", results["question"]);
            Assert.Equal(results["made"], results["reopened"]);
            Assert.Equal(results["question"], results["question again"]);
        }

        private static void MakeSaveAndReopenTask()
        {
            KnowledgeObjectContext context = Open("sample.3ko");
            object form = Get(s_Producer, "m_ConfigurationForm");
            Call(form, "OnCreateTaskItemClick", null, EventArgs.Empty);

            // The question editor is filled and accepted as a user does it.
            s_Guard.Stop();
            // The timer is started before the call that opens the editor because that call does
            // not return while the dialog is open. Its ticks, every 50 ms, find the dialog by type
            // name in Application.OpenForms.
            var editor = new Timer { Interval = 50 };
            editor.Tick += (sender, args) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().SingleOrDefault(f => f.GetType().Name == "MultipleChoiceQuestionEditor");
                if (dialog != null)
                {
                    // The timer stops first, so later ticks cannot fill in the dialog a second
                    // time.
                    editor.Stop();
                    ((Control)Get(dialog, "QuestionRichTextEditor")).Text = "Which part covers the base?";
                    var grid = (DataGridView)Get(dialog, "m_AnswersGrid");
                    // Each answer is given as correct flag, answer text and feedback, in the same
                    // order as the three column names below.
                    foreach (var answer in new[] { new object[] { false, "The base", "No, the base is below." }, new object[] { true, "The cover", "Right, the cover." } })
                    {
                        ((Button)Get(dialog, "m_AddButton")).PerformClick();
                        // After Add, the new answer is the grid's last row.
                        DataGridViewRow row = grid.Rows[grid.Rows.Count - 1];
                        for (int i = 0; i < 3; i++)
                        {
                            // The column index is looked up from the column field, so the cell
                            // chosen does not depend on column order.
                            row.Cells[((DataGridViewColumn)Get(dialog, new[] { "m_CorrectAnswerColumn", "m_AnswerColumn", "m_FeedbackColumn" }[i])).Index].Value = answer[i];
                        }
                    }
                    ((Button)Get(dialog, "m_OKButton")).PerformClick();
                }
            };
            editor.Start();
            Call(form, "OnAddMultipleChoiceItemClick", null, EventArgs.Empty);
            // The timer is disposed only after the editor call has returned.
            editor.Dispose();
            s_Guard.Start();

            // The cover selected in the workspace makes a selection step.
            var cover = new HierarchyNodeCollection();
            cover.Add(context.HierarchyRoot.Children.Values.Cast<IHierarchyNode>().Single(n => n.Name == "Cover"));
            // The selection is raised as a SelectNodes event holding only Cover, before the
            // interaction step is added.
            EventHubController.Instance[context.EventHubKey].Events[typeof(SelectNodes)].Invoke(null,
                new SelectNodes.Arguments(new SelectNodes.Arguments.Values(cover, false)));
            Call(form, "OnAddInteractionStepItemClick", null, EventArgs.Empty);
            ITask task = Tasks(context).Single();
            Report("made", Describe(task));
            Report("question", Describe((MultipleChoiceQuestionStep)task.StepList[0]));

            string copy = Path.Combine((string)AppDomain.CurrentDomain.GetData("folder"), "tasks.3ko");
            // The copy goes to the folder stored in the AppDomain data slot "folder", which is
            // also where Open then finds "tasks.3ko".
            s_Session.SaveAsFile(copy, context);
            Call(Get(s_Session, "Workspace"), "Close");
            task = Tasks(Open("tasks.3ko")).Single();
            Report("reopened", Describe(task));
            Report("question again", Describe((MultipleChoiceQuestionStep)task.StepList[0]));
        }

        private static IEnumerable<ITask> Tasks(KnowledgeObjectContext context)
        {
            return context.ActiveConfiguration.TaskDataManager.Tasks.Values.Cast<ITask>();
        }

        private static string Describe(ITask task)
        {
            return task.Name + ": " + string.Join(", ", task.StepList.Cast<ITaskStep>().Select(s => s.Name + " (" + s.StepType + ")"));
        }

        private static string Describe(MultipleChoiceQuestionStep step)
        {
            // Each answer is shown as right or wrong from its Checked flag, followed by its
            // feedback text.
            return step.Question.Text + " " + string.Join(", ", step.Answers.Select(a => a.Text + " (" + (a.Checked ? "right" : "wrong") + ": " + a.FeedbackText + ")"));
        }
    }
}
