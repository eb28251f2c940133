using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Imaging;
using RallaLia.Extensibility.Quaranor;
using System.Collections.Generic;
using RallaLia.Extensibility.N3DServices;

namespace RallaLia.Extensibility.N3D
{
	/// <summary>
	/// A camera class.  Any 3D scene must have an <see cref="ICamera"/> to which
	/// the scene is rendered.
	/// </summary>
	public interface ICamera
	{
		/// <summary>
		/// Get the direction the camera is pointing (in world space).
		/// </summary>
		IPoint3D Direction { get; }

		/// <summary>
		/// Get or set the far clip plane for the camera.  The minimum is 1.0, there
		/// is no maximum.
		/// </summary>
		double FarClipPlane { get; set; }

		/// <summary>
		/// Get or set the image filter to apply when rendering to this camera.
		/// </summary>
		CameraFilterType Filter { get; set; }

		/// <summary>
		/// Get or set its id number (used for lookup).
		/// </summary>
		string Id { get; set; }

		/// <summary>
		/// Return the inverse of the transformation matrix to put vectors in camera space.
		/// </summary>
		IMatrix4x4 InverseTransformationMatrix { get; }

		/// <summary>
		/// Get its list of lights.
		/// </summary>
		IList Lights { get; }

		/// <summary>
		/// Return the camera location in world space.
		/// </summary>
		IPoint3D Location { get; set; }
		
		/// <summary>
		/// Get or set the near clipping plane (minimum 0.0, no maximum).
		/// </summary>
		double NearClipPlane { get; set; }
		
		/// <summary>
		/// Return the 'right' direction of the camera (in world space).
		/// </summary>
		IPoint3D Right { get; }

		/// <summary>
		/// Get or set the camera's transformation matrix to put vectors in camera space.
		/// </summary>
		IMatrix4x4 TransformationMatrix { get; set; }
		
		/// <summary>
		/// Return the 'up' direction of the camera (in world space).
		/// </summary>
		IPoint3D Up { get; }

		/// <summary>
		/// Get or set the x-ray projection brightness.
		/// </summary>
		float XRayBrightness { get; set; }

		/// <summary>
		/// Get or set the outline surface detail.
		/// </summary>
		float OutlineSurfaceDetail { get; set; }

		/// <summary>
		/// Add rotation to the camera (as opposed to changing it).
		/// </summary>
		/// <param name="axis"></param>
		/// <param name="angleDeg"></param>
		void AddRotation(IPoint3D axis, double angleDeg);
		
		/// <summary>
		/// Add translation to the camera (as opposed to changing it).
		/// </summary>
		/// <param name="delta"></param>
		void AddTranslation(IPoint3D delta);
		
		/// <summary>
		/// Add a zoom factor to the camera (as opposed to changing it).
		/// </summary>
		/// <param name="zoomFactor"></param>
		void AddZoom(double zoomFactor);
		
		/// <summary>
		/// Erase the specified light from this camera's list.
		/// </summary>
		/// <param name="light"></param>
		void EraseLight(ILight light);
		
		/// <summary>
		/// Insert the specified light into this camera's list.
		/// </summary>
		/// <param name="light"></param>
		void InsertLight(ILight light);
		
		/// <summary>
		/// Set the direction the camera is looking at in world space.
		/// </summary>
		/// <param name="newPoint"></param>
		/// <param name="UpVector"></param>
		void SetLookAt(IPoint3D newPoint, IPoint3D UpVector);

		/// <summary>
		/// Set or to get true to use the z-order rendering technique.
		/// </summary>
		bool UseZOrder { get; set; }
	}

    /// <summary>
    /// Camera Filter Types
    /// </summary>
    public enum CameraFilterType
    {
        /// <summary>
        /// The members take implicit values starting at zero, in declaration order. Adding a new
        /// filter at the end keeps the numbers of the existing ones, but inserting one in the
        /// middle shifts every filter after it.
        /// </summary>
        HIGHSPEED,
        HIGHQUALITY,
        ENHANCEDQUALITY,
        XRAYPROJECTION,
        ARTISTIC_OUTLINE,
        OUTLINE,

        // Names other parts use for the filters above: no smoothing (fastest), one level of
        // anti-aliasing, the best level.
        HighSpeed = HIGHSPEED,
        Disabled = HIGHSPEED,
        Low = HIGHSPEED,
        AllDispatchesOn = HIGHSPEED,
        LinearA = HIGHQUALITY,
        Medium = HIGHQUALITY,
        FilterX2Antialiasing = HIGHQUALITY,
        EnhancedQuality = ENHANCEDQUALITY,
        EnhancedA = ENHANCEDQUALITY,
        High = ENHANCEDQUALITY,
        FilterX2AntialiasingHighQuality = ENHANCEDQUALITY,
        FilterX3Antialiasing = ENHANCEDQUALITY
    };

    /// <summary>
    /// Options for detaching geometries from a VPixelCube.
    /// </summary>
    public enum DetachActionType
    {
        /// <summary>
        /// The values are implicit, counting up from zero in this order. Only append new actions,
        /// so code that stores or compares the numbers keeps working.
        /// </summary>
        ACTION_COPYONLY,
        ACTION_COPYANDHIDE,
        ACTION_COPYANDDELETE,
        ACTION_INSTANCING,
    };

	/// <summary>
	/// Represents an N3D client driver. You can create instances of this interface 
	/// through <see cref="IClient.CreateViewport(IRect2D)"/>,  CreateImage 
	/// or CreateAlphaMask* calls.
	/// </summary>
	public interface IClient : IDisposable
	{
		/// <summary>
		/// Get or set the depth.
		/// </summary>
		bool DepthWrite { get; set; }

		/// <summary>
		/// Get whether the client has detected the appropriate environment on the testing
		/// system (i.e. whether initialization was successful).
		/// </summary>
		bool Initialized { get; }

		/// <summary>
		/// Get the viewports of the client.
		/// </summary>
		IList Viewports { get; }

		/// <summary>
		/// Get the driver.
		/// </summary>
		IDriver Driver { get; }

        /// <summary>
        /// Get or set the number of threads to use in voxel rendering. A value of zero 
        /// indicates to use the number of processors in the calling machine; a positive value
        /// indicate the requested number of threads to use; and a negative value being the 
        /// number of processors to leave free.  
        /// </summary>
        int RenderingNumThreads { get; set; }
	
        /// <summary>
		/// Create an opaque alpha mask.
		/// </summary>
		/// <returns></returns>
		IAlphaMask CreateAlphaMaskOpaque();

		/// <summary>
		/// Create a translucent alpha mask.
		/// </summary>
		/// <returns></returns>
		IAlphaMask CreateAlphaMaskTransparent();

		/// <summary>
		/// Create a background of a single color.
		/// </summary>
		/// <param name="bgColor"></param>
		/// <returns></returns>
		IColorBackground CreateColorBackground(IColor bgColor);
		
		/// <summary>
		/// Create an image.
		/// </summary>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <returns></returns>
		IImage CreateImage(int width, int height);
		
		/// <summary>
		/// Create an image background.
		/// </summary>
		/// <param name="bgColor"></param>
		/// <returns></returns>
		IImageBackground CreateImageBackground(IColor bgColor);

        /// <summary>
        /// Create a new image from an existing image, as specified in 
        /// the source area, and its source area. If the source area is invalid, the entire image will be copied.
        /// </summary>
        /// <param name="another"></param>
        /// <param name="srcArea"></param>
        /// <returns></returns>
        IImage CreateImageCopy(IImage another, IRect2D srcArea);

		/// <summary>
		/// Create a new image using the image data of a System.Drawing.Bitmap object 
		/// as specified in the source area.
		/// </summary>
		/// <param name="src"></param>
        /// <param name="srcArea"></param>
		/// <returns></returns>
		IImage CreateImageFromSystemImage(System.Drawing.Bitmap src, IRect2D srcArea);

		/// <summary>
		/// Create a transparent background.
		/// </summary>
		/// <returns></returns>
		IViewportBackground CreateTransparentBackground();

		/// <summary>
		/// Create a new viewport.
		/// </summary>
		/// <param name="viewportDims"></param>
		/// <returns></returns>
		IViewport CreateViewport(IRect2D viewportDims);

		/// <summary>
		/// Destruct the specified viewport.
		/// </summary>
		/// <param name="viewport"></param>
		void DeleteViewport(IViewport viewport);

		/// <summary>
		/// Get the depth buffer needed for overlapping detection. 
		/// The call must follow the UpdateScreen* call in order to provide the 
		/// correct depth buffer for the UpdateScreen*. 
		/// </summary>
		/// <returns></returns>
		IDepthBuffer GetDepthBuffer();

		/// <summary>
		/// Initialize the client.  The client will 'negotiate' with the client driver
		/// the RequiredInfo settings - it's up to the caller to check the settings
		/// after this call returns to see what exactly was set up (in case the call
		/// to Initialize cannot support all the required information).
		/// </summary>
		/// <param name="requiredInfo"></param>
		void Initialize(IDriverInfo requiredInfo);
		
		/// <summary>
		/// Initialize the client by name rather than let it find one automatically.
		/// </summary>
		/// <param name="driverName">The name of the driver.</param>
		/// <param name="requiredInfo">Required information about the driver</param>
		/// <remarks>
		/// Because of this method's dependencies, it can be a bit tricky
		/// to use (different version compatibilty issues) - don't use this
		/// method unless you know what you're doing! Use <see cref="Initialize"/>.
		/// </remarks>
		void InitializeByName(string driverName, IDriverInfo requiredInfo);
		
		/// <summary>
		/// Uninitialize the client.
		/// </summary>
		void Uninitialize();
		
		/// <summary>
		/// Update the screen based on the viewport layout to the window.
		/// </summary>
		/// <param name="screen">A window, (i.e. top or child) window to render to.</param>
		void UpdateScreen(IWin32Window screen);
		
		/// <summary>
		/// Update the screen at the origin based on the viewport layout to the window.
		/// </summary>
		/// <param name="screen">A window (i.e. top or child) window to render to</param>
		/// <param name="destArea">The corresponding source area in the window to be rendered to</param>
		/// <param name="srcArea">The source image/buffer dimensions (assumed to be the same size as the scren by 
		/// default).  It represents the area from where the screen will be rendered.  For example, setting 
		/// the srcArea X attribute to be 100, and setting the destination area X attribute to be 200, would 
		/// mean that the client should /render/ the rendered image starting 100 pixels in from the left, to 
		/// the display 200 pixels in from the left.  Similarly, by specifying only part of the source image, 
		/// the client should scale/stretch the image to fit in the destination area</param>
		void UpdateScreenArea(IWin32Window screen, IRect2D destArea, IRect2D srcArea);
		
