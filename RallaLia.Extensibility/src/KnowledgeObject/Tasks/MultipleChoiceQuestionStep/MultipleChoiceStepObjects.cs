using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep
{
    /// <summary>
    /// Represents an instance of a multiple choice question.
    /// </summary>
    public interface IMultipleChoiceQuestion : IHasImage, ICloneable
    {
        /// <summary>
        /// Gets and sets the selectable answers for the question as delimited
        /// by newline characters.
        /// </summary>
        string RawText
        {
            // Answers are split on newline characters. A line break inside one answer therefore
            // produces two answers, and text with "\r\n" leaves a trailing '\r' on each line
            // unless that character is stripped.
            set;
            get;
        }

        /// <summary>
        /// Gets and sets the preface or stem of the question.
        /// </summary>
        string Text
        {
            // This is the stem shown above the answers. It is kept apart from RawText, so changing
            // one does not change the other.
            set;
            get;
        }

        /// <summary>
        /// Gets and sets the alignment of the image. This is only relevant if
        /// the image is not null, and not completely in-line with the rest of the
        /// text in the question (i.e., hanging off to the left or right).
        /// </summary>
        System.Drawing.ContentAlignment ImageAlignment
        {
            // The alignment only matters when Image is not null and the image hangs to the left or
            // right of the text.
            set;
            get;
        }

        /// <summary>
        /// Gets and sets the margins of the text in the display.
        /// </summary>
        System.Windows.Forms.Padding TextMargin
        {
            // This is a Windows Forms Padding value, so it is copied on every get and set.
            // Changing a field of the returned copy has no effect until it is assigned back.
            set;
            get;
        }

        /// <summary>
        /// Gets and sets the background color of the multiple choice questions dialog.
        /// </summary>
        System.Drawing.Color BackColor
        {
            // This is a System.Drawing.Color value. Color.Empty differs from a real color whose
            // channels are all zero, so compare with IsEmpty rather than with a specific color.
            set;
            get;
        }

        #region IHasImage Members

        /// <summary>
        /// Gets and sets the image.
        /// </summary>
        new System.Drawing.Image Image
        {
            // The new keyword hides the Image member of IHasImage. A caller holding an IHasImage
            // reference reaches the base member. A single public property of the same type
            // satisfies both, and an explicit implementation can make them differ.
            set;
            get;
        }

        /// <summary>
        /// Gets and sets the ImageName_ property.
        /// </summary>
        new string ImageName
        {
            // ImageName hides the IHasImage member in the same way. Keep both in step if they are
            // implemented separately.
            set;
            get;
        }

        /// <summary>
        /// Gets and sets the ImageGuid_ property.
        /// </summary>
        new Guid ImageGuid
        {
            // Guid is a value type. Guid.Empty is what an unassigned value reads as, so check for
            // it before using the guid to look up an image.
            set;
            get;
        }

        #endregion
    }

    /// <summary>
    /// Represents an instance of a multiple choice question dialog.
    /// </summary>
    public interface IMultipleChoiceQuestionDialog
    {
        /// <summary>
        /// Sets the question for this multiple choice question dialog.
        /// </summary>
        /// <param name="question">An instance of a multiple choice question
        /// object.</param>
        void SetQuestion(IMultipleChoiceQuestion question);

        /// <summary>
        /// Sets the answers for the multiple choice question dialog.
        /// </summary>
        /// <param name="answers">A list of multiple choice answer objects.</param>
        /// <param name="allowSelection">False to disable selection, e.g., for
        /// a review panel.</param>
        void SetAnswers(IList<IMultipleChoiceAnswer> answers, bool allowSelection);

        /// <summary>
        /// Sets the title for the multiple choice question dialog.
        /// </summary>
        /// <param name="title">A string title.</param>
        void SetTitle(string title);

        /// <summary>
        /// Sets the dialog's display mode.
        /// </summary>
        /// <param name="mode">The display mode to set the dialog to.</param>
        void SetDisplayMode(DialogDisplayMode mode);

        /// <summary>
        /// Sets the inline feedback mode that the dialog should display.
        /// </summary>
        /// <param name="mode">The inline feedback display mode to set the
        /// dialog to.</param>
        void SetInlineFeedbackMode(InlineFeedbackMode mode);

        /// <summary>
        /// Sets the answer feedback mode that the dialog should display.
        /// </summary>
        /// <param name="mode">The answer feedback display mode to set the
        /// dialog to.</param>
        void SetAnswerFeedbackMode(AnswerFeedbackMode mode);

        /// <summary>
        /// Causes the dialog to be shown.
        /// </summary>
        /// <param name="parent">An optional parent object.</param>
        void Show(IWin32Window parent);

        /// <summary>
        /// Causes the dialog to be hidden.
        /// </summary>
        void Hide();

        /// <summary>
        /// Causes the dialog to be shown modally.
        /// </summary>
        /// <param name="parent">An optional parent object.</param>
        /// <returns>A Dialog result enumeration.</returns>
        DialogResult ShowDialog(IWin32Window parent);

        /// <summary>
        /// Subscribe to this event in order to be notified when the user has
        /// submitted the task. Only relevant when using a modeless mode.
        /// </summary>
        event EventHandler ShowModelessSubmitted;

        /// <summary>
        /// Subscribe to this event in order to be notified when the user has
        /// stopped the task. Only relevant when using a modeless mode.
        /// </summary>
        event EventHandler ShowModelessStopTask;
        
        /// <summary>
        /// Subscribe to this event in order to be notified when the user has
        /// changed the show inline feedback state. Only relevant when using a
        /// modeless mode.
        /// </summary>
        event EventHandler<RallaLia.Extensibility.Events.EventArgs<bool>> ShowInlineFeedbackChanged;

        /// <summary>
        /// Gets a list of answer indices that have been selected by the user.
        /// </summary>
        IList<int> AnsweredIndices
        {
            // The indices point into the list last given to SetAnswers. Calling SetAnswers again
            // with a different list makes earlier indices refer to other answers.
            get;
        }
    }

    /// <summary>
    /// Represents a mode for displaying inline feedback in a multiple choice
    /// question dialog.
    /// </summary>
    public enum InlineFeedbackMode 
    { 
        /// <summary>
        /// No inline feedback should be displayed.
        /// </summary>
        None,

        /// <summary>
        /// Inline feedback should only be displayed for checked answers.
        /// </summary>
        OnlySelected,

        /// <summary>
        /// Inline feedback should be displayed for all answers.
        /// </summary>
        All, 

        NoFeedback = None,
    };
}
