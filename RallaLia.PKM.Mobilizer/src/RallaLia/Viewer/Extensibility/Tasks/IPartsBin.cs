/*
 * Defines the parts-bin service. Four drag events, for dragging and dragged parts going to and
 * from the bin, share one handler with cancellable arguments. Other members remove or clear parts,
 * lock canvas displays, and set visibility. Bins are keyed by string.
 */
namespace RallaLia.Viewer.Extensibility.Tasks
{
	using System.Collections.Generic;
	using RallaLia.Extensibility.Plugins.Tasks;
	
	public delegate void PartDraggedHandler(CancellablePartDraggedEventArgs args);
	
	interface IPartsBin
	{
		event PartDraggedHandler PartDraggedToBin;
		event PartDraggedHandler PartDraggingToBin;
		event PartDraggedHandler PartDraggedFromBin;
		event PartDraggedHandler PartDraggingFromBin;
	
		void RemovePart(ITaskPart part);
		void Clear();
		void RemoveAllParts();
		Dictionary<string, ITaskPartsBin> PartBins { get; }
		string SelectedBin { get; }
	
		void LockCanvasDisplays();
		void UnlockCanvasDisplays();
		void SetAllPartsVisibility(bool visible);
	}
}
