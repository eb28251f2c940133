/*
 * A user control that edits one level of failure feedback as three values: two text boxes and a
 * check box in a two-column table, with labels on the left and editors on the right. The three
 * properties read and write the controls directly, so the control holds no copy of its own and the
 * values are whatever the controls show at the moment.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI
{
	/// <summary>
	/// The settings of one level of automatic failure feedback: the callout's text, the prompt
	/// shown to continue, and whether the callout points at the part.
	/// </summary>
	public class FailureCalloutProperties : UserControl
	{
		private readonly TextBox m_CalloutTextBox = new TextBox();
		private readonly TextBox m_PromptTextBox = new TextBox();
		private readonly CheckBox m_PartCalloutCheckBox = new CheckBox();

		public FailureCalloutProperties()
		{
			TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 3 };
			layout.Controls.Add(new Label { Text = "Callout text:", AutoSize = true }, 0, 0);
			layout.Controls.Add(m_CalloutTextBox, 1, 0);
			layout.Controls.Add(new Label { Text = "Prompt text:", AutoSize = true }, 0, 1);
			layout.Controls.Add(m_PromptTextBox, 1, 1);
			m_PartCalloutCheckBox.Text = "Point the callout at the part";
			m_PartCalloutCheckBox.AutoSize = true;
			layout.Controls.Add(m_PartCalloutCheckBox, 1, 2);
			// Only the two text boxes stretch to fill their cells; the check box keeps its
			// automatic size in the second column of the third row.
			m_CalloutTextBox.Dock = m_PromptTextBox.Dock = DockStyle.Fill;
			Controls.Add(layout);
		}

		/// <summary>
		/// Visible lets the designer write this value into the generated code of a form that hosts
		/// the control.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string CalloutText
		{
			get { return m_CalloutTextBox.Text; }
			set { m_CalloutTextBox.Text = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string PromptText
		{
			get { return m_PromptTextBox.Text; }
			set { m_PromptTextBox.Text = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool IsPartCallout
		{
			get { return m_PartCalloutCheckBox.Checked; }
			set { m_PartCalloutCheckBox.Checked = value; }
		}
	}
}