		/// <summary>
		/// Translate the screen point coordinate from the global screen coordinate to the viewport local coordinate.
		/// </summary>
		/// <param name="viewport"></param>
		/// <param name="point"></param>
		/// <returns></returns>
		IScreenPoint ViewportToClient(IViewport viewport, IScreenPoint point);

		/// <summary>
		/// Set the activation key.
		/// </summary>
		/// <param name="key"></param>
		void SetActivationKey(string key);
	}

	/// <summary>
	/// Abstract interface of a color.
	/// </summary>
	public interface IColor
	{
		/// <summary>
		/// Get or set the value for the alpha component.
		/// </summary>
		int Alpha { get; set; }
		/// <summary>
		/// Get or set the value for the blue component.
		/// </summary>
		int Blue { get; set; }
		/// <summary>
		/// Get or set the value for the green component.
		/// </summary>
		int Green { get; set; }
		/// <summary>
		/// Get or set the value for the red component.
		/// </summary>
		int Red	{ get; set; }

		/// <summary>
		/// Return whether this color is equal to the specified color.
		/// </summary>
		/// <param name="color"></param>
		/// <returns></returns>
		bool Equals(IColor color);

		/// <summary>
		/// Set the color's red/green/blue components.
		/// </summary>
		/// <param name="red"></param>
		/// <param name="green"></param>
		/// <param name="blue"></param>
		void Set(int red, int green, int blue);

		/// <summary>
		/// Set all channels of the color, which includes the alpha, red, green, and blue channels.
		/// </summary>
		/// <param name="alpha"></param>
		/// <param name="red"></param>
		/// <param name="green"></param>
		/// <param name="blue"></param>
		void Set(int alpha, int red, int green, int blue);
	}

	/// <summary>
	/// Abstract background image object.
	/// </summary>
	public interface IColorBackground : IViewportBackground, IDisposable
	{
		/// <summary>
		/// Return the background color of the current viewport background.
		/// </summary>
		IColor BackColor { get; set;}
	}

	/// <summary>
    /// Abstract class of a cube used to represent a 3D bounding box (in floating point).  The
    /// cube is defined from, and to (i.e. corner points).  For example, TopLevelSelection relies on 
    /// the mathematical relationship of these points for doing intersection checks etc.
    /// </summary>
	public interface ICube3D 
	{
		/// <summary>
		/// Return the cube's depth.
		/// </summary>
		double Depth { get; }

		/// <summary>
		/// Return the cube's height.
		/// </summary>
		double Height { get; }

		/// <summary>
		/// Return the check on whether the two corner points of the cube are valid.
		/// </summary>
		bool IsValid { get; }

		/// <summary>
		/// Return the maximum corner point of the whole cube.
		/// </summary>
		IPoint3D MaxPoint { get; }

		/// <summary>
		/// Return the minimum corner point of the whole cube.
		/// </summary>
		IPoint3D MinPoint { get; }

		/// <summary>
		/// Return the cube's width.
		/// </summary>
		double Width { get; }
		
		/// <summary>
		/// Return whether a given point is within the cube (i.e. this cube's bounds).
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		bool Contains(IPoint3D point);

        /// <summary>
		/// Return whether this cube is equal to the other cube.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		bool Equals(ICube3D other);

		/// <summary>
		/// Return the intersection of the current cube and the given cube.
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		ICube3D Intersection(ICube3D c);

		/// <summary>
		/// Return the new cube after it is offset by another point.  This is a move operation.
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		ICube3D Offset(IPoint3D point);

		/// <summary>
		/// Set the minimum and maximum corner points of the cube.
		/// </summary>
		/// <param name="min"></param>
		/// <param name="max"></param>
		void Set(IPoint3D min, IPoint3D max);
	}

	/// <summary>
	/// Represents an integer 3D cube.
	/// </summary>
	public interface ICubeInt3D
	{
		/// <summary>
		/// Return the depth of the cube.
		/// </summary>
		int Depth { get; }

		/// <summary>
		/// Return the height of the cube.
		/// </summary>
		int Height { get; }

		/// <summary>
		/// Return whether the cube is valid.
		/// </summary>
		bool IsValid { get; }

		/// <summary>
		/// Return the maximal point of the cube in all 3 dimensions.
		/// </summary>
		IPointInt3D MaxPoint { get; }

		/// <summary>
		/// Return the minimal point of the cube in all 3 dimensions.
		/// </summary>
		IPointInt3D MinPoint { get; }

		/// <summary>
		/// return the width of the cube.
		/// </summary>
		int Width { get; }
		
		/// <summary>
		/// Return whether the cube contains the point.
		/// </summary>
		/// <param name="point">Point for testing</param>
		/// <returns>true, when the point is inside the cube, otherwise false</returns>
		bool Contains(IPointInt3D point);

		/// <summary>
		/// Return whether the two cubes are equal.
		/// </summary>
		/// <param name="other">the cube that is compared to this cube.</param>
		/// <returns>true, if the other cube is equals to this cube.</returns>
		bool Equals(ICubeInt3D other);

		/// <summary>
		/// Calculate the intersection of two cubes.
		/// </summary>
		/// <param name="c">Other cube that will intersect with this cube.</param>
		/// <returns>The intersected cube of the input cubes.</returns>
		ICubeInt3D Intersection(ICubeInt3D c);

		/// <summary>
		/// Offset this cube with the offset point.
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		ICubeInt3D Offset(IPointInt3D point);

		/// <summary>
		/// Set the cube data.  It must be said that the minimum point is taken to represent the 
		/// extent of the R-x, R-y, and R-z axes (i.e. the 'bottom' of the cube, so to speak), and the
		/// maximum point is used for F-x, F-y, and F-z.
		/// </summary>
		/// <param name="min">Minimun point of the cube.</param>
		/// <param name="max">Maximun point of the cube.</param>
		void Set(IPointInt3D min, IPointInt3D max);
	}

	/// <summary>
	/// Abstract DepthBuffer class
	/// This interface allows client programs to access the depth buffer
	/// through meaningful semantic containers rather than some non-
	/// consistent light-weight data structure.
	/// </summary>
	public interface IDepthBuffer
	{
		/// <summary>
		/// Get or set the coordinates which this abstract 'rectangle' 
		/// refers to.
		/// </summary>
		IRect2D Area { get; set; }

		/// <summary>
		/// Get or set the pointer to the data.
		/// </summary>
		IntPtr Data { get; set;}

		/// <summary>
		/// Get or set the stride.
		/// </summary>
		int Stride { get; set; }
	}

    /// <summary>
    /// The client driver-specific information; this information should be derived from the driver,
    /// and it's up to the user to decide how to specialize the information for a particular need.
    /// </summary>
    /// <remarks> This main reason for having this interface is due to the dependencies that exist
    /// in the system - i.e. there's no way to introduce the client driver class, or the raster/surface
    /// classes into the caller's compilation stream without having many classes interdependant on
    /// each other. This extra level of indirection helps eliminate these problems.</remarks>
    public interface IDriver
	{
		/// <summary>
		/// Return the information about this driver.
		/// </summary>
		IDriverInfo Info { get; }

		/// <summary>
		/// Return true to check the driver is valid.
		/// </summary>
		bool IsValid { get; }

		/// <summary>
		/// Return the name of the driver.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Create a new surface/raster. The highest interface being implemented in our
		/// system.
		/// </summary>
		/// <returns></returns>
		ISurface CreateSurface();

		/// <summary>
		/// Update the screen of the given window.
		/// </summary>
		/// <param name="screen">A window, (i.e. top or child) window to render to.</param>
		/// <returns></returns>
		bool UpdateScreen(IWin32Window screen);

		/// <summary>
		/// Update the area of the given window.
		/// </summary>
		/// <param name="screen">A window, (i.e. top or child) window to render to.</param>
		/// <param name="destArea">The corresponding source area in the window to be rendered to</param>
		/// <param name="srcArea">The source image/buffer dimensions (assumed to be the same size as the scren by 
		/// default).  It represents the area from where the screen will be rendered.  For example, setting 
		/// the srcArea X attribute to be 100, and setting the destination area X attribute to be 200, would 
		/// mean that the client should /render/ the rendered image starting 100 pixels in from the left, to 
		/// the display 200 pixels in from the left.  Similarly, by specifying only part of the source image, 
		/// the client should scale/stretch the image to fit in the destination area</param>
		/// <returns></returns>
		bool UpdateScreenArea(IWin32Window screen, IRect2D destArea, IRect2D srcArea);
	}
	/// <summary>
	/// An interface class representing client driver information
	/// </summary>
	public interface IDriverInfo
	{
        /// <summary>
        /// Get or set whether a driver supports alpha blending.
        /// </summary>
		bool AlphaBlend { get; set; }

        /// <summary>
        /// Get or set whether a driver supports alpha masking.
        /// </summary>
		bool AlphaMask { get; set; }

        /// <summary>
        /// Get or set the colour depth of a driver.
        /// </summary>
		int BitDepth { get; set; }

        /// <summary>
        /// Get or set the maximum height of a driver.
        /// </summary>
		int MaxHeight { get; set; }

        /// <summary>
        /// Get or set the maximum width of a driver.
        /// </summary>
        int MaxWidth { get; set; }
	}

	/// <summary>
	/// An abstraction for a dynamic image (used by image backgrounds).
	/// </summary>
	public interface IDynamicImage
	{
		/// <summary>
		/// Get read and write access to the current manipulators.
		/// </summary>
		ArrayList Manipulators { get; set; }
		
		/// <summary>
		/// Get or set the source area of the current image.
		/// </summary>
		IRect2D SourceArea { get; set; }
		
		/// <summary>
		/// Get or set the current source image.
		/// </summary>
		IImage SourceImage { get; set; }
	}

	/// <summary>
	/// Abstract interfce for an image.
	/// </summary>
	public interface IImage: IDisposable
	{
		/// <summary>
		/// Return the image dimensions.
		/// </summary>
		IRect2D Dimensions {get;}
		
		/// <summary>
		/// Get the height of the current image.
		/// </summary>
		int Height {get;}
		
		/// <summary>
		/// Get the width of the current image.
		/// </summary>
		int Width {get;}
			
		/// <summary>
		/// Create a new surface.
		/// </summary>
		/// <returns></returns>
		ISurface	CreateSurface();

