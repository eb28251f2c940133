/*
 * Tests that drive the UI controls in code: the text- and image-formatting tool strips acting on
 * RichTextEditor instances, and the multiple-choice question dialog. Each test builds a control,
 * hooks its change events to a local flag or counter, then clicks buttons or sets hosted controls
 * programmatically. Each test then asserts on the editors' resulting state and on how many change
 * events fired. The dialog test reads back every label text through Texts and checks which prompts
 * and feedback rows each combination of modes produces.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep;
using RallaLia.PKM.UserInterface.Controls.RichTextEditing;
using RallaLia.PKM.UserInterface.Controls.Tasks;
using RallaLia.PKM.UserInterface.Controls.ToolStrips;
using Xunit;

namespace RallaLia.Tests.Controls
{
    // WinForms text measuring (libgdiplus/pango) is not thread-safe: UI tests share this collection,
    // which runs on its own, after the parallel ones.
    [CollectionDefinition("WinForms", DisableParallelization = true)]
    public class WinFormsCollection
    {
    }

    [Collection("WinForms")]
    public class ControlsTests
    {
        /// <summary>
        /// Minimal answer for the dialog: the constructor's correct flag is stored in Checked, and
        /// Clone is a shallow MemberwiseClone copy.
        /// </summary>
        private class Answer : IMultipleChoiceAnswer
        {
            public Answer(bool correct, string text, string feedback) { Checked = correct; Text = text; FeedbackText = feedback; }
            public bool Checked { get; set; }
            public string Text { get; set; }
            public string FeedbackText { get; set; }
            public object Clone() { return MemberwiseClone(); }
        }

        /// <summary>
        /// Walks the control tree depth first and collects the text of every Label at any depth,
        /// with a parent's labels ahead of its children's. Containers that are not labels add only
        /// their descendants' texts.
        /// </summary>
        private static List<string> Texts(Control root)
        {
            var texts = new List<string>();
            foreach (Control child in root.Controls)
            {
                if (child is Label) texts.Add(child.Text);
                texts.AddRange(Texts(child));
            }
            return texts;
        }

        [Fact]
        public void BoldButtonTogglesBoldOnTheEditorSelection()
        {
            var strip = new TextFormattingToolStrip();
            var editor = new RichTextEditor { Text = "Hello" };
            bool contentChanged = false;
            strip.EditorContentChanged += delegate { contentChanged = true; };
            editor.BeginEdit();
            editor.SelectAll();
            strip.Editors = new List<IRichTextEditor> { editor };
            ToolStripButton bold = strip.Items.OfType<ToolStripButton>().First(b => b.Text.StartsWith("Bold"));

            // The first click must set bold on the selected "Hello" and the second must clear it.
            // contentChanged only proves that at least one of the clicks raised the event.
            bold.PerformClick();
            Assert.True(editor.SelectionFont.Bold);
            bold.PerformClick();
            Assert.False(editor.SelectionFont.Bold);
            Assert.True(contentChanged);
        }

        [Fact]
        public void MarginDropDownSetsTheMarginOfEverySelectedEditor()
        {
            var strip = new TextFormattingToolStrip();
            var first = new RichTextEditor();
            var second = new RichTextEditor();
            int propertyChanges = 0;
            strip.EditorPropertyChanged += delegate { propertyChanges++; };
            strip.Editors = new List<IRichTextEditor> { first, second };

            // Several editors: only the margin button stays usable.
            ToolStripDropDownButton marginButton = strip.Items.OfType<ToolStripDropDownButton>().Single();
            Assert.True(marginButton.Enabled);
            Assert.DoesNotContain(strip.Items.OfType<ToolStripButton>(), b => b.Enabled);

            // The margin drop-down is reached through the drop-down button's first item, a
            // ToolStripControlHost whose Control is the margin editor.
            var dropDown = (TextMarginToolStripDropDown)((ToolStripControlHost)marginButton.DropDown.Items[0]).Control;
            // Setting the first NumericUpDown to 7 must change only the left side, giving
            // Padding(7, 0, 0, 0) on both editors. The property event must still fire once for the
            // whole selection, not once per editor.
            dropDown.Controls.OfType<NumericUpDown>().First().Value = 7;
            Assert.Equal(new Padding(7, 0, 0, 0), first.TextMargin);
            Assert.Equal(new Padding(7, 0, 0, 0), second.TextMargin);
            Assert.Equal(1, propertyChanges);
        }

        [Fact]
        public void AlignmentGridSetsTheImageAlignmentOnceAndReportsOneChange()
        {
            var strip = new ImageFormattingToolStrip();
            var editor = new RichTextEditor();
            int propertyChanges = 0;
            strip.EditorPropertyChanged += delegate { propertyChanges++; };
            strip.Editors = new List<IRichTextEditor> { editor };

            ToolStripDropDownButton alignmentButton = strip.Items.OfType<ToolStripDropDownButton>().Single();
            var grid = (ImageAlignmentToolStripButtonGrid)((ToolStripControlHost)alignmentButton.DropDown.Items[0]).Control;
            // Picks the grid button whose Tag reads "BottomRight", the same name as the expected
            // ContentAlignment value. A single click must cause exactly one property change.
            grid.Controls.OfType<ToolStrip>().Single().Items.Cast<ToolStripButton>()
                .First(b => b.Tag.ToString() == "BottomRight").PerformClick();
            Assert.Equal(ContentAlignment.BottomRight, editor.ImageAlignment);
            Assert.Equal(1, propertyChanges);
        }

        [Fact]
        public void QuestionDialogShowsTheFeedbackItsModesAskFor()
        {
            var answers = new List<IMultipleChoiceAnswer> { new Answer(true, "Bolt", "Right."), new Answer(false, "Hinge", null) };
            var dialog = new MultipleChoiceQuestionDialog(new Size(400, 400), 150, true);

            // Playback after a wrong answer: try-again prompts and feedback under every answer.
            dialog.SetDisplayMode(DialogDisplayMode.TaskPlayback);
            dialog.SetInlineFeedbackMode(InlineFeedbackMode.All);
            dialog.SetAnswerFeedbackMode(AnswerFeedbackMode.Incorrect);
            dialog.SetAnswers(answers, true);
            List<string> texts = Texts(dialog);
            // With one of the two answers correct, the prompt counts 1. The second answer's
            // feedback is null, yet "Incorrect." is expected among the labels when inline feedback
            // is All.
            Assert.Contains("Incorrect. Try again (select the 1 correct answer):", texts);
            Assert.Contains("Try Again:", texts);
            Assert.Contains("Right.", texts);
            Assert.Contains("Incorrect.", texts);

            // Preview selects the correct answers, so only its feedback row is shown.
            dialog.SetDisplayMode(DialogDisplayMode.Preview);
            dialog.SetInlineFeedbackMode(InlineFeedbackMode.OnlySelected);
            dialog.SetAnswerFeedbackMode(AnswerFeedbackMode.None);
            dialog.SetAnswers(answers, false);
            texts = Texts(dialog);
            Assert.Contains("Select the 1 correct answer:", texts);
            Assert.Contains("Right.", texts);
            Assert.DoesNotContain("Incorrect.", texts);
            // Only index 0, the answer built with correct set to true, ends up answered after the
            // preview call.
            Assert.Equal(new[] { 0 }, dialog.AnsweredIndices);
        }
    }
}
