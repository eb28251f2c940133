using System;
using System.Xml.XPath;

using RallaLia.Extensibility.KnowledgeObject.Tasks;

namespace RallaLia.Extensibility.Plugins.Tasks
{
    /// <summary>
    /// With this interface, each task action can have its own way of load its specific
    /// setting from animation plan XML file.
    /// </summary>
    public interface ITaskActionLoader : IPlugin, IDisposable
    {
        /// <summary>
        /// The action type will be the unique key to match different task actions.
        /// </summary>
        string ActionType  { get; }

        /// <summary>
        /// Constructs a new ITaskAction based on the specified task step node.
        /// </summary>
        /// <param name="actionNode">The animated task step node.</param>
        /// <param name="step">The task step the action belongs to.</param>
        /// <returns>The constructed task action</returns>
        ITaskAction Load(XPathNavigator actionNode, ITaskStep step);
    }
}