		/// <summary>
		/// Based on the specified area and data, return true if we're able to lock this image.
		/// </summary>
		/// <param name="Area"></param>
		/// <param name="Data"></param>
		/// <returns></returns>
		bool Lock(ref IRect2D Area ,ref IImageData Data);
			
		/// <summary>
		/// Save the current image to the specified bitmap.
		/// </summary>
		/// <param name="Dest"></param>
		void		Save(System.Drawing.Bitmap Dest);

		/// <summary>
		/// Save the current image to the specified destination bitmap, using the source area for dimensions.
		/// </summary>
		/// <param name="Dest"></param>
		/// <param name="SrcArea"></param>
		void		Save(System.Drawing.Bitmap	Dest, IRect2D SrcArea);

		/// <summary>
		/// Unlock the specified buffer in the data.
		/// </summary>
		/// <param name="data"></param>
		void		Unlock(IImageData data);
	}

	/// <summary>
	/// Abstract image background.
	/// </summary>
	public interface IImageBackground : IColorBackground, IViewportBackground, IDisposable
	{
		/// <summary>
		/// Get the image buffer.
		/// </summary>
		IImage Buffer { get; }
		
		/// <summary>
		/// Return true if this image is valid.
		/// </summary>
		bool IsValid { get; }
		
		/// <summary>
		/// Get or set its list of dynamic image 'items' (image background items as needed).
		/// </summary>
		ArrayList Items { get; set; }
		
		/// <summary>
		/// Invalidate this image (causing a refresh later).
		/// </summary>
		void Invalidate();

		/// <summary>
		/// Insert a new item in this image background.
		/// </summary>
		/// <param name="item"></param>
		void AddItem(IImageBackgroundItem item);

		/// <summary>
		/// Clear the items in this image background.
		/// </summary>
		void ClearItems();
	}

	/// <summary>
	/// An (abstracted) image background item.
	/// </summary>
	public interface IImageBackgroundItem
	{
		/// <summary>
		/// Get or set our destination area.
		/// </summary>
		IRect2D DestinationArea { get; set; }
		
		/// <summary>
		/// Get or set our image.
		/// </summary>
		IDynamicImage Image { get; set; }
	}

	/// <summary>
	/// Abstract image data.
	/// </summary>
	public interface IImageData
	{
		/// <summary>
		/// The getters and setters here carry no documentation. The rule is that Lock fills this
		/// structure and Unlock is handed the same instance back.
		/// </summary>
		int AlphaMask
		{
			get;set;
		}

		/// <summary>
		/// This is the number of bits per pixel. It decides how the red, green, blue and alpha
		/// masks are read from each pixel.
		/// </summary>
		int BitDepth
		{
			get;set;
		}

		/// <summary>
		/// This is a raw pointer into image or surface memory, not managed memory. Read or write
		/// through it only between a successful Lock and the matching Unlock.
		/// </summary>
		IntPtr Bits
		{
			get;set;
		}

		/// <summary>
		/// This mask picks the blue bits out of one pixel value. It depends on BitDepth and only
		/// has meaning together with it.
		/// </summary>
		int BlueMask
		{
			get;set;
		}

		bool FlipH
		{
			get;set;
		}

		int GreenMask
		{
			get;set;
		}

		/// <summary>
		/// Height counts rows of pixels. Each row starts Pitch bytes after the previous one.
		/// </summary>
		int Height
		{
			get;set;
		}

		/// <summary>
		/// This is the distance in bytes from one row to the next. Step between rows with Pitch,
		/// not with Width times the pixel size, since the shown code does not tie the two together.
		/// </summary>
		int Pitch
		{
			get;set;
		}

		int RedMask
		{
			get;set;
		}

		/// <summary>
		/// Width counts pixels, not bytes. Multiply it by BitDepth / 8 to get the bytes of pixel
		/// data in one row.
		/// </summary>
		int Width
		{
			get;set;
		}
	}

	/// <summary>
	/// Abstract object for an input stream; modeled on a true std::istream.
	/// </summary>
	public interface IInputStream
	{
		/// <summary>
		/// Close this stream.
		/// </summary>
		void Close();
		
		/// <summary>
		/// Return true if we're at the end of this stream.
		/// </summary>
		/// <returns></returns>
		bool Eof();
		
		/// <summary>
		/// Return true if this stream ever failed.
		/// </summary>
		/// <returns></returns>
		bool HasFailed();
		
		/// <summary>
		/// Return the number of bytes read into this stream.
		/// </summary>
		/// <returns></returns>
		int ReadCount();
		
		/// <summary>
		/// Read the specified number of bytes directly into a buffer.
		/// </summary>
		/// <param name="buffer"></param>
		/// <param name="count"></param>
		/// <returns></returns>
		unsafe int ReadRaw(byte* buffer, int count);
		
		/// <summary>
		/// Skip the specified count of bytes; the equivalent of ignoring the return value
		/// from Read calls.
		/// </summary>
		/// <param name="count"></param>
		void Skip(int count);
		/// <summary>
		/// Return the next read location (in bytes) in the stream.
		/// </summary>
		/// <returns></returns>
		int Tell();
	}

	/// <summary>
	/// A light class.  Lights must be in a viewport in order to be rendered; i.e. if a light
	/// is added to a viewport, then any renders to the viewport will take into account
	/// the light's shading.
	/// </summary>
	public interface ILight
	{
		/// <summary>
		/// Get or set the direction the light is pointing in world space.
		/// </summary>
		IPoint3D Direction { get; set; }

		/// <summary>
		/// Get or set its id (used for lookup).
		/// </summary>
		string Id { get; set; }

		/// <summary>
		/// Get or set the overall intesity of the light.
		/// </summary>
		double Intensity { get; set; }

		/// <summary>
		/// Get or set the blue intensity of the light.
		/// </summary>
		double Intensity_Blu { get; set; }

		/// <summary>
		/// Get or set the green intensity of the light.
		/// </summary>
		double Intensity_Grn { get; set; }

		/// <summary>
		/// Get or set the red intensity of the light.
		/// </summary>
		double Intensity_Red { get; set; }

		/// <summary>
		/// Add a rotation (instead of changing it).
		/// </summary>
		/// <param name="axis"></param>
		/// <param name="angleDeg"></param>
		void AddRotation(IPoint3D axis, double angleDeg);
	}

	/// <summary>
	/// A flexible representation of a 4x4 matrix (used by models).
	/// </summary>
	public interface IMatrix4x4
	{
		/// <summary>
		/// Return the translation vector.
		/// </summary>
		IPoint3D Translation { get; }

		/// <summary>
		/// Add the specified rotation (instead of changing it).
		/// </summary>
		/// <param name="axis"></param>
		/// <param name="angleDeg"></param>
		void AddRotation(IPoint3D axis, double angleDeg);

		/// <summary>
		/// Add the specified scaling (instead of changing it).
		/// </summary>
		/// <param name="factor"></param>
		void AddScaling(IPoint3D factor);

		/// <summary>
		/// Add the specified transformation (instead of changing it).
		/// </summary>
		/// <param name="other"></param>
		void AddTransform(IMatrix4x4 other);

		/// <summary>
		/// Add the specified translation (instead of changing it).
		/// </summary>
		/// <param name="delta"></param>
		void AddTranslation(IPoint3D delta);

		/// <summary>
		/// Return whether this matrix is equal to the specified matrix.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		bool Equals(IMatrix4x4 other);

		/// <summary>
		/// Return the value at the given row/colummn.
		/// </summary>
		/// <param name="row"></param>
		/// <param name="col"></param>
		/// <returns></returns>
		double Get(int row, int col);
		
		/// <summary>
		/// Return the inverted (i.e. negative) matrix.
		/// </summary>
		/// <returns></returns>
		IMatrix4x4 Inverse();

		/// <summary>
		/// Multiply this matrix by the specified vector.
		/// </summary>
		/// <param name="v"></param>
		/// <returns></returns>
		IVector4 Multiply(IVector4 v);
		
		/// <summary>
		/// Multiply this matrix by the specified point.
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		IPoint3D MultiplyPoint(IPoint3D p);

		/// <summary>
		/// Set the value at the specified row/column to the given value.
		/// </summary>
		/// <param name="row"></param>
		/// <param name="col"></param>
		/// <param name="val"></param>
		void Set(int row, int col, double val);

		/// <summary>
		/// Apply this matrix to the supplied point.
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		IPoint3D Transform(IPoint3D p);
        
		/// <summary>
		/// Checks whether the matrix is invertable.
		/// </summary>
		/// <returns>true, if the matrix is invertable</returns>
        bool IsInvertible();

        /// <summary>
        /// Clone the current matrix. 
        /// </summary>
        /// <returns></returns>
        IMatrix4x4 Clone();

        /// <summary>
        /// Return a double array representation of the 4x4 matrix.
        /// </summary>
        /// <returns></returns>
        double[] ToArray();

        /// <summary>
        /// Return a dictionary representing all non-zero values contained in the matrix as double values.
        /// <para>For example, for a purely diagonal matrix the return dictionary will look like so:</para>
        /// <para>{(0, 1000.0), (1, 1000.0), (2, 1000.0), (3, 1.0)}</para>
        /// <para>The difference matrix is useful for expressing diffs on the simulated keyframe matrix.</para>
        /// </summary>
        /// <returns></returns>
        Dictionary<ushort, double> GetDifferenceArray();

        /// <summary>
        /// Sets the element of the matrix at the given index representing the row and column
        /// position index / 4 and index % 4 respectively (for 0 &lt; index &lt; 16).
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        void SetDifferenceArrayElement(ushort index, double value);
	}

	/// <summary>
	/// A model loading progress monitor to monitor progress of loading models.
	/// </summary>
	public interface IModelLoadingProgressMonitor
	{
		/// <summary>
		/// Get the number of bytes to report interval.
		/// </summary>
		/// <returns></returns>
		int Interval();

		/// <summary>
		/// Check and return true if the loading process is canceled.
		/// </summary>
		/// <returns></returns>
		bool IsCanceled();

		/// <summary>
		/// Report the number of bytes that has been read.
		/// </summary>
		/// <param name="bytes">the number of bytes that has been read.</param>
		void ReportProgress(int bytes);
		
		/// <summary>
		/// Report the number of bytes that will be read.
		/// </summary>
		/// <param name="bytes">The total number of bytes that will be read.</param>
		void ReportSize(int bytes);

		/// <summary>
		/// Return the threshold used when reporting columns.
		/// </summary>
		/// <returns></returns>
		int ColumnReportingThreshold();

