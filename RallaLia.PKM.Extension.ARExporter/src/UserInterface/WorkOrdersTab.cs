/*
 * Fills a list with one type selector per work order and reads their current choices back as pairs
 * of task id and type.
 */
using System;
using System.Collections.Generic;
using RallaLia.PKM.Extension.ARExporter.Tasks;
using System.Windows.Forms;
using RallaLia.PKM.Extension.ARExporter.ExternalResources;

namespace RallaLia.PKM.Extension.ARExporter.UserInterface
{
	public partial class WorkOrdersTab : UserControl, IModifcationAlert
	{
		public event EventHandler DataModified;

		public IEnumerable<WorkOrderState> WorkOrders
		{
			get
			{
				// A new read-only list is built on each read, in the order ContentControls yields,
				// so callers get a snapshot that later edits in the list do not change.
				var retVal = new List<WorkOrderState>();
				foreach (WorkOrderTypeSelector typeSelector in m_WorkOrderList.ContentControls)
				{
					retVal.Add(new WorkOrderState
					{
						TaskId = typeSelector.WorkOrder.Task.ID,
						WorkOrderType = typeSelector.SelectedType,
					});
				}
				return retVal.AsReadOnly();
			}
		}

		public WorkOrdersTab()
		{
			InitializeComponent();
		}

		public void Initialize(IEnumerable<WorkOrder> workOrders)
		{
			foreach (var workOrder in workOrders)
			{
				var workOrderControl = new WorkOrderTypeSelector();
				workOrderControl.Initialize(workOrder);
				var newRow = m_WorkOrderList.CreateAndAddRow(workOrderControl);
				// Rows cannot be deleted, so every work order passed in stays in the list.
				newRow.CanRowBeDeleted = false;
			}
			m_WorkOrderList.SetSelectedRow(0);
			m_WorkOrderList.DataModified += (sender, args) =>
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
