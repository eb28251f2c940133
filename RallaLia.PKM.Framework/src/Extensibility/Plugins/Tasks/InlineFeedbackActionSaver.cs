/*
 * Writes the AllAnswers flag of an InlineFeedbackAction as one attribute on the element the caller
 * provides; nothing else of the action is stored here. The plugin's ID, name and version come from
 * static fields copied in the constructor, and Initialize and Dispose do nothing.
 */
using System;
using System.Xml;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
  /// <summary>
  /// Writes an <see cref="InlineFeedbackAction"/>: its AllAnswers flag as an attribute, which
  /// <see cref="InlineFeedbackActionLoader"/> reads back in the task namespace.
  /// </summary>
  internal class InlineFeedbackActionSaver : PluginBase, RallaLia.Extensibility.Plugins.Tasks.ITaskActionSaver
  {
    /// <summary>
    /// The loader reads this attribute in the task namespace, so the namespaceUri passed to Save
    /// must be that namespace for the flag to come back.
    /// </summary>
    internal static readonly string AllAnswersAttributeName = "AllAnswers";
    private static readonly Guid PluginID = new Guid("B3E1C0A4-5D7F-4C21-9E6A-2F8D4B7A1C35");
    private static readonly string PluginName = "Display messageSaver";
    private static readonly Version PluginVersion = new Version(1, 0);

    public InlineFeedbackActionSaver()
    {
      m_ID = PluginID;
      m_Name = PluginName;
      m_Version = PluginVersion;
    }

    public string ActionType
    {
      get { return InlineFeedbackAction.InlineFeedbackActionType; }
    }

    public void Save(RallaLia.Extensibility.Plugins.Tasks.ITaskAction action, XmlElement node, XmlDocument document, string namespacePrefix, string namespaceUri)
    {
      // The as-cast makes any other action type null, so one check covers both a null action and a
      // wrong-typed one.
      InlineFeedbackAction feedbackAction = action as InlineFeedbackAction;
      Precondition.Check(feedbackAction != null, "Invalid action");
      Precondition.ObjectNotNull(node, "node");
      Precondition.ObjectNotNull(document, "document");

      // The type attribute is written by the calling saver.
      XmlAttribute allAnswers = document.CreateAttribute(namespacePrefix, AllAnswersAttributeName, namespaceUri);
      // XmlConvert.ToString writes a bool as "true" or "false", the lexical form
      // XmlConvert.ToBoolean accepts.
      allAnswers.Value = XmlConvert.ToString(feedbackAction.AllAnswers);
      node.Attributes.Append(allAnswers);
    }

    public override void Initialize(RallaLia.Extensibility.Plugins.IHost host)
    {
    }

    public void Dispose()
    {
    }
  }
}
