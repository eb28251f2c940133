using System;
using RallaLia.PKM.Framework.UndoRedo;

namespace RallaLia.PKM.UndoRedo
{
	using System.Collections;
	using RallaLia.Extensibility.KnowledgeObject;
    using RallaLia.PKM.Framework.Events;
    using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
    using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;
    using RallaLia.PKM.Framework.ObjectManagement;
	using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.Events;
    
    /// <summary>
	/// Undoable action that changes the visibility of nodes.
	/// </summary>
    public class SetVisibilityOfNodesAction : BaseAction
	{
		/// <summary>
		/// Occurs before the nodes visibility is changed. Supported by <see cref="IUndoable">Undoable</see> commands.
		/// </summary>
		/// <param name="sender">Object invoking the method. For example, a class that implements <see cref="ICanvasControl">ICanvasControl</see> could call this method when there is any change to the nodes state.</param>
		/// <param name="arguments">Event arguments. The caller can use a class that implements <see cref="IUndoableActionArgs">IUndoableActionArgs</see> and overrides the <see cref="Param">arguments property</see> to save information about the event.</param>
		/// <returns>If the part is visiblity changed, returns an object that implements  <see cref="IUndoRedoOperation">IUndoRedoOperation</see>. Otherwise, returns an object that does nothing, including the objects whose visibility has not changed.</returns>
		/// <seealso cref="Param">Param</seealso>
		public override IUndoRedoOperation OnBefore(object sender,EventArgs arguments)
		{
			UndoableActionArgs args=arguments as UndoableActionArgs;
			Precondition.Check(args!=null,"SetVisibilityOfNodesAction.OnBefore: arguments is not UndoableActionArgs");
			// Param must be an object array of exactly two items: the nodes and the target
			// visibility.
			Precondition.Check(((object[])args.Param).Length==2,"ChangeAnchorAction.OnBefore: Mismatch parameter count");

			this.m_KnowledgeObjectContext=args.CurrentKnowledgeObjectContext;
			ICollection nodesCollection=((object[])args.Param)[0] as ICollection;
			Precondition.ArgumentNotNull(nodesCollection,"Node Collection");
			bool isvisible=(bool)((object[])args.Param)[1];

			IUndoRedoOperation command=new SetVisibilityOfNodesAction.UndoableCommand(this.m_KnowledgeObjectContext,nodesCollection,isvisible);
			if(command.Valid)
			{
				return command;
			}
			return null;
		}

        #region Internal Class UndoableCommand

		/// <summary>
		/// This class allows user to undo or redo the visibility change of nodes.
		/// </summary>
		public class UndoableCommand:BaseUndoableInteraction
		{
			/// <summary>
			/// Helper class for saving the change states regarding node visibility
			/// </summary>
			private struct ChangeStateData
			{
				private HierarchyNodeCollection m_AllChangedNodes;
				private CalloutCollection m_AllChangedCallouts;
				private bool m_IsVisible;

				public HierarchyNodeCollection AllChangedNodes { get { return this.m_AllChangedNodes;} }
				public CalloutCollection AllChangedCallouts { get { return this.m_AllChangedCallouts;} }
				public bool IsVisible { get { return this.m_IsVisible;} }

				/// <summary>
				/// Parse the nodes collection, find out those nodes than need to change visibility. 
				/// </summary>
				/// <param name="nodeCollection">The collection of nodes which need to change the visibility.</param>
				/// <param name="isvisible">Nodes' visibility to be changed to</param>
				public ChangeStateData(ICollection nodeCollection,bool isvisible)
				{

					Precondition.ArgumentNotNull(nodeCollection,"Node Collection");

					this.m_AllChangedNodes= new HierarchyNodeCollection();
					this.m_AllChangedCallouts=new CalloutCollection();

					// Each item is cast to HierarchyNodeBase, so an item of any other type throws
					// here.
					foreach(HierarchyNodeBase node in nodeCollection)
					{
						if(node.Visible != isvisible)
						{
							// Only nodes whose visibility differs from the target are recorded, so
							// for example hiding three nodes of which one is already hidden
							// records two.
							this.m_AllChangedNodes.Add(node);

							if(!node.IsRoot)
							{
								//only add changed callouts if callouts' are to be hidden.
								if(!isvisible)
								{
									if(!node.IsRoot)
									{
										foreach(Callout c in node.Details.Callouts)
										{
											// A callout is assumed to belong to a single node;
											// seeing the same callout ID twice fails the check.
											Invariant.Check(!this.m_AllChangedCallouts.Contains(c.ID),"SetVisibilityOfNodesAction.ChangeStateData: A callout can't belong to two different nodes");
											if(c.IsVisible)
											{
												this.m_AllChangedCallouts.Add(c);
											}
										}
									}
								}
							}
						}
					}
					this.m_IsVisible=isvisible;
				}
			}

