/*
 * Holds a saved point within a task step: the workspace key frame, the parts bin contents and the
 * locked assemblies. Restore puts these back through the given context.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.Plugins.Tasks;

namespace RallaLia.Extensibility.Plugin.Tasks
{
    public interface IStepPerformableState : IDisposable
    {
        IKeyFrame WorkspaceState { get; }

        ICollection<ITaskPartsBinData> PartsBinState { get; }

        IEnumerable<string> LockedAssemblies { get; }

        void Restore(IKnowledgeObjectContext context);
    }
}
