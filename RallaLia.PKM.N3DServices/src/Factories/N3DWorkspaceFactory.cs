using System.Collections;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices.N3DProxies;
using EPolyline = RallaLia.Extensibility.Quaranor.IPolyline;
using EPolylineGeometry = RallaLia.Extensibility.Quaranor.IPolylineGeometry;
using EPolylinePart = RallaLia.Extensibility.Quaranor.IPolylinePart;
using PolylineGeometryProxy = RallaLia.PKM.N3DServices.Source.Proxies.Quaranor.PolylineGeometryProxy;
using PolylineProxy = RallaLia.PKM.N3DServices.Source.Proxies.Quaranor.PolylineProxy;
using PolylinePartProxy = RallaLia.PKM.N3DServices.Source.Proxies.Quaranor.PolylinePartProxy;


namespace RallaLia.PKM.N3DServices.Factories
{
	/// <summary>
	/// Implementation of <see cref="I3DWorkspaceFactory"/> based on N3D Platform.
	/// </summary>
	class N3DWorkspaceFactory : I3DWorkspaceFactory
	{
		//---------------------------------------------
		#region < I3DWorkspaceFactory >

		private static readonly string UnsupportedTypeMessage = "Unsupported type";

		/// <summary>
		/// Creates the empty 3D Camera.
		/// </summary>
		public ICamera CreateCamera()
		{
			return new CameraProxy(new Quaranor.Camera());
		}

		/// <summary>
		/// Makes new empty dynamic image. 
		/// </summary>
		/// <returns>The Dynamic image.</returns>
		/// <seealso>Class IDynamicImage</seealso>
		public IDynamicImage CreateDynamicImage()
		{
			return new DynamicImageProxy( new Quaranor.DynamicImage() );
		}

		/// <summary>
		/// Makes new empty dynamic image. 
		/// </summary>
		/// <param name="manipulators">Manipulators for manipulating bitmap 
		/// objects of the dynamic image.</param>
		/// <returns>The Dynamic image.</returns>
		/// <seealso>Class IDynamicImage</seealso>
		public IDynamicImage CreateDynamicImage(ArrayList manipulators)
		{
			return new DynamicImageProxy( new Quaranor.DynamicImage(manipulators) );
		}

		/// <summary>
		/// Makes image as a copy of input image.
		/// </summary>
		/// <param name="AnotherImage">An input image (another object).</param>
		public IDynamicImage CreateDynamicImage(IDynamicImage AnotherImage)
		{
			// Only proxies made by this library can be unwrapped, because the engine constructor
			// needs the wrapped engine object, not the interface.
			Precondition.Check( AnotherImage is DynamicImageProxy, UnsupportedTypeMessage );
			// The copy is built from the wrapped engine image, so the new proxy owns its own
			// engine object rather than sharing the one inside the argument.
			return new DynamicImageProxy( new Quaranor.DynamicImage( ((DynamicImageProxy) AnotherImage).WrappedObject ) );
		}

		/// <summary>
		/// Makes new image using another image. 
		/// </summary>
		/// <param name="srcImage">A source of pixels for new image.</param>
		public IDynamicImage CreateDynamicImage(IImage srcImage)
		{
			Precondition.Check( srcImage is ImageProxy, UnsupportedTypeMessage );
			return new DynamicImageProxy( new Quaranor.DynamicImage( ((ImageProxy) srcImage).WrappedObject ) );
		}

		/// <summary>
		/// Makes new dynamic image using part of another image.
		/// </summary>
		/// <param name="srcImage">A source of pixels for new image.</param>
		/// <param name="srcArea">If specified only part of <paramref name="srcImage"/> 
		/// defined by this rectangle will be used. The reference to this object 
		/// will not be stored by the instance of <see cref="IDynamicImage"/>.</param>
		public IDynamicImage CreateDynamicImage(IImage srcImage, IRect2D srcArea)
		{
			// Both arguments must be proxies from this library; a caller's own IImage or IRect2D
			// implementation fails here before any engine object is created.
			Precondition.Check( srcImage is ImageProxy, UnsupportedTypeMessage );
			Precondition.Check( srcArea is Rect2DProxy, UnsupportedTypeMessage );

			// The rectangle is only read while the new image is built; per the summary the new
			// image keeps no reference to it.
			return new DynamicImageProxy( new Quaranor.DynamicImage(((ImageProxy) srcImage).WrappedObject, ((Rect2DProxy) srcArea).WrappedObject) );
		}

