/*
 * Rebuilds a multiple-choice step from task XML as a loader plugin, using the tag and attribute
 * names defined on MultipleChoiceQuestionStepSaver. Load expects Dialog, Question and Answers
 * elements under the step node and checks that each one exists. LoadPreVersion7 reads a different
 * layout, where the question text and one correct index sit as attributes on the Answers element.
 * Both need a host set through Initialize, whose context is passed to the new step.
 * ExtractTextMargin turns a comma-separated margin string back into a Padding.
 */
namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
	#region Using Directives

	using System;
	using System.Windows.Forms;
	using System.Xml;
	using System.Xml.XPath;
	using RallaLia.Extensibility.KnowledgeObject.Tasks;
	using RallaLia.Extensibility.Plugins;
	using RallaLia.Extensibility.Plugins.Tasks;
	using RallaLia.PKM.Diagnostics;
	using RallaLia.Extensibility.KnowledgeObject;
	using System.Drawing;

	#endregion

	#region MultipleChoiceQuestionStepLoader
	internal class MultipleChoiceQuestionStepLoader : PluginBase, ITaskStepLoader
	{
		private static readonly Guid PluginID = new Guid("986687B2-BB91-48d2-B827-C468172FB2A3");
		private static readonly string PluginName = MultipleChoiceQuestionStep.MultipleChoiceQuestionStepType + "Loader";
		private static readonly Version PluginVersion = new Version(1, 0);

		private static readonly string QuestionAttributeName = "question";
		private static readonly string AnswerIndexAttributeName = "answerIndex";

		private IHost m_Host;

		public string StepType
		{
			get { return MultipleChoiceQuestionStep.MultipleChoiceQuestionStepType; }
		}

		/// <summary>
		/// Dialog width, height, splitter distance and the ensure-correct flag are parsed with
		/// XmlConvert, so each attribute must be present and well-formed; a missing one reads as an
		/// empty string and fails to parse. The size still has to pass the DialogSize check, and
		/// the splitter distance must not be negative.
		/// </summary>
		public ITaskStep Load(XPathNavigator stepNode)
		{
			Precondition.ArgumentNotNull(stepNode, "stepNode");
			Precondition.ObjectNotNull(m_Host, "m_Host");

			MultipleChoiceQuestionStep instance = new MultipleChoiceQuestionStep(m_Host.Context);

			XPathNavigator dialogNode = stepNode.SelectSingleNode(string.Format(TaskXmlConstants.DescendantNodesNameBasedSearchString, MultipleChoiceQuestionStepSaver.DialogTagName));
			Invariant.ObjectNotNull(dialogNode, "dialogNode");

			int dialogWidth = XmlConvert.ToInt32(dialogNode.GetAttribute(MultipleChoiceQuestionStepSaver.DialogWidthAttributeName, string.Empty));
			int dialogHeight = XmlConvert.ToInt32(dialogNode.GetAttribute(MultipleChoiceQuestionStepSaver.DialogHeightAttributeName, string.Empty));
			instance.DialogSize = new Size(dialogWidth, dialogHeight);
			instance.DialogSplitterDistance = XmlConvert.ToInt32(dialogNode.GetAttribute(MultipleChoiceQuestionStepSaver.DialogSplitterDistanceAttributeName, string.Empty));
			instance.EnsureCorrectNumberSelected = XmlConvert.ToBoolean(dialogNode.GetAttribute(MultipleChoiceQuestionStepSaver.DialogEnsureCorrectAttributeName, string.Empty));


			XPathNavigator questionNode = stepNode.SelectSingleNode(string.Format(TaskXmlConstants.DescendantNodesNameBasedSearchString, MultipleChoiceQuestionStepSaver.QuestionTagName));
			Invariant.ObjectNotNull(questionNode, "questionNode");

			MultipleChoiceQuestion question = new MultipleChoiceQuestion();
			question.Text = questionNode.GetAttribute(MultipleChoiceQuestionStepSaver.QuestionTextAttributeName, string.Empty);
			question.RawText = questionNode.GetAttribute(MultipleChoiceQuestionStepSaver.QuestionRawTextAttributeName, string.Empty);
			question.ImageName = questionNode.GetAttribute(MultipleChoiceQuestionStepSaver.QuestionImageNameAttributeName, string.Empty);
			// An empty image guid maps to Guid.Empty, and an empty alignment maps to MiddleCenter.
			// A non-empty alignment is parsed by enum name, for example "TopLeft".
			string imageGuidString = questionNode.GetAttribute(MultipleChoiceQuestionStepSaver.QuestionImageGuidAttributeName, string.Empty);
			question.ImageGuid = string.IsNullOrEmpty(imageGuidString) ? Guid.Empty : new Guid(imageGuidString);
			string alignmentString = questionNode.GetAttribute(MultipleChoiceQuestionStepSaver.QuestionImageAlignmentAtrributeName, string.Empty);
			question.ImageAlignment = string.IsNullOrEmpty(alignmentString) ? ContentAlignment.MiddleCenter : (ContentAlignment)Enum.Parse(typeof(ContentAlignment), alignmentString);
			question.TextMargin = ExtractTextMargin(questionNode.GetAttribute(MultipleChoiceQuestionStepSaver.QuestionTextMarginAttributeName, string.Empty));
			
			// The back colour is stored as a 32-bit ARGB integer; when the attribute is empty, the
			// question keeps its White default.
			string backColorString = questionNode.GetAttribute(MultipleChoiceQuestionStepSaver.QuestionBackColorAttributeName, string.Empty);
			if (!string.IsNullOrEmpty(backColorString))
			{
				int colorValue = XmlConvert.ToInt32(backColorString);
				question.BackColor = Color.FromArgb(colorValue);
			}
			
			instance.Question = question;

			XPathNavigator answersNodeList = stepNode.SelectSingleNode(string.Format(TaskXmlConstants.DescendantNodesNameBasedSearchString, MultipleChoiceQuestionStepSaver.AnswersTagName));
			Invariant.ObjectNotNull(answersNodeList, "answersNodeList");

			// Only Answer children in the task namespace are taken, in document order, and that
			// order sets the indices CorrectAnswerIndices reports. Each answer's correct flag must
			// parse as an XML boolean.
			XPathNodeIterator answersIterator = answersNodeList.SelectChildren(MultipleChoiceQuestionStepSaver.AnswerTagName, MultipleChoiceQuestionStepSaver.NamespaceUri);
			if (answersIterator.Count > 0)
			{
				while (answersIterator.MoveNext())
				{
					XPathNavigator answerNode = answersIterator.Current;

					bool checkedYN = XmlConvert.ToBoolean(answerNode.GetAttribute(MultipleChoiceQuestionStepSaver.AnswerCorrectAttributeName, string.Empty));
					string text = answerNode.GetAttribute(MultipleChoiceQuestionStepSaver.AnswerTextAttributeName, string.Empty);
					string feedbackText = answerNode.GetAttribute(MultipleChoiceQuestionStepSaver.FeedbackTextAttributeName, string.Empty);

					instance.Answers.Add(new MultipleChoiceAnswer() { Checked = checkedYN, Text = text, FeedbackText = feedbackText });
				}
			}

			return instance;
		}

		public override void Initialize(IHost host)
		{
			m_Host = host;
		}
		public void Dispose()
		{
			m_Host = null;
		}
		public MultipleChoiceQuestionStepLoader()
		{
			m_ID = PluginID;
			m_Name = PluginName;
			m_Version = PluginVersion;
		}

		/// <summary>
		/// Marks exactly one answer as correct: the one whose position equals the answerIndex
		/// attribute. For example, answerIndex 2 with four answers checks the third. An index
		/// outside the range leaves none checked. Answer text comes from each element's value, and
		/// no feedback text is read.
		/// </summary>
		public ITaskStep LoadPreVersion7(XPathNavigator stepNode)
		{
			Precondition.ArgumentNotNull(stepNode, "stepNode");
			Precondition.ObjectNotNull(m_Host, "m_Host");

			MultipleChoiceQuestionStep instance = new MultipleChoiceQuestionStep(m_Host.Context);

			XPathNavigator answersNode = stepNode.SelectSingleNode(string.Format(TaskXmlConstants.DescendantNodesNameBasedSearchString, MultipleChoiceQuestionStepSaver.AnswersTagName));
			Invariant.ObjectNotNull(answersNode, "answersNodeList");

			//Question.
			MultipleChoiceQuestion question = new MultipleChoiceQuestion();
			question.Text = answersNode.GetAttribute(QuestionAttributeName, string.Empty);
			instance.Question = question;
			int answerIndex = Convert.ToInt32(answersNode.GetAttribute(AnswerIndexAttributeName, string.Empty));

			//Answers.
			XPathNodeIterator answersIterator = answersNode.SelectChildren(MultipleChoiceQuestionStepSaver.AnswerTagName, MultipleChoiceQuestionStepSaver.NamespaceUri);
			if (answersIterator.Count > 0)
			{
				int index = 0;
				while (answersIterator.MoveNext())
				{
					XPathNavigator answerNode = answersIterator.Current;

					instance.Answers.Add(new MultipleChoiceAnswer() { Checked = (index == answerIndex), Text = answerNode.Value });
					index++;
				}
			}

			return instance;
		}

		#region Private Methods
		/// <summary>
		/// Expects four comma-separated integers in Left, Top, Right, Bottom order. For example,
		/// "10,5,10,5" gives Left 10, Top 5, Right 10, Bottom 5. An empty string, fewer than four
		/// parts, or a non-number all give Padding.Empty. Parts beyond the fourth are ignored.
		/// </summary>
		private Padding ExtractTextMargin(string textMarginString)
		{
			if (textMarginString == string.Empty)
			{
				return Padding.Empty;
			}

			Padding margin = Padding.Empty;

			try
			{
				string[] margins = textMarginString.Split(new char[] { ',' });

				margin.Left = int.Parse(margins[0]);
				margin.Top = int.Parse(margins[1]);
				margin.Right = int.Parse(margins[2]);
				margin.Bottom = int.Parse(margins[3]);
			}
			catch (Exception)
			{
				return Padding.Empty;
			}

			return margin;
		}
		#endregion
	}
	#endregion
}