		/// <summary>
		/// Report that the specified loading phase is complete.
		/// </summary>
		/// <param name="phaseId">The id of the completed phase.</param>
		/// <returns></returns>
		bool PhaseComplete(int phaseId);

		/// <summary>
		/// Report columns are ready (even though not the entire layer is loaded).
		/// 
		/// If a load monitor property is set to this monitor, and this method is
		/// called, it will remove all pointers to the objects in the VSpace, so they
		/// may be safely deleted.
		/// </summary>
		void ReportColumnsAreReady();
		
		/// <summary>
		/// Report attributes are ready (even though not the entire layer is loaded).
		/// 
		/// If a load monitor property is set to this monitor, and this method is
		/// called, it will call the ReportColumnsAreReady method - as if all of the
		/// attributes are ready, then all of the columns are ready in a VSpace).
		/// </summary>
		/// <param name="attributeName"></param>
        /// <param name="partId"></param>
		void ReportAttributeIsReady(string attributeName, short partId);

		/// <summary>
		/// Report the attributes loaded in each phase.
		/// </summary>
		/// <param name="attributePerPhase"></param>
		/// <returns></returns>
		int ReportPhases(IDictionary attributePerPhase);
	}

	/// <summary>
	/// Abstract object for an output stream; modeled on a true std::ostream.
	/// </summary>
	public interface IOutputStream
	{
		/// <summary>
		/// Close this stream.
		/// </summary>
		void Close();	
		
		/// <summary>
		/// Return true if this stream ever failed.
		/// </summary>
		/// <returns></returns>
		bool HasFailed();
			
		/// <summary>
		/// Write out the number of bytes given.
		/// </summary>
		/// <param name="buffer"></param>
		/// <param name="count"></param>
		void Write(byte[] buffer, int count);
		
		/// <summary>
		/// Write out the given string.
		/// </summary>
		/// <param name="text"></param>
		void WriteString(ref string text);
	}

	/// <summary>
	/// A part descriptor; represents a part in the VSPace.
	/// </summary>
	public interface IPartDescriptor
	{
		/// <summary>
		/// Get the bounding box for the /part/.
		/// </summary>
		ICubeInt3D BoundingBox { get; }

		/// <summary>
		/// Get the part's id.
		/// </summary>
		short PartId { get; }

		/// <summary>
		/// Get the number of voxels in the /part/.
		/// </summary>
		int VoxelCount { get; }
	}

	/// <summary>
	/// A picked object; this interfaces allows the caller to use the most appropriate
	/// object depending on whether the pick was to a voxel (contained within a 
	/// parent VPixelCube), or whether the pick was to a polyline (where the parent
	/// is also a polyline).
	/// </summary>
	public interface IPickedObject
	{
		/// <summary>
		/// Get or set the filter for this object.
		/// </summary>
		PickedObjectFilter Filter { get; set; }

		/// <summary>
		/// Return layer volue (helpful for the status bar).
		/// </summary>
		short LayerValue { get; }

		/// <summary>
		/// Return the screen position of the picked point.
		/// </summary>
		IPointInt3D Position { get; }

		/// <summary>
		/// Return the VPC of the picked object.
		/// </summary>
		IVPixelCube VPC { get; }

		/// <summary>
		/// Return true if this picked point points to a voxel.
		/// </summary>
		/// <returns></returns>
		bool PointsToAVoxel();

		/// <summary>
		/// Return true if this picked object is a polyline.
		/// </summary>
		/// <returns></returns>
		bool PointsToAPolyline();

		/// <summary>
		/// Set the actual object.
		/// </summary>
		/// <param name="client"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		void Set(IClient client, int x, int y);
	}

    /// <summary>
	/// Abstract class 3D points.
	/// </summary>
	public interface IPoint3D
	{
		/// <summary>
		/// Get or set the X coordinate of the point.
		/// </summary>
		double X { get; set; }

		/// <summary>
		/// Get or set the Y coordinate of the point.
		/// </summary>
		double Y { get; set; }
		
		/// <summary>
		/// Get or set the Z coordinate of the point.
		/// </summary>
		double Z { get; set; }
		
		/// <summary>
		/// Return this point added with the other point.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		IPoint3D Add(IPoint3D other);

		/// <summary>
		/// Return whether this point is equal to another.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		bool Equals(IPoint3D other);

		/// <summary>
		/// Multiply this point by a scalar and return the result.
		/// </summary>
		/// <param name="d"></param>
		/// <returns></returns>
		IPoint3D MultiplyByScalar(double d);
			
		/// <summary>
		/// Negate this point and return the result.
		/// </summary>
		IPoint3D Negate();

		/// <summary>
		/// Normalize or 'renormalize' this point.
		/// </summary>
		void Normalize();

		/// <summary>
		/// Set the three dimensions of the point.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		void Set(double x, double y, double z);
		
		/// <summary>
		/// Subtract the specified point from this point and return the result.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		IPoint3D Subtract(IPoint3D other);

        /// <summary>
        /// Convert point to a double[3] array.
        /// </summary>
        /// <returns></returns>
        double[] ToArray();
	}

	/// <summary>
	/// Integer 3D representation of a point in space.
	/// </summary>
	public interface IPointInt3D
	{
		/// <summary>
		/// Get or set the X coordinate of the point.
		/// </summary>
		int X { get; set; }

		/// <summary>
		/// Get or set the Y coordinate of the point.
		/// </summary>
		int Y { get; set; }

		/// <summary>
		/// Get or set the Z coordinate of the point.
		/// </summary>
		int Z { get; set; }
		
		/// <summary>
		/// Return a new point that is this point added to the other point.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		IPointInt3D Add(IPointInt3D other);

		/// <summary>
		/// Return whether this point is equal to the 'other' point.
		/// </summary>
		/// <param name="other">Another point</param>
		/// <returns>true, if this point is equal to the 'other' point</returns>
		bool Equals(IPointInt3D other);

		/// <summary>
		/// Return a point which is the current point multipled by the scalar.
		/// </summary>
		/// <param name="d">a multiplier to be multiplied to the current point</param>
		/// <returns>the multiplied point of the current point</returns>
		IPointInt3D MultiplyByScalar(int d);
			
		/// <summary>
		/// Return the point that is this point, negated.
		/// </summary>
		IPointInt3D Negate();

		/// <summary>
		/// Normalize or "renormalize" this point.
		/// </summary>
		void Normalize();

		/// <summary>
		/// Set the three dimensions of the point.
		/// </summary>
		/// <param name="x">Value of X coordinate in this point</param>
		/// <param name="y">Value of Y coordinate in this point</param>
		/// <param name="z">Value of Z coordinate in this point</param>
		void Set(int x, int y, int z);
		
		/// <summary>
		/// Return the difference of this point and the given point.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		IPointInt3D Subtract(IPointInt3D other);
	}

	/// <summary>
	/// An abstract interface for TRect.  This abstraction exists so that bitmaps and other engine-
	/// specific rectangle types can be converted to N3D-specific rectangle types (and vice-versa).
	/// The interface is for a value-type, not a reference-type, so it should be safe to pass
	/// these iinterfaces around by-value.
	/// </summary>
	/// <remarks>
	/// Note also: A NULL parent means that the viewport at this time is parented to the
	/// display surface; IRect classes provide x/y/right/bottom accesors only; to set the x into x/y, 
	/// and right/bottom pairs, set the x2 value which is actually the width 
	/// (or use SetBounds) and y2 which is actually the height.
	/// </remarks>
	public interface IRect2D
	{
		/// <summary>
		/// Return the bottom of the rectangle.
		/// </summary>
		int Bottom { get; }

		/// <summary>
		/// Return the height of the rectangle.
		/// </summary>
		int Height { get; }

		/// <summary>
		/// Return whether the dimensions of the rectangle make any sense whatsoever.
		/// </summary>
		bool IsValid { get; }
			
		/// <summary>
		/// Return the left of the rectangle.
		/// </summary>
		int Left { get; }

		/// <summary>
		/// Return the left/top of the rectangle.
		/// </summary>
		IScreenPoint LeftTop { get; }
			
		/// <summary>
		/// Return the right of the rectangle.
		/// </summary>
		int Right { get; }

		/// <summary>
		/// Return the right/bottom of the rectangle.
		/// </summary>
		IScreenPoint RightBottom { get; }

		/// <summary>
		/// Return the top of the rectangle.
		/// </summary>
		int Top { get; }

		/// <summary>
		/// Return the width of the rectangle.
		/// </summary>
		int Width { get; }

		/// <summary>
		/// Return true if the specified screen point is contained in this rectangle.
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		bool Contains(IScreenPoint point);
		
		/// <summary>
		/// Return true if the specified rectangle equals this rectangle.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		bool Equals(IRect2D other);
		
		/// <summary>
		/// Return the intersection of this rectangle and the specified rectangle.
		/// </summary>
		/// <param name="other"></param>
		IRect2D Intersection(IRect2D other);

		/// <summary>
		/// Set the left/top point and right/bottom point of this rectangle.
		/// </summary>
		/// <param name="leftTop"></param>
		/// <param name="rightBottom"></param>
		void Set(IScreenPoint leftTop, IScreenPoint rightBottom);
		
		/// <summary>
		/// Return the rectangle translated by <paramref name="offset"/>.
		/// </summary>
		/// <param name="offset"></param>
		/// <returns></returns>
		IRect2D Translate(IScreenPoint offset);

		/// <summary>
		/// Return the union of this rectangle and the specified rectangle.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		IRect2D Union(IRect2D other);
	}

	/// <summary>
	/// An abstract scene representation.
	/// </summary>
	public interface IScene : IDisposable
	{
		/// <summary>
		/// Get or set this scene's RID (resource id) - which is a unique way to
		/// identify this scene.  For example, if you instantitae a scene, and you
		/// want to find it later by name (instead of a pointer value or an index), 
		/// you can use the resource search function to find it by its RID.
		/// </summary>
		string Id { get; set;}
		
		/// <summary>
		/// Get list of scenes.
		/// </summary>
		IList Scenes { get; }
		
		/// <summary>
		/// Get the list of V Pixel Cubes in the scene.
		/// </summary>
		IList VPixelCubes { get; }

		/// <summary>
		/// Clear this scene of its content.
		/// </summary>
		void Clear();

		/// <summary>
		/// Return whether the specified object is already contained in this scene.
		/// </summary>
		/// <param name="o"></param>
		/// <returns></returns>
		bool Contains(object o);

        /// <summary>
        /// Removed the specified object from the scene; fails
        /// silently if the specified object does not exist in the scene.
        /// </summary>
        /// <param name="o"></param>
        void Erase(object o);

