using Quaranor.Exceptions;

namespace Quaranor
{
	/// <summary>
	/// The struct used for internal representation of colors.
	/// <para>Colors can be packed to and unpacked from 16-bit RGB565 and packed to 32-bit A8R8G8B8.</para>
	/// </summary>
	public partial struct Color
	{
		#region LEGACY
		/// <summary>
		/// Instantiates as opaque, given a 16-bit color code in the form of RGB565
		/// </summary>
		/// <param name="legacyColor"></param>
		internal Color(uint legacyColor)
		{
			// RGB565 keeps 5, 6 and 5 bits, so each channel comes back with its low bits zero. Red
			// and blue are multiples of 8 up to 248, and green is a multiple of 4 up to 252.
			// 0xFFFF gives (248, 252, 248), not 255 in each channel.
			m_Alpha = 255;
			// Bits 11 to 15 shifted right by 8 land in bits 3 to 7.
			m_Red = (int)((legacyColor & 0xf800/*1111 1000 0000 0000*/) >> 8);
			// Bits 5 to 10 shifted right by 3 land in bits 2 to 7.
			m_Green = (int)((legacyColor & 0x07e0/*0000 0111 1110 0000*/) >> 3);
			// Bits 0 to 4 shifted left by 3 land in bits 3 to 7.
			m_Blue = (int)((legacyColor & 0x001f/*0000 0000 0001 1111*/) << 3);
		}
		/// <summary>
		/// There is no range check here, so components outside 0 to 255 are stored as given. The
		/// 16-bit packing masks then drop the extra bits.
		/// </summary>
		public Color(int red, int green, int blue) //opaque constructor
		{
			m_Alpha = 255;
			m_Red = red;
			m_Green = green;
			m_Blue = blue;
		}
		#endregion LEGACY

		#region WRAPPERS

		/// <summary>
		/// Gets or sets the alpha value of the color.
		/// </summary>
		public int Alpha
		{
			get
			{
				return Alpha_get();
			}
			set
			{
				Alpha_set(value);
			}
		}
		/// <summary>
		/// Gets or sets the red value of the color.
		/// </summary>
		public int Red
		{
			get
			{
				return m_Red;
			}
			set
			{
				Red_set(value);
			}
		}
		/// <summary>
		/// Gets or sets the green value of the color.
		/// </summary>
		public int Green
		{
			get
			{
				return m_Green;
			}
			set
			{
				Green_set(value);
			}
		}
		/// <summary>
		/// Gets or sets the blue value of the color.
		/// </summary>
		public int Blue
		{
			get
			{
				return m_Blue;
			}
			set
			{
				Blue_set(value);
			}
		}
		#endregion WRAPPERS

		#region EQUIVALENCE
		/// <summary>
		/// Tests whether or not this and another <see cref="Color" /> contain the same Alpha, Red, Green, and Blue values.
		/// </summary>
		/// <param name="color"><see cref="Color" /> </param>
		/// <returns></returns>
		public bool Equals(ref Color color) 
		{
			// This is an overload taking the other color by reference, not an override of
			// object.Equals.
			return op_Equality(ref this, ref color);
		}
		/// <summary>
		/// Determines whether two <see cref="Color" /> instances contain equivalent Alpha, Red, Green, and Blue values.
		/// </summary>
		/// <param name="l"><see cref="Color" /> to compare</param>
		/// <param name="r"><see cref="Color" /> to compare</param>
		/// <returns></returns>
		public static bool op_Equality(ref Color l, ref Color r)
		{
			// Alpha is compared too, so colors with equal red, green and blue but different alpha
			// are unequal.
			return ((l.m_Alpha == r.m_Alpha && l.m_Red == r.m_Red && l.m_Green == r.m_Green && l.m_Blue == r.m_Blue) ? true : false);
		}
		#endregion EQUIVALENCE

		#region COLOR COMPONENTS
		#region Alpha

		internal int Alpha_get()
		{
			return m_Alpha;
		}

		internal static bool isValidAlpha(int value)
		{
			// The range is inclusive at both ends: 0 and 255 pass, while -1 and 256 fail.
			return (value >= 0 && value <= 255) ? true : false;
		}
		#endregion Alpha

