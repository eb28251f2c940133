using System;
using System.Collections.Generic;
using System.Drawing;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>Represents a viewport for a context.</summary>
	/// <remarks>
	///   <para>Each context may have one or more viewports. Each viewport is
	///   used to display the model "contained in the context".</para>
	///   <para>A viewport has a "non repeating" camera along with a background.
	///   In the simplest case, the background can only be a color, e.g., white.
	///   But we can add images and renderable control to create presentation areas
	///   in the user interface.</para>
	///</remarks>
	public interface IViewport: IDisposable
	{
		/// <summary>Gets the active camera in use by this viewport.</summary>
		Camera.ICamera ActiveCamera { get; }

		///<summary>Gets or sets the size of the viewport.</summary>
		IRect2D Size { get; set;}

		/// <summary>Gets the background object for this viewport.</summary>
		IViewportBackground Background{get;}

		/// <summary>The raw viewport object for this instance.</summary>
		N3D.IViewport RenderViewport {get;}

		///<summary>Gets the viewport used for graphic indicators.</summary>
		N3D.IViewport GraphicIndicatorViewport { get; }

		///<summary>Gets the client associated to this viewport.</summary>
		IClient Client { get; }

		///<summary>Gets the unique identifier of the viewport.</summary>
		string ID {get;}

		/// <summary>Gets if this object is in a disposed state.</summary>
		bool IsDisposed { get; }

		///<summary>
		/// Sets the background of the viewport with the specified
		/// image.
		///</summary>
		/// <param name="filepath">Path of the file of the image to use.</param>
		void SetBackground(String filepath);

		///<summary>
		/// Sets a background of the viewport with a color.
		/// </summary>
		/// <param name="color">Color of the background.</param>
		void SetNewColorBackGround(Color color);

		/// <summary>Gets the color of the background.</summary>
		Color GetColorBackground();

		/// <summary>
		/// Gets the background image of the viewport.
		/// </summary>
		IEmbeddedImage GetImageBackground();

		/// <summary>
		/// Sets the embedded image as the background of the viewport.
		/// </summary>
		/// <param name="image">Embedded image with which the viewport's
		///	background will be set.</param>
		void SetBackground(IEmbeddedImage image);

		///<summary>
		///Gets the current image with the specified dimension in pixels.
		///</summary>
		///<param name="width"> Width in pixels of the image.</param>
		///<param name="height">Height in pixels of the image.</param>
		///<param name="format">Pixel format for the image.</param>
		///<returns>A Windows bitmap (with the Microsoft Windows specific memory layout) containing the
		///current image.
		///</returns>
		System.Drawing.Bitmap CurrentImage(int width, int height, System.Drawing.Imaging.PixelFormat format);

		/// <summary>
		/// Saves the current image into the specified image.
		/// </summary>
		/// <param name="image">Objects in which the image will be saved.</param>
		void SaveInto(IImage image);

		/// <summary>Calculates the visibility of the VPC's in the viewport and
		/// returns a list of VPC's which are visible but are overscaled.</summary>
		/// <param name="cameraScale">Zoom factor of the perspective (or viewport control).</param>
		/// <returns>List of VPC's.</returns>
		IList<IVPixelCube> CheckOverscaledVpcs(double cameraScale);

		/// <summary>
		/// Hide overscaled VPCs.
		/// </summary>
		void HideOverscaledVPCs();

		/// <summary>
		/// Show overscaled VPCs.
		/// </summary>
		void ShowOverscaledVPCs();

		/// <overloads>Creates a viewport with the specified size.</overloads>
		/// <summary>Creates a viewport with the specified size in client coordinates.</summary>
		/// <param name="size">Size of the viewport to create.</param>
		N3D.IViewport CreateViewport(IRect2D size);

    /// <summary>Requests the removal of the specified viewport.</summary>
    /// <param name="viewport">Viewport to be deleted.</param>
    void DeleteViewport(N3D.IViewport viewport);
	}//IViewport
}//namespace RallaLia.Extensibility.KnowledgeObject
