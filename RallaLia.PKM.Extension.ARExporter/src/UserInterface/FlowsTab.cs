using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RallaLia.PKM.Extension.ARExporter.Flows;

namespace RallaLia.PKM.Extension.ARExporter.UserInterface
{
	/// <summary>
	/// Flows tab: one reorderable row per flow, each with a check box telling whether the flow is
	/// included in the export.
	/// </summary>
	public class FlowsTab : UserControl, IModifcationAlert
	{
		public event EventHandler DataModified;

		private readonly ReorderableControls m_FlowList;

		/// <summary>
		/// The flows in row order, renumbered from 0.
		/// </summary>
		public IEnumerable<FlowState> FlowStates
		{
			get
			{
				var retVal = new List<FlowState>();
				foreach (FlowStateSelector selector in m_FlowList.ContentControls)
				{
					retVal.Add(new FlowState
					{
						FlowId = selector.FlowState.FlowId,
						FlowName = selector.FlowState.FlowName,
						FlowType = selector.IsIncluded ? FlowTypes.Included : FlowTypes.Excluded,
						DisplayOrder = retVal.Count,
					});
				}
				return retVal.AsReadOnly();
			}
		}

		public FlowsTab()
		{
			m_FlowList = new ReorderableControls();
			m_FlowList.Dock = DockStyle.Fill;
			m_FlowList.BorderStyle = BorderStyle.FixedSingle;
			Controls.Add(m_FlowList);
		}

		public void Initialize(IEnumerable<FlowState> flowStates)
		{
			foreach (var flowState in flowStates)
			{
				var selector = new FlowStateSelector(flowState);
				var newRow = m_FlowList.CreateAndAddRow(selector);
				// Every flow keeps its row; excluding is done with the check box.
				newRow.CanRowBeDeleted = false;
			}
			m_FlowList.SetSelectedRow(0);
			m_FlowList.DataModified += (sender, args) =>
				{
					var dataModified = DataModified;
					if (dataModified != null)
					{
						dataModified(this, EventArgs.Empty);
					}
				};
		}
	}
}
