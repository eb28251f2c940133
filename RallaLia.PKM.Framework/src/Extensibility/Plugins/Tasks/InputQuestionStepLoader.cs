/*
 * Builds an input-question task step from its saved XML as a loader plugin. The host must be set
 * through Initialize before Load is called, because Load creates the step with the host's context;
 * Dispose clears the host again. Load reads the element that InputQuestionStepSaver writes, using
 * that class's tag and attribute names so the two stay in step.
 */
namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
	#region Using Directives

	using System;
	using System.Xml.XPath;
	using RallaLia.Extensibility.KnowledgeObject.Tasks;
	using RallaLia.Extensibility.Plugins;
	using RallaLia.Extensibility.Plugins.Tasks;
	using RallaLia.PKM.Diagnostics;
	using RallaLia.Extensibility.KnowledgeObject;

	#endregion

	internal class InputQuestionStepLoader : PluginBase, ITaskStepLoader
	{
		private static readonly Guid PluginID = new Guid("6EE2A62B-0A2A-4615-BAD6-5E55F6E11758");
		private static readonly string PluginName = InputQuestionStep.InputQuestionStepType + "Loader";
		private static readonly Version PluginVersion = new Version(1, 0);

		private IHost m_Host;

		public string StepType
		{
			get { return InputQuestionStep.InputQuestionStepType; }
		}

		/// <summary>
		/// Uses the first descendant Question element. The answer comes from its answer attribute,
		/// which reads as an empty string when absent, and the question from the element's text
		/// value.
		/// </summary>
		public ITaskStep Load(XPathNavigator stepNode)
		{
			Precondition.ArgumentNotNull(stepNode, "stepNode");
			Precondition.ObjectNotNull(m_Host, "m_Host");

			var instance = new InputQuestionStep(m_Host.Context);
			var questionNode = stepNode.SelectSingleNode(string.Format(TaskXmlConstants.DescendantNodesNameBasedSearchString, InputQuestionStepSaver.QuestionTagName));
			instance.Answer = questionNode.GetAttribute(InputQuestionStepSaver.AnswerAttributeName, string.Empty);
			instance.Question = questionNode.Value;

			return instance;
		}

		/// <summary>
		/// Keeps the host for later Load calls; nothing else is set up here.
		/// </summary>
		public override void Initialize(IHost host)
		{
			m_Host = host;
		}
		public void Dispose()
		{
			m_Host = null;
		}
		public InputQuestionStepLoader()
		{
			m_ID = PluginID;
			m_Name = PluginName;
			m_Version = PluginVersion;
		}
	}
}
