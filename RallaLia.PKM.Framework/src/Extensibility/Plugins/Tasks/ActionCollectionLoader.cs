using System;
using System.Xml;
using System.Xml.XPath;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
  /// <summary>
  /// Loader for the ActionCollection action
  /// </summary>
  internal class ActionCollectionLoader : PluginBase, RallaLia.Extensibility.Plugins.Tasks.ITaskActionLoader
  {
    private static readonly Guid PluginID = new Guid("22560FFA-92D2-43F2-9729-4F359AAC21C4");
    private static readonly string PluginName = "Action CollectionLoader";
    private static readonly Version PluginVersion = new Version(1, 0);

    private RallaLia.Extensibility.Plugins.IHost m_Host;

    /// <summary>
    /// Initializes a new instance of the <see cref="ActionCollectionLoader"/> class.
    /// </summary>
    public ActionCollectionLoader()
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
      get { return ActionCollection.ActionCollectionType; }
    }

    /// <summary>
    /// Loads the specified action node.
    /// </summary>
    /// <param name="actionNode">The action node.</param>   
    /// <param name="step">The step.</param>
    /// <returns></returns>
    public RallaLia.Extensibility.Plugins.Tasks.ITaskAction Load(XPathNavigator actionNode, RallaLia.Extensibility.KnowledgeObject.Tasks.ITaskStep step)
    {
      Precondition.ArgumentNotNull(actionNode, "actionNode");
      // A collection element with no child nodes is rejected before anything is built.
      Precondition.Argument(actionNode.HasChildren, "Collection is empty");

      ActionCollection collection = new ActionCollection(step);

      // Needs Initialize to have run; before that m_Host is null and this throws.
      RallaLia.Extensibility.KnowledgeObject.Configuration.ITaskDataManager dataManager = m_Host.Context.ActiveConfiguration.TaskDataManager;

      // The attribute is read in the task namespace. If it is missing or empty, ResetToStartState
      // stays false.
      string resetToStartStateAttribute = actionNode.GetAttribute(ActionCollectionSaver.ResetToStartStateAttributeName, TaskXmlConstants.TaskNamespaceUri);
      if (!string.IsNullOrEmpty(resetToStartStateAttribute))
      {
        // XmlConvert accepts only "true", "false", "1" or "0"; any other text throws
        // FormatException.
        collection.ResetToStartState = XmlConvert.ToBoolean(resetToStartStateAttribute);
      }

      XPathNodeIterator iterator = actionNode.SelectChildren(TaskXmlConstants.ActionTagName, TaskXmlConstants.TaskNamespaceUri);
      while (iterator.MoveNext())
      {
        XPathNavigator nav = iterator.Current;
        // The type attribute is read with no namespace, unlike ResetToStartState above.
        string type = nav.GetAttribute(TaskXmlConstants.ActionTypeAttribute, string.Empty);
        // Children whose type has no registered loader are skipped without error, so they are
        // dropped from the loaded collection.
        if (dataManager.ActionLoaders.ContainsKey(type))
        {
          RallaLia.Extensibility.Plugins.Tasks.ITaskActionLoader loader = dataManager.ActionLoaders[type];
          // A nested collection is handled by this same loader through the registry, so nesting
          // recurses to any depth.
          RallaLia.Extensibility.Plugins.Tasks.ITaskAction action = loader.Load(nav, step);          
          collection.Add(action);                    
        }
      }

      return collection;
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
      m_Host = host;
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
      m_Host = null;
    }

    #endregion
  }
}
