/*
 * Shows one multiple choice question with lettered answers in a resizable split layout, then
 * reports the user's choice either by closing as a modal preview or by hiding and raising events
 * in modeless playback and inline feedback modes. Callers set display, inline feedback and answer
 * feedback modes before SetAnswers, because building the answer table reads those fields and the
 * previous selection. Answer rows hold a check box or radio button tagged with the answer index,
 * and every check change rebuilds m_SelectedAnswerIndices. When the exact number of correct
 * answers is enforced, that index list drives the hint label and whether the submit button is
 * enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.UserInterface.Controls.Properties;
using RallaLia.PKM.UserInterface.Controls.RichTextEditing;
using EventArgs = System.EventArgs;

namespace RallaLia.PKM.UserInterface.Controls.Tasks
{
  /// <summary>
  /// Dialog presenting a multiple choice question in preview, playback or inline feedback mode.
  /// </summary>
  public partial class MultipleChoiceQuestionDialog : ActivateOwnerOnClosingForm, IMultipleChoiceQuestionDialog
  {
    #region Private Constants

    private static readonly char FirstAnswerLetter = 'A';
    /// <summary>
    /// Caps answers at the letters A to Z produced from FirstAnswerLetter; PopulateAnswerPanel
    /// checks this through Invariant.Check.
    /// </summary>
    private static readonly int MaxAnswerCount = 26;
    private static readonly string StopTaskConfirmationMessageTitle = "Stop Task";
    private static readonly string StopTaskConfirmationMessage = "Are you sure you want to stop the current task?";
    /// <summary>
    /// Singular and Plural fill the second format slot of the count messages, so a count of 1 gives
    /// "answer" and any other count gives "answers".
    /// </summary>
    private static readonly string Singular = string.Empty;
    private static readonly string Plural = "s";
    private static readonly string NumberNotSpecifiedAnswerLabelText = "Select the correct answers:";
    private static readonly string NumberSpecifiedAnswerLabelText = "Select the {0} correct answer{1}:";
    private static readonly string TryAgainWithNumberSpecifiedAnswerLabelText = "Incorrect. Try again (select the {0} correct answer{1}):";
    private static readonly string TryAgainNumberNotSpecifiedAnswerLabelText = "Incorrect. Try again (select the correct answers):";

    private static readonly string CorrectNonInteractiveAnswerLabelText = "Correct.  Click Continue to proceed.";
    private static readonly string IncorrectNonInteractiveAnswerLabelText = "Incorrect.  Click Continue to proceed.";

    private static readonly string NoSelectionSubmitButtonLabelText = "Select {0} answer{1}:";
    private static readonly string MoreToSelectSubmitButtonLabelText = "Select {0} more answer{1}:";
    private static readonly string TooManySelectedSubmitButtonLabelText = "Too many answers, deselect {0} answer{1}:";
    private static readonly string TryAgainNumberNotSpecifiedSubmitButtonLabelText = "Try Again:";

    private static readonly string CorrectNullFeedbackText = "Correct.";
    private static readonly string IncorrectNullFeedbackText = "Incorrect.";

    private static readonly string CorrectIconKey = "Correct";
    private static readonly string IncorrectIconKey = "Incorrect";
    private static readonly string UnselectedIconKey = "Unselected";

    private static readonly string PreviewSubmitButtonText = "&Close Preview";
    private static readonly string TaskPlaybackSubmitButtonText = "&Submit Answer";
    private static readonly string InlineFeedbackSubmitButtonText = "&Continue >";

    private static readonly Color RedFontColor = Color.FromArgb(0x99, 0, 0);
    private static readonly Color GreenFontColor = Color.FromArgb(0, 0x66, 0);

    #endregion

    #region Constructors

    /// <summary>
    /// The size and splitter distance come from the caller, who can read SplitterDistance back
    /// after use and pass it in again.
    /// </summary>
    public MultipleChoiceQuestionDialog(Size size, int splitterDistance, bool ensureUsersAnswerCorrectNumber)
    {
      Precondition.ArgumentRange(splitterDistance >= 0, "splitterDistance is negative");
      InitializeComponent();
      // Fills the image lists before any feedback row or result icon looks up images by key.
      PopulateImageLists();
      QuestionRichTextEditor.BeginEdit();
      QuestionRichTextEditor.EndEdit(false);
      Size = size;
      m_SplitContainer.SplitterDistance = splitterDistance;
      m_EnsureUsersAnswerCorrectNumber = ensureUsersAnswerCorrectNumber;
      // When the exact count is enforced the button starts disabled, because no correct-answer
      // count is known until SetAnswers runs UpdateSubmitButtonEnabledState.
      m_SubmitButton.Enabled = !ensureUsersAnswerCorrectNumber;
    }
    #endregion

    #region Public Properties

    public event EventHandler ShowModelessSubmitted;
    public event EventHandler ShowModelessStopTask;
    public event EventHandler<RallaLia.Extensibility.Events.EventArgs<bool>> ShowInlineFeedbackChanged;

    public int SplitterDistance {
      get { return m_SplitContainer.SplitterDistance; }
    }

    /// <summary>
    /// Returns the list object held at the moment of the call; each check change replaces the field
    /// with a new list, so a list kept by a caller does not follow later clicks.
    /// </summary>
    public IList<int> AnsweredIndices {
      get { return m_SelectedAnswerIndices; }
    }

    #endregion

    #region Public Methods

    public void SetTitle(string title)
    {
      Text = title;
    }

    /// <summary>
    /// Call before SetAnswers: the mode picks the button text here, and later controls which rows
    /// are bold, which icons show and how closing behaves.
    /// </summary>
    public void SetDisplayMode(RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.DialogDisplayMode mode)
    {
      m_DisplayMode = mode;
      switch(mode) {
        case RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.DialogDisplayMode.Preview:
          m_SubmitButton.Text = PreviewSubmitButtonText;
          break;
        case RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.DialogDisplayMode.TaskPlayback:
          m_SubmitButton.Text = TaskPlaybackSubmitButtonText;
          break;
        case RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.DialogDisplayMode.InlineFeedback:
          m_SubmitButton.Text = InlineFeedbackSubmitButtonText;
          break;
        default:
          // Any mode outside the three handled values gets the preview button text.
          m_SubmitButton.Text = PreviewSubmitButtonText;
          break;
      }

      // The stop link is shown and usable only in task playback, and the feedback check box only
      // in preview.
      m_StopTaskLinkLabel.Visible = m_StopTaskLinkLabel.Enabled = mode == RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.DialogDisplayMode.TaskPlayback;
      m_ShowInlineFeedbackCheckBox.Visible = m_ShowInlineFeedbackCheckBox.Enabled = mode == RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.DialogDisplayMode.Preview;
    }

    public void SetInlineFeedbackMode(RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.InlineFeedbackMode mode)
    {
      m_FeedbackMode = mode;
      // Assigning Checked raises CheckedChanged when the value actually changes, so this can fire
      // ShowInlineFeedbackChanged back to the caller.
      m_ShowInlineFeedbackCheckBox.Checked = m_FeedbackMode == InlineFeedbackMode.All;
    }
    public void SetAnswerFeedbackMode(RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.AnswerFeedbackMode mode)
    {
      m_AnswerFeedbackMode = mode;
    }

    /// <summary>
    /// Sets the text of the question to be displayed.
    /// </summary>
    ///
    /// <param name="question">
    /// Question to display
    /// </param>
    public void SetQuestion(IMultipleChoiceQuestion question)
    {
      Precondition.ArgumentNotNull(question, "question");

      // RawText wins when it has content; plain Text is used only when RawText is null or empty.
      if(string.IsNullOrEmpty(question.RawText)) {
        QuestionRichTextEditor.Text = question.Text;
      } else {
        QuestionRichTextEditor.RawText = question.RawText;
      }
      QuestionRichTextEditor.TextMargin = question.TextMargin;
      QuestionRichTextEditor.BackColor = question.BackColor;
      QuestionRichTextEditor.SetImage(question.Image, question.ImageName);
      QuestionRichTextEditor.ImageAlignment = question.ImageAlignment;
    }

    /// <summary>
    /// Displays all specified answers.
    /// </summary>
    /// <param name="answers">Collection of answers to be displayed.</param>
    public void SetAnswers(IList<IMultipleChoiceAnswer> answers, bool allowSelection)
    {
      Precondition.ArgumentNotNull(answers, "answers");
      // Answers whose Checked flag is set are the correct ones, so this counts correct answers
      // rather than user selections.
      m_NumberOfCorrectAnswers = GetNumberOfCorrectAnswers(answers);
      Precondition.ArgumentRange(m_NumberOfCorrectAnswers > 0, "Need at least 1 correct answer");

      //
      // Provide radiobuttons only if just one correct answer is expected and we're in the presentation
      // dialog, otherwise checkboxes are used.
      //
      bool useRadioButtons = m_EnsureUsersAnswerCorrectNumber && m_NumberOfCorrectAnswers == 1;

      PopulateAnswerPanel(answers, allowSelection, useRadioButtons);
      // Reads the selection back from the new controls so the list matches what is shown,
      // including correct answers pre-checked in preview.
      m_SelectedAnswerIndices = GetCheckedIndices();

      UpdateAnswerPanelLabelText();
      UpdateSubmitButtonEnabledState();
      // After an incorrect attempt in playback, a bold red "Try Again:" replaces the count hint;
      // the next check change calls UpdateSubmitButtonLabelText, which resets the font and colour.
      if (m_DisplayMode == RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.DialogDisplayMode.TaskPlayback && m_AnswerFeedbackMode == RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.AnswerFeedbackMode.Incorrect) {
        m_SubmitButtonLabel.Font = new Font(m_SubmitButtonLabel.Font, FontStyle.Bold);
        m_SubmitButtonLabel.ForeColor = RedFontColor;
        m_SubmitButtonLabel.Text = TryAgainNumberNotSpecifiedSubmitButtonLabelText;
      } else {
        UpdateSubmitButtonLabelText();
      }
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Example: answers with Checked flags true, false, true give 2.
    /// </summary>
    private int GetNumberOfCorrectAnswers(IEnumerable<IMultipleChoiceAnswer> answers)
    {
      int count = 0;
      foreach(IMultipleChoiceAnswer answer in answers) {
        if(answer.Checked) {
          count++;
        }
      }
      return count;
    }

    /// <summary>
    /// Rebuilds the table from scratch, so repeated calls do not stack rows. Each answer takes one
    /// row, and a feedback row follows it when the inline mode asks for one, so row and answer
    /// numbers drift apart: with All and three answers, answers go in rows 0, 2 and 4 and feedback
    /// in rows 1, 3 and 5.
    /// </summary>
    private void PopulateAnswerPanel(IList<IMultipleChoiceAnswer> answers, bool allowSelection, bool useRadioButtons)
    {
      m_AnswersTableLayoutPanel.Controls.Clear();
      m_AnswersTableLayoutPanel.RowStyles.Clear();
      m_AnswersTableLayoutPanel.RowCount = 0;

      int answerIndex = 0;
      int rowIndex = 0;
      foreach(IMultipleChoiceAnswer answer in answers) {
        Invariant.Check(answerIndex < MaxAnswerCount, "Too many answers");
        // Selection comes from m_SelectedAnswerIndices as left by the previous call, so
        // redisplaying a list keeps the user's earlier picks.
        bool selected = IsAnswerSelected(answers, answer);

        AddAnswerRow(allowSelection, useRadioButtons, answer.Text, selected, answerIndex, rowIndex);

        if(m_FeedbackMode == InlineFeedbackMode.All ||
            (m_FeedbackMode == InlineFeedbackMode.OnlySelected && selected != false)) {
          ++rowIndex;
          AddFeedbackRow(answer.FeedbackText, selected, answer.Checked, rowIndex);
        }

        ++rowIndex;
        ++answerIndex;
      }
    }

    /// <summary>
    /// Feedback rows leave column 0 empty, so GetCheckedIndices and AnswerLabelClick find no button
    /// there. The text colour follows correctness, while the icon also depends on selection and
    /// mode.
    /// </summary>
    private void AddFeedbackRow(string feedbackText, bool selected, bool correct, int rowIndex)
    {
      PictureBox feedbackIcon = CreateFeebackPictureBox(correct, selected);
      Label feedback = CreateFeedbackLabel(correct, feedbackText);
      if(m_DisplayMode == RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.DialogDisplayMode.InlineFeedback) {
        if(selected) {
          feedback.Font = new Font(feedback.Font, FontStyle.Bold);
        }
      }
      m_AnswersTableLayoutPanel.Controls.Add(feedbackIcon, 1, rowIndex);
      m_AnswersTableLayoutPanel.Controls.Add(feedback, 2, rowIndex);
    }

    private void AddAnswerRow(bool enableControls, bool useRadioButtons, string answerText, bool selected, int answerIndex, int rowIndex)
    {
      Control checkOrRadio = CreateAnswerButton(useRadioButtons, selected);
      checkOrRadio.Enabled = enableControls;
      // GetCheckedIndices reads this Tag back, which keeps answer numbers right even when feedback
      // rows shift row positions.
      checkOrRadio.Tag = answerIndex;  // remember which answer this corresponds to.

      Control letter = CreateLetterLabel(answerIndex);
      letter.Enabled = enableControls;

      Control answer = CreateAnswerLabel(answerText);
      answer.Enabled = enableControls;

      if(m_DisplayMode == RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.DialogDisplayMode.InlineFeedback) {
        if(selected) {
          // In inline feedback the user's own picks are shown in bold so they stand out from the
          // other answers.
          checkOrRadio.Font = new Font(checkOrRadio.Font, FontStyle.Bold);
          answer.Font = new Font(answer.Font, FontStyle.Bold);
        }
      }

      // Each answer row gets an auto-size row style, and RowCount is set to match the number of
      // styles added.
      m_AnswersTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
      m_AnswersTableLayoutPanel.RowCount = m_AnswersTableLayoutPanel.RowStyles.Count;

      m_AnswersTableLayoutPanel.Controls.Add(checkOrRadio, 0, rowIndex);
      m_AnswersTableLayoutPanel.Controls.Add(letter, 1, rowIndex);
      m_AnswersTableLayoutPanel.Controls.Add(answer, 2, rowIndex);
    }

    #region Widget Creation

    /// <summary>
    /// The font is rebuilt at 10 points from the default font family. A null text falls back to
    /// "Correct." or "Incorrect."; an empty string is kept as empty.
    /// </summary>
    private static Label CreateFeedbackLabel(bool correct, string text)
    {
      Label labelControl = new Label();
      labelControl.AutoSize = true;
      labelControl.Margin = new Padding(3, 0, 3, 6);
      labelControl.Font = new Font(labelControl.Font.FontFamily, 10f);
      labelControl.ForeColor = correct ? GreenFontColor : RedFontColor;
      if(text != null)
      {
          labelControl.Text = text;
      }
      else
      {
          labelControl.Text = correct ? CorrectNullFeedbackText : IncorrectNullFeedbackText;
      }
      return labelControl;
    }

    private PictureBox CreateFeebackPictureBox(bool correct, bool selected)
    {
      PictureBox pictureBoxControl = new PictureBox();
      pictureBoxControl.AutoSize = true;
      pictureBoxControl.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      pictureBoxControl.Margin = new Padding(0);
      // Preview shows the correct or incorrect icon on every row; other modes show it only on rows
      // the user selected and the neutral icon on the rest.
      if(selected || m_DisplayMode == RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.DialogDisplayMode.Preview) {
        pictureBoxControl.Image = m_ImageList.Images[(correct ? CorrectIconKey : IncorrectIconKey)];
      } else {
        pictureBoxControl.Image = m_ImageList.Images[UnselectedIconKey];
      }
      return pictureBoxControl;
    }

    private Label CreateAnswerLabel(string text)
    {
      Label result = new Label();
      result.AutoSize = true;
      result.Margin = new Padding(0, 3, 0, 0);
      result.Text = text;
      result.Font = new Font(result.Font.FontFamily, 10f);
      // Clicking the answer text toggles the button in the same row through AnswerLabelClick.
      result.Click += AnswerLabelClick;
      return result;
    }

    private Label CreateLetterLabel(int answerIndex)
    {
      Label result = new Label();
      result.Margin = new Padding(0, 3, 0, 0);
      result.TextAlign = ContentAlignment.TopRight;
      // Adds the index to the letter code: index 0 gives "A:" and index 2 gives "C:".
      result.Text = ((char)((int)FirstAnswerLetter + answerIndex)) + ":";
      result.Font = new Font(result.Font.FontFamily, 10f);
      result.Click += AnswerLabelClick;
      return result;
    }

    private Control CreateAnswerButton(bool useRadioButtons, bool selected)
    {
      Control result;

      if(useRadioButtons) {
        var radioButton = new RadioButton();
        radioButton.AutoSize = true;
        radioButton.UseVisualStyleBackColor = true;
        // Checked is set before the handler is attached, so building a row does not run
        // OnButtonChecked.
        radioButton.Checked = selected;
        radioButton.CheckedChanged += OnButtonChecked;
        result = radioButton;
      } else {
        var checkBox = new CheckBox();
        checkBox.AutoSize = true;
        checkBox.UseVisualStyleBackColor = true;
        checkBox.Checked = selected;
        checkBox.CheckedChanged += OnButtonChecked;
        result = checkBox;
      }
      result.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      result.Margin = new Padding(0, 4, 0, 0);
      // The button has no text of its own; the letter and answer labels next to it carry the
      // wording and forward clicks.
      result.Text = string.Empty;
      result.Font = new Font(result.Font.FontFamily, 10f);
      return result;
    }
    #endregion

    #region Event Handlers

    /// <summary>
    /// In preview, correct answers count as selected so they appear checked; otherwise an answer
    /// counts as selected when any stored index points to that same object in the list passed in.
    /// </summary>
    private bool IsAnswerSelected(IList<IMultipleChoiceAnswer> answers, IMultipleChoiceAnswer multipleChoiceAnswer)
    {
      // Checked = correctness in preview mode
      if (m_DisplayMode == RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.DialogDisplayMode.Preview && multipleChoiceAnswer.Checked) {
        return true;
      }
      foreach (int index in m_SelectedAnswerIndices) {
        if (answers[index] == multipleChoiceAnswer) {
          return true;
        }
      }
      return false;
    }
    private void AnswerLabelClick(object sender, System.EventArgs e)
    {
      Label label = sender as Label;
      if(label != null) {
        // Looks up the row of the clicked label and then the control in column 0 of that row,
        // which for answer rows is the button tagged with the answer index.
        int rowIndex = m_AnswersTableLayoutPanel.GetRow(label);
        Control bullet = m_AnswersTableLayoutPanel.GetControlFromPosition(0, rowIndex);
        if(bullet is RadioButton) {
          RadioButton radioButton = (bullet as RadioButton);
          // Inverts the current state, so clicking the label of a checked radio button leaves no
          // answer chosen.
          radioButton.Checked = !radioButton.Checked;
        } else if(bullet is CheckBox) {
          CheckBox checkBox = (bullet as CheckBox);
          checkBox.Checked = !checkBox.Checked;
        }
      }
    }
    private bool ConfirmStopTask()
    {
      // True only when the user answers Yes.
      return MessageBox.Show(StopTaskConfirmationMessage,StopTaskConfirmationMessageTitle,	
                             MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
    }

    /// <summary>
    /// Preview ends a modal dialog by setting DialogResult and closing. Other modes only hide the
    /// form and raise the matching event, so the same instance stays alive for the caller; results
    /// other than OK and Abort hide without raising anything.
    /// </summary>
    private void EndQuestion(DialogResult result)
    {
      if(m_DisplayMode == RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.DialogDisplayMode.Preview) {
        DialogResult = result;
        Close();
      } else {
        Hide();
        if(result == DialogResult.OK) {
          OnShowModelessSubmitted();
        } else if(result == DialogResult.Abort) {
          OnShowModelessStopTask();
        }
      }
    }

    private void OnSubmitButtonClicked(object sender, System.EventArgs e)
    {
      EndQuestion(System.Windows.Forms.DialogResult.OK);
    }

    private void OnStopTaskLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      if(m_DisplayMode == RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.DialogDisplayMode.TaskPlayback) {
        // Close starts FormClosing, where task playback asks for confirmation, hides the form,
        // raises the stop event and then cancels the actual close.
        Close(); // behavior dictated by OnFormClosing implementation
      }
    }

    private void OnShowModelessSubmitted()
    {
      if(ShowModelessSubmitted != null) {
        ShowModelessSubmitted(this, System.EventArgs.Empty);
      }
    }

    private void OnShowModelessStopTask()
    {
      if(ShowModelessStopTask != null) {
        ShowModelessStopTask(this, System.EventArgs.Empty);
      }
    }
    
    private void OnButtonChecked(object sender, System.EventArgs e)
    {
      // The index list is refreshed even when counts are not enforced, so AnsweredIndices stays
      // current; a radio switch raises this once for the button that clears and once for the
      // button that sets.
      m_SelectedAnswerIndices = GetCheckedIndices();
      if(!m_EnsureUsersAnswerCorrectNumber) {
        return;
      }
      UpdateSubmitButtonLabelText();
      UpdateSubmitButtonEnabledState();
    }

    private void OnSplitContainerPaint(object sender, PaintEventArgs e)
    {
      Rectangle rect = m_SplitContainer.SplitterRectangle;
      // Swaps X with Y and width with height before drawing: a splitter rectangle at (0, 110)
      // sized 393 by 6 becomes (110, 0) sized 6 by 393.
      Rectangle reflectedRect = new Rectangle(rect.Y, rect.X, rect.Height, rect.Width);

      VisibleSplitter.DrawSplitterHandle(e.Graphics, reflectedRect, VisibleSplitter.SplitterDirection.Horizontal);
    }

    private void OnResize(object sender, System.EventArgs e)
    {
      // Repaints the split container so the handle drawn in OnSplitContainerPaint follows the new
      // size.
      m_SplitContainer.Invalidate(false);
    }

    private void OnFormClosing(object sender, FormClosingEventArgs e)
    {
      // Closes not started by the user, and every close in preview, go through unchanged.
      if(e.CloseReason != CloseReason.UserClosing || m_DisplayMode == RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.DialogDisplayMode.Preview) {
        return;
      }
      if(m_DisplayMode == RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.DialogDisplayMode.InlineFeedback) {
        // In inline feedback, closing the window counts the same as pressing Continue.
        EndQuestion(DialogResult.OK);
      } else {
        // In task playback a No answer leaves the form open; a Yes hides it and raises the stop
        // event.
        if(ConfirmStopTask()) {
          EndQuestion(DialogResult.Abort);
        }
      }
      // Cancelling keeps this non-preview form instance alive; EndQuestion has already hidden it
      // where needed.
      e.Cancel = true;
    }

    private void OnShowInlineFeedbackCheckboxCheckedChanged(object sender, System.EventArgs e)
    {
      if(ShowInlineFeedbackChanged != null) {
        // Passes the new check state, whether the change came from the user or from
        // SetInlineFeedbackMode.
        ShowInlineFeedbackChanged(this, new RallaLia.Extensibility.Events.EventArgs<bool>(m_ShowInlineFeedbackCheckBox.Checked));
      }
    }
    #endregion

    #region Utilities

    private IList<int> GetCheckedIndices()
    {
      List<int> results = new List<int>();
      // Only the column 0 buttons are radio buttons or check boxes, so labels and feedback icons
      // in the same collection are skipped.
      foreach(Control c in m_AnswersTableLayoutPanel.Controls) {
        bool check = (c is RadioButton && (c as RadioButton).Checked) || (c is CheckBox && (c as CheckBox).Checked);
        if(check) {
          results.Add((int)c.Tag); // Tag holds the answer index
        }
      }
      // Sorting makes the order ascending by answer index: checking D and then B gives [1, 3].
      results.Sort();

      return results;
    }
    /// <summary>
    /// ResetForeColor first clears any green or red left by an earlier call. With no answer
    /// feedback the result icon is hidden and the text starts at x 12; otherwise the 24 pixel icon
    /// at x 12 is shown and the text moves to x 37.
    /// </summary>
    private void UpdateAnswerPanelLabelText()
    {
      m_AnswerPanelLabel.ResetForeColor();
      if(m_AnswerFeedbackMode == RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.AnswerFeedbackMode.None) {
        m_ResultPictureBox.Visible = false;
        m_AnswerPanelLabel.Location = new Point(12, 6);
        m_AnswerPanelLabel.Font = new Font(m_AnswerPanelLabel.Font, FontStyle.Regular);
        if(m_EnsureUsersAnswerCorrectNumber) {
          m_AnswerPanelLabel.Text = string.Format(
              NumberSpecifiedAnswerLabelText,
              m_NumberOfCorrectAnswers,
              ((m_NumberOfCorrectAnswers == 1) ? Singular : Plural));
        } else {
          m_AnswerPanelLabel.Text = NumberNotSpecifiedAnswerLabelText;
        }
      } else {
        m_ResultPictureBox.Visible = true;
        m_AnswerPanelLabel.Location = new Point(37, 6);
        m_AnswerPanelLabel.Font = new Font(m_AnswerPanelLabel.Font, FontStyle.Bold);
        if(m_AnswerFeedbackMode == RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.AnswerFeedbackMode.Correct) {
          Image correctImage = m_LargeImageList.Images[CorrectIconKey];
          m_ResultPictureBox.Image = correctImage;

          m_AnswerPanelLabel.ForeColor = GreenFontColor;
          m_AnswerPanelLabel.Text = CorrectNonInteractiveAnswerLabelText;
        } else {
          Image incorrectImage = m_LargeImageList.Images[IncorrectIconKey];
          m_ResultPictureBox.Image = incorrectImage;

          m_AnswerPanelLabel.ForeColor = RedFontColor;
          // Inline feedback cannot be retried, so an incorrect result only points to Continue; the
          // other modes invite another try.
          if(m_DisplayMode == RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.DialogDisplayMode.InlineFeedback) {
            m_AnswerPanelLabel.Text = IncorrectNonInteractiveAnswerLabelText;
          } else {
            if(m_EnsureUsersAnswerCorrectNumber) {
              // Example: with 2 correct answers this gives "Incorrect. Try again (select the 2
              // correct answers):".
              m_AnswerPanelLabel.Text = string.Format(
                  TryAgainWithNumberSpecifiedAnswerLabelText,
                  m_NumberOfCorrectAnswers,
                  ((m_NumberOfCorrectAnswers == 1) ? Singular : Plural));
            } else {
              m_AnswerPanelLabel.Text = TryAgainNumberNotSpecifiedAnswerLabelText;
            }
          }
        }
      }
    }
    
    private void UpdateSubmitButtonLabelText()
    {
      // Only required in playback
      if(!m_EnsureUsersAnswerCorrectNumber || m_DisplayMode != RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.DialogDisplayMode.TaskPlayback) {
        m_SubmitButtonLabel.Text = string.Empty;
        return;
      }

      int selected = m_SelectedAnswerIndices.Count;
      // Starts from regular default styling, which also removes the bold red "Try Again:" style
      // set in SetAnswers.
      m_SubmitButtonLabel.ResetForeColor();
      m_SubmitButtonLabel.Font = new Font(m_SubmitButtonLabel.Font, FontStyle.Regular);
      // Example: with 1 correct answer and nothing selected this gives "Select 1 answer:".
      if(selected == 0) {
        m_SubmitButtonLabel.Text = string.Format(
            NoSelectionSubmitButtonLabelText,
            m_NumberOfCorrectAnswers,
            ((m_NumberOfCorrectAnswers == 1) ? Singular : Plural));
      } else {
        //
        // Find number of selected answers that needs to be changed to reach the number of
        // expected answers.
        //
        int delta = m_NumberOfCorrectAnswers - selected;

        //
        // with a positive delta there's room for adding more answers,
        // with a negative delta there are answers that needs to be deselected.
        // Finally, if delta is zero, then number of selected answers has correct size.
        //
        if(delta > 0) {
          // Example: 3 correct and 1 selected gives delta 2 and "Select 2 more answers:".
          m_SubmitButtonLabel.Text = string.Format(
              MoreToSelectSubmitButtonLabelText,
              delta,
              ((delta == 1) ? Singular : Plural));
        } else if(delta == 0) {
          m_SubmitButtonLabel.Text = string.Empty;
        } else {
          m_SubmitButtonLabel.ForeColor = RedFontColor;
          // The delta is negated for display: 2 correct and 3 selected gives delta -1 and "Too
          // many answers, deselect 1 answer:" in red.
          m_SubmitButtonLabel.Text = string.Format(
              TooManySelectedSubmitButtonLabelText,
              -delta,
              ((delta == -1) ? Singular : Plural));
        }
      }
    }

    /// <summary>
    /// Example: with the count enforced, 2 correct answers and 1 selected, the button stays
    /// disabled until a second answer is checked.
    /// </summary>
    private void UpdateSubmitButtonEnabledState()
    {
      // The button is only disabled when the user must select the exact number of correct answers.
      m_SubmitButton.Enabled = !m_EnsureUsersAnswerCorrectNumber || m_NumberOfCorrectAnswers == m_SelectedAnswerIndices.Count;
    }

    private void PopulateImageLists()
    {
      // Clearing first keeps the keys unique if this runs again; the keys must match the ones used
      // by the icon lookups above.
      m_ImageList.Images.Clear();
      m_ImageList.Images.Add(CorrectIconKey, Resources.CorrectFeedback);
      m_ImageList.Images.Add(IncorrectIconKey, Resources.IncorrectFeedback);
      m_ImageList.Images.Add(UnselectedIconKey, Resources.UnselectedFeedback);
      m_LargeImageList.Images.Clear();
      m_LargeImageList.Images.Add(CorrectIconKey, Resources.CorrectAnswer);
      m_LargeImageList.Images.Add(IncorrectIconKey, Resources.IncorrectAnswer);
    }
    #endregion


    #endregion

    #region Private Fields

    /// <summary>
    /// Starts empty, so the first SetAnswers selects nothing outside preview; later calls reuse it
    /// as the previous selection.
    /// </summary>
    private IList<int> m_SelectedAnswerIndices = new List<int>();
    /// <summary>
    /// Stays 0 until SetAnswers counts the correct answers, which must be at least 1.
    /// </summary>
    private int m_NumberOfCorrectAnswers;
    private readonly bool m_EnsureUsersAnswerCorrectNumber;
    private RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.DialogDisplayMode m_DisplayMode;
    private RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.InlineFeedbackMode m_FeedbackMode;
    private RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.AnswerFeedbackMode m_AnswerFeedbackMode;
    #endregion

    #region IMultipleChoiceQuestionDialog Members

    /// <summary>
    /// Show opens the form modeless for playback and inline feedback, which report back through
    /// ShowModelessSubmitted and ShowModelessStopTask.
    /// </summary>
    void IMultipleChoiceQuestionDialog.Show(IWin32Window owner)
    {
      this.Show(owner);
    }

    void IMultipleChoiceQuestionDialog.Hide()
    {
      this.Hide();
    }

    /// <summary>
    /// The modal path suits preview, where EndQuestion sets DialogResult and returns it from this
    /// call.
    /// </summary>
    DialogResult IMultipleChoiceQuestionDialog.ShowDialog(IWin32Window owner)
    {
      return this.ShowDialog(owner);
    }
    #endregion
  }
}
