namespace Quaranor
{
	/// <summary>
	/// Component setters of Color: each refuses a value outside 0 to 255.
	/// </summary>
	public partial struct Color
	{
		/// <summary>
		/// Color from alpha, red, green and blue, each 0 to 255.
		/// </summary>
		public static Color FromArgb(int alpha, int red, int green, int blue)
		{
			Color color = new Color(red, green, blue);
			color.Alpha_set(alpha);
			return color;
		}

		internal void Alpha_set(int value)
		{
			CheckComponent(isValidAlpha(value), "Alpha");
			m_Alpha = value;
		}

		internal void Red_set(int value)
		{
			CheckComponent(isValidRed(value), "Red");
			m_Red = value;
		}

		internal void Green_set(int value)
		{
			CheckComponent(isValidGreen(value), "Green");
			m_Green = value;
		}

		internal void Blue_set(int value)
		{
			CheckComponent(isValidBlue(value), "Blue");
			m_Blue = value;
		}

		private static void CheckComponent(bool valid, string name)
		{
			if (!valid)
			{
				throw new System.ArgumentOutOfRangeException(name, "A color component lies between 0 and 255.");
			}
		}
	}
}
