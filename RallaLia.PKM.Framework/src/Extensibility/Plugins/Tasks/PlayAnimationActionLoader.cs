/*
 * Recreates a PlayAnimationAction for the given step from the AnimationID attribute written by
 * PlayAnimationActionSaver. Initialize and Dispose do nothing.
 */
using System;
using System.Xml.XPath;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
  /// <summary>Reads a <see cref="PlayAnimationAction"/> as <see cref="PlayAnimationActionSaver"/> writes it.</summary>
  internal class PlayAnimationActionLoader : PluginBase, RallaLia.Extensibility.Plugins.Tasks.ITaskActionLoader
  {
    private static readonly Guid PluginID = new Guid("BE7015CD-A842-44CD-8766-0C8CEABC1F4B");

    public PlayAnimationActionLoader()
    {
      m_ID = PluginID;
      m_Name = "PlayAnimationActionLoader";
      m_Version = new Version(1, 0);
    }

    public string ActionType
    {
      get { return PlayAnimationAction.PlayAnimationActionType; }
    }

    public RallaLia.Extensibility.Plugins.Tasks.ITaskAction Load(XPathNavigator actionNode, RallaLia.Extensibility.KnowledgeObject.Tasks.ITaskStep step)
    {
      Precondition.ArgumentNotNull(actionNode, "actionNode");
      // The attribute is looked up in TaskXmlConstants.TaskNamespaceUri. When it is absent,
      // XPathNavigator.GetAttribute returns an empty string, so the action loads with AnimationID
      // "" instead of the load failing.
      return new PlayAnimationAction(step) { AnimationID = actionNode.GetAttribute(PlayAnimationActionSaver.AnimationIDAttributeName, TaskXmlConstants.TaskNamespaceUri) };
    }

    public override void Initialize(RallaLia.Extensibility.Plugins.IHost host)
    {
    }

    public void Dispose()
    {
    }
  }
}
