/*
 * Holds the hierarchy tree of branch and part nodes for one knowledge object context and carries
 * out edits on it: deleting and restoring branches and parts, moving nodes between branches,
 * locking (grouping) branch descendants, and setting visibility, materials, colors, attachments
 * and part transforms. Most tree edits follow one pattern. The grouped ancestors involved are
 * unlocked, the tree is changed, and those ancestors are locked again bottom-up. The result is
 * then announced on the event hub found by EventHubKey, often between SuspendHandling and
 * ResumeHandling. The root arrives through SaveLoadedData, and its DescendantModified
 * notifications are re-raised as NodeChildrenModified, which this manager also hears and turns
 * into ContextModified, except while OperationCounter shows a move in progress. Transform requests
 * from ChangeNodesTransforms are applied parent-first in attachment order and may be bent along
 * active physical constraints and the current keyframes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement;
using RallaLia.PKM.Framework.Selection;
using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.UserInterface.Controls;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;

namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement
{
    /// <summary>
    /// Manages serialization of Hierarchy data
    /// </summary>
    public class HierarchyDataManager : BaseDataManager, IHierarchyDataManager
    {
        #region Public Fields

        /// <summary>
        /// Reference type for the hierarchy data
        /// </summary>
        public const string DataReferenceType = "hierarchy";

        /// <summary>
        /// Message to show when labels cannot be restored properly on Undelete
        /// </summary>
        private static readonly string LabelsNotUpToDateMessage =
            "The values for the labels that you modified " +
            "after deleting the parts and/or assemblies that you are now undoing cannot be restored.";

        /// <summary>
        /// XML element name for hierarchy data; it holds the same text as DataReferenceType.
        /// </summary>
        public const string HIERARCHY_XML_NAME = "hierarchy";

        /// <summary>
        /// Schema location
        /// </summary>
        public static readonly string SchemaLocation =
            "RallaLia.PKM.Framework.Resources.Schemas.Hierarchy.hierarchy.xsd";

        /// <summary>
        /// Each version threshold below pairs with the transform resource that follows it.
        /// PrepareTransformCollections compares with a strict less-than, so a file of exactly 1.1
        /// is past the first threshold and gets the 1.1 transforms instead.
        /// </summary>
        private static readonly Version Version1_1 = new Version("1.1");
        /// <summary>
        /// Embedded XSLT resource name, loaded with GetManifestResourceStream from the executing
        /// assembly; it is used only for files older than 1.1.
        /// </summary>
        private static readonly string Hierarchy10_12_Transform =
            "RallaLia.PKM.Framework.Resources.Schemas.Hierarchy.special_hierarchy10_12.xslt";

        /// <summary>
        /// Upper bound, exclusive, of the range that receives the cleanup transform plus the
        /// 1.1-to-1.2 transform.
        /// </summary>
        private static readonly Version Version2_1 = new Version("2.1");
        private static readonly string Hierarchy11_12_Transform =
            "RallaLia.PKM.Framework.Resources.Schemas.Hierarchy.hierarchy11_12.xslt";

        /// <summary>
        /// Files older than 4.0 also get the 4.0 transform, unless the caller asks for 3.2 output.
        /// </summary>
        private static readonly Version Version4_0 = new Version("4.0");
        private static readonly string HierarchyTransform4_0 =
            "RallaLia.PKM.Framework.Resources.Schemas.Hierarchy.hierarchy4_0.xslt";

        /// <summary>
        /// Added only for versions from 1.1 up to but not including 2.1, and placed ahead of the
        /// 1.1-to-1.2 transform in the list.
        /// </summary>
        private static readonly string CleanMaterialAndHomeLocationTransform =
            "RallaLia.PKM.Framework.Resources.Schemas.Hierarchy.cleanMaterialAndHomeLocation.xslt";
        #endregion

        #region Private Fields

        /// <summary>
        /// Null until SaveLoadedData supplies a tree. It is assigned through HierarchyRoot so that
        /// the DescendantModified subscription follows the current root; Dispose clears the field
        /// directly after tearing the tree down.
        /// </summary>
        private IHierarchyBranchNode m_HierarchyRoot = null;

        /// <summary>
        /// Keeps track of how many nested calls there have been made
        /// for each node operation.
        /// </summary>
        private OperationCounter m_OperationCounter;

        #endregion

        /// <summary>
        /// The root node in the hierarchy tree.
        /// </summary>
        public IHierarchyBranchNode HierarchyRoot
        {
            // The getter throws after disposal, so callers such as GetVisibleNodes and FindNode
            // inherit that check even where they repeat it.
            get
            {
                if (m_IsDisposed)
                    throw new System.ObjectDisposedException(string.Empty);
                else
                    return m_HierarchyRoot;
            }
            set
            {
                // A disposed manager accepts no new root.
                if (m_IsDisposed)
                    throw new System.ObjectDisposedException(string.Empty);

                // A new root must be non-null and parentless, so the setter can never be used to
                // clear the root or to graft a subtree in as the root.
                Precondition.ArgumentNotNull(value, "value");
                Precondition.Check(value.Parent == null,
                    "HierarchyRoot cannot have a parent.");

                // The handler is detached from the old root before the swap, so the old tree stops
                // feeding NodeChildrenModified events into this manager.
                if (m_HierarchyRoot != null)
                {
                    if (m_HierarchyRoot != null)
                    {
                        m_HierarchyRoot.DescendantModified -=
                            new DescendantModifiedEventHandler(RootDescendantModifiedHandler);
                    }
                }

                // The new root is stored before the subscription is made, so any event raised by
                // the new tree already sees it as HierarchyRoot.
                m_HierarchyRoot = value;

                if (m_HierarchyRoot != null)
                {
                    // Only the current root carries RootDescendantModifiedHandler, which re-raises
                    // the change as NodeChildrenModified on the event hub.
                    m_HierarchyRoot.DescendantModified +=
                        new DescendantModifiedEventHandler(RootDescendantModifiedHandler);
                }
            }
        }

        /// <summary>
        /// IDs of branches removed by DeleteBranches, in removal order; UndeleteBranches removes
        /// each restored ID again.
        /// </summary>
        private readonly List<string> m_DeletedBranches = new List<string>();

        public ReadOnlyCollection<string> DeletedBranches
        {
            get
            {
                // AsReadOnly wraps the live list instead of taking a snapshot, so later deletions
                // and undeletions show through a wrapper the caller already holds.
                return m_DeletedBranches.AsReadOnly();
            }
        }

        /// <summary>
        /// Prepares the XSLT transforms that upgrade hierarchy data of the given file version.
        /// </summary>
        /// <param name="currentFileVersion"></param>
        /// <returns></returns>
        internal static ArrayList PrepareTransformCollections(Version currentFileVersion)
        {
            // Same as the two-argument overload with outputFileVersion3_2 false, so the 4.0
            // transform is included for any file older than 4.0.
            return PrepareTransformCollections(currentFileVersion, false);
        }

        /// <summary>
        /// Prepares the XSLT transforms that upgrade hierarchy data of the given file version.
        /// </summary>
        /// <param name="currentFileVersion"></param>
        /// <param name="outputFileVersion3_2">when true, the 4.0 transform is not added</param>
        /// <returns></returns>
        internal static ArrayList PrepareTransformCollections(Version currentFileVersion,
                                                              bool outputFileVersion3_2)
        {
            // Transform sheets are embedded resources of this assembly, loaded by name from the
            // constants above.
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();

            // Transforms are returned in the order they were added. Example: 1.0 gives [10_12,
            // 4_0]; 2.0 gives [clean, 11_12, 4_0]; 3.0 gives [4_0]; 3.0 with outputFileVersion3_2
            // gives an empty list.
            ArrayList transformCollection = new ArrayList();

            // Pre-1.1 files take the single special transform and skip the cleanup step that 1.1
            // files get.
            if (currentFileVersion < Version1_1)
            {
                System.Xml.XPath.XPathDocument transform =
                    new System.Xml.XPath.XPathDocument(assembly.GetManifestResourceStream(Hierarchy10_12_Transform));

                transformCollection.Add(transform);
            }
            else if (currentFileVersion < Version2_1)
            {
                // For 1.1 up to 2.1, the material and home-location cleanup runs before the
                // 1.1-to-1.2 upgrade, because it is added to the list first.
                System.Xml.XPath.XPathDocument cleanXmlTransform =
                    new System.Xml.XPath.XPathDocument(assembly.GetManifestResourceStream(
                                                           CleanMaterialAndHomeLocationTransform));

                transformCollection.Add(cleanXmlTransform);
                System.Xml.XPath.XPathDocument hierarchy11_12Transform =
                    new System.Xml.XPath.XPathDocument(assembly.GetManifestResourceStream(
                                                           Hierarchy11_12_Transform));

                transformCollection.Add(hierarchy11_12Transform);
            }

            // This check stands apart from the chain above, so the 4.0 step is appended after
            // whichever earlier transforms applied; with outputFileVersion3_2 true it is left out.
            if (currentFileVersion < Version4_0 && outputFileVersion3_2 == false)
            {
                System.Xml.XPath.XPathDocument hierarchy4_0Transform =
                    new System.Xml.XPath.XPathDocument(assembly.GetManifestResourceStream(HierarchyTransform4_0));

                transformCollection.Add(hierarchy4_0Transform);
            }

            return transformCollection;
        }

        #region Constructors
        public HierarchyDataManager(object eventHubKey, 
            IKnowledgeObjectContext context)
            : base(eventHubKey, context)
        {
            // One counter object lives for the manager's lifetime; MoveHierarchyNodes raises and
            // lowers its Move count around each move.
            m_OperationCounter = new OperationCounter();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Creates a hierarchy collection.
        /// For best results, use a hierarchy collection to avoid errors.
        /// </summary>
        /// <returns>A hierarchy collection.</returns>
        IHierarchyNodeCollection IHierarchyDataManager.CreateHierarchyCollection()
        {
            // Each call returns a new empty collection; nothing is shared with the tree.
            if (m_IsDisposed)
                throw new System.ObjectDisposedException(string.Empty);
            else
                return new HierarchyNodeCollection();
        }

        /// <summary>
        /// Gets a collection of all visible nodes in the hierarchy.
        /// </summary>
        /// <returns>A collection of visible nodes.</returns>
        public IHierarchyNodeCollection GetVisibleNodes()
        {
            if (m_IsDisposed)
                throw new System.ObjectDisposedException(string.Empty);

            // Only part nodes are enumerated, so branches never appear in the result whatever
            // their own visibility.
            IHierarchyNodeCollection visibleNodes = new HierarchyNodeCollection();

            foreach (IHierarchyNode node in HierarchyRoot.Enumerate(NodeCollector.Selector.PartNodes))
            {
                if (node.Visible)
                    visibleNodes.Add(node);
            }

            return visibleNodes;
        }

        /// <summary>
        /// This function is mainly for undo a Move operation.
        /// </summary>
        /// <param name="nodesToSourceBranches">the key is the node itself, while the value is it's parent before move</param>
        /// <param name="visibilityChangedNodes">nodes used as the key is in the collection</param>
        /// <param name="ungroupedNodes">fired if necessary</param>
        public void UndoMoveHierarchyNodes(
            Hashtable nodesToSourceBranches,
            IHierarchyNodeCollection visibilityChangedNodes,
            ICalloutCollection visibilityChangedCallouts,
            IHierarchyNodeCollection ungroupedNodes,
            bool isVisibleAfterMovement)
        {
            // Reverses a move. Each node goes back to the branch stored as its value, with events
            // fired. Branches that were ungrouped by the move are relocked, the visibility changes
            // made by the move are flipped back, and the visibility of affected callouts is
            // toggled.
            if (m_IsDisposed)
                throw new System.ObjectDisposedException(string.Empty);

            // Handling is suspended for the whole undo so listeners see one batch; ResumeHandling
            // below is sent only when the hub was found here.
            EventHub eventHub = EventHubController.Instance[EventHubKey];
            if (eventHub != null)
            {
                eventHub.Events[typeof(SuspendHandling)].Invoke(this, null);
            }

            IHierarchyNodeCollection movedNodes = new HierarchyNodeCollection();

            // The moved keys are copied first so UpdateImpactedStatus can report them after every
            // node is back in place.
            movedNodes.Add(nodesToSourceBranches.Keys);

            foreach (DictionaryEntry entry in nodesToSourceBranches)
            {
                IHierarchyNode node = entry.Key as IHierarchyNode;
                // The value must be a HierarchyBranchNode. A value of another type becomes null
                // and fails the destination precondition in MoveSingleHierarchyNode.
                HierarchyBranchNode destNode = entry.Value as HierarchyBranchNode;

                //this function is a special case when undoing a move, so we don't need to 
                //check if the node is pre-deleted.
                //also this function calls SetNodesVisibility, so the events have been fired.
                MoveSingleHierarchyNode(node, destNode, true);
            }

            if (ungroupedNodes != null && ungroupedNodes.Count > 0)
            {
                // Relocks branches that the move had ungrouped, firing BranchGrouped but recording
                // no undo action.
                GroupBranches(ungroupedNodes, false, true);
            }

            if (visibilityChangedNodes != null && visibilityChangedNodes.Count > 0)
            {
                // The move had set these nodes to isVisibleAfterMovement, so the opposite value
                // restores them. SetNodesVisibility changes only part nodes whose visibility
                // differs and fires events for those.
                SetNodesVisibility(visibilityChangedNodes.Values, !isVisibleAfterMovement, true);
            }

            if (visibilityChangedCallouts != null && visibilityChangedCallouts.Count > 0)
            {
                foreach (Callout callout in visibilityChangedCallouts)
                {
                    // A toggle, not a set: each callout is assumed to have been flipped once by
                    // the move, so flipping again restores it.
                    callout.IsVisible = !callout.IsVisible;
                }
            }

            if (eventHub != null)
            {
                eventHub.Events[typeof(UpdateImpactedStatus)].
                    Invoke(this, new UpdateImpactedStatus.Arguments(
                                     new UpdateImpactedStatus.Arguments.Values(m_KnowledgeObjectContext, movedNodes)));
            }

            if (eventHub != null)
            {
                // Resume comes before UpdateLeftIcons, so the icon refresh is handled with normal
                // event processing back on.
                eventHub.Events[typeof(ResumeHandling)].Invoke(this, null);
                eventHub.Events[typeof(UpdateLeftIcons)].Invoke(this,
                                                          new UpdateLeftIcons.Arguments(null));
            }
        }

        public IHierarchyNode FindNode(string nodeID)
        {
            if (m_IsDisposed)
                throw new System.ObjectDisposedException(string.Empty);

            // Depth-first search from the root; returns null when no node has the ID.
            return InternalFindNode(HierarchyRoot, nodeID);
        }

        /// <summary>
        /// Separates branches and parts and should only be used for selected nodes.
        /// Child nodes are not extracted from the grouped branch but added.
        /// </summary>
        /// <param name="nodeCollection"></param>
        /// <returns></returns>
        public static IHierarchyNodeCollection GetTopMostGroupedNodes(ICollection nodeCollection)
        {
            // Reduces a selection to movable units. Parts are kept, locked branches are kept
            // whole, and unlocked branches are replaced by all their part descendants. Example:
            // selecting unlocked branch U, which holds parts p1 and p2, yields {p1, p2}.
            IHierarchyNodeCollection nodeList = new HierarchyNodeCollection();

            foreach (HierarchyNodeBase currentNode in nodeCollection)
            {
                if (currentNode is HierarchyPartNode)
                {
                    nodeList.Add(currentNode);
                }
                else
                {
                    // Anything that is not a HierarchyPartNode is cast to HierarchyBranchNode, so
                    // another node type in the collection throws InvalidCastException.
                    HierarchyBranchNode currentBranchNode = (HierarchyBranchNode)currentNode;

                    if (currentBranchNode.DescendantNodesLocked)
                        nodeList.Add(currentBranchNode);
                    else
                    {
                        IHierarchyNodeCollection partNodes = currentBranchNode.Collect(
                            NodeCollector.Selector.PartNodes);

                        foreach (IHierarchyNode node in partNodes.Values)
                        {
                            nodeList.Add(node);
                        }
                    }
                }
            }

            return nodeList;
        }

        /// <summary>
        /// Mark the branches to be deleted
        /// The display will be updated
        /// </summary>
        /// <param name="branchesToBeDeleted"></param>
        public void DeleteBranches(IHierarchyNodeCollection branchesToBeDeleted)
        {
            // Removes empty branches from their parents and records their IDs in
            // m_DeletedBranches, then fires one BranchesDeleted for the whole collection; an empty
            // collection fires nothing.
            if (m_IsDisposed)
                throw new System.ObjectDisposedException(string.Empty);

            Precondition.Check(branchesToBeDeleted != null,
                               "HierarchyDataManager.DeleteBranches: branches collection cannot be null.");

            if (branchesToBeDeleted.Count > 0)
            {
                foreach (HierarchyBranchNode branchNode in branchesToBeDeleted.Values)
                {
                    // Only childless branches may be removed; their children must already have
                    // been deleted or moved out.
                    Invariant.Check(branchNode.Children.Count == 0,
                                    "HierarchyDataManager.DeleteBranches: the branch to be deleted cannot have children.");
                    Invariant.ObjectNotNull(branchNode.Parent, "Branch's parent");
                    Invariant.Check(branchNode.Parent.Children.Contains(branchNode.ID),
                                    "HierarchyDataManager.DeleteBranches: The parent doesn't contain the branch.");

                    // UndeleteBranches later reinserts through branchNode.Parent, so the branch
                    // has to keep its parent reference after this removal for undo to work.
                    branchNode.Parent.Children.Remove(branchNode);
                    m_DeletedBranches.Add(branchNode.ID);
                }

                EventHub hub = EventHubController.Instance[EventHubKey];
                if (hub != null)
                {
                    // The event carries the caller's full collection, not a filtered one.
                    hub.Events[typeof(BranchesDeleted)].
                        Invoke(this, new BranchesDeleted.Arguments(
                                         new BranchesDeleted.Arguments.Values(m_KnowledgeObjectContext,
                                                                              branchesToBeDeleted)));
                }                ;
            }
        }
        /// <summary>
        /// Restore the  branches to be undelete
        /// This should be called only upon Undo.
        /// The display will be updated
        /// </summary>
        /// <param name="branchesToBeUndelete"></param>
        public void UndeleteBranches(IHierarchyNodeCollection branchesToBeUndelete)
        {
            // Undo of DeleteBranches. Each branch is put back under its stored parent after its
            // labels have been matched to that parent's; a single warning is shown if any labels
            // could not be kept as they were.
            if (m_IsDisposed)
                throw new System.ObjectDisposedException(string.Empty);

            Precondition.Check(branchesToBeUndelete != null,
                               "HierarchyDataManager.UndeleteBranches: branches collection cannot be null.");

            if (branchesToBeUndelete.Count > 0)
            {
                bool updated = true;

                foreach (HierarchyBranchNode branchNode in branchesToBeUndelete.Values)
                {
                    // The &= keeps any false result: one branch whose labels had to change is
                    // enough to trigger the warning below.
                    updated &= UpdateLabelCollection(branchNode);

                    Invariant.ObjectNotNull(branchNode.Parent, "Branch's parent");
                    // Fails if the branch is already back in its parent, for example if undelete
                    // runs twice.
                    Invariant.Check(!branchNode.Parent.Children.Contains(branchNode.ID),
                                    "The parent already contains the branch");

                    // Labels are synced before the branch rejoins the tree, so listeners reacting
                    // to the insertion see the final label set.
                    branchNode.Parent.Children.Add(branchNode);
                    m_DeletedBranches.Remove(branchNode.ID);
                }

                if (!updated)
                {
                    // Shown once per call, however many branches had label changes.
                    MessageBox.Show(LabelsNotUpToDateMessage,
                                    Application.ProductName,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                }

                EventHub hub = EventHubController.Instance[EventHubKey];
                if (hub != null)
                {
                    hub.Events[typeof(BranchesUndeleted)].
                        Invoke(this, new BranchesUndeleted.Arguments(
                                         new BranchesUndeleted.Arguments.Values(m_KnowledgeObjectContext,
                                                                                branchesToBeUndelete)));
                }                ;
            }
        }

        /// <summary>
        /// Mark the parts to be deleted
        /// The display will be updated
        /// </summary>
        /// <param name="partsToBeDeleted"></param>
        public void DeleteParts(IHierarchyNodeCollection partsToBeDeleted)
        {
            // Removes parts from their parents and turns any ancestor callouts that point at them
            // into floaters, all inside one suspended event batch that ends with PartsDeleted.
            if (m_IsDisposed)
                throw new System.ObjectDisposedException(string.Empty);

            Precondition.Check(partsToBeDeleted != null,
                               "HierarchyDataManager.DeleteParts: parts collection cannot be null.");

            EventHub eventHub = EventHubController.Instance[EventHubKey];
            if (eventHub != null)
            {
                eventHub.Events[typeof(SuspendHandling)].Invoke(this, null);
            }

            // patchedNodes marks ancestors already scanned, so shared ancestors are searched for
            // callouts only once. Example: two parts under the same branch B scan B once.
            IHierarchyNodeCollection patchedNodes = new HierarchyNodeCollection();
            CalloutCollection floaterCallouts = new CalloutCollection();

            foreach (HierarchyNodeBase node in partsToBeDeleted.Values)
            {
                IHierarchyBranchNode currentNode = node.Parent;

                // The walk stops below the root, so the root's own callouts are never made
                // floaters; a part directly under the root triggers no scan.
                while (!currentNode.IsRoot)
                {
                    // Once an ancestor has been scanned, everything above it has been scanned too,
                    // so the walk can stop there.
                    if (patchedNodes.Contains(currentNode.ID))
                    {
                        break;
                    }

                    foreach (Callout c in currentNode.Details.Callouts)
                    {
                        // Only callouts whose target node is one of the parts being deleted are
                        // collected; callouts for surviving nodes stay attached.
                        if (partsToBeDeleted.Contains(c.Node.ID))
                        {
                            floaterCallouts.Add(c);
                        }
                    }

                    patchedNodes.Add(currentNode);
                    currentNode = currentNode.Parent;
                }
            }

            // Parts are removed only after every callout scan is done, so the scans still find the
            // parts through their ancestors.
            foreach (HierarchyPartNode part in partsToBeDeleted.Values)
            {
                part.Parent.Children.Remove(part);
            }

            foreach (Callout callout in floaterCallouts)
            {
                // Callouts become floaters after the parts are gone, since their targets no longer
                // sit under those ancestors.
                callout.MakeAFloater();
            }

            if (eventHub != null)
            {
                eventHub.Events[typeof(PartsDeleted)].Invoke(this, new PartsDeleted.Arguments(
                                                                       new PartsDeleted.Arguments.Values(
                                                                           m_KnowledgeObjectContext, partsToBeDeleted)));
            }

            if (eventHub != null)
            {
                eventHub.Events[typeof(ResumeHandling)].Invoke(this, null);
            }
        }

        /// <summary>
        /// Restore the parts to be undelete at its original position (branch)
        /// This should be called only upon Undo.
        /// The display will be updated
        /// </summary>
        /// <param name="partsForUndelete">the parts with their visibility</param>
        public void UndeleteParts(IDictionary<IHierarchyPartNode, bool> partsForUndelete,
                                                    IHierarchyNodeCollection ungroupedNodes,
                                                    bool isInsertedEventNeeded)
        {
            // Undo of DeleteParts. InsertParts restores the parts with their stored visibility;
            // PartsInserted is fired only when asked, and branches that were ungrouped during
            // deletion are relocked with events.
            if (m_IsDisposed)
                throw new System.ObjectDisposedException(string.Empty);

            Precondition.Check(partsForUndelete != null,
                               "HierarchyDataManager.UndeleteParts: parts collection cannot be null.");

            EventHub eventHub = EventHubController.Instance[EventHubKey];
            if (eventHub != null)
            {
                eventHub.Events[typeof(SuspendHandling)].Invoke(this, null);
            }

            // The returned collection is what PartsInserted reports.
            IHierarchyNodeCollection insertedParts = InsertParts(partsForUndelete);

            if (eventHub != null)
            {
                if (isInsertedEventNeeded)
                {
                    eventHub.Events[typeof(PartsInserted)].Invoke(this, new PartsInserted.Arguments(
                                                                            new PartsInserted.Arguments.Values(
                                                                                m_KnowledgeObjectContext, insertedParts)));
                }
            }

            if (ungroupedNodes != null && ungroupedNodes.Count > 0)
            {
                // Relocking happens after insertion so the restored parts fall under the locked
                // branches again.
                GroupBranches(ungroupedNodes, false, true);
            }

            if (eventHub != null)
            {
                eventHub.Events[typeof(ResumeHandling)].Invoke(this, null);
            }
        }

        private IHierarchyNodeCollection InsertParts(IDictionary<IHierarchyPartNode, bool> partsAndVisibility)
        {
            // The dictionary keys are copied into a node collection so they can be searched by ID
            // and handed to the grouping helpers.
            IHierarchyNodeCollection partCollection = new HierarchyNodeCollection();

            foreach (IHierarchyPartNode node in partsAndVisibility.Keys)
            {
                partCollection.Add(node);
            }

            // Snapshot of the branches that exist now. Later steps use it to ignore branches that
            // were deleted together with the parts and are not yet restored.
            IHierarchyNodeCollection originalhierarchy = m_HierarchyRoot.Collect(NodeCollector.Selector.BranchNodes);
            HierarchyNodeCollection nodesToHide = new HierarchyNodeCollection();
            HierarchyNodeCollection nodesToShow = new HierarchyNodeCollection();

            bool hasBoolean = true;

            // For each part: restore its stored visibility, match its labels to its parent, and,
            // when it belongs to a locked assembly whose root still exists, compare its visibility
            // with that root's.
            foreach (IHierarchyPartNode node in partCollection.Values)
            {
                // The indexer works because node comes from the dictionary's own keys.
                node.Visible = partsAndVisibility[node];

                hasBoolean &= UpdateLabelCollection(node);

                if (node.IsLocked)
                {
                    IHierarchyBranchNode lockedAssemblyRoot = node.LockedAssemblyRoot;

                    //check if the branch exist
                    if (originalhierarchy.Contains(lockedAssemblyRoot.ID))
                    {
                        // Example: a part restored as hidden into a locked assembly whose root is
                        // visible lands in nodesToHide; a part restored as visible under a hidden
                        // root lands in nodesToShow.
                        bool oldVisibility = lockedAssemblyRoot.Visible;

                        if (oldVisibility && !node.Visible)
                        {
                            nodesToHide.Add(node);
                        }
                        else if (!oldVisibility && node.Visible)
                        {
                            nodesToShow.Add(node);
                        }
                    }
                }
            }

            // One warning for all parts whose labels had to change.
            if (!hasBoolean)
            {
                MessageBox.Show(LabelsNotUpToDateMessage,
                                Application.ProductName,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
            }

            nodesToShow.Apply(NodeModifier.Modifier.HideParts);

            nodesToHide.Apply(NodeModifier.Modifier.ShowParts);

            IndexedHierarchyNodeCollection branchesToFix = new IndexedHierarchyNodeCollection();
            // Collects the locked ancestors of the restored parts, with ancestors ordered before
            // their descendants.
            GetGroupedAncestors(partCollection, branchesToFix);

            //remove those unnecessary nodes
            //when undo hide, the nodes is supposed to be the same as the deleted ones
            for (int i = branchesToFix.Count - 1; i >= 0; i--)
            {
                if (!originalhierarchy.Contains(branchesToFix[i].ID))
                {
                    branchesToFix.RemoveAt(i);
                }
            }

            CalloutCollection floaterCallouts = new CalloutCollection();
            // Visible callouts on these branches are recorded before unlocking, so they can be
            // made visible again after relocking below.
            GetHierarchyVisibleCallouts(branchesToFix, floaterCallouts);

            // Unlocked without undo or events, the same bracket that MoveHierarchyNodes uses
            // around its changes.
            UngroupBranches(branchesToFix, false, false);

            // insert the part in the same order as they're contained
            foreach (IHierarchyPartNode node in partCollection.Values)
            {
                m_KnowledgeObjectContext.PartManager.InsertPart(node.Part, false);
                m_KnowledgeObjectContext.ActiveConfiguration.Workspace.Insert(node.Part);

                // The parent must be a branch that exists now; restoring into a deleted branch is
                // rejected.
                Invariant.Check(originalhierarchy.Contains(node.Parent.ID),
                                "HierarchyManagement.UndeleteParts: Parent branch does not exists");
                Invariant.Check(node.Parent.Children.Contains(node.ID) == false,
                                "The part is already in the Hierarchy");

                node.Parent.Children.Add(node);
            }

            // reverse the order of the grouped nodes so that they will be grouped with the same order as they were.
            // don't fire the Event here
            branchesToFix.Reverse();
            GroupBranches(branchesToFix, false, false);

            foreach (Callout callout in floaterCallouts)
            {
                // Callouts recorded as visible before unlocking are set visible again.
                callout.IsVisible = true;
            }

            // The context's knowledge object is expected to be a ThreeKOKnowledgeObject; the
            // restored parts are added to that model last.
            DataTransport.ThreeKOKnowledgeObject model = m_KnowledgeObjectContext.KnowledgeObject as DataTransport.ThreeKOKnowledgeObject;
            model.AddParts(partCollection);

            return partCollection;
        }

        /// <summary>
        /// Attaches the given parts in attachment order. Parts that are not attached
        /// are returned to their home location first.
        /// </summary>
        /// <param name="selectedParts"></param>
        public void AttachParts(IHierarchyNodeCollection selectedParts)
        {
            // Attaches the given parts in attachment order, parents first. Each part that is not
            // attached is first returned to its home location. The wait cursor and display lock
            // are undone in the finally block even if attaching throws.
            if (m_IsDisposed)
                throw new System.ObjectDisposedException(string.Empty);

            Precondition.ArgumentNotNull(selectedParts, "selectedParts");

            EventHub eventHub = EventHubController.Instance[EventHubKey];
            if (eventHub != null)
            {
                eventHub.Events[typeof(ChangeMouseCursor)].Invoke(this, new ChangeMouseCursor.Arguments(
                                                                            new ChangeMouseCursor.Arguments.Values(Cursors.WaitCursor)));
                eventHub.Events[typeof(LockDisplay)].Invoke(this, null);
            }

            try
            {
                // Sorting puts each attachment parent before the parts snapped to it, so parents
                // settle before their children are interpreted.
                ICollection<IPart> sortedParts = SortPartsUsingAttachments(selectedParts);

                m_KnowledgeObjectContext.ConstraintManager.BeginAttachMode();

                foreach (IPart part in sortedParts)
                {
                    if (!part.AssociatedHierarchyNode.Attached)
                    {
                        part.AssociatedHierarchyNode.ReturnToHome();
                    }
                }

                // Attachments are reinterpreted from the parts' current locations, after the home
                // resets above.
                m_KnowledgeObjectContext.ActiveAttachments.InterpretUsingCurrentLocationsForWorkspaceObjects((ICollection)sortedParts);
                m_KnowledgeObjectContext.ConstraintManager.EndAttachMode();
            }
            finally
            {
                if (eventHub != null)
                {
                    eventHub.Events[typeof(ChangeMouseCursor)].Invoke(this, new ChangeMouseCursor.Arguments(
                                                                                new ChangeMouseCursor.Arguments.Values(Cursors.Default)));
                    eventHub.Events[typeof(UnlockDisplay)].Invoke(this, null);
                }

                // Constraint active states are refreshed for the selected parts on every exit,
                // including a failed attach.
                m_KnowledgeObjectContext.ConstraintManager.RefreshAnimatedConstraintsActiveState(selectedParts);
            }
        }

        /// <summary>
        /// Attaches a part using the given relationship and updates its attached location
        /// from its primary relationship.
        /// </summary>
        /// <param name="part"></param>
        /// <param name="relationship"></param>
        public void AttachWithRelationship(IPart part, IAttachRelationship relationship)
        {
            // Attaches a part to the relationship's parent at the relationship's location, then
            // positions the part from its primary relationship if it has one, or clears its
            // snap-to node if it has none.
            if (m_IsDisposed)
                throw new System.ObjectDisposedException(string.Empty);

            Precondition.ArgumentNotNull(part, "part");
            Precondition.ArgumentNotNull(relationship, "relationship");
            Invariant.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");

            m_KnowledgeObjectContext.ActiveAttachments.Attach(part, relationship.Parent, relationship.Location);

            IAttachRelationship primaryRelationship =
                m_KnowledgeObjectContext.PrimaryAttachRelationships.GetPrimaryRelationshipByChild(part);

            if (primaryRelationship != null)
            {
                // The stored relative child transform is applied against the primary
                // relationship's parent, taken as an IPart.
                part.SetAttachedLocationRelative(primaryRelationship.RelativeChildTransform,
                                                 primaryRelationship.Parent as IPart);
            }
            else
            {
                part.SetSnapToNodeToNull();
            }
        }

        /// <summary>
        /// Locks the descendants of the given branches.
        /// </summary>
        /// <param name="branchesToGroup"></param>
        /// <param name="undoable">records an undo action when true</param>
        /// <param name="update">fires BranchGrouped when true</param>
        public void GroupBranches(IHierarchyNodeCollection branchesToGroup, bool undoable, bool update)
        {
            // Sets DescendantNodesLocked on each branch. When undoable, the undo record is queued
            // before any change. When update is set, BranchGrouped reports only the topmost
            // branches of the set.
            if (m_IsDisposed)
                throw new System.ObjectDisposedException(string.Empty);

            Precondition.ArgumentNotNull(branchesToGroup, "branchesToGroup");

            // Every entry is validated before any branch changes, so an invalid entry leaves the
            // whole set untouched.
            foreach (IHierarchyNode node in branchesToGroup.Values)
            {
                Precondition.Check(node is HierarchyBranchNode,
                                   "HierarchyDataManager.GroupBranches: invalid branch in the collection.");
            }

            EventHub hub = EventHubController.Instance[EventHubKey];
            if (hub != null)
            {
                // The undo action receives the same collection object, so the caller should not
                // change it afterwards.
                if (undoable)
                {
                    hub.Events[typeof(SetUndoBeforeAction)].Invoke(this, new SetUndoBeforeAction.Arguments(
                        new SetUndoBeforeAction.Arguments.Values(UndoRedoType.GroupBranchAction,
                            new UndoableActionArgs(m_KnowledgeObjectContext, new object[] { branchesToGroup }))));
                }

                hub.Events[typeof(UpdateStatusBar)].Invoke(this, new UpdateStatusBar.Arguments(
                                                                     new UpdateStatusBar.Arguments.Values("Locking...")));
            }

            foreach (HierarchyBranchNode branch in branchesToGroup.Values)
            {
                branch.DescendantNodesLocked = true;
            }

            if (hub != null)
            {
                if (update)
                {
                    hub.Events[typeof(BranchGrouped)].Invoke(this, new BranchGrouped.Arguments(
                        new BranchGrouped.Arguments.Values(m_KnowledgeObjectContext, GetTopMostBranches(branchesToGroup))));
                }

                // The context is marked modified only when a hub exists, because the hub is also
                // where that notification goes.
                ContextModified();

                hub.Events[typeof(UpdateStatusBar)].Invoke(this, new UpdateStatusBar.Arguments(
                                                                     new UpdateStatusBar.Arguments.Values("Locked.")));
            }
        }

        /// <summary>
        /// Unlocks the descendants of the given branches.
        /// </summary>
        /// <param name="branchesToUngroup"></param>
        /// <param name="undoable">records an undo action when true</param>
        /// <param name="update">fires BranchUngrouped when true</param>
        public void UngroupBranches(IHierarchyNodeCollection branchesToUngroup, bool undoable, bool update)
        {
            // Mirror of GroupBranches: validates every entry, optionally queues undo, clears
            // DescendantNodesLocked, optionally fires BranchUngrouped for the topmost branches,
            // then marks the context modified.
            if (m_IsDisposed)
                throw new System.ObjectDisposedException(string.Empty);

            Precondition.ArgumentNotNull(branchesToUngroup, "branchesToUngroup");

            foreach (IHierarchyNode node in branchesToUngroup.Values)
            {
                Precondition.Check(node is HierarchyBranchNode,
                                   "HierarchyDataManager.UngroupBranches: invalid branch in the collection.");
            }

            EventHub hub = EventHubController.Instance[EventHubKey];
            if (hub != null)
            {
                if (undoable)
                {
                    hub.Events[typeof(SetUndoBeforeAction)].Invoke(this, new SetUndoBeforeAction.Arguments(
                        new SetUndoBeforeAction.Arguments.Values(UndoRedoType.UngroupBranchAction,
                            new UndoableActionArgs(m_KnowledgeObjectContext, new object[] { branchesToUngroup }))));
                }

                hub.Events[typeof(UpdateStatusBar)].Invoke(this, new UpdateStatusBar.Arguments(
                                                                     new UpdateStatusBar.Arguments.Values("Unlocking...")));
            }

            foreach (HierarchyBranchNode branch in branchesToUngroup.Values)
            {
                // Only the flag on each given branch is cleared; nested locked branches that are
                // not in the collection stay locked.
                branch.DescendantNodesLocked = false;
            }

            if (hub != null)
            {
                if (update)
                {
                    hub.Events[typeof(BranchUngrouped)].Invoke(this, new BranchUngrouped.Arguments(
                        new BranchUngrouped.Arguments.Values(m_KnowledgeObjectContext, GetTopMostBranches(branchesToUngroup))));
                }

                ContextModified();

                hub.Events[typeof(UpdateStatusBar)].Invoke(this, new UpdateStatusBar.Arguments(
                                                                     new UpdateStatusBar.Arguments.Values("Unlocked.")));
            }
        }

        /// <summary>
        /// Sets the visibility of the part nodes in the collection.
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="visible"></param>
        /// <param name="fireEvents"></param>
        public void SetNodesVisibility(ICollection nodes, bool visible, bool fireEvents)
        {
            // Delegates with no undo record.
            SetNodesVisibility(nodes, visible, fireEvents, false);
        }

        /// <summary>
        /// Sets the visibility of the part nodes in the collection.
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="visible"></param>
        /// <param name="fireEvents">fires the visibility events for the changed nodes when true</param>
        /// <param name="makeUndoable">records an undo action when true</param>
        public void SetNodesVisibility(ICollection nodes, bool visible, bool fireEvents, bool makeUndoable)
        {
            // Changes only part nodes whose visibility differs from the request; branches in the
            // collection are ignored. Example: three parts, two already visible, set visible: one
            // part changes and events fire for that one part only.
            if (m_IsDisposed)
                throw new System.ObjectDisposedException(string.Empty);

            HierarchyNodeCollection requestedNodes = new HierarchyNodeCollection();
            HierarchyNodeCollection modifiedNodes = new HierarchyNodeCollection();

            // The undo record keeps every requested node, changed or not, together with the target
            // value.
            requestedNodes.Add(nodes);

            EventHub hub = EventHubController.Instance[EventHubKey];
            if (hub != null)
            {
                if (makeUndoable)
                {
                    hub.Events[typeof(SetUndoBeforeAction)].Invoke(this, new SetUndoBeforeAction.Arguments(
                        new SetUndoBeforeAction.Arguments.Values(UndoRedoType.SetVisibilityOfNodesAction,
                            new UndoableActionArgs(m_KnowledgeObjectContext, new object[] { requestedNodes.Values, visible }))));
                }
            }

            foreach (HierarchyNodeBase node in nodes)
            {
                // The is check lets mixed collections pass through, as MoveHierarchyNodes does
                // when it adds locked assembly roots to its hidden list.
                if (node is HierarchyPartNode && node.Visible != visible)
                {
                    node.Visible = visible;
                    modifiedNodes.Add(node);
                }
            }

            // No events fire when nothing changed, even if fireEvents is true.
            if (fireEvents && modifiedNodes.Count > 0)
            {
                GenerateVisibilityEvents(modifiedNodes, this, EventHubKey);
            }
        }

        /// <summary>
        /// Sets the material of each part and redraws the display.
        /// </summary>
        /// <param name="nodesToMaterial"></param>
        public void SetMaterials(IDictionary<IHierarchyPartNode, IVPCMaterial> nodesToMaterial)
        {
            // Assigns each part's material from the dictionary, then asks for a full redraw once
            // at the end.
            if (m_IsDisposed)
                throw new System.ObjectDisposedException(string.Empty);

            foreach (IHierarchyPartNode node in nodesToMaterial.Keys)
            {
                node.Part.Material = nodesToMaterial[node];
            }

            EventHub hub = EventHubController.Instance[EventHubKey];
            if (hub != null)
            {
                hub.Events[typeof(InvalidateRegion)].Invoke(this, InvalidateRegion.InvalidateAll);
            }
        }

        /// <summary>
        /// Paints each part with its color and redraws the display.
        /// </summary>
        /// <param name="nodesToColor"></param>
        public void SetColors(IDictionary<IHierarchyPartNode, Color> nodesToColor)
        {
            if (m_IsDisposed)
                throw new System.ObjectDisposedException(string.Empty);

            foreach (IHierarchyPartNode node in nodesToColor.Keys)
            {
                // The System.Drawing color is turned into a toolkit color through its A, R, G, B
                // components, and Painted is set so the paint color is used.
                Color color = nodesToColor[node];

                node.Part.Painted = true;
                node.Part.PaintColor = N3DServices.N3DFactory.PrimitivesFactory.CreateColor(color.A, color.R, color.G, color.B);
            }

            EventHub hub = EventHubController.Instance[EventHubKey];
            if (hub != null)
            {
                hub.Events[typeof(InvalidateRegion)].Invoke(this, InvalidateRegion.InvalidateAll);
            }
        }

        /// <summary>
        /// Removes the paint color from the parts.
        /// </summary>
        /// <param name="nodes"></param>
        public void ResetColors(ICollection<IHierarchyPartNode> nodes)
        {
            // Only clears the Painted flag and keeps the stored color; unlike SetColors, no redraw
            // is requested here.
            if (m_IsDisposed)
                throw new System.ObjectDisposedException(string.Empty);

            foreach (IHierarchyPartNode node in nodes)
            {
                node.Part.Painted = false;
            }
        }

        protected override void SaveLoadedData(object sender, DataReferenceLoaded.Arguments dataReferenceLoadedArgs)
        {
            // Only loads for this manager's context and the hierarchy reference type are taken.
            if (m_KnowledgeObjectContext == dataReferenceLoadedArgs.ValueObject.Context &&
                dataReferenceLoadedArgs.ValueObject.DataReferenceType == DataReferenceType)
            {
                try
                {
                    // The old tree is disposed before the new root replaces it; the setter then
                    // detaches its handler from the disposed root.
                    if (HierarchyRoot != null)
                    {
                        DisposeBranchAndDescendants(m_HierarchyRoot);
                    }

                    // The loaded data must be an ArrayList whose first item is the root. A wrong
                    // type is reported in a message box; other exceptions, including an empty list
                    // or a root rejected by the setter, propagate.
                    HierarchyRoot = (IHierarchyBranchNode)((ArrayList)dataReferenceLoadedArgs.ValueObject.LoadedData)[0];
                    m_CurrentDataLocation = dataReferenceLoadedArgs.ValueObject.DataReferencePath;
                }
                catch (InvalidCastException e)
                {
                    MessageBox.Show("HierarchyDataManager.SaveLoadedData: " + e.Message);
                }
            }
        }

        protected override void OnRegisterEvents(EventHub eventHub)
        {
            base.OnRegisterEvents(eventHub);

            // Each listener registered here has a matching entry in OnUnregisterEvents; the two
            // lists must stay in step.
            eventHub.RegisterAsListenerForEvent(typeof(NodeNameChanged), new NodeNameChanged.Delegate(OnNodeNameChanged));
            eventHub.RegisterAsListenerForEvent(typeof(NodeChildrenModified), new NodeChildrenModified.Delegate(OnNodeChildrenModified));
            eventHub.RegisterAsListenerForEvent(typeof(ContextChanged), new ContextChanged.Delegate(OnContextChanged));
            eventHub.RegisterAsListenerForEvent(typeof(ChangeNodesTransforms), new ChangeNodesTransforms.Delegate(OnChangeNodesTransforms));
            eventHub.RegisterAsListenerForEvent(typeof(ChangeNodesVisibility), new ChangeNodesVisibility.Delegate(OnChangeNodesVisibility));
        }

        protected override void OnUnregisterEvents(EventHub eventHub)
        {
            base.OnUnregisterEvents(eventHub);

            eventHub.UnRegisterAsListenerForEvent(typeof(NodeNameChanged), new NodeNameChanged.Delegate(OnNodeNameChanged));
            eventHub.UnRegisterAsListenerForEvent(typeof(NodeChildrenModified), new NodeChildrenModified.Delegate(OnNodeChildrenModified));
            eventHub.UnRegisterAsListenerForEvent(typeof(ContextChanged), new ContextChanged.Delegate(OnContextChanged));
            eventHub.UnRegisterAsListenerForEvent(typeof(ChangeNodesTransforms), new ChangeNodesTransforms.Delegate(OnChangeNodesTransforms));
            eventHub.UnRegisterAsListenerForEvent(typeof(ChangeNodesVisibility), new ChangeNodesVisibility.Delegate(OnChangeNodesVisibility));
        }

        public override void Dispose()
        {
            // A second Dispose throws instead of being ignored.
            if (m_IsDisposed)
                throw new System.ObjectDisposedException(string.Empty);

            if (m_HierarchyRoot != null)
            {
                // The tree is torn down before base disposal.
                DisposeBranchAndDescendants(m_HierarchyRoot);
                m_HierarchyRoot = null;
            }

            base.Dispose();
        }

        private void DisposeBranchAndDescendants(IHierarchyBranchNode branch)
        {
            // Post-order teardown: child branches are handled recursively, part nodes are
            // disposed, then the branch's child list is cleared and the branch itself is disposed.
            // Null children are skipped.
            Precondition.ArgumentNotNull(branch, "branch");

            foreach (IHierarchyNode node in branch.Children.Values)
            {
                if (node != null)
                {
                    if (node is IHierarchyBranchNode)
                    {
                        DisposeBranchAndDescendants(node as IHierarchyBranchNode);
                    }
                    else
                        ((HierarchyNodeBase)node).Dispose();
                }
            }

            branch.Children.Clear();
            ((HierarchyBranchNode)branch).Dispose();
        }

        /// <summary>
        /// Move the node(s) to another location (branch) on the display
        /// </summary>
        /// <param name="nodesToMove"></param>
        /// <param name="destinationNode"></param>
        private IHierarchyNodeCollection InternalMoveHierarchyNodes(
            IHierarchyNodeCollection nodesToMove,
            IHierarchyBranchNode destinationNode,
            ArrayList childModifiedEventValues)
        {
            // Moves each node from its current parent to destinationNode with no checks beyond
            // nulls. For each node it appends a removal entry and then an addition entry to
            // childModifiedEventValues for later firing, and it returns the distinct former
            // parents.
            Precondition.ArgumentNotNull(nodesToMove, "nodesToMove");
            Precondition.ArgumentNotNull(destinationNode, "destinationNode");
            Precondition.ArgumentNotNull(childModifiedEventValues, "childModifiedEventValues");

            IHierarchyNodeCollection movedNodes = new HierarchyNodeCollection();
            foreach (HierarchyNodeBase node in nodesToMove.Values)
            {
                // The returned collection holds source parents, each once, not the moved nodes.
                if (!movedNodes.Contains(node.Parent.ID))
                {
                    movedNodes.Add(node.Parent);
                }

                childModifiedEventValues.Add(
                    new NodeChildrenModified.Arguments.Values(node.Parent, node, false));

                // Removal from the old parent has to come before Parent is reassigned, since
                // node.Parent is how that old parent is reached.
                node.Parent.Children.Remove(node);
                destinationNode.Children.Add(node);

                // Parent is set explicitly after the child-list add.
                node.Parent = destinationNode;

                childModifiedEventValues.Add(
                    new NodeChildrenModified.Arguments.Values(destinationNode, node, true));
            }

            return movedNodes;
        }

        /// <summary>
        /// Traverse the hierarchy branch nodes upward and insert every grouped ancestor branch node
        /// into the collection.  The input node itself is added if it is grouped.
        /// </summary>
        /// <param name="branchNode">The node to work from.</param>
        /// <param name="groupedBranches">
        /// Collection that will hold the result.
        /// The order of the result is preserved in this collection.
        /// </param>
        private void GetGroupedAncestors(
            IHierarchyBranchNode branchNode,
            IndexedHierarchyNodeCollection groupedBranches)
        {
            // Walks upward from branchNode and inserts each locked branch right after its nearest
            // already-listed ancestor, or at index 0 if none is listed, so ancestors stay ahead of
            // descendants. Example: root, A locked, B locked under A: B goes in at 0, then A at 0,
            // giving [A, B]; a later locked C under A gives [A, C, B].
            Precondition.ArgumentNotNull(groupedBranches, "groupedBranches");
            Precondition.ArgumentNotNull(branchNode, "branchNode");

            IHierarchyBranchNode currentNode = branchNode;

            // The walk stops at the first branch already listed, since that branch's ancestors
            // were added when it was.
            while (currentNode != null && groupedBranches.Contains(currentNode.ID) == false)
            {
                if (currentNode.DescendantNodesLocked)
                {
                    IHierarchyBranchNode ancestorContainer = currentNode.Parent;
                    int ancestorPos = -1;
                    while (ancestorContainer != null)
                    {
                        if (groupedBranches.Contains(ancestorContainer.ID))
                        {
                            ancestorPos = groupedBranches.IndexOf(ancestorContainer);
                            break;
                        }
                        ancestorContainer = ancestorContainer.Parent;
                    }

                    if (ancestorPos != -1)
                    {
                        groupedBranches.Insert(ancestorPos + 1, currentNode);
                    }
                    else
                    {
                        groupedBranches.Insert(0, currentNode);
                    }
                }
                currentNode = currentNode.Parent;
            }
        }

        /// <summary>
        /// Traverse the ancestors of all nodes in the collection.  Once a grouped ancestor
        /// that is not yet in the result is found, GetGroupedAncestors() is called with the
        /// node in question.
        /// </summary>
        /// <param name="nodes">
        /// The collection containing the nodes that will be checked.
        /// </param>
        /// <param name="groupedBranches">
        /// The collection that will hold the result.
        /// </param>
        private void GetGroupedAncestors(
            IHierarchyNodeCollection nodes,
            IndexedHierarchyNodeCollection groupedBranches)
        {
            // For each node, starts at the node itself if it is a branch or at its parent
            // otherwise. If any ancestor is locked and not yet listed, the ordered insertion above
            // runs from that start point.
            Precondition.ArgumentNotNull(groupedBranches, "groupedBranches");
            Precondition.ArgumentNotNull(nodes, "nodes");

            foreach (IHierarchyNode node in nodes.Values)
            {
                IHierarchyBranchNode parent = null;

                if (node is IHierarchyBranchNode)
                {
                    parent = node as IHierarchyBranchNode;
                }
                else
                {
                    parent = node.Parent;
                }

                IHierarchyBranchNode currentNode = parent;
                while (currentNode != null)
                {
                    if (currentNode.DescendantNodesLocked &&
                        groupedBranches.Contains(currentNode.ID) == false)
                    {
                        // The upward walk starts again from the start point, not from the branch
                        // just found, so locked branches in between are inserted too.
                        GetGroupedAncestors(parent, groupedBranches);
                        break;                        
                    }
                    currentNode = currentNode.Parent;
                }
            }
        }

        /// <summary>
        /// Adds every currently visible callout attached to the given nodes; the unlock/relock
        /// bracket callers use this to restore callout visibility afterwards.
        /// </summary>
        private void GetHierarchyVisibleCallouts(IHierarchyNodeCollection nodes, ICalloutCollection calloutsToFill)
        {
            Precondition.ArgumentNotNull(nodes, "nodes");
            Precondition.ArgumentNotNull(calloutsToFill, "calloutsToFill");

            foreach (HierarchyNodeBase node in nodes.Values)
            {
                foreach (Callout callout in node.Details.Callouts)
                {
                    if (callout.IsVisible)
                    {
                        calloutsToFill.Add(callout);
                    }
                }
            }
        }

        /// <summary>
        /// For each node, walks its ancestors below the root and collects callouts attached to
        /// those ancestors that point at any node in the collection. The visited set stops walks
        /// that reach an ancestor already walked.
        /// </summary>
        private void GetHierarchyAncestorFloatCallouts(IHierarchyNodeCollection nodes, ICalloutCollection calloutsToFill, IHierarchyNodeCollection nodesToExclude)
        {
            Precondition.ArgumentNotNull(nodes, "nodes");
            Precondition.ArgumentNotNull(calloutsToFill, "calloutsToFill");

            IHierarchyNodeCollection visited = new HierarchyNodeCollection();

            foreach (HierarchyNodeBase node in nodes.Values)
            {
                IHierarchyBranchNode parent = node.Parent;

                while (!parent.IsRoot)
                {
                    if (visited.Contains(parent.ID))
                    {
                        break;
                    }

                    // The exclusion check is against the ancestor, so a branch
                    // that is in the exclusion set contributes no callouts.
                    if (nodesToExclude == null || !nodesToExclude.Contains(parent.ID))
                    {
                        foreach (Callout callout in parent.Details.Callouts)
                        {
                            if (nodes.Contains(callout.Node.ID))
                            {
                                calloutsToFill.Add(callout);
                            }
                        }
                    }

                    // Excluded ancestors are still marked visited, so the walk continues above
                    // them but they are not scanned again.
                    visited.Add(parent);
                    parent = parent.Parent;
                }
            }
        }

        /// <summary>
        /// Raises NodeChildrenModified when a descendant of the root is modified,
        /// unless a move is in progress.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="parentNode"></param>
        /// <param name="childNode"></param>
        /// <param name="added"></param>
        void RootDescendantModifiedHandler(object sender, IHierarchyBranchNode parentNode, IHierarchyNode childNode, bool added)
        {
            // During a move the tree raises one notification per child change; they are suppressed
            // here because MoveHierarchyNodes fires its own buffered NodeChildrenModified values
            // when asked.
            if (m_OperationCounter[NodeOperation.Move] > 0)
                return;

            EventHub hub = EventHubController.Instance[EventHubKey];
            if (hub != null)
            {
                hub.Events[typeof(NodeChildrenModified)].
                    Invoke(this, new NodeChildrenModified.Arguments(
                            new NodeChildrenModified.Arguments.Values(
                                parentNode,
                                childNode,
                                added)));
            }
        }

        private void MakeDirtyIfNodeExists(IHierarchyNode node)
        {
            // The Equals check against FindNode confirms that this very node is in the tree, not
            // just a node with the same ID. A missing ID returns null and makes Equals false.
            if (HierarchyRoot != null && m_KnowledgeObjectContext != null && node.Equals(FindNode(node.ID)))
            {
                ContextModified();
            }
        }

        /// <summary>
        /// Marks the context modified when the renamed node belongs to this tree; for part nodes it
        /// also raises the context's NodeNameChanged flag.
        /// </summary>
        private void OnNodeNameChanged(object sender, NodeNameChanged.Arguments arguments)
        {
            //The node is in the hierarchy 
            if (HierarchyRoot != null && m_KnowledgeObjectContext != null &&
                arguments.ValueObject.NodeChanged.Equals(FindNode(arguments.ValueObject.NodeChanged.ID)))
            {
                ContextModified();

                if (arguments.ValueObject.NodeChanged is IHierarchyPartNode)
                    m_KnowledgeObjectContext.NodeNameChanged = true;
            }
        }

        private void OnContextChanged(object sender, ContextChanged.Arguments arguments)
        {
            // Every branch in the tree is moved to the new context; part nodes are not enumerated.
            if (m_HierarchyRoot != null && HierarchyRoot != null)
            {
                foreach (HierarchyBranchNode branch in HierarchyRoot.Enumerate(NodeCollector.Selector.BranchNodes))
                {
                    branch.ChangeContext(arguments.ValueObject.KnowledgeObjectContext);
                }
            }
        }

        private void OnNodeChildrenModified(object sender, NodeChildrenModified.Arguments arguments)
        {
            // This is the second half of RootDescendantModifiedHandler's path: changes to children
            // of a parent in this tree mark the context modified.
            MakeDirtyIfNodeExists(arguments.ValueObject.ParentNode);
        }

        private void OnChangeNodesTransforms(object sender, ChangeNodesTransforms.Arguments arguments)
        {
            Hashtable transforms = arguments.ValueObject.HierarchyNodeTransforms;
            Hashtable isWorldTransformTable = arguments.ValueObject.IsWorldTransformTable;
            ICollection<string> lockedAssemblies = arguments.ValueObject.LockedAssemblies;

            // A null or empty transform table does nothing.
            if (transforms != null && transforms.Count > 0)
            {
                SetRelativeTransforms(transforms, isWorldTransformTable, lockedAssemblies);
            }
        }

        private void SetRelativeTransforms(Hashtable transforms, Hashtable isWorldTransformTable, ICollection<string> lockedAssemblies)
        {
            // Every part in the tree is sorted parent-first. Parts without a requested transform
            // are skipped in the loop, but the order makes a parent's new matrix available before
            // its children are computed.
            ICollection<IPart> partsSortedPerAttchments = SortPartsUsingAttachments(m_HierarchyRoot.Collect(NodeCollector.Selector.PartNodes));

            // transformMap keeps the new world matrix of each part that will move; partList keeps
            // those parts in sorted order.
            Dictionary<IHierarchyPartNode, IMatrix4x4> transformMap = new Dictionary<IHierarchyPartNode, IMatrix4x4>();
            List<IHierarchyPartNode> partList = new List<IHierarchyPartNode>();

            foreach (IPart part in partsSortedPerAttchments)
            {
                IHierarchyPartNode node = part.AssociatedHierarchyNode;
                object rawTransform = transforms[node];

                if (rawTransform != null)
                {
                    // Work is done on the Clone result, so composing below leaves the table's
                    // matrix as it is.
                    IMatrix4x4 transform = ((IMatrix4x4)rawTransform).Clone();

                    object rawIsWorldTransform = isWorldTransformTable[node];
                    // Every part with a transform must also have a world/relative flag.
                    Invariant.ObjectNotNull(rawIsWorldTransform, "isWorldTransformTable[node]");
                    bool isWorldTransform = (bool)rawIsWorldTransform;

                    // A relative transform is made world-space by adding the snap-to parent's
                    // matrix. The parent's new matrix is used if it was computed earlier in this
                    // loop, else its current one. Example: parent P moves, child C has a relative
                    // offset: C becomes offset plus P's new matrix.
                    if (isWorldTransform == false)
                    {
                        IHierarchyPartNode snapNode = node.Part.GetSnapToNode();
                        if (snapNode != null)
                        {
                            IMatrix4x4 matrx;
                            if (!transformMap.TryGetValue(snapNode, out matrx))
                            {
                                // A parent that is absent from transformMap either had no request
                                // or was already close enough to its target, so its current world
                                // matrix is the right base either way.
                                matrx = snapNode.Part.WorldTransform;
                            }

                            transform.AddTransform(matrx);
                        }
                    }

                    // Parts already close enough to their target are dropped, so no attachment
                    // work or events happen for them.
                    if (!MathLibrary.IsMatrixSimilar(node.Part.WorldTransform, transform))
                    {
                        transformMap.Add(node, transform);
                        partList.Add(node);
                    }
                }
            }

            // Attachments are reinterpreted for the moving parts before any of them move.
            m_KnowledgeObjectContext.ActiveAttachments.
                    InterpretUsingCurrentLocationsForHierarchyNodes(partList);

            // Every moving part starts as not yet moved; SetPartTransform reads the flag with the
            // indexer, so each part it receives must be a key here.
            Dictionary<IHierarchyPartNode, bool> nodesMoving = new Dictionary<IHierarchyPartNode, bool>();
            foreach (IHierarchyPartNode node in partList)
            {
                nodesMoving.Add(node, false);
            }

            foreach (IHierarchyPartNode node in partList)
            {
                // The matrix is read from transformMap at call time, so an entry rewritten by an
                // earlier constrained move is what gets applied.
                SetPartTransform(node, transformMap[node], nodesMoving, transformMap, lockedAssemblies);
            }
        }

        private IPhysicalConstraint GetActiveConstraintForConstrainedPart(IHierarchyPartNode partNode)
        {
            // Returns the first active physical constraint among the part's constraints in which
            // this node is the constrained part, or null if there is none.
            Precondition.ArgumentNotNull(partNode, "PartNode");

            foreach (IConstraint c in partNode.Part.AssociatedConstraints)
            {
                if (c.Active && (c is IPhysicalConstraint) && ((IPhysicalConstraint)c).ConstrainedPart == partNode)
                {
                    return c as IPhysicalConstraint;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the keyframes around currentTime. Empty gives both null. One keyframe gives it for
        /// both. A time equal to the first or last keyframe gives that keyframe and its neighbour.
        /// Otherwise previous is the last keyframe at or before the time and next is the first
        /// after it.
        /// </summary>
        private void GetPreviousAndNextUserKeyframeAtTime(TimeSpan currentTime, IKeyFrameDictionary currentAnimation, ref IKeyFrame previousKeyframe, ref IKeyFrame nextKeyframe)
        {
            Precondition.ArgumentNotNull(currentTime, "currentTime");
            Precondition.ArgumentNotNull(currentAnimation, "currentAnimation");

            //Empty
            if (currentAnimation.Count == 0)
                {
                    previousKeyframe = null;
                    nextKeyframe = null;                        
                    return;
                }
            //only contains one keyframe
            if (currentAnimation.Count == 1)
                {
                    previousKeyframe = currentAnimation[0];
                    nextKeyframe = currentAnimation[0];   
                    return;
                }
            //on the keyframe
            if (currentAnimation[0].Time == currentTime)
                {
                    previousKeyframe = currentAnimation[0];
                    nextKeyframe = currentAnimation[1];                            
                    return;
                } 
            else if (currentAnimation[currentAnimation.Count - 1].Time == currentTime)
                {
                    previousKeyframe = currentAnimation[currentAnimation.Count - 2];
                    nextKeyframe = currentAnimation[currentAnimation.Count - 1];                                                               
                    return;
                } 
            //between keyframes
            else
                {
                    // Example: keyframes at 0, 2 and 5 seconds and a time of 3 give previous 2 and
                    // next 5. A time past every keyframe leaves next at the value the caller
                    // passed in.
                    foreach (IKeyFrame keyFrame in currentAnimation.Values)
                    {
                        if (currentTime < keyFrame.Time)
                        {
                            nextKeyframe = keyFrame;
                            break;
                        }

                        previousKeyframe = keyFrame;
                    }
                }
        }

        /// <summary>
        /// Sets a new transform on a part and issues events
        /// </summary>
        /// <param name="nodeToUpdate"></param>
        /// <param name="transform"></param>
        private void SetPartTransform(IHierarchyPartNode nodeToUpdate, IMatrix4x4 transform,
            IDictionary<IHierarchyPartNode, bool> nodesMoving, 
            IDictionary<IHierarchyPartNode, IMatrix4x4> nodeToMatrixMap,
            ICollection<string> lockedAssemblies)
        {
            IAnimationManager animationManager = m_KnowledgeObjectContext.ActiveConfiguration.AnimationManager;
            
            // The constraint logic is bypassed when the part has already been moved in this batch,
            // a guide is active, or the player has constraint movement disabled.
            if (nodesMoving[nodeToUpdate] || m_KnowledgeObjectContext.ActiveGuide != null || !animationManager.Player.IsConstraintMovementEnabled)
            {
                SetPartTransformInternal(nodeToUpdate, transform, nodesMoving);
                return;
            }

            // A part inside a listed locked assembly can take its constraint from that assembly.
            IPhysicalConstraint physicalConstraint = GetActivePhysicalConstraint(nodeToUpdate, lockedAssemblies);

            PhysicalConstraint pconstraint = physicalConstraint as PhysicalConstraint;

            // The as cast also sends constraints that are not PhysicalConstraint instances down
            // the direct path. When the static part is in the moving set, both sides move together
            // and no constraint adjustment applies.
            if (pconstraint == null || nodesMoving.ContainsKey(pconstraint.StaticPart))
            {
                //If the constraint is null, constrained part is null, or the base part is in the group
                //of parts that are going to be moved as well, then simply set the part to the location
                SetPartTransformInternal(nodeToUpdate, transform, nodesMoving);
                return;
            }

            //Constraint check!
            if (!nodesMoving.ContainsKey(pconstraint.ConstrainedPart) ||
                (nodesMoving[pconstraint.ConstrainedPart]))
            {
                //If both will move as a single unit or the part is already moved, simply move to the location
                SetPartTransformInternal(nodeToUpdate, transform, nodesMoving);
                return;
            }

            // Only a part whose constrained counterpart is in the batch but not yet moved reaches
            // the constrained calculation.
            SetPartTransfromsOfConstrainedParts(nodeToUpdate, nodesMoving, nodeToMatrixMap, lockedAssemblies,
                pconstraint);
        }

        /// <summary>
        /// Sets the transformations of the parts if they are required to move
        /// </summary>
        /// <param name="nodeToUpdate"></param>
        /// <param name="nodesMoving"></param>
        /// <param name="nodeToMatrixMap"></param>
        /// <param name="lockedAssemblies"></param>
        /// <param name="physicalConstraint"></param>
        private void SetPartTransfromsOfConstrainedParts(IHierarchyPartNode nodeToUpdate, IDictionary<IHierarchyPartNode, bool> nodesMoving, IDictionary<IHierarchyPartNode, IMatrix4x4> nodeToMatrixMap, ICollection<string> lockedAssemblies, PhysicalConstraint physicalConstraint)
        {
            // Moves nodeToUpdate by the constraint-limited change implied by the constrained
            // part's target. Related parts that keep the same relative transform between the
            // surrounding keyframes are given the same change and marked moved. The constrained
            // part's active constraint is swapped in temporarily and restored at both exits.
            IHierarchyPartNode partToBeConstrained = physicalConstraint.ConstrainedPart;
            IPart constrainedWorkSpaceObject = partToBeConstrained.Part;
            IConstraint oldActiveConstraint = constrainedWorkSpaceObject.ActiveConstraint;
            // The constraint being evaluated is made active on the constrained part for the
            // calculations below.
            constrainedWorkSpaceObject.ActiveConstraint = physicalConstraint;

            // The target is the constrained part's requested matrix if there is one, else its
            // current world matrix.
            IMatrix4x4 matrix = nodeToMatrixMap.ContainsKey(partToBeConstrained) ? nodeToMatrixMap[partToBeConstrained] : constrainedWorkSpaceObject.WorldTransform;

            IMatrix4x4 constraintTransform = GetConstraintTransform(partToBeConstrained, matrix, physicalConstraint);

            //Apply the transformation of the parent to set the location
            IMatrix4x4 newMatrix = nodeToUpdate.Part.WorldTransform.Clone();
            newMatrix.AddTransform(constraintTransform);

            IPlayer player = m_KnowledgeObjectContext.ActiveConfiguration.AnimationManager.Player;
            IEngine engine = player.Engine;

            // Without a current keyframe dictionary, only nodeToUpdate is moved and no related
            // parts are adjusted.
            if (engine.CurrentKeyFrameDictionary == null)
                {
                    SetPartTransformInternal(nodeToUpdate, newMatrix, nodesMoving);
                    constrainedWorkSpaceObject.ActiveConstraint = oldActiveConstraint;
                    return;
                }

            // The related parts list is built before nodeToUpdate is moved.
            IEnumerable<IHierarchyPartNode> relatedParts = GetRelatedPartsList(nodeToUpdate, partToBeConstrained, lockedAssemblies);

            SetPartTransformInternal(nodeToUpdate, newMatrix, nodesMoving);

            IKeyFrame previousKeyframe = null;
            IKeyFrame nextKeyframe = null;

            GetPreviousAndNextUserKeyframeAtTime(player.CurrentTime, engine.CurrentKeyFrameDictionary, ref previousKeyframe, ref nextKeyframe);

            if (previousKeyframe != null && nextKeyframe != null)
            {
                foreach (IHierarchyPartNode part in relatedParts)
                {
                    // Each related part must have a node state in both keyframes, or the ID lookup
                    // fails.
                    IMatrix4x4 previousTransform = previousKeyframe.NodeStates[part.ID].RelativeTransformation;
                    IMatrix4x4 nextTransform = nextKeyframe.NodeStates[part.ID].RelativeTransformation;

                    // Only parts in the batch, other than the one just moved, whose relative
                    // transform is the same in both keyframes get the same change. Their map entry
                    // is overwritten and they are flagged, so their own SetPartTransform call
                    // later applies the new matrix directly.
                    if (part != nodeToUpdate && nodesMoving.ContainsKey(part) && MathLibrary.IsMatrixSimilar(previousTransform, nextTransform))
                    {
                        IMatrix4x4 trans = part.Part.WorldTransform.Clone();
                        trans.AddTransform(constraintTransform);
                        nodeToMatrixMap[part] = trans;
                        nodesMoving[part] = true;
                    }
                }
            }

            constrainedWorkSpaceObject.ActiveConstraint = oldActiveConstraint;
        }

        /// <summary>
        /// Sets the part transform on an internal level and does not check for constraints.
        /// </summary>
        /// <param name="nodeToUpdate"></param>
        /// <param name="newWorldTransform"></param>
        /// <param name="nodesMoving"></param>
        private static void SetPartTransformInternal(IHierarchyPartNode nodeToUpdate, IMatrix4x4 newWorldTransform, IDictionary<IHierarchyPartNode, bool> nodesMoving)
        {
            // The new world matrix is applied and the node is flagged as moved, so later
            // constraint checks in the batch treat it as done.
            nodeToUpdate.Part.SetWorldTransform(newWorldTransform, true);
            nodesMoving[nodeToUpdate] = true;
        }

        /// <summary>
        /// Returns a rotation matrix for a rotational constraint and, for any other constraint,
        /// the matrix that moves the part along the constraint (with a rotation first for a point constraint).
        /// </summary>
        /// <param name="node"></param>
        /// <param name="transform"></param>
        /// <param name="physicalConstraint"></param>
        /// <returns></returns>
        private IMatrix4x4 GetConstraintTransform(IHierarchyPartNode node, IMatrix4x4 transform, PhysicalConstraint physicalConstraint)
        {
            // A rotational constraint returns the rotation for the angle between target and
            // current. Other types may add a rotation (point constraints only). When the projected
            // distance along the constraint is non-zero, the matrix is replaced by the constraint
            // manager's move; if that returns null, the full change from current to target is
            // used.
            IMatrix4x4 constraintTransform = N3DServices.N3DFactory.PrimitivesFactory.CreateMatrix4x4();

            switch(physicalConstraint.Type)
            {
                case ConstraintType.Rotational:
                {
                    constraintTransform = m_KnowledgeObjectContext.ConstraintManager.RotateNode(
                                node, ConstraintCalculator.FindRelativeAngleBetweenParts(transform,
                                                                                                  node.Part.WorldTransform,
                                                                                                  physicalConstraint),
                                false);
                    break;
                }
                default:
                {
                    if (physicalConstraint.Type == ConstraintType.Point)
                    {
                        constraintTransform.AddTransform(
                            m_KnowledgeObjectContext.ConstraintManager.RotateNode(
                                node, ConstraintCalculator.FindRelativeAngleBetweenParts(transform,
                                                                                         node.Part.WorldTransform,
                                                                                         physicalConstraint),
                                false));
                    }

                    // Distance is measured between the target and current translations, projected
                    // by the constraint.
                    double distanceToMove = physicalConstraint.GetPartsProjectedDistance(transform.Translation, node.Part.WorldTransform.Translation);

                    if (distanceToMove != 0)
                    {
                        constraintTransform = m_KnowledgeObjectContext.ConstraintManager.MoveNode(node,
                                                                                                  distanceToMove);
                        if (constraintTransform == null)
                        {
                            // Fallback: the inverse of the current world matrix combined with the
                            // target gives the whole change from current to target.
                            constraintTransform = node.Part.WorldTransform.Inverse();
                            constraintTransform.AddTransform(transform);
                        }
                    }
                    break;
                }
            }

            return constraintTransform;
        }

        /// <summary>
        /// Returns a list of the part and all the parts related to it
        /// </summary>
        /// <param name="nodeToUpdate"></param>
        /// <param name="constrainedPart"></param>
        /// <returns></returns>
        private IEnumerable<IHierarchyPartNode> GetRelatedPartsList(IHierarchyPartNode nodeToUpdate, IHierarchyPartNode constrainedPart, ICollection<string> lockedAssemblies)
        {
            // Starts with the constrained part. If nodeToUpdate is locked in an assembly listed in
            // lockedAssemblies, the other parts of that assembly are added, and finally the parts
            // attached to all of these according to the selection controller.
            List<IHierarchyPartNode> relatedParts = new List<IHierarchyPartNode>();

            relatedParts.Add(constrainedPart);

            if (nodeToUpdate.IsLocked && lockedAssemblies.Contains(nodeToUpdate.LockedAssemblyRoot.ID))
            {
                foreach (IHierarchyPartNode partNode in nodeToUpdate.LockedAssemblyRoot.Enumerate(NodeCollector.Selector.DescendantNodesOnly & NodeCollector.Selector.PartNodes))
                {
                    // The reference check keeps the constrained part from being added twice when
                    // it belongs to the same assembly.
                    if (!ReferenceEquals(partNode, constrainedPart))
                    {
                        relatedParts.Add(partNode);
                    }
                }
            }

            // The context's selection controller must be a SelectionControllerBase for this
            // extension call.
            IList<IHierarchyPartNode> attachedParts = (m_KnowledgeObjectContext.SelectionController as SelectionControllerBase).ExtendSelectionWithAttachedParts(relatedParts);
            relatedParts.AddRange(attachedParts);

            return relatedParts;
        }

        private void OnChangeNodesVisibility(object sender, ChangeNodesVisibility.Arguments arguments)
        {
            // Visibility requests arriving through the hub change part nodes only, with no events
            // and no undo record.
            SetNodesVisibility(arguments.ValueObject.Nodes.Values, arguments.ValueObject.Visibility, false);
        }

        private IHierarchyNode InternalFindNode(IHierarchyNode currentNode, string nodeID)
        {
            // Pre-order depth-first search: the current node is checked first, then the children
            // of HierarchyBranchNode instances in their stored order; the first match wins.
            Precondition.ArgumentNotNull(currentNode, "currentNode");

            IHierarchyNode foundNode = null;

            if (currentNode.ID == nodeID)
            {
                foundNode = currentNode;
            }

            // if the current node is a branch node and we haven't found the node 
            // in question, continue searching the children of the curent node.
            if (foundNode == null && currentNode is HierarchyBranchNode)
            {
                foreach (IHierarchyNode node in ((HierarchyBranchNode)currentNode).Children.Values)
                {
                    foundNode = InternalFindNode(node, nodeID);
                    if (foundNode != null)
                    {
                        break;
                    }
                }
            }

            return foundNode;
        }

        private void ContextModified()
        {
            EventHub hub = EventHubController.Instance[EventHubKey];
            if (hub != null)
            {
                // Always reports the context as modified (true); used after lock changes and tree
                // edits.
                hub.Events[typeof(ContextModified)].Invoke(this, new ContextModified.Arguments(
                new ContextModified.Arguments.Values(
                m_KnowledgeObjectContext, true)));
            }
        }

        /// <summary>
        /// Separate the branches from the parts. parts are not added to the collection.
        /// </summary>
        /// <param name="nodes"></param>
        /// <returns></returns>
        private static ArrayList GetGroupedBranches(ICollection nodes)
        {
            // Locked branches are added whole and only once. For unlocked branches, the part-node
            // enumeration is walked and only items that are HierarchyBranchNode instances are
            // kept, each once.
            Precondition.ArgumentNotNull(nodes, "nodes");

            ArrayList branches = new ArrayList();

            foreach (object node in nodes)
            {
                HierarchyBranchNode branchNode = node as HierarchyBranchNode;

                if (branchNode == null)
                    continue;

                if (branchNode.DescendantNodesLocked)
                {
                    if (!branches.Contains(node))
                    {
                        branches.Add(node);
                    }
                }
                else
                {
                    foreach (object collectedNode in branchNode.Enumerate(NodeCollector.Selector.PartNodes))
                    {
                        HierarchyBranchNode collectedBranchNode = collectedNode as HierarchyBranchNode;
                        if (collectedBranchNode != null && !branches.Contains(collectedNode))
                        {
                            branches.Add(collectedNode);
                        }
                    }
                }
            }

            return branches;
        }

        protected override void CurrentDataLocationChangedHandler(
            object sender,
            CurrentDataLocationChanged.Arguments currentDataLocationChangedArgs)
        {
            // Same filter as SaveLoadedData: only this context's hierarchy reference updates the
            // stored location.
            if (m_KnowledgeObjectContext == currentDataLocationChangedArgs.ValueObject.Context &&
                currentDataLocationChangedArgs.ValueObject.DataReferenceType == DataReferenceType)
            {
                m_CurrentDataLocation = currentDataLocationChangedArgs.ValueObject.CurrentDataLocation;
            }
        }

        /// <summary>
        /// Updates the node's label collection based on its parent
        /// </summary>
        /// <param name="node"></param>
        private bool UpdateLabelCollection(IHierarchyNode node)
        {
            // Makes the node's label names match its parent's. Labels the parent lacks are
            // removed, and labels it has are added with an empty value. Returns false if anything
            // changed. Example: parent {A, B}, node {B, C}: C is removed, A is added, and the
            // result is false.
            Precondition.ArgumentNotNull(node, "HierarchyDataManager->UpdateLabelCollection->InputNode");

            bool updated = true;
            // The node must have a parent; a node with none fails here.
            IHierarchyNode parentNode = node.Parent;

            // labels that node has while parent does not
            foreach (string label in node.Details.Labels.GetLabelNames())
            {
                if (!parentNode.Details.Labels.ContainsLabel(label))
                {
                    node.Details.Labels.Remove(label);
                    updated = false;
                }
            }

            // labels that parent has while node does not
            foreach (string label in parentNode.Details.Labels.GetLabelNames())
            {
                if (!node.Details.Labels.ContainsLabel(label))
                {
                    node.Details.Labels.Add(label, string.Empty);
                    updated = false;
                }
            }

            return updated;
        }

        /// <summary>
        /// Move the node(s) to another location (branch) on the display
        /// No additional condition checking is performed.
        /// Events are fired only if requested.
        /// set the dirty flag to true
        /// </summary>
        /// <param name="nodeToMove"></param>
        /// <param name="destinationNode"></param>
        /// <param name="fireEvents"></param>
        private IHierarchyNodeCollection MoveSingleHierarchyNode(IHierarchyNode nodeToMove, IHierarchyBranchNode destinationNode, bool fireEvents)
        {
            // Wraps a single node in a collection and runs the full MoveHierarchyNodes path.
            Precondition.ArgumentNotNull(nodeToMove, "HierarchyManagement.MoveSingleHierarchyNode: nodeToMove");
            Precondition.ArgumentNotNull(destinationNode, "HierarchyManagement.MoveSingleHierarchyNode: destinationNode");

            IHierarchyNodeCollection nodesToMove = new HierarchyNodeCollection();
            nodesToMove.Add(nodeToMove);

            return MoveHierarchyNodes(nodesToMove, destinationNode, fireEvents);
        }

        /// <summary>
        /// Move the node(s) to another location (branch) on the display
        /// No additional condition checking is performed.
        /// Events are fired only if requested.
        /// set the dirty flag to true
        /// </summary>
        /// <param name="nodesToMove"></param>
        /// <param name="destinationNode"></param>
        /// <param name="fireEvents"></param>
        public IHierarchyNodeCollection MoveHierarchyNodes(IHierarchyNodeCollection nodesToMove, IHierarchyBranchNode destinationNode, bool fireEvents)
        {
            // Moves nodes into destinationNode while keeping locks, callouts and visibility
            // consistent. It unlocks the grouped ancestors involved, moves, relocks those that
            // still hold parts, fixes callouts and visibility, and optionally fires the buffered
            // child events. It returns the locked branches left with no parts.
            Precondition.ArgumentNotNull(nodesToMove, "HierarchyManagement.MoveHierarchyNodes(private): nodesToMove");
            Precondition.Check(nodesToMove.Count > 0, "HierarchyManagement.MoveHierarchyNodes(private): must move at least one nodes");
            Precondition.ArgumentNotNull(destinationNode, "HierarchyManagement.MoveHierarchyNodes(private): destinationNode");

            IHierarchyNodeCollection topMostNodes = new HierarchyNodeCollection();

            // The Move count silences RootDescendantModifiedHandler until the matching Decrement
            // at the end; an exception in between leaves the count raised.
            m_OperationCounter.Increment(NodeOperation.Move);

            ArrayList childModifiedEventValues = new ArrayList();

            IndexedHierarchyNodeCollection branchesToRegroup = new IndexedHierarchyNodeCollection();

            // The destination's locked ancestors go in first and the moved nodes' ancestors after,
            // in one list ordered ancestors before descendants.
            GetGroupedAncestors(destinationNode, branchesToRegroup);
            GetGroupedAncestors(nodesToMove, branchesToRegroup);

            CalloutCollection visibleCallouts = new CalloutCollection();
            // Visible callouts on the branches about to be unlocked are recorded so they can be
            // set visible again after relocking.
            GetHierarchyVisibleCallouts(branchesToRegroup, visibleCallouts);

            CalloutCollection floaterCallouts = new CalloutCollection();
            IHierarchyNodeCollection shouldExcludeForFloatingCallouts = new HierarchyNodeCollection();
            shouldExcludeForFloatingCallouts.Add(destinationNode);
            // Callouts on the moved nodes' ancestors that point at the moved nodes will become
            // floaters. Callouts on the destination itself are excluded, so they stay attached.
            GetHierarchyAncestorFloatCallouts(nodesToMove, floaterCallouts, shouldExcludeForFloatingCallouts);


            IHierarchyNodeCollection invisibleNodes = new HierarchyNodeCollection();
            foreach (HierarchyNodeBase node in nodesToMove.Values)
            {
                if (node.Visible == false)
                {
                    invisibleNodes.Add(node);
                }
            }

            // The moved nodes' final visibility follows the destination, unless the destination
            // sits in a locked assembly whose root is hidden. Example: a visible branch inside a
            // hidden locked assembly gives false.
            bool shouldMakeTheNodeVisibleAfterMovement = destinationNode.Visible;

            if (destinationNode.IsLocked && !destinationNode.LockedAssemblyRoot.Visible)
            {
                shouldMakeTheNodeVisibleAfterMovement = false;
                // The hidden locked root is added so that it, along with the hidden moved nodes,
                // is temporarily shown; SetNodesVisibility touches only part nodes, so the branch
                // entry itself is skipped there.
                invisibleNodes.Add(destinationNode.LockedAssemblyRoot);
            }
            else if (destinationNode.IsRootOfLockedAssembly && !destinationNode.Visible)
            {
                invisibleNodes.Add(destinationNode);
            }


            // Hidden nodes are made visible without events before the move, and their visibility
            // is set again at the end.
            SetNodesVisibility(invisibleNodes.Values, true, false);

            UngroupBranches(branchesToRegroup, false, false);
            InternalMoveHierarchyNodes(nodesToMove, destinationNode, childModifiedEventValues);

            #region Record Node Children Modified
            // don't fire the Event here
            branchesToRegroup.Reverse();

            // Walking backwards keeps RemoveAt from skipping entries. Locked branches left with no
            // parts are not relocked and are returned instead.
            for (int i = branchesToRegroup.Count - 1; i >= 0; i--)
            {
                Invariant.Check(branchesToRegroup[i] is HierarchyBranchNode,
                        "branches to regroup must be a branch node.");

                HierarchyBranchNode branchNode = branchesToRegroup[i] as HierarchyBranchNode;

                if (branchNode.Collect(NodeCollector.Selector.PartNodes).Count == 0)
                {
                    branchesToRegroup.RemoveAt(i);
                    topMostNodes.Add(branchNode);
                }
            }

            // Relocked without undo or events, like the unlock above.
            GroupBranches(branchesToRegroup, false, false);

            foreach (Callout callout in floaterCallouts)
            {
                callout.MakeAFloater();
            }

            foreach (Callout callout in visibleCallouts)
            {
                callout.IsVisible = true;
            }

            #endregion

            // Destination in a locked assembly: every part of that assembly takes the computed
            // visibility. Destination that is itself a locked root: its parts do. Otherwise the
            // nodes hidden before the move are hidden again.
            if (destinationNode.IsLocked)
            {
                ICollection partsToSetVisibility =
                    destinationNode.LockedAssemblyRoot.Collect(NodeCollector.Selector.PartNodes).Values;
                SetNodesVisibility(partsToSetVisibility, shouldMakeTheNodeVisibleAfterMovement, false);
            }
            else if (destinationNode.IsRootOfLockedAssembly)
            {
                ICollection partsToSetVisibility =
                    destinationNode.Collect(NodeCollector.Selector.PartNodes).Values;
                SetNodesVisibility(partsToSetVisibility, shouldMakeTheNodeVisibleAfterMovement, false);
            }
            else
            {
                SetNodesVisibility(invisibleNodes.Values, false, false);
            }

            #region Fire the Event

            if (fireEvents)
            {
                // Firing events requires a key and a live hub; both are checked as invariants
                // rather than skipped.
                Invariant.ObjectNotNull(this.EventHubKey, "EventHubKey");
                EventHub hub = EventHubController.Instance[EventHubKey];

                Invariant.ObjectNotNull(hub, "hub");
                // Removal and addition entries are fired in the order InternalMoveHierarchyNodes
                // recorded them, now that the counter no longer needs to suppress anything.
                foreach (NodeChildrenModified.Arguments.Values v in childModifiedEventValues)
                {
                    hub.Events[typeof(NodeChildrenModified)].Invoke(this, new NodeChildrenModified.Arguments(v));
                }

                foreach (HierarchyBranchNode node in branchesToRegroup.Values)
                {
                    // Relocked branches refresh their highlight from their own selection state.
                    node.SetBranchHighlight(node.Selected);
                }
            }
            #endregion

            m_OperationCounter.Decrement(NodeOperation.Move);

            return topMostNodes;
        }


        /// <summary>
        /// Check if a part is constrained or if it is locked to an assembly that is constrained.
        /// </summary>
        /// <param name="part"></param>
        /// <param name="lockedAssemblies"></param>
        /// <returns>Iphysical constraint if the part is constrained or if it is locked to an assembly that is constrained, otherwise null</returns>
        IPhysicalConstraint GetActivePhysicalConstraint(IHierarchyPartNode part, ICollection<string> lockedAssemblies)
        {
            // For a part in a listed locked assembly, the assembly's external constraints are
            // looked up and reduced to physical ones. Exactly one is returned if active, else
            // null. Several fall back to the part's own active constraint. None gives null. Parts
            // outside such an assembly use their own constraint.
            Precondition.ArgumentNotNull(part, "part");

            List<IHierarchyPartNode> relatedParts = new List<IHierarchyPartNode>();
            if (part.IsLocked && lockedAssemblies.Contains(part.LockedAssemblyRoot.ID))
            {
                foreach (IHierarchyPartNode node in part.LockedAssemblyRoot.Enumerate(NodeCollector.Selector.DescendantNodesOnly & NodeCollector.Selector.PartNodes))
                {
                    relatedParts.Add(node);
                }

                // The context's constraint manager must be the concrete ConstraintManager for this
                // lookup.
                IList<IConstraint> constraints = (m_KnowledgeObjectContext.ConstraintManager as
                                                 ConstraintManagement.ConstraintManager).FindExternalConstraintsInParts(relatedParts);

                (constraints as List<IConstraint>).RemoveAll(c => !(c is IPhysicalConstraint));

                if (constraints.Count == 1)
                {
                    IConstraint constraintToReturn = constraints[0];

                    if (constraintToReturn.Active)
                        return constraintToReturn as IPhysicalConstraint;
                }
                else if (constraints.Count > 1)
                {
                    return GetActiveConstraintForConstrainedPart(part);
                }

                return null;
            }
            else
            {
                return GetActiveConstraintForConstrainedPart(part);
            }
        }

        /// <summary>
        /// Get the branches that are at the top most
        /// among the input set of branches
        /// </summary>
        /// <param name="sourceBranches"></param>
        /// <returns></returns>
        private IHierarchyNodeCollection GetTopMostBranches(IHierarchyNodeCollection sourceBranches)
        {
            // Pairwise check: a branch is kept unless it descends from another branch in the set.
            // Example: {A, B under A, C} gives {A, C}.
            Precondition.ArgumentNotNull(sourceBranches, "sourceBranches");

            IHierarchyNodeCollection topMostBranches = new HierarchyNodeCollection();
            foreach (IHierarchyBranchNode branch in sourceBranches.Values)
            {
                bool isAtTop = true;

                foreach (IHierarchyBranchNode other in sourceBranches.Values)
                {
                    if (branch != other &&
                        branch.IsDescendantOf(other))
                    {
                        isAtTop = false;
                        break;
                    }
                }

                if (isAtTop)
                {
                    topMostBranches.Add(branch);
                }
            }

            return topMostBranches;
        }

        /// <summary>
        /// Orders the parts so that attachment parents come before their children.
        /// </summary>
        /// <param name="partNodes"></param>
        /// <returns></returns>
        public static ICollection<IPart> SortPartsUsingAttachments(IHierarchyNodeCollection partNodes)
        {
            // Builds an attachment forest from the parts' snap-to links and returns the parts
            // top-down, so each parent precedes the parts attached to it.
            AttachmentTree attachmentTree = new AttachmentTree();

            BuildAttachmentTree(attachmentTree, partNodes);

            return attachmentTree.GetTopDownOrderedList();
        }

        /// <summary>
        /// Create an AttachmentTree given a collection of part nodes. The tree
        /// is created at the top-level, i.e. root is the top-level grandparent
        /// </summary>
        /// <param name="attachmentTree"></param>
        /// <param name="partNodes"></param>
        private static void BuildAttachmentTree(AttachmentTree attachmentTree, IHierarchyNodeCollection partNodes)
        {
            // childrenTable maps each in-set parent to the in-set parts snapped to it; these are
            // linked into the tree after the first pass.
            Dictionary<IPart, List<IPart>> childrenTable = new Dictionary<IPart, List<IPart>>();

            foreach (IHierarchyPartNode partNode in partNodes.Values)
            {
                IHierarchyPartNode parentNode = partNode.Part.GetSnapToNode();

                IPart parent = parentNode == null ? null : parentNode.Part;
                IPart child = partNode.Part;

                // A part with no snap-to parent, or whose parent is outside the given set, becomes
                // a top-level entry under the tree root. The Contains check looks the parent up by
                // ID.
                if (parent == null || !partNodes.Contains(parent.ID))
                {
                    attachmentTree.InsertNode(attachmentTree.RootNode, child);
                }
                else
                {
                    List<IPart> children = null;
 
                    if (childrenTable.TryGetValue(parent, out children))
                    {
                        children.Add(child);
                    }
                    else
                    {
                        children = new List<IPart>();
                        children.Add(child);
                        childrenTable.Add(parent, children);
                    }
                }
            }

            // Expansion starts at the root, so only parts whose parent chain reaches a top-level
            // entry end up in the tree.
            ExpandAttachmentTree(attachmentTree.RootNode, childrenTable);
        }

        /// <summary>
        /// Traverse the given table and build the tree depth-first.
        /// </summary>
        /// <param name="currentTreeNode"></param>
        /// <param name="childrenTable"></param>
        private static void ExpandAttachmentTree(AttachmentTree.Node currentTreeNode, Dictionary<IPart, List<IPart>> childrenTable)
        {
            // Depth-first: each node gets its children from the table, then is expanded itself, so
            // the Children collection being iterated here is never added to during the loop.
            foreach (AttachmentTree.Node node in currentTreeNode.Children)
            {
                PopulateTreeNode(node, childrenTable);
                ExpandAttachmentTree(node, childrenTable);
            }
        }

        private static void PopulateTreeNode(AttachmentTree.Node node, Dictionary<IPart, List<IPart>> childrenTable)
        {
            List<IPart> children;

            // Parts with no entry in the table are leaves.
            if (!childrenTable.TryGetValue(node.Part, out children))
                return;

            foreach (IPart child in children)
            {
                AttachmentTree.Node newNode = new AttachmentTree.Node();
                newNode.Part = child;

                node.Children.Add(newNode);
            }
        }

        /// <summary>
        /// Fires NodeVisibilityChanged on Event Hub for each node in collection
        /// and then sends InvalidateRegion on the Event Hub
        /// </summary>
        /// <param name="modifiedNodes"></param>
        /// <param name="sender"></param>
        /// <param name="eventHubKey"></param>
        private void GenerateVisibilityEvents(HierarchyNodeCollection modifiedNodes, object sender, object eventHubKey)
        {
            // For each changed node, fires NodeVisibilityChanged with the inverse of its current
            // visibility. Each locked assembly root touched by those nodes but not among them then
            // gets one extra event, followed by a single full invalidate.
            Precondition.ArgumentNotNull(sender, "sender");
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");

            EventHub hub = EventHubController.Instance[eventHubKey];
            if (hub != null)
            {
                // list of locked assembly roots. This list includes only
                // rows that are locked but are not among elements in the
                // collection of modified notes
                Hashtable lockedBranches = new Hashtable();

                // The first part seen for a locked root decides the visibility value recorded for
                // that root; later parts of the same assembly do not change it.
                foreach (HierarchyNodeBase node in modifiedNodes.Values)
                {
                    hub.Events[typeof(NodeVisibilityChanged)].Invoke(
                        sender,
                        new NodeVisibilityChanged.Arguments(
                            new NodeVisibilityChanged.Arguments.Values(node, !node.Visible)));

                    if (node.IsLocked)
                    {
                        // if the part belongs to a locked assembly, keep track of root of 
                        // that assembly as it must be updated as well on the screen

                        IHierarchyNode lockedRoot = node.LockedAssemblyRoot;

                        if (!lockedBranches.Contains(lockedRoot) &&
                            !modifiedNodes.Contains(lockedRoot.ID))
                        {
                            // not found in the list of modified notes, so add that node visibility
                            // changed event will be also fired but only once for each row
                            lockedBranches.Add(lockedRoot, node.Visible);
                        }
                    }
                    else if (node.IsRootOfLockedAssembly)
                    {
                        // if the part is a root of a locked assembly

                        if (!lockedBranches.Contains(node) &&
                            !modifiedNodes.Contains(node.ID))
                        {
                            // not found in the list of modified notes, so add that node visibility
                            // changed event will be also fired but only once for each row
                            lockedBranches.Add(node, node.Visible);
                        }                        
                    }
                }

                // go through items in the list of locked branches - the ones 
                // that affect UI but were not in the original collection
                foreach (DictionaryEntry entry in lockedBranches)
                {
                    // The stored value is negated, matching the per-node events above.
                    hub.Events[typeof(NodeVisibilityChanged)].Invoke(
                        sender,
                        new NodeVisibilityChanged.Arguments(
                            new NodeVisibilityChanged.Arguments.Values(entry.Key as HierarchyNodeBase, 
                            !(bool)entry.Value)));
                }

                hub.Events[typeof(InvalidateRegion)].Invoke(sender,
                                                            InvalidateRegion.InvalidateAll);
            }
        }
        #endregion

        /// <summary>
        /// Keeps a nesting count for each node operation.
        /// </summary>
        private class OperationCounter
        {
            /// <summary>
            /// Boxed uint counts keyed by NodeOperation.
            /// </summary>
            private Hashtable m_OperationTable;

            public OperationCounter()
            {
                m_OperationTable = new Hashtable();

                // Every enum value starts at 0u. The literal must be a uint because the (uint)
                // unboxing in the indexer would throw InvalidCastException on a boxed int.
                foreach (NodeOperation operation in Enum.GetValues(typeof(NodeOperation)))
                {
                    m_OperationTable[operation] = 0u;
                }
            }

            public uint this[NodeOperation operation]
            {
                get
                {
                    return (uint)m_OperationTable[operation];
                }
            }

            public void Increment(NodeOperation operation)
            {
                // Checked arithmetic throws OverflowException on wrap, so an Increment at
                // uint.MaxValue fails instead of resetting to zero.
                m_OperationTable[operation] = checked((uint)m_OperationTable[operation] + 1u);
            }

            public void Decrement(NodeOperation operation)
            {
                // Decrementing a zero count throws OverflowException, so every Decrement needs a
                // matching earlier Increment.
                m_OperationTable[operation] = checked((uint)m_OperationTable[operation] - 1u);
            }
        }

        /// <summary>
        /// Keys for OperationCounter; each value gets its own independent count.
        /// </summary>
        private enum NodeOperation
        {
            Attach,
            Detach,
            Delete,
            Find,
            Group,
            Ungroup,
            Move
        }
    }
}
