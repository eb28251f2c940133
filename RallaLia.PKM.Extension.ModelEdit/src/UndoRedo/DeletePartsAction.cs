/*
 * Removes a set of hierarchy part nodes as one undoable step and puts them back on rollback,
 * together with their attach relationships, part-order entries and the locked branches that would
 * be left empty. A deletion action records each part's visibility and the relationships touching
 * it when it is built, and starts uncommitted. An insertion action wraps parts that already exist,
 * so it starts committed and its first step is Rollback. Commit and Rollback must alternate, as
 * the CanCommit and CanRollback checks enforce. State saved during a commit (ungrouped branches,
 * order descriptors) is read by the following rollback.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.PropertyGridInternal;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.Attachments;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.ModelManagement;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using NodeModifier = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;

namespace RallaLia.PKM.Extension.ModelEdit.UndoRedo
{
    internal class DeletePartsAction : IAtomicAction 
    {
        #region Constructor & Destructor
        /// <summary>
        /// Builds the action for parts that were just inserted: the map's keys become the parts to
        /// remove and the given attachments the relationships to drop with them. The map's values
        /// are kept only for the PartsInserted event.
        /// </summary>
        public DeletePartsAction(IKnowledgeObjectContext context, IDictionary<IHierarchyPartNode, IHierarchyPartNode> insertingPartsAndReference, IList<IAttachRelationship> insertAttachments) 
        {
            Precondition.ArgumentNotNull(context, "context");
            
            Precondition.Check(insertingPartsAndReference != null && insertingPartsAndReference.Count > 0, "insertingPartsAndReference is invalid");
            
            m_KnowledgeObjectContext = context;

            IHierarchyNodeCollection deletingParts = new HierarchyNodeCollection();
            foreach (IHierarchyPartNode insertingPart in insertingPartsAndReference.Keys) deletingParts.Add(insertingPart);
            
            // PrepareActionForInsertion casts each node to the concrete HierarchyPartNode, so any
            // other implementation of the interface throws InvalidCastException here.
            PrepareActionForInsertion(deletingParts, insertAttachments);

            m_InsertingPartsAndReference = insertingPartsAndReference;
        }

        /// <summary>
        /// Builds the action for parts that exist now. Visibility and related relationships are
        /// captured at this point, before anything changes, so a later commit and rollback work
        /// from this snapshot.
        /// </summary>
        public DeletePartsAction(IKnowledgeObjectContext context, IHierarchyNodeCollection deletingParts) 
        {
            Precondition.ArgumentNotNull(context, "context");
            
            Precondition.Check((deletingParts != null) && (deletingParts.Count > 0), "deletingParts is invalid");
            
            m_KnowledgeObjectContext = context;

            PrepareActionForDeletion(context, deletingParts);
        }
        #endregion

        #region private methods
        /// <summary>
        /// Records every part as visible and takes the attachment list as given. Setting both
        /// commit flags makes CanRollback true, so the first step is UndeleteParts. Because
        /// m_WasCommitted is already true, DeleteParts never computes empty branches for this
        /// action, so m_UngroupedNodes stays empty. Clearing m_IsInsertedEventNeeded makes
        /// UndeleteParts fire PartsInserted itself.
        /// </summary>
        private void PrepareActionForInsertion(IHierarchyNodeCollection deletingParts, IList<IAttachRelationship> attachments) 
        {
            foreach (HierarchyPartNode node in deletingParts.Values) 
            {
                m_DeletingParts.Add(node, true);
            }

            foreach (IAttachRelationship attachment in attachments) 
            {
                m_DeletingAttachRelationships.Add(attachment);
            }

            m_WasCommitted = true;
            m_Committed = true;
            m_IsInsertedEventNeeded = false;
        }

        /// <summary>
        /// Sorts relationships into two lists. A relationship where a deleted part is the child is
        /// deleted. Where a deleted part is the parent, a primary relationship is updated (its
        /// child is moved to a surviving ancestor) and any other kind is deleted.
        /// </summary>
        private void PrepareActionForDeletion(IKnowledgeObjectContext context, IHierarchyNodeCollection deletingParts) 
        {
            foreach (HierarchyPartNode node in deletingParts.Values) 
            {
                m_DeletingParts.Add(node, node.Visible);
                IList<IAttachRelationship> childAttachments = new List<IAttachRelationship>(context.AttachRelationships.GetAttachRelationshipsForChild(node.Part));

                foreach (IAttachRelationship childAttachmentToDelete in childAttachments) 
                {
                    if (!m_DeletingAttachRelationships.Contains(childAttachmentToDelete)) 
                    {
                        m_DeletingAttachRelationships.Add(childAttachmentToDelete);
                    }
                }
            }
            // This loop runs after all child relationships are collected, so a primary link
            // between two deleted parts is only deleted. Example: with A and B both deleted and B
            // primary-attached to A, the A→B link is found as B's child relationship first, and is
            // skipped here when A is scanned as a parent.
            foreach (HierarchyPartNode node in deletingParts.Values) 
            {
                foreach (IAttachRelationship parentAttachment in context.AttachRelationships.GetAttachRelationshipsForParent(node.Part)) 
                {
                    if (parentAttachment.Type == AttachRelationshipTypes.Primary) 
                    {
                        if (!m_DeletingAttachRelationships.Contains(parentAttachment) && !m_UpdatingAttachRelationships.Contains(parentAttachment)) 
                        {
                            m_UpdatingAttachRelationships.Add(parentAttachment);
                        }
                    } 
                    else 
                    {
                        if (!m_DeletingAttachRelationships.Contains(parentAttachment)) 
                        {
                            m_DeletingAttachRelationships.Add(parentAttachment);
                        }
                    }
                }
            }
        }
        #endregion

        #region IUndoableAction
        /// <summary>
        /// Relationships are changed before the parts are removed, and the animation is reset
        /// afterwards. Setting m_WasCommitted makes every later commit reuse the branch list
        /// computed on the first one.
        /// </summary>
        public void Commit() 
        {
            Precondition.Check(CanCommit, "Cannot commit the action.");
            DeleteParts();
            ResetAnimation();
            m_Committed = true;
            m_WasCommitted = true;
        }
        
        /// <summary>
        /// Only valid after a commit. It clears m_Committed but leaves m_WasCommitted set.
        /// </summary>
        public void Rollback() 
        {
            Precondition.Check(CanRollback, "Cannot rollback the action.");
            UndeleteParts();
            ResetAnimation();
            m_Committed = false;
        }

        public bool CanRollback
        {
            get { return m_Committed; }
        }

        public bool CanCommit
        {
            get { return !m_Committed; }
        }

        public string Description
        {
            get { return ItemDescription; }
        }
        #endregion

        #region Private
        /// <summary>
        /// On the first commit of a deletion action, locked branches that would become empty are
        /// ungrouped before the parts go. Later redos reuse that list, so UndeleteParts always
        /// receives the same branches. FireUpdateEvent sits in finally, so views are refreshed even
        /// if removal throws.
        /// </summary>
        private void DeleteParts() 
        {
            DeleteRelationships();

            if (!m_WasCommitted) m_UngroupedNodes = GetEmptyBranches();
            
            if (m_UngroupedNodes.Count > 0)
            {
                m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.UngroupBranches(m_UngroupedNodes, false, false);
            }

            try
            {
                IHierarchyNodeCollection nodesToUnhide = ExtractNodesToUnhide();

                // Hidden parts, or the locked assembly roots that contain them, are made visible
                // for the duration of DeletePartsInternal.
                m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.SetNodesVisibility(nodesToUnhide.Values, true, false);

                DeletePartsInternal(nodesToUnhide);

                // DeletePartsInternal has added every deleted part to nodesToUnhide and removed
                // any branch left with no parts. This call therefore hides the deleted nodes and
                // the locked roots that still hold parts.
                m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.SetNodesVisibility(nodesToUnhide.Values, false, false);

                m_KnowledgeObjectContext.SelectionController.DeselectAll();   
            }
            finally
            {
                FireUpdateEvent();
            }
        }

        /// <summary>
        /// Undoes DeleteParts in this order: the hierarchy manager restores the parts with their
        /// recorded visibility and the ungrouped branches, then the part order is restored and the
        /// restored parts are selected. Relationships are restored last, once their parts exist
        /// again.
        /// </summary>
        private void UndeleteParts() 
        {
            m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.UndeleteParts(m_DeletingParts, m_UngroupedNodes, m_IsInsertedEventNeeded);            

            RestorePartsOrdering();

            // False only on the insertion path. There this action raises PartsInserted with the
            // stored part-to-reference map; otherwise the flag is passed to the hierarchy manager
            // instead.
            if (!m_IsInsertedEventNeeded) FireInsertedEvent();

            SelectParts();

            RestoreRelationships();

            FireUpdateEvent();
        }


        /// <summary>
        /// Entries saved by DeletePartsInternal are re-added and the cache is cleared, so the next
        /// commit can refill it without duplicate keys. If nothing was saved, as on the insertion
        /// path's first rollback, a fresh descriptor is built from each part's ID and voxel count.
        /// </summary>
        private void RestorePartsOrdering()
        {
            foreach (IPartOrderDescriptor orderEntry in m_DeletedPartOrderDescriptors.Values)
            {
                m_KnowledgeObjectContext.KnowledgeObject.PartsOrder.Add(orderEntry);
            }

           if (m_DeletedPartOrderDescriptors.Count > 0)
           {
               // All parts are still in the model behind the scenes.
               m_DeletedPartOrderDescriptors.Clear();
           }
           else
           {
               // All parts have been removed entirely from the model.
               foreach (IHierarchyPartNode node in m_DeletingParts.Keys)
               {
                   IPartOrderDescriptor orderEntry = new PartOrderDescriptor(node.ID, node.VoxelCount);
                   m_KnowledgeObjectContext.KnowledgeObject.PartsOrder.Add(orderEntry);
               }
           }

            // The entries are added without regard to the current order, so an active sort order
            // is applied again; with None the list is left as it is.
            PartSortOrder currSortOrder = m_KnowledgeObjectContext.KnowledgeObject.PartsOrder.CurrentSortOrder;
            if (currSortOrder != PartSortOrder.None)
            {
                m_KnowledgeObjectContext.KnowledgeObject.PartsOrder.Sort(currSortOrder);
            }
        }

        /// <summary>
        /// Clears the selection across the whole hierarchy, then selects exactly the restored
        /// parts. Both changes happen between BeginSelectionUpdate and EndSelectionUpdate.
        /// </summary>
        private void SelectParts() 
        {
            m_KnowledgeObjectContext.SelectionController.BeginSelectionUpdate();
            
            m_KnowledgeObjectContext.HierarchyRoot.Apply(NodeModifier.Modifier.DeselectNodes);

            HierarchyNodeCollection partsToReselect = new HierarchyNodeCollection();
            foreach (IHierarchyPartNode node in m_DeletingParts.Keys) 
            {
                partsToReselect.Add(node);
            }

            partsToReselect.Apply(NodeModifier.Modifier.SelectNodes);
            m_KnowledgeObjectContext.SelectionController.EndSelectionUpdate();
        }
        
        /// <summary>
        /// For each part whose parent branch holds only parts being deleted, walks up the ancestors
        /// while each one holds the same number of parts as that parent, meaning it would become
        /// empty too. Ancestors with DescendantNodesLocked are collected. Example: parent P holds
        /// parts a and b, both deleted (count 2), and grandparent G holds only those same 2, so G
        /// is checked; a great-grandparent with 5 parts ends the walk.
        /// </summary>
        private IHierarchyNodeCollection GetEmptyBranches() 
        {
            IHierarchyNodeCollection emptyBranches = new HierarchyNodeCollection();
            foreach (IHierarchyPartNode node in m_DeletingParts.Keys) 
            {
                IHierarchyNodeCollection currBranchlist = new HierarchyNodeCollection();
                bool empty = true;
                foreach (IHierarchyPartNode part in node.Parent.Enumerate(NodeCollector.Selector.PartNodes)) 
                {
                    // The flag can only go from true to false, so one surviving part marks the
                    // branch as not empty.
                    if (!m_DeletingParts.Keys.Contains(part)) empty = false;
                }

                if (empty) 
                {
                    IHierarchyBranchNode branchNode = node.Parent;
                    int branchPartCount = node.Parent.Collect(NodeCollector.Selector.PartNodes).Count;
                    while (branchNode != null && branchNode.Collect(NodeCollector.Selector.PartNodes).Count == branchPartCount) 
                    {
                        if (branchNode.DescendantNodesLocked) currBranchlist.Add(branchNode);
                        branchNode = branchNode.Parent;
                    }
                    
                    if (currBranchlist.Count > 0)
                    {
                        emptyBranches.Add(currBranchlist.Values);
                    }
                }
            }

            return emptyBranches;
        }

        /// <summary>
        /// Visible parts contribute nothing. A hidden unlocked part is unhidden itself. A hidden
        /// locked part is represented by its LockedAssemblyRoot, added once even when several parts
        /// share that root.
        /// </summary>
        private IHierarchyNodeCollection ExtractNodesToUnhide() 
        {
            IHierarchyNodeCollection nodesToUnhide = new HierarchyNodeCollection();

            foreach (IHierarchyPartNode node in m_DeletingParts.Keys) 
            {
                if (!node.Visible) 
                {
                    if (node.IsLocked) 
                    {
                        IHierarchyBranchNode branch = node.LockedAssemblyRoot;
                        if (!nodesToUnhide.Contains(branch.ID)) 
                        {
                            nodesToUnhide.Add(branch);
                        }
                    } 
                    else 
                    {
                        nodesToUnhide.Add(node);
                    }
                }
            }
            return nodesToUnhide;
        }

        /// <summary>
        /// Requires the knowledge object to be a ThreeKOKnowledgeObject. The parts are removed from
        /// it, from the part order (with each descriptor saved for RestorePartsOrdering), from the
        /// hierarchy data manager and the part manager, and finally from the workspace.
        /// </summary>
        private void DeletePartsInternal(IHierarchyNodeCollection nodesToUnhide) 
        {
            ThreeKOKnowledgeObject kp = m_KnowledgeObjectContext.KnowledgeObject as ThreeKOKnowledgeObject;
            Invariant.Check(kp != null, "DeletePartAction.Undo: knowledge object is not a 3KO.");
            kp.DeleteParts(m_DeletingParts.Keys);

            // Unlink parts from the part order descriptor            
            foreach (IHierarchyPartNode node in m_DeletingParts.Keys)
            {
                IPartOrderDescriptor orderEntry = kp.PartsOrder[node.ID];
                // Saved per part, because RestorePartsOrdering puts back these same objects rather
                // than new ones.
                m_DeletedPartOrderDescriptors.Add(node, orderEntry);
                kp.PartsOrder.Remove(orderEntry);
            }

            IHierarchyNodeCollection parts = new HierarchyNodeCollection();
            foreach (IHierarchyPartNode node in m_DeletingParts.Keys) 
            {
                parts.Add(node);
            }

                        
            m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.DeleteParts(parts);
            m_KnowledgeObjectContext.PartManager.RemoveParts(parts);
            
            foreach (IHierarchyPartNode node in m_DeletingParts.Keys) 
            {
                // Each deleted part joins nodesToUnhide, so the caller's second SetNodesVisibility
                // call hides it again.
                if (!nodesToUnhide.Contains(node.ID)) nodesToUnhide.Add(node);

                // was last part in branch node?
                IHierarchyBranchNode branchNode = node.Parent;
                // Climbs only through ancestors with no parts left and removes them from the
                // re-hide set. The walk stops at the first ancestor that still holds a part.
                while (branchNode != null && branchNode.Collect(NodeCollector.Selector.PartNodes).Count == 0) 
                {
                    if (nodesToUnhide.Contains(branchNode)) nodesToUnhide.Remove(branchNode);
                    branchNode = branchNode.Parent;
                }

                m_KnowledgeObjectContext.ActiveConfiguration.Workspace.Remove(node.Part);
            }
        }
        
        /// <summary>
        /// Detaches each deleted part from its parents. Then, for each child of a deleted part, it
        /// climbs the primary chain from that parent until it reaches a parent that is not being
        /// deleted, and moves the child there. Example: C attached to B, B attached to A, B
        /// deleted, so C moves to A. If the chain ends before reaching a surviving part, no entry
        /// is made and the child is not moved. The deleted relationships are removed last.
        /// </summary>
        private void DeleteRelationships() 
        {
            foreach (IHierarchyPartNode node in m_DeletingParts.Keys) 
            {
                m_KnowledgeObjectContext.ActiveAttachments.DetachChild(node.Part);
            }

            IPrimaryAttachRelationships attachRel = m_KnowledgeObjectContext.ActiveConfiguration.Workspace.PrimaryAttachRelationships;
            IDictionary<IWorkspaceObject, IWorkspaceObject> childToParentTable = new Dictionary<IWorkspaceObject, IWorkspaceObject>();

            foreach (IAttachRelationship relationship in m_UpdatingAttachRelationships) 
            {
                IAttachRelationship parentRel = attachRel.GetPrimaryRelationshipByChild(relationship.Parent);
                if (parentRel != null) 
                {
                    while (parentRel != null && m_DeletingParts.ContainsKey((parentRel.Parent as IPart).AssociatedHierarchyNode)) 
                    {
                        parentRel = attachRel.GetPrimaryRelationshipByChild(parentRel.Parent);
                    }
                    if (parentRel != null) childToParentTable.Add(relationship.Child, parentRel.Parent);
                }
            }

            attachRel.MovePartsToNewParents(childToParentTable);
            UpdateAttachmentStatus(childToParentTable);

            EventHub eventHub = EventHubController.Instance[m_KnowledgeObjectContext.EventHubKey];
            // Listeners receive the child-to-new-parent table before the relationships in the
            // deletion list are removed.
            eventHub.Events[typeof(DefaultAttachmentChanged)].Invoke(this, new DefaultAttachmentChanged.Arguments(new DefaultAttachmentChanged.Arguments.Values(childToParentTable)));
            
            foreach (IAttachRelationship relationship in m_DeletingAttachRelationships) 
            {
                m_KnowledgeObjectContext.AttachRelationships.DeleteAttachRelationship(relationship);
            }
        }

        /// <summary>
        /// Moves every child listed for update back to its original primary parent, then restores
        /// each deleted relationship. A restored primary relationship whose child is a restored
        /// part is added to the table, so its attachment is reinterpreted and reported too.
        /// </summary>
        private void RestoreRelationships() 
        {
            IPrimaryAttachRelationships attachRel = m_KnowledgeObjectContext.ActiveConfiguration.Workspace.PrimaryAttachRelationships;
            IDictionary<IWorkspaceObject, IWorkspaceObject> childToParentTable = new Dictionary<IWorkspaceObject, IWorkspaceObject>();
            foreach (IAttachRelationship relationship in m_UpdatingAttachRelationships) 
            {
                childToParentTable.Add(relationship.Child, relationship.Parent);
            }
            attachRel.MovePartsToNewParents(childToParentTable);

            foreach (IAttachRelationship relationship in m_DeletingAttachRelationships) 
            {
                m_KnowledgeObjectContext.AttachRelationships.RestoreAttachRelationship(relationship);
                IHierarchyPartNode childNode = (relationship.Child as IPart).AssociatedHierarchyNode;
                if (relationship.Type.Equals(AttachRelationshipTypes.Primary) && m_DeletingParts.Keys.Contains(childNode) && !childToParentTable.ContainsKey(relationship.Child)) 
                {
                    childToParentTable.Add(relationship.Child, relationship.Parent);
                }
            }

            UpdateAttachmentStatus(childToParentTable);
            
            EventHub eventHub = EventHubController.Instance[m_KnowledgeObjectContext.EventHubKey];

            eventHub.Events[typeof(DefaultAttachmentChanged)].Invoke(this, new DefaultAttachmentChanged.Arguments(new DefaultAttachmentChanged.Arguments.Values(childToParentTable)));
        }

        /// <summary>
        /// Reinterprets both the moved children and their parents at their current location. A
        /// parent shared by several children is interpreted once per child.
        /// </summary>
        private void UpdateAttachmentStatus(IDictionary<IWorkspaceObject, IWorkspaceObject> childToParentTable) 
        {
            Precondition.ArgumentNotNull(childToParentTable, "childToParentTable");
            Invariant.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");

            foreach (IWorkspaceObject partroot in childToParentTable.Keys) 
            {
                m_KnowledgeObjectContext.ActiveAttachments.InterpretUsingCurrentLocation(partroot);
            }

            foreach (IWorkspaceObject partroot in childToParentTable.Values) 
            {
                m_KnowledgeObjectContext.ActiveAttachments.InterpretUsingCurrentLocation(partroot);
            }
        }

        /// <summary>
        /// Needs the concrete KnowledgeObjectContext, otherwise the precondition fails. The event
        /// carries the context and the part-to-reference map given to the insertion constructor.
        /// </summary>
        private void FireInsertedEvent()
        {    
            Precondition.Check(m_KnowledgeObjectContext is KnowledgeObjectContext, "Unsupported type");
            KnowledgeObjectContext context = m_KnowledgeObjectContext as KnowledgeObjectContext;

            EventHub eventHub = EventHubController.Instance[context.EventHubKey];
            Precondition.ArgumentNotNull(eventHub, "event hub");            
            eventHub.Events[typeof(PartsInserted)].Invoke(this, new PartsInserted.Arguments(new PartsInserted.Arguments.Values(m_KnowledgeObjectContext, m_InsertingPartsAndReference)));
        }

        /// <summary>
        /// Asks the property explorer to refresh with a null selection on the PropertiesTab, and
        /// invalidates the whole drawing region.
        /// </summary>
        private void FireUpdateEvent() 
        {            
            Precondition.Check(m_KnowledgeObjectContext is KnowledgeObjectContext, "Unsupported type");
            KnowledgeObjectContext context = m_KnowledgeObjectContext as KnowledgeObjectContext;

            EventHub eventHub = EventHubController.Instance[context.EventHubKey];
            Precondition.ArgumentNotNull(eventHub, "event hub");

            eventHub.Events[typeof(UpdatePropertyExplorer)].Invoke(this, new UpdatePropertyExplorer.Arguments(new UpdatePropertyExplorer.Arguments.Values(null, typeof(PropertiesTab))));
            eventHub.Events[typeof(InvalidateRegion)].Invoke(this, InvalidateRegion.InvalidateAll);
        }
        
        /// <summary>
        /// Publishes AnimationSelected with a null KeyFrameDictionary after each commit and
        /// rollback, because the set of parts has changed.
        /// </summary>
        private void ResetAnimation() 
        {
            EventHub eventHub = EventHubController.Instance[m_KnowledgeObjectContext.EventHubKey];
            Invariant.ObjectNotNull(eventHub, "event hub");
            eventHub.Events[typeof(AnimationSelected)].Invoke(this, new AnimationSelected.Arguments(new AnimationSelected.Arguments.Values(null as KeyFrameDictionary)));
        }
        #endregion

        #region Data members
        /// <summary>
        /// True while the parts are removed; it alone decides CanCommit and CanRollback.
        /// </summary>
        private bool    m_Committed;
        /// <summary>
        /// Set once a commit has run, or from construction on the insertion path. From then on
        /// DeleteParts reuses m_UngroupedNodes instead of recomputing it.
        /// </summary>
        private bool    m_WasCommitted;
        /// <summary>
        /// Passed to the hierarchy manager's UndeleteParts; when false, this action raises
        /// PartsInserted itself.
        /// </summary>
        private bool    m_IsInsertedEventNeeded  = true;
        
        private IKnowledgeObjectContext m_KnowledgeObjectContext;
        /// <summary>
        /// Maps each part to the visibility it had when the action was built; the insertion path
        /// records true.
        /// </summary>
        private IDictionary<IHierarchyPartNode, bool> m_DeletingParts = new Dictionary<IHierarchyPartNode, bool>();
        /// <summary>
        /// Locked branches ungrouped on the first commit and handed back on every undelete.
        /// </summary>
        private IHierarchyNodeCollection m_UngroupedNodes = new HierarchyNodeCollection();
        private IList<IAttachRelationship> m_DeletingAttachRelationships     = new List<IAttachRelationship>();
        private IList<IAttachRelationship> m_UpdatingAttachRelationships     = new List<IAttachRelationship>();
        private IDictionary<IHierarchyPartNode, IHierarchyPartNode> m_InsertingPartsAndReference = new Dictionary<IHierarchyPartNode, IHierarchyPartNode>(); //needed for insert event only
        /// <summary>
        /// Order entries removed at commit, keyed by part. RestorePartsOrdering reads them and then
        /// clears them.
        /// </summary>
        private IDictionary<IHierarchyPartNode, IPartOrderDescriptor> m_DeletedPartOrderDescriptors = new Dictionary<IHierarchyPartNode, IPartOrderDescriptor>();
        private static readonly string ItemDescription = "Delete Parts";
        #endregion
    }
}