		/// <summary>
		/// Insert the specified object, assuming it does not already exist.
		/// </summary>
		/// <param name="o"></param>
		void Insert(object o);

		/// <summary>
		/// Load a scene definition from the specified path.
		/// </summary>
		/// <param name="filePath"></param>
		void Load(string filePath);

		/// <summary>
		/// Save the scene to the specified path.
		/// </summary>
        /// <param name="knowledgeFolder"></param>
		/// <param name="p3VspacesToSave"></param>
		void Save(IKnowledgeFolder knowledgeFolder, IList p3VspacesToSave);
	}

	/// <summary>
	/// A screen point.
	/// </summary>
	public interface IScreenPoint
	{
		/// <summary>
		/// Get or set the X value for the point.
		/// </summary>
		int X	{ get; set; }
		
		/// <summary>
		/// Get or set the Y value for the point.
		/// </summary>
		int Y  { get; set; }
			
		/// <summary>
		/// Add the specified screen point to this one.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		IScreenPoint Add(IScreenPoint other);

		/// <summary>
		/// Negate the point.
		/// </summary>
		/// <returns></returns>
		IScreenPoint Negate();

		/// <summary>
		/// Set the X/Y values of this point.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		void Set(int x, int y);

		/// <summary>
		/// Subtract the specified screen point from this point and return the result.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		IScreenPoint Subtract(IScreenPoint other);
	}

	/// <summary>
	/// Abstract interface for a surface.
	/// </summary>
	public interface ISurface: IDisposable
	{
		/// <summary>
		/// Get or set the array or parameters defining an alpha mask.
		/// </summary>
		IImage AlphaMask	{ get; set; } 
		
            
		/// <summary>
		/// Get or set the blend mode defining the effect when rendering one surface
		/// over another.
		/// </summary>
		SurfaceBlendMode BlendMode { get; set; }
			
		/// <summary>
		/// Return the surface dimensions.
		/// </summary>
		IRect2D Bounds { get;}

		/// <summary>
		/// Get or set the clipping rectangle to apply while interacting with this surface.
		/// </summary>
		IRect2D ClipBounds { get; set; }

		/// <summary>
		/// Return the origin corner point for this surface.
		/// </summary>
		IScreenPoint Origin { get;} 
			

		/// <summary>
		/// Begin the render to (i.e. prepare this surface for an upcoming render operation).  
		/// This function effectively does the necessary prep work before a bunch of render calls 
		/// to this surface will take palce.
		/// </summary>
		/// <returns></returns>
		bool BeginRender();
			
		/// <summary>
		/// Draw the image to (i.e. to 'blit').
		/// </summary>
		/// <param name="src"></param>
		/// <param name="destArea"></param>
		/// <param name="srcLocation"></param>
		void DrawImage(IImage src, IRect2D destArea, IScreenPoint srcLocation);

		/// <summary>
		/// Draw the image to, scaled to fit, which will scale the source image to fit in the 
		/// destination rectangle (or to stretch).
		/// </summary>
		/// <param name="src"></param>
		/// <param name="destArea"></param>
		/// <param name="srcArea"></param>
		void DrawImageWithScaling(IImage src, IRect2D destArea, IRect2D srcArea);
			
		/// <summary>
		/// End the render to operation.
		/// </summary>
		void EndRender();

		/// <summary>
		/// Fill the area with the current color.
		/// </summary>
		/// <param name="color"></param>
		/// <param name="destArea"></param>
		void FillRectangle(IColor color, IRect2D destArea);

		/// <summary>
		/// Reduce the clipping rectangle to the intersection of the current clipping 
		/// rectangle and the passed-in rectangle.
		/// </summary>
		/// <param name="newClipArea"></param>
		/// <returns></returns>
		bool  IntersectClip(IRect2D newClipArea);
			
		/// <summary>
		/// Lock the area and the data.
		/// </summary>
		/// <param name="Area"></param>
		/// <param name="Data"></param>
		/// <returns></returns>
		bool Lock(ref IRect2D Area, ref IImageData Data);

		/// <summary>
		/// Pop the surface's current state.
		/// </summary>
		/// <returns></returns>
		bool PopState();

		/// <summary>
		/// Push the surface's current state onto a stack for a possible undo op later.
		/// </summary>
		void PushState();

		/// <summary>
		/// Shift the rectangle (so to speak).
		/// </summary>
		/// <param name="offset"></param>
		void Translate(IScreenPoint offset);

        /// <summary>
        /// Unlock the image data.
        /// </summary>
        /// <param name="data"></param>
		void Unlock(IImageData data);
	}

	/// <summary>
	/// Abstract material object processing.
	/// </summary>
	public interface IVPCMaterial
	{
		/// <summary>
		/// Get or set the ambient value
		/// </summary>
		double Ambient { get; set; }
		
		/// <summary>
		/// Get or set the diffuse value
		/// </summary>
		double Diffuse { get; set; }	
		
		/// <summary>
		/// Get or set the specular value
		/// </summary>
		double Specular { get; set; }

		/// <summary>
		/// Get or set the inverse highlight size.
		/// </summary>
		double HighlightSize { get; set; }

        /// <summary>
        /// Get or set index of refraction.
        /// </summary>
        double IndexOfRefraction { get; set; }

        /// <summary>
        /// Return true if this object is equal to the passed-in material object.
        /// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		bool Equals(IVPCMaterial other);
	}

	/// <summary>
	/// Represents an abstract VoxelPixel Cube
	/// </summary>
	public interface IVPixelCube
	{
		/// <summary>
		/// Get or set whether the cube will use the constant color it was originally constructed with or attributes.
		/// </summary>
		bool ConstantColoring { get; set; }
		
		/// <summary>
		/// Get or set the constant diffuse color used by this cube (when not using attributes)
		/// </summary>
		IColor ConstantDiffuseColor { get; set; }
		
		/// <summary>
		/// Get or set an integer value that associates voxel sets together.  Part of the GroupId's use allows
		/// all cubes with the same GroupId to be de-cached if necessary.  Default value is -1.
		/// </summary>
		int GroupId { get; set; }
		
		/// <summary>
		/// Return whether soft rendering is on (intensities distiguish between layers in a material).
		/// </summary>
		bool HasIntensities { get; }

        /// <summary>
        /// Get or set true if this VPixelCube shows layers.
        /// </summary>
        bool HasLayers { get; }
		
		/// <summary>
		/// Get or set its resource ID (used for lookup).
		/// </summary>
		string Id { get; set; }

        /// <summary>
        /// Get or set the value from which voxels will be hidden.
        /// </summary>
        int InvisibilityThreshold { set; }
		
		/// <summary>
		/// Return a vector of value indicating which layers are not visible.
		/// </summary>
		int InvisibleLayers { get; }
		
		/// <summary>
		/// Get or set the is value which indicates if this resides in a distinct rendering 'layer' on top of the scene
		/// that will/won't be affected by the z-order/occlusion layering of the scene.
		/// </summary>
		bool IsInFrontOfCamera { get; set; }

		/// <summary>
		/// Get or set the lighting procedure to be used when this is is rendered.
		/// </summary>
		LightProcedureId LightProcedure	{ get; set; }

		/// <summary>
		/// Get or set the location, which is the 3D changes for the 
		/// corresponding part would be transformed.
		/// </summary>
		IPoint3D Location { get; set; }

		/// <summary>
		/// Get or set the material.
		/// </summary>
		IVPCMaterial Material { get; set; } 

		/// <summary>
		/// Get or set the local scale for this cube (i.e. scaling which affects this cube only, which is 
		/// that the parent object may be scaled to create a different scaling local to just this cube; 
		/// it may be that this cube does not have a parent object, in which case the local scaling is 
		/// basically the entire scaling of the object itself.
		/// </summary>
		IPoint3D LocalScale { get; set; }

		/// <summary>
		/// Return the screen location of this cube.
		/// </summary>
		IPoint3D ScreenLocation { get; }
		
		/// <summary>
		/// Return the size.
		/// </summary>
		ICubeInt3D Size { get; }
		
		/// <summary>
		/// Get or set the transformation matrix.  Have to get/set this directly
		/// as the underlying matrix may need to decay.
		/// </summary>
		IMatrix4x4 TransformationMatrixLocal { get; set; }

		/// <summary>
		/// Get or set whether the bounding box shows.
		/// </summary>
		bool HighlightBoundingBox { get; set; }

		/// <summary>
		/// Get or set the bounding box color.
		/// </summary>
		IColor BoundingBoxColor { get; set; }
			
		/// <summary>
		/// Get or set the visibility flag.
		/// </summary>
		bool Visibility { get; set; }

		/// <summary>
		/// Returns true( or sets to true) to make the cube transparent.
		/// </summary>
		/// <remarks>
		/// If batch operations are done through a command line or simports, this method
		/// could allow overlapped P3 (overlapping transparent P3s) objects when rendering.
		/// </remarks>
		bool Transparent { get; set; }

		/// <summary>
		/// Get or set the VSpace geometry.
		/// </summary>
		IVSpace VSpaceGeometry { get; set; }
		
		/// <summary>
		/// Add a clipping plane ('background' form of the space).
		/// </summary>
		/// <param name="A"></param>
		/// <param name="B"></param>
		/// <param name="C"></param>
		/// <param name="D"></param>
		void AddClipPlane(float A, float B, float C, float D);

		/// <summary>
		/// Add the specified rotation (instead of changing it).
		/// </summary>
		/// <param name="axis"></param>
		/// <param name="angleDeg"></param>
		void AddRotation(IPoint3D axis, double angleDeg);

		/// <summary>
		/// Add the specified scaling (instead of changing it).
		/// </summary>
		/// <param name="scale"></param>
		void AddScaling(IPoint3D scale);

		/// <summary>
		/// Add the specified transformation (instead of changing it).
		/// </summary>
		/// <param name="transform"></param>
		void AddTransform(IMatrix4x4 transform);

		/// <summary>
		/// Add the specified translation (instead of changing it).
		/// </summary>
		/// <param name="delta"></param>
		void AddTranslation(IPoint3D delta);
		
		/// <summary>
		/// Add a clipping plane in world-space.
		/// </summary>
		/// <param name="A"></param>
		/// <param name="B"></param>
		/// <param name="C"></param>
		/// <param name="D"></param>
		void AddWorldSpaceClipPlane(float A, float B, float C, float D);

        /// <summary>
        ///  Return a List&lt;IPartDescriptor&gt; of IPartDescriptors.
        /// </summary>
        /// <returns></returns>
        IList ComputePartsDescriptors( );

