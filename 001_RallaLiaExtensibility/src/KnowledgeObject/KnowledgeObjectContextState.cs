using System;

namespace RallaLia.Extensibility.KnowledgeObject
{
	///<summary>KnowledgeObject State information.</summary>
	[Flags]
	public enum KnowledgeObjectContextState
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
	}//KnowledgeObjectContextState
}//namespace RallaLia.Extensibility.KnowledgeObject
