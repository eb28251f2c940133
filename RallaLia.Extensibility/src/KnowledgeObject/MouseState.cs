using System.Drawing;
using System.Windows.Forms;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>
	/// The state of the mouse at one moment: where it is (client coordinates), the modifier keys
	/// held and the buttons pressed.
	/// </summary>
	public struct MouseState
	{
		/// <summary>No position, no keys, no buttons.</summary>
		public static readonly MouseState Empty = new MouseState();

		private readonly Point m_Point;
		private readonly Keys m_ModifierKeys;
		private readonly MouseButtons m_MouseButtons;

		public MouseState(Point point, Keys modifierKeys, MouseButtons mouseButtons)
		{
			m_Point = point;
			m_ModifierKeys = modifierKeys;
			m_MouseButtons = mouseButtons;
		}

		public Point Point
		{
			get { return m_Point; }
		}

		public Keys ModifierKeys
		{
			get { return m_ModifierKeys; }
		}

		public MouseButtons MouseButtons
		{
			get { return m_MouseButtons; }
		}
	}
}
