namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier
{
	using System;
	using System.Collections;
	using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
	using RallaLia.PKM.Diagnostics;
    using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
    using System.Collections.Generic;

	/// <summary>
	/// This is a utility class that can be used to modify hierarchies.
	/// 
	/// It allow for modifying either all nodes or just nodes that match a node selection expression.
	/// </summary>
	/// <example>
	/// The first example sets the selection to false on all nodes in a hierarchy.
    /// HierarchyNodeModifier.Modify(rootNode, Modifier.DeselectNodes, Selector.AllNodes);
	/// 
	/// The second example highlights all visible nodes that are selected.
    /// HierarchyNodeModifier.Modify(rootNode, Modifier.HighlightParts, Selector.VisibleNodes & Selector.SelectedNodes);
	/// </example>
	public class HierarchyNodeModifier
	{
		#region Public methods
		
		/// <summary>
		/// Modifies the nodes in the subtree specified by the rootBranchNode that match the node selection expression.
		/// </summary>
		public static void Modify(IHierarchyBranchNode rootBranchNode, IHierarchyNodeModifier modifier, IHierarchyNodeSelector nodeSelectionExpression)
		{
			// The single-pair overloads all funnel into the list overload, so traversal order and
			// the evaluate-before-modify rule are the same everywhere.
			List<IHierarchyNodeModifierItem> modifierItems = new List<IHierarchyNodeModifierItem>();
            modifierItems.Add(new HierarchyNodeModifierItem(modifier, nodeSelectionExpression));
			Modify(rootBranchNode, modifierItems);
		}

		/// <summary>
		/// Modifies all nodes in the subtree specified by the rootBranchNode.
		/// </summary>
		public static void Modify(IHierarchyBranchNode rootBranchNode, IHierarchyNodeModifier modifier)
		{
			Modify(rootBranchNode, modifier, Selector.AllNodes);
		}

		/// <summary>
		/// Modifies all nodes in the subtree specified by the rootBranchNode.
		/// 
		/// Modifiers are called in the order they are passed in.
		/// </summary>
		public static void Modify(IHierarchyBranchNode rootBranchNode, params IHierarchyNodeModifier[] args)
		{
			List<IHierarchyNodeModifierItem> modifierItems = new List<IHierarchyNodeModifierItem>();
            foreach (var modifier in args)
			{
				modifierItems.Add(new HierarchyNodeModifierItem(modifier, Selector.AllNodes));
			}

			Modify(rootBranchNode, modifierItems);
		}

		/// <summary>
		/// Modifies nodes in a subtree that match the node selection expression.
		/// </summary>
		/// <param name="rootBranchNode"></param>
		/// <param name="args">
		/// Pairs of a modifier followed by its node selector.
		/// </param>
		public static void Modify(IHierarchyBranchNode rootBranchNode, params object[] args)
		{
			// Arguments must come as modifier, selector pairs: for example, four arguments give
			// two items, and three arguments are rejected.
			Diagnostics.Precondition.Argument((args.Length > 0), "Apply arguments are empty");
			Diagnostics.Precondition.Argument(args.Length % 2 == 0, "Apply must have an even number of arguments");

			// Collect the modifier item information in a list.
			List<IHierarchyNodeModifierItem> modifierItems = new List<IHierarchyNodeModifierItem>();
			for (int argIndex = 0; argIndex < args.Length; argIndex += 2)
			{
                // The as casts give null when the type is wrong, and the checks below turn that
                // into an argument error naming the position.
                IHierarchyNodeModifier modifier = args[argIndex] as IHierarchyNodeModifier;
                IHierarchyNodeSelector selector = args[argIndex+1] as IHierarchyNodeSelector;

				Diagnostics.Precondition.Argument(modifier != null, "Apply missing an IHierarchyNodeModifier argument, argument number " + (argIndex + 1));
				Diagnostics.Precondition.Argument(selector != null, "Apply missing an IHierarchyNodeSelector argument" + (argIndex + 2));

				modifierItems.Add(new HierarchyNodeModifierItem(modifier, selector));
			}

			Modify(rootBranchNode, modifierItems);
		}

		/// <summary>
		/// Applies modifiers to nodes in the subtree matching the node selection expressions
		/// </summary>
		public static void Modify(IHierarchyBranchNode rootBranchNode, List<IHierarchyNodeModifierItem> modifierItems)
		{
			Precondition.ArgumentNotNull(rootBranchNode, "rootBranchNode");
			Precondition.ArgumentNotNull(modifierItems, "modifierItems");
			Precondition.Check(modifierItems.Count > 0, "Missing modifier items in collection");

			// The root is handled before the loop, because the loop only visits children of
			// branches it pops.
			ModifyNode(rootBranchNode, modifierItems, rootBranchNode);

            // An explicit stack keeps deep assemblies from overflowing the call stack. Each
            // branch's children are modified before the branch is pushed, so nodes are handled
            // parent-first, while the order among sibling subtrees is last-in first-out.
            Stack<IHierarchyBranchNode> branchNodes = new Stack<IHierarchyBranchNode>();
            branchNodes.Push(rootBranchNode);
            while (branchNodes.Count > 0)
			{
                IHierarchyBranchNode branchNode = branchNodes.Pop();
                Invariant.Check(branchNode != null, "Node is null or not a branch node.");
                // A branch with a null Children collection is treated as a leaf.
                if (branchNode.Children != null)
                {
                    foreach (IHierarchyNode childNode in branchNode.Children.Values)
                    {
                        // Passing rootBranchNode as the subtree root lets relative selectors such
                        // as DescendantNodesOnly judge every node against the starting point.
                        ModifyNode(childNode, modifierItems, rootBranchNode);
                        if (childNode is IHierarchyBranchNode)
                        {
                            branchNodes.Push(childNode as IHierarchyBranchNode);
                        }
                    }
                }
			}
		}

		/// <summary>
		/// Applies modifiers to node if they match the selector expression.
		/// </summary>
		public static void ModifyNode(IHierarchyNode node, List<IHierarchyNodeModifierItem> modifierItems, IHierarchyBranchNode subtreeRootNode)
		{
			Precondition.ArgumentNotNull(node, "node");
			Precondition.ArgumentNotNull(modifierItems, "modifierItems");
			Precondition.Check(modifierItems.Count > 0, "Missing modifier items in collection");

			IHierarchyBranchNode branchNode = node as IHierarchyBranchNode;
			IHierarchyPartNode partNode = node as IHierarchyPartNode;
			Invariant.Check(branchNode != null || partNode != null, "Invalid type of node");

			// All selectors are evaluated before any modifier runs, so an earlier modifier in the
			// list cannot change whether a later item matches this node. For example, with
			// DeselectNodes on SelectedNodes followed by HighlightParts on SelectedNodes, a
			// selected part is both deselected and highlighted.
			List<bool> matchedSelector = new List<bool>(modifierItems.Count);
			for (int ModifierItemIndex = 0; ModifierItemIndex < modifierItems.Count; ModifierItemIndex++)
			{
				if (branchNode != null)
				{
					matchedSelector.Add(modifierItems[ModifierItemIndex].NodeSelectionExpression.SelectBranchNode(branchNode, subtreeRootNode));
				}
				else
				{
					matchedSelector.Add(modifierItems[ModifierItemIndex].NodeSelectionExpression.SelectPartNode(partNode, subtreeRootNode));
				}
			}

			// Modifiers are applied in list order, so when two matching items set the same
			// property the later one wins.
			for (int ModifierItemIndex = 0; ModifierItemIndex < modifierItems.Count; ModifierItemIndex++)
			{
				if (branchNode != null)
				{
					if (matchedSelector[ModifierItemIndex])
					{
						modifierItems[ModifierItemIndex].Modifier.ModifyBranchNode(branchNode);
					}
				}
				else 
				{
					if (matchedSelector[ModifierItemIndex])
					{
						modifierItems[ModifierItemIndex].Modifier.ModifyPartNode(partNode);
					}
				}
			}
		}
		#endregion Public methods
	}
}
