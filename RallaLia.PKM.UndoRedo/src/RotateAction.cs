namespace RallaLia.PKM.UndoRedo
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.Specialized;

	using RallaLia.PKM.Diagnostics;
	using RallaLia.PKM.Events;
	using RallaLia.PKM.Framework.Events;
	using RallaLia.PKM.Framework.ObjectManagement;
	using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
	using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
	using RallaLia.PKM.Framework.UndoRedo;
	using RallaLia.Extensibility.KnowledgeObject;
	using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
	using RallaLia.Extensibility.N3D;

	/// <summary>
	/// Action to rotate parts
	/// </summary>
	public class RotateAction : BaseAction
	{
		#region Public Methods
		
		/// <summary>
		/// This overriden method is the implementation of OnBefore method defined in the IOnBeforeAction, the objective of this method 
		/// is to store the state of the Database before the operation occurs
		/// </summary>
		/// <param name="sender">The object through which the method call is invoked</param>
		/// <param name="e">The arguments sent by the caller</param>
		/// <returns>The result of the method, if the value returned is null it means that no registry should be writen to the stack</returns>
		public override IUndoRedoOperation OnBefore(object sender, EventArgs e)
		{
			// The direct cast throws InvalidCastException when the arguments are not
			// UndoableActionArgs.
			m_KnowledgeObjectContext = ((UndoableActionArgs)e).CurrentKnowledgeObjectContext;

			m_BeforeRotateMatrices = new Dictionary<IHierarchyPartNode, IMatrix4x4>();
						
			// Only nodes that are both selected and part nodes are captured, so the selection has
			// to be the same in OnBefore and OnAfter for the two maps to have matching keys.
			foreach (IHierarchyPartNode currentNode in m_KnowledgeObjectContext.HierarchyRoot.Enumerate(NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes))
			{
				// Each transform is copied into a fresh matrix, so later rotation of the part does
				// not change the saved before-state.
				IMatrix4x4 transformationMatrix = m_N3DFactory.PrimitivesFactory.CreateMatrix4x4();
				transformationMatrix.AddTransform(currentNode.Part.RelativeTransform);

				m_BeforeRotateMatrices.Add(currentNode, transformationMatrix);
			}

			// The animated constraint times are captured together with the transforms, so undo can
			// restore both.
			m_BeforeConstraints = m_KnowledgeObjectContext.ConstraintManager.GetActiveAnimatedConstraints();

			// Null is returned so the entry is created only in OnAfter, once the after-state is
			// known.
			return null;
		}

		/// <summary>
		/// This overriden method is the implementation of OnAfter method defined in the IOnAfterAction, the objective of this method 
		/// is to store the state of the Database after the operation occurs
		/// </summary>
		/// <param name="sender">The object through which the method call is invoked</param>
		/// <param name="e">The arguments sent by the caller</param>
		/// <returns>The result of the method, if the value returned is null it means that no registry should be writen to the stack</returns>
		public override IUndoRedoOperation OnAfter(object sender, EventArgs e)
		{
			// The context is read again because OnAfter may receive its own arguments.
			m_KnowledgeObjectContext = ((UndoableActionArgs)e).CurrentKnowledgeObjectContext;

			Dictionary<IHierarchyPartNode, IMatrix4x4> afterRotateMatrices = new Dictionary<IHierarchyPartNode, IMatrix4x4>();
			foreach (IHierarchyPartNode currentNode in m_KnowledgeObjectContext.HierarchyRoot.Enumerate(NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes))
			{
				IMatrix4x4 transformMatrix = m_N3DFactory.PrimitivesFactory.CreateMatrix4x4();
				transformMatrix.AddTransform(currentNode.Part.RelativeTransform);

				afterRotateMatrices.Add(currentNode, transformMatrix);
			}

			IUndoRedoOperation command = new UndoableCommand(m_KnowledgeObjectContext,
															m_BeforeRotateMatrices,
															m_BeforeConstraints,
															afterRotateMatrices,
															m_KnowledgeObjectContext.ConstraintManager.GetActiveAnimatedConstraints());
			return command.Valid ? command : null;
		}

		#endregion Public Methods
		
		#region Private Data Members
		
		private Dictionary<IHierarchyPartNode, IMatrix4x4> m_BeforeRotateMatrices;
		private Dictionary<string, TimeSpan> m_BeforeConstraints;
		
		#endregion Private Data Members

		#region Internal Class

		/// <summary>
		/// Command to undo rotate action.
		/// </summary>
		public class UndoableCommand : BaseUndoableInteraction
		{
			#region Public Methods

			/// <summary>
			/// Output Description
			/// </summary>
			public override string Description
			{
				get { return "Rotate Parts"; }
			}
			
			/// <summary>
			/// Whether there are selected nodes and a context.
			/// </summary>
			public override bool Valid
			{
                // The command is dropped when there are no selected nodes, regular or anchor, or
                // when there is no context.
                get { return (m_SelectedNodes.Count > 0 || m_SelectedAnchorNodes.Count > 0) && null != m_KnowledgeObjectContext; }
    		}


			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="context">Knowledge Object context</param>
			/// <param name="beforeRotateMatrices">Before Rotate transform matrix</param>
			/// <param name="afterRotateMatrices">After Rotate transform matrix</param>
			public UndoableCommand(IKnowledgeObjectContext context, Dictionary<IHierarchyPartNode, IMatrix4x4> beforeRotateMatrices, Dictionary<string, TimeSpan> beforeAnimatedConstraints, Dictionary<IHierarchyPartNode, IMatrix4x4> afterRotateMatrices, Dictionary<string, TimeSpan> afterAnimatedConstraints)
				: base(context)
			{
				m_SelectedNodes = new ArrayList();
				m_SelectedAnchorNodes = new ArrayList();
				// The base class fills the two lists, with anchor nodes kept apart from the other
				// selected nodes.
				OrganizeSelectedNodes(m_SelectedNodes, m_SelectedAnchorNodes);

				AttachmentSorter sorter = new AttachmentSorter(m_KnowledgeObjectContext.PrimaryAttachRelationships);
				// Non-anchor nodes are ordered by attachment level using the primary attach
				// relationships. Only this sorted list is used when transforms are applied.
				m_SortedNodes = sorter.SortByLevel(m_SelectedNodes);

				// Anchor nodes are sorted by hierarchy level; they are used only to restore the
				// selection.
				m_SelectedAnchorNodes.Sort(new HierarchyLevelSortComparer());

				m_BeforeRotateTransformationMatrix = beforeRotateMatrices;
				m_AfterRotateTransformationMatrix = afterRotateMatrices;

				m_BeforeConstraints = beforeAnimatedConstraints;
				m_AfterConstraints = afterAnimatedConstraints;
			}

			#endregion Public Methods

			#region Protected Methods

			protected override void RefreshSelectedNodes()
			{
				StringCollection nodes = new StringCollection();
				foreach (HierarchyNodeBase currentNode in m_SelectedAnchorNodes)
				{
					nodes.Add(currentNode.ID);
				}

				foreach (HierarchyNodeBase currentNode in m_SelectedNodes)
				{
					nodes.Add(currentNode.ID);
				}

				m_KnowledgeObjectContext.RefreshSelectedNodes(nodes);
			}

			#endregion Protected Methods

			#region Private Methods

			/// <summary>
			/// This method returns to the state in which the Database was saved previously
			/// </summary>
			public override void Undo()
			{
				// The selection is restored before the transforms are changed, with anchor node
				// IDs listed first.
				RefreshSelectedNodes();

				Invariant.Check(m_KnowledgeObjectContext is KnowledgeObjectContext, "Unsupported type");
				EventHub eventHub = EventHubController.Instance[m_KnowledgeObjectContext.EventHubKey];
				if (eventHub != null)
				{
					// The display is locked while the transforms are rewritten, so the view is not
					// redrawn part by part.
					eventHub.Events[typeof(LockDisplay)].Invoke(this, null);
				}

				foreach (IHierarchyPartNode currentNode in m_SortedNodes)
				{
					// The cast and lookup throw if a sorted node has no before-matrix, which
					// happens when the selection differs from the one captured in OnBefore.
					currentNode.Part.RelativeTransform = (IMatrix4x4)m_BeforeRotateTransformationMatrix[currentNode];
				}

				// Constraints are reset after the transforms, and the display is unlocked only
				// after that.
				m_KnowledgeObjectContext.ConstraintManager.SetConstraintsToTime(m_BeforeConstraints);

				if (eventHub != null)
				{
					eventHub.Events[typeof(UnlockDisplay)].Invoke(this, null);
				}
				
				UpdateContext();
			}

			/// <summary>
			/// This method assigns the current state of the Design to the Database 
			/// </summary>
			public override void Redo()
			{
				RefreshSelectedNodes();

				Invariant.Check(m_KnowledgeObjectContext is KnowledgeObjectContext, "Unsupported type");
				EventHub eventHub = EventHubController.Instance[m_KnowledgeObjectContext.EventHubKey];
				if (eventHub != null)
				{
					eventHub.Events[typeof(LockDisplay)].Invoke(this, null);
				}
				
				foreach (IHierarchyPartNode currentNode in m_SortedNodes)
				{
					// The after-matrices are applied in the same level order as in undo.
					currentNode.Part.RelativeTransform = (IMatrix4x4)m_AfterRotateTransformationMatrix[currentNode];
				}

				m_KnowledgeObjectContext.ConstraintManager.SetConstraintsToTime(m_AfterConstraints);

				if (eventHub != null)
				{
					eventHub.Events[typeof(UnlockDisplay)].Invoke(this, null);
				}
				
				UpdateContext();
			}

			#endregion Private Methods

			#region Private Data Members

			private readonly Dictionary<IHierarchyPartNode, IMatrix4x4> m_BeforeRotateTransformationMatrix;
			private readonly Dictionary<IHierarchyPartNode, IMatrix4x4> m_AfterRotateTransformationMatrix;

			private readonly ArrayList m_SelectedNodes;
			private readonly ArrayList m_SelectedAnchorNodes;
			private readonly IList<IHierarchyPartNode> m_SortedNodes;

			private readonly Dictionary<string, TimeSpan> m_BeforeConstraints;
			private readonly Dictionary<string, TimeSpan> m_AfterConstraints;
			
			#endregion Private Data Members
		}

		#endregion Internal Class
	}
}
