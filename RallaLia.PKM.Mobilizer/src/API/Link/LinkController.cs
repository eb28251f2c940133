using System;
using System.IO;
using System.Runtime.InteropServices;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.LinkManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Mobilizer.API.Hierarchy;
using RallaLia.PKM.Mobilizer.API.UserInterface;
using RallaLia.PKM.Mobilizer.FileLoading;

namespace RallaLia.PKM.Mobilizer.API.Link
{
	#region FlashLinkController
	/// <summary>
	/// Wrapper class around Mobilizer and Flash to encapsulate the link controls.  Note: The events are candidates
	/// to be stored in a different layer or are deprecated completely.  For those reasons they are not documented until
	/// this note has been removed.
	/// </summary>
	[Guid( "3F972368-6589-41f2-A60B-8D25B31588A4" )]
	[ClassInterface( ClassInterfaceType.None )]
    [ComSourceInterfaces( "RallaLia.PKM.Mobilizer.API.Animation.IAnimationEvents" )]
	public class LinkController : ILinkController, IDisposable
	{
		#region Public Delegates
        /// <summary>
        /// Signature of LinkLaunched; the arguments carry the launched link's name, address and
        /// properties.
        /// </summary>
        public delegate void LinkLaunchedDelegate( object sender, LinkLaunchedArguments arguments );
		#endregion

		#region Private Member Variables
		private Mobilizer m_ParentMobilizer = null;
        #endregion

        #region Event Delegates
        #region LinkLaunched Event
		/// <summary>
        /// This event is fired whenever a link is launched within atlasmobilizer
		/// </summary>
        public event LinkLaunchedDelegate LinkLaunched;
		#endregion
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the LinkController class
		/// </summary>
		/// <param name="parentMobilizer">The Mobilizer that owns this controller</param>
		internal LinkController( Mobilizer parentMobilizer )
		{
			// The parent must not be null: its EventHubKey is read immediately. The hub keeps a
			// delegate to this controller until Dispose unregisters it.
			m_ParentMobilizer = parentMobilizer;

			RegisterForEventNotification( m_ParentMobilizer.EventHubKey );
		} 
		#endregion

		#region Public Methods

		#region Add Link Methods

		#region AddKOLink Method
		/// <summary>
		/// Adds a knowledge object link to the specified node
		/// </summary>
		/// <param name="linkName">String value containing the description for the new link</param>
		/// <param name="nodeID">String value containing the unique node id</param>
		/// <param name="KOPath">String value containing the path to the knowledge object</param>
		/// <param name="configurationName">String value containing the configuration to activate when the link is launched</param>
		public void AddKOLink( String linkName, String nodeID, String KOPath, String configurationName )
		{
			//Only added the link if the description is unique, and the node and payload configuration are valid
			nodeID = NodeIDTranslation.GetCurrentNodeID(nodeID, m_ParentMobilizer.FileLoader);

			// Requires an active configuration, which is not checked. An unknown node adds nothing
			// and reports nothing.
			IHierarchyNode node = m_ParentMobilizer.KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.FindNode(nodeID);

			if (node != null)
			{
				ILinkCollection linkCollection = node.Details.Links;

				// Link names are unique per node. A duplicate name is ignored rather than
				// replacing the existing link.
				if (linkCollection.IndexOf(linkName) == -1)
				{
					bool fileIsOnWeb;

					// A web address or a rooted path sets the flag. For example, "C:\kos\a.ko" and
					// "\a.ko" are rooted, but "sub\a.ko" is not.
					if (MobilizerFileLoader.IsWebPath(KOPath) || Path.IsPathRooted(KOPath))
					{
						fileIsOnWeb = true;
					}
					else
					{
						fileIsOnWeb = false;
					}

					// Count is passed as the new link's position, so it follows the existing
					// links; with 3 links it gets 3.
					ModelLink linkToAdd = new ModelLink(linkName, KOPath, false, fileIsOnWeb, configurationName,
						   new HierarchyNodeReference(node.ID), linkCollection.Count, null);

					// The link is added before the parts tree node is refreshed, so the refresh
					// shows it. UserInterfaceController must be the concrete
					// UserInterfaceController type; otherwise the as-cast gives null and the call
					// throws after the link has already been added.
					linkCollection.Add(linkToAdd);
					(m_ParentMobilizer.UserInterfaceController as UserInterfaceController).UpdatePartsTreeNode(node);
				}
			}
		}
		#endregion

