/*
 * Recreates a ProceedOnFailAction for the given step. The action has no settings, so the node's
 * attributes and content are ignored.
 */
using System;
using System.Xml.XPath;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
  /// <summary>Reads a <see cref="ProceedOnFailAction"/> as <see cref="ProceedOnFailActionSaver"/> writes it.</summary>
  internal class ProceedOnFailActionLoader : PluginBase, RallaLia.Extensibility.Plugins.Tasks.ITaskActionLoader
  {
    private static readonly Guid PluginID = new Guid("6B549681-A05A-4A81-847D-D902F5DFE990");

    public ProceedOnFailActionLoader()
    {
      m_ID = PluginID;
      m_Name = "ProceedOnFailActionLoader";
      m_Version = new Version(1, 0);
    }

    public string ActionType
    {
      get { return ProceedOnFailAction.ProceedOnFailActionType; }
    }

    public RallaLia.Extensibility.Plugins.Tasks.ITaskAction Load(XPathNavigator actionNode, RallaLia.Extensibility.KnowledgeObject.Tasks.ITaskStep step)
    {
      // Only the node's presence is required, as in the other loaders; nothing is read from it.
      Precondition.ArgumentNotNull(actionNode, "actionNode");
      return new ProceedOnFailAction(step);
    }

    public override void Initialize(RallaLia.Extensibility.Plugins.IHost host)
    {
    }

    public void Dispose()
    {
    }
  }
}
