// Stand-in for the engine's client and viewports (Client.cs and ViewportManipulator.cs wrap the
// native renderer). A client holds a display driver and viewports; a viewport keeps its camera,
// scene, lights, background and children, and drawing it paints only its background.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Quaranor
{
	public class Client : IDisposable
	{
		private DriverBase m_Driver;
		private ViewportCollection m_Viewports;
		private string m_ActivationKey;

		public bool Initialized
		{
			get { return m_Driver != null; }
		}

		public DriverBase Driver
		{
			get { return m_Driver; }
		}

		internal DriverBase Driver_get()
		{
			return m_Driver;
		}

		public IList Viewports
		{
			get { return m_Viewports.get_IList(); }
		}

		internal IList Sort()
		{
			return m_Viewports.Sort();
		}

		public int RenderingNumThreads { get; set; }

		public bool DepthWrite { get; set; }

		/// <summary>
		/// Sets up the display driver named (only "GDI" is there).
		/// </summary>
		public void InitializeByName(string driverName, DriverInfo requiredInfo)
		{
			if (!string.Equals(driverName, "GDI", StringComparison.OrdinalIgnoreCase))
			{
				throw new Exceptions.CannotFindAppropriateDriver();
			}
			Initialize(requiredInfo);
		}

		public void Initialize(DriverInfo requiredInfo)
		{
			Uninitialize();
			GDI.Driver driver = new GDI.Driver();
			driver.Initialize(ref requiredInfo);
			m_Driver = driver;
		}

		public void Uninitialize()
		{
			if (m_Driver != null)
			{
				m_Driver.Release();
				m_Driver = null;
			}
		}

		/// <summary>
		/// Keeps the renderer key.
		/// </summary>
		public void SetActivationKey(string key)
		{
			m_ActivationKey = key;
		}

		private DriverBase CheckedDriver()
		{
			if (m_Driver == null)
			{
				throw new Exceptions.CannotFindAppropriateDriver();
			}
			return m_Driver;
		}

		public Image CreateImage(int width, int height)
		{
			return new Image(CheckedDriver().CreateImage(width, height));
		}

		public Image CreateImageCopy(Image another, Rect2D srcArea)
		{
			return new Image(CheckedDriver().CreateImage(another.GetImpl(), ref srcArea));
		}

		public Image CreateImageFromSystemImage(Bitmap src, Rect2D srcArea)
		{
			return new Image(CheckedDriver().CreateImage(src, ref srcArea));
		}

		public ColorBackground CreateColorBackground(Color bgColor)
		{
			return new ColorBackground(bgColor);
		}

		public TransparentBackground CreateTransparentBackground()
		{
			return new TransparentBackground();
		}

		public ImageBackground CreateImageBackground(Color bgColor)
		{
			ImageBackground background = new ImageBackground(this);
			background.BackColor = bgColor;
			return background;
		}

		public AlphaMask CreateAlphaMaskOpaque()
		{
			unsafe
			{
				return new AlphaMask(this, (AlphaMask.Opaque*)null);
			}
		}

		public AlphaMask CreateAlphaMaskTransparent()
		{
			unsafe
			{
				return new AlphaMask(this, (AlphaMask.Transparent*)null);
			}
		}

		public Viewport CreateViewport(Rect2D viewportDims)
		{
			Viewport viewport = new Viewport(this, viewportDims, null);
			m_Viewports.Add(viewport);
			return viewport;
		}

		public void DeleteViewport(Viewport viewport)
		{
			m_Viewports.Remove(viewport);
		}

		/// <summary>
		/// Depth values of the last drawing (none are kept: the stand-in draws no voxels).
		/// </summary>
		public DepthBuffer GetDepthBuffer()
		{
			return new DepthBuffer();
		}

		/// <summary>
		/// A point of a viewport in the coordinates of the client area.
		/// </summary>
		public ScreenPoint ViewportToClient(Viewport viewport, ScreenPoint point)
		{
			ScreenPoint result = point;
			for (Viewport v = viewport; v != null; v = v.GetParent())
			{
				result.Add(v.Size_get().LeftTop_get());
			}
			return result;
		}

		/// <summary>
		/// Draws the visible viewports into the driver's buffer and that onto the window.
		/// </summary>
		public void UpdateScreen(IWin32Window screen)
		{
			Rect2D area = new Rect2D();
			foreach (Viewport viewport in m_Viewports.get_IList())
			{
				area = area.Union(viewport.Size_get());
			}
			UpdateScreenArea(screen, area, area);
		}

		public void UpdateScreenArea(IWin32Window screen, Rect2D destArea, Rect2D srcArea)
		{
			GDI.Driver driver = CheckedDriver() as GDI.Driver;
			if (driver == null || !srcArea.IsValid)
			{
				return;
			}
			using (Surface surface = driver.Screen(srcArea.Right + 1, srcArea.Bottom + 1).CreateSurface())
			{
				foreach (Viewport viewport in m_Viewports.Sort())
				{
					viewport.Render(surface);
				}
			}
			driver.UpdateScreenImpl(screen, ref destArea, ref srcArea);
		}

		public void Dispose()
		{
			Uninitialize();
			GC.SuppressFinalize(this);
		}
	}

	public class Viewport : IComparable, IDisposable
	{
		private readonly Client m_ownerClient;
		private readonly Viewport m_Parent;
		private Rect2D m_Dims;
		private ViewportCollection m_Children;
		private Scene m_Scene = new Scene();
		private Camera m_Camera = new Camera();

		internal Viewport(Client owner, Rect2D viewportDims, Viewport parent)
		{
			m_ownerClient = owner;
			m_Dims = viewportDims;
			m_Parent = parent;
			Visible = true;
			Background = new ColorBackground(new Color(0, 0, 0));
		}

		internal Viewport GetParent()
		{
			return m_Parent;
		}

		public int Z { get; set; }

		internal int Z_get()
		{
			return Z;
		}

		public bool Visible { get; set; }

		public bool VPCInterpenetration { get; set; }

		public Camera ActiveCamera
		{
			get { return m_Camera; }
			set { m_Camera = value; }
		}

		internal Camera ActiveCamera_get()
		{
			return m_Camera;
		}

		public Scene RenderScene
		{
			get { return m_Scene; }
			set { m_Scene = value; }
		}

		internal Scene RenderScene_get()
		{
			return m_Scene;
		}

		public ViewportBackgroundBase Background { get; set; }

		public AlphaMask AlphaMask { get; set; }

		/// <summary>
		/// Place and size in the parent (or client) area.
		/// </summary>
		public Rect2D Size
		{
			get { return m_Dims; }
		}

		internal Rect2D Size_get()
		{
			return m_Dims;
		}

		public IList Viewports
		{
			get { return m_Children.get_IList(); }
		}

		internal IList Sort()
		{
			return m_Children.Sort();
		}

		public Viewport CreateViewport(Rect2D viewportDims)
		{
			Viewport child = new Viewport(m_ownerClient, viewportDims, this);
			m_Children.Add(child);
			return child;
		}

		public void DeleteViewport(Viewport viewport)
		{
			m_Children.Remove(viewport);
		}

		public void Move(ScreenPoint location)
		{
			m_Dims.Translate(new ScreenPoint(location.X - m_Dims.Left, location.Y - m_Dims.Top));
		}

		public void AddTranslation(ScreenPoint translation)
		{
			m_Dims.Translate(translation);
		}

		/// <summary>
		/// Gives the viewport a new place and size.
		/// </summary>
		public void Resize(Rect2D surfaceDims)
		{
			m_Dims = surfaceDims;
		}

		public void Insert(Light light)
		{
			m_Camera.InsertLight(light);
		}

		public void Erase(Light light)
		{
			m_Camera.EraseLight(light);
		}

		public void Insert(VPixelCube pixelCube)
		{
			m_Scene.Insert(pixelCube);
		}

		public void Erase(VPixelCube pixelCube)
		{
			m_Scene.Erase(pixelCube);
		}

		/// <summary>
		/// The cubes of the scene too large to be drawn at scaleFactor.
		/// </summary>
		public IList CheckOverscaledVpcs(double scaleFactor)
		{
			CheckOverscaledVpcsVisitor visitor = new CheckOverscaledVpcsVisitor(scaleFactor);
			m_Scene.accept(visitor);
			return visitor.GetOverscaledVpcsCollection();
		}

		/// <summary>
		/// Screen rectangle the cube covers (nothing is drawn: an empty rectangle).
		/// </summary>
		public Rect2D GetBoundingRectangle(VPixelCube vpc)
		{
			return new Rect2D();
		}

		/// <summary>
		/// Moves the cube so that it shows at position; the stand-in keeps its screen location.
		/// </summary>
		public void TranslateVPC(VPixelCube vpc, ScreenPoint position)
		{
			vpc.ScreenLocation = new Point3D(position.X, position.Y, vpc.ScreenLocation.Z);
		}

		/// <summary>
		/// Draws the viewport into image.
		/// </summary>
		public bool Save(Image image)
		{
			using (Surface surface = image.CreateSurface())
			{
				if (!surface.BeginRender())
				{
					return false;
				}
				Render(surface);
				surface.EndRender();
			}
			return true;
		}

		/// <summary>
		/// Paints the background into the viewport's area, then the child viewports.
		/// </summary>
		internal void Render(Surface surface)
		{
			if (!Visible)
			{
				return;
			}
			surface.PushState();
			surface.Translate(m_Dims.LeftTop_get());
			Rect2D area = new Rect2D(0, 0, m_Dims.Width - 1, m_Dims.Height - 1);
			if (surface.IntersectClip(area))
			{
				if (Background != null)
				{
					Background.Draw(surface, ref area);
				}
				foreach (Viewport child in m_Children.Sort())
				{
					child.Render(surface);
				}
			}
			surface.PopState();
		}

		public virtual int CompareTo(object o)
		{
			return Z_get().CompareTo(((Viewport)o).Z_get());
		}

		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}
	}
}
