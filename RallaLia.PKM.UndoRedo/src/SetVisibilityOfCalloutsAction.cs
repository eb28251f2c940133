/*
 * Records a change of callout visibility so that it can be undone and redone. OnBefore reads the
 * callouts and the target flag from the argument array and builds an UndoableCommand. Its
 * ChangeStateData keeps the callouts whose visibility differs from the target and, when showing,
 * the hidden nodes they belong to. Undo flips those callouts back and hides the recorded nodes.
 * Redo shows the nodes of non-floating callouts and sets each callout to the target. Both send
 * SuspendHandling before their changes and ResumeHandling after them, but only when the context's
 * event hub is found.
 */
using System;
using RallaLia.PKM.Framework.UndoRedo;

namespace RallaLia.PKM.UndoRedo
{
	using System.Collections;
	using RallaLia.Extensibility.KnowledgeObject;
    using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
    using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.Framework.Events;
    using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;
    using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
    using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
    using NodeModifier = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;
    using RallaLia.PKM.Framework.ObjectManagement;
    using RallaLia.PKM.Events;
    
    /// <summary>
	/// Undoable action that changes the visibility of callouts.
	/// </summary>
    public class SetVisibilityOfCalloutsAction : BaseAction
	{
		public override IUndoRedoOperation OnBefore(object sender,EventArgs arguments)
		{
			// The as cast yields null for any other argument type, and the check below rejects
			// that.
			UndoableActionArgs args=arguments as UndoableActionArgs;
			Precondition.Check(args!=null,"SetVisibilityOfCalloutsAction.OnBefore: arguments is not UndoableActionArgs");
			// Param must be a two-element object array: element 0 holds the callouts and element 1
			// the target visibility as a bool. A Param that is not an object array throws at the
			// cast.
			Precondition.Check(((object[])args.Param).Length==2,"ChangeAnchorAction.OnBefore: Mismatch parameter count");

			this.m_KnowledgeObjectContext=args.CurrentKnowledgeObjectContext;
			// The cast names the concrete CalloutCollection, so any other ICalloutCollection
			// becomes null and fails the next check.
			ICalloutCollection calloutCollection=((object[])args.Param)[0] as CalloutCollection;
			Precondition.ArgumentNotNull(calloutCollection,"Callout Collection");
			bool isvisible=(bool)((object[])args.Param)[1];

			// The command is built here, before the change, because ChangeStateData compares each
			// callout's current visibility with the target. Built afterwards, every callout would
			// already match and nothing would be recorded.
			IUndoRedoOperation command=new SetVisibilityOfCalloutsAction.UndoableCommand(this.m_KnowledgeObjectContext,calloutCollection,isvisible);
			// Example: callout A is visible, B is hidden and the target is true. Only B is
			// recorded, so Valid is true. If both were already visible, nothing is recorded, null
			// is returned and no step is produced.
			if(command.Valid)
			{
				return command;
			}
			return null;
		}

        #region Internal Class - UndoableCommand

		/// <summary>
		/// This class allows user to undo or redo the visibility change of  callouts.
		/// </summary>
		public class UndoableCommand:BaseUndoableInteraction
		{
			/// <summary>
			/// Helper class for saving the change states regarding callout visibility
			/// </summary>
			private struct ChangeStateData
			{
				/// <summary>
				/// Holds the nodes that Undo hides again. It is filled only when the target is
				/// visible.
				/// </summary>
				private IHierarchyNodeCollection m_AllChangedNodes;
				private ICalloutCollection m_AllChangedCallouts;
				private bool m_IsVisible;

				public IHierarchyNodeCollection AllChangedNodes { get { return this.m_AllChangedNodes;} }
				public ICalloutCollection AllChangedCallouts { get { return this.m_AllChangedCallouts;} }
				public bool IsVisible { get { return this.m_IsVisible;} }

				/// <summary>
				/// Parse the nodes collection, find out those nodes than need to change visibility. 
				/// </summary>
				/// <param name="calloutCollection">The collection of callouts which need to change the visibility.</param>
				/// <param name="isvisible">callouts' visibility to be changed to</param>
				public ChangeStateData(ICalloutCollection calloutCollection,bool isvisible)
				{
					Precondition.ArgumentNotNull(calloutCollection,"Callout Collection");

					this.m_AllChangedNodes=new HierarchyNodeCollection();
					this.m_AllChangedCallouts=new CalloutCollection();

					foreach(Callout c in calloutCollection)
					{
						// Only callouts whose visibility will really change are kept, which is
						// what lets Undo restore them by flipping.
						if(c.IsVisible != isvisible)
						{
							this.m_AllChangedCallouts.Add(c);
							IHierarchyNode node=c.Node;
							Precondition.ArgumentNotNull(node,"SetVisibilityOfCalloutsAction.ChangeStateData: each callout must associate with a node.");
							// For a locked node, the descendants of its locked assembly root are
							// the candidates instead of the node itself. The root and visibility
							// tests still read the callout's own node, while childNode is used
							// only for the ID test and the add.
							if(node.IsLocked)
							{
								foreach(IHierarchyNode childNode in ((IDictionary)((IHierarchyNodeCollect)(node.LockedAssemblyRoot)).Collect(NodeCollector.Selector.DescendantNodesOnly)).Values)
								{
									if(!node.IsRoot)
									{
										// Hidden nodes are recorded only when showing, and the ID
										// test keeps a node shared by several callouts from being
										// added twice.
										if(isvisible && (!node.Visible) && (!this.m_AllChangedNodes.Contains(childNode.ID)))
										{
											this.m_AllChangedNodes.Add(childNode);
										}
									}

								}
							}
							else
							{
								if(!node.IsRoot)
								{
									if(isvisible && (!node.Visible) && (!this.m_AllChangedNodes.Contains(node.ID)))
									{
										this.m_AllChangedNodes.Add(node);
									}
								}
							}
							
						}
					}

					this.m_IsVisible=isvisible;
				}
			}

