using System;
using System.Drawing;
using System.Windows.Forms;

namespace RallaLia.PKM.UserInterface.Controls.ToolStrips
{
	/// <summary>
	/// The drop-down of the text margin button: four spin boxes (left, top, right, bottom) whose
	/// changes are reported at once through TextMarginChanged.
	/// </summary>
	public class TextMarginToolStripDropDown : UserControl
	{
		/// <summary>Carries the margin the user has set.</summary>
		public class TextMarginChangedEventArgs : EventArgs
		{
			private readonly Padding m_TextMargin;

			public TextMarginChangedEventArgs(Padding textMargin)
			{
				m_TextMargin = textMargin;
			}

			public Padding TextMargin
			{
				get { return m_TextMargin; }
			}
		}

		private static readonly string[] SideNames = { "Left", "Top", "Right", "Bottom" };
		private const int MaximumMargin = 100;
		private readonly NumericUpDown[] m_SideUpDowns = new NumericUpDown[4];
		// Set while SetCurrentMargin fills the boxes, so showing a margin is not reported as a change.
		private bool m_Updating;

		public event EventHandler<TextMarginChangedEventArgs> TextMarginChanged;

		public TextMarginToolStripDropDown()
		{
			SuspendLayout();
			for (int i = 0; i < SideNames.Length; i++)
			{
				var label = new Label { Text = SideNames[i] + ":", Location = new Point(8, 12 + i * 34), AutoSize = true };
				var upDown = new NumericUpDown
				{
					Name = SideNames[i] + "NumericUpDown",
					Location = new Point(64, 8 + i * 34),
					Size = new Size(60, 20),
					Maximum = MaximumMargin
				};
				upDown.ValueChanged += OnSideValueChanged;
				m_SideUpDowns[i] = upDown;
				Controls.Add(label);
				Controls.Add(upDown);
			}
			Size = new Size(136, 152);
			ResumeLayout(false);
		}

		/// <summary>Gets the margin the spin boxes show.</summary>
		public Padding CurrentMargin
		{
			get
			{
				return new Padding((int)m_SideUpDowns[0].Value, (int)m_SideUpDowns[1].Value,
					(int)m_SideUpDowns[2].Value, (int)m_SideUpDowns[3].Value);
			}
		}

		/// <summary>Shows the given margin without raising TextMarginChanged.</summary>
		public void SetCurrentMargin(Padding margin)
		{
			m_Updating = true;
			try
			{
				m_SideUpDowns[0].Value = Clamp(margin.Left);
				m_SideUpDowns[1].Value = Clamp(margin.Top);
				m_SideUpDowns[2].Value = Clamp(margin.Right);
				m_SideUpDowns[3].Value = Clamp(margin.Bottom);
			}
			finally
			{
				m_Updating = false;
			}
		}

		/// <summary>Makes this control the drop-down the button opens.</summary>
		public void AttachToToolStripDropDownButton(ToolStripDropDownButton button)
		{
			var host = new ToolStripControlHost(this) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false, Size = Size };
			var dropDown = new ToolStripDropDown { Padding = Padding.Empty };
			dropDown.Items.Add(host);
			button.DropDown = dropDown;
		}

		private static decimal Clamp(int value)
		{
			return Math.Max(0, Math.Min(MaximumMargin, value));
		}

		private void OnSideValueChanged(object sender, EventArgs e)
		{
			if (m_Updating || TextMarginChanged == null)
				return;
			TextMarginChanged(this, new TextMarginChangedEventArgs(CurrentMargin));
		}
	}
}