		#region AddEmailLink Method
		/// <summary>
		/// Adds an email link to the specified node
		/// </summary>
		/// <param name="linkName">String containing the name of the email</param>
		/// <param name="nodeID">String containin the unique identifier of the node</param>
		/// <param name="emailAddress">String containing the email address</param>
		/// <param name="subject">String containing the email subject</param>
		/// <param name="message">String containing the email body message</param>
		public void AddEmailLink( String linkName, String nodeID, String emailAddress, String subject, String message)
		{
			//Only added the link if the name is unique and the node is valid
			nodeID = NodeIDTranslation.GetCurrentNodeID(nodeID, m_ParentMobilizer.FileLoader);

			IHierarchyNode node = m_ParentMobilizer.KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.FindNode(nodeID);
			
			if (node != null)
			{
				ILinkCollection linkCollection = node.Details.Links;

				if (linkCollection.IndexOf(linkName) == -1)
				{
					// Address, subject and message are stored unvalidated; only the name and the
					// node are checked.
					EmailLink linkToAdd = new EmailLink(linkName, emailAddress, subject, message,
						new HierarchyNodeReference(node.ID), linkCollection.Count, null);

					linkCollection.Add(linkToAdd);
					(m_ParentMobilizer.UserInterfaceController as UserInterfaceController).UpdatePartsTreeNode(node);
				}
			}
		}
		#endregion

		#region AddWebLink Method
		/// <summary>
		/// Adds a web link to the specified node
		/// </summary>
		/// <param name="linkName">String containing the name of the link</param>
		/// <param name="nodeID">String containing the unique identifier of the specified node</param>
		/// <param name="webLink">String containing the url</param>
		/// <param name="target">String containing the window target of the link</param>
		public void AddWebLink( String linkName, String nodeID, String webLink, String target)
		{
			//Only added the link if the name is unique and the node is valid
			nodeID = NodeIDTranslation.GetCurrentNodeID(nodeID, m_ParentMobilizer.FileLoader);

			IHierarchyNode node = m_ParentMobilizer.KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.FindNode(nodeID);
			
			if (node != null)
			{
				ILinkCollection linkCollection = node.Details.Links;

				if(linkCollection.IndexOf(linkName) == -1)
				{
					//Check if the weblink is on the internet
					bool callAfterLoadedFromWeb = false;

					if(MobilizerFileLoader.IsWebPath(webLink))
					{
						// Only web addresses are URL-decoded, so %20 becomes a space. Other
						// targets are stored exactly as given.
						webLink = System.Web.HttpUtility.UrlDecode(webLink);
						callAfterLoadedFromWeb = true;
					}

					HtmlLink linkToAdd = new HtmlLink(linkName, webLink, callAfterLoadedFromWeb, target,
						new HierarchyNodeReference(node.ID), linkCollection.Count, null);

					linkCollection.Add(linkToAdd);
					(m_ParentMobilizer.UserInterfaceController as UserInterfaceController).UpdatePartsTreeNode(node);
				}
			}
		}
		#endregion

		#region AddAnimationLink Method
		/// <summary>
		/// Adds an animation link to the specified node
		/// </summary>
		/// <param name="linkName">String value containing the description for the new link</param>
		/// <param name="nodeID">String value containing the unique node id</param>
		/// <param name="animationID">String value containing the unique animation id</param>
		public void AddAnimationLink( String linkName, String nodeID, String animationID )
		{
			//Only added the link if the description is unique, and the node and animation are valid
			nodeID = NodeIDTranslation.GetCurrentNodeID(nodeID, m_ParentMobilizer.FileLoader);

			IHierarchyNode node = m_ParentMobilizer.KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.FindNode(nodeID);
			
			// Looked up before the node check. An unknown animation or node adds nothing and
			// reports nothing.
			bool containsAnimation =
				m_ParentMobilizer.KnowledgeObjectContext.ActiveConfiguration.AnimationManager.KeyFrameDictionaries.ContainsKey(animationID);

			if (node != null)
			{
				if (containsAnimation)
				{
					ILinkCollection linkCollection = node.Details.Links;

					if (linkCollection.IndexOf(linkName) == -1)
					{
						AnimationLink linkToAdd = new AnimationLink(linkName, animationID, new HierarchyNodeReference(node.ID), linkCollection.Count, null);

						linkCollection.Add(linkToAdd);
						(m_ParentMobilizer.UserInterfaceController as UserInterfaceController).UpdatePartsTreeNode(node);
					}
				}
			}
		}
		#endregion

