/*
 * Stores a MessageBoxAction's message as the text content of the action's element and adds no
 * attributes of its own. namespacePrefix and namespaceUri go unused.
 */
using System;
using System.Xml;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
  /// <summary>Writes a <see cref="MessageBoxAction"/>: its message as the node's text; <see cref="MessageBoxActionLoader"/> reads it back.</summary>
  internal class MessageBoxActionSaver : PluginBase, RallaLia.Extensibility.Plugins.Tasks.ITaskActionSaver
  {
    private static readonly Guid PluginID = new Guid("480AE4C4-69A5-4653-9443-394886BF0CC1");

    public MessageBoxActionSaver()
    {
      m_ID = PluginID;
      m_Name = "MessageBoxActionSaver";
      m_Version = new Version(1, 0);
    }

    public string ActionType
    {
      get { return MessageBoxAction.MessageBoxActionType; }
    }

    public void Save(RallaLia.Extensibility.Plugins.Tasks.ITaskAction action, XmlElement node, XmlDocument document, string namespacePrefix, string namespaceUri)
    {
      MessageBoxAction messageAction = action as MessageBoxAction;
      Precondition.Check(messageAction != null, "Invalid action");
      Precondition.ObjectNotNull(node, "node");
      Precondition.ObjectNotNull(document, "document");
      // Setting InnerText replaces any children the element already has with a single text node. A
      // null Message is written as empty, so it comes back from MessageBoxActionLoader as "".
      node.InnerText = messageAction.Message ?? string.Empty;
    }

    public override void Initialize(RallaLia.Extensibility.Plugins.IHost host)
    {
    }

    public void Dispose()
    {
    }
  }
}
