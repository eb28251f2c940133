/*
 * Shows one flow as a check box labelled with its name and ticked when the flow is included. The
 * box's CheckedChanged and Click are re-raised as this control's DataModified and Clicked, with
 * this control as the sender.
 */
using System;
using System.Windows.Forms;
using RallaLia.PKM.Extension.ARExporter.Flows;
using RallaLia.PKM.Extension.ARExporter.UserInterface.General;

namespace RallaLia.PKM.Extension.ARExporter.UserInterface
{
	/// <summary>
	/// Row content of the flows tab: the flow's name with an "included" check box.
	/// </summary>
	public class FlowStateSelector : UserControl, IClickableControl, IModifcationAlert
	{
		public event EventHandler Clicked;
		public event EventHandler DataModified;

		private readonly CheckBox m_IncludedCheckBox;

		public FlowState FlowState { get; private set; }

		public bool IsIncluded
		{
			get { return m_IncludedCheckBox.Checked; }
		}

		public FlowStateSelector(FlowState flowState)
		{
			FlowState = flowState;
			Height = 24;
			m_IncludedCheckBox = new CheckBox();
			m_IncludedCheckBox.Dock = DockStyle.Fill;
			m_IncludedCheckBox.Text = flowState.FlowName;
			// Only FlowTypes.Included starts ticked and any other type starts unticked; after
			// that, IsIncluded reports the box's state, not FlowState.
			m_IncludedCheckBox.Checked = flowState.FlowType == FlowTypes.Included;
			m_IncludedCheckBox.CheckedChanged += (sender, e) =>
				{
					// The handler is copied to a local so that an unsubscribe between the null
					// check and the call cannot lead to a call on null.
					var dataModified = DataModified;
					if (dataModified != null)
						dataModified(this, EventArgs.Empty);
				};
			m_IncludedCheckBox.Click += (sender, e) =>
				{
					var clicked = Clicked;
					if (clicked != null)
						clicked(this, EventArgs.Empty);
				};
			Controls.Add(m_IncludedCheckBox);
		}
	}
}
