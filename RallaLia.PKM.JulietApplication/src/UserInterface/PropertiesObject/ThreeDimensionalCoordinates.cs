using System.ComponentModel;

namespace RallaLia.PKM.JulietApplication.UserInterface.PropertiesObject
{
	/// <summary>
	/// Defines a three dimensional coordiate grouping.
	/// </summary>
	[TypeConverter(typeof(ThreeDimensionalCoordinatePropertiesConverter))]
	public class ThreeDimensionalCoordinates
	{
		/// <summary>
		/// DefaultValue attributes read these constants, so the grid shows a value in bold and
		/// offers Reset only when it differs from zero.
		/// </summary>
		private const int DefaultX = 0;
		private const int DefaultY = 0;
		private const int DefaultZ = 0;
		private int m_X;
		private int m_Y;
		private int m_Z;

		/// <summary>
		/// Gets or sets the X.
		/// </summary>
		/// <value>The X.</value>
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(DefaultX)]
		public int X
		{
			get { return m_X; }
			set { m_X = value; }
		}

		/// <summary>
		/// Gets or sets the Y.
		/// </summary>
		/// <value>The Y.</value>
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(DefaultY)]
		public int Y
		{
			get { return m_Y; }
			set { m_Y = value; }
		}

		/// <summary>
		/// Gets or sets the Z.
		/// </summary>
		/// <value>The Z.</value>
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(DefaultZ)]
		public int Z
		{
			get { return m_Z; }
			set { m_Z = value; }
		}

		/// <summary>
		/// The parameterless constructor leaves X, Y and Z at zero, matching their declared
		/// defaults.
		/// </summary>
		public ThreeDimensionalCoordinates()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ThreeDimensionalCoordinates"/> class.
		/// </summary>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		/// <param name="z">The z.</param>
		public ThreeDimensionalCoordinates( int x, int y, int z )
		{
			this.m_X = x;
			this.m_Y = y;
			this.m_Z = z;
		}
	}
}