		#region Red
		internal int Red_get()
		{
			return m_Red;
		}

		internal static bool isValidRed(int value)
		{
			return (value >= 0 && value <= 255) ? true : false;
		}
		#endregion Red
		
		#region Green
		internal int Green_get()
		{
			return m_Green;
		}

		internal static bool isValidGreen(int value)
		{
			return (value >= 0 && value <= 255) ? true : false;
		}
		#endregion Green
		
		#region Blue
		internal int Blue_get()
		{
			return m_Blue;
		}

		internal static bool isValidBlue(int value)
		{
			return (value >= 0 && value <= 255) ? true : false;
		}
		#endregion Blue
		#endregion COLOR COMPONENTS

		#region PACK / UNPACK
		/// <summary>
		/// Packs a color into a 16-bit RGB565 code.
		/// </summary>
		/// <param name="color"></param>
		/// <returns></returns>
		internal static uint Pack(ref Color color)
		{
			// Red goes to bits 11 to 15, green to bits 5 to 10 and blue to bits 0 to 4, dropping
			// the low 3, 2 and 3 bits. Example: (200, 100, 50) packs to 0xCB26, which unpacks to
			// (200, 100, 48).
			return (uint)(((((color.m_Red & 0xf8) << 5) | (color.m_Green & 0xfc)) << 3) | (color.m_Blue >> 3 & 0x1f));
		}
		/// <summary>
		/// Packs red, green and blue values into a 16-bit RGB565 code.
		/// </summary>
		/// <param name="red"></param>
		/// <param name="green"></param>
		/// <param name="blue"></param>
		/// <returns></returns>
		internal static uint Pack(int red, int green, int blue)
		{
			// This uses the same layout as the Color overload, and equals PackRed | PackGreen |
			// PackBlue for the same inputs.
			return (uint)(((((red & 0xf8) << 5) | (green & 0xfc)) << 3) | (blue >> 3 & 0x1f));
		}
		/// <summary>
		/// Packs a color into a 32-bit A8R8G8B8 code.
		/// </summary>
		/// <param name="color"></param>
		/// <returns></returns>
		internal static uint PackA8R8G8B8(ref Color color)
		{
			// Nothing is masked here, so each component must be in 0 to 255 or it spills into the
			// next byte. Alpha shifted by 24 reaches the int sign bit, and the uint cast keeps the
			// bits. Example: alpha 255 with (200, 100, 50) gives 0xFFC86432.
			return (uint)((((((color.m_Alpha << 8) | color.m_Red) << 8) | color.m_Green) << 8) | color.m_Blue);
		}

		/// <summary>
		/// Combines the shifted and masked components of a color into a single value.
		/// </summary>
		/// <param name="packedColor"></param>
		/// <returns></returns>
		internal static uint Unpack(Color packedColor)
		{
			return (uint)((((int)((uint)packedColor.m_Red >> 8) | packedColor.m_Blue << 3) & 0xf8) | ((int)((uint)packedColor.m_Green >> 3) & 0xfc));
		}
		/// <summary>
		/// Unpacks a 16-bit RGB565 code into its red, green and blue values.
		/// </summary>
		/// <param name="packedColor"></param>
		/// <param name="red"></param>
		/// <param name="green"></param>
		/// <param name="blue"></param>
		unsafe internal static void Unpack(uint packedColor, int* red, int* green, int* blue)
		{
			*red = (int)((packedColor & 0xf800) >> 8);
			*green = (int)((packedColor & 0x07e0) >> 3);
			*blue = (int)((packedColor & 0x001f) << 3);
		}
		
