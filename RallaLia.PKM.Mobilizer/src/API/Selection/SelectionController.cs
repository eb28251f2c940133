/*
 * Keeps the viewer's selection and reports each change as selected and deselected node lists.
 * Every public selection operation wraps its hierarchy changes in BeginSelectionUpdate and
 * EndSelectionUpdate. The overridden EndSelectionUpdate compares the nodes selected now with
 * m_PreviousSelection, which is kept from the last reported update. It then raises NodesSelected
 * and NodeSelectionChanged with HierarchyNodeProperties wrappers. Reset clears the remembered
 * list, and the explicit ISelectionController members forward to SelectionControllerBase.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Selection;
using RallaLia.PKM.Mobilizer.API.Hierarchy;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using NodeModifier = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;

namespace RallaLia.PKM.Mobilizer.API.Selection
{
	/// <summary>
	/// The viewer's selection controller: it selects the parts of the knowledge object for the
	/// context and tells the Mobilizer which nodes became selected and deselected.
	/// </summary>
	public class SelectionController : SelectionControllerBase, RallaLia.Extensibility.KnowledgeObject.ISelectionController
	{
		#region delegates, events

		public delegate void NodesSelectedDelegate(object sender, NodesSelectedEventArguments arguments);
		public delegate void NodeSelectionChangedDelegate(object sender, SelectionChangedEventArguments arguments);

		/// <summary>
		/// Nodes became selected by the last selection update.
		/// </summary>
		public event NodesSelectedDelegate NodesSelected;

		/// <summary>
		/// The selection changed: the nodes now selected and the ones that lost selection.
		/// </summary>
		public event NodeSelectionChangedDelegate NodeSelectionChanged;

		/// <summary>
		/// An attach-detach interaction finished attaching parts.
		/// </summary>
		public event EventHandler AttachmentCompleted;

		#endregion

		private readonly Mobilizer m_ParentMobilizer;
		/// <summary>
		/// Holds the nodes selected at the end of the last non-silent update, and is replaced by a
		/// new list each time. Silent updates leave it unchanged, so changes made silently show up
		/// in the next reported difference.
		/// </summary>
		private List<IHierarchyNode> m_PreviousSelection = new List<IHierarchyNode>();

		internal SelectionController(Mobilizer parentMobilizer)
		{
			Precondition.ArgumentNotNull(parentMobilizer, "parentMobilizer");
			m_ParentMobilizer = parentMobilizer;
		}

		#region Public Methods

		public void SelectAll()
		{
			Precondition.ObjectNotNull(KnowledgeObjectContext, "KnowledgeObjectContext");

			// The Begin/End pair means the difference is computed and reported once, after the
			// whole change.
			BeginSelectionUpdate();
			// The PartNodes selector limits selection to part nodes. Branch and group nodes keep
			// their state.
			KnowledgeObjectContext.HierarchyRoot.Apply(NodeModifier.Modifier.SelectNodes, NodeCollector.Selector.PartNodes);
			EndSelectionUpdate();
		}

		public void DeselectAll()
		{
			Precondition.ObjectNotNull(KnowledgeObjectContext, "KnowledgeObjectContext");

			BeginSelectionUpdate();
			KnowledgeObjectContext.HierarchyRoot.Apply(NodeModifier.Modifier.DeselectNodes);
			EndSelectionUpdate();
		}

		/// <summary>
		/// Selects a node; without multiselect the other nodes lose their selection first. A
		/// branch selects the parts below it.
		/// </summary>
		public void SelectNode(IHierarchyNode node, bool multiselect)
		{
			Precondition.ObjectNotNull(KnowledgeObjectContext, "KnowledgeObjectContext");
			Precondition.ArgumentNotNull(node, "node");

			BeginSelectionUpdate();
			if (!multiselect)
			{
				KnowledgeObjectContext.HierarchyRoot.Apply(NodeModifier.Modifier.DeselectNodes);
			}
			IHierarchyBranchNode branchNode = node as IHierarchyBranchNode;
			if (branchNode != null)
			{
				branchNode.Apply(NodeModifier.Modifier.SelectNodes, NodeCollector.Selector.PartNodes);
			}
			node.Selected = true;
			EndSelectionUpdate();
		}

		public void InvertSelection()
		{
			Precondition.ObjectNotNull(KnowledgeObjectContext, "KnowledgeObjectContext");

			BeginSelectionUpdate();
			IHierarchyNodeCollection nodes = KnowledgeObjectContext.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes & !NodeCollector.Selector.SelectedNodes);
			KnowledgeObjectContext.HierarchyRoot.Apply(NodeModifier.Modifier.DeselectNodes);
			nodes.Apply(NodeModifier.Modifier.SelectNodes);
			EndSelectionUpdate();
		}

		/// <summary>
		/// After the base work the listeners hear which nodes became selected and which lost
		/// their selection, unless silent mode is on.
		/// </summary>
		public override void EndSelectionUpdate()
		{
			base.EndSelectionUpdate();

			// Returning here skips the reports and also leaves m_PreviousSelection at its older
			// value.
			if (SilentMode || KnowledgeObjectContext == null)
			{
				return;
			}

			List<IHierarchyNode> current = new List<IHierarchyNode>();
			foreach (IHierarchyNode node in KnowledgeObjectContext.HierarchyRoot.Enumerate(NodeCollector.Selector.SelectedNodes))
			{
				current.Add(node);
			}

			List<IHierarchyNodeProperties> selected = new List<IHierarchyNodeProperties>();
			List<IHierarchyNodeProperties> deselected = new List<IHierarchyNodeProperties>();
			// Example: previous {A, B} and current {B, C} give selected [C] and deselected [A].
			// Each Contains scans a list, so the comparison grows quadratically with the selection
			// size.
			foreach (IHierarchyNode node in current)
			{
				if (!m_PreviousSelection.Contains(node))
				{
					selected.Add(new HierarchyNodeProperties(node, m_ParentMobilizer));
				}
			}
			foreach (IHierarchyNode node in m_PreviousSelection)
			{
				if (!current.Contains(node))
				{
					deselected.Add(new HierarchyNodeProperties(node, m_ParentMobilizer));
				}
			}
			m_PreviousSelection = current;

			// NodesSelected fires after every non-silent update, even with an empty array.
			// NodeSelectionChanged fires only when at least one node changed state.
			if (NodesSelected != null)
			{
				NodesSelected(this, new NodesSelectedEventArguments(selected.ToArray()));
			}
			if (NodeSelectionChanged != null && (selected.Count > 0 || deselected.Count > 0))
			{
				NodeSelectionChanged(this, new SelectionChangedEventArguments(selected.ToArray(), deselected.ToArray()));
			}
		}

		#endregion

		#region Internal Methods

		internal void OnAttachmentCompleted()
		{
			if (AttachmentCompleted != null)
			{
				AttachmentCompleted(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Forgets the remembered selection when the configuration is unloaded.
		/// </summary>
		internal void Reset()
		{
			// After this call, the next update reports every currently selected node as newly
			// selected.
			m_PreviousSelection.Clear();
		}

		#endregion

		#region ISelectionController Members

		/// <summary>
		/// These explicit members forward to the base, so interface clients read and write the same
		/// state as users of SelectionControllerBase.
		/// </summary>
		bool RallaLia.Extensibility.KnowledgeObject.ISelectionController.SilentMode
		{
			get { return base.SilentMode; }
			set { base.SilentMode = value; }
		}

		SelectionStyle RallaLia.Extensibility.KnowledgeObject.ISelectionController.SelectionStyle
		{
			get { return base.SelectionStyle; }
			set { base.SelectionStyle = value; }
		}

		/// <summary>
		/// Adding or removing a handler through the interface acts on the base class's event.
		/// </summary>
		event EventHandler RallaLia.Extensibility.KnowledgeObject.ISelectionController.SelectionChanged
		{
			add { base.SelectionChanged += value; }
			remove { base.SelectionChanged -= value; }
		}

		event EventHandler RallaLia.Extensibility.KnowledgeObject.ISelectionController.SelectionStyleChanged
		{
			add { base.SelectionStyleChanged += value; }
			remove { base.SelectionStyleChanged -= value; }
		}

		event EventHandler RallaLia.Extensibility.KnowledgeObject.ISelectionController.SelectionCompleted
		{
			add { base.SelectionCompleted += value; }
			remove { base.SelectionCompleted -= value; }
		}

		#endregion
	}
}
