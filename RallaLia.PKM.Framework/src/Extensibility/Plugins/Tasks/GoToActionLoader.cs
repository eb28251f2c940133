/*
 * Turns a saved go-to action element back into a GoToAction for the given step, reading its step
 * index from the StepIndex attribute that GoToActionSaver writes. Initialize and Dispose have
 * nothing to do.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
  /// <summary>Reads a <see cref="GoToAction"/> as <see cref="GoToActionSaver"/> writes it.</summary>
  internal class GoToActionLoader : PluginBase, RallaLia.Extensibility.Plugins.Tasks.ITaskActionLoader
  {
    private static readonly Guid PluginID = new Guid("750ED5BF-0CCB-45DA-873A-9651B4AD79A5");

    public GoToActionLoader()
    {
      m_ID = PluginID;
      m_Name = "GoToActionLoader";
      m_Version = new Version(1, 0);
    }

    public string ActionType
    {
      get { return GoToAction.GoToActionType; }
    }

    public RallaLia.Extensibility.Plugins.Tasks.ITaskAction Load(XPathNavigator actionNode, RallaLia.Extensibility.KnowledgeObject.Tasks.ITaskStep step)
    {
      Precondition.ArgumentNotNull(actionNode, "actionNode");
      // The attribute is looked up in TaskXmlConstants.TaskNamespaceUri. When it is absent,
      // GetAttribute yields an empty string and XmlConvert.ToInt32 throws a FormatException, as it
      // does for non-numeric text. For example, StepIndex="3" gives StepIndex 3.
      return new GoToAction(step) { StepIndex = XmlConvert.ToInt32(actionNode.GetAttribute(GoToActionSaver.StepIndexAttributeName, TaskXmlConstants.TaskNamespaceUri)) };
    }

    public override void Initialize(RallaLia.Extensibility.Plugins.IHost host)
    {
    }

    public void Dispose()
    {
    }
  }
}
