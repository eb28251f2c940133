/*
 * Writes a ShowCalloutAction into the action's element: its Duration as an attribute and each
 * callout ID as a child Callout element carrying an id attribute. The Duration attribute and the
 * Callout elements use the prefix and namespace the caller passes, while id has none.
 * ShowCalloutActionLoader reads all three back by these names.
 */
using System;
using System.Xml;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
  /// <summary>Writes a <see cref="ShowCalloutAction"/>: its duration and the IDs of its callouts; <see cref="ShowCalloutActionLoader"/> reads it back.</summary>
  internal class ShowCalloutActionSaver : PluginBase, RallaLia.Extensibility.Plugins.Tasks.ITaskActionSaver
  {
    /// <summary>
    /// These three names are shared with ShowCalloutActionLoader, so renaming one here changes what
    /// it looks for.
    /// </summary>
    internal static readonly string DurationAttributeName = "Duration";
    internal static readonly string CalloutTagName = "Callout";
    internal static readonly string CalloutIDAttributeName = "id";
    private static readonly Guid PluginID = new Guid("92413D7B-7A8F-4D10-96C8-B9275A11B6C3");

    public ShowCalloutActionSaver()
    {
      m_ID = PluginID;
      m_Name = "ShowCalloutActionSaver";
      m_Version = new Version(1, 0);
    }

    public string ActionType
    {
      get { return ShowCalloutAction.ShowCalloutActionType; }
    }

    public void Save(RallaLia.Extensibility.Plugins.Tasks.ITaskAction action, XmlElement node, XmlDocument document, string namespacePrefix, string namespaceUri)
    {
      ShowCalloutAction calloutAction = action as ShowCalloutAction;
      Precondition.Check(calloutAction != null, "Invalid action");
      Precondition.ObjectNotNull(node, "node");
      Precondition.ObjectNotNull(document, "document");
      XmlAttribute duration = document.CreateAttribute(namespacePrefix, DurationAttributeName, namespaceUri);
      // A uint is written as plain decimal digits; for example, 10 becomes "10".
      duration.Value = XmlConvert.ToString(calloutAction.Duration);
      node.Attributes.Append(duration);
      // One child is appended per ID, in list order, after any children the element already holds.
      // An empty list leaves only the Duration attribute, and duplicate IDs are written once each.
      foreach (string calloutID in calloutAction.CalloutIDs)
      {
        XmlElement callout = document.CreateElement(namespacePrefix, CalloutTagName, namespaceUri);
        callout.SetAttribute(CalloutIDAttributeName, calloutID);
        node.AppendChild(callout);
      }
    }

    public override void Initialize(RallaLia.Extensibility.Plugins.IHost host)
    {
    }

    public void Dispose()
    {
    }
  }
}
