/*
 * Static helpers that find and remove part links in the active configuration's hierarchy, plus the
 * schema and upgrade stylesheets that LinkDataLoader uses to read link files. Every lookup goes
 * through RetrieveNodeLinksThatMatchPredicate, which scans all nodes and groups the matching links
 * by node. The animation and snapshot variants match on link type and on a FileName equal to the
 * given ID. The Remove methods first gather the matches, then pass the flat list to
 * DeletePartLinks, which removes each link from its node and raises LinksDeleted once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.XPath;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using Hierarchy = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;

namespace RallaLia.PKM.Framework.ObjectManagement.LinkManagement
{
    public class LinkDataManager
    {
        public const string DataReferenceType       = "link";
        public const string LINK_XML_NAME           = "links";
        /// <summary>
        /// Names of resources embedded in this assembly; PrepareTransformCollections loads the
        /// stylesheets by these names.
        /// </summary>
        public static readonly string SchemaLocation = "RallaLia.PKM.Framework.Resources.Schemas.Link.links.xsd";

        private static readonly Version Version1_1 = new Version( "1.1" );
        private static readonly string LinkTransformStylesheet1_1 = "RallaLia.PKM.Framework.Resources.Schemas.Link.links.xslt";

        private static readonly System.Version Version4_0 = new System.Version("4.0");
        private static readonly string LinkTransformStylesheet4_0 = "RallaLia.PKM.Framework.Resources.Schemas.Link.Links4_0.xslt";

        /// <summary>
        /// All matches are gathered before any are deleted, so the node link lists stay unchanged
        /// while RetrieveNodeLinksThatMatchPredicate iterates over them; removal happens only in
        /// phase 2.
        /// </summary>
        public static void RemoveAnimationFromPartLinks( string animationID, IKnowledgeObjectContext context, EventHub eventHub, object sender )
        {
            // Phase 1
            IDictionary<IHierarchyNode, IList<ILink>> nodeLinksMatchingPredicate = RetrieveNodeLinksWithAnimationInUse( animationID, context );

            List<ILink> links = new List<ILink>();
            foreach( KeyValuePair<IHierarchyNode, IList<ILink>> keyValuePair in nodeLinksMatchingPredicate )
            {
                links.AddRange( keyValuePair.Value );
            }

            // Phase 2
            DeletePartLinks( links, context, eventHub, sender );
        }

        /// <summary>
        /// Uses the same two phases as RemoveAnimationFromPartLinks, matching Snapshot links whose
        /// FileName equals snapshotID.
        /// </summary>
        public static void RemoveSnapshotFromPartLinks( string snapshotID, IKnowledgeObjectContext context, EventHub eventHub, object sender )
        {
            // Phase 1
            IDictionary<IHierarchyNode, IList<ILink>> nodeLinksMatchingPredicate = RetrieveNodeLinksWithSnapshotInUse( snapshotID, context );

            List<ILink> links = new List<ILink>();
            foreach( KeyValuePair<IHierarchyNode, IList<ILink>> keyValuePair in nodeLinksMatchingPredicate )
            {
                links.AddRange( keyValuePair.Value );
            }

            // Phase 2
            DeletePartLinks( links, context, eventHub, sender );
        }

        /// <summary>
        /// Each link must name a node and have no hotspot. The node is found again through GetNode
        /// in the active configuration, and the link is removed at its IndexOf position, which must
        /// not be -1. LinksDeleted fires once with the whole list after all removals, and does not
        /// fire for an empty list.
        /// </summary>
        public static void DeletePartLinks( IList<ILink> partLinks, IKnowledgeObjectContext context, EventHub eventHub, object sender )
        {
            Precondition.ArgumentNotNull( partLinks, "partLinks" );
            Precondition.ArgumentNotNull( context, "context" );
            Precondition.ArgumentNotNull( eventHub, "eventHub" );

            bool deletedHotspotLink = false;

            foreach( ILink link in partLinks )
            {
                Invariant.ObjectNotNull( link.NodeReference, "link.NodeReference" );
                Invariant.Check( link.Hotspot == null, "Attempt to delete a hotspot link" );

                // Set on the first pass through the loop, so it is true exactly when partLinks has
                // at least one element.
                deletedHotspotLink = true;

                IHierarchyNode containingNode = GetNode( link.NodeReference.ReferenceID, context );

                int linkIndex = containingNode.Details.Links.IndexOf( link );
                Invariant.Check( linkIndex != -1, "selectedLink was not found in the corresponding part" );

                containingNode.Details.Links.RemoveAt( linkIndex );
            }

            if( deletedHotspotLink )
            {
                eventHub.Events[typeof( LinksDeleted )]
                        .Invoke( sender, new LinksDeleted.Arguments( new LinksDeleted.Arguments.Values( partLinks ) ) );
            }
        }

        public static IHierarchyNode GetNode( string nodeId, IKnowledgeObjectContext context )
        {
            Precondition.ArgumentNotNull( nodeId, "nodeId" );
            Precondition.ArgumentNotEmpty( nodeId, "nodeId" );
            Precondition.ArgumentNotNull( context, "context" );

            // Searches only the active configuration, which may differ from the configuration a
            // loader wrote into.
            return context.ActiveConfiguration.HierarchyDataManager.FindNode( nodeId );
        }

        /// <summary>
        /// Returns each matching node's name once, however many of its links match, in the
        /// dictionary's enumeration order.
        /// </summary>
        public static List<string> RetrieveNodeLinkNamesWithAnimationInUse( string animationID, IKnowledgeObjectContext context )
        {
            Precondition.ArgumentNotNull( context, "context" );

            IDictionary<IHierarchyNode, IList<ILink>> nodesHavingLinksMatchingDelegate = RetrieveNodeLinksWithAnimationInUse( animationID, context );

            // The capacity is the number of matching nodes, because each node adds exactly one
            // name.
            List<string> result = new List<string>( nodesHavingLinksMatchingDelegate.Keys.Count );

            foreach( IHierarchyNode currentNode in nodesHavingLinksMatchingDelegate.Keys )
            {
                result.Add( currentNode.Name );
            }

            return result;
        }

        public static List<string> RetrieveNodeLinkNamesWithSnapshotInUse( string snapshotID, IKnowledgeObjectContext context )
        {
            Precondition.ArgumentNotNull( context, "context" );

            IDictionary<IHierarchyNode, IList<ILink>> nodesHavingLinksMatchingDelegate = RetrieveNodeLinksWithSnapshotInUse( snapshotID, context );

            List<string> result = new List<string>( nodesHavingLinksMatchingDelegate.Keys.Count );

            foreach( IHierarchyNode currentNode in nodesHavingLinksMatchingDelegate.Keys )
            {
                result.Add( currentNode.Name );
            }

            return result;
        }

        public static IDictionary<IHierarchyNode, IList<ILink>> RetrieveNodeLinksWithSnapshotInUse( string snapshotID, IKnowledgeObjectContext context )
        {
            return RetrieveNodeLinksThatMatchPredicate( context, delegate( ILink l ) { 
				// Null entries in a node's link list never match, so the predicate is safe to call
				// on every slot.
				return l != null && l.Type == LinkType.SnapshotLink && l.FileName == snapshotID; } );
        }

        static IDictionary<IHierarchyNode, IList<ILink>> RetrieveNodeLinksWithAnimationInUse( string animationID, IKnowledgeObjectContext context )
        {
            return RetrieveNodeLinksThatMatchPredicate( context, delegate( ILink l ) { 
				return l != null && l.Type == LinkType.AnimationLink && l.FileName == animationID; } );
        }

        /// <summary>
        /// Returns only nodes that have at least one matching link, each mapped to its matching
        /// links in list order. Nodes with no Details or no Links list are skipped, and a null node
        /// collection gives an empty result.
        /// </summary>
        static IDictionary<IHierarchyNode, IList<ILink>> RetrieveNodeLinksThatMatchPredicate( IKnowledgeObjectContext context, Predicate<ILink> predicate )
        {
            Precondition.ArgumentNotNull( context, "context" );

            Dictionary<IHierarchyNode, IList<ILink>> result = new Dictionary<IHierarchyNode, IList<ILink>>();

            IHierarchyDataManager hierarchyManager = context.ActiveConfiguration.HierarchyDataManager;

            IHierarchyNodeCollection allNodes = hierarchyManager.HierarchyRoot.Collect( Hierarchy.NodeCollector.Selector.AllNodes );
            if( allNodes == null )
            {
                return result;
            }

            foreach( IHierarchyNode currentNode in allNodes.Values )
            {
                // Handle situation where node could have null details (seems to occur on documents upgraded from 1.0.1
                if( currentNode != null && currentNode.Details != null && currentNode.Details.Links != null )
                {
                    for( int j = 0; j < currentNode.Details.Links.Count; ++j )
                    {
                        ILink currentLink = currentNode.Details.Links[j];

                        if( predicate( currentLink ) )
                        {
                            if( !result.ContainsKey( currentNode ) )
                            {
                                result.Add( currentNode, new List<ILink>() );
                            }

                            result[currentNode].Add( currentLink );
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the upgrade stylesheets that a document of the given version needs, loaded from
        /// embedded resources, with the 1.1 stylesheet before the 4.0 one. For example, version 1.0
        /// gets both, 2.0 gets only the 4.0 stylesheet, and 4.0 or later gets an empty list.
        /// </summary>
        internal static ArrayList PrepareTransformCollections( System.Version versionToBeLoaded )
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            ArrayList result = new ArrayList();

            // Update version 1.0 by applying our transformation stylesheet
            if( versionToBeLoaded < Version1_1 )
            {
                XPathDocument transform1_1 = new XPathDocument( assembly.GetManifestResourceStream( LinkTransformStylesheet1_1 ) );
                result.Add( transform1_1 );
            }

            if( versionToBeLoaded < Version4_0 )
            {
                XPathDocument transform4_0 = new XPathDocument( assembly.GetManifestResourceStream( LinkTransformStylesheet4_0 ) );
                result.Add( transform4_0 );
            }

            return result;
        }
    }
}
