using System;
using System.Collections;
using System.Collections.Generic;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject;
using IViewport = RallaLia.Extensibility.N3D.IViewport;

namespace RallaLia.PKM.N3DServices.N3DProxies
{
	/// <summary>
	/// Proxy to N3DAPP class Viewport.
	/// </summary>
	/// <seealso cref="Quaranor.Viewport"/>
	/// <seealso cref="RallaLia.Extensibility.N3D.IViewport"/>
	///
	/// <threadsafety static="true" instance="false"/>
	internal class ViewportProxy : ProxyBase<Quaranor.Viewport>, IViewport
	{
		#region IViewport Members

		/// <summary>
		/// Gets or sets the camera.
		/// </summary>
		///
		/// <value>The camera.</value>
		public ICamera ActiveCamera
		{
			get
			{
				// A new proxy is built on every read, so reference equality between two reads of
				// this property never holds.
				return new CameraProxy(m_WrappedObject.ActiveCamera);
			}
			set
			{
				Precondition.Check(value is CameraProxy, UnsupportedTypeMessage);
				m_WrappedObject.ActiveCamera = (value as CameraProxy).WrappedObject;
			}
		}

		/// <summary>
		/// Gets or sets the alpha mask.
		/// </summary>
		///
		/// <value>The alpha mask.</value>
		public IAlphaMask AlphaMask
		{
			get
			{
				return new AlphaMaskProxy(m_WrappedObject.AlphaMask);
			}
			set
			{
				Precondition.Check(value is AlphaMaskProxy, UnsupportedTypeMessage);
				m_WrappedObject.AlphaMask = (value as AlphaMaskProxy).WrappedObject;
			}
		}

		/// <summary>
		/// Gets or sets the background.
		/// </summary>
		///
		/// <value>The background.</value>
		public IViewportBackground Background
		{
			get
			{
				// The most specific proxy type is picked so callers can downcast; a background of
				// any other kind falls back to the plain base proxy.
				if (m_WrappedObject.Background is Quaranor.ImageBackground)
				{
					return new ImageBackgroundProxy(m_WrappedObject.Background
						as Quaranor.ImageBackground);
				}
				else if (m_WrappedObject.Background is Quaranor.ColorBackground)
				{
					return new ColorBackgroundProxy(m_WrappedObject.Background
						as Quaranor.ColorBackground);
				} 
				else
				{
					return new ViewportBackgroundProxy(m_WrappedObject.Background);
				}
			}
			set
			{
				// A null value does not leave the viewport without a background; it is replaced
				// with a color background whose alpha is zero.
				if (value == null)
				{
					if (m_WrappedObject != null &&
							m_WrappedObject.Background != null)
					{
						// Clearing first is expected to make the engine install a default color
						// background, which the invariant below relies on.
						m_WrappedObject.Background = null;
						Invariant.Check(m_WrappedObject.Background is Quaranor.ColorBackground,
							"background is not a color background");
						Quaranor.ColorBackground bg = (Quaranor.ColorBackground)m_WrappedObject.Background;
						// The engine's current back color is kept and only its alpha is set to
						// zero, so the background turns fully transparent.
						Quaranor.Color curr = bg.BackColor;
						curr.Alpha = 0;
						m_WrappedObject.Background = new Quaranor.ColorBackground(curr);
					}
					return;
				}

				// Any proxy deriving directly from the generic ProxyBase passes this check, so the
				// concrete background proxy type does not need listing here.
				Type t = value.GetType().BaseType;
				Invariant.Check(t.IsGenericType && t.Name.StartsWith("ProxyBase"),
					"UnsupportedType");
				// WrappedObject is found by reflection on the runtime type; the cast fails if that
				// object is not a ViewportBackgroundBase.
				m_WrappedObject.Background = (Quaranor.ViewportBackgroundBase)value.GetType()
					.GetProperty("WrappedObject").GetValue(value, null);

				Postcondition.ObjectNotNull(m_WrappedObject.Background, "Background");
			}
		}

		/// <summary>
		/// Gets or sets the scene to render.
		/// </summary>
		///
		/// <value>The scene to render.</value>
		public IScene RenderScene
		{
			get
			{
				return new SceneProxy(m_WrappedObject.RenderScene);
			}
			set
			{
				Precondition.Check(value is SceneProxy, UnsupportedTypeMessage);
				m_WrappedObject.RenderScene = (value as SceneProxy).WrappedObject;
			}
		}

		/// <summary>
		/// Gets the size.
		/// </summary>
		///
		/// <value>The size.</value>
		public IRect2D Size
		{
			get
			{
				return new Rect2DProxy(m_WrappedObject.Size);
			}
		}

