/*
 * Converts a MouseEventArgs to a MouseState, reading modifier keys from Control.ModifierKeys at
 * call time.
 */
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.JulietApplication.Extensions
{
	public static class MouseEventArgsExtensions
	{
		public static MouseState ToMouseState(this MouseEventArgs self)
		{
			return new MouseState(self.Location, Control.ModifierKeys, self.Button);
		}
	}
}
