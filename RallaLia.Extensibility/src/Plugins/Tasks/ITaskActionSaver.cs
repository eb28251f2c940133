using System;
using System.Xml;

namespace RallaLia.Extensibility.Plugins.Tasks
{
    /// <summary>
    /// With this interface, each task action can have its own way of saving its specific
    /// setting to the animation plan XML file.
    /// </summary>
    public interface ITaskActionSaver : IPlugin, IDisposable
    {
        /// <summary>
        /// The action type will be the unique key to match different task actions
        /// </summary>
        string ActionType { get; }

        /// <summary>
        /// Saves an ITaskAction to the XML doc.
        /// </summary>
        /// <param name="action">The action we want to save.</param>
        /// <param name="node">The XML element that represents the action.</param>
        /// <param name="document">The xml document we are saving to.</param>
        /// <param name="namespacePrefix">The namespace prefix for new attributes and element we want to add.</param>
        /// <param name="namespaceUri">The namespace URI this knowledge object uses.</param>
        void Save(ITaskAction action, XmlElement node, XmlDocument document, string namespacePrefix, string namespaceUri);
    }
}
