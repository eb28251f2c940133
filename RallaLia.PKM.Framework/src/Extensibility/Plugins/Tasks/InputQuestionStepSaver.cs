/*
 * Writes an input-question step into a task's XML as a saver plugin, as one Question element in
 * the task namespace. The answer goes in an attribute and the question in the element text. Its
 * tag and attribute names are shared with InputQuestionStepLoader, which reads the same shape
 * back. It needs no host, so Initialize and Dispose do nothing.
 */
namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
	#region Using Directives

	using System;
	using System.Xml;
	using RallaLia.Extensibility.KnowledgeObject.Tasks;
	using RallaLia.Extensibility.Plugins;
	using RallaLia.Extensibility.Plugins.Tasks;
	using RallaLia.PKM.Diagnostics;

	#endregion

	internal class InputQuestionStepSaver : PluginBase, ITaskStepSaver
	{
		private static readonly Guid PluginID = new Guid("350F50A7-09B4-4da9-AF1B-D3B50EE411C5");
		private static readonly string PluginName = InputQuestionStep.InputQuestionStepType + "Saver";
		private static readonly Version PluginVersion = new Version(1, 0);

		internal static readonly string NamespacePrefix = TaskXmlConstants.TaskNamespacePrefix;
		internal static readonly string NamespaceUri = TaskXmlConstants.TaskNamespaceUri;

		internal static readonly string QuestionTagName = "Question";
		internal static readonly string AnswerAttributeName = "answer";

		public string StepType
		{
			get { return InputQuestionStep.InputQuestionStepType; }
		}
		/// <summary>
		/// The step type must match this saver's type or the precondition fails. A step that passes
		/// the check but is not an InputQuestionStep writes nothing. The new element is created
		/// through the given document and appended as the last child of node.
		/// </summary>
		public void Save(ITaskStep taskStep, XmlElement node, XmlDocument document)
		{
			Precondition.ObjectNotNull(taskStep, "action");
			Precondition.ObjectNotNull(node, "node");
			Precondition.ObjectNotNull(document, "document");
			Precondition.Check(taskStep.StepType == StepType, "Task step is incorrect type");

			if (taskStep is InputQuestionStep)
			{
				XmlElement questionNode = document.CreateElement(NamespacePrefix, QuestionTagName, NamespaceUri);
				questionNode.SetAttribute(AnswerAttributeName, (taskStep as InputQuestionStep).Answer);
				questionNode.InnerText = (taskStep as InputQuestionStep).Question;
				node.AppendChild(questionNode);
			}
		}

		public override void Initialize(IHost host)
		{
		}
		public void Dispose()
		{
		}
		public InputQuestionStepSaver()
		{
			m_ID = PluginID;
			m_Name = PluginName;
			m_Version = PluginVersion;
		}

	}
}
