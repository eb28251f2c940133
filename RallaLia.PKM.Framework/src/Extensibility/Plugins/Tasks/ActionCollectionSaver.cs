using System;
using System.Xml;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
  /// <summary>
  /// Saver for the ActionCollection action
  /// </summary>
  internal class ActionCollectionSaver : PluginBase, RallaLia.Extensibility.Plugins.Tasks.ITaskActionSaver
  {
    internal static readonly string ActionCollectionTagName = "ActionCollection";
    internal static readonly string ResetToStartStateAttributeName = "ResetToStartState";
    
    private static readonly string TaskNamespacePrefix = "tasks";
    private static readonly string TaskNamespaceUri = "urn:rallalia:pkm:tasks";

    private static readonly Version PluginVersion = new Version(1, 0);
    private static readonly string PluginName = "Action CollectionSaver";

    private static readonly Guid PluginID = new Guid("772333EE-1AE0-4BF7-AFAE-B9E3A280D6B9");

    private RallaLia.Extensibility.Plugins.IHost m_Host;

    /// <summary>
    /// Initializes a new instance of the <see cref="ActionCollectionSaver"/> class.
    /// </summary>
    public ActionCollectionSaver()
    {
      m_ID = PluginID;
      m_Name = PluginName;
      m_Version = PluginVersion;
    }
    #region ITaskActionSaver Members

    /// <summary>
    /// Gets the type of the action.
    /// </summary>
    /// <value>The type of the action.</value>
    public string ActionType
    {
      get { return ActionCollection.ActionCollectionType; }
    }

    /// <summary>
    /// Saves the specified action.
    /// </summary>
    /// <param name="action">The action.</param>
    /// <param name="node">The node.</param>
    /// <param name="document">The document.</param>
    /// <param name="namespacePrefix">The namespace prefix.</param>
    /// <param name="namespaceUri">The namespace URI.</param>
    public void Save(RallaLia.Extensibility.Plugins.Tasks.ITaskAction action, XmlElement node, XmlDocument document, string namespacePrefix, string namespaceUri)
    {
      Precondition.ObjectNotNull(action, "action");
      Precondition.ObjectNotNull(node, "node");
      Precondition.ObjectNotNull(document, "document");

      // Both the type string and the runtime class must match; a different action reporting this
      // type is rejected.
      Precondition.Check(action.ActionType == ActionType && (action as ActionCollection) != null , "Invalid action");

      ActionCollection collection = action as ActionCollection;

      // Needs Initialize to have run; before that m_Host is null and this throws.
      RallaLia.Extensibility.KnowledgeObject.Configuration.ITaskDataManager dataManager = m_Host.Context.ActiveConfiguration.TaskDataManager;

      //action type attribute is saved by the calling saver, do not do it here

      XmlAttribute resetToStartStateAttributeName = document.CreateAttribute(namespacePrefix, ResetToStartStateAttributeName, namespaceUri);
      // XmlConvert writes lowercase "true" or "false", which the loader reads back with
      // XmlConvert.ToBoolean.
      resetToStartStateAttributeName.Value = XmlConvert.ToString(collection.ResetToStartState);
      // The attribute uses the caller's prefix and namespace. The loader reads it in
      // TaskXmlConstants.TaskNamespaceUri, so the two must match for the value to round-trip.
      node.Attributes.Append(resetToStartStateAttributeName);

      foreach (RallaLia.Extensibility.Plugins.Tasks.ITaskAction childAction in collection)
      {
        // Child elements always use the fixed "tasks" prefix and namespace, whatever prefix and
        // namespace the caller passed in.
        XmlElement childActionNode = document.CreateElement(TaskNamespacePrefix, TaskXmlConstants.ActionTagName, TaskNamespaceUri);
        // The saver is looked up with the dictionary indexer by the child's type.
        RallaLia.Extensibility.Plugins.Tasks.ITaskActionSaver saver = dataManager.ActionSavers[childAction.ActionType];
        // When no saver is found, the element is still appended, but without type, name or
        // content. The loader then skips it because it has no matching type.
        if (saver != null)
        {
          // Type and name are written here because child savers leave the type attribute to their
          // caller.
          childActionNode.SetAttribute(TaskXmlConstants.ActionTypeAttribute, childAction.ActionType);
          childActionNode.SetAttribute(TaskXmlConstants.ActionNameAttribute, childAction.Name);

          // A nested collection recurses through this same saver.
          saver.Save(childAction, childActionNode, document, TaskNamespacePrefix, TaskNamespaceUri);
        }
        node.AppendChild(childActionNode);
      }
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
    }

    #endregion
  }
}
