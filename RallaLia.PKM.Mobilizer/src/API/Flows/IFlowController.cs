using System.Collections;
using System.Runtime.InteropServices;

namespace RallaLia.PKM.Mobilizer.API.Flows
{
    /// <summary>
    /// The automation interface of FlowController: the members COM and plug-in clients reach through it.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IFlowController
    {
        ArrayList FlowIDs { get; }
        ArrayList Flows { get; }
        IFlowProperties GetFlowProperties(string flowId);
    }
}