			/// <summary>
			/// Set once in the constructor and then only read by Undo, Redo, Description and Valid.
			/// </summary>
			private ChangeStateData m_ChangeStateData;
			public UndoableCommand(IKnowledgeObjectContext currentContext,ICalloutCollection calloutCollection,bool isvisible)
				:base(currentContext)
			{
				Precondition.ArgumentNotNull(currentContext,"currentContext");
				Precondition.ArgumentNotNull(calloutCollection,"calloutsCollection");

				this.m_ChangeStateData=new ChangeStateData(calloutCollection,isvisible);
			}

			#region IUndoableCommand Members

			public override void Undo()
			{
                // Undo relies on the command having passed Valid, that is, on at least one
                // recorded callout.
                Invariant.Check(m_ChangeStateData.AllChangedCallouts.Count > 0, "SetVisibilityOfCalloutsAction.Undo: invalid callouts collection.");
                Invariant.Check(m_KnowledgeObjectContext is KnowledgeObjectContext, "Unsupported type");
                // The hub may be null. In that case no events are sent, but the visibility changes
                // are still made.
                EventHub hub = EventHubController.Instance[((KnowledgeObjectContext)m_KnowledgeObjectContext).EventHubKey];

                if (hub != null)
                {
                    hub.Events[typeof(SuspendHandling)].Invoke(this, null);
                }

                foreach (Callout c in this.m_ChangeStateData.AllChangedCallouts)
                {
                    if (!c.IsDisposed)
                    {
                        // Flipping restores the earlier state, since each recorded callout was
                        // changed to the target. Disposed callouts are skipped.
                        c.IsVisible = !c.IsVisible;
                    }
                }
				//set the insivibility of nodes
				ICollection allChangedNodes=((IDictionary)this.m_ChangeStateData.AllChangedNodes).Values;
				// This collection is empty after a hide, so undoing a hide touches only callouts.
				if(allChangedNodes.Count>0)
				{
					// Passing false hides again the nodes that Redo or the original action had
					// shown.
					this.m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.SetNodesVisibility(allChangedNodes,false, true);
				}

                if (hub != null)
                {
                    hub.Events[typeof(UpdateLeftIcons)].Invoke(this, new UpdateLeftIcons.Arguments(null));
                    hub.Events[typeof(ResumeHandling)].Invoke(this, null);
                }
			}

			public override void Redo()
			{
                Invariant.Check(m_ChangeStateData.AllChangedCallouts.Count > 0, "SetVisibilityOfCalloutsAction.Redo: invalid callouts collection.");
                Invariant.Check(m_KnowledgeObjectContext is KnowledgeObjectContext, "Unsupported type");
                EventHub hub = EventHubController.Instance[((KnowledgeObjectContext)m_KnowledgeObjectContext).EventHubKey];
                if (hub != null)
                {
                    hub.Events[typeof(SuspendHandling)].Invoke(this, null);
                }

                foreach (ICallout c in this.m_ChangeStateData.AllChangedCallouts)
                { 
                    if (!c.IsDisposed)
                    {
                        // Nodes are shown only when the target is visible and the callout is not
                        // floating. Floating callouts only get their own flag set.
                        if (this.m_ChangeStateData.IsVisible && !c.IsFloatingCallout)
                        {
                            // The "as" cast yields null for other node types, which are left as
                            // they are.
                            HierarchyPartNode node = c.Node  as HierarchyPartNode;
                            // A locked node has ShowParts applied to all descendants of its locked
                            // assembly root, which matches the set collected in ChangeStateData.
                            if (node != null && node.IsLocked)
                            {
                                ((IHierarchyNodeApply)((IHierarchyNodeCollect)node.LockedAssemblyRoot).Collect(NodeCollector.Selector.DescendantNodesOnly)).Apply(NodeModifier.Modifier.ShowParts);
                            }
                            else if (node != null)
                            {
                                node.Visible = true;
                            }
                        }
                        // The callout takes the target value after its node has been shown.
                        c.IsVisible = this.m_ChangeStateData.IsVisible;
                    }
				}
                if (hub != null)
                {
                    // After the changes, Redo invalidates the whole region and then updates the
                    // left icons before resuming event handling.
                    hub.Events[typeof(InvalidateRegion)].Invoke(this, InvalidateRegion.InvalidateAll);
                    hub.Events[typeof(UpdateLeftIcons)].Invoke(this, new UpdateLeftIcons.Arguments(null));
                    hub.Events[typeof(ResumeHandling)].Invoke(this, null);
                }
			}

			/// <summary>
			/// Get the description of the undo command.
			/// </summary>
			public override string Description
			{
				get
				{
					// The label follows the target visibility stored in the snapshot.
					if(this.m_ChangeStateData.IsVisible)
					{
						return "Show Callouts";
					}
					else
					{
						return "Hide Callouts";
					}
				}
			}

			/// <summary>
			/// Check if the command is valid: true when at least one callout changes.
			/// </summary>
			public override bool Valid
			{
				get
				{
					// True when the snapshot holds at least one callout. OnBefore uses this to
					// drop commands that would change nothing.
					return this.m_ChangeStateData.AllChangedCallouts.Count > 0;
				}
			}

			/// <summary>
			/// Get the ID of the KnowledgeObject Context.
			/// </summary>
			public override string StackID
			{
				get
				{
					// Returns the ID of the context that was current when the command was built.
					return m_KnowledgeObjectContext.ID;
				}
			}

			#endregion
		}
		#endregion
	}
}