        /// <summary>
		/// Delete all clipping planes from this pixel cube.
		/// </summary>
		void DeleteAllClipPlanes();

		/// <summary>
		/// The map is a non-generic IDictionary, so its key and value types are not checked when
		/// compiling. The returned IList is also untyped. The action chooses whether the source
		/// keeps, hides or loses the detached voxels.
		/// </summary>
		IList DetachParts(IDictionary layerToPartMap, DetachActionType action);

		/// <summary>
		/// This overload also takes part descriptors and a base offset. Callers who already hold
		/// descriptors from ComputePartsDescriptors can pass them in here.
		/// </summary>
		IList DetachParts(IDictionary layerToPartMap, DetachActionType action, System.Collections.IDictionary partsDescriptors, IPointInt3D baseOffset);

		/// <summary>
		/// Return true if the invisible layers are hidden here.
		/// </summary>
		/// <returns></returns>
		bool HasInvisibleLayers();
			
		/// <summary>
		/// Return true if the x/y/z values are within all of the clip planes.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		/// <returns></returns>
		bool InsideClipPlanes(int x, int y, int z);

		/// <summary>
        /// Merge the passed-in cube with this one.
        /// </summary>
		/// <param name="other"></param>
		void Merge(IVPixelCube other);

        /// <summary>
        /// Merge the provided list of parts.
        /// </summary>
		/// <param name="parts"></param>
		void MergeParts( System.Collections.IEnumerable parts ); 

        /// <summary>
        /// Replace the color with custom color.
        /// </summary>
		/// <param name="newColorAttribute"></param>
		void SetCustomColor(IAttributeHandle newColorAttribute);

        /// <summary>
        /// Set many layers visibilities at once.
        /// </summary>
        /// <param name="ids"></param>
		void SetLayersVisibility	(IDictionary ids);
        
        /// <summary>
        /// Set the specified layer visibility.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="visible"></param>
		void SetLayerVisibility		(short id, bool visible);

        /// <summary>
        /// Set the custom attribute and paint with custom color.
        /// </summary>
        /// <param name="newOverlayAttribute"></param>
        /// <param name="opacity">The custom color's opacity value</param>
		void SetOverlayColor(IAttributeHandle newOverlayAttribute, double opacity);

        /// <summary>
        /// Return a VSpace's corner points.
        /// </summary>
        /// <returns></returns>
        IVector4[] GetCornerPoints();

        /// <summary>
        /// Get or set whether this cube uses a relative coordinate system.
        /// </summary>
        bool IsRelative
        {
            // IsRelative changes how the cube's coordinates are read. Set it before applying
            // transforms that depend on it.
            get;
            set;
        }
    }

	/// <summary>
	/// Abstract Voxel Space.
	/// </summary>
    /// <remarks>
    /// A VSpace contains all of the attributes and voxel values associated 
    /// with a voxel model; a VSpace was defined to allow a lighter-weight container 
    /// to represent a voxel 3D image.  A number of attributes must exist in a VSpace - 
    /// some of them are implicit; i.e. there must be red, green, blue, alpha, layer, 
    /// xnormal, and ynormal values; clearly some of the attributes 
    /// (such as the RGBA channels) must exist for any 3D voxel image render to occur; 
    /// depending on the properties of the VSpace and its materials, some of the other 
    /// attributes are used (such as normals, which are used for reflections); as such, 
    /// there are a set number of mandatory attributes that must be defined in any given 
    /// VSpace.
    /// </remarks>
	public interface IVSpace
	{
		/// <summary>
		/// Get the list of attribute names from this VSpace.
		/// </summary>
		IList AttributeNames { get; }

		/// <summary>
		/// Get or set its ID (used for looking up later).
		/// </summary>
		string Id { get; set; }

		/// <summary>
		/// Return the total number of layers in this VSpace.
		/// </summary>
		int LayerCount { get; }

		/// <summary>
		/// Return the cube defining the VSpace.
		/// </summary>
		ICubeInt3D Size { get; }

		/// <summary>
		/// Return the number of voxels which are slated to be combined, but still don't live anywhere.
		/// </summary>
		int UnusedCount { get; }

        /// <summary>
        /// Return the total number of voxels in this VSpace.
        /// </summary>
		int VoxelCount { get; }
			
		/// <summary>
		/// Add a new attribute.
		/// </summary>
		/// <param name="attrName"></param>
		/// <param name="type"></param>
		void AddAttribute(string attrName, UserType type);

		/// <summary>
		/// Add an attribute with a size and mapped lookup string.
		/// </summary>
		/// <param name="attrName"></param>
		/// <param name="type"></param>
		/// <param name="size"></param>
		/// <param name="lookup"></param>
		void AddDependentAttribute(string attrName, UserType type, int size, string lookup);

		/// <summary>
		/// This method allows the Backbone to report to this VSpace that certain voxels
		/// will be appended from the supplied polylinepart
		/// <para> 
        /// Note:This method is intended for internal use only, its public visibility
        /// is only necessary due to some project directives. 
        /// Unpredictable consequenses may occur if this method is used.
		/// </para>
		/// </summary>
        /// <param name="polylinePart"></param>
		void Append(RallaLia.Extensibility.Quaranor.IPolylinePart polylinePart);

        /// <summary>
        /// This method allows the Backbone to report to this VSpace that a third part will be created to hold
        /// additional voxels resulting from the VSpace being converted from a 2-PartVSpace to a 3-PartVSpace.
        /// Such conversion may occur if a polyline is attached to a VSpace that already contains one.
        /// <para> 
        /// Note:This method is intended for internal use only, its public visibility
        /// is only necessary due to some project directives. 
        /// Unpredictable consequenses may occur if this method is used.
        /// </para>
        /// </summary>
        /// <param name="reservation"></param>
        void AddDefaultPart(int reservation);


		/// <summary>
		/// Return the new attribute iterator.
		/// </summary>
		/// <returns></returns>
		IAttributeIterator Begin();

		/// <summary>
		/// Create resized VSpace from this VSpace, either performing upsampling or downsampling
		/// of this VSpace. This VSpace will have it's color attribute copied to the output VSpace.
		/// This function is the main resampling function in "Collage!"
		/// <para>This algorithm is significantly modified version of spatial resampling algorithm 
		/// Alvy Ray Smith introduced in the paper "A Pixel Is not A Square" (Computer Graphics, Vol. 12,
		/// No. 3, pp. 319.323, August 1978)</para>
		/// </summary>
		/// <param name="outputScaling">Output VSpace's scaling, default (1.0, 1.0, 1.0)</param>
		///<param name="fractionOfSourceVoxelsInDestination">A parameter which defines size of resampling window. This defines
		/// minimum total weight of input voxels, contributing to each output voxel. If equal to 1.0 then window is big
		/// enough to guarantee existing of at least one source voxel per each 
		/// output voxel, and thus prevents aliasing.
		/// Setting this paramater to smaller values will reduce size of resampling window thus improving
		/// sharpness of resampled image, but may cause aliasing. Note that with upsampling this parameter does not 
		/// play any role, since upsampling by definition does not aliase.</param>
		/// <returns></returns>
        IVSpace CreateResizedVSpace(IPoint3D outputScaling, float fractionOfSourceVoxelsInDestination);

		/// <summary>
		/// Delete the specified attribute.
		/// </summary>
		/// <param name="attrName">Name of the attribute to be deleted.</param>
		void DeleteAttribute(string attrName);

		/// <summary>
		/// Return the attribute iterator that represents the end.
		/// </summary>
		/// <returns></returns>
		IAttributeIterator End();

		/// <summary>
		/// Get the handle of the given attribute name.
		/// </summary>
		/// <param name="attrName"></param>
		/// <returns></returns>
		IAttributeHandle GetAttribute(string attrName);

		/// <summary>
		/// Return the byte data, where i is the iterator pointing to a given location,
		/// and ah is the attribute handle (wrapper).
		/// </summary>
		/// <param name="i"></param>
		/// <param name="ah"></param>
		/// <returns></returns>
		sbyte GetByte(IAttributeIterator i, IAttributeHandle ah);

		/// <summary>
		/// Get color data based on an iterator and handle.
		/// </summary>
		/// <param name="i"></param>
		/// <param name="ah"></param>
		/// <returns></returns>
		IColor GetColor(IAttributeIterator i, IAttributeHandle ah);

		/// <summary>
		/// Get color data based on an index and handle (this may involve some
		/// implicit dependency resolutions, because the specified attribute
		/// may be dependent).
		/// </summary>
		/// <param name="i"></param>
		/// <param name="ah"></param>
		/// <returns></returns>
		IColor GetDependentColor(int i, IAttributeHandle ah);

		/// <summary>
		/// Get short data based on the specified index and handle (this may involve some
		/// implicit dependency resolutions, because the specified attribute
		/// may be dependent).
		/// </summary>
		/// <param name="i"></param>
		/// <param name="ah"></param>
		/// <returns></returns>
		short GetDependentShort(int i, IAttributeHandle ah);

		/// <summary>
		/// Get double data from the specified iterator and attribute handle.
		/// </summary>
		/// <param name="i"></param>
		/// <param name="ah"></param>
		/// <returns></returns>
		double GetDouble(IAttributeIterator i, IAttributeHandle ah);

		/// <summary>
		/// Get integer data from the specified iterator and attribute handle.
		/// </summary>
		/// <param name="i"></param>
		/// <param name="ah"></param>
		/// <returns></returns>
		int GetInt(IAttributeIterator i, IAttributeHandle ah);

		/// <summary>
		/// Get long data from the specified iterator and attribute handle.
		/// </summary>
		/// <param name="i"></param>
		/// <param name="ah"></param>
		/// <returns></returns>
		long GetLong(IAttributeIterator i, IAttributeHandle ah);

		/// <summary>
		/// Get normal data from the specified iterator and attribute handle.
		/// </summary>
		/// <param name="i"></param>
		/// <param name="ah"></param>
		/// <returns></returns>
		IPoint3D GetNormal(IAttributeIterator i, IAttributeHandle ah);

		/// <summary>
		/// Get short data from the specified iterator and attribute handle.
		/// </summary>
		/// <param name="i"></param>
		/// <param name="ah"></param>
		/// <returns></returns>
		short GetShort(IAttributeIterator i, IAttributeHandle ah);
		
		/// <summary>
		/// Return true if the VPixelCube has the specified hidden layer.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		bool HasHiddenLayer(short id);

