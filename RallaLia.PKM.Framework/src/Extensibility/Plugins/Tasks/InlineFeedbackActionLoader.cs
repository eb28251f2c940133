using System;
using System.Xml;
using System.Xml.XPath;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
  /// <summary>
  /// Loader for the InlineFeedbackAction action
  /// </summary>
  internal class InlineFeedbackActionLoader : PluginBase, RallaLia.Extensibility.Plugins.Tasks.ITaskActionLoader
  {
    private static readonly Guid PluginID = new Guid("4929057E-6858-4ef2-9831-8DD11E7FC0DC");
    private static readonly string PluginName = "Display messageLoader";
    private static readonly Version PluginVersion = new Version(1, 0);

    /// <summary>
    /// Initializes a new instance of the <see cref="InlineFeedbackActionLoader"/> class.
    /// </summary>
    public InlineFeedbackActionLoader()
    {
      m_ID = PluginID;
      m_Name = PluginName;
      m_Version = PluginVersion;
    }

    #region ITaskActionLoader Members

    /// <summary>
    /// Gets the type of the action.
    /// </summary>
    /// <value>The type of the action.</value>
    public string ActionType
    {
      get { return InlineFeedbackAction.InlineFeedbackActionType; }
    }

    /// <summary>
    /// Loads the specified action node.
    /// </summary>
    /// <param name="actionNode">The action node.</param>   
    /// <param name="step">The step.</param>
    /// <returns></returns>
    public RallaLia.Extensibility.Plugins.Tasks.ITaskAction Load(XPathNavigator actionNode, RallaLia.Extensibility.KnowledgeObject.Tasks.ITaskStep step)
    {
      // Only the node is checked; step is passed on as given, even when null.
      Precondition.ArgumentNotNull(actionNode, "actionNode");

      // The AllAnswers attribute must be present. If it is missing, GetAttribute returns an empty
      // string and XmlConvert.ToBoolean throws FormatException. Accepted values are "true",
      // "false", "1" and "0".
      return new InlineFeedbackAction(step)
               {
                 AllAnswers = XmlConvert.ToBoolean(actionNode.GetAttribute(InlineFeedbackActionSaver.AllAnswersAttributeName, TaskXmlConstants.TaskNamespaceUri)),
               };
    }

    #endregion

    #region IPlugin Members

    /// <summary>
    /// Defines a method that a host may invoke to instruct the plugin to do its initialization.
    /// </summary>
    /// <param name="host">The host of the plugin.</param>
    /// <remarks>Every plugin must have an Initialize method.  This run at plugin registration time.</remarks>
    public override void Initialize(RallaLia.Extensibility.Plugins.IHost host)
    {
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
    }

    #endregion
  }
}
