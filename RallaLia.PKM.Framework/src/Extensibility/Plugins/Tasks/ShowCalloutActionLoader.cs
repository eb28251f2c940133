/*
 * Rebuilds a ShowCalloutAction for the given step. The Duration attribute sets its duration, and
 * each Callout child element adds one callout ID in document order, mirroring what
 * ShowCalloutActionSaver writes.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
  /// <summary>Reads a <see cref="ShowCalloutAction"/> as <see cref="ShowCalloutActionSaver"/> writes it.</summary>
  internal class ShowCalloutActionLoader : PluginBase, RallaLia.Extensibility.Plugins.Tasks.ITaskActionLoader
  {
    private static readonly Guid PluginID = new Guid("FC84A13B-534E-4793-97AB-76E205BCB5AF");

    public ShowCalloutActionLoader()
    {
      m_ID = PluginID;
      m_Name = "ShowCalloutActionLoader";
      m_Version = new Version(1, 0);
    }

    public string ActionType
    {
      get { return ShowCalloutAction.ShowCalloutActionType; }
    }

    public RallaLia.Extensibility.Plugins.Tasks.ITaskAction Load(XPathNavigator actionNode, RallaLia.Extensibility.KnowledgeObject.Tasks.ITaskStep step)
    {
      Precondition.ArgumentNotNull(actionNode, "actionNode");
      // XmlConvert.ToUInt32 throws when the attribute is missing (an empty string), negative or
      // above uint.MaxValue. The constructor's default Duration of 10 is therefore either
      // overwritten or the load fails; for example, Duration="5" gives 5.
      ShowCalloutAction action = new ShowCalloutAction(step) { Duration = XmlConvert.ToUInt32(actionNode.GetAttribute(ShowCalloutActionSaver.DurationAttributeName, TaskXmlConstants.TaskNamespaceUri)) };
      // Only direct children named Callout in TaskNamespaceUri are taken; deeper descendants are
      // not.
      XPathNodeIterator callouts = actionNode.SelectChildren(ShowCalloutActionSaver.CalloutTagName, TaskXmlConstants.TaskNamespaceUri);
      while (callouts.MoveNext())
      {
        // The id attribute is read with no namespace, because ShowCalloutActionSaver sets it with
        // SetAttribute. A Callout without one adds an empty ID.
        action.CalloutIDs.Add(callouts.Current.GetAttribute(ShowCalloutActionSaver.CalloutIDAttributeName, string.Empty));
      }
      return action;
    }

    public override void Initialize(RallaLia.Extensibility.Plugins.IHost host)
    {
    }

    public void Dispose()
    {
    }
  }
}