		#region AddSnapshotLink Method
		/// <summary>
		/// Adds a snapshot link to the model its currently active node
		/// </summary>
		/// <param name="linkName">String value containing the description for the new link</param>
		/// <param name="nodeID">String value containing the unique node id</param>
		/// <param name="snapshotID">String value containing the unique snapshot id</param>
		public void AddSnapshotLink(string linkName, string nodeID, string snapshotID, double transitionTime)
		{
			//Only added the link if the description is unique, and the node and snapshot are valid
			nodeID = NodeIDTranslation.GetCurrentNodeID(nodeID, m_ParentMobilizer.FileLoader);

			IHierarchyNode node = m_ParentMobilizer.KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.FindNode(nodeID);

			// A snapshot counts as present when the manager returns a name for its ID.
			bool containsSnapshot = (m_ParentMobilizer.KnowledgeObjectContext.ActiveConfiguration.SnapshotManager.GetSnapshotName(snapshotID) != null);

			if (node != null)
			{
				if (containsSnapshot)
				{
					ILinkCollection linkCollection = node.Details.Links;

					if (linkCollection.IndexOf(linkName) == -1)
					{
						// Negative times clamp to zero: -1.5 becomes 0.0, while 2.0 stays 2.0. NaN
						// is not less than zero, so it passes through unchanged.
						SnapshotLink linkToAdd = new SnapshotLink(linkName, snapshotID,
							(transitionTime < 0.0) ? 0.0 : transitionTime, new HierarchyNodeReference(node.ID), linkCollection.Count, null);

						linkCollection.Add(linkToAdd);
						(m_ParentMobilizer.UserInterfaceController as UserInterfaceController).UpdatePartsTreeNode(node);
					}
				}
			}
		}
		#endregion

		#endregion

		#endregion

		#region Private Methods
		#region Dispose Method

		public void Dispose()
		{
			// A new delegate for the same method and instance compares equal to the one
			// registered, so it removes that registration.
			UnregisterForEventNotification(m_ParentMobilizer.EventHubKey);
		}

		#endregion
		#endregion

		#region Event Handlers
		#region OpenLinkHandler

		private void OpenLinkHandler(object sender, OpenLink.Arguments arguments)
		{
            // With no subscribers the launch is dropped; name and address are read from the link
            // at the moment of launch.
            if (LinkLaunched != null)
            {
                LinkLaunched(this, new LinkLaunchedArguments(arguments.ValueObject.Link.Name,
                    arguments.ValueObject.Link.FileName,
                    new LinkProperties(arguments.ValueObject.Link, m_ParentMobilizer)));
            }
		}

		#endregion
		#endregion

		#region Helper Methods
		#region RegisterForEventNotification
		internal void RegisterForEventNotification(object eventHubKey)
		{
			// If no hub exists for the key, nothing is registered and LinkLaunched never fires.
			EventHub eventHub = EventHubController.Instance[eventHubKey];

			if (eventHub != null)
			{
                eventHub.RegisterAsListenerForEvent( typeof( OpenLink ), new OpenLink.OpenLinkDelegate( OpenLinkHandler ) );
			}
		}
		#endregion

		#region UnregisterForEventNotification
		internal void UnregisterForEventNotification(object eventHubKey)
		{
			// Mirrors the registration; a missing hub means there is nothing to remove.
			EventHub eventHub = EventHubController.Instance[eventHubKey];

			if (eventHub != null)
			{
                eventHub.UnRegisterAsListenerForEvent( typeof( OpenLink ), new OpenLink.OpenLinkDelegate( OpenLinkHandler ) );
			}
		}
		#endregion
		#endregion
	}
	#endregion

    /// <summary>
    /// COM-visible view over one link. Every property reads the link on each access, so values are
    /// never stale copies.
    /// </summary>
    [Guid( "1547A818-B5FA-4cf5-B611-B033373AFD08" )]
    [ClassInterface( ClassInterfaceType.None )]
    public class LinkProperties : ILinkProperties
    {
        private Mobilizer m_ParentMobilizer = null;
        private ILink m_Link;

        #region Private Properties

        protected IKnowledgeObjectContext Context
        {
            get
            {
                Precondition.Check(m_ParentMobilizer != null, "Null Mobilizer Control reference");
                return m_ParentMobilizer.KnowledgeObjectContext;
            }
        }

        #endregion

        public string Address
        {
            get
            {
                return m_Link.FileName;
            }
        }

        public string Name
        {
            get
            {
                return m_Link.Name;
            }
        }

        public string AssociatedNodeID
        {
            get
            {
                return m_Link.NodeReference.ReferenceID;
            }
        }

