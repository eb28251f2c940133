using System;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using NodeModifier = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;

namespace RallaLia.PKM.Framework.UserInterface
{
	/// <summary>
	/// A checkbox that has the hide parts functionality in the hierarchy tree if it is checked
	/// </summary>
	public class HidePartsCheckBox : CheckBox
	{
		private IKnowledgeObjectContext m_Context;
		private IHierarchyNodeCollection m_NodesToAvoid;
		private IHierarchyNodeCollection m_HiddenNodes;
		private EventHub m_Hub;

		/// <summary>
		/// Initialize the HidePartsCheckBox with a context
		/// </summary>
		/// <param name="context"></param>
		/// <param name="nodesToAvoid"></param>
		public void InitializeControl(IKnowledgeObjectContext context, IHierarchyNodeCollection nodesToAvoid)
		{
			Precondition.ObjectNotNull(context, "context");
			Precondition.ObjectNotNull(nodesToAvoid, "nodes to avoid");
			m_Context = context;
			m_Hub = EventHubController.Instance[m_Context.EventHubKey];
			m_NodesToAvoid = nodesToAvoid;

			if (Checked)
			{
				// Takes a snapshot of the parts that are visible right now, so unchecking shows
				// only these again.
				m_HiddenNodes = m_Context.HierarchyRoot.Collect(NodeCollector.Selector.VisibleNodes & NodeCollector.Selector.PartNodes);
				LockDisplay();
				m_HiddenNodes.Apply(NodeModifier.Modifier.HideParts);
				// The nodes to avoid are shown even if they were not visible before; unchecking
				// does not hide them again.
				m_NodesToAvoid.Apply(NodeModifier.Modifier.ShowParts);
				UpdateLeftIcons();
				UnlockDisplay();
				InvalidateAll();
			}
		}

		#region Overridden Methods

		/// <summary>
		/// Overrided function to hide the parts in the hierarchy tree
		/// </summary>
		/// <param name="e"></param>
		protected override void OnCheckedChanged(EventArgs e)
		{
			base.OnCheckedChanged (e);
			if (null != m_Context)
			{
				// Display updates are locked around the bulk change and unlocked before the
				// invalidate.
				LockDisplay();

				if (Checked)
				{
					m_HiddenNodes = m_Context.HierarchyRoot.Collect(NodeCollector.Selector.VisibleNodes & NodeCollector.Selector.PartNodes);
					m_HiddenNodes.Apply(NodeModifier.Modifier.HideParts);
					m_NodesToAvoid.Apply(NodeModifier.Modifier.ShowParts);
				}
				else
				{
					// Assumes a snapshot was taken by an earlier check, either here or in
					// InitializeControl.
					m_HiddenNodes.Apply(NodeModifier.Modifier.ShowParts);
				}
				UpdateLeftIcons();
				UnlockDisplay();
				InvalidateAll();
			}
		}

		/// <summary>
		/// Restore the nodes back to their original state
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			/// Implementation details restrict me from removing the context.ActiveConfiguration != null condition.
			if (null != m_Context && null != m_Context.ActiveConfiguration)
			{
				LockDisplay();
				if (null != m_HiddenNodes)
				{
					m_HiddenNodes.Apply(NodeModifier.Modifier.ShowParts);
				}
				UpdateLeftIcons();
				UnlockDisplay();
				InvalidateAll();

				m_HiddenNodes = null;
				m_NodesToAvoid = null;
				m_Context = null;
			}
			base.Dispose (disposing);
		}

		#endregion

		#region Private Methods

		private void LockDisplay()
		{
			// LockDisplay and the helpers below need m_Hub, which is set in InitializeControl.
			m_Hub.Events[typeof(LockDisplay)].Invoke(this, null);
		}

		private void UnlockDisplay()
		{
			m_Hub.Events[typeof(UnlockDisplay)].Invoke(this, null);
		}

		private void InvalidateAll()
		{
			m_Hub.Events[typeof(InvalidateRegion)].Invoke(this, InvalidateRegion.InvalidateAll);
		}

		private void UpdateLeftIcons()
		{
			m_Hub.Events[typeof(UpdateLeftIcons)].Invoke(this, new UpdateLeftIcons.Arguments(null));
		}

		#endregion
	}
}
