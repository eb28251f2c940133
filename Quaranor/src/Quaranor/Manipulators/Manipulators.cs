/*
 * Declares the abstract manipulator base, whose InvokeImpl receives the surface, destination
 * rectangle and image by reference and a source rectangle by pointer, together with three
 * manipulators that hold their settings: an alignment value, tiling counts and stretch factors
 * with an aspect-ratio flag. Each setting is exposed both as a property and as a pair of _get and
 * _set methods that read and write the same field, so the two forms are interchangeable.
 */
using System.Runtime.InteropServices;

namespace Quaranor.Manipulators
{
	/// <summary>
	/// Common base class for manipulators
	/// </summary>
	public abstract class ManipulatorBase
	{
		internal abstract unsafe void InvokeImpl(ref Surface surface, ref Rect2D dstRect, ref Image image, Rect2D* srcRect);

		public ManipulatorBase()
		{
		}
	} //class ManipulatorBase

	/// <summary>
	/// Implements image alignment manipulator
	/// </summary>
	public partial class Alignment : ManipulatorBase
	{
		/// <summary>
		/// Stored as a uint and cast to and from ImageAlignment on every access, so the value
		/// round-trips unchanged.
		/// </summary>
		uint m_align;
		public ImageAlignment Value
		{
			get
			{
				return (ImageAlignment)m_align;
			}
			set
			{
				m_align = (uint)value;
			}
		}
		public ImageAlignment Value_get()
		{
			return (ImageAlignment)m_align;
		}
		public void Value_set(ImageAlignment NewAlignment)
		{
			m_align = (uint)NewAlignment;
		}
	}

	/// <summary>
	/// Implements image tiling manipulator
	/// </summary>
	public partial class Tile : ManipulatorBase
	{
		/// <summary>
		/// Counts are stored unsigned but exposed as int: in an unchecked context setting -1 stores
		/// 4294967295, and reading it back returns -1 again.
		/// </summary>
		uint m_timesByX;
		uint m_timesByY;
		public int TimesByX
		{
			get
			{
				return (int)m_timesByX;
			}
			set
			{
				m_timesByX = (uint)value;
			}
		}
		public int TimesByX_get()
		{
			return (int)m_timesByX;
		}
		public void TimesByX_set(int NewTimesByX)
		{
			m_timesByX = (uint)NewTimesByX;
		}
		public int TimesByY
		{
			get
			{
				return (int)m_timesByY;
			}
			set
			{
				m_timesByY = (uint)value;
			}
		}
		public int TimesByY_get()
		{
			return (int)m_timesByY;
		}
		public void TimesByY_set(int NewTimesByY)
		{
			m_timesByY = (uint)NewTimesByY;
		}
	}

	/// <summary>
	/// Implements image stretch manipulator
	/// </summary>
	public partial class Stretch : ManipulatorBase
    {
		/// <summary>
		/// Per-axis stretch factors stored as given, with no range check; m_saveRatio is kept
		/// separately and never adjusts them here.
		/// </summary>
		float m_byX;
		float m_byY;
		bool m_saveRatio;

		public float ByX
		{
			get
			{
				return m_byX;
			}
			set
			{
				m_byX = value;
			}
		}
		public float ByX_get()
		{
			return m_byX;
		}
		public void ByX_set(float NewByX)
		{
			m_byX = NewByX;
		}
		public float ByY
		{
			get
			{
				return m_byY;
			}
			set
			{
				m_byY = value;
			}
		}
		public float ByY_get()
		{
			return m_byY;
		}
		public void ByY_set(float NewByY)
		{
			m_byY = NewByY;
		}
		public bool SaveAspectRatio
		{
			// The U1 attributes marshal the flag as a one-byte boolean for interop callers.
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_saveRatio;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_saveRatio = value;
			}
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public bool SaveAspectRatio_get()
		{
			return m_saveRatio;
		}
		public void SaveAspectRatio_set([MarshalAs(UnmanagedType.U1)] bool NewSaveAspectRatio)
		{
			m_saveRatio = NewSaveAspectRatio;
		}
	}

} //namespace
