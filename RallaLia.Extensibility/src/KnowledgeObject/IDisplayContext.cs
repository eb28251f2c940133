using System;
using System.Drawing;

using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>
	/// The display of a knowledge object context: its viewports, and the locking and invalidation
	/// of what they show.
	/// </summary>
	public interface IDisplayContext : IDisposable
	{
		/// <summary>Whether the display is locked (updates held back until it is unlocked).</summary>
		bool IsDisplayLocked();

		/// <summary>Holds back display updates; calls nest with <see cref="UnlockDisplay"/>.</summary>
		void LockDisplay();

		void UnlockDisplay();

		/// <summary>Redraws the whole display.</summary>
		void Invalidate();

		/// <summary>Redraws a region of the display.</summary>
		void InvalidateRegion(Rectangle region);

		IViewportCollection Viewports {get;}

		/// <summary>Creates a viewport of the given size and adds it to the display.</summary>
		IViewport CreateAndAddViewport(IRect2D size);
	}
}
