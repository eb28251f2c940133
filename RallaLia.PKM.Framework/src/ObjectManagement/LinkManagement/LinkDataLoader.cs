/*
 * Reads link metadata from a stream and turns each Link element into a typed link object, after
 * MetadataTranslator has upgraded the metadata and checked it against the link schema. The public
 * LoadData and CopyData both lead into the private LoadData, which runs ExtractLinkData, then
 * AddLinksIntoHierarchy, then AddLinksIntoCalloutManager, in that order. A link with a node
 * reference is appended to that hierarchy node's link list and given a new interaction number. A
 * link with a hotspot is handed to the callout manager in a dictionary keyed by hotspot ID.
 * AddLinksIntoHierarchy reads m_CurrentConfiguration, which the public LoadData sets before it
 * loads anything.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Xml.XPath;
using System.Globalization;
using Mvp.Xml.Common;
using Mvp.Xml.Common.XPath;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using Hierarchy   = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using Precondition     = RallaLia.PKM.Diagnostics.Precondition;
using Invariant        = RallaLia.PKM.Diagnostics.Invariant;

namespace RallaLia.PKM.Framework.ObjectManagement.LinkManagement
{
	/// <summary>
	/// The prefix and URI passed to the base constructor are the ones every XPath query in
	/// ExtractLinkData writes as the links: prefix.
	/// </summary>
	public class LinkDataLoader:
        BaseDataLoader
	{
        /// <summary>
        /// Link type names, compared case-sensitively with the value attribute of a Link's Type
        /// element in ExtractLinkData; each one selects a single link class there.
        /// </summary>
        public const string LINK_TYPE_RALLALIA = "RALLALIA";
        public const string LINK_TYPE_EMAIL = "Email";
        public const string LINK_TYPE_OTHER = "Other";
        public const string LINK_TYPE_HTML = "Html";
        public const string LINK_TYPE_ANIMATION = "Animation";
        public const string LINK_TYPE_SNAPSHOT = "Snapshot";

        /// <summary>
        /// Every element name in the XPath queries below is qualified with this prefix, which the
        /// base constructor binds to the URI on the next line.
        /// </summary>
        private const string LINK_NAMESPACE_PREFIX = "links";
        private const string LINK_NAMESPACE_URI = "urn:rallalia:pkm:links";

        private const string XPATH_DESCENDANT_STRING = "descendant::links:";
        private const string XPATH_CHILD_STRING = "child::links:";

        private const string XML_TAG_LINKS = "Links";
        private const string XML_TAG_LINK = "Link";
        private const string XML_TAG_NAME = "Name";
        private const string XML_TAG_VALUE = "Value";
        private const string XML_TAG_FILE_NAME = "FileName";
        private const string XML_TAG_NODE_REFERENCE = "NodeReference";
        private const string XML_TAG_HOTSPOT = "HotspotReference";
        private const string XML_TAG_TYPE = "Type";
        private const string XML_TAG_INTERACTION = "Interaction";
        private const string XML_TAG_CONFIGURATION = "Configuration";
        private const string XML_TAG_USE_ABSOLUTE_PATH = "UseAbsolutePath";
        private const string XML_TAG_SCALE = "Scale";
        private const string XML_TAG_TARGET = "Target";
        private const string XML_TAG_SUBJECT = "Subject";
        private const string XML_TAG_MESSAGE = "Message";
        private const string XML_TAG_ANIMATION_LENGTH = "AnimationLength";

        private const string XML_ATTRIBUTE_VALUE = "value";
        private const string XML_ATTRIBUTE_NODE_ID = "hierarchyNodeId";
        private const string XML_ATTRIBUTE_HOTSPOT_ID = "hotspotId";
        private const string XML_ATTRIBUTE_ORDER = "order";

        /// <summary>
        /// Key under which the ID of the failing configuration is stored in Exception.Data before
        /// the public LoadData rethrows.
        /// </summary>
        private static readonly string ConfigurationExceptionDataKey = "[LinkDataLoader] Configuration";

		#region constructors

		public LinkDataLoader( object tag, IKnowledgeObjectContext context )
			: base( tag, context, LINK_NAMESPACE_PREFIX, LINK_NAMESPACE_URI )
		{
		}

		#endregion

        #region IDataLoader Members

        /// <summary>
        /// Full load: unlike CopyData, this keeps links that have only a hotspot, and it keeps
        /// Animation and Snapshot links as well as part links.
        /// </summary>
        public void LoadData( Stream metadataStream, IKnowledgeObjectConfiguration configuration, ConfigurationProperties configurationProperties )
        {
            Precondition.ArgumentNotNull( metadataStream, "metadataStream" );
            Precondition.ArgumentNotNull( configuration, "configuration" );
            Precondition.ArgumentNotNull( configurationProperties, "configurationProperties" );

            try
            {
                // This must be set before the private LoadData call, because AddLinksIntoHierarchy
                // looks up target nodes in this configuration's hierarchy.
                m_CurrentConfiguration = configuration;

                // LinkDataManager supplies the validation schema and the upgrade stylesheets for
                // the stored version; PrepareTransformCollections shows which stylesheets a given
                // version gets.
                StringCollection schemas = new StringCollection();
                schemas.Add( LinkDataManager.SchemaLocation );

                XPathDocument linkDataDocument =
                    MetadataTranslator.RetrieveReadOnlyMetadata(
                    metadataStream,
                    "link",
                    configurationProperties.Version,
                    null,
                    schemas,
                    LinkDataManager.PrepareTransformCollections( configurationProperties.Version ),
                    null );

                // With a null document nothing is loaded: no links are added, no ContextModified
                // event is raised and the callout manager's hotspot data is left as it was.
                if( linkDataDocument != null )
                {
                    LoadData( linkDataDocument, true, true );
                }
            }
            catch( Exception ex )
            {
                // The configuration ID is attached so that handlers further up can tell which
                // configuration failed, and throw; rethrows the same exception with its stack
                // trace intact.
                ex.Data.Add( ConfigurationExceptionDataKey, configuration.ID );
                throw;
            }
        }


		/// <summary>
		/// Loads copied link data into the hierarchy after base.CopyData has run. It keeps only
		/// links that name a hierarchy node and drops all Animation and Snapshot links.
		/// </summary>
		public override void CopyData( Stream metadataStream, IKnowledgeObjectConfiguration configuration, ConfigurationProperties properties )
		{
            base.CopyData( metadataStream, configuration, properties );

            // A NullReferenceException or ArgumentNullException raised while loading is shown in a
            // message box and swallowed, so CopyData returns normally. Any other exception
            // propagates to the caller.
            try
			{
                StringCollection schemas = new StringCollection();
                schemas.Add( LinkDataManager.SchemaLocation );

                XPathDocument linkDataDocument =
					MetadataTranslator.RetrieveReadOnlyMetadata(
						metadataStream,
						"link",
						properties.Version,
						null,
						schemas,
						LinkDataManager.PrepareTransformCollections(properties.Version),
						null);

                if (linkDataDocument != null)
				{
                    // The flags false, false skip links that have no node reference and skip every
                    // Animation and Snapshot link.
                    LoadData( linkDataDocument, false, false );
				}
			}
			catch( NullReferenceException empty )
			{
                System.Windows.Forms.MessageBox.Show( "Reference Mapping: missing attribute" + Environment.NewLine + empty.Message,
                    System.Windows.Forms.Application.ProductName, 
                    System.Windows.Forms.MessageBoxButtons.OK, 
                    System.Windows.Forms.MessageBoxIcon.Asterisk );
            }
			catch( ArgumentNullException argument )
			{
                System.Windows.Forms.MessageBox.Show( "Reference Mapping: missing attribute value" + Environment.NewLine + argument.Message, 
                    System.Windows.Forms.Application.ProductName, 
                    System.Windows.Forms.MessageBoxButtons.OK, 
                    System.Windows.Forms.MessageBoxIcon.Asterisk );
            }
		}
        #endregion

        #region helper methods

        /// <summary>
        /// Shared by both public entry points; the two flags are passed unchanged to
        /// ExtractLinkData.
        /// </summary>
        private void LoadData( XPathDocument linkDataDocument, bool loadHotspotLinks, bool loadConfigurationSpecificLinks )
        {
            Precondition.ObjectNotNull( linkDataDocument, "linkDataDocument" );

            LinkCollection collectionOfLinks = ExtractLinkData( linkDataDocument, loadHotspotLinks, loadConfigurationSpecificLinks );
            // The hierarchy and the callout manager each check that a link has a node reference or
            // a hotspot, but not both.
            AddLinksIntoHierarchy(collectionOfLinks);
            // Hotspot-specific links get added into the Callout Manager later, when the
            // app has loaded all callouts.
            AddLinksIntoCalloutManager( collectionOfLinks );
        }

        /// <summary>
        /// Puts every extracted link that has a hotspot into a dictionary keyed by the hotspot's ID
        /// and assigns the whole dictionary to the callout manager, replacing what it held before.
        /// When no link has a hotspot, an empty dictionary is still assigned. If two links name the
        /// same hotspot ID, Dictionary.Add throws ArgumentException.
        /// </summary>
        void AddLinksIntoCalloutManager( LinkCollection collectionOfLinks )
        {
            ICalloutManager calloutManager = m_KnowledgeObjectContext.CalloutManager;
            Invariant.ObjectNotNull( calloutManager, "calloutManager" );

            Dictionary<Guid, ILink> addLinksToHotspots = new Dictionary<Guid, ILink>();

            foreach( ILink curLink in collectionOfLinks.Values )
            {
                if( curLink.Hotspot != null )
                {
                    Invariant.Check( curLink.NodeReference == null, "Link has both a part and a hotspot reference" );

                    addLinksToHotspots.Add( curLink.Hotspot.ID, curLink );
                }
            }

            calloutManager.HotspotLinkInitializationData = addLinksToHotspots;
        }

		/// <summary>
		/// Appends each link that has a node reference to the link list of the matching node in
		/// m_CurrentConfiguration's hierarchy, then raises ContextModified. All nodes are collected
		/// once at the start and looked up by reference ID. A link whose node is not found is
		/// dropped without error.
		/// </summary>
		private void AddLinksIntoHierarchy(LinkCollection collectionOfLinks)
		{
			try
			{
                IHierarchyNodeCollection curNodeCollection = m_CurrentConfiguration.HierarchyDataManager.HierarchyRoot.Collect( Hierarchy.NodeCollector.Selector.AllNodes );
                // if a Link file doesn't contain any link data, then there won't be any part nodes to look up.
                foreach( Link curLinkInformation in collectionOfLinks.Values )
                {
                    if( curLinkInformation.NodeReference != null )
                    {
                        Invariant.Check( curLinkInformation.Hotspot == null, "Link has both a part and a hotspot reference" );

                        IHierarchyNode targetNode = curNodeCollection.GetByKey( curLinkInformation.NodeReference.ReferenceID );

                        // Multiple rallalia files can refer to feature links in the same collection.
                        if( targetNode != null )
                        {
                            // Set the 'interaction' of the current link	
                            // Start at 0 (zero) to see whether any Links appear after this one with the same 'interaction' value.
                            // The strategy now will be to set the <interaction> to a unique value based on what is already in the part.
                            // So find any currently existing links defined in the part and set <interaction> to the value one greater than the
                            // largest value.
                            int interaction = 0;
							
                            string linkName = curLinkInformation.Name;
						    
                            // loop until we find a value for "interaction" that hasn't been used already
                            bool bIsUniqueInteractionValue = true;
                            // Finds the smallest interaction number that no link already on the
                            // node uses. The scan restarts after each increment because existing
                            // links are in no set order. For example, with existing interactions
                            // 3, 0, 1: 0 matches so it becomes 1, 1 matches so it becomes 2, and 2
                            // matches nothing, so the link gets 2.
                            do
                            {
                                bIsUniqueInteractionValue = true;
                                foreach( Link hotspotLink in targetNode.Details.Links.Values )
                                {
                                    if( interaction == hotspotLink.Interaction )
                                    {
                                        bIsUniqueInteractionValue = false;
                                        interaction++;
                                        break;
                                    }
                                }
                            }
                            while( !bIsUniqueInteractionValue );

                            // This replaces the Interaction parsed from the file's order
                            // attribute. Each link joins targetNode's list before the next link is
                            // checked, so two links for the same node always get different
                            // numbers.
                            curLinkInformation.Interaction  = interaction;
                            curLinkInformation.Name = linkName;
                        
                            // add the new link into the correct HierarchyNode
                            targetNode.Details.Links.Add( curLinkInformation );	
                        }
                    }
                }

                // now that all the links are in place, notify that link data manager has changed if appropriate.
                if( collectionOfLinks.Count > 0 )
                {
                    // Raised whenever at least one link was extracted, even if none of them found
                    // a target node. No event is raised when there is no hub for EventHubKey.
                    EventHub eventHub = EventHubController.Instance[EventHubKey];
                    if( eventHub != null )
                    {
                        eventHub.Events[typeof( ContextModified )].Invoke( this, new ContextModified.Arguments( new ContextModified.Arguments.Values( m_KnowledgeObjectContext, true ) ) );
                    }
                }
			}
			catch(InvalidCastException error)
			{
                // An InvalidCastException is shown in a message box and not rethrown; it can come
                // from a link that is not a Link in either foreach cast. Links added before the
                // failure stay in their nodes.
                System.Windows.Forms.MessageBox.Show("LinkDataManager.SaveCopiedData: " + error.Message);
			}
		}
		
        /// <summary>
        /// Walks every links:Link under the root links:Links element and builds one typed link for
        /// each element it keeps. A Link is kept when it has a node reference or
        /// extractHotspotLinks is true. An Animation or Snapshot link is also kept only when
        /// extractConfigurationSpecificLinks is true. XPathNavigator.GetAttribute returns an empty
        /// string for a missing attribute, so an absent numeric or boolean attribute fails to parse
        /// rather than taking a default.
        /// </summary>
        private LinkCollection ExtractLinkData( XPathDocument linkDataDocument, bool extractHotspotLinks, bool extractConfigurationSpecificLinks )
        {
            Precondition.Check(
                linkDataDocument != null, "ExtractCalloutData: linkDataDocument cannot be null." );

            LinkCollection result = new LinkCollection();

            XPathNavigator navigatorRoot = linkDataDocument.CreateNavigator();

            XPathNodeIterator linkNodes =
                XPathCache.Select(
                    "child::" + LINK_NAMESPACE_PREFIX + ":" + XML_TAG_LINKS + "/" + LINK_NAMESPACE_PREFIX + ":" + XML_TAG_LINK,
                    navigatorRoot, NamespaceManager );

            while( linkNodes.MoveNext() )
            {
                // Name is mandatory
                XPathNodeIterator nameNodes = XPathCache.Select( "child::" + LINK_NAMESPACE_PREFIX + ":" + XML_TAG_NAME, linkNodes.Current, NamespaceManager );
                // Only the first Name child is read; any further Name children are ignored.
                bool success = nameNodes.MoveNext();
                Precondition.Check( success, "Link.Name is missing." );
                string linkName = nameNodes.Current.GetAttribute( XML_ATTRIBUTE_VALUE, "" );

                // Value is mandatory
                nameNodes = XPathCache.Select( "child::" + LINK_NAMESPACE_PREFIX + ":" + XML_TAG_VALUE + "/" + LINK_NAMESPACE_PREFIX + ":" + XML_TAG_FILE_NAME, linkNodes.Current, NamespaceManager );
                success = nameNodes.MoveNext();
                Precondition.Check( success, "Link.Value.FileName is missing." );
                string linkFileName = nameNodes.Current.GetAttribute( XML_ATTRIBUTE_VALUE, "" );

                // Node Reference (old style) is the Id of the node that contains the Link
                HierarchyNodeReference nodeReference = null;

                nameNodes = XPathCache.Select( "child::" + LINK_NAMESPACE_PREFIX + ":" + XML_TAG_NODE_REFERENCE, linkNodes.Current, NamespaceManager );

                if( nameNodes.MoveNext() )
                {
                    string referenceId = nameNodes.Current.GetAttribute( XML_ATTRIBUTE_NODE_ID, "" );
                    string node_value  = nameNodes.Current.GetAttribute( XML_ATTRIBUTE_VALUE, "" );

                    // A NodeReference element with no hierarchyNodeId, or an empty one, counts as
                    // having no reference, which makes the link a hotspot-only link.
                    nodeReference = string.IsNullOrEmpty( referenceId ) ? null : new HierarchyNodeReference( referenceId );
                }

                // If we need hotspot links or this is a part link, load it
                if( nodeReference != null || extractHotspotLinks )
                {
                    // Other data
                    nameNodes = XPathCache.Select( "child::" + LINK_NAMESPACE_PREFIX + ":" + XML_TAG_TYPE, linkNodes.Current, NamespaceManager );
                    success  = nameNodes.MoveNext();
                    Precondition.Check( success, "Link.Type is missing." );
                    string linkType = nameNodes.Current.GetAttribute( XML_ATTRIBUTE_VALUE, "" );

                    // get link interaction
                    nameNodes = XPathCache.Select("child::" + LINK_NAMESPACE_PREFIX + ":" + XML_TAG_INTERACTION, linkNodes.Current, NamespaceManager);
                    success = nameNodes.MoveNext();
                    Precondition.Check( success, "Link.Interaction is missing." );
                    // int.Parse uses the current culture and throws FormatException when order is
                    // missing (an empty string) or is not an integer. For links placed in the
                    // hierarchy this value is replaced later.
                    int linkInteraction = int.Parse( nameNodes.Current.GetAttribute( XML_ATTRIBUTE_ORDER, "" ) ); 
                    string linkInteractionValue = nameNodes.Current.GetAttribute( XML_ATTRIBUTE_VALUE, "" );

                    // handle optional properties
                    nameNodes = XPathCache.Select( "child::" + LINK_NAMESPACE_PREFIX + ":" + XML_TAG_CONFIGURATION, linkNodes.Current, NamespaceManager );
                    string configuration = null;
                    if( nameNodes.MoveNext() )
                    {
                        configuration = nameNodes.Current.GetAttribute( XML_ATTRIBUTE_VALUE, "" );
                    }

                    nameNodes = XPathCache.Select( "child::" + LINK_NAMESPACE_PREFIX + ":" + XML_TAG_USE_ABSOLUTE_PATH, linkNodes.Current, NamespaceManager );
                    bool useAbsolutePath = false;
                    if( nameNodes.MoveNext() )
                    {
                        // Convert.ToBoolean accepts only "True" or "False", ignoring case; any
                        // other text, including a missing attribute, throws FormatException.
                        useAbsolutePath = Convert.ToBoolean( nameNodes.Current.GetAttribute( XML_ATTRIBUTE_VALUE, "" ) );
                    }

                    nameNodes = XPathCache.Select( "child::" + LINK_NAMESPACE_PREFIX + ":" + XML_TAG_SCALE, linkNodes.Current, NamespaceManager );
                    bool linkScale = false;
                    if( nameNodes.MoveNext() )
                    {
                        linkScale = Convert.ToBoolean( nameNodes.Current.GetAttribute( XML_ATTRIBUTE_VALUE, "" ) );
                    }

                    nameNodes = XPathCache.Select( "child::" + LINK_NAMESPACE_PREFIX + ":" + XML_TAG_TARGET, linkNodes.Current, NamespaceManager );
                    string linkTarget = null;
                    if( nameNodes.MoveNext() )
                    {
                        linkTarget = nameNodes.Current.GetAttribute( XML_ATTRIBUTE_VALUE, "" );
                    }

                    nameNodes = XPathCache.Select( "child::" + LINK_NAMESPACE_PREFIX + ":" + XML_TAG_SUBJECT, linkNodes.Current, NamespaceManager );
                    string linkSubject = null;
                    if( nameNodes.MoveNext() )
                    {
                        linkSubject = nameNodes.Current.GetAttribute( XML_ATTRIBUTE_VALUE, "" );
                    }

                    nameNodes = XPathCache.Select( "child::" + LINK_NAMESPACE_PREFIX + ":" + XML_TAG_MESSAGE, linkNodes.Current, NamespaceManager );
                    string linkMessage = null;
                    if( nameNodes.MoveNext() )
                    {
                        linkMessage = nameNodes.Current.GetAttribute( XML_ATTRIBUTE_VALUE, "" );
                    }

                    // AnimationLength (if this is an animation link) is the time of the snapshot in ms from the start of the animation.
                    nameNodes = XPathCache.Select( "child::" + LINK_NAMESPACE_PREFIX + ":" + XML_TAG_ANIMATION_LENGTH, linkNodes.Current, NamespaceManager );
                    double animationSnapshotTime = 0.0;
                    if( nameNodes.MoveNext() )
                    {
                        // The invariant culture makes "1500.5" read as 1500.5 on every machine,
                        // whatever the user's decimal separator.
                        animationSnapshotTime = Convert.ToDouble( nameNodes.Current.GetAttribute( XML_ATTRIBUTE_VALUE, "" ), CultureInfo.InvariantCulture );
                    }

                    Hotspot hotspotReference = null;
                    nameNodes = XPathCache.Select( string.Concat( "child::", LINK_NAMESPACE_PREFIX, ":", XML_TAG_HOTSPOT ), linkNodes.Current, NamespaceManager );
                    if( nameNodes.MoveNext() )
                    {
                        string hotspotId = nameNodes.Current.GetAttribute( XML_ATTRIBUTE_HOTSPOT_ID, "" );

                        // new Guid throws FormatException on a malformed ID. Every hotspot is
                        // created as a RectangularHotspot that holds only the ID.
                        hotspotReference = string.IsNullOrEmpty( hotspotId ) ? null : new RectangularHotspot( new Guid( hotspotId ) );
                    }

                    // Animation and Snapshot links are dropped unless configuration-specific links
                    // were requested; links of every other type pass this test.
                    if( extractConfigurationSpecificLinks || ( linkType != LINK_TYPE_ANIMATION && linkType != LINK_TYPE_SNAPSHOT ) )
                    {
                        Link newLink = null;
                        // A Type value that matches none of the six constants leaves newLink null,
                        // so the invariant check below fails instead of the link being skipped
                        // silently.
                        switch( linkType )
                        {
                            case LINK_TYPE_RALLALIA:
                                newLink = new ModelLink( linkName, linkFileName, linkScale, useAbsolutePath, configuration, nodeReference, linkInteraction, hotspotReference );
                                break;
                            case LINK_TYPE_EMAIL:
                                newLink = new EmailLink( linkName, linkFileName, linkSubject, linkMessage, nodeReference, linkInteraction, hotspotReference );
                                break;
                            case LINK_TYPE_HTML:
                                newLink = new HtmlLink( linkName, linkFileName, useAbsolutePath, linkTarget, nodeReference, linkInteraction, hotspotReference );
                                break;
                            case LINK_TYPE_OTHER:
                                newLink = new OtherLink( linkName, linkFileName, useAbsolutePath, nodeReference, linkInteraction, hotspotReference );
                                break;
                            case LINK_TYPE_ANIMATION:
                                newLink = new AnimationLink( linkName, linkFileName, nodeReference, linkInteraction, hotspotReference );
                                break;
                            case LINK_TYPE_SNAPSHOT:
                                // Only snapshot links receive the AnimationLength time, which
                                // stays 0.0 when the element is absent.
                                newLink = new SnapshotLink( linkName, linkFileName, animationSnapshotTime, nodeReference, linkInteraction, hotspotReference );
                                break;
                        }

                        Invariant.ObjectNotNull( newLink, "newLink" );
                        result.Add( newLink );
                    }
                }
            }

            return result;
        }

		#endregion
	}
}
