namespace RallaLia.PKM.Extension.ModelEdit.Resources.Strings
{
	/// <summary>
	/// These are Win32 window message ids, to compare against a message's Msg value.
	/// </summary>
	class Constants
	{
		/// <summary>
		/// Message sent to a window after it has gained the keyboard focus
		/// </summary>
		public static readonly int WM_SETFOCUS = 0x0007;
		/// <summary>
		/// Message sent to a window immediately before it loses the keyboard focus
		/// </summary>
		public static readonly int WM_KILLFOCUS = 0x0008;
	}
}
