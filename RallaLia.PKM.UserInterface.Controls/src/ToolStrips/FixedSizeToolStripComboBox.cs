using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace RallaLia.PKM.UserInterface.Controls.ToolStrips
{
	/// <summary>
	/// This Control enables comboboxes on a toolstrip to stay the same size.
	/// </summary>
	[ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip)]
	public class FixedSizeToolStripComboBox : ToolStripComboBox
	{
		#region Public Methods

		/// <summary>
		/// Keep the feature size the same.
		/// </summary>
		/// <param name="constrainingSize">Size of the constraining.</param>
		public override Size GetPreferredSize(Size constrainingSize)
		{
			// The size comes from the hosted ComboBox instead of the toolstrip item's own
			// measurement. This keeps the width set on the control when the toolstrip lays out its
			// items.
			return ComboBox.GetPreferredSize(constrainingSize);
		}

		#endregion

		#region Private Methods

		void InitializeComponent()
		{
		}

		#endregion
	}
}
