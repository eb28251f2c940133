/*
 * Adds one attribute, StepIndex, to the action's element, holding the GoToAction's step index
 * under the prefix and namespace the caller passes. Nothing else of the action is written.
 */
using System;
using System.Xml;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
  /// <summary>Writes a <see cref="GoToAction"/>: the index of the step it goes to; <see cref="GoToActionLoader"/> reads it back.</summary>
  internal class GoToActionSaver : PluginBase, RallaLia.Extensibility.Plugins.Tasks.ITaskActionSaver
  {
    /// <summary>
    /// GoToActionLoader reads the attribute by this name in TaskXmlConstants.TaskNamespaceUri, so
    /// Save has to be given that URI as namespaceUri for the value to be found again.
    /// </summary>
    internal static readonly string StepIndexAttributeName = "StepIndex";
    private static readonly Guid PluginID = new Guid("8A3CC8A4-80F9-4910-9DC9-CB7605C9525D");

    public GoToActionSaver()
    {
      m_ID = PluginID;
      m_Name = "GoToActionSaver";
      m_Version = new Version(1, 0);
    }

    public string ActionType
    {
      get { return GoToAction.GoToActionType; }
    }

    public void Save(RallaLia.Extensibility.Plugins.Tasks.ITaskAction action, XmlElement node, XmlDocument document, string namespacePrefix, string namespaceUri)
    {
      // The as-cast turns both null and any other action type into null, so the single check below
      // covers both cases.
      GoToAction goToAction = action as GoToAction;
      Precondition.Check(goToAction != null, "Invalid action");
      Precondition.ObjectNotNull(node, "node");
      Precondition.ObjectNotNull(document, "document");
      XmlAttribute stepIndex = document.CreateAttribute(namespacePrefix, StepIndexAttributeName, namespaceUri);
      // XmlConvert.ToString writes culture-independent digits, matching what XmlConvert.ToInt32
      // expects on load. For example, -2 becomes "-2" and 12 becomes "12".
      stepIndex.Value = XmlConvert.ToString(goToAction.StepIndex);
      node.Attributes.Append(stepIndex);
    }

    public override void Initialize(RallaLia.Extensibility.Plugins.IHost host)
    {
    }

    public void Dispose()
    {
    }
  }
}
