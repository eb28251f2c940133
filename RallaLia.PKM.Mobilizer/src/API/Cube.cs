using System.Runtime.InteropServices;
using RallaLia.Extensibility.N3D;

namespace RallaLia.PKM.Mobilizer.API
{
	/// <summary>
	/// Class containing a cube's info.
	/// Attributes are width, height and depth.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class Cube
	{
		/// <summary>
		/// Reads through to the wrapped cube on each property access. A null cube is accepted here
		/// and fails on the first read.
		/// </summary>
		internal Cube(ICubeInt3D cube)
		{
			m_Cube = cube;
		}

		/// <summary>
		/// Gets the height of the cube.
		/// </summary>
		public int Height
		{
			get { return m_Cube.Height; }
		}

		/// <summary>
		/// Gets the width of the cube.
		/// </summary>
		public int Width
		{
			get { return m_Cube.Width; }
		}

		/// <summary>
		/// Gets the depth of the cube.
		/// </summary>
		public int Depth
		{
			get { return m_Cube.Depth; }
		}

		private ICubeInt3D m_Cube;
	}
}