		/// <summary>
		/// Makes new dynamic image using part of another image and specified set of manipulators.
		/// </summary>
		/// <param name="srcImage">A source of pixels for new image.</param>
		/// <param name="srcArea">If specified only part of <paramref name="srcImage"/> 
		/// defined by this rectangle will be used. The reference to this object 
		/// will not be stored by the instance of <see cref="IDynamicImage"/>.</param>
		/// <param name="manipulators">If specified, the manipulators will be 
		/// set to a new object.</param>
		public IDynamicImage CreateDynamicImage(IImage srcImage, IRect2D srcArea, ArrayList manipulators)
		{
			// Same proxy rule as the two-argument overload; the manipulators list is passed on
			// unchecked and may be null.
			Precondition.Check( srcImage is ImageProxy, UnsupportedTypeMessage );
			Precondition.Check( srcArea is Rect2DProxy, UnsupportedTypeMessage );

			return new DynamicImageProxy( new Quaranor.DynamicImage(((ImageProxy) srcImage).WrappedObject, ((Rect2DProxy) srcArea).WrappedObject, manipulators) );
		}


		/// <summary>
		/// Creates a new instance of <see cref="IImageBackgroundItem"/> as simple background.
		/// </summary>
		/// <returns>The transparent Background.</returns>
		public IImageBackgroundItem CreateImageBackgroundItem()
		{
			return new ImageBackgroundItemProxy( new Quaranor.ImageBackgroundItem() );
		}

		/// <summary>
		/// Createsas  instance of <see cref="IImageBackgroundItem"/> as background 
		/// with picture from <see cref="IDynamicImage"/>. 
		/// </summary>
		/// <param name="image">Image to use as  background. If it is a
		/// transparent image or has alpha channel, it will be used as mask.
		/// The picture will be stretched to width and height of workplace.</param>
		/// <returns>The image Background.</returns>
		public IImageBackgroundItem CreateImageBackgroundItem(IDynamicImage image)
		{
			// The background wraps the engine image inside the proxy, so the caller's proxy and
			// the background refer to the same engine image.
			Precondition.Check( image is DynamicImageProxy, UnsupportedTypeMessage );
			return new ImageBackgroundItemProxy( new Quaranor.ImageBackgroundItem( ((DynamicImageProxy) image).WrappedObject ) );
		}

		/// <summary>
		/// Makes the image background.
		/// </summary>
		/// <param name="image">Image to use as  background. If it is a
		/// transparent image or has alpha channel, it will be used as mask.
		/// If <paramref name="destArea"/> is not specified, the picture will 
		/// be stretched to width and height of workplace.</param>
		/// <param name="destArea">[Optional] The rectangle defining where in the 
		/// background the image should go. If not specified, the picture will 
		/// be stretched to workspace size.</param>
		/// <returns>The image Background.</returns>
		public IImageBackgroundItem CreateImageBackgroundItem(IDynamicImage image, IRect2D destArea)
		{
			Precondition.Check( image is DynamicImageProxy, UnsupportedTypeMessage );
			Precondition.Check( destArea is Rect2DProxy, UnsupportedTypeMessage );

			return new ImageBackgroundItemProxy( new Quaranor.ImageBackgroundItem( ((DynamicImageProxy) image).WrappedObject, ((Rect2DProxy) destArea).WrappedObject ) );
		}


		/// <summary>
		/// Creates new instance of <see cref="IImageData"/>. 
		/// Method for internal use only.
		/// </summary>
		/// <returns>The Image data.</returns>
		public IImageData CreateImageData()
		{
			return new ImageDataProxy(new Quaranor.ImageData());
		}


		/// <summary>
		/// Creates new light source.
		/// </summary>
		/// <returns>The Light.</returns>
		public ILight CreateLight()
		{
			return new LightProxy( new Quaranor.Light() );
		}


		/// <summary>
		/// Creates an instance of <see cref="IPickedObject"/>.
		/// </summary>
		/// <returns>The Picked object.</returns>
		public IPickedObject CreatePickedObject()
		{
			return new PickedObjectProxy(new Quaranor.PickedObject());
		}
	
		/// <summary>
		/// Creates an instance of <see cref="IPickedObject"/> for picking.
		/// </summary>
		/// <param name="client">The client to pick in.</param>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <returns>
		/// Instance of picked object.
		/// </returns>
		public IPickedObject CreatePickedObject(IClient client, int x, int y)
		{
			// Picking needs the engine client inside the proxy, so only ClientProxy instances are
			// accepted.
			Precondition.Check( client is ClientProxy, UnsupportedTypeMessage );

			// Get the picked object
			Quaranor.PickedObject pickedObject = new Quaranor.PickedObject();
			// The filter is adjusted before Set so the pick is made with it already in place;
			// adding raises the current filter rather than replacing it.
			pickedObject.Filter += 64;
			// The pick runs at the given client coordinates at construction time, so the returned
			// proxy already holds the result.
			pickedObject.Set( ((ClientProxy) client).WrappedObject, x, y);

			// Create the proxy object around the object that was got
			return new PickedObjectProxy( pickedObject );
		}
		
				
		/// <summary>
		/// Creates new scene.
		/// </summary>
		/// <returns>The scene as <see cref="IScene"/> interface.</returns>
		/// <seealso cref="IScene">Interface for scene</seealso>
		public IScene CreateScene()
		{
			return new SceneProxy( new Quaranor.Scene() );
		}
			

