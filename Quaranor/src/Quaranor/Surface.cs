/*
 * Serves as the base for drawing targets that keep a stack of drawing states and hand the pixel
 * work to abstract Impl methods. Each state holds an origin, a clip, a blend mode and an alpha
 * mask. Translate and the property setters change only the state on top of the stack. PushState
 * copies that state and PopState discards it, but the bottom state is never removed. Clip bounds
 * are stored shifted by the origin and shifted back when read. Members here read the top state
 * with Peek, so m_states must already hold at least one state before any of them runs.
 */
using System;
using System.Collections;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Quaranor
{
	public abstract partial class Surface : IDisposable
	{
		internal class SurfaceState
		{
			internal ScreenPoint Origin;

			internal Rect2D ClipBounds;

			internal SurfaceBlendMode BlendMode;

			internal Image AlphaMask;

			internal ScreenPoint AmOrigin;

			/// <summary>
			/// The state a surface starts with: origin 0, the given clip, copy blending, no mask.
			/// </summary>
			public SurfaceState(Rect2D clipBounds)
			{
				this.ClipBounds = clipBounds;
				this.BlendMode = SurfaceBlendMode.BlendModeCopy;
			}

			/// <summary>
			/// The AlphaMask reference is shared rather than cloned, so both states point at the
			/// same Image.
			/// </summary>
			public SurfaceState(ref SurfaceState Another)
			{
				SurfaceState surfaceState = Another;
				this.Origin = surfaceState.Origin;
				this.ClipBounds = surfaceState.ClipBounds;
				this.BlendMode = surfaceState.BlendMode;
				this.AlphaMask = surfaceState.AlphaMask;
				this.AmOrigin = surfaceState.AmOrigin;
			}
		}

		/// <summary>
		/// Holds SurfaceState objects, and the top entry is the state currently in effect.
		/// </summary>
		private protected Stack m_states;

		/// <summary>
		/// Used as the far end of Bounds, with the current origin as the near end.
		/// </summary>
		private protected ScreenPoint m_corner;

		[return: MarshalAs(UnmanagedType.U1)]
		public abstract bool BeginRender();

		public abstract void EndRender();

		internal abstract void UnlockImpl(ref ImageData data);

		[return: MarshalAs(UnmanagedType.U1)]
		internal abstract unsafe bool LockImpl(ref Rect2D Area, ImageData* Data);

		internal abstract void FillRectangleImpl(ref Color color, ref Rect2D destArea);

		internal abstract void DrawImageImpl(ref Image src, ref Rect2D destArea, ref ScreenPoint srcLocation);

		internal abstract void DrawImageWithScalingImpl(ref Image src, ref Rect2D destArea, ref Rect2D srcArea);

		public abstract void Finalizer([MarshalAs(UnmanagedType.U1)] bool isDisposing);

		private void Destruct()
		{
		}

		public virtual void PushState()
		{
			// Pushes a copy of the current state, so changes made after the push are undone by
			// PopState.
			SurfaceState surfaceState = m_states.Peek() as SurfaceState;
			m_states.Push(new SurfaceState(ref surfaceState));
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool PopState()
		{
			bool result = false;
			// The bottom state is kept, so with one state left PopState returns false and changes
			// nothing.
			if (1 < m_states.Count)
			{
				m_states.Pop();
				result = true;
			}
			return result;
		}

		public virtual SurfaceBlendMode BlendMode
		{
			get
			{
				return BlendMode_get();
			}
			set
			{
				BlendMode_set(value);
			}
		}

		public virtual Image AlphaMask
		{
			get
			{
				return AlphaMask_get();
			}
			set
			{
				AlphaMask_set(value);
			}
		}

		public ScreenPoint Origin => Origin_get();

		/// <summary>
		/// Add is applied to the Origin field of the top state object itself, so the shift stays in
		/// that state until it is popped.
		/// </summary>
		public virtual void Translate(ScreenPoint offset)
		{
			(m_states.Peek() as SurfaceState).Origin.Add(offset);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool IntersectClip(Rect2D newClipArea)
		{
			bool result = false;
			ref Rect2D clipBounds = ref (m_states.Peek() as SurfaceState).ClipBounds;
			// An empty clip stays empty, and the call returns false without intersecting.
			if (0 < clipBounds.Width_get() && 0 < clipBounds.Height_get())
			{
				ScreenPoint origin = Origin_get();
				// The area arrives relative to the origin and is shifted into stored coordinates
				// before intersecting; for example, with origin (10,5) an area at (0,0) is
				// intersected as if it were at (10,5).
				Rect2D translatedArea = newClipArea.Translate(origin);
				Rect2D intersection = (m_states.Peek() as SurfaceState).ClipBounds.Intersection(translatedArea);
				(m_states.Peek() as SurfaceState).ClipBounds = intersection;
				ref Rect2D clipBounds2 = ref (m_states.Peek() as SurfaceState).ClipBounds;
				// The clip is narrowed either way, and true is returned only when a non-empty area
				// remains.
				if (0 < clipBounds2.Width_get() && 0 < clipBounds2.Height_get())
				{
					result = true;
				}
			}
			return result;
		}

		public Rect2D ClipBounds
		{
			get
			{
				return ClipBounds_get();
			}
			set
			{
				ClipBounds_set(value);
			}
		}

		public Rect2D Bounds => Bounds_get();

		public void DrawImage(Image src, Rect2D destArea, ScreenPoint srcLocation)
		{
			DrawImageImpl(ref src, ref destArea, ref srcLocation);
		}

		public void DrawImageWithScaling(Image src, Rect2D destArea, Rect2D srcArea)
		{
			DrawImageWithScalingImpl(ref src, ref destArea, ref srcArea);
		}

		public void FillRectangle(Color color, Rect2D destArea)
		{
			FillRectangleImpl(ref color, ref destArea);
		}

		internal virtual void BlendMode_set(SurfaceBlendMode value)
		{
			(m_states.Peek() as SurfaceState).BlendMode = value;
		}

		internal virtual SurfaceBlendMode BlendMode_get()
		{
			return (m_states.Peek() as SurfaceState).BlendMode;
		}

		internal virtual void AlphaMask_set(Image value)
		{
			SurfaceState surfaceState = m_states.Peek() as SurfaceState;
			surfaceState.AlphaMask = value;
			// The current origin is saved with the mask in AmOrigin, so later Translate calls
			// change Origin but not AmOrigin.
			surfaceState.AmOrigin = surfaceState.Origin;
		}

		internal virtual Image AlphaMask_get()
		{
			return (m_states.Peek() as SurfaceState).AlphaMask;
		}

		internal ScreenPoint Origin_get()
		{
			return (m_states.Peek() as SurfaceState).Origin;
		}

		internal void ClipBounds_set(Rect2D value)
		{
			ScreenPoint origin = Origin_get();
			// The stored clip is the given rectangle plus the current origin.
			Rect2D translated = value.Translate(origin);
			(m_states.Peek() as SurfaceState).ClipBounds = translated;
		}

		internal Rect2D ClipBounds_get()
		{
			ScreenPoint origin = Origin_get();
			// This undoes the shift made in ClipBounds_set, so setting and then reading the clip
			// under the same origin gives back the same rectangle.
			origin.Negate();
			Rect2D rect = (m_states.Peek() as SurfaceState).ClipBounds;
			return rect.Translate(origin);
		}

		internal Rect2D Bounds_get()
		{
			ScreenPoint origin = (m_states.Peek() as SurfaceState).Origin;
			ScreenPoint corner = m_corner;
			// After Translate the start point of Bounds moves while m_corner stays fixed.
			return new Rect2D(origin, corner);
		}

		private void FinalizeInstance()
		{
			Finalizer(isDisposing: true);
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// With disposing true only the empty Destruct runs, and the abstract Finalizer is
			// reached only through a call with false, which then passes true to it.
			if (disposing)
			{
				Destruct();
				return;
			}
			FinalizeInstance();
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}
	}
}
