/*
 * A background whose constructor overload, chosen only by the tag pointer's type, decides whether
 * a fixed back color is set.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Quaranor
{
	public class AlphaMask : ImageBackground
	{
		unsafe internal AlphaMask(Client owner, Transparent* tag) : base (owner)
		{
		}

		unsafe internal AlphaMask(Client owner, Opaque* tag) : base (owner)
		{
			bool constructed = false;
			try
			{
				Color backColor = Color.FromArgb(0xff, 0xff, 0, 0xff);
				this.BackColor = backColor;
				constructed = true;
			}
			finally
			{
				// Disposes the half-built object if setting the color threw.
				if (!constructed)
				{
					this.Dispose(true);
				}
			}
		}

		internal enum Opaque
		{
			opaque = 0,	
		}

		internal enum Transparent
		{
			transparent = 0,	
		}
	}
}