		/// <summary>
		/// Return true if this VPixelCube has the given layer.
		/// </summary>
		/// <param name="id">Layer id value.</param>
		/// <returns>Returns true if this VPixelCube has the layer.</returns>
		bool HasLayer				(short id);

		/// <summary>
		/// Return the layer value (representing its unique primary identifier) for the specified voxel index.
		/// We are storing the unique identifier instead of the pointer to the ILayer object to reduce the use
		/// of memory.
		/// </summary>
		/// <param name="i"></param>
		/// <returns>Layer value</returns>
		short	LayerValue			(int i);

		/// <summary>
		/// Set the data for the iterator, byte data, and attribute handle.
		/// </summary>
		/// <param name="i"></param>
		/// <param name="ah"></param>
		/// <param name="data"></param>
		void PutByte(IAttributeIterator i, IAttributeHandle ah, sbyte data);

		/// <summary>
		/// Set the iterator, attribute handle, and color data.
		/// </summary>
		/// <param name="i"></param>
		/// <param name="ah"></param>
		/// <param name="color"></param>
		void PutColor(IAttributeIterator i, IAttributeHandle ah, IColor color);
		
		/// <summary>
		/// Set the index, attribute hanlde (which may be dependent), and color data.
		/// </summary>
		/// <param name="i"></param>
		/// <param name="ah"></param>
		/// <param name="color"></param>
		void PutDependentColor(int i, IAttributeHandle ah, IColor color);

		/// <summary>
		/// Set the index, attribute hanlde (which may be dependent), and short data.
		/// </summary>
		/// <param name="i"></param>
		/// <param name="ah"></param>
		/// <param name="data"></param>
		void PutDependentShort(int i, IAttributeHandle ah, short data);

		/// <summary>
		/// Set the specified iterator, attribute handle , and double data.
		/// </summary>
		/// <param name="i"></param>
		/// <param name="ah"></param>
		/// <param name="data"></param>
		void PutDouble(IAttributeIterator i, IAttributeHandle ah, double data);

		/// <summary>
		/// Set the specified iterator, attribute handle , and integer data.
		/// </summary>
		/// <param name="i"></param>
		/// <param name="ah"></param>
		/// <param name="data"></param>
		void PutInt(IAttributeIterator i, IAttributeHandle ah, int data);

		/// <summary>
		/// Set the specified iterator, attribute handle , and long data.
		/// </summary>
		/// <param name="i"></param>
		/// <param name="ah"></param>
		/// <param name="data"></param>
		void PutLong(IAttributeIterator i, IAttributeHandle ah, long data);

		/// <summary>
		/// Set the normal for the iterator, attribute handle, and point.
		/// </summary>
		/// <param name="i"></param>
		/// <param name="ah"></param>
		/// <param name="normal"></param>
		void PutNormal(IAttributeIterator i, IAttributeHandle ah, IPoint3D normal);

		/// <summary>
		/// Set the specified iterator, attribute handle , and short data.
		/// </summary>
		/// <param name="i"></param>
		/// <param name="ah"></param>
		/// <param name="data"></param>
		void PutShort(IAttributeIterator i, IAttributeHandle ah, short data);

		/// <summary>
		/// Remove a layer color.
		/// </summary>
		/// <param name="id"></param>
		/// <returns>true, if success, false if otherwise</returns>
		bool RemoveLayerColor		(short id);

		/// <summary>
		/// Remove an overlay layer color.
		/// </summary>
		/// <param name="id"></param>
		void RemoveOverlayLayerColor(short id);

		/// <summary>
		/// Set the VSpace's dimensions, attributes, and reservation size (the amoutn
		/// to reserve ahead of time for performance).
		/// </summary>
		/// <param name="dimensions"></param>
		/// <param name="attributes"></param>
		/// <param name="reservationFactor"></param>
		void Set(IPointInt3D dimensions, IAttributesList attributes, int reservationFactor);

		/// <summary>
		/// Replace the color with custom color.
		/// </summary>
		/// <param name="newColorAttribute"></param>
		void SetCustomColor(IAttributeHandle newColorAttribute);

		/// <summary>
		/// Set the custom color for specified layer.
		/// </summary>
		/// <param name="id"></param>
		/// <param name="color"></param>
		void SetLayerColor			(short id, IColor color);
		
		/// <summary>
		/// Set the visibility for all specified layers.
		/// </summary>
		/// <param name="ids"></param>
		void SetLayersVisibility	(IDictionary ids);
        
		/// <summary>
		/// Set the specified layer visibility.
		/// </summary>
		/// <param name="id"></param>
		/// <param name="visible"></param>
		void SetLayerVisibility		(short id, bool visible);

		/// <summary>
		/// Set the order by the specified list of IDs.  This allows the caller
		/// to control how layers are painted when an overlay is eventually
		/// applied with SetOverlayColor.
		/// </summary>
		/// <param name="idList"></param>
		void SetOrder				(IEnumerable idList);		// List<short>
		
		/// <summary>
		/// Set the custom attribute and paint with custom color.
		/// </summary>
		/// <param name="newOverlayAttribute"></param>
		/// <param name="opacity">The custom color's opacity value</param>
		void SetOverlayColor(IAttributeHandle newOverlayAttribute, double opacity);
		
		/// <summary>
		/// Set the overlay layer color.
		/// </summary>
		/// <param name="id"></param>
		/// <param name="color"></param>
		/// <param name="opacity">The custom color's opacity value</param>
		void SetOverlayLayerColor	(short id, IColor color, double opacity);
	}
	
	/// <summary>
	/// Custom loading context for a VSpace.
	/// </summary>
	public interface IVSpaceLoadingContext
	{
		/// <summary>
		/// Get the VSpace geometry.
		/// </summary>
		IVSpace VSpaceGeometry { get; }
	}

	/// <summary>
	/// A four valued vector representation for vectors.
	/// </summary>
	public interface IVector4
	{
		/// <summary>
		/// Get the W value.
		/// </summary>
		double W { get; }
		
		/// <summary>
		/// Get the X value.
		/// </summary>
		double X { get; }
		
		/// <summary>
		/// Get the Y value.
		/// </summary>
		double Y { get; }
			
		/// <summary>
		/// Get the Z value.
		/// </summary>
		double Z { get; }

		/// <summary>
		/// Return whether this vector is equal to another.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		bool Equals(IVector4 other);

		/// <summary>
		/// Get the value at the specified coordinate.
		/// </summary>
		/// <param name="col"></param>
		/// <returns></returns>
		double Get(int col);
		
		/// <summary>
		/// Multiply the vector with a matrix.
		/// </summary>
		/// <param name="m"></param>
		/// <returns></returns>
		IVector4 Multiply(IMatrix4x4 m);
        
		/// <summary>
		/// Return the vector length.
		/// </summary>
		/// <returns></returns>
		double Length();

		/// <summary>
		/// Set the vector.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		/// <param name="w"></param>
		void Set(double x, double y, double z, double w);
	}

	/// <summary>
	/// Abstract viewport class.
	/// </summary>
	public interface IViewport : IComparable, IDisposable
	{
		/// <summary>
		/// Get or set its current camera.
		/// </summary>
		ICamera ActiveCamera { get; set; }

		/// <summary>
		/// Get or set its alpha mask.
		/// </summary>
		IAlphaMask AlphaMask { get; set; }

		/// <summary>
		/// Get or set its background (image, color, or other background).
		/// </summary>
		IViewportBackground Background { get; set; }

		/// <summary>
		/// Get or set the scene being rendered by this viewport.
		/// </summary>
		IScene RenderScene { get; set; }

		/// <summary>
		/// Get the rectangle for this viewport in client coordinates.
		/// </summary>
		IRect2D Size { get; }

		/// <summary>
		/// Get the viewport's list of child viewports; this class allows viewports to have child viewports.
		/// </summary>
		IList Viewports { get; }

		/// <summary>
		/// Get or set whether this viewport is visible.
		/// </summary>
		bool Visible { get; set; }

		/// <summary>
		/// Get or set the value indicating whether VPC interpenetrations are resolved for opaque VPCs.
		/// </summary>
		bool VPCInterpenetration { get; set; }

		/// <summary>
		/// Get or set the z order.
		/// </summary>
		int Z { get; set; }

		/// <summary>
		/// Add the passed-in offset to the location.
		/// </summary>
		/// <param name="translation"></param>
		void AddTranslation(IScreenPoint translation);

		/// <summary>
		/// Create a new viewport (subviewport).
		/// </summary>
		/// <param name="viewportDims"></param>
		/// <returns></returns>
		IViewport CreateViewport(IRect2D viewportDims);


		/// <summary>
		/// Delete the specified viewport.
		/// </summary>
		/// <param name="viewport"></param>
		void DeleteViewport(IViewport viewport);

		/// <summary>
		/// Erase the light from this viewport.
		/// </summary>
		/// <param name="light"></param>
		void Erase(ILight light);

		/// <summary>
		/// Erase the VPixelCube from this viewport's scene.
		/// </summary>
		/// <param name="pixelCube"></param>
		void Erase(IVPixelCube pixelCube);

		/// <summary>
		/// Return the bouncing rectangle of the given workspace object in this viewport.
		/// </summary>
		/// <param name="workspaceObject"></param>
		/// <returns></returns>
		IRect2D GetBoundingRectangle(RallaLia.Extensibility.N3DServices.IWorkspaceObject workspaceObject);

        /// <summary>
        /// Return the bounding rectangle of the guide object in this viewport (a call-specific rectangle).
        /// </summary>
        /// <param name="guideObject"></param>
        /// <returns></returns>
        IRect2D GetBoundingRectangle(RallaLia.Extensibility.KnowledgeObject.IGuideIndicator guideObject);

        /// <summary>
		/// Insert the light into this viewport.
		/// </summary>
		/// <param name="light"></param>
		void Insert(ILight light);

		/// <summary>
		/// Insert the VPixelCube into this viewport.
		/// </summary>
		/// <param name="pixelCube"></param>
		void Insert(IVPixelCube pixelCube);

        /// <summary>
        /// Create and return a list of overscaled pixel cubes that exceed
        /// the voxel cap threshold.
        /// </summary>
        /// <returns></returns>
        IList<IVPixelCube> CheckOverscaledVpcs(double cameraScaleValue);

        /// <summary>
		/// Move the viewport to the specified location.
		/// </summary>
		/// <param name="location"></param>
		void Move(IScreenPoint location);

		/// <summary>
		/// Resize the viewport to the specified surface dimensions.
		/// </summary>
		/// <param name="surfaceDims"></param>
		void Resize(IRect2D surfaceDims);
		
