/*
 * Shows a work order's task name next to a combo box whose index is read and written as a
 * WorkOrderTypes value. Clicks on any part are raised as Clicked and selection changes as
 * DataModified, each with this control as sender.
 */
using System;
using System.Windows.Forms;
using RallaLia.PKM.Extension.ARExporter.Tasks;
using RallaLia.PKM.Extension.ARExporter.UserInterface.General;

namespace RallaLia.PKM.Extension.ARExporter.UserInterface
{
	public partial class WorkOrderTypeSelector : UserControl, IClickableControl, IModifcationAlert
	{
		#region Implementation of IClickableControl

		public event EventHandler Clicked;

		#endregion

		public event EventHandler DataModified;

		public WorkOrderTypes SelectedType
		{
			get { return (WorkOrderTypes) m_WorkOrderTypeSelector.SelectedIndex; }
		}


		public WorkOrder WorkOrder { get; private set; }

		public WorkOrderTypeSelector()
		{
			InitializeComponent();
		}

		public void Initialize(WorkOrder workOrder)
		{
			WorkOrder = workOrder;
			m_WorkOrderName.Text = workOrder.Task.Name;
			// Setting the index raises SelectedIndexChanged, so DataModified fires here when the
			// value differs from the current one; the enum value must fall within the combo's
			// items or the assignment throws.
			m_WorkOrderTypeSelector.SelectedIndex = (int)workOrder.WorkOrderType;
		}

		#region Event handlers

		private void ControlClickedHandler(object sender, EventArgs e)
		{
			var controlClickedHandler = Clicked;
			if (controlClickedHandler != null)
				controlClickedHandler(this, EventArgs.Empty);
		}

		private void WorkOrderTypeChangedHandler(object sender, EventArgs e)
		{
			var dataModifiedHandler = DataModified;
			if (dataModifiedHandler != null)
				dataModifiedHandler(this, EventArgs.Empty);
		}

		#endregion
	}
}
