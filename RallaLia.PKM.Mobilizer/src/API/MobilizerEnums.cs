namespace RallaLia.PKM.Mobilizer.API
{
	/// <summary>
	/// Rendering quality of the viewer as clients set it.
	/// </summary>
	public enum VisualQuality
	{
		Low = 0,
		Medium = 1,
		High = 2,
	}
}

namespace RallaLia.PKM.Mobilizer
{
	/// <summary>
	/// Rendering quality the control keeps internally; the values match VisualQuality, and
	/// VisualQualityChanged reports them as int.
	/// </summary>
	public enum RenderQuality
	{
		Low = 0,
		Medium = 1,
		High = 2,
	}

	/// <summary>
	/// The view modes. The second set of names is the one ChangedRenderMode reports; each has the
	/// value of the view it names.
	/// </summary>
	public enum RenderMode
	{
		Normal = 0,
		ContextView = 1,
		XrayView = 2,
		LineDrawingView = 3,
		ContextLineDrawingView = 4,

		Context = ContextView,
		XRay = XrayView,
		LineDrawing = LineDrawingView,
		LineDrawingInContext = ContextLineDrawingView,
	}

	/// <summary>
	/// The mouse tool: moving or rotating the selected parts, or the whole world.
	/// </summary>
	public enum InteractiveMode
	{
		Move = 0,
		Rotate = 1,
		WorldMove = 2,
		WorldRotate = 3,
	}

	public enum MobilizerUserMode
	{
		Unknown = 0,
	}
}

namespace RallaLia.PKM.Mobilizer.API.Hierarchy
{
	/// <summary>
	/// Kind of a hierarchy node: a part, an assembly branch or a group.
	/// </summary>
	public enum HierarchyNodeType
	{
		Part = 0,
		Branch = 1,
		Group = 2,
	}
}

namespace RallaLia.PKM.Mobilizer.API.Camera
{
	/// <summary>
	/// Preset camera views that MoveToPresetLocation turns into the camera's preset views.
	/// </summary>
	public enum CameraPresets
	{
		Back = 0,
		Bottom = 1,
		Left = 2,
		Right = 3,
		Top = 4,
	}
}
