/*
 * Wraps the engine client, camera, colour, colour background and alpha mask behind the N3D
 * interfaces. A method taking an interface argument first checks that it is the matching proxy
 * type, then hands the wrapped engine object on. Each engine object returned is wrapped in a new
 * proxy, so two reads of the same thing give distinct proxies around one engine object. Lists are
 * copied into new ArrayLists, so changes must go through the create, delete, insert and erase
 * methods.
 */
using System.Collections;
using System.Windows.Forms;

using Quaranor;

using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.N3DServices.N3DProxies
{
	#region ClientProxy

	/// <summary>
	/// Wraps the engine client: driver set-up, viewports, images and backgrounds made for it.
	/// Every engine object handed back is wrapped in a new proxy.
	/// </summary>
	internal class ClientProxy : ProxyBase<Client>, IClient
	{
		#region interface IClient

		public bool DepthWrite
		{
			get { return m_WrappedObject.DepthWrite; }
			set { m_WrappedObject.DepthWrite = value; }
		}

		public bool Initialized
		{
			get { return m_WrappedObject.Initialized; }
		}

		/// <summary>
		/// The engine's viewport list is wrapped item by item into a new list on every read.
		/// </summary>
		public IList Viewports
		{
			get
			{
				// A fresh ArrayList of new ViewportProxy objects is built on each read, so adding
				// to it or removing from it leaves the engine untouched; use CreateViewport and
				// DeleteViewport instead.
				ArrayList viewports = new ArrayList();
				foreach (Viewport viewport in m_WrappedObject.Viewports)
				{
					viewports.Add(new ViewportProxy(viewport));
				}
				return viewports;
			}
		}

		public IDriver Driver
		{
			// Each read wraps the engine driver in a new DriverProxy, so comparing two reads by
			// reference gives false.
			get { return new DriverProxy(m_WrappedObject.Driver); }
		}

		public int RenderingNumThreads
		{
			get { return m_WrappedObject.RenderingNumThreads; }
			set { m_WrappedObject.RenderingNumThreads = value; }
		}

		public IAlphaMask CreateAlphaMaskOpaque()
		{
			return new AlphaMaskProxy(m_WrappedObject.CreateAlphaMaskOpaque());
		}

		public IAlphaMask CreateAlphaMaskTransparent()
		{
			return new AlphaMaskProxy(m_WrappedObject.CreateAlphaMaskTransparent());
		}

		public IColorBackground CreateColorBackground(IColor bgColor)
		{
			// Null, or any IColor other than ColorProxy, fails the check before the engine is
			// called.
			Precondition.Check(bgColor is ColorProxy, UnsupportedTypeMessage);
			return new ColorBackgroundProxy(m_WrappedObject.CreateColorBackground((bgColor as ColorProxy).WrappedObject));
		}

		public IImage CreateImage(int width, int height)
		{
			return new ImageProxy(m_WrappedObject.CreateImage(width, height));
		}

		public IImageBackground CreateImageBackground(IColor bgColor)
		{
			Precondition.Check(bgColor is ColorProxy, UnsupportedTypeMessage);
			return new ImageBackgroundProxy(m_WrappedObject.CreateImageBackground((bgColor as ColorProxy).WrappedObject));
		}

		public IImage CreateImageCopy(IImage another, IRect2D srcArea)
		{
			// Both arguments are checked first, so no engine image is created when either one is
			// not a proxy.
			Precondition.Check(another is ImageProxy, UnsupportedTypeMessage);
			Precondition.Check(srcArea is Rect2DProxy, UnsupportedTypeMessage);
			return new ImageProxy(m_WrappedObject.CreateImageCopy((another as ImageProxy).WrappedObject, (srcArea as Rect2DProxy).WrappedObject));
		}

		public IImage CreateImageFromSystemImage(System.Drawing.Bitmap src, IRect2D srcArea)
		{
			// Only the area is checked; the bitmap goes to the engine as given.
			Precondition.Check(srcArea is Rect2DProxy, UnsupportedTypeMessage);
			return new ImageProxy(m_WrappedObject.CreateImageFromSystemImage(src, (srcArea as Rect2DProxy).WrappedObject));
		}

		public IViewportBackground CreateTransparentBackground()
		{
			return new TransparentBackgroundProxy(m_WrappedObject.CreateTransparentBackground());
		}

		public IViewport CreateViewport(IRect2D viewportDims)
		{
			Precondition.Check(viewportDims is Rect2DProxy, UnsupportedTypeMessage);
			return new ViewportProxy(m_WrappedObject.CreateViewport((viewportDims as Rect2DProxy).WrappedObject));
		}

		public void DeleteViewport(IViewport viewport)
		{
			// Any ViewportProxy around the engine viewport works, including one from the Viewports
			// list, since only the wrapped viewport is passed on.
			Precondition.Check(viewport is ViewportProxy, UnsupportedTypeMessage);
			m_WrappedObject.DeleteViewport((viewport as ViewportProxy).WrappedObject);
		}

		public IDepthBuffer GetDepthBuffer()
		{
			return new DepthBufferProxy(m_WrappedObject.GetDepthBuffer());
		}

		public void Initialize(IDriverInfo requiredInfo)
		{
			Precondition.Check(requiredInfo is DriverInfoProxy, UnsupportedTypeMessage);
			m_WrappedObject.Initialize((requiredInfo as DriverInfoProxy).WrappedObject);
		}

		/// <summary>
		/// The driver is picked by name; the canvas asks for "GDI".
		/// </summary>
		public void InitializeByName(string driverName, IDriverInfo requiredInfo)
		{
			// The name must not be empty; which names are accepted is up to the engine.
			Precondition.ArgumentNotEmpty(driverName, "driverName");
			Precondition.Check(requiredInfo is DriverInfoProxy, UnsupportedTypeMessage);
			m_WrappedObject.InitializeByName(driverName, (requiredInfo as DriverInfoProxy).WrappedObject);
		}

		public void Uninitialize()
		{
			m_WrappedObject.Uninitialize();
		}

		public void UpdateScreen(IWin32Window screen)
		{
			// The window is passed to the engine as given, with no check here.
			m_WrappedObject.UpdateScreen(screen);
		}

		public void UpdateScreenArea(IWin32Window screen, IRect2D destArea, IRect2D srcArea)
		{
			Precondition.Check(destArea is Rect2DProxy, UnsupportedTypeMessage);
			Precondition.Check(srcArea is Rect2DProxy, UnsupportedTypeMessage);
			m_WrappedObject.UpdateScreenArea(screen, (destArea as Rect2DProxy).WrappedObject, (srcArea as Rect2DProxy).WrappedObject);
		}

		public IScreenPoint ViewportToClient(IViewport viewport, IScreenPoint point)
		{
			Precondition.Check(viewport is ViewportProxy, UnsupportedTypeMessage);
			Precondition.Check(point is ScreenPointProxy, UnsupportedTypeMessage);
			return new ScreenPointProxy(m_WrappedObject.ViewportToClient((viewport as ViewportProxy).WrappedObject, (point as ScreenPointProxy).WrappedObject));
		}

		public void SetActivationKey(string key)
		{
			// The key is passed on as given; null or empty is not checked here.
			m_WrappedObject.SetActivationKey(key);
		}

		public void Dispose()
		{
			// The null test lets a proxy built around no client be disposed without error.
			if (m_WrappedObject != null)
			{
				m_WrappedObject.Dispose();
			}
		}

		#endregion

		#region ctor

		public ClientProxy(Client client) : base(client) { }

		#endregion
	}

	#endregion

	#region CameraProxy

	/// <summary>
	/// Wraps an engine camera. Points and matrices read from it are new proxies around copies.
	/// </summary>
	internal class CameraProxy : ProxyBase<Camera>, ICamera
	{
		#region interface ICamera

		public IPoint3D Direction
		{
			// Direction, Right and Up are read-only here and come back as new point proxies on
			// each read.
			get { return new Point3DProxy(m_WrappedObject.Direction); }
		}

		public double FarClipPlane
		{
			get { return m_WrappedObject.FarClipPlane; }
			// The value is narrowed to float, so it may not read back exactly: setting 0.1 reads
			// back as about 0.10000000149.
			set { m_WrappedObject.FarClipPlane = (float)value; }
		}

		/// <summary>
		/// Both enums list the same filters in the same order, so the value is carried over as is.
		/// </summary>
		public RallaLia.Extensibility.N3D.CameraFilterType Filter
		{
			// Cast through int in both directions, so a value outside the other enum's members is
			// carried over unchecked.
			get { return (RallaLia.Extensibility.N3D.CameraFilterType)(int)m_WrappedObject.Filter; }
			set { m_WrappedObject.Filter = (Quaranor.CameraFilterType)(int)value; }
		}

		public string Id
		{
			get { return m_WrappedObject.Id; }
			set { m_WrappedObject.Id = value; }
		}

		public IMatrix4x4 InverseTransformationMatrix
		{
			get { return new Matrix4x4Proxy(m_WrappedObject.InverseTransformationMatrix); }
		}

		public IList Lights
		{
			get
			{
				// A new list of new LightProxy objects is built on each read; use InsertLight and
				// EraseLight to change the camera's lights.
				ArrayList lights = new ArrayList();
				foreach (Light light in m_WrappedObject.Lights)
				{
					lights.Add(new LightProxy(light));
				}
				return lights;
			}
		}

		public IPoint3D Location
		{
			get { return new Point3DProxy(m_WrappedObject.Location); }
			set
			{
				// The setter needs a Point3DProxy; the getter always hands back a new one.
				Precondition.Check(value is Point3DProxy, UnsupportedTypeMessage);
				m_WrappedObject.Location = (value as Point3DProxy).WrappedObject;
			}
		}

		public double NearClipPlane
		{
			get { return m_WrappedObject.NearClipPlane; }
			set { m_WrappedObject.NearClipPlane = (float)value; }
		}

		public IPoint3D Right
		{
			get { return new Point3DProxy(m_WrappedObject.Right); }
		}

		public IMatrix4x4 TransformationMatrix
		{
			get { return new Matrix4x4Proxy(m_WrappedObject.TransformationMatrix); }
			set
			{
				// The setter needs a Matrix4x4Proxy, such as one read from this property or from
				// InverseTransformationMatrix.
				Precondition.Check(value is Matrix4x4Proxy, UnsupportedTypeMessage);
				m_WrappedObject.TransformationMatrix = (value as Matrix4x4Proxy).WrappedObject;
			}
		}

		public IPoint3D Up
		{
			get { return new Point3DProxy(m_WrappedObject.Up); }
		}

		public float XRayBrightness
		{
			get { return m_WrappedObject.XRayBrightness; }
			set { m_WrappedObject.XRayBrightness = value; }
		}

		public float OutlineSurfaceDetail
		{
			get { return m_WrappedObject.OutlineSurfaceDetail; }
			set { m_WrappedObject.OutlineSurfaceDetail = value; }
		}

		public bool UseZOrder
		{
			get { return m_WrappedObject.UseZOrder; }
			set { m_WrappedObject.UseZOrder = value; }
		}

		public void AddRotation(IPoint3D axis, double angleDeg)
		{
			Precondition.Check(axis is Point3DProxy, UnsupportedTypeMessage);
			m_WrappedObject.AddRotation((axis as Point3DProxy).WrappedObject, angleDeg);
		}

		public void AddTranslation(IPoint3D delta)
		{
			Precondition.Check(delta is Point3DProxy, UnsupportedTypeMessage);
			m_WrappedObject.AddTranslation((delta as Point3DProxy).WrappedObject);
		}

		public void AddZoom(double zoomFactor)
		{
			m_WrappedObject.AddZoom(zoomFactor);
		}

		public void EraseLight(ILight light)
		{
			Precondition.Check(light is LightProxy, UnsupportedTypeMessage);
			// Any LightProxy around the engine light works, such as one from Lights, because only
			// the wrapped light is passed on.
			m_WrappedObject.EraseLight((light as LightProxy).WrappedObject);
		}

		public void InsertLight(ILight light)
		{
			Precondition.Check(light is LightProxy, UnsupportedTypeMessage);
			m_WrappedObject.InsertLight((light as LightProxy).WrappedObject);
		}

		public void SetLookAt(IPoint3D newPoint, IPoint3D UpVector)
		{
			// Both points are tested in one condition, so if either fails, the call stops before
			// the engine sees it.
			Precondition.Check((newPoint is Point3DProxy) && (UpVector is Point3DProxy), UnsupportedTypeMessage);
			m_WrappedObject.SetLookAt((newPoint as Point3DProxy).WrappedObject, (UpVector as Point3DProxy).WrappedObject);
		}

		#endregion

		#region ctor

		public CameraProxy(Camera camera) : base(camera) { }

		#endregion
	}

	#endregion

	#region ColorProxy

	/// <summary>
	/// Wraps an engine colour value. The colour is held by value, so changes through this proxy
	/// reach the engine only when the proxy is handed back to it.
	/// </summary>
	internal class ColorProxy : ProxyBase<Quaranor.Color>, IColor
	{
		#region interface IColor

		public int Alpha
		{
			get { return m_WrappedObject.Alpha; }
			set { m_WrappedObject.Alpha = value; }
		}

		public int Blue
		{
			get { return m_WrappedObject.Blue; }
			set { m_WrappedObject.Blue = value; }
		}

		public int Green
		{
			get { return m_WrappedObject.Green; }
			set { m_WrappedObject.Green = value; }
		}

		public int Red
		{
			get { return m_WrappedObject.Red; }
			set { m_WrappedObject.Red = value; }
		}

		public bool Equals(IColor color)
		{
			Precondition.Check(color is ColorProxy, UnsupportedTypeMessage);
			// The other colour is copied into a local because the engine's Equals takes it by
			// reference.
			Quaranor.Color other = (color as ColorProxy).WrappedObject;
			return m_WrappedObject.Equals(ref other);
		}

		public void Set(int red, int green, int blue)
		{
			// Keeps the current alpha: with alpha 128, Set(255, 0, 0) leaves the colour at alpha
			// 128, red 255, green 0, blue 0.
			Set(m_WrappedObject.Alpha, red, green, blue);
		}

		public void Set(int alpha, int red, int green, int blue)
		{
			// Values are stored as given, with no range check here.
			m_WrappedObject.Alpha = alpha;
			m_WrappedObject.Red = red;
			m_WrappedObject.Green = green;
			m_WrappedObject.Blue = blue;
		}

		#endregion

		#region ctor

		public ColorProxy(Quaranor.Color color) : base(color) { }

		#endregion
	}

	#endregion

	#region ColorBackgroundProxy

	/// <summary>
	/// Wraps an engine background of one colour. BackColor hands back a new ColorProxy around a
	/// copy, so setting Red on it changes nothing until that proxy is assigned back through the
	/// setter.
	/// </summary>
	internal class ColorBackgroundProxy : ProxyBase<ColorBackground>, IColorBackground
	{
		#region interface IColorBackground

		public IColor BackColor
		{
			get { return new ColorProxy(m_WrappedObject.BackColor); }
			set
			{
				Precondition.Check(value is ColorProxy, UnsupportedTypeMessage);
				m_WrappedObject.BackColor = (value as ColorProxy).WrappedObject;
			}
		}

		public void Dispose()
		{
			if (m_WrappedObject != null)
			{
				m_WrappedObject.Dispose();
			}
		}

		#endregion

		#region ctor

		public ColorBackgroundProxy(ColorBackground background) : base(background) { }

		#endregion
	}

	#endregion

	#region AlphaMaskProxy

	/// <summary>
	/// Wraps an engine alpha mask, as made by CreateAlphaMaskOpaque or CreateAlphaMaskTransparent;
	/// disposal is the only thing it exposes.
	/// </summary>
	internal class AlphaMaskProxy : ProxyBase<AlphaMask>, IAlphaMask
	{
		public void Dispose()
		{
			if (m_WrappedObject != null)
			{
				m_WrappedObject.Dispose();
			}
		}

		public AlphaMaskProxy(AlphaMask mask) : base(mask) { }
	}

	#endregion
}