        public LinkType Type
        {
            get
            {
                // Link types without a case below are reported as Other.
                LinkType returnType = LinkType.Other;

                switch (m_Link.Type)
                {
                    case RallaLia.Extensibility.KnowledgeObject.LinkType.RALLALIA:
                        returnType = LinkType.RALLALIA;
                        break;
                    case RallaLia.Extensibility.KnowledgeObject.LinkType.EMAIL:
                        returnType = LinkType.Email;
                        break;
                    case RallaLia.Extensibility.KnowledgeObject.LinkType.WEB:
                        returnType = LinkType.Web;
                        break;
                    case RallaLia.Extensibility.KnowledgeObject.LinkType.OTHER:
                        returnType = LinkType.Other;
                        break;
                    case RallaLia.Extensibility.KnowledgeObject.LinkType.ANIMATION:
                        returnType = LinkType.Animation;
                        break;
                    case RallaLia.Extensibility.KnowledgeObject.LinkType.SNAPSHOT:
                        returnType = LinkType.Snapshot;
                        break;
                }

                return returnType;
            }
        }

        public string Target
        {
            get
            {
                // Only web links have a target. The cast assumes every link of type WEB is an
                // HtmlLink.
                if( Type == LinkType.Web )
                {
                    return ( ( HtmlLink ) m_Link ).Target;
                }

                return string.Empty;
            }
        }

        internal LinkProperties( ILink link, Mobilizer parentMobilizer )
        {
            // Only the parent is checked. A null link fails later, at the first property read.
            Precondition.Check( parentMobilizer != null, "Illegal to create CameraManipulator with a null Mobilizer parent." );

            m_ParentMobilizer = parentMobilizer;
            m_Link = link;
        }

        public void Open()
        {
            // Get the original KO's web path
            string fileSeparator = Path.DirectorySeparatorChar.ToString();
            // Uri needs an absolute address, so a relative knowledge-object path throws here. http
            // and https use "/" as the separator; everything else the system's ("\" on Windows).
            Uri koPath = new Uri( m_ParentMobilizer.KnowledgeObjectContext.KnowledgeObject.KnowledgeObjectWebPath );

            if( koPath.Scheme.Equals( Uri.UriSchemeHttp ) || koPath.Scheme.Equals( Uri.UriSchemeHttps ) )
            {
                fileSeparator = "/";
            }

            // Keeps everything up to and including the last separator. For example,
            // "C:\kos\main.ko" gives "C:\kos\". With no separator, LastIndexOf returns -1, plus 1
            // gives 0, so the result is empty.
            string parentKOFile = m_ParentMobilizer.KnowledgeObjectContext.KnowledgeObject.KnowledgeObjectWebPath.Substring( 0, m_ParentMobilizer.KnowledgeObjectContext.KnowledgeObject.KnowledgeObjectWebPath.LastIndexOf( fileSeparator ) + 1 );

            //Add in the eventargs to pass the message along to the event handler	
            OpenLink.Arguments.Values eventValues = new OpenLink.Arguments.Values( m_Link, parentKOFile );
            // Raised through the hub, not handled directly, so every OpenLink listener receives
            // it, including LinkController.OpenLinkHandler, which fires LinkLaunched.
            OpenLink.Arguments eventArguments = new OpenLink.Arguments( eventValues );

            //Call the event handler
            EventHubController.Instance[ m_ParentMobilizer.EventHubKey ].Events[ typeof( OpenLink ) ].Invoke( this, eventArguments );
        }
    }

    #region LinkLaunchedArguments Class
    /// <summary>
    /// This class contains all of the information about a launched link
    /// </summary>
    [ClassInterface( ClassInterfaceType.AutoDual )]
    public class LinkLaunchedArguments
    {
        #region Constructor

        /// <summary>
        /// Name and address are copied at launch time. The properties object still reads the live
        /// link.
        /// </summary>
        internal LinkLaunchedArguments( String name, String address, LinkProperties linkProperties )
        {
            m_Name = name;
            m_Address = address;
            m_LinkProperties = linkProperties;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// The display name of the link
        /// </summary>
        public String Name
        {
            get
            {
                return m_Name;
            }
        }

        /// <summary>
        /// The address of the link
        /// </summary>
        public String Address
        {
            get
            {
                return m_Address;
            }
        }

        /// <summary>
        /// The link properties
        /// </summary>
        public LinkProperties LinkProperties
        {
            get
            {
                return m_LinkProperties;
            }
        }
        #endregion

        #region Private Members

        private String m_Name;
        private String m_Address;
        private LinkProperties m_LinkProperties;

        #endregion
    }
    #endregion
}
