/*
 * Records what a hierarchy move changes so that it can be undone and redone. OnBefore runs before
 * the move: it keeps each moving node's current parent and the destination branch. When the
 * destination is locked, it also collects the nodes and callouts whose visibility will change.
 * OnAfter then packs that state, plus any nodes ungrouped by the move, into an UndoableCommand.
 * Undo and Redo hand that data to the active configuration's HierarchyDataManager and raise
 * ViewerTreeNodeMoved. OnBefore must run first, because OnAfter reads the fields it fills.
 */
namespace RallaLia.PKM.UndoRedo
{
	using System;
	using System.Collections;

	using RallaLia.Extensibility.KnowledgeObject;
	using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

	using RallaLia.PKM.Diagnostics;
	using RallaLia.PKM.Events;
	using RallaLia.PKM.Framework;
	using RallaLia.PKM.Framework.Events;
	using RallaLia.PKM.Framework.UndoRedo;
	using RallaLia.PKM.Framework.ObjectManagement;
	using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;
	using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
	using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

	/// <summary>
	/// Class to Move Hierarchy Nodes
	/// </summary>
	public class MoveHierarchyNodesAction : BaseAction
	{
		#region Public Methods

		/// <summary>
		/// This overriden method is the implementation of OnBefore method defined in the IOnBeforeAction, the objective of this method 
		/// is to store the state of the Database before the operation occurs
		/// </summary>
		/// <param name="sender">The object through which the method call is invoked</param>
		/// <param name="arguments">The arguments sent by the caller</param>
		/// <returns>The result of the method, if the value returned is null it means that no registry should be written to the stack</returns>
		public override IUndoRedoOperation OnBefore(object sender, EventArgs arguments)
		{
			UndoableActionArgs undoArguments = arguments as UndoableActionArgs;
			Precondition.Check(undoArguments != null, "MoveHierarchyNodesAction.OnBefore: arguments is not UndoableActionArgs");
			// The caller passes two values in a fixed order: the collection of nodes being moved,
			// then the destination branch.
			Precondition.Check(undoArguments.Param.Length == 2, "MoveHierarchyNodesAction.OnBefore: Mismatch parameter count");

			// The context is kept in a field because OnAfter builds the command from it and does
			// not read it again from its own arguments.
			m_KnowledgeObjectContext = undoArguments.CurrentKnowledgeObjectContext;

			HierarchyNodeCollection movingNodes = undoArguments.Param.GetValue(0) as HierarchyNodeCollection;
			Precondition.ArgumentNotNull(movingNodes, "MoveHierarchyNodesAction.OnBefore : movingNodes");
			m_DestinationBranch = undoArguments.Param.GetValue(1) as HierarchyBranchNode;
			Precondition.ArgumentNotNull(m_DestinationBranch, "MoveHierarchyNodesAction.OnBefore : m_DestinationBranch");

			// Each node is mapped to the parent it has before the move, so Undo can put it back.
			// Hashtable.Add throws on a duplicate key, so a node may appear only once in the
			// collection.
			foreach (HierarchyNodeBase node in movingNodes.Values)
			{
				m_NodesToSourceBranches.Add(node, node.Parent);
			}

			// Visibility is only collected when the destination is locked or is the root of a
			// locked assembly. Otherwise m_IsVisibleAfterMovement stays false and both visibility
			// lists stay empty.
			if (m_DestinationBranch.IsLocked || m_DestinationBranch.IsRootOfLockedAssembly)
			{
				// A locked branch takes the visibility of its locked assembly's root, while a
				// locked-assembly root uses its own visibility.
				if (m_DestinationBranch.IsLocked)
				{
					m_IsVisibleAfterMovement = m_DestinationBranch.LockedAssemblyRoot.Visible;
				}
				else
				{
					m_IsVisibleAfterMovement = m_DestinationBranch.Visible;
				}

				foreach (HierarchyNodeBase currentNode in movingNodes.Values)
				{
					HierarchyBranchNode currentBranchNode = currentNode as HierarchyBranchNode;
					// A branch whose descendants are not locked is expanded to the part nodes
					// under it, so each part is checked on its own. A part node, or a branch with
					// locked descendants, is checked as a single node.
					if (currentBranchNode != null && !currentBranchNode.DescendantNodesLocked)
					{
						foreach (HierarchyNodeBase node in currentBranchNode.Enumerate(NodeCollector.Selector.PartNodes))
						{
							UpdatePropertySavingList(node, m_IsVisibleAfterMovement);
						}
					}
					else
					{
						UpdatePropertySavingList(currentNode, m_IsVisibleAfterMovement);
					}
				}
			}

			// Returning null writes nothing to the stack at this stage. The entry is produced
			// later by OnAfter.
			return null;
		}

