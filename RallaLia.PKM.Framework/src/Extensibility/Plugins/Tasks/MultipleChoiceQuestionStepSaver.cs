/*
 * Writes a multiple-choice question step into XML by appending three child elements to the given
 * step node, in the order Dialog, Question, Answers, all in the task namespace. Dialog holds the
 * dialog size, the splitter distance and the ensure-correct flag. Question holds the question
 * text, image and layout settings. Answers holds one Answer element per answer. Any reader of this
 * format depends on the exact tag and attribute strings in the static fields. Initialize and
 * Dispose do nothing, and the saver keeps no state between calls.
 */
using System;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins.Tasks;
using System.Xml;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
    internal class MultipleChoiceQuestionStepSaver : PluginBase, ITaskStepSaver
    {
        private static readonly Guid PluginID = new Guid("BCB9C8B8-FFB1-42be-8727-D7E489FE9A90");

        #region ITaskStepSaver Members

        public string StepType
        {
            get { return MultipleChoiceQuestionStep.MultipleChoiceQuestionStepType; }
        }

        /// <summary>
        /// The new elements are created from document and appended to node, so node must belong to
        /// that same document or AppendChild throws.
        /// </summary>
        public void Save(ITaskStep taskStep, XmlElement node, XmlDocument document)
        {
            Precondition.ObjectNotNull(taskStep, "action");
            Precondition.ObjectNotNull(node, "node");
            Precondition.ObjectNotNull(document, "document");
            // A step whose StepType matches but whose class is not MultipleChoiceQuestionStep
            // passes this check, and the type test below then writes no child elements for it.
            Precondition.Check(taskStep.StepType == StepType, "Task step is incorrect type");

            if (taskStep is MultipleChoiceQuestionStep)
            {
                MultipleChoiceQuestionStep step = taskStep as MultipleChoiceQuestionStep;
                XmlElement dialog = document.CreateElement(NamespacePrefix, DialogTagName, NamespaceUri);
                // XmlConvert writes numbers and booleans independent of culture, so a width of 640
                // becomes "640" and a true flag becomes "true".
                dialog.SetAttribute(DialogWidthAttributeName, XmlConvert.ToString(step.DialogSize.Width));
                dialog.SetAttribute(DialogHeightAttributeName, XmlConvert.ToString(step.DialogSize.Height));
                dialog.SetAttribute(DialogSplitterDistanceAttributeName, XmlConvert.ToString(step.DialogSplitterDistance));
                dialog.SetAttribute(DialogEnsureCorrectAttributeName, XmlConvert.ToString(step.EnsureCorrectNumberSelected));
                node.AppendChild(dialog);

                XmlElement question = document.CreateElement(NamespacePrefix, QuestionTagName, NamespaceUri);
                question.SetAttribute(QuestionTextAttributeName, step.Question.Text);
                question.SetAttribute(QuestionRawTextAttributeName, step.Question.RawText);
                // The alignment and the image Guid are stored as their ToString text, so a reader
                // must parse them back from that form.
                question.SetAttribute(QuestionImageAlignmentAtrributeName, step.Question.ImageAlignment.ToString());
                question.SetAttribute(QuestionImageGuidAttributeName, step.Question.ImageGuid.ToString());
                question.SetAttribute(QuestionImageNameAttributeName, step.Question.ImageName);
                // WritePadding flattens the margin into one comma-separated attribute value.
                question.SetAttribute(QuestionTextMarginAttributeName, WritePadding(step.Question.TextMargin));
                // The colour is stored as its 32-bit ARGB integer, so opaque white is written as
                // "-1".
                question.SetAttribute(QuestionBackColorAttributeName, XmlConvert.ToString(step.Question.BackColor.ToArgb()));
                node.AppendChild(question);
                
                // The Answers element is appended even when the step has no answers, in which case
                // it stays empty.
                XmlElement answers = document.CreateElement(NamespacePrefix, AnswersTagName, NamespaceUri);
                foreach (IMultipleChoiceAnswer answer in step.Answers)
                {
                    XmlElement answerElement = document.CreateElement(NamespacePrefix, AnswerTagName, NamespaceUri);
                    // The correct attribute records the answer's Checked flag, and the order of
                    // Answer elements keeps the order of the answer list.
                    answerElement.SetAttribute(AnswerCorrectAttributeName, XmlConvert.ToString(answer.Checked));
                    answerElement.SetAttribute(AnswerTextAttributeName, answer.Text);
                    answerElement.SetAttribute(FeedbackTextAttributeName, answer.FeedbackText);
                    answers.AppendChild(answerElement);
                }
                node.AppendChild(answers);
            }
        }

        #endregion

        public override void Initialize(RallaLia.Extensibility.Plugins.IHost host)
        {
            //Intentionally left blank
        }

        public new void Dispose()
        {
            //Intentionally left blank
        }

        #region Static Fields

        /// <summary>
        /// Every element this saver creates uses this shared task prefix and URI.
        /// </summary>
        internal static readonly string NamespacePrefix = TaskXmlConstants.TaskNamespacePrefix;
        internal static readonly string NamespaceUri = TaskXmlConstants.TaskNamespaceUri;

        internal static readonly string DialogTagName = "Dialog";
        internal static readonly string DialogWidthAttributeName = "width";
        internal static readonly string DialogHeightAttributeName = "height";
        internal static readonly string DialogSplitterDistanceAttributeName = "splitterDistance";
        internal static readonly string DialogEnsureCorrectAttributeName = "ensureCorrectNumberSelected";

        internal static readonly string QuestionTagName = "Question";
        internal static readonly string QuestionTextAttributeName = "text";
        internal static readonly string QuestionRawTextAttributeName = "rawText";
        internal static readonly string QuestionImageAlignmentAtrributeName = "imageAlignment";
        internal static readonly string QuestionImageGuidAttributeName = "imageGuid";
        internal static readonly string QuestionImageNameAttributeName = "imageName";
        internal static readonly string QuestionTextMarginAttributeName = "textMargin";
        internal static readonly string QuestionBackColorAttributeName = "backgroundColor";

        internal static readonly string AnswersTagName = "Answers";

        internal static readonly string AnswerTagName = "Answer";
        internal static readonly string AnswerCorrectAttributeName = "correct";
        internal static readonly string AnswerTextAttributeName = "text";
        internal static readonly string FeedbackTextAttributeName = "feedback";

        #endregion

        #region PluginBase

        /// <summary>
        /// The base plugin identity is set here, and the name is the step type followed by "Saver".
        /// </summary>
        public MultipleChoiceQuestionStepSaver()
        {
            m_ID = PluginID;
            m_Name = PluginName;
            m_Version = PluginVersion;
        }

        private static readonly string PluginName = MultipleChoiceQuestionStep.MultipleChoiceQuestionStepType + "Saver";
        private static readonly Version PluginVersion = new Version(1, 0);

        #endregion

        #region Private Methods

        /// <summary>
        /// Joins the sides in Left, Top, Right, Bottom order with commas and no spaces, so a
        /// padding of 1, 2, 3, 4 becomes "1,2,3,4". Each number is formatted with int.ToString
        /// under the current culture.
        /// </summary>
        private string WritePadding (System.Windows.Forms.Padding p)
        {
            return String.Join(",",new string[]{p.Left.ToString(),p.Top.ToString(),p.Right.ToString(),p.Bottom.ToString()});
        }

        #endregion
    }
}
