using System.Collections;
using System.Runtime.InteropServices;

namespace RallaLia.PKM.Mobilizer.API.Callout
{
    /// <summary>
    /// The automation interface of CalloutController: the members COM and plug-in clients reach through it.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ICalloutController
    {
        ICalloutProperties GetCalloutProperties(string calloutID);
        ArrayList GetCalloutIDs(string nodeID);
        string GetCalloutID(string nodeID, int index);
        int GetCalloutCount(string nodeID);
        void AcknowledgeCallout(string calloutId);
    }
}