		/// <summary>
		/// This overriden method is the implementation of OnAfter method defined in the IOnAfterAction, the objective of this method 
		/// is to store the state of the Database after the operation occurs
		/// </summary>
		/// <param name="sender">The object through which the method call is invoked</param>
		/// <param name="arguments">The arguments sent by the caller</param>
		/// <returns>The result of the method, if the value returned is null it means that no registry should be written to the stack</returns>
		public override IUndoRedoOperation OnAfter(object sender, EventArgs arguments)
		{
			UndoableActionArgs undoArguments = arguments as UndoableActionArgs;
			Precondition.Check(undoArguments != null, "MoveHierarchyNodesAction.OnAfter: arguments is not UndoableActionArgs");
			// The single parameter holds the nodes ungrouped by the move and may be null, in which
			// case ungroupedNodes stays null.
			Precondition.Check(undoArguments.Param.Length == 1, "MoveHierarchyNodesAction.OnAfter: Mismatch parameter count");

			HierarchyNodeCollection ungroupedNodes = null;
			if (undoArguments.Param.GetValue(0) != null)
			{
				ungroupedNodes = undoArguments.Param.GetValue(0) as HierarchyNodeCollection;
			}

			IUndoRedoOperation command = new UndoableCommand(m_KnowledgeObjectContext,
													m_NodesToSourceBranches,
													m_DestinationBranch,
													m_VisibilityChangedNodes,
													m_VisibilityChangedCallouts,
													ungroupedNodes,
													m_IsVisibleAfterMovement);
			// Valid on UndoableCommand always returns true, so this path always returns the
			// command.
			return command.Valid ? command : null;
		}

		#endregion Public Methods

		#region Private Methods

		/// <summary>
		/// Adds the node to the visibility list when its visibility will flip. Example: a visible
		/// node moved under a hidden locked assembly (isVisibleAfterMovement false) is added, while
		/// a node that is already hidden is not. Duplicates are filtered by ID, so a node reached
		/// through two moving branches is listed once.
		/// </summary>
		private void UpdatePropertySavingList(HierarchyNodeBase node, bool isVisibleAfterMovement)
		{
			Precondition.ArgumentNotNull(node, "MoveHierarchyNodesAction.UpdatePropertySavingList.node");
			Precondition.ArgumentNotNull(m_VisibilityChangedNodes, "MoveHierarchyNodesAction.UpdatePropertySavingList.m_VisibilityChangedNodes");
			Precondition.ArgumentNotNull(m_VisibilityChangedCallouts, "MoveHierarchyNodesAction.UpdatePropertySavingList.m_VisibilityChangedCallouts");
			Precondition.ArgumentNotNull(m_RelativeTransformBefore, "MoveHierarchyNodesAction.UpdatePropertySavingList.m_RelativeTransformBefore");

			if ((node.Visible != isVisibleAfterMovement) && (!m_VisibilityChangedNodes.Contains(node.ID)))
			{
				m_VisibilityChangedNodes.Add(node);
			}

			// Root nodes are skipped here. For any other node, every callout that is currently
			// visible is recorded once, whatever the target visibility is.
			if (!node.IsRoot)
			{
				foreach (Callout callout in node.Details.Callouts)
				{
					if (callout.IsVisible && (!m_VisibilityChangedCallouts.Contains(callout.ID)))
					{
						m_VisibilityChangedCallouts.Add(callout);
					}
				}
			}

			IHierarchyPartNode partNode = node as IHierarchyPartNode;
			if (partNode != null)
			{
				// The indexer overwrites an existing key, so a part node reached twice in one
				// move keeps a single entry.
				m_RelativeTransformBefore[node] = partNode.Part.RelativeTransform;
			}
		}

