/*
 * Defines the viewport backgrounds a renderer can draw: a transparent background that draws
 * nothing, a solid color fill, and an image background that keeps a cached buffer image alongside
 * a list of image items. ColorBackground skips fully transparent colors and brackets its fill with
 * PushState and PopState, and IsSolid reports whether the background is fully opaque.
 * ImageBackground treats its buffer as a cache: changing the color or the item list calls
 * Invalidate, which finalizes and drops the buffer, and IsValid is simply whether a buffer is
 * present. Disposal runs Finalizer, which invalidates, clears the items and clears the owner
 * client reference, then defers to the base Dispose.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Quaranor.Manipulators;
using System.Collections;
using System.Drawing.Imaging;
using System.Drawing;

namespace Quaranor
{
	/// <summary>
	/// Implements viewport background that produces transparent background
	/// </summary>
	public class TransparentBackground : ViewportBackgroundBase
	{
		/// <summary>
		/// Intentionally empty, so whatever is already on the surface shows through.
		/// </summary>
		internal override void Draw(Surface surface, ref Rect2D dimensions)
		{
		}
	}

	/// <summary>
	/// Implements solid color background
	/// </summary>
	public class ColorBackground : ViewportBackgroundBase
	{
		internal Color m_Color;

		public ColorBackground()
		{
		}

		public ColorBackground(Color backColor)
		{
			m_Color = backColor;
		}

		public Color BackColor
		{
			get
			{
				return m_Color;
			}
			set
			{
				BackColor_set(ref value);
			}
		}
		public Color BackColor_get()
		{
			return m_Color;
		}
		public void BackColor_set(ref Color newColor)
		{
			m_Color = newColor;
		}

		internal override void Draw(Surface surface, ref Rect2D dimensions)
		{
			// A zero alpha makes the fill invisible, so the method returns before touching surface
			// state at all.
			if (m_Color.Alpha_get() == 0)
			{
				return;
			}
			// The fill is bracketed by PushState and PopState, which must stay paired.
			surface.PushState();
			surface.FillRectangle(m_Color, dimensions);
			surface.PopState();
		}

		[return: MarshalAs(UnmanagedType.U1)]
		internal override bool IsSolid()
		{
			// Only alpha 255 counts as solid; a color with alpha 128, for example, returns false.
			return (m_Color.Alpha_get() == 255);
		}

		internal override Color GetBackColor()
		{
			return m_Color;
		}

	}//class ColorBackground

	/// <summary>
	/// Pairs a DynamicImage with a destination rectangle; the image-only and parameterless
	/// constructors leave m_destArea at its default Rect2D value.
	/// </summary>
	public class ImageBackgroundItem
	{
		DynamicImage m_image;
		Rect2D m_destArea;

		public ImageBackgroundItem(DynamicImage image, Rect2D destArea)
		{
			m_image = image;
			m_destArea = destArea;
		}

		public ImageBackgroundItem(DynamicImage image)
		{
			m_image = image;
		}

		public ImageBackgroundItem()
		{
			m_image = null;
		}

		public DynamicImage Image
		{
			get
			{
				return m_image;
			}
			set
			{
				Image_set(value);
			}
		}
		public DynamicImage Image_get()
		{
			return m_image;
		}
		public void Image_set(DynamicImage NewImage)
		{
			m_image = NewImage;
		}
		public Rect2D DestinationArea
		{
			get
			{
				return m_destArea;
			}
			set
			{
				DestinationArea_set(value);
			}
		}
		public Rect2D DestinationArea_get()
		{
			return m_destArea;
		}
		public void DestinationArea_set(Rect2D NewDestinationArea)
		{
			m_destArea = NewDestinationArea;
		}
	}

	public partial class ImageBackground : ColorBackground
	{
		/// Image background by design exposes 

		/// reference to buffer image allowing per item image composition via
		/// Image: the buffer image that represents cached background image
		internal Image m_buffer;

		/// ImageBackgroundItemList - collection of background items
		/// ImageBackgroundItem - background item that represents the image
		/// serving as a background fragment drawn to the buffer image
		internal ArrayList m_items;

		internal Client m_ownerClient;

		/// C# helper wrapper
		private void ImageBackgroundDestructor() /* destructor */
		{
			Finalizer(true);
		}
		public bool IsValid
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return IsValid_get();
			}
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsValid_get()
		{
			// Validity is just the presence of the cached buffer, which Invalidate sets back to
			// null.
			return null != m_buffer;
		}
		public void Invalidate()
		{
			if (null != m_buffer)
			{
				// The buffer's Finalizer runs before the reference is cleared; a second Invalidate
				// is a no-op because of the null check.
				m_buffer.Finalizer(false);
				m_buffer = null;
			}
		}
		public Image Buffer
		{
			get
			{
				return m_buffer;
			}
		}
		public Image Buffer_get()
		{
			return m_buffer;
		}

		/// <summary>
		/// Hides ColorBackground.BackColor rather than overriding it, so only writes through an
		/// ImageBackground-typed reference reach the setter below that invalidates the buffer;
		/// writes through a ColorBackground reference change the color without invalidating.
		/// </summary>
		public new Color BackColor
		{
			get
			{
				return base.m_Color;
			}
			set
			{
				BackColor_set(ref value);
			}
		}
		public new Color BackColor_get()
		{
			return m_Color;
		}
		/// <summary>
		/// Also hides the base BackColor_set, with the same rule: Invalidate runs only when the
		/// call is bound to ImageBackground.
		/// </summary>
		public void BackColor_set(ref Color newColor)
		{
			m_Color = newColor;
			Invalidate();
		}
		public ArrayList Items
		{
			get
			{
				return m_items;
			}
			set
			{
				Items_set(value);
			}
		}
		public ArrayList Items_get()
		{
			return m_items;
		}
		public void Items_set(ArrayList NewItems)
		{
			// The incoming list is copied before m_items is cleared, so passing the current Items
			// list back in keeps its contents instead of ending up empty.
			ArrayList newList = (null != NewItems) ? new ArrayList(NewItems) : null;
			m_items.Clear();
			// For null input the existing list object is kept, now empty; otherwise the copy
			// replaces it, so a list reference obtained earlier from Items no longer tracks this
			// background.
			if (null != newList)
			{
				m_items = newList;
			}
			Invalidate();
		}

		[return: MarshalAs(UnmanagedType.U1)]
		internal override bool IsSolid()
		{
			// Solid only when the color is opaque and there are no items; a single item makes it
			// non-solid even at alpha 255.
			return (m_Color.Alpha_get() == 255 && m_items.Count == 0);
		}

		/// Real destructor work
		public void Finalizer([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			Invalidate();
			m_items.Clear();
			m_ownerClient = null;
		}
		/// C# helper wrapper
		private void ImageBackgroundFinalizer() /* destructor */
		{
			Finalizer(true);
		}

		/// Virtual routers
		internal virtual void BlitToSurface(Surface surface, ref Rect2D dimensions)
		{
			// Draws the cached buffer at screen point (0, 0), passing dimensions through
			// unchanged.
			ScreenPoint destPoint = new ScreenPoint(0, 0);
			surface.DrawImage(m_buffer, dimensions, destPoint);
		}

		internal virtual void FillColor(Surface surface, ref Rect2D dimensions)
		{
			// Uses ColorBackground.Draw, so a zero-alpha color again draws nothing.
			base.Draw(surface, ref dimensions);
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Both branches reach Finalizer(true) through different wrappers; try/finally makes
			// the base Dispose run even if cleanup throws.
			if (disposing)
			{
				try
				{
					ImageBackgroundDestructor();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				try
				{
					ImageBackgroundFinalizer();
				}
				finally
				{
					base.Dispose(false);
				}

			}
		}
		/// end of class ImageBackground
	}


} // namespace
