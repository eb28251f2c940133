/*
 * Records a deletion of hierarchy branches so it can be undone. OnBefore wraps its single
 * parameter, the collection of deleted branches, in UndoableCommand, which copies each branch into
 * a collection of its own. Undo passes that copy to UndeleteBranches on the active configuration's
 * HierarchyDataManager. Redo passes the same copy to DeleteBranches.
 */
namespace RallaLia.PKM.UndoRedo
{
	using System;

	using RallaLia.Extensibility.KnowledgeObject;
	using RallaLia.PKM.Diagnostics;
	using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
	using RallaLia.PKM.Framework.UndoRedo;

	public class DeleteBranchesAction : BaseAction
	{
		#region Public Methods

		public override IUndoRedoOperation OnBefore(object sender, EventArgs arguments)
		{
			UndoableActionArgs args = arguments as UndoableActionArgs;

			Precondition.Check(args != null,
							   "DeleteBranchesAction.OnBefore: arguments is not UndoableActionArgs");
			Precondition.Check(args.Param.Length == 1, "ChangeAnchorAction.OnBefore: Mismatch parameter count");

			m_KnowledgeObjectContext = args.CurrentKnowledgeObjectContext;

			// The parameter is cast with as, so a value that is not an IHierarchyNodeCollection
			// arrives as null, and the constructor's ArgumentNotNull check then rejects it.
			IUndoRedoOperation action = new UndoableCommand(m_KnowledgeObjectContext, args.Param.GetValue(0) as IHierarchyNodeCollection);

			if (action.Valid) return action;
			return null;
		}

		#endregion

		#region Nested type: UndoableCommand

		public class UndoableCommand : BaseUndoableInteraction
		{
			#region Constructors and Destructors

			public UndoableCommand(IKnowledgeObjectContext currentContext, IHierarchyNodeCollection branchesDeleted)
				: base(currentContext)
			{
				// prerequisites
				Precondition.ArgumentNotNull(currentContext, "currentContext");
				Precondition.ArgumentNotNull(branchesDeleted, "branchesDeleted");

				// copy the deleted branches
				foreach (HierarchyBranchNode node in branchesDeleted.Values)
					m_DeletedBranchData.Add(node);

				// The foreach above casts each value to HierarchyBranchNode, so the input must
				// hold only branch nodes. This check confirms the copy has as many entries as the
				// input: for example, three branches in, three entries out.
				Postcondition.Check(m_DeletedBranchData.Count == branchesDeleted.Count,
				                    "DeleteBranchAction.UndoableCommand: branches deletedcollection not initialized properly.");
			}

			#endregion

			#region Public Methods

			public override void Undo()
			{
				// An empty deletion still produces a command, but its Undo and Redo then fail this
				// check.
				Invariant.Check(m_DeletedBranchData.Count > 0, "DeleteBranchesAction.Undo: invalid branch undo node.");

				m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.UndeleteBranches(m_DeletedBranchData as IHierarchyNodeCollection);
			}

			public override void Redo()
			{
				Invariant.Check(m_DeletedBranchData.Count > 0, "DeleteBranchAction.Redo: invalid branch undo node.");
				m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.DeleteBranches(m_DeletedBranchData as IHierarchyNodeCollection);
			}

			#endregion

			#region Properties

			public override string Description
			{
				get { return "Delete Assemblies"; }
			}

			public override bool Valid
			{
				get { return true; }
			}

			public override string StackID
			{
				get { return m_KnowledgeObjectContext.ID; }
			}

			#endregion

			#region Fields

			readonly HierarchyNodeCollection m_DeletedBranchData = new HierarchyNodeCollection();

			#endregion
		}

		#endregion
	}
}
