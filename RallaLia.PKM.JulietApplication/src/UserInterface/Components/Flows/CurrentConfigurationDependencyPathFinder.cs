using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Flows.Producer.DependencyManagement;
using RallaLia.PKM.Flows.Producer.DependencyManagement.DependencyProjectors;
using FlowDependencyProjector =
    RallaLia.PKM.Flows.Producer.DependencyManagement.DependencyProjectors.FlowDependencyProjector;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Flows
{
    /// <summary>
    /// Represents a dependency path finder that obtains dependency information from the
    /// current configuration.
    /// </summary>
    /// <remarks>
    /// This type is non-inheritable.
    /// </remarks>
    internal sealed class CurrentConfigurationDependencyPathFinder : IDependencyPathFinder
    {
        /// <summary>
        /// Instantiates a <see cref="CurrentConfigurationDependencyPathFinder"/>
        /// for the specified configuration and flow manager.
        /// </summary>
        /// <param name="configuration">
        /// The value to assign to the <see cref="m_Configuration"/> member.
        /// </param>
        /// <param name="flowManager">
        /// The value to assign to the <see cref="m_FlowManager"/> member.
        /// </param>
        /// <exception cref="System.ArgumentNullException">If configuration or
        /// flowManager is null.</exception>
        public CurrentConfigurationDependencyPathFinder(IKnowledgeObjectConfiguration configuration,
                                                        IFlowManager flowManager)
        {
            Precondition.ArgumentNotNull(configuration, "configuration");
            Precondition.ArgumentNotNull(flowManager, "flowManager");

            m_Configuration = configuration;
            m_FlowManager = flowManager;
            // Each projector feeds one kind of object into the graph; a kind with no projector is
            // not traversed, so usages reached through it are not found.
            IDependencyProjector[] dependencyProjectors = new IDependencyProjector[]
                {
                    new AnimationManagerProjector(),
                    new FlowDependencyProjector(),
                    new FlowStateReferenceDependencyProjector(m_FlowManager),
                    new FlowStateReferencesDependencyProjector(),
                    new KeyFrameDependencyProjector(),
                    new KeyFrameDictionaryDependencyProjector(),
                    new KnowledgeObjectConfigurationDependencyProjector(),
                    new SnapshotDependencyProjector(),
                    new SnapshotFolderDependencyProjector(),
                    new SnapshotManagerDependencyProjector(),
                    new StartUpDataManagerDependencyProjector(),
                    new StartUpStateDependencyProjector(),
                    new TaskDataManagerDependencyProjector(),
                    new TaskDependencyProjector(),
                    new TaskStepDependencyProjector()
                };
            // The graph is built once per finder, so a finder serves only the configuration it was
            // created with.
            m_DependencyGraph = new DependencyGraph(dependencyProjectors);
        }

        /// <summary>
        /// Finds all paths that lead to the specified dependency.
        /// </summary>
        /// <param name="dependency">
        /// The dependency one of whose usages to find.
        /// </param>
        /// <returns>
        /// The set of dependency paths to usages of <paramref name="dependency"/>.
        /// </returns>
        /// <remarks>
        /// This method must only be called when <see cref="m_Configuration"/> is not null.
        /// </remarks>
        public IEnumerable<IEnumerable<DependencyGraphEdge>> FindPathsTo(object dependency)
        {
            // The constructor already rejects a null configuration and the field is readonly, so
            // this check cannot fail for an instance built by that constructor.
            Precondition.ObjectNotNull(
                m_Configuration, "FindPathsTo must only be called when there is an applicable configuration.");
            // Paths start at the configuration, so only usages reachable from it are reported.
            return m_DependencyGraph.FindPathsBetween(m_Configuration, dependency);
        }

        /// <summary>
        /// The current configuration from which dependency information is obtained.
        /// </summary>
        private readonly IKnowledgeObjectConfiguration m_Configuration;

        /// <summary>
        /// The flow manager used to obtain dependency information about flows in the current
        /// configuration.
        /// </summary>
        private readonly IFlowManager m_FlowManager;

        /// <summary>
        /// The dependency graph into which dependency information is projected and used to
        /// find dependency paths.
        /// </summary>
        private readonly DependencyGraph m_DependencyGraph;
    }
}