		/// <summary>
		/// Gets the viewports.
		/// </summary>
		///
		/// <value>The viewports.</value>
		public IList Viewports
		{
			get
			{
				// A fresh list of new proxies is returned, so adding to or removing from it leaves
				// the engine's viewports unchanged.
				ArrayList retVal = new ArrayList(m_WrappedObject.Viewports.Count);
				foreach (Quaranor.Viewport v in m_WrappedObject.Viewports)
				{
					retVal.Add(new ViewportProxy(v));
				}
				return retVal;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether visible.
		/// </summary>
		///
		/// <value>true if visible, false if not.</value>
		public bool Visible
		{
			get
			{
				return m_WrappedObject.Visible;
			}
			set
			{
				m_WrappedObject.Visible = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the VPC interpenetration
		/// mode is enabled or not.
		/// </summary>
		///
		/// <value>true if VPC interpenetration is enabled, false if not.</value>
		public bool VPCInterpenetration
		{
			get
			{
				return m_WrappedObject.VPCInterpenetration;
			}
			set
			{
				m_WrappedObject.VPCInterpenetration = value;
			}
		}

		/// <summary>
		/// Gets or sets the z order of the viewport.
		/// </summary>
		///
		/// <value>The z.</value>
		public int Z
		{
			get
			{
				return m_WrappedObject.Z;
			}
			set
			{
				m_WrappedObject.Z = value;
			}
		}

		/// <summary>
		/// Adds a translation.
		/// </summary>
		///
		/// <param name="translation">The translation.</param>
		public void AddTranslation(IScreenPoint translation)
		{
			Precondition.Check(translation is ScreenPointProxy, UnsupportedTypeMessage);
			m_WrappedObject.AddTranslation((translation as ScreenPointProxy).WrappedObject);
		}

		/// <summary>
		/// Creates a viewport.
		/// </summary>
		///
		/// <param name="viewportDims">The viewport dimensions.</param>
		///
		/// <returns>The newly created viewport.</returns>
		public IViewport CreateViewport(IRect2D viewportDims)
		{
			Precondition.Check(viewportDims is Rect2DProxy, UnsupportedTypeMessage);
			return new ViewportProxy(m_WrappedObject.CreateViewport((viewportDims as Rect2DProxy).WrappedObject));
		}

		/// <summary>
		/// Deletes the viewport.
		/// </summary>
		///
		/// <param name="viewport"></param>
		public void DeleteViewport(IViewport viewport)
		{
			Precondition.Check(viewport is ViewportProxy, UnsupportedTypeMessage);
			m_WrappedObject.DeleteViewport((viewport as ViewportProxy).WrappedObject);
		}

		/// <summary>
		/// Erases a light.
		/// </summary>
		///
		/// <param name="light"></param>
		public void Erase(ILight light)
		{
			Precondition.Check(light is LightProxy, UnsupportedTypeMessage);
			m_WrappedObject.Erase((light as LightProxy).WrappedObject);
		}

		/// <summary>
		/// Erases the specified VPC.
		/// </summary>
		///
		/// <param name="pixelCube">The pixel cube to erase.</param>
		public void Erase(IVPixelCube pixelCube)
		{
			Precondition.Check(pixelCube is VPixelCubeProxy, UnsupportedTypeMessage);
			m_WrappedObject.Erase((pixelCube as VPixelCubeProxy).WrappedObject);
		}

		/// <summary>
		/// Check overscaled VPCs.
		/// </summary>
		///
		/// <param name="cameraScaleValue">The camera scale value.</param>
		public IList<IVPixelCube> CheckOverscaledVpcs(double cameraScaleValue)
		{

			List<IVPixelCube> retVal = new List<IVPixelCube>();
			// Only items that are VPixelCube are wrapped; anything else in the engine's result is
			// skipped, and an empty result gives an empty list.
			foreach (Object o in m_WrappedObject.CheckOverscaledVpcs(
				cameraScaleValue))
			{
				if (o is Quaranor.VPixelCube)
				{
					retVal.Add(new VPixelCubeProxy(o as Quaranor.VPixelCube));
				}
			}

			return retVal;
		}

		/// <summary>
		/// Gets the screen bounds of the passed in workspace object.
		/// </summary>
		///
		/// <param name="workspaceObject"></param>
		///
		/// <returns>Screen coordinates.</returns>
		public IRect2D GetBoundingRectangle(IWorkspaceObject workspaceObject)
		{
			// The workspace object is accepted only if it exposes its cube through
			// IVoxelPixelCubeAccess; its Vpc is handed to the engine directly.
			Precondition.Check(workspaceObject is IVoxelPixelCubeAccess, UnsupportedTypeMessage);
			return new Rect2DProxy(m_WrappedObject.GetBoundingRectangle(
				(workspaceObject as IVoxelPixelCubeAccess).Vpc));
		}

		/// <summary>
		/// Gets the screen bounds of the passed in guide indicator.
		/// </summary>
		///
		/// <param name="guideObject"></param>
		///
		/// <returns>Screen coordinates.</returns>
		public IRect2D GetBoundingRectangle(IGuideIndicator guideObject)
		{
			// The null check comes first because the next line reads guideObject.VPC.
			Precondition.ArgumentNotNull(guideObject, "guideObject");
			Precondition.Check(guideObject.VPC is VPixelCubeProxy, UnsupportedTypeMessage);
			return new Rect2DProxy(m_WrappedObject.GetBoundingRectangle(
				(guideObject.VPC as VPixelCubeProxy).WrappedObject));
		}

		/// <summary>
		/// Inserts a light.
		/// </summary>
		///
		/// <param name="light"></param>
		public void Insert(ILight light)
		{
			Precondition.Check(light is LightProxy, UnsupportedTypeMessage);
			m_WrappedObject.Insert((light as LightProxy).WrappedObject);
		}

		/// <summary>
		/// Inserts the given pixel cube.
		/// </summary>
		///
		/// <param name="pixelCube">The pixel cube to insert.</param>
		public void Insert(IVPixelCube pixelCube)
		{
			Precondition.Check(pixelCube is VPixelCubeProxy, UnsupportedTypeMessage);
			m_WrappedObject.Insert((pixelCube as VPixelCubeProxy).WrappedObject);
		}

		/// <summary>
		/// Moves this viewport to the specified position.
		/// </summary>
		///
		/// <param name="location"></param>
		public void Move(IScreenPoint location)
		{
			Precondition.Check(location is ScreenPointProxy, UnsupportedTypeMessage);
			m_WrappedObject.Move((location as ScreenPointProxy).WrappedObject);
		}

		/// <summary>
		/// Resizes the viewport.
		/// </summary>
		///
		/// <param name="surfaceDims"></param>
		public void Resize(IRect2D surfaceDims)
		{
			Precondition.Check(surfaceDims is Rect2DProxy, UnsupportedTypeMessage);
			m_WrappedObject.Resize((surfaceDims as Rect2DProxy).WrappedObject);
		}

		/// <summary>
		/// Saves.
		/// </summary>
		///
		/// <param name="image">The image.</param>
		///
		/// <returns>True if it succeeds, false if it fails.</returns>
		public bool Save(IImage image)
		{
			Precondition.Check(image is ImageProxy, UnsupportedTypeMessage);
			return m_WrappedObject.Save((image as ImageProxy).WrappedObject);
		}

		/// <summary>
		/// Translates the given pixel cube.
		/// </summary>
		///
		/// <param name="pixelCube">The pixel cube.</param>
		/// <param name="position">The position.</param>
		public void TranslateVPC(IVPixelCube pixelCube, IScreenPoint position)
		{
			Precondition.Check(pixelCube is VPixelCubeProxy, UnsupportedTypeMessage);
			Precondition.Check(position is ScreenPointProxy, UnsupportedTypeMessage);
			m_WrappedObject.TranslateVPC((pixelCube as VPixelCubeProxy).WrappedObject,
				(position as ScreenPointProxy).WrappedObject);
		}

		#endregion

		#region IComparable Members

		/// <summary>
		/// Compares this instance with the passed in object.
		/// </summary>
		///
		/// <param name="obj">The passed in object.</param>
		///
		/// <returns>0 if the objects are equal, -1 if obj is less than this object, 1 if
		/// obj is greater than this object.</returns>
		public int CompareTo(object obj)
		{
			return m_WrappedObject.CompareTo((obj as ViewportProxy).WrappedObject);
		}

		#endregion

		#region IViewport Members (IDisposable)

		/// <summary>
		/// Disposes this object (Memory!)
		/// </summary>
		public void Dispose()
		{
			// The engine viewport is disposed even though other ViewportProxy instances, such as
			// those from Viewports, may wrap it.
			if (m_WrappedObject != null)
			{
				m_WrappedObject.Dispose();
			}
		}

		#endregion

		#region Explicit Conversion Operators

		/// <summary>
		/// Convert this Viewport to a ViewportProxy.
		/// </summary>
		///
		/// <param name="viewport"></param>
		///
		/// <returns>The value of the wrapped instance.</returns>
		public static explicit operator ViewportProxy(Quaranor.Viewport viewport)
		{
			return new ViewportProxy(viewport);
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ViewportProxy"/> class.
		/// </summary>
		///
		/// <param name="viewport"></param>
		public ViewportProxy(Quaranor.Viewport viewport)
			: base(viewport)
		{
		}

		#endregion
	}
}
