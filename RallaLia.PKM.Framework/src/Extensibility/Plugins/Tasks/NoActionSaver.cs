/*
 * Accepts a NoAction and writes nothing into the node, since the action holds no data beyond its
 * type.
 */
using System;
using System.Xml;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
  /// <summary>Writes a <see cref="NoAction"/>, which holds nothing beyond its type; <see cref="NoActionLoader"/> reads it back.</summary>
  internal class NoActionSaver : PluginBase, RallaLia.Extensibility.Plugins.Tasks.ITaskActionSaver
  {
    private static readonly Guid PluginID = new Guid("60E5AA02-02D4-4031-83AC-7FB7FEEE539D");

    public NoActionSaver()
    {
      m_ID = PluginID;
      m_Name = "NoActionSaver";
      m_Version = new Version(1, 0);
    }

    public string ActionType
    {
      get { return NoAction.NoActionType; }
    }

    public void Save(RallaLia.Extensibility.Plugins.Tasks.ITaskAction action, XmlElement node, XmlDocument document, string namespacePrefix, string namespaceUri)
    {
      // The type check is the only work here. Unlike the data-carrying savers, node and document
      // are not checked for null because neither is used.
      Precondition.Check(action is NoAction, "Invalid action");
    }

    public override void Initialize(RallaLia.Extensibility.Plugins.IHost host)
    {
    }

    public void Dispose()
    {
    }
  }
}
