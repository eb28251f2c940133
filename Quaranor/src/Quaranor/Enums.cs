namespace Quaranor
{
	/// <summary>
	/// How a camera projects the scene.
	/// </summary>
	public enum CameraProjectionType
	{
		PERSPECTIVE = 0,
		ORTHOGRAPHIC = 1
	}

	/// <summary>
	/// Rendering filter of a camera; the values are those of the extensibility layer's copy, with
	/// PIXEL_OVERRIDE appended.
	/// </summary>
	public enum CameraFilterType
	{
		HIGHSPEED,
		HIGHQUALITY,
		ENHANCEDQUALITY,
		XRAYPROJECTION,
		ARTISTIC_OUTLINE,
		OUTLINE,
		PIXEL_OVERRIDE
	}

	/// <summary>
	/// How a surface combines what is drawn with what it holds.
	/// </summary>
	public enum SurfaceBlendMode
	{
		BlendModeCopy = 0,
		BlendModeOver = 1
	}

	/// <summary>
	/// Lighting model of a pixel cube (same values as the extensibility layer's copy).
	/// </summary>
	public enum LightProcedureId
	{
		DIFFSPECANDSHAD = 0,
		HILIGHT = DIFFSPECANDSHAD,
		DIFFANDSPECONLY = 1,
		FASTHILIGHT = DIFFANDSPECONLY,
		DIFFONLY = 2,
		FASTLIGHT = DIFFONLY,
		NOLIGHT = 3,
		ADVANCEDHILIGHT = 6
	}

	/// <summary>
	/// What detaching parts from a pixel cube does with the source.
	/// </summary>
	public enum DetachActionType
	{
		ACTION_COPYONLY,
		ACTION_COPYANDHIDE,
		ACTION_COPYANDDELETE,
		ACTION_INSTANCING
	}

	/// <summary>
	/// Data type of a voxel attribute (same values as the extensibility layer's copy).
	/// </summary>
	public enum UserType
	{
		UT_INTENSITY = 3,
		UT_BYTE = 4,
		UT_SHORT = 5,
		UT_COLOR = 5,
		UT_INTEGER = 6,
		UT_LONG = 7,
		UT_DOUBLE = 8
	}
}

namespace Quaranor.DataProvider
{
	/// <summary>
	/// Whether a directory is opened for many reads or many writes in a row.
	/// </summary>
	public enum MassAccessMode
	{
		kForReading = 0,
		kForWriting = 1
	}
}

namespace Quaranor.Manipulators
{
	/// <summary>
	/// Where an image is placed inside the client area it is drawn into.
	/// </summary>
	public enum ImageAlignment
	{
		ClientTopLeft = 0,
		ClientTopRight,
		ClientBottomLeft,
		ClientBottomRight,
		CenterCenter
	}
}