		/// <summary>
		/// Save the current viewport image (based on how it's rendered in the main client).
		/// </summary>
		/// <param name="image"></param>
		/// <returns></returns>
		bool Save(IImage image);

		/// <summary>
		/// Translate the vpc of this viewport to the specified screen point.
		/// </summary>
		/// <param name="pixelCube"></param>
		/// <param name="position"></param>
		void TranslateVPC(IVPixelCube pixelCube, IScreenPoint position);
	}

    /// <summary>
    /// Provide a zip folder to satisfy one "governess" behind N3D serializers.
    /// </summary>
    public interface IZipfileFolder
	{
		/// <summary>
		/// Get or set the path pointing to this folder.
		/// </summary>
		string Path
		{
			get;
			set;
		}

		/// <summary>
		/// Delete the specified subpath.
		/// </summary>
		/// <param name="subPath"></param>
		void Delete(string subPath);

		/// <summary>
		/// Return the list of sub folders in the specifed subpath.
		/// </summary>
		/// <param name="subPath"></param>
		/// <returns></returns>
		IList Directories(string subPath);

		/// <summary>
		/// Return the list of files in the specified subpath path.
		/// </summary>
		/// <param name="subPath"></param>
		/// <returns></returns>
		IList Files(string subPath);

		/// <summary>
		/// Return true if the supplied path is a folder.
		/// </summary>
		/// <param name="subPath"></param>
		/// <returns></returns>
		bool IsDirectory(string subPath);

		/// <summary>
		/// Return true if the specified path references a file.
		/// </summary>
		/// <param name="subPath"></param>
		/// <returns></returns>
		bool IsFile(string subPath);

		/// <summary>
		/// Return the file size of the specified subpath, relative to this folder.
		/// </summary>
		/// <param name="subPath"></param>
		/// <returns></returns>
		int Size(string subPath);
	}

	/// <summary>
	/// Representation of N3D rasterizer's features. Rasterizer can put/set per-voxel values like
	/// color, overlay or constant color, group id, invisibility threshold, diffuse, ambient,
	/// specular, hile color, normal values, etc.
	/// </summary>
	public interface IAttributeIterator
	{
		/// <summary>
		/// Get the point for 3 coordinates.
		/// </summary>
		IPointInt3D Point { get; }

		/// <summary>
		/// Return true if this iterator is equal to the specified iterator o.
		/// </summary>
		/// <param name="o"></param>
		/// <returns></returns>
		bool Equals(IAttributeIterator o);

		/// <summary>
		/// Move to the specified point.
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		bool MoveTo(IPointInt3D p);

		/// <summary>
		/// Move on the next item in the list.
		/// </summary>
		void Next();

		/// <summary>
		/// Reset the iterator.
		/// </summary>
		void Reset();
	}

	/// <summary>
	/// Handle represents attributes for a voxel. This is just like a tag for N3D rasterizer to use and find the
	/// correct attribute in a VSpace based on the attributes for each voxel in the VSpace.
	/// </summary>
	public interface IAttributeHandle
	{
		/// <summary>
		/// Get the aux size.
		/// </summary>
		int AuxSize { get; }

		/// <summary>
		/// Get the data count.
		/// </summary>
		int DataCount { get; }

		/// <summary>
		/// Return the datum size.
		/// </summary>
		int DatumSize { get;}

		/// <summary>
		/// Get the attribute is reference.
		/// </summary>
		bool IsReference { get; }

		/// <summary>
		/// Get the type id of UserType.
		/// </summary>
		UserType TypeId { get; }
	}

	/// <summary>
	/// AttributeList is used by N3D service to create normal VSpaces or VPixelCubes. Those created nodes will be loaded
	/// by N3D rasterizer layer by layer. Each layer can be formatted by AttributeList. So every layer will have same set
	/// of attributes, like red, green, blue, alpha. index or colormap, normal values, etc.
	/// </summary>
	public interface IAttributesList
	{
		/// <summary>
		/// Add a specified attribute into the list.
		/// </summary>
		/// <param name="name">the attribute name</param>
		/// <param name="type">attribute type, must be one of values in UserType</param>
		/// <param name="datumSize">attribute datum size, equal to 1 or 4</param>
		/// <param name="dataCount">number of values to represent an attribute. e.g. a color value will have 4 byte values (r, g, b, a)</param>
		/// <param name="auxSize">size of auxilliary files. It should be 0 for IntArray attribute.</param>
		/// <param name="lookup">auxilliary file if attribute is stored using a dependent format. Like an index map for color map. NULL for IntArray attribute.</param>
		void Add(string name, UserType type, int datumSize, int dataCount, int auxSize, string lookup);

		/// <summary>
		/// Checks if the specified attribute exist in the list
		/// </summary>
		/// <param name="name">the attribute name</param>
		/// <returns>true, when contains the specified attribute name</returns>
		bool Contains(string name);
	}

	/// <summary>
	/// N3D Raterizer rendering settings. Custom light settings are set by Lights.
	/// </summary>
	public enum LightProcedureId
	{
		/// <summary>
		/// Highlight displays a high-concentration specular highlights.
		/// </summary>
		DIFFSPECANDSHAD = 0,
		/// <summary>
		/// HILIGHT is an alias with the same value as DIFFSPECANDSHAD. The two can't both appear as
		/// switch cases, and ToString and Parse give back one underlying value for either name.
		/// </summary>
		HILIGHT = DIFFSPECANDSHAD,

		/// <summary>
		/// A non-layered, faster highlight displays high-concentration specular highlights.
		/// </summary>
		DIFFANDSPECONLY = 1,
		/// <summary>
		/// FASTHILIGHT equals DIFFANDSPECONLY, so the same switch and ToString rule applies as for
		/// the other alias pairs.
		/// </summary>
		FASTHILIGHT = DIFFANDSPECONLY,

		/// <summary>
		/// A faster light than the highlight displays medium-concentration highlights when viewing the model at low magnifications.
		/// </summary>
		DIFFONLY = 2,
		/// <summary>
		/// FASTLIGHT equals DIFFONLY. The numbers jump from NOLIGHT = 3 to ADVANCEDHILIGHT = 6, so
		/// do not treat the values as a dense range, for example to index an array.
		/// </summary>
		FASTLIGHT = DIFFONLY,

		/// <summary>
		/// No lighting structure at all. A model using this structure has no clues that it is 3D in nature.
		/// </summary>
		NOLIGHT = 3,

		/// <summary>
		/// A more advanced highlight display that emphasizes 3D graph and polyline features.
		/// </summary>
		ADVANCEDHILIGHT = 6
	}

	/// <summary>
	/// An enumeration representing a bitwise flag for picked object types.
	/// </summary>
	/// <remarks>
	/// The first four flags represent the rasterizer's internal flags (PixelX.h),
	/// while the fifth flag is for polylines.
	/// </remarks>
	[Flags]
	public enum PickedObjectFilter : int
	{
		/// <summary>
		/// With no bits set, Empty matches nothing when tested with a bitwise AND. HasFlag(Empty)
		/// is always true, so test with (value &amp; flag) != 0 instead.
		/// </summary>
		Empty = 0,
		/// <summary>
		/// Each flag is a distinct power of two so they can be combined with |. For example,
		/// Visible | Voxels | Polylines = 1 + 16 + 32 = 49.
		/// </summary>
		Visible = 1,
		/// <summary>
		/// Visible and NotVisible are separate bits, so both can be set at once. The enum itself
		/// does not stop that.
		/// </summary>
		NotVisible = 2,
		/// <summary>
		/// Transparent and NotTransparent are also independent bits. Combine them with the same
		/// care as Visible and NotVisible.
		/// </summary>
		Transparent = 4,
		NotTransparent = 8,
		/// <summary>
		/// According to the remarks, the first four bits mirror the rasterizer's own flags. Keep
		/// their values 1, 2, 4 and 8 unchanged.
		/// </summary>
		Voxels = 16,
		/// <summary>
		/// Polylines is the fifth flag named in the remarks. It selects polyline picks, as opposed
		/// to voxel picks.
		/// </summary>
		Polylines = 32,
		/// <summary>
		/// Any new flag must take the next free power of two, which is 128. Reusing a value would
		/// merge two flags.
		/// </summary>
		Penetrate = 64,
		/// <summary>The voxel cube of the node being picked.</summary>
		ThisNodeVpc = 128,
		/// <summary>The voxel cubes of the parts being moved.</summary>
		MovingPartsVpc = 256,
		/// <summary>The voxel cube of the base unit.</summary>
		BaseUnitVpc = 512,
		/// <summary>The voxels of callouts.</summary>
		CalloutVoxels = 1024,
		OpaqueNurbsSurfaces = 2048,
		TransparentNurbsSurfaces = 4096,
		OpaqueMesh = 8192,
		TransparentMesh = 16384,
		AnyNurbsSurfaces = OpaqueNurbsSurfaces | TransparentNurbsSurfaces,
		Invisible = NotVisible,
	}

	/// <summary>
	/// N3D surface blend mode.
	/// </summary>
    /// <remarks>
    /// This blend mode defines how to draw the other surface with this surface. This 
    /// interface is mainly used for surface class supporting "draw image" and "fill rectangle"
    /// methods.
    /// </remarks>
	public enum SurfaceBlendMode : int
	{
		/// <summary>
		/// Basic surface blend mode.
		/// </summary>
		BlendModeCopy = 0,
		
		/// <summary>
		/// Alpha mask blend mode.
		/// </summary>
		BlendModeOver = 1
	}

	/// <summary>
	/// N3D user data types. Each voxel in a 3D image will have 3 integer coordinates plus attributes in following types.
	/// </summary>
	public enum UserType
	{
        /// <summary>
        /// These values are explicit. Changing one changes the number that every caller passing a
        /// UserType sends.
        /// </summary>
        UT_INTENSITY = 3,
        UT_BYTE = 4,
        /// <summary>
        /// UT_SHORT and UT_COLOR share the value 5. Code given 5 cannot tell which was meant, a
        /// switch can hold only one of the two cases, and ToString returns a single name for both.
        /// </summary>
        UT_SHORT = 5,
        /// <summary>
        /// Because UT_COLOR equals UT_SHORT, an equality test against UT_COLOR is also true for
        /// UT_SHORT.
        /// </summary>
        UT_COLOR = 5,
        /// <summary>
        /// UT_INTEGER through UT_DOUBLE go up by one each, running from 6 to 8.
        /// </summary>
        UT_INTEGER = 6,
        UT_LONG = 7,
        UT_DOUBLE = 8
    };
}
