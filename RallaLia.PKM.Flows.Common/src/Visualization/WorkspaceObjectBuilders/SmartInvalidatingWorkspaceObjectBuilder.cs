/*
 * Decorates another builder so that everything it builds comes back wrapped in a
 * SmartInvalidatingWorkspaceObject tied to the one invalidator given here; changes made through
 * the returned objects are then pended on that invalidator.
 */
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Flows.Common.N3DServices;

namespace RallaLia.PKM.Flows.Common.Visualization.WorkspaceObjectBuilders
{
    internal sealed class SmartInvalidatingWorkspaceObjectBuilder : IWorkspaceObjectBuilder
    {
        private readonly SmartInvalidator m_SmartInvalidator;
        private readonly IWorkspaceObjectBuilder m_WorkspaceObjectBuilder;

        public SmartInvalidatingWorkspaceObjectBuilder(SmartInvalidator smartInvalidator, IWorkspaceObjectBuilder workspaceObjectBuilder)
        {
            RallaLia.PKM.Diagnostics.Precondition.ArgumentNotNull(smartInvalidator, "smartInvalidator");
            RallaLia.PKM.Diagnostics.Precondition.ArgumentNotNull(workspaceObjectBuilder, "workspaceObjectBuilder");

            m_SmartInvalidator = smartInvalidator;
            m_WorkspaceObjectBuilder = workspaceObjectBuilder;
        }

        public IWorkspaceObject Build(I3DFactory factory)
        {
            RallaLia.PKM.Diagnostics.Precondition.ArgumentNotNull(factory, "factory");

            // The inner object is built first and handed straight to the wrapper, so callers see
            // only the wrapper and reach the inner object through WrappedWorkspaceObject.
            return new SmartInvalidatingWorkspaceObject(m_SmartInvalidator,
                                                        m_WorkspaceObjectBuilder.Build(factory));
        }
    }
}
