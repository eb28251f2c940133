/*
 * Declares operations on the part hierarchy under a settable root branch: attaching parts,
 * deleting and undeleting parts and branches, grouping and ungrouping branches, moving nodes,
 * setting visibility, colours and materials, and finding a node by ID. Several calls take bool
 * flags named fireEvents, undoable, update or makeUndoable.
 */
using System.Drawing;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3D;
using System;
using System.Collections.ObjectModel;
using System.Collections;

namespace RallaLia.Extensibility.KnowledgeObject.Configuration
{
    public interface IHierarchyDataManager : IBaseDataManager, IDisposable
    {
        void AttachParts(IHierarchyNodeCollection selectedParts);

        void AttachWithRelationship(IPart part, IAttachRelationship relationship);

        void DeleteBranches(IHierarchyNodeCollection branchesToBeDeleted);

        void DeleteParts(IHierarchyNodeCollection partsToBeDeleted);

		IHierarchyNode FindNode(string nodeID);

        IHierarchyNodeCollection GetVisibleNodes();

		void GroupBranches(IHierarchyNodeCollection branchesToGroup, bool undoable, bool update);
        
        IHierarchyBranchNode HierarchyRoot { get; set; }

        /// <summary>
        /// Returns a node collection. UndoMoveHierarchyNodes takes a Hashtable of nodes to source
        /// branches, plus the nodes and callouts whose visibility changed, so undoing a move needs
        /// state recorded when the move was made.
        /// </summary>
        IHierarchyNodeCollection MoveHierarchyNodes(IHierarchyNodeCollection nodesToMove,
            IHierarchyBranchNode destinationNode, bool fireEvents);

        /// <summary>
        /// Takes the non-generic ICollection, so node types are not checked at compile time; the
        /// overload below adds makeUndoable.
        /// </summary>
        void SetNodesVisibility(ICollection nodes, bool visible, bool fireEvents);

        void SetNodesVisibility(ICollection nodes, bool visible, bool fireEvents, bool makeUndoable);

		void UndeleteBranches(IHierarchyNodeCollection branchesToBeUndelete);

		/// <summary>
		/// Each part to undelete is paired with a bool in the dictionary, alongside the ungrouped
		/// nodes and an inserted-event flag.
		/// </summary>
		void UndeleteParts(IDictionary<IHierarchyPartNode, bool> partsForUndelete,
	        IHierarchyNodeCollection ungroupedNodes, bool isInsertedEventNeeded);

        void UndoMoveHierarchyNodes(Hashtable nodesToSourceBranches,
            IHierarchyNodeCollection visibilityChangedNodes,
            ICalloutCollection visibilityChangedCallouts,
            IHierarchyNodeCollection ungroupedNodes, bool isVisibleAfterMovement);

		void UngroupBranches(IHierarchyNodeCollection branchesToUngroup, bool undoable, bool update);

        /// <summary>
        /// SetColors maps each node to a System.Drawing.Color, while ResetColors takes only the
        /// nodes.
        /// </summary>
        void SetColors(IDictionary<IHierarchyPartNode, Color> nodeColors);
        void ResetColors(ICollection<IHierarchyPartNode> nodes);

        void SetMaterials(IDictionary<IHierarchyPartNode, IVPCMaterial> nodeMaterials);

        IHierarchyNodeCollection CreateHierarchyCollection();

        /// <summary>
        /// A ReadOnlyCollection, so callers cannot add or remove entries through it.
        /// </summary>
        ReadOnlyCollection<string> DeletedBranches { get; }
    }
}
