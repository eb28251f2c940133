using System.Runtime.InteropServices;

namespace RallaLia.PKM.Mobilizer.API
{
	/// <summary>
    /// Rectangle class is defined as a COM visible interface.
	/// </summary>
	/// <remarks>
	/// This module defines the interface of the Rectangle class that must be exposed
	/// to COM clients.
	/// </remarks>
	[ClassInterface( ClassInterfaceType.AutoDual )]
	public class Rectangle
	{
		/// <summary>
		/// System.Drawing.Rectangle is a struct, so this is a copy. Later changes to the caller's
		/// rectangle do not appear. All members are read-only for COM clients.
		/// </summary>
		private System.Drawing.Rectangle m_Rectangle;

		public int Bottom
		{
			get
			{
				return m_Rectangle.Bottom;
			}
		}

		public int Height
		{
			get
			{
				return m_Rectangle.Height;
			}
		}

		public int Left
		{
			get
			{
				return m_Rectangle.Left;
			}
		}

		/// <summary>
		/// Right and Bottom are exclusive: X + Width and Y + Height. For example, X 10 with Width 5
		/// gives Right 15.
		/// </summary>
		public int Right
		{
			get
			{
				return m_Rectangle.Right;
			}
		}

		public int Top
		{
			get
			{
				return m_Rectangle.Top;
			}
		}

		public int Width
		{
			get
			{
				return m_Rectangle.Width;
			}
		}

		public int X
		{
			get
			{
				return m_Rectangle.X;
			}
		}

		public int Y
		{
			get
			{
				return m_Rectangle.Y;
			}
		}

		internal Rectangle( System.Drawing.Rectangle rectangle )
		{
			m_Rectangle = rectangle;
		}
	}
}
