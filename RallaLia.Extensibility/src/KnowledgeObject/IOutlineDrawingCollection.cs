using System;
using System.Collections.ObjectModel;
using System.Drawing;
using RallaLia.Extensibility.KnowledgeObject.Camera;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>Represents a collection of outline drawings.</summary>
	public interface IOutlineDrawingCollection: IDisposable
	{
		/// <summary>
		/// Adds a drawing to the collection.
		/// </summary>
		/// <param name="drawing">Drawing to be added.</param>
		void Add(IOutlineDrawing drawing);

		/// <summary>
		/// Adds a drawing to the collection, forcing visibility or not if
		/// required.
		/// </summary>
		/// <param name="drawing">Drawing to be added.</param>
		/// <param name="forceVisible">True to be visible, false otherwise.</param>
		void Add(IOutlineDrawing drawing, bool forceVisible);

		/// <summary>Occurs when a drawing has been added to the collection.</summary>
		event OutlineDrawingEventHandler Added;

		/// <summary>
		/// Returns the collection of outline drawings (readonly).
		/// </summary>
		ReadOnlyCollection<IOutlineDrawing> AllDrawings { get; }

		///<summary>
		/// Clears the collection of outline drawings and removes them
		/// from the view.
		///</summary>
		void Clear();

		/// <summary>Occurs when the collection of drawings has been cleared.</summary>
		event EventHandler Cleared;

		/// <summary>
		/// Draws the snapshot of the visible outline drawings on the specified graphics.
		/// </summary>
		/// <param name="graphics">Graphics object to use.</param>
		/// <param name="targetSize">Target size in client coordinates.</param>
		void DrawOutlineDrawingSnapshot(System.Drawing.Graphics graphics, Size targetSize);

		/// <summary>
		/// Removes a drawing from the collection.
		/// </summary>
		/// <param name="drawing">Drawing to be removed.</param>
		void Remove(IOutlineDrawing drawing);

		/// <summary>
		/// Ensures that the position of the specified drawing has been relatively adjusted to
		/// the specified camera.
		/// </summary>
		/// <param name="drawing">Drawing to be updated.</param>
		/// <param name="baseCamera">Base camera to use.</param>
		void EnsureDrawingRelativePosition(IOutlineDrawing drawing, ICamera baseCamera);

		/// <summary>Occurs when a drawing has been removed from the collection.</summary>
		event OutlineDrawingEventHandler Removed;

	}//IOutlineDrawingCollection
}//namespace RallaLia.Extensibility.KnowledgeObject