		/// <summary>
		/// Unpacks a 16-bit RGB565 code into an opaque color.
		/// </summary>
		/// <param name="packedColor"></param>
		/// <returns></returns>
		internal static Color Unpack(uint packedColor)
		{
			// A struct local must have every field assigned before it is returned, so a new field
			// needs its own assignment here.
			Color color;
			color.m_Alpha = 255;
			color.m_Red = (int)((packedColor & 0xf800) >> 8);
			color.m_Green = (int)((packedColor & 0x07e0) >> 3);
			color.m_Blue = (int)((packedColor & 0x001f) << 3);
			return color;
		}
		/// <summary>
		/// Packs a red value in 16-bits
		/// </summary>
		/// <param name="red"></param>
		/// <returns></returns>
		internal static int PackRed(int red)
		{
			// This is the red part of Pack, in bits 11 to 15; 200 gives 0xC800.
			return ((red & 0xf8) << 8);
		}
		/// <summary>
		/// Packs a green value in 16-bits
		/// </summary>
		/// <param name="green"></param>
		/// <returns></returns>
		internal static int PackGreen(int green)
		{
			// This is the green part of Pack, in bits 5 to 10; 100 gives 0x0320.
			return ((green & 0xfc) << 3);
		}
		/// <summary>
		/// Packs a blue value in 16-bits.
		/// </summary>
		/// <param name="blue"></param>
		/// <returns></returns>
		internal static int PackBlue(int blue)
		{
			// This is the blue part of Pack, in bits 0 to 4; 50 gives 6.
			return (blue >> 3 & 0x1f);
		}
		/// <summary>
		/// Unpacks a packed color to retrieve the red value.
		/// </summary>
		/// <param name="packedColor"></param>
		/// <returns></returns>
		internal static int UnpackRed(uint packedColor)
		{
			// Only bits 11 to 15 are read, so bits above 15 in packedColor are ignored.
			return (int)((packedColor & 0xf800) >> 8);
		}
		/// <summary>
		/// Unpacks a packed color to retrieved the Green value.
		/// </summary>
		/// <param name="packedColor"></param>
		/// <returns></returns>
		internal static int UnpackGreen(uint packedColor)
		{
			return (int)((packedColor & 0x07e0) >> 3);
		}
		/// <summary>
		/// Unpacks a packed color to retrieved the Blue value.
		/// </summary>
		/// <param name="packedColor"></param>
		/// <returns></returns>
		internal static int UnpackBlue(uint packedColor)
		{
			return (int)((packedColor & 0x001f) << 3);
		}
		#endregion PACK / UNPACK

		#region CONSTANTS
		#region Minimal and maximal values
		/// <summary>
		/// Pack and unpack use literal masks and shifts rather than these fields, so changing them
		/// does not change packing.
		/// </summary>
		internal static int MIN_ALPHA;
		internal static int MAX_ALPHA;
		internal static int MIN_RED;
		internal static int MAX_RED;
		internal static int MAX_GREEN;
		internal static int MIN_GREEN;
		internal static int MIN_BLUE;
		internal static int MAX_BLUE;
		#endregion Minimal and maximal values
		#region Shift
		internal static int RED_SHIFT;
		internal static int GREEN_SHIFT;
		internal static int BLUE_SHIFT;
		#endregion Shift
		#region Masks
		internal static int RED_MASK;
		internal static int GREEN_MASK;
		internal static int BLUE_MASK;
		#endregion Masks

		static Color()
		{
			MIN_ALPHA = 0;
			MAX_ALPHA = 255;
			MIN_RED = 0;
			MAX_RED = 255;
			MAX_GREEN = 255;
			MIN_GREEN = 0;
			MIN_BLUE = 0;
			MAX_BLUE = 255;
			// RED_SHIFT and GREEN_SHIFT match the right shifts in UnpackRed and UnpackGreen.
			// BLUE_SHIFT is applied leftwards when unpacking and rightwards when packing.
			RED_SHIFT = 8;
			GREEN_SHIFT = 3;
			BLUE_SHIFT = 3;
			RED_MASK = 0xf800;
			GREEN_MASK = 0x07e0;
			BLUE_MASK = 0x001f;
		}
		#endregion CONSTANTS

		#region MEMBERS
		/// <summary>
		/// These are plain ints, and the constructors shown do not clamp them.
		/// </summary>
		private int m_Alpha;
		private int m_Red;
		private int m_Green;
		private int m_Blue;
		#endregion MEMBERS
	}
}
