/*
 * Edits a multiple-choice question step through a rich-text question editor and a grid of answers.
 * Each answer row has a correct flag, a letter, the answer text, a feedback icon and feedback
 * text. Assigning Step loads the step's question and answers into the controls. OK checks that at
 * least one answer is ticked, then writes the controls back into the same step object. Preview
 * does the same checks and writes, but into a clone, raises PreviewButtonClicked, and then reads
 * back the dialog size and splitter distance. Letters, icons, feedback text and button states are
 * kept in step with every grid change, and Step must be set before OK or Preview run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.UserInterface.Controls;
using RallaLia.PKM.UserInterface.Controls.RichTextEditing;
using RallaLia.PKM.UserInterface.Controls.ToolStrips;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI
{
    internal partial class MultipleChoiceQuestionEditor : Form
    {
        #region Static Fields

        /// <summary>
        /// ReletterRows starts here and increments the char once per row, so with 26 rows the last
        /// one is lettered 'Z'.
        /// </summary>
        private static readonly char FirstAnswerLetter = 'A';
        /// <summary>
        /// AddAnswerRow adds nothing once this many rows exist, and UpdateButtonStatus disables Add
        /// at this count, so letters never run past 'Z'.
        /// </summary>
        private static readonly int MaxAnswerCount = 26;

        // dialog strings
        private static readonly string NoCorrectAnswerSelectedErrorMessageTitle =
            "No Correct Answer Selected";

        private static readonly string NoCorrectAnswerSelectedErrorMessage =
            "You must select at least one correct answer.";

        /// <summary>
        /// Keys that PopulateImageLists stores the two icons under; FormatFeedbackCells looks the
        /// icons up by the same keys.
        /// </summary>
        private static readonly string CorrectIconKey =
            "Correct";

        private static readonly string IncorrectIconKey =
            "Incorrect";

        /// <summary>
        /// The default feedback texts fill in for an answer with no feedback. They also serve as
        /// the feedback styles' NullValue, and they are swapped for each other when a row's correct
        /// flag flips.
        /// </summary>
        private static readonly string DefaultCorrectFeedbackText =
            "Correct.";

        private static readonly string DefaultIncorrectFeedbackText =
            "Incorrect.";

        /// <summary>
        /// Foreground colours given to feedback cells through m_CorrectStyle and m_IncorrectStyle.
        /// </summary>
        private static readonly Color CorrectFeedbackColor =
            Color.FromArgb(0, 102, 0);
        private static readonly Color IncorrectFeedbackColor =
            Color.FromArgb(153, 0, 0);

        /// <summary>
        /// Format string with one placeholder; its counterpart below is a fixed title with no
        /// placeholder.
        /// </summary>
        public static readonly string EditMultipleChoiceQuestionTitleFormat =
            "Edit Multiple-Choice Question: {0}";
        public static readonly string InsertMultipleChoiceQuestionTitle =
            "Insert Multiple-Choice Question";

        #endregion

        #region Events

        public delegate void PreviewButtonClickedHandler(object sender,
            PreviewEventArgs args);

        /// <summary>
        /// Raised only by PreviewButtonClick, with a clone of the step. A handler may change the
        /// clone's DialogSize and DialogSplitterDistance, and both are copied back afterwards.
        /// </summary>
        public event PreviewButtonClickedHandler PreviewButtonClicked;

        #endregion

        #region Properties

        /// <summary>
        /// The getter fails its precondition if no step has been assigned. The setter rejects null
        /// and reloads every control only when a different instance is given, so reassigning the
        /// same object does not refresh the UI.
        /// </summary>
        public MultipleChoiceQuestionStep Step
        {
            get
            {
                Precondition.ObjectNotNull(m_Step, "m_Step");
                return m_Step;
            }

            set
            {
                Precondition.ObjectNotNull(value, "value");
                if (m_Step != value)
                {
                    m_Step = value;
                    UpdateUIState();
                }
            }
        }

        #endregion

        #region Fields

        private MultipleChoiceQuestionStep m_Step;
        /// <summary>
        /// Copied from the step on load, replaced after each preview, and written to the step by
        /// UpdateStepFromUIState. This class only carries these values; it does not apply them to
        /// its own layout.
        /// </summary>
        private Size m_DialogSize;
        private int m_DialogSplitterDistance;
        /// <summary>
        /// Shared styles are assigned to feedback cells. Their NullValue shows the default text in
        /// a cell whose value is null, without storing that text.
        /// </summary>
        private readonly DataGridViewCellStyle m_CorrectStyle;
        private readonly DataGridViewCellStyle m_IncorrectStyle;

        #endregion

        #region Constructors

        /// <summary>
        /// PopulateImageLists runs before any row can be formatted, because FormatFeedbackCells
        /// reads icons from the list. Both toolstrips share one list holding the single question
        /// editor.
        /// </summary>
        public MultipleChoiceQuestionEditor()
        {
            InitializeComponent();
            m_SplitContainer.Panel1MinSize = 100;
            m_SplitContainer.Panel2MinSize = 160;
            PopulateImageLists();

            IList<IRichTextEditor> editorList = new List<IRichTextEditor>
                                                    {
                                                        QuestionRichTextEditor
                                                    };
            EditorTextFormattingToolStrip.Editors = editorList;
            EditorImageFormattingToolStrip.Editors = editorList;

            QuestionRichTextEditor.BeginEdit();
            QuestionRichTextEditor.Select();
            QuestionRichTextEditor.Focus();

            // The styles are built after the grid setup; that is enough here because no row exists
            // until Step is assigned or Add is clicked.
            m_CorrectStyle = new DataGridViewCellStyle();
            m_CorrectStyle.ForeColor = CorrectFeedbackColor;
            m_CorrectStyle.NullValue = DefaultCorrectFeedbackText;
            m_IncorrectStyle = new DataGridViewCellStyle();
            m_IncorrectStyle.ForeColor = IncorrectFeedbackColor;
            m_IncorrectStyle.NullValue = DefaultIncorrectFeedbackText;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Adds one row only while under the cap, but refreshes the buttons either way. The answer
        /// cell is selected, and the letters are rebuilt on every add.
        /// </summary>
        private void AddAnswerRow(IMultipleChoiceAnswer answer)
        {
            Precondition.ArgumentNotNull(answer, "answer");
            if (m_AnswersGrid.Rows.Count < MaxAnswerCount)
            {
                Int32 newIndex = m_AnswersGrid.Rows.Add();
                DataGridViewRow row = m_AnswersGrid.Rows[newIndex];
                row.Cells[m_CorrectAnswerColumn.Index].Value = answer.Checked;
                row.Cells[m_AnswerColumn.Index].Value = answer.Text;
                row.Cells[m_AnswerColumn.Index].Selected = true;

                // A null feedback text becomes the default that matches the flag; for example, an
                // unchecked answer with null feedback shows "Incorrect.".
                if (answer.FeedbackText != null)
                {
                    row.Cells[m_FeedbackColumn.Index].Value = answer.FeedbackText;
                }
                else
                {
                    row.Cells[m_FeedbackColumn.Index].Value = answer.Checked
                                                                  ? DefaultCorrectFeedbackText
                                                                  : DefaultIncorrectFeedbackText;
                }

                // Update formatting and icons based on correctness
                FormatFeedbackCells(row);
                ReletterRows();
            }
            UpdateButtonStatus();
        }

        private void OnAddAnswerButtonClicked(object sender,
                                              EventArgs e)
        {
            // A new answer starts unticked with no text or feedback, so its row gets the incorrect
            // icon and "Incorrect." feedback.
            var answer = new MultipleChoiceAnswer
            {
                Checked = false
            };
            AddAnswerRow(answer);

            // start editing at the answer text...
            m_AnswersGrid.BeginEdit(true);
        }

        private void OnDeleteSelectedAnswer(object sender,
                                            EventArgs e)
        {
            // MultiSelect is off and selection is by full row, so at most one row can be selected.
            // Delete is enabled only when a row is selected.
            Precondition.Check(m_AnswersGrid.SelectedRows.Count == 1, "Nothing selected");
            m_AnswersGrid.Rows.Remove(m_AnswersGrid.SelectedRows[0]);
            // Rebuilding the letters keeps the remaining rows lettered consecutively from A, so
            // deleting B from A, B, C leaves A, B.
            ReletterRows();
            UpdateButtonStatus();
        }

        /// <summary>
        /// Swaps the selected row with the one above it. Setting CurrentCell on column 0 of the
        /// target row moves the full-row selection along with it. For example, the row at index 2
        /// ('C') ends at index 1 lettered 'B'.
        /// </summary>
        private void OnMoveSelectedAnswerUp(object sender,
                                            EventArgs e)
        {
            Precondition.Check(m_AnswersGrid.SelectedRows.Count == 1, "Nothing selected");
            DataGridViewRow selectedRow = m_AnswersGrid.SelectedRows[0];
            Precondition.Check(selectedRow != m_AnswersGrid.Rows[0], "Can't move first row up");
            Int32 currentIndex = FindRow(selectedRow);
            Int32 targetIndex = currentIndex - 1;
            SwapRowContents(currentIndex, targetIndex);
            // The selection change raises OnAnswersGridSelectionChanged, which re-evaluates Move
            // Up and Move Down for the new position.
            m_AnswersGrid.CurrentCell = m_AnswersGrid[0, targetIndex];
        }

        /// <summary>
        /// Mirror of the move-up handler: the row at index 1 ('B') ends at index 2 lettered 'C'.
        /// </summary>
        private void OnMoveSelectedAnswerDown(object sender,
                                              EventArgs e)
        {
            Precondition.Check(m_AnswersGrid.SelectedRows.Count == 1, "Nothing selected");
            DataGridViewRow selectedRow = m_AnswersGrid.SelectedRows[0];
            DataGridViewRow lastRow = m_AnswersGrid.Rows[m_AnswersGrid.Rows.Count - 1];
            Precondition.Check(selectedRow != lastRow, "Can't move last row down");
            Int32 currentIndex = FindRow(selectedRow);
            Int32 targetIndex = currentIndex + 1;
            SwapRowContents(currentIndex, targetIndex);
            m_AnswersGrid.CurrentCell = m_AnswersGrid[0, targetIndex];
        }

        private void OnAnswersGridSelectionChanged(object sender,
                                                   EventArgs e)
        {
            UpdateButtonStatus();
        }

        private void OnQuestionFillColorToolStripButtonClick(object sender,
                                                             EventArgs e)
        {
            // The dialog opens on the editor's current background; a cancelled dialog leaves the
            // colour unchanged.
            m_ColorDialog.Color = QuestionRichTextEditor.BackColor;
            if (m_ColorDialog.ShowDialog() == DialogResult.OK)
            {
                QuestionRichTextEditor.BackColor = m_ColorDialog.Color;
            }
        }

        /// <summary>
        /// Linear search by reference identity. It returns -1 only after the invariant check has
        /// been given false, when the row is not in the grid.
        /// </summary>
        private Int32 FindRow(DataGridViewRow row)
        {
            for (Int32 i = 0; i < m_AnswersGrid.Rows.Count; ++i)
            {
                if (m_AnswersGrid.Rows[i] == row)
                {
                    return i;
                }
            }
            Invariant.Check(false, "Row doesn't exist");
            return -1;
        }

        /// <summary>
        /// Both indices must be adjacent and valid. Letter cells travel with their row object, so
        /// the letters are exchanged first to keep each position's letter.
        /// </summary>
        private void SwapRowContents(Int32 currentIndex,
                                     Int32 targetIndex)
        {
            // update letters
            Object temp = m_AnswersGrid[m_LetterColumn.Index, currentIndex].Value;
            m_AnswersGrid[m_LetterColumn.Index, currentIndex].Value =
                m_AnswersGrid[m_LetterColumn.Index, targetIndex].Value;
            // Example with rows A at 0 and B at 1, moving index 1 up. Row 1 now holds 'A' and row
            // 0 holds 'B'; row 1 is then reinserted at 0, so the grid still reads A, B.
            m_AnswersGrid[m_LetterColumn.Index, targetIndex].Value = temp;

            // swap the two rows
            DataGridViewRow currentRow = m_AnswersGrid.Rows[currentIndex];
            m_AnswersGrid.Rows.RemoveAt(currentIndex);
            m_AnswersGrid.Rows.Insert(targetIndex, currentRow);
        }

        /// <summary>
        /// With no rows, hasSelection is false and the &amp;&amp; short-circuits, so Rows[0] and
        /// Rows[Count - 1] are never read on an empty grid.
        /// </summary>
        private void UpdateButtonStatus()
        {
            Boolean hasSelection = m_AnswersGrid.SelectedRows.Count > 0;

            m_AddButton.Enabled = m_AnswersGrid.Rows.Count < MaxAnswerCount;
            m_DeleteButton.Enabled = hasSelection;
            m_MoveUpButton.Enabled = hasSelection && m_AnswersGrid.SelectedRows[0] != m_AnswersGrid.Rows[0];
            m_MoveDownButton.Enabled = hasSelection &&
                                       m_AnswersGrid.SelectedRows[0] != m_AnswersGrid.Rows[m_AnswersGrid.Rows.Count - 1];
        }

        /// <summary>
        /// Loads the step into the controls. The question's plain Text is used only when RawText is
        /// null or empty, and the editor's RawText is cleared first; otherwise the rich raw text
        /// alone is loaded.
        /// </summary>
        private void UpdateUIState()
        {
            Precondition.ObjectNotNull(m_Step, "m_Step");

            m_DialogSize = m_Step.DialogSize;
            m_DialogSplitterDistance = m_Step.DialogSplitterDistance;
            m_EnsureCorrectNumberOfAnswersCheckBox.Checked =
                m_Step.EnsureCorrectNumberSelected;

            IMultipleChoiceQuestion question = m_Step.Question;
            if (string.IsNullOrEmpty(question.RawText))
            {
                // load from text...
                QuestionRichTextEditor.RawText = string.Empty;
                QuestionRichTextEditor.Text = question.Text;
            }
            else
            {
                // load from rich text...
                QuestionRichTextEditor.RawText = question.RawText;
            }
            QuestionRichTextEditor.TextMargin = question.TextMargin;
            QuestionRichTextEditor.BackColor = question.BackColor;
            // The editor receives a clone of the question image, so it holds its own instance
            // rather than the step's.
            QuestionRichTextEditor.SetImage(question.Image == null ? null : (Image) question.Image.Clone(),
                                            question.ImageName);
            QuestionRichTextEditor.ImageGuid = question.ImageGuid;
            QuestionRichTextEditor.ImageAlignment = question.ImageAlignment;
            PopulateAnswerGrid();
        }

        /// <summary>
        /// Rebuilds the grid from m_Step.Answers in order; any answers past the 26-row cap are
        /// dropped by AddAnswerRow.
        /// </summary>
        private void PopulateAnswerGrid()
        {
            // clear any existing rows
            m_AnswersGrid.Rows.Clear();

            // add rows from export object
            for (Int32 i = 0; i < m_Step.Answers.Count; i++)
            {
                AddAnswerRow(m_Step.Answers[i]);
            }

            ReletterRows();
        }

        /// <summary>
        /// Wired to mouse-down on the editor, its text box and its margin. It puts the editor back
        /// into edit mode after QuestionTextAreaLeave has ended editing.
        /// </summary>
        private void OnQuestionEditorMouseDown(object sender,
                                               MouseEventArgs e)
        {
            QuestionRichTextEditor.BeginEdit();
        }

        /// <summary>
        /// When no answer is ticked, an information box is shown and the dialog stays open.
        /// Otherwise the UI is written into m_Step in place before the dialog closes with OK.
        /// </summary>
        private void OkButtonClick(object sender,
                                   EventArgs e)
        {
            if (!IsAnAnswerSelected())
            {
                MessageBox.Show(this, NoCorrectAnswerSelectedErrorMessage, NoCorrectAnswerSelectedErrorMessageTitle,
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            UpdateStepFromUIState(m_Step);

            DialogResult = DialogResult.OK;
            Close();
        }

        private void CancelButtonClick(object sender,
                                       EventArgs e)
        {
            // The button's Click handler sets Abort, and m_Step is left untouched.
            DialogResult = DialogResult.Abort;
            Close();
        }

        private void QuestionTextAreaLeave(object sender,
                                           EventArgs e)
        {
            // Ensure editor loses focus, and commit changes made to rich text when focus gets lost
            QuestionRichTextEditor.EndEdit(false);
        }

        /// <summary>
        /// The preview works on a clone, so m_Step itself changes only when OK is pressed. With no
        /// subscribers the method returns before cloning.
        /// </summary>
        private void PreviewButtonClick(object sender,
                                        EventArgs e)
        {
            if (!IsAnAnswerSelected())
            {
                MessageBox.Show(this, NoCorrectAnswerSelectedErrorMessage, NoCorrectAnswerSelectedErrorMessageTitle,
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // notify of preview...
            if (PreviewButtonClicked == null)
            {
                return; // nothing to do really...
            }

            var previewStep = m_Step.Clone() as MultipleChoiceQuestionStep;
            UpdateStepFromUIState(previewStep);
            PreviewButtonClicked(this, new PreviewEventArgs(previewStep));

            // fetch back out size and splitter data from clone, since host may have
            // updated it...
            Invariant.ObjectNotNull(previewStep, "step");
            // A size or splitter distance changed by the preview host is kept here and reaches the
            // real step only through UpdateStepFromUIState on OK.
            m_DialogSize = previewStep.DialogSize;
            m_DialogSplitterDistance = previewStep.DialogSplitterDistance;
        }

        /// <summary>
        /// Commits a dirty cell at once, so ticking a checkbox raises CellValueChanged immediately
        /// rather than when the cell is left. The icon and feedback text therefore follow each
        /// click.
        /// </summary>
        private void AnswersGridCurrentCellDirtyStateChanged(object sender,
                                                             EventArgs e)
        {
            if (m_AnswersGrid.IsCurrentCellDirty)
            {
                m_AnswersGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void AnswersGridCellValueChanged(object sender,
                                                 DataGridViewCellEventArgs e)
        {
            // Only the correct-flag column triggers reformatting; a RowIndex of -1, the header
            // row, is excluded.
            if (e.ColumnIndex == m_CorrectAnswerColumn.Index &&
                e.RowIndex >= 0)
            {
                // correct column changed, update the feedback column for the row only
                FormatFeedbackCells(m_AnswersGrid.Rows[e.RowIndex]);
            }
        }

        /// <summary>
        /// Writes the UI into the given step. A new question object is built each time, and the
        /// answers are rebuilt in grid order, so the visible order and letters match the saved
        /// list.
        /// </summary>
        private void UpdateStepFromUIState(MultipleChoiceQuestionStep step)
        {
            Precondition.ArgumentNotNull(step, "step");

            step.DialogSize = m_DialogSize;
            step.DialogSplitterDistance = m_DialogSplitterDistance;

            step.EnsureCorrectNumberSelected = m_EnsureCorrectNumberOfAnswersCheckBox.Checked;

            var question = new MultipleChoiceQuestion
                               {
                                   RawText = QuestionRichTextEditor.RawText,
                                   Text = QuestionRichTextEditor.Text,
                                   TextMargin = QuestionRichTextEditor.TextMargin,
                                   Image = QuestionRichTextEditor.Image,
                                   ImageName = QuestionRichTextEditor.ImageName,
                                   ImageGuid = QuestionRichTextEditor.ImageGuid,
                                   ImageAlignment = QuestionRichTextEditor.ImageAlignment,
                                   BackColor = QuestionRichTextEditor.BackColor
                               };
            step.Question = question;

            var answers = new List<IMultipleChoiceAnswer>();
            for (Int32 i = 0; i < m_AnswersGrid.Rows.Count; i++)
            {
                DataGridViewCellCollection cells = m_AnswersGrid.Rows[i].Cells;
                // Convert.ToBoolean accepts both the bool stored by AddAnswerRow and the
                // "true"/"false" strings set as the column's TrueValue and FalseValue.
                var checkedCell = Convert.ToBoolean(cells[m_CorrectAnswerColumn.Index].Value);
                Object answerCell = cells[m_AnswerColumn.Index].Value;
                Object feedbackCell = cells[m_FeedbackColumn.Index].Value;

                // Null answer text is saved as an empty string. Feedback text is saved as it
                // stands, which can be null when a cell is cleared, since NullValue only displays
                // the default.
                answers.Add(new MultipleChoiceAnswer
                                {
                                    Checked = checkedCell,
                                    Text = answerCell == null ? string.Empty : (String) answerCell,
                                    FeedbackText = (String) feedbackCell
                                });
            }
            step.Answers = answers;
        }

        /// <summary>
        /// Swaps X with Y and width with height before drawing with the vertical direction. For
        /// example, a splitter rectangle of (0, 170, 639, 6) becomes (170, 0, 6, 639).
        /// </summary>
        private void OnSplitContainerPaint(object sender,
                                           PaintEventArgs e)
        {
            // draw a vertical splitter handle...
            Rectangle splitter = m_SplitContainer.SplitterRectangle;
            var verticalSplitter = new Rectangle(splitter.Y,
                                                 splitter.X,
                                                 splitter.Height,
                                                 splitter.Width);

            VisibleSplitter.DrawSplitterHandle(e.Graphics,
                                               verticalSplitter,
                                               VisibleSplitter.SplitterDirection.Vertical);
        }


        private void OnResize(object sender,
                              EventArgs e)
        {
            // Invalidating on resize makes the splitter handle repaint across the split
            // container's new size.
            m_SplitContainer.Invalidate();
        }

        /// <summary>
        /// Returns true at the first ticked row; an empty grid gives false.
        /// </summary>
        private Boolean IsAnAnswerSelected()
        {
            // Check for at least one correct answer
            for (Int32 i = 0; i < m_AnswersGrid.Rows.Count; i++)
            {
                var isChecked = Convert.ToBoolean(m_AnswersGrid.Rows[i].Cells[m_CorrectAnswerColumn.Index].Value);
                if (isChecked)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Letters follow row index, for example three rows get A, B and C.
        /// </summary>
        private void ReletterRows()
        {
            Char letter = FirstAnswerLetter;
            for (Int32 i = 0; i < m_AnswersGrid.Rows.Count; ++i)
            {
                m_AnswersGrid[m_LetterColumn.Index, i].Value = letter.ToString();
                letter++;
            }
        }

        /// <summary>
        /// Sets the cell style and icon from the flag. A cell that still holds the other default
        /// text is flipped: ticking a row showing "Incorrect." changes it to "Correct.", while
        /// custom feedback is kept.
        /// </summary>
        private void FormatFeedbackCells(DataGridViewRow row)
        {
            Boolean isCorrect = Convert.ToBoolean(row.Cells[m_CorrectAnswerColumn.Index].Value);
            DataGridViewCell feedbackCell = row.Cells[m_FeedbackColumn.Index];
            DataGridViewCell iconCell = row.Cells[m_FeedbackIconColumn.Index];
            if (isCorrect)
            {
                feedbackCell.Style = m_CorrectStyle;
                iconCell.Value = m_FeedbackImageList.Images[CorrectIconKey];
                UpdateDefaultFeedbackText(feedbackCell, DefaultIncorrectFeedbackText,
                                          DefaultCorrectFeedbackText);
            }
            else
            {
                feedbackCell.Style = m_IncorrectStyle;
                iconCell.Value = m_FeedbackImageList.Images[IncorrectIconKey];
                UpdateDefaultFeedbackText(feedbackCell, DefaultCorrectFeedbackText,
                                          DefaultIncorrectFeedbackText);
            }
        }

        /// <summary>
        /// The text is replaced only when the cell holds exactly the current default, compared with
        /// String.Equals, which is ordinal and case-sensitive. Null or custom text stays as it is.
        /// </summary>
        private static void UpdateDefaultFeedbackText(DataGridViewCell feedbackCell,
                                                      String current,
                                                      String expected)
        {
            if (feedbackCell.Value != null &&
                ((String) feedbackCell.Value).Equals(current))
            {
                feedbackCell.Value = expected;
            }
        }

        private void PopulateImageLists()
        {
            // Clearing first keeps the Correct and Incorrect keys from being added twice if this
            // is called again.
            m_FeedbackImageList.Images.Clear();
            m_FeedbackImageList.Images.Add(CorrectIconKey, Properties.Resources.CorrectFeedback);
            m_FeedbackImageList.Images.Add(IncorrectIconKey, Properties.Resources.IncorrectFeedback);
        }

        #endregion

        #region Mandatory extension sample form code

        /// <summary>
        /// Disposes the designer's components container, which owns m_FeedbackImageList.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Carries the cloned step to PreviewButtonClicked handlers; its private setter fixes the
        /// step at construction.
        /// </summary>
        public class PreviewEventArgs : EventArgs
        {
            #region Properties

            public MultipleChoiceQuestionStep Step { get; private set; }

            #endregion

            #region Constructors

            public PreviewEventArgs(MultipleChoiceQuestionStep step)
            {
                Step = step;
            }

            #endregion
        }
    }
}
