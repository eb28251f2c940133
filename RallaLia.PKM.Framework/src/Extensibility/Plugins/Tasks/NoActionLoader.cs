/*
 * Recreates a NoAction for the given step. The action carries no data, so nothing is read from the
 * node.
 */
using System;
using System.Xml.XPath;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
  /// <summary>Reads a <see cref="NoAction"/> as <see cref="NoActionSaver"/> writes it.</summary>
  internal class NoActionLoader : PluginBase, RallaLia.Extensibility.Plugins.Tasks.ITaskActionLoader
  {
    private static readonly Guid PluginID = new Guid("BD5B7B34-A27B-4FFA-B47B-BB08B4544F1C");

    public NoActionLoader()
    {
      m_ID = PluginID;
      m_Name = "NoActionLoader";
      m_Version = new Version(1, 0);
    }

    public string ActionType
    {
      get { return NoAction.NoActionType; }
    }

    public RallaLia.Extensibility.Plugins.Tasks.ITaskAction Load(XPathNavigator actionNode, RallaLia.Extensibility.KnowledgeObject.Tasks.ITaskStep step)
    {
      // Only the node's presence is required; its attributes and content are ignored.
      Precondition.ArgumentNotNull(actionNode, "actionNode");
      return new NoAction(step);
    }

    public override void Initialize(RallaLia.Extensibility.Plugins.IHost host)
    {
    }

    public void Dispose()
    {
    }
  }
}
