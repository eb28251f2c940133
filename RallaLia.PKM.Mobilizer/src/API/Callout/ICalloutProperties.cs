using System.Runtime.InteropServices;

namespace RallaLia.PKM.Mobilizer.API.Callout
{
    /// <summary>
    /// The automation interface of CalloutProperties: the members COM and plug-in clients reach through it.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ICalloutProperties
    {
        event CalloutProperties.CalloutAcknowledgedDelegate CalloutAcknowledged;
        string NodeID { get; }
        string ID { get; }
        bool Visibility { get; set; }
        string Text { get; set; }
        bool IsAcknowledgeable { get; }
        int X { get; set; }
        int Y { get; set; }
        string Name { get; }
    }
}
