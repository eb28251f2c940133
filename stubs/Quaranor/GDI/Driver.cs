// Stand-in for the engine's GDI display driver (GDI/Driver.cs, GDI/gdiImpl.generated.cs and
// GDI/ImageImpl.generated.cs wrap native GDI code): images are System.Drawing bitmaps, surfaces
// draw into them with System.Drawing, and the screen is updated by drawing the bitmap into the
// window.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Quaranor.GDI
{
	internal class Driver : DriverBase
	{
		private DriverInfo m_Info;
		private bool m_Valid;
		private ImageImpl m_Screen;

		public override Surface CreateSurface()
		{
			return Screen().CreateSurface();
		}

		/// <summary>
		/// The back buffer drawn to the screen, grown to the largest size asked for.
		/// </summary>
		internal ImageImpl Screen(int width = 1, int height = 1)
		{
			width = Math.Max(width, Math.Max(1, m_Info.MaxWidth));
			height = Math.Max(height, Math.Max(1, m_Info.MaxHeight));
			if (m_Screen == null || m_Screen.Width_get() < width || m_Screen.Height_get() < height)
			{
				if (m_Screen != null)
				{
					m_Screen.Finalizer(true);
				}
				m_Screen = new ImageImpl(new Bitmap(width, height, PixelFormat.Format32bppArgb));
			}
			return m_Screen;
		}

		internal override void Finalizer(bool isDisposing)
		{
			Release();
		}

		internal override void Initialize(ref DriverInfo reqInfo)
		{
			m_Info = reqInfo;
			m_Valid = true;
		}

		internal override void Release()
		{
			if (m_Screen != null)
			{
				m_Screen.Finalizer(true);
				m_Screen = null;
			}
			m_Valid = false;
		}

		/// <summary>
		/// Copies srcArea of the back buffer to destArea of the window.
		/// </summary>
		internal override bool UpdateScreenImpl(IWin32Window screen, ref Rect2D destArea, ref Rect2D srcArea)
		{
			if (screen == null || m_Screen == null)
			{
				return false;
			}
			using (Graphics g = Graphics.FromHwnd(screen.Handle))
			{
				g.DrawImage(m_Screen.Bitmap, ImageImpl.ToRectangle(destArea), ImageImpl.ToRectangle(srcArea), GraphicsUnit.Pixel);
			}
			return true;
		}

		internal override ImageImplBase CreateImage(Bitmap Src, ref Rect2D SrcArea)
		{
			return new ImageImpl(Src.Clone(ImageImpl.ToRectangle(SrcArea), PixelFormat.Format32bppArgb));
		}

		internal override ImageImplBase CreateImage(ImageImplBase Another, ref Rect2D SrcArea)
		{
			return CreateImage(((ImageImpl)Another).Bitmap, ref SrcArea);
		}

		internal override ImageImplBase CreateImage(int Width, int Height)
		{
			return new ImageImpl(new Bitmap(Math.Max(1, Width), Math.Max(1, Height), PixelFormat.Format32bppArgb));
		}

		internal override bool IsValid_get()
		{
			return m_Valid;
		}

		internal override string Name_get()
		{
			return "GDI";
		}

		internal override DriverInfo Info_get()
		{
			return m_Info;
		}

		internal override int Rate_get()
		{
			return 1;
		}
	}

	/// <summary>
	/// An image held in a 32-bit ARGB bitmap.
	/// </summary>
	internal class ImageImpl : ImageImplBase
	{
		private Bitmap m_Bitmap;
		private BitmapData m_Locked;

		internal ImageImpl(Bitmap bitmap)
		{
			m_Bitmap = bitmap;
		}

		internal Bitmap Bitmap
		{
			get { return m_Bitmap; }
		}

		internal static Rectangle ToRectangle(Rect2D r)
		{
			return new Rectangle(r.Left, r.Top, Math.Max(0, r.Width), Math.Max(0, r.Height));
		}

		public override Surface CreateSurface()
		{
			return new SurfaceImpl(this);
		}

		public override void Save(Bitmap Dest, ref Rect2D SrcArea)
		{
			using (Graphics g = Graphics.FromImage(Dest))
			{
				Rectangle src = ToRectangle(SrcArea);
				g.DrawImage(m_Bitmap, new Rectangle(0, 0, src.Width, src.Height), src, GraphicsUnit.Pixel);
			}
		}

		public override unsafe bool LockImpl(ref Rect2D Area, ImageData* Data)
		{
			if (m_Locked != null)
			{
				return false;
			}
			Rectangle area = Rectangle.Intersect(ToRectangle(Area), new Rectangle(0, 0, m_Bitmap.Width, m_Bitmap.Height));
			if (area.Width <= 0 || area.Height <= 0)
			{
				return false;
			}
			m_Locked = m_Bitmap.LockBits(area, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			Data->Bits = m_Locked.Scan0;
			Data->Pitch = m_Locked.Stride;
			Data->BitDepth = 32;
			Data->Width = area.Width;
			Data->Height = area.Height;
			Data->AlphaMask = unchecked((int)0xff000000);
			Data->RedMask = 0x00ff0000;
			Data->GreenMask = 0x0000ff00;
			Data->BlueMask = 0x000000ff;
			Data->FlipH = false;
			return true;
		}

		public override unsafe void UnlockImpl(ImageData* data)
		{
			if (m_Locked != null)
			{
				m_Bitmap.UnlockBits(m_Locked);
				m_Locked = null;
			}
		}

		internal override int Width_get()
		{
			return m_Bitmap.Width;
		}

		internal override int Height_get()
		{
			return m_Bitmap.Height;
		}

		internal override void Finalizer(bool isDisposing)
		{
			if (m_Bitmap != null)
			{
				m_Bitmap.Dispose();
				m_Bitmap = null;
			}
		}
	}

	/// <summary>
	/// Draws into an ImageImpl's bitmap.
	/// </summary>
	internal class SurfaceImpl : Surface
	{
		private readonly ImageImpl m_Image;

		internal SurfaceImpl(ImageImpl image)
		{
			m_Image = image;
			Rect2D bounds = image.get_Dimensions();
			m_corner = bounds.RightBottom_get();
			m_states = new Stack();
			m_states.Push(new SurfaceState(bounds));
		}

		public override bool BeginRender()
		{
			return true;
		}

		public override void EndRender()
		{
		}

		internal override unsafe void UnlockImpl(ref ImageData data)
		{
			fixed (ImageData* p = &data)
			{
				m_Image.UnlockImpl(p);
			}
		}

		internal override unsafe bool LockImpl(ref Rect2D Area, ImageData* Data)
		{
			Rect2D area = Area.Translate(Origin_get());
			return m_Image.LockImpl(ref area, Data);
		}

		/// <summary>
		/// Graphics on the bitmap clipped to the current clip bounds; destinations are moved by
		/// the origin.
		/// </summary>
		private Graphics Open()
		{
			Graphics g = Graphics.FromImage(m_Image.Bitmap);
			g.SetClip(ImageImpl.ToRectangle(ClipBounds.Translate(Origin_get())));
			g.CompositingMode = (BlendMode_get() == SurfaceBlendMode.BlendModeCopy) ? System.Drawing.Drawing2D.CompositingMode.SourceCopy : System.Drawing.Drawing2D.CompositingMode.SourceOver;
			return g;
		}

		internal override void FillRectangleImpl(ref Color color, ref Rect2D destArea)
		{
			using (Graphics g = Open())
			using (SolidBrush brush = new SolidBrush(System.Drawing.Color.FromArgb(color.Alpha, color.Red, color.Green, color.Blue)))
			{
				g.FillRectangle(brush, ImageImpl.ToRectangle(destArea.Translate(Origin_get())));
			}
		}

		internal override void DrawImageImpl(ref Image src, ref Rect2D destArea, ref ScreenPoint srcLocation)
		{
			Rect2D srcArea = new Rect2D(srcLocation.X, srcLocation.Y, srcLocation.X + destArea.Width - 1, srcLocation.Y + destArea.Height - 1);
			DrawImageWithScalingImpl(ref src, ref destArea, ref srcArea);
		}

		internal override void DrawImageWithScalingImpl(ref Image src, ref Rect2D destArea, ref Rect2D srcArea)
		{
			ImageImpl source = src.GetImpl() as ImageImpl;
			if (source == null)
			{
				return;
			}
			using (Graphics g = Open())
			{
				g.DrawImage(source.Bitmap, ImageImpl.ToRectangle(destArea.Translate(Origin_get())), ImageImpl.ToRectangle(srcArea), GraphicsUnit.Pixel);
			}
		}

		public override void Finalizer(bool isDisposing)
		{
		}
	}
}
