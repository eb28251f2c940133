/*
 * Points a flow manager proxy at a given flow manager for as long as this object lives. The
 * constructor hands the manager to the proxy, and Dispose detaches it again by passing null, so
 * the proxy is bound only between construction and disposal.
 */
using RallaLia.Extensibility.KnowledgeObject.Flows;

namespace RallaLia.PKM.Flows.Common
{
    // ReSharper disable ClassNeverInstantiated.Global
    public sealed class FlowManagerProxySynchronizer : System.IDisposable
    // ReSharper restore ClassNeverInstantiated.Global
    {
        public FlowManagerProxySynchronizer(IFlowManager flowManager, IFlowManagerProxy flowManagerProxy)
        {
            RallaLia.PKM.Diagnostics.Precondition.ArgumentNotNull(flowManager, "flowManager");
            RallaLia.PKM.Diagnostics.Precondition.ArgumentNotNull(flowManagerProxy, "flowManagerProxy");

            m_FlowManagerProxy = flowManagerProxy;
            m_FlowManagerProxy.ChangeProxiedObject(flowManager);
        }

        public void Dispose()
        {
            // Clears the proxied object by passing null rather than restoring any earlier one.
            m_FlowManagerProxy.ChangeProxiedObject(null);
        }

        // ReSharper disable NotAccessedField.Local
        private readonly IFlowManagerProxy m_FlowManagerProxy;
        // ReSharper restore NotAccessedField.Local
    }
}