		/// <summary>
		/// Creates a transparent background.
		/// </summary>
		/// <returns> The transparent Background.</returns>
		/// <seealso>Class TransparentBackground</seealso>
		/// <seealso>Interface ITransparentBackground</seealso>
		public ITransparentBackground CreateTransparentBackground()
		{
			return new TransparentBackgroundProxy( new Quaranor.TransparentBackground() );
		}
					

		/// <summary>
		/// Creates new instance of <see cref="IVPixelCube"/>.
		/// </summary>
		/// <returns>The V pixel cube.</returns>
		public IVPixelCube CreateVPixelCube()
		{
			return new VPixelCubeProxy( new Quaranor.VPixelCube() );
		}

		/// <summary>
		/// Creates an instance of <see cref="IVPixelCube"/> and loads data from target virtual space.
		/// </summary>
		/// <param name="vspace">Source <see cref="IVSpace">target virtual space</see>.</param>
		/// <returns>The V pixel cube.</returns>
		public IVPixelCube CreateVPixelCube(IVSpace vspace)
		{
			// Only a VSpaceProxy can supply the engine space the cube loads its data from.
			Precondition.Check( vspace is VSpaceProxy, UnsupportedTypeMessage );

			return new VPixelCubeProxy( new Quaranor.VPixelCube(((VSpaceProxy)vspace).WrappedObject) );
		}
		

		/// <summary>
		/// Makes new virtual space.
		/// </summary>
		/// <returns>The V space.</returns>
		/// <seealso>Class VSpace</seealso>
		/// <seealso>Interface IVSpace</seealso>
		public IVSpace CreateVSpace()
		{
			return new VSpaceProxy( new Quaranor.VSpace() );
		}

		/// <summary>
		/// Creates a new virtual space.
		/// </summary>
		/// <param name="dimensions">Dimensions of the object in cubic pixels.</param>
		/// <param name="reservationFactor">
		/// Factor used for internal reservation of space. 
		/// Use integers greater than zero.
		/// </param>
		/// <returns>The V space.</returns>
		/// <seealso>Class VSpace</seealso>
		/// <seealso>Interface IVSpace</seealso>
		public IVSpace CreateVSpace(IPointInt3D dimensions, int reservationFactor)
		{
			// The reservation factor is passed straight to the engine; the rule that it be a
			// positive integer is not checked here.
			Precondition.Check( dimensions is PointInt3DProxy, UnsupportedTypeMessage );

			return new VSpaceProxy( new Quaranor.VSpace(((PointInt3DProxy)dimensions).WrappedObject, reservationFactor) );
		}


		/// <summary>
		/// Creates a new virtual space.
		/// </summary>
		/// <param name="dimensions">Dimensions of the object in cubic pixels.</param>
		/// <param name="attributes">Attributes to use in this object.</param>
		/// <param name="reservationFactor">
		/// Factor used for internal reservation of space. 
		/// Use integers greater than zero.
		/// </param>
		/// <returns>The V space.</returns>
		/// <seealso>Class VSpace</seealso>
		/// <seealso>Interface IVSpace</seealso>
		public IVSpace CreateVSpace(IPointInt3D dimensions, IAttributesList attributes, int reservationFactor )
		{
			Precondition.Check( dimensions is PointInt3DProxy, UnsupportedTypeMessage );
			// Both dimensions and attributes must be proxies from this library so their engine
			// objects can be unwrapped.
			Precondition.Check( attributes is AttributesListProxy, UnsupportedTypeMessage );

			return new VSpaceProxy( new Quaranor.VSpace(((PointInt3DProxy)dimensions).WrappedObject, ((AttributesListProxy) attributes).WrappedObject, reservationFactor) );
		}


		/// <summary>
		/// Creates a polyline.
		/// </summary>
		public EPolyline CreatePolyline()
		{
			// Polyline types come from the Quaranor extensibility namespace and its proxies, which
			// is why aliases are used instead of the N3D interfaces.
			return new PolylineProxy(new Quaranor.Polyline());
		}

		/// <summary>
		/// Creates a polyline geometry.
		/// </summary>
		public EPolylineGeometry CreatePolylineGeometry()
		{
			return new PolylineGeometryProxy(new Quaranor.PolylineGeometry());
		}

		/// <summary>
		/// Creates a polyline part.
		/// </summary>
		public EPolylinePart CreatePolylinePart()
		{
			return new PolylinePartProxy(new Quaranor.PolylinePart());
		}

		#endregion // < I3DWorkspaceFactory >
	}
}
