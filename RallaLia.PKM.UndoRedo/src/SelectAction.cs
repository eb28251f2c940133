using RallaLia.PKM.Diagnostics;
using System;
using System.Collections;
using System.Collections.Specialized;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Framework.UndoRedo;

namespace RallaLia.PKM.UndoRedo
{
	/// <summary>
	/// Undoable action that records changes of the part selection.
	/// </summary>
	public class SelectAction : BaseAction
	{
		/// <summary>
		/// Occurs before the part is processed. Supported by <see cref="IUndoable">Undoable</see> commands.
		/// </summary>
		/// <param name="sender">Object invoking the method. For example, a class that implements <see cref="ICanvasControl">ICanvasControl</see> could call this method when there is any change to the currently selected part.</param>
		/// <param name="e">Event arguments. The caller can use a class that implements <see cref="IUndoableActionArgs">IUndoableActionArgs</see> and overrides the <see cref="Param">arguments property</see> to save information about the event.</param>
		/// <returns>Always returns null.</returns>
		/// <seealso cref="Param">Param</seealso>
		public override IUndoRedoOperation OnBefore(object sender,EventArgs e)
		{			
			//init param
			this.m_KnowledgeObjectContext=((UndoableActionArgs)e).CurrentKnowledgeObjectContext;
			//save the selected node before processed.
			this.m_BeforeActionIDList=this.m_KnowledgeObjectContext.SelectedNodesIDList();
			// Returning null records nothing yet; the command is built in OnAfter from the
			// snapshot taken here.
			return null;
		}

		/// <summary>
		/// Occurs after the part is processed. Supported by <see cref="IUndoable">Undoable</see> commands.
		/// </summary>
		/// <param name="sender">Object invoking the method. For example, a class that implements <see cref="ICanvasControl">ICanvasControl</see> could call this method when there is any change to the currently selected part.</param>
		/// <param name="e">Event arguments. The caller can use a class that implements <see cref="IUndoableActionArgs">IUndoableActionArgs</see> and overrides the <see cref="Param">arguments property</see> to save information about the event.</param>
		/// <returns>If the node is processed, returns an object that implements  <see cref="IUndoRedoOperation">IUndoRedoOperation</see>. Otherwise, returns an object that does nothing.</returns>
		/// <seealso cref="Param">Param</seealso>		
		public override IUndoRedoOperation OnAfter(object sender,EventArgs e)
		{	
			//init paramm
			string part_id=this.m_KnowledgeObjectContext.ID;
			//save the selected nodes before processed.
			StringCollection before=this.m_BeforeActionIDList;
			//save the selected nodes after processed.
			StringCollection after=this.m_KnowledgeObjectContext.SelectedNodesIDList();
			// This relies on OnBefore having run on the same instance first, since both the
			// context and the before-list come from fields set there.
			IUndoRedoOperation command=new SelectAction.UndoableCommand(this.m_KnowledgeObjectContext,before,after);
			if(command.Valid)
			{
				return command;
			}
			return null;
		}

		#region Internal Class UndoableCommand

		/// <summary>
		/// This class allows user to undo or redo the changes of nodes selection.
		/// </summary>
		public class UndoableCommand:BaseUndoableInteraction
		{

			private StringCollection m_OldSelectedNodesID;
			private StringCollection m_NewSelectedNodesID;
			private string m_Description=string.Empty;

			/// <summary>
			/// Create a UndoableCommand to respond the changes of the nodes selection.
			/// </summary>
			/// <param name="currentContext">Current Konwledge Object Context.</param>
			/// <param name="nodesIDBeforeSelect">Nodes before select</param>
			/// <param name="nodesIDAfterSelect">nodes after select</param>
			public UndoableCommand(IKnowledgeObjectContext currentContext,StringCollection nodesIDBeforeSelect,StringCollection nodesIDAfterSelect):base(currentContext)
			{	
				// Both lists must be non-null because Valid enumerates them, and an empty list
				// stands for "nothing selected".
				Precondition.Check(nodesIDBeforeSelect!=null,"SelectAction: node collection (before selection) cannot be null.");
				Precondition.Check(nodesIDAfterSelect!=null,"SelectAction: node collection (after selection) cannot be null.");
				
				this.m_OldSelectedNodesID=nodesIDBeforeSelect;
				this.m_NewSelectedNodesID=nodesIDAfterSelect;
			}

			#region IUndoableCommand Members
			
			/// <summary>
			/// Check if the changes are meaning less by comparing the seleced part's IDs.
			/// </summary>
			public override bool Valid
			{
				get
				{	
					// Copies are made so Contains can be used for membership; order and duplicates
					// do not matter, so {A,B} and {B,A} compare as unchanged.
					ArrayList oldarray=new ArrayList(this.m_OldSelectedNodesID);
					ArrayList newarray=new ArrayList(this.m_NewSelectedNodesID);
					bool ret=false;
					// Any ID dropped from the old selection already makes the change meaningful,
					// so the check returns early.
					foreach(string id in this.m_OldSelectedNodesID)
					{
						if(!newarray.Contains(id))
						{
							ret=true;
							return ret;
						}
					}

					// This pass catches pure additions, for example old {A} and new {A,B}.
					foreach(string id in this.m_NewSelectedNodesID)
					{
						if(!oldarray.Contains(id))
						{
							ret=true;
							break;
						}
					}
					// It is false only when both lists hold the same set of IDs, in which case
					// OnAfter records no command.
					return ret;
				}
			}

			/// <summary>
			/// Get the description of the undo command.
			/// </summary>
			public override string Description
			{
				get
				{
					return "Change Part Selection";
				}
			}

			/// <summary>
			/// Get the ID of the view context.
			/// </summary>
			public override string StackID
			{
				get
				{
					return this.m_KnowledgeObjectContext.ID;
				}
			}

			/// <summary>
			/// Undo the action.
			/// </summary>
			public override void Undo()
			{
				// The whole stored list is reapplied rather than a difference, so Undo and Redo
				// each restore one complete selection.
				this.m_KnowledgeObjectContext.RefreshSelectedNodes(this.m_OldSelectedNodesID);
			}

			/// <summary>
			/// Redo the action
			/// </summary>
			public override void Redo()
			{
				this.m_KnowledgeObjectContext.RefreshSelectedNodes(this.m_NewSelectedNodesID);
			}

			#endregion
		}

		#endregion
	}
}
