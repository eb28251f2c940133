using System;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.Mobilizer.Parts;

namespace RallaLia.PKM.Mobilizer.Tasks
{
    /// <summary>
    /// Delegate for the StepFailed event
    /// </summary>
    internal delegate void LegacyTaskStepFailedHandler(ITask task, ITaskStep taskStep, StepType userAction, Part part);
}