		#endregion Private Methods

		#region Private Data Members

		/// <summary>
		/// Keys are the moving nodes and values are their parents before the move. The same table
		/// also supplies the moving-node set to the command.
		/// </summary>
		private Hashtable m_NodesToSourceBranches = new Hashtable();

		private HierarchyNodeCollection m_VisibilityChangedNodes = new HierarchyNodeCollection();
		private CalloutCollection m_VisibilityChangedCallouts = new CalloutCollection();

		/// <summary>
		/// Maps part nodes to their part's relative transform before the move. It is filled in
		/// UpdatePropertySavingList.
		/// </summary>
		private Hashtable m_RelativeTransformBefore = new Hashtable();

		#endregion Private Data Members

		#region Internal Class

		/// <summary>
		/// This command class is used to UndoRedo a MoveHierarchyNodesAction
		/// </summary>
		public class UndoableCommand : BaseUndoableInteraction
		{
			#region Public Methods

			/// <summary>
			/// The other collections may be null. Only the node-to-parent map and the destination
			/// branch are checked.
			/// </summary>
			public UndoableCommand(IKnowledgeObjectContext currentContext, Hashtable nodesToSourceBranches, IHierarchyBranchNode destinationBranch, IHierarchyNodeCollection visibilityChangedNodes, CalloutCollection visibilityChangedCallouts, IHierarchyNodeCollection ungroupedNodes, bool isVisibleAfterMovement)
				: base(currentContext)
			{
				Precondition.ArgumentNotNull(nodesToSourceBranches, "movingNodes");
				Precondition.ArgumentNotNull(destinationBranch, "destinationBranch");

				m_MoveHierarchyNodesData = new MoveHierarchyNodesData(nodesToSourceBranches,
																destinationBranch,
																visibilityChangedNodes,
																visibilityChangedCallouts,
																ungroupedNodes, isVisibleAfterMovement);
			}

			/// <summary>
			/// This method returns to the state in which the Database was saved previously
			/// </summary>
			public override void Undo()
			{
				Invariant.Check(m_MoveHierarchyNodesData.MovingNodes.Count > 0, "MoveHierarchyNodesAction.Undo: invalid moving nodes.");
				// Undo is driven by the saved node-to-parent map rather than by the destination.
				// The visibility lists, ungrouped nodes and flag let the manager reverse the rest
				// of the move.
				m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.UndoMoveHierarchyNodes(m_MoveHierarchyNodesData.NodesToSourceBranches,
																	m_MoveHierarchyNodesData.VisibilityChangedNodes,
																	m_MoveHierarchyNodesData.VisibilityChangedCallouts,
																	m_MoveHierarchyNodesData.UngroupedNodes,
																	m_MoveHierarchyNodesData.IsVisibleAfterMovement);

				// The event is raised after the data change, with the moved nodes, so listeners
				// see the restored tree.
				EventHub eventHub = EventHubController.Instance[m_KnowledgeObjectContext.EventHubKey];
				eventHub.Events[typeof(ViewerTreeNodeMoved)].Invoke(this, new ViewerTreeNodeMoved.Arguments(new ViewerTreeNodeMoved.Arguments.Values(m_MoveHierarchyNodesData.MovingNodes)));
			}

			/// <summary>
			/// This method assigns the current state of the Design to the Database 
			/// </summary>
			public override void Redo()
			{
				Invariant.Check(m_MoveHierarchyNodesData.MovingNodes.Count > 0, "MoveHierarchyNodesAction.Redo: invalid moving nodes.");
				// Redo repeats the move from the saved nodes and destination instead of replaying
				// stored states, so the ungrouped-node and visibility data are used only by Undo.
				m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.MoveHierarchyNodes(m_MoveHierarchyNodesData.MovingNodes, m_MoveHierarchyNodesData.DestinationBranch, true);

				EventHub eventHub = EventHubController.Instance[m_KnowledgeObjectContext.EventHubKey];
				eventHub.Events[typeof(ViewerTreeNodeMoved)].Invoke(this, new ViewerTreeNodeMoved.Arguments(new ViewerTreeNodeMoved.Arguments.Values(m_MoveHierarchyNodesData.MovingNodes)));			}

