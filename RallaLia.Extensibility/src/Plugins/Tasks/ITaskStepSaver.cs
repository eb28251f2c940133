/*
 * Describes a plug-in that writes a task step into an XML element of the given document and is
 * matched by StepType.
 */
using System.Xml;

using RallaLia.Extensibility.KnowledgeObject.Tasks;

using System;
namespace RallaLia.Extensibility.Plugins.Tasks
{
    public interface ITaskStepSaver : IPlugin, IDisposable
    {
        string StepType { get; }

        void Save(ITaskStep taskStep, XmlElement node, XmlDocument document);
    }
}