			private ChangeStateData m_ChangeStateData;

			public UndoableCommand(IKnowledgeObjectContext currentContext, ICollection nodesCollection, bool isvisible)
				:base(currentContext)
			{
				Precondition.ArgumentNotNull(currentContext,"currentContext");
				Precondition.ArgumentNotNull(nodesCollection,"nodesCollection");

				this.m_ChangeStateData=new ChangeStateData(nodesCollection,isvisible);
			}

			#region IUndoableCommand Members
			public override void Undo()
			{
				// changes the visibility of changed nodes
				ICollection allChangedNodes=this.m_ChangeStateData.AllChangedNodes.Values;
                Invariant.Check(allChangedNodes.Count > 0, "SetVisibilityOfNodesAction.Undo: invalid nodes collection.");
				// Undo applies the opposite of the target to the recorded nodes only, leaving any
				// that were already at the target untouched.
				this.m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.SetNodesVisibility(allChangedNodes,!this.m_ChangeStateData.IsVisible, true);
                Invariant.Check(m_KnowledgeObjectContext is KnowledgeObjectContext, "Unsupported type");
                EventHub hub = EventHubController.Instance[((KnowledgeObjectContext)m_KnowledgeObjectContext).EventHubKey];

                if (hub != null)
                {
                    if (!this.m_ChangeStateData.IsVisible)
                    {
                        // Clipping is refreshed when Undo makes parts visible again, which is the
                        // case when the original action hid them.
                        hub.Events[typeof(UpdateLatestCameraSpaceClipping)].Invoke(this, null);
                    }
                    hub.Events[typeof(SuspendHandling)].Invoke(this, null);
                }

                foreach (Callout c in this.m_ChangeStateData.AllChangedCallouts)
                {
                    if (!c.IsDisposed)
                    {
                        // Recorded callouts were visible before the hide, so toggling them shows
                        // them again.
                        c.IsVisible = !c.IsVisible;
                    }
                }

                if (hub != null)
                {
                    hub.Events[typeof(ResumeHandling)].Invoke(this, null);
                    hub.Events[typeof(UpdateLeftIcons)].Invoke(this, new UpdateLeftIcons.Arguments(new UpdateLeftIcons.Arguments.Values()));
                }

			}

			public override void Redo()
			{
                // Redo checks the recorded nodes but reapplies only node visibility; the recorded
                // callouts are left as they are on Redo.
                Invariant.Check(this.m_ChangeStateData.AllChangedNodes.Count > 0, "SetVisibilityOfNodesAction.Redo: invalid nodes collection.");
				// changes the visibility of changed nodes
				ICollection allChangedNodes=this.m_ChangeStateData.AllChangedNodes.Values;
				if(allChangedNodes.Count>0)
				{
					this.m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.SetNodesVisibility(allChangedNodes,this.m_ChangeStateData.IsVisible, true);

                    Invariant.Check(m_KnowledgeObjectContext is KnowledgeObjectContext, "Unsupported type");
                    EventHub hub = EventHubController.Instance[((KnowledgeObjectContext)m_KnowledgeObjectContext).EventHubKey];
                    if (hub != null)
                    {
                        if (this.m_ChangeStateData.IsVisible)
                        {
                            // Clipping is refreshed whenever Redo makes parts visible.
                            hub.Events[typeof(UpdateLatestCameraSpaceClipping)].Invoke(this, null);
                        }
                        hub.Events[typeof(UpdateLeftIcons)].Invoke(this, new UpdateLeftIcons.Arguments(new UpdateLeftIcons.Arguments.Values()));
                    }
				}

			}

			/// <summary>
			/// Get the description of the undo command.
			/// </summary>
			public override string Description
			{
				get
				{
					if(this.m_ChangeStateData.IsVisible)
					{
						return "Show Parts";
					}
					else
					{
						return "Hide Parts";
					}
				}
			}

			/// <summary>
			/// Check if the command is valid. Always true.
			/// </summary>
			public override bool Valid
			{
				get
				{
					return true;
				}
			}

			/// <summary>
			/// Get the ID of the knowledgeobject context
			/// </summary>
			public override string StackID
			{
				get
				{
					return m_KnowledgeObjectContext.ID;
				}
			}

			#endregion
		}
		#endregion
	}
}
