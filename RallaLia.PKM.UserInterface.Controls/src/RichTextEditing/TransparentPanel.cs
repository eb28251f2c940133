using System.Drawing;
using System.Windows.Forms;

namespace RallaLia.PKM.UserInterface.Controls.RichTextEditing
{
	/// <summary>
	/// A panel that paints no background of its own, so the controls stacked behind it (the
	/// editor's background picture) show through its padding.
	/// </summary>
	public class TransparentPanel : Panel
	{
		private const int WS_EX_TRANSPARENT = 0x20;

		public TransparentPanel()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			BackColor = Color.Transparent;
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				cp.ExStyle |= WS_EX_TRANSPARENT;
				return cp;
			}
		}
	}
}
