/*
 * Accepts a ProceedOnFailAction and adds nothing to its element, since the action holds no data of
 * its own.
 */
using System;
using System.Xml;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
  /// <summary>Writes a <see cref="ProceedOnFailAction"/>, which holds nothing beyond its type; <see cref="ProceedOnFailActionLoader"/> reads it back.</summary>
  internal class ProceedOnFailActionSaver : PluginBase, RallaLia.Extensibility.Plugins.Tasks.ITaskActionSaver
  {
    private static readonly Guid PluginID = new Guid("C665D351-7595-4261-B85D-5D5D660C0CF9");

    public ProceedOnFailActionSaver()
    {
      m_ID = PluginID;
      m_Name = "ProceedOnFailActionSaver";
      m_Version = new Version(1, 0);
    }

    public string ActionType
    {
      get { return ProceedOnFailAction.ProceedOnFailActionType; }
    }

    public void Save(RallaLia.Extensibility.Plugins.Tasks.ITaskAction action, XmlElement node, XmlDocument document, string namespacePrefix, string namespaceUri)
    {
      // The type check is the only work here. node, document and both namespace arguments go
      // unused and are not checked for null.
      Precondition.Check(action is ProceedOnFailAction, "Invalid action");
    }

    public override void Initialize(RallaLia.Extensibility.Plugins.IHost host)
    {
    }

    public void Dispose()
    {
    }
  }
}
