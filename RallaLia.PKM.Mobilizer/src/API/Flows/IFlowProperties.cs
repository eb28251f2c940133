using System.Runtime.InteropServices;

namespace RallaLia.PKM.Mobilizer.API.Flows
{
    /// <summary>
    /// The automation interface of FlowProperties: the members COM and plug-in clients reach through it.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IFlowProperties
    {
        string ID { get; }
        string Name { get; }
        bool Visibility { get; set; }
    }
}
