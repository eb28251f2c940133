using System.Drawing;
using System.Windows.Forms;

namespace RallaLia.PKM.Mobilizer.UserInterface
{
	/// <summary>
	/// Control used to display the "caption-like" portion of an explorer
	/// type window.  This control was modeled after the explorer bar
	/// headers in Outlook.
	/// </summary>
	internal class ExplorerTitleBar: Label
	{
		/// <summary>
		/// The title bar is kept out of the tab order, so keyboard focus only reaches the panel
		/// content.
		/// </summary>
		public ExplorerTitleBar()
		{
			TabStop = false;
		}

		/// <summary>
		/// Sets the header state to display based on the focused state.
		/// </summary>
		public void SetActiveState( bool active )
		{
			// The foreground is white in both states, so only the background blue tells active
			// from inactive.
			if( active )
			{
				ForeColor = ForeColorForActiveState;
				BackColor = BackColorForActiveState;
			}
			else
			{
				ForeColor = ForeColorForInactiveState;
				BackColor = BackColorForInactiveState;
			}

			Invalidate();
		}

		// Header color values
		private static readonly Color ForeColorForActiveState = Color.White;
		/// <summary>
		/// Active uses the darker blue and inactive the lighter one.
		/// </summary>
		private static readonly Color BackColorForActiveState = Color.FromArgb( 49, 106, 197 );
		private static readonly Color ForeColorForInactiveState = Color.White;
		private static readonly Color BackColorForInactiveState = Color.FromArgb( 111, 164, 242 );
	}
}
