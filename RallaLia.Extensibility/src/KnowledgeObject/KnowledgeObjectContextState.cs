using System;

namespace RallaLia.Extensibility.KnowledgeObject
{
	///<summary>KnowledgeObject State information.</summary>
	[Flags]
	public enum KnowledgeObjectContextState : long
	{
		/// <summary>None state</summary>
		stateNone = 0,

		/// <summary> Manipulation or Selection</summary>
		stateManipulation = 1 << 0,
		/// <summary> Rotating</summary>
		stateRotation = 1 << 1,
		/// <summary> Scaling</summary>
		stateScaling = 1 << 2,
		/// <summary> Animating</summary>
		stateAnimation = 1 << 3,
		/// <summary> Outline drawing</summary>
		stateLineDrawingView = 1 << 4,
		/// <summary> Cross section</summary>
		stateCrossSection = 1 << 5,
		/// <summary> Xray</summary>
		stateXRayView = 1 << 6,

		/// <summary> Editing callouts</summary>
		stateCalloutManipulation = 1 << 7,
		/// <summary> DrawingMode</summary>
		stateDrawing = 1 << 8,
		/// <summary> Moving the camera</summary>
		stateMoveCamera = 1 << 9,
		/// <summary> Rotating the camera</summary>
		stateRotateCamera = 1 << 10,
		/// <summary> 2d Line Drawing</summary>
		state2DLineDrawing = 1 << 11,
		/// <summary> Context Viewing</summary>
		stateContextView = 1 << 12,

		/// <summary>Editing flow structure</summary>
		stateFlowManipulation = 1 << 13,
		/// <summary> The render canvas is shown (the only flag a keyframe adds when it saves
		/// its state, so it stays within the 16 bits keyframes are saved in)</summary>
		ShowRenderCanvas = 1 << 14,
		/// <summary> The configuration is being unloaded</summary>
		Unloading = 1 << 15,
		/// <summary> A part is being edited</summary>
		PartEditing = 1 << 16,
		/// <summary> A task step is being recorded</summary>
		TaskRecording = 1 << 17,
		/// <summary> A point is being picked on a node</summary>
		NodePicking = 1 << 18,
		/// <summary> A size is being picked</summary>
		KOC_CURRENT_SIZE_SELECT = 1 << 19,
		/// <summary> No constraint is selected</summary>
		NoConstraintSelected = 1 << 20,
		/// <summary> Breakout section view</summary>
		InBreakoutSectionView = 1 << 21,
		/// <summary> Close-up view</summary>
		InCloseUpView = 1 << 22,
		/// <summary> Isolated view</summary>
		InIsolatedView = 1 << 23,
		/// <summary> Ghost view</summary>
		InGhostView = 1 << 24,
		/// <summary> Context view shows the parts as by default</summary>
		ViewContextShowDefault = 1 << 25,
		/// <summary> Context view shows the hidden parts</summary>
		ViewContextShowHidden = 1 << 26,
		/// <summary> Context view shows the visible parts</summary>
		ViewContextShowVisible = 1 << 27,
		/// <summary> The camera was changed (other than moved or rotated by the user)</summary>
		Camera = 1 << 28,
		/// <summary> The graphic indicator is shown</summary>
		ShowGraphicIndicator = 1 << 29,
		/// <summary> The utility box is shown</summary>
		ShowUtilityBox = 1 << 30,
		/// <summary> The hierarchy view is shown</summary>
		ShowHierarchyView = 1L << 31,
		/// <summary> The keyframe's data names organizer nodes</summary>
		UsesOrganizerNodes = 1L << 32,
		/// <summary> The active tool is in use</summary>
		IsToolActive = 1L << 33,
		/// <summary> The active tool can be used</summary>
		IsToolAvailable = 1L << 34,

		/// <summary> Every flag telling which tool is active</summary>
		Tools = stateManipulation | stateRotation | stateScaling | stateAnimation | stateCrossSection |
			stateCalloutManipulation | stateDrawing | stateMoveCamera | stateRotateCamera | state2DLineDrawing |
			stateFlowManipulation,

		// Names used by other parts for the states above.
		None = stateNone,
		Normal = stateNone,
		UndefinedState = stateNone,
		InManipulationMode = stateManipulation,
		PartSelect = stateManipulation,
		InRotationMode = stateRotation,
		InScalingMode = stateScaling,
		InAnimationMode = stateAnimation,
		AnimationMode = stateAnimation,
		InLineDrawingView = stateLineDrawingView,
		LineDrawing = stateLineDrawingView,
		LineDrawingMode = stateLineDrawingView,
		LineDrawingOrCompactView = stateLineDrawingView,
		CompactView = stateLineDrawingView,
		InCrossSectionMode = stateCrossSection,
		InXRayView = stateXRayView,
		XRayView = stateXRayView,
		XRay = stateXRayView,
		Xray = stateXRayView,
		ViewModelInXRay = stateXRayView,
		InCalloutManipulationMode = stateCalloutManipulation,
		CalloutMode = stateCalloutManipulation,
		IsCalloutInProgress = stateCalloutManipulation,
		InDrawMode = stateDrawing,
		IsDrawingInProgress = stateDrawing,
		InMoveCameraMode = stateMoveCamera,
		MoveCamera = stateMoveCamera,
		Pan = stateMoveCamera,
		InRotateCameraMode = stateRotateCamera,
		RotateCamera = stateRotateCamera,
		Rotate = stateRotateCamera,
		UserManipulation = stateRotateCamera,
		In2DLineDrawingMode = state2DLineDrawing,
		ContextView = stateContextView,
		Context = stateContextView,
		InContextView = stateContextView,
		ViewingInContext = stateContextView,
		ViewContextDisplay = stateContextView,
		Outlining = stateContextView,
		InFlowManipulationMode = stateFlowManipulation,
		KOC_CURRENT_VOXEL_SELECT = NodePicking,
		Rear = NodePicking,
	}//KnowledgeObjectContextState
}//namespace RallaLia.Extensibility.KnowledgeObject
