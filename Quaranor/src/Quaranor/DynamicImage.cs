/*
 * Holds a source image, a source area and a list of manipulators as plain data, and draws nothing
 * itself. Any list handed in through a constructor or the Manipulators setter is copied into a new
 * ArrayList, so later changes to the caller's list are not seen here. Dispose only suppresses
 * finalization, since Destruct is empty.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Quaranor
{
	public class DynamicImage : IDisposable
	{
		private Image m_srcImage;

		private Rect2D m_srcArea;

		/// <summary>
		/// The field initializer runs before every constructor body, so the list is not null even
		/// in constructors that never assign it.
		/// </summary>
		private ArrayList m_mans = new ArrayList();

		public DynamicImage(Image srcImage, Rect2D srcArea, ArrayList manipulators)
		{
			m_mans = new ArrayList();
			m_srcImage = srcImage;
			m_srcArea = srcArea;
			Manipulators_set(manipulators);
		}

		public DynamicImage(Image srcImage, Rect2D srcArea)
		{
			m_mans = new ArrayList();
			m_srcImage = srcImage;
			m_srcArea = srcArea;
		}

		public DynamicImage(Image srcImage)
		{
			m_mans = new ArrayList();
			m_srcImage = srcImage;
		}

		public DynamicImage(DynamicImage AnotherImage)
		{
			m_mans = new ArrayList();
			// The Image reference is shared with the other object, not duplicated.
			m_srcImage = AnotherImage.m_srcImage;
			m_srcArea = AnotherImage.m_srcArea;
			// The other object's list is copied, so after this the two lists change independently.
			Manipulators_set(AnotherImage.m_mans);
		}

		public DynamicImage(ArrayList manipulators)
		{
			Manipulators_set(manipulators);
		}

		public DynamicImage()
		{
		}

		private void Destruct()
		{
		}

		public Image SourceImage
		{
			get
			{
				return SourceImage_get();
			}
			set
			{
				SourceImage_set(value);
			}
		}

		public Rect2D SourceArea
		{
			get
			{
				return SourceArea_get();
			}
			set
			{
				SourceArea_set(value);
			}
		}

		public ArrayList Manipulators
		{
			get
			{
				return Manipulators_get();
			}
			set
			{
				Manipulators_set(value);
			}
		}

		internal Image SourceImage_get()
		{
			return m_srcImage;
		}

		internal void SourceImage_set(Image NewImage)
		{
			m_srcImage = NewImage;
		}

		internal Rect2D SourceArea_get()
		{
			return m_srcArea;
		}

		internal void SourceArea_set(Rect2D NewArea)
		{
			m_srcArea = NewArea;
		}

		internal ArrayList Manipulators_get()
		{
			return m_mans;
		}

		internal void Manipulators_set(ArrayList manipulators)
		{
			// Passing back the list returned by the getter returns here; without this check, Clear
			// would empty that list before it could be copied.
			if (manipulators == m_mans)
			{
				return;
			}
			// The current list is cleared in place, so a list obtained earlier from the getter
			// becomes empty, and with null input the emptied list stays as the current one.
			m_mans.Clear();
			if (manipulators != null)
			{
				m_mans = new ArrayList(manipulators);
			}
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				Destruct();
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}
	}
}
