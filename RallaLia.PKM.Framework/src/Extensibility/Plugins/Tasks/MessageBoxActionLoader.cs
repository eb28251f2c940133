/*
 * Rebuilds a MessageBoxAction for the given step from the text that MessageBoxActionSaver put into
 * the action's element. No attributes are read.
 */
using System;
using System.Xml.XPath;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
  /// <summary>Reads a <see cref="MessageBoxAction"/> as <see cref="MessageBoxActionSaver"/> writes it.</summary>
  internal class MessageBoxActionLoader : PluginBase, RallaLia.Extensibility.Plugins.Tasks.ITaskActionLoader
  {
    private static readonly Guid PluginID = new Guid("15360BCF-FC5D-4E51-BD0B-7C641225C5C7");

    public MessageBoxActionLoader()
    {
      m_ID = PluginID;
      m_Name = "MessageBoxActionLoader";
      m_Version = new Version(1, 0);
    }

    public string ActionType
    {
      get { return MessageBoxAction.MessageBoxActionType; }
    }

    public RallaLia.Extensibility.Plugins.Tasks.ITaskAction Load(XPathNavigator actionNode, RallaLia.Extensibility.KnowledgeObject.Tasks.ITaskStep step)
    {
      Precondition.ArgumentNotNull(actionNode, "actionNode");
      // An element's XPath Value is the concatenation of all its descendant text. An empty
      // element, including one saved from a null Message, therefore loads as an empty string
      // rather than null.
      return new MessageBoxAction(step) { Message = actionNode.Value };
    }

    public override void Initialize(RallaLia.Extensibility.Plugins.IHost host)
    {
    }

    public void Dispose()
    {
    }
  }
}
