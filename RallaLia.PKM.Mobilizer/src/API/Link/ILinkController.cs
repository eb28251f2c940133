/*
 * Declares the COM-visible dual interface for the link controller. Each Add method attaches a
 * named link to the hierarchy node whose ID it gets. The LinkLaunched event is the interface's
 * only notification.
 */
using System;
using System.Runtime.InteropServices;

namespace RallaLia.PKM.Mobilizer.API.Link
{
    /// <summary>
    /// The automation interface of LinkController: the members COM and plug-in clients reach through it.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ILinkController
    {
        /// <summary>
        /// The delegate type is declared on LinkController, so interface clients need that class to
        /// handle the event.
        /// </summary>
        event LinkController.LinkLaunchedDelegate LinkLaunched;
        void AddKOLink( String linkName, String nodeID, String KOPath, String configurationName );
        void AddEmailLink( String linkName, String nodeID, String emailAddress, String subject, String message);
        void AddWebLink( String linkName, String nodeID, String webLink, String target);
        void AddAnimationLink( String linkName, String nodeID, String animationID );
        void AddSnapshotLink(string linkName, string nodeID, string snapshotID, double transitionTime);
    }
}
