/*
 * Writes a PlayAnimationAction's animation ID as one attribute on the action's element, using the
 * prefix and namespace the caller passes. The other plugin members only identify the plugin.
 */
using System;
using System.Xml;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
  /// <summary>Writes a <see cref="PlayAnimationAction"/>: the ID of the animation it plays; <see cref="PlayAnimationActionLoader"/> reads it back.</summary>
  internal class PlayAnimationActionSaver : PluginBase, RallaLia.Extensibility.Plugins.Tasks.ITaskActionSaver
  {
    /// <summary>
    /// PlayAnimationActionLoader reads this attribute in TaskXmlConstants.TaskNamespaceUri, so Save
    /// has to be given that URI for the attribute to be found again.
    /// </summary>
    internal static readonly string AnimationIDAttributeName = "AnimationID";
    private static readonly Guid PluginID = new Guid("21730F17-2253-4ABB-9263-B2A1D4EAC20E");

    public PlayAnimationActionSaver()
    {
      m_ID = PluginID;
      m_Name = "PlayAnimationActionSaver";
      m_Version = new Version(1, 0);
    }

    public string ActionType
    {
      get { return PlayAnimationAction.PlayAnimationActionType; }
    }

    public void Save(RallaLia.Extensibility.Plugins.Tasks.ITaskAction action, XmlElement node, XmlDocument document, string namespacePrefix, string namespaceUri)
    {
      // The as-cast makes a null action and any other action type alike fail the check that
      // follows.
      PlayAnimationAction playAction = action as PlayAnimationAction;
      Precondition.Check(playAction != null, "Invalid action");
      Precondition.ObjectNotNull(node, "node");
      Precondition.ObjectNotNull(document, "document");
      XmlAttribute animationID = document.CreateAttribute(namespacePrefix, AnimationIDAttributeName, namespaceUri);
      // The ID is already a string, so it is written without conversion, and the loader returns
      // exactly this text.
      animationID.Value = playAction.AnimationID;
      node.Attributes.Append(animationID);
    }

    public override void Initialize(RallaLia.Extensibility.Plugins.IHost host)
    {
    }

    public void Dispose()
    {
    }
  }
}
