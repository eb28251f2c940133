/*
 * Describes a plug-in that builds a task step from an XML node and is matched to steps by
 * StepType.
 */
using System;
using System.Xml.XPath;

using RallaLia.Extensibility.KnowledgeObject.Tasks;

namespace RallaLia.Extensibility.Plugins.Tasks
{
    public interface ITaskStepLoader : IPlugin, IDisposable
    {
        string StepType { get; }

        ITaskStep Load(XPathNavigator stepNode);
    }
}
