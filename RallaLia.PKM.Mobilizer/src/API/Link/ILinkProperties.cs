using System.Runtime.InteropServices;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Mobilizer.API.Link
{
    /// <summary>
    /// The automation interface of LinkProperties: the members COM and plug-in clients reach through it.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ILinkProperties
    {
        string Address { get; }
        string Name { get; }
        string AssociatedNodeID { get; }
        LinkType Type { get; }
        string Target { get; }
        void Open();
    }
}