			#endregion Public Methods

			#region Public Properties

			public override string Description
			{
				get { return "Change Hierarchy"; }
			}

			public override bool Valid
			{
				get { return true; }
			}

			public override string StackID
			{
				// Entries are grouped on the stack by the ID of the context the move happened in.
				get { return m_KnowledgeObjectContext.ID; }
			}

			#endregion Public Properties

			#region Private Data Members

			private MoveHierarchyNodesData m_MoveHierarchyNodesData;

			/// <summary>
			/// Holds the move's data as the constructor received it. It is exposed read-only
			/// through its properties.
			/// </summary>
			private struct MoveHierarchyNodesData
			{
				#region Public Methods

				public MoveHierarchyNodesData(Hashtable nodesToSourceBranches, IHierarchyBranchNode destinationBranch, IHierarchyNodeCollection visibilityChangedNodes, ICalloutCollection visibilityChangedCallouts, IHierarchyNodeCollection ungroupedNodes, bool isVisibleAfterMovement)
				{
					Precondition.ArgumentNotNull(nodesToSourceBranches, "movingNodes");
					Precondition.ArgumentNotNull(destinationBranch, "destinationBranch");

					m_MovingNodes = new HierarchyNodeCollection();
					// The empty collection here stands in when ungroupedNodes is null, so
					// UngroupedNodes never returns null.
					m_UngroupedNodes = new HierarchyNodeCollection();

					m_NodesToSourceBranches = nodesToSourceBranches;

					m_VisibilityChangedNodes = visibilityChangedNodes;
					m_VisibilityChangedCallouts = visibilityChangedCallouts;

					// The moving nodes are taken from the map's keys, so they are the same nodes
					// whose parents were recorded.
					m_MovingNodes.Add(nodesToSourceBranches.Keys);
					m_DestinationBranch = destinationBranch;
					if (ungroupedNodes != null)
					{
						// The result of Clone is stored rather than the caller's collection
						// instance.
						m_UngroupedNodes = ungroupedNodes.Clone();
					}

					m_IsVisibleAfterMovement = isVisibleAfterMovement;
				}

				#endregion Public Methods

				#region Public Properties

				public IHierarchyNodeCollection MovingNodes
				{
					get { return m_MovingNodes; }
				}

				public Hashtable NodesToSourceBranches
				{
					get { return m_NodesToSourceBranches; }
				}

				public IHierarchyBranchNode DestinationBranch
				{
					get { return m_DestinationBranch; }
				}

				public IHierarchyNodeCollection VisibilityChangedNodes
				{
					get { return m_VisibilityChangedNodes; }
				}

				public ICalloutCollection VisibilityChangedCallouts
				{
					get { return m_VisibilityChangedCallouts; }
				}

				public IHierarchyNodeCollection UngroupedNodes
				{
					get { return m_UngroupedNodes; }
				}

				public bool IsVisibleAfterMovement
				{
					get { return m_IsVisibleAfterMovement; }
				}

				#endregion Public Properties

				#region Private Data Members

				private IHierarchyNodeCollection m_MovingNodes;
				private Hashtable m_NodesToSourceBranches;
				private IHierarchyBranchNode m_DestinationBranch;

				private IHierarchyNodeCollection m_VisibilityChangedNodes;
				private ICalloutCollection m_VisibilityChangedCallouts;

				private IHierarchyNodeCollection m_UngroupedNodes;
				private bool m_IsVisibleAfterMovement;

				#endregion Private Data Members
			}
			#endregion Private Data Members
		}
		#endregion Internal Class

		/// <summary>
		/// Set in OnBefore and read in OnAfter.
		/// </summary>
		private HierarchyBranchNode m_DestinationBranch;
		/// <summary>
		/// True only when the destination, or its locked assembly root, is visible. It remains
		/// false when the destination is not locked.
		/// </summary>
		private bool m_IsVisibleAfterMovement;
	}
}
