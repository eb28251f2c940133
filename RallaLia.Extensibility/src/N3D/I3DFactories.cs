using System.Collections;
using RallaLia.Extensibility.Quaranor;
using RallaLia.Extensibility.Quaranor.Actions;
using RallaLia.Extensibility.Quaranor.Selections;

namespace RallaLia.Extensibility.N3D
{
	/// <summary>
	/// Factory for 3D actions.
	/// </summary>
	public interface I3DActionsFactory
	{
		/// <summary>
		/// Create a delete action.
		/// </summary>
		/// <returns></returns>
		IDelete CreateDelete();

		/// <summary>
		/// Create a draw action.
		/// </summary>
		/// <returns></returns>
		IDraw CreateDraw();
	}

	/// <summary>
	/// Top-level factory giving access to all 3D object factories.
	/// </summary>
	public interface I3DFactory
	{
		/// <summary>
		/// Get the workspace factory.
		/// </summary>
		I3DWorkspaceFactory WorkspaceFactory { get; }

		/// <summary>
		/// Get the setup factory.
		/// </summary>
		I3DSetupFactory SetupFactory { get; }

		/// <summary>
		/// Get the primitives factory.
		/// </summary>
		I3DPrimitivesFactory PrimitivesFactory { get; }

		/// <summary>
		/// Get the miscellaneous factory.
		/// </summary>
		I3DMiscFactory MiscFactory { get; }

		/// <summary>
		/// Get the selections factory.
		/// </summary>
		I3DSelectionsFactory SelectionsFactory { get; }

		/// <summary>
		/// Get the actions factory.
		/// </summary>
		I3DActionsFactory ActionsFactory { get; }
	}

	/// <summary>
	/// Factory for miscellaneous 3D objects.
	/// </summary>
	public interface I3DMiscFactory
	{
		/// <summary>
		/// Create an attribute iterator.
		/// </summary>
		/// <returns></returns>
		IAttributeIterator CreateAttributeIterator();

		/// <summary>
		/// Create an attributes list.
		/// </summary>
		/// <returns></returns>
		IAttributesList CreateAttributesList();

		/// <summary>
		/// Create a depth buffer.
		/// </summary>
		/// <returns></returns>
		IDepthBuffer CreateDepthBuffer();

		/// <summary>
		/// Create a part descriptor.
		/// </summary>
		/// <param name="partId"></param>
		/// <param name="nVoxels"></param>
		/// <param name="cube"></param>
		/// <returns></returns>
		IPartDescriptor CreatePartDescriptor(short partId, int nVoxels, ICubeInt3D cube);

		/// <summary>
		/// Create a zip file folder for the specified path.
		/// </summary>
		/// <param name="filepath"></param>
		/// <returns></returns>
		IZipfileFolder CreateZipfileFolder(string filepath);
	}

	/// <summary>
	/// Factory for 3D primitives such as points, cubes, colors and rectangles.
	/// </summary>
	public interface I3DPrimitivesFactory
	{
		/// <summary>
		/// Create a color.
		/// </summary>
		/// <returns></returns>
		IColor CreateColor();

		/// <summary>
		/// Create a color from its red/green/blue components.
		/// </summary>
		/// <param name="red"></param>
		/// <param name="green"></param>
		/// <param name="blue"></param>
		/// <returns></returns>
		IColor CreateColor(int red, int green, int blue);

		/// <summary>
		/// Create a color from its alpha/red/green/blue components.
		/// </summary>
		/// <param name="alpha"></param>
		/// <param name="red"></param>
		/// <param name="green"></param>
		/// <param name="blue"></param>
		/// <returns></returns>
		IColor CreateColor(int alpha, int red, int green, int blue);

		/// <summary>
		/// Create a cube.
		/// </summary>
		/// <returns></returns>
		ICube3D CreateCube3D();

		/// <summary>
		/// Create a cube from its corner points.
		/// </summary>
		/// <param name="minPoint"></param>
		/// <param name="maxPoint"></param>
		/// <returns></returns>
		ICube3D CreateCube3D(IPoint3D minPoint, IPoint3D maxPoint);

		/// <summary>
		/// Create an integer cube.
		/// </summary>
		/// <returns></returns>
		ICubeInt3D CreateCubeInt3D();

		/// <summary>
		/// Create an integer cube from its corner points.
		/// </summary>
		/// <param name="minPoint"></param>
		/// <param name="maxPoint"></param>
		/// <returns></returns>
		ICubeInt3D CreateCubeInt3D(IPointInt3D minPoint, IPointInt3D maxPoint);

		/// <summary>
		/// Create a 4x4 matrix.
		/// </summary>
		/// <returns></returns>
		IMatrix4x4 CreateMatrix4x4();

		/// <summary>
		/// Create a point.
		/// </summary>
		/// <returns></returns>
		IPoint3D CreatePoint3D();

		/// <summary>
		/// Create a point from its coordinates.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		/// <returns></returns>
		IPoint3D CreatePoint3D(double x, double y, double z);

		/// <summary>
		/// Create an integer point.
		/// </summary>
		/// <returns></returns>
		IPointInt3D CreatePointInt3D();

		/// <summary>
		/// Create an integer point from its coordinates.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		/// <returns></returns>
		IPointInt3D CreatePointInt3D(int x, int y, int z);

		/// <summary>
		/// Create a rectangle.
		/// </summary>
		/// <returns></returns>
		IRect2D CreateRect2D();

		/// <summary>
		/// Create a rectangle from its left/top and right/bottom points.
		/// </summary>
		/// <param name="leftTop"></param>
		/// <param name="rightBottom"></param>
		/// <returns></returns>
		IRect2D CreateRect2D(IScreenPoint leftTop, IScreenPoint rightBottom);

		/// <summary>
		/// Create a rectangle from its position and size.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="w"></param>
		/// <param name="h"></param>
		/// <returns></returns>
		IRect2D CreateRect2D(int x, int y, int w, int h);

		/// <summary>
		/// Create a screen point.
		/// </summary>
		/// <returns></returns>
		IScreenPoint CreateScreenPoint();

		/// <summary>
		/// Create a screen point from its coordinates.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		IScreenPoint CreateScreenPoint(int x, int y);

		/// <summary>
		/// Create a four valued vector.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		/// <param name="w"></param>
		/// <returns></returns>
		IVector4 CreateVector4(double x, double y, double z, double w);

		/// <summary>
		/// Create a material.
		/// </summary>
		/// <returns></returns>
		IVPCMaterial CreateVPCMaterial();

		/// <summary>
		/// Create a material from its lighting values.
		/// </summary>
		/// <param name="ambient"></param>
		/// <param name="diffuse"></param>
		/// <param name="specular"></param>
		/// <param name="inverseHighlightSize"></param>
		/// <returns></returns>
		IVPCMaterial CreateVPCMaterial(double ambient, double diffuse, double specular, double inverseHighlightSize);

		/// <summary>
		/// Create 3D dimensions.
		/// </summary>
		/// <returns></returns>
		IDimensions3D CreateDimensions3D();

		/// <summary>
		/// Create 3D dimensions from a width, height and depth.
		/// </summary>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <param name="depth"></param>
		/// <returns></returns>
		IDimensions3D CreateDimensions3D(int width, int height, int depth);

		/// <summary>
		/// Return a copy of the specified point.
		/// </summary>
		/// <param name="point3D"></param>
		/// <returns></returns>
		IPoint3D Clone(IPoint3D point3D);
	}

	/// <summary>
	/// Factory for 3D selection shapes.
	/// </summary>
	public interface I3DSelectionsFactory
	{
		/// <summary>
		/// Create a cone.
		/// </summary>
		/// <returns></returns>
		ICone CreateCone();

		/// <summary>
		/// Create a cone from its radius, base point and tip.
		/// </summary>
		/// <param name="radius"></param>
		/// <param name="basePoint"></param>
		/// <param name="tip"></param>
		/// <returns></returns>
		ICone CreateCone(int radius, IPointInt3D basePoint, IPointInt3D tip);

		/// <summary>
		/// Create a cylinder.
		/// </summary>
		/// <returns></returns>
		ICylinder CreateCylinder();

		/// <summary>
		/// Create a cylinder from its radius, bottom and top.
		/// </summary>
		/// <param name="radius"></param>
		/// <param name="bottom"></param>
		/// <param name="top"></param>
		/// <returns></returns>
		ICylinder CreateCylinder(int radius, IPointInt3D bottom, IPointInt3D top);

		/// <summary>
		/// Create a solid cylinder.
		/// </summary>
		/// <returns></returns>
		ISolidCylinder CreateSolidCylinder();

		/// <summary>
		/// Create a solid cylinder from its radius, bottom and top.
		/// </summary>
		/// <param name="radius"></param>
		/// <param name="bottom"></param>
		/// <param name="top"></param>
		/// <returns></returns>
		ISolidCylinder CreateSolidCylinder(int radius, IPointInt3D bottom, IPointInt3D top);

		/// <summary>
		/// Create a solid sphere.
		/// </summary>
		/// <returns></returns>
		ISolidSphere CreateSolidSphere();

		/// <summary>
		/// Create a solid sphere from its radius and center.
		/// </summary>
		/// <param name="radius"></param>
		/// <param name="center"></param>
		/// <returns></returns>
		ISolidSphere CreateSolidSphere(int radius, IPointInt3D center);
	}

	/// <summary>
	/// Factory for client and driver setup objects.
	/// </summary>
	public interface I3DSetupFactory
	{
		/// <summary>
		/// Create a client.
		/// </summary>
		/// <returns></returns>
		IClient CreateClient();

		/// <summary>
		/// Create driver information.
		/// </summary>
		/// <returns></returns>
		IDriverInfo CreateDriverInfo();

		/// <summary>
		/// Create driver information with the given alpha settings.
		/// </summary>
		/// <param name="AlphaBlend_"></param>
		/// <param name="AlphaMask_"></param>
		/// <returns></returns>
		IDriverInfo CreateDriverInfo(bool AlphaBlend_, bool AlphaMask_);

		/// <summary>
		/// Create driver information with the given maximum size.
		/// </summary>
		/// <param name="MaxWidth_"></param>
		/// <param name="MaxHeight_"></param>
		/// <returns></returns>
		IDriverInfo CreateDriverInfo(int MaxWidth_, int MaxHeight_);

		/// <summary>
		/// Create driver information with the given maximum size and bit depth.
		/// </summary>
		/// <param name="MaxWidth_"></param>
		/// <param name="MaxHeight_"></param>
		/// <param name="BitDepth_"></param>
		/// <returns></returns>
		IDriverInfo CreateDriverInfo(int MaxWidth_, int MaxHeight_, int BitDepth_);

		/// <summary>
		/// Create driver information with the given maximum size and alpha settings.
		/// </summary>
		/// <param name="MaxWidth_"></param>
		/// <param name="MaxHeight_"></param>
		/// <param name="AlphaBlend_"></param>
		/// <param name="AlphaMask_"></param>
		/// <returns></returns>
		IDriverInfo CreateDriverInfo(int MaxWidth_, int MaxHeight_, bool AlphaBlend_, bool AlphaMask_);

		/// <summary>
		/// Create driver information with the given maximum size, alpha settings and bit depth.
		/// </summary>
		/// <param name="MaxWidth_"></param>
		/// <param name="MaxHeight_"></param>
		/// <param name="AlphaBlend_"></param>
		/// <param name="AlphaMask_"></param>
		/// <param name="BitDepth_"></param>
		/// <returns></returns>
		IDriverInfo CreateDriverInfo(int MaxWidth_, int MaxHeight_, bool AlphaBlend_, bool AlphaMask_, int BitDepth_);
	}

	/// <summary>
	/// Factory for workspace objects such as cameras, lights, scenes and voxel spaces.
	/// </summary>
	public interface I3DWorkspaceFactory
	{
		/// <summary>
		/// Create a camera.
		/// </summary>
		/// <returns></returns>
		ICamera CreateCamera();

		/// <summary>
		/// Create a dynamic image.
		/// </summary>
		/// <returns></returns>
		IDynamicImage CreateDynamicImage();

		/// <summary>
		/// Create a dynamic image with the given manipulators.
		/// </summary>
		/// <param name="manipulators"></param>
		/// <returns></returns>
		IDynamicImage CreateDynamicImage(ArrayList manipulators);

		/// <summary>
		/// Create a dynamic image copied from another one.
		/// </summary>
		/// <param name="AnotherImage"></param>
		/// <returns></returns>
		IDynamicImage CreateDynamicImage(IDynamicImage AnotherImage);

		/// <summary>
		/// Create a dynamic image from a source image.
		/// </summary>
		/// <param name="srcImage"></param>
		/// <returns></returns>
		IDynamicImage CreateDynamicImage(IImage srcImage);

		/// <summary>
		/// Create a dynamic image from a source image and area.
		/// </summary>
		/// <param name="srcImage"></param>
		/// <param name="srcArea"></param>
		/// <returns></returns>
		IDynamicImage CreateDynamicImage(IImage srcImage, IRect2D srcArea);

		/// <summary>
		/// Create a dynamic image from a source image, area and manipulators.
		/// </summary>
		/// <param name="srcImage"></param>
		/// <param name="srcArea"></param>
		/// <param name="manipulators"></param>
		/// <returns></returns>
		IDynamicImage CreateDynamicImage(IImage srcImage, IRect2D srcArea, ArrayList manipulators);

		/// <summary>
		/// Create an image background item.
		/// </summary>
		/// <returns></returns>
		IImageBackgroundItem CreateImageBackgroundItem();

		/// <summary>
		/// Create an image background item for the given image.
		/// </summary>
		/// <param name="image"></param>
		/// <returns></returns>
		IImageBackgroundItem CreateImageBackgroundItem(IDynamicImage image);

		/// <summary>
		/// Create an image background item for the given image and destination area.
		/// </summary>
		/// <param name="image"></param>
		/// <param name="destArea"></param>
		/// <returns></returns>
		IImageBackgroundItem CreateImageBackgroundItem(IDynamicImage image, IRect2D destArea);

		/// <summary>
		/// Create image data.
		/// </summary>
		/// <returns></returns>
		IImageData CreateImageData();

		/// <summary>
		/// Create a light.
		/// </summary>
		/// <returns></returns>
		ILight CreateLight();

		/// <summary>
		/// Create a picked object.
		/// </summary>
		/// <returns></returns>
		IPickedObject CreatePickedObject();

		/// <summary>
		/// Create a picked object at the given client position.
		/// </summary>
		/// <param name="client"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		IPickedObject CreatePickedObject(IClient client, int x, int y);

		/// <summary>
		/// Create a scene.
		/// </summary>
		/// <returns></returns>
		IScene CreateScene();

		/// <summary>
		/// Create a transparent background.
		/// </summary>
		/// <returns></returns>
		ITransparentBackground CreateTransparentBackground();

		/// <summary>
		/// Create a VPixelCube.
		/// </summary>
		/// <returns></returns>
		IVPixelCube CreateVPixelCube();

		/// <summary>
		/// Create a VPixelCube for the given VSpace.
		/// </summary>
		/// <param name="vspace"></param>
		/// <returns></returns>
		IVPixelCube CreateVPixelCube(IVSpace vspace);

		/// <summary>
		/// Create a VSpace.
		/// </summary>
		/// <returns></returns>
		IVSpace CreateVSpace();

		/// <summary>
		/// Create a VSpace with the given dimensions and reservation factor.
		/// </summary>
		/// <param name="dimensions"></param>
		/// <param name="reservationFactor"></param>
		/// <returns></returns>
		IVSpace CreateVSpace(IPointInt3D dimensions, int reservationFactor);

		/// <summary>
		/// Create a VSpace with the given dimensions, attributes and reservation factor.
		/// </summary>
		/// <param name="dimensions"></param>
		/// <param name="attributes"></param>
		/// <param name="reservationFactor"></param>
		/// <returns></returns>
		IVSpace CreateVSpace(IPointInt3D dimensions, IAttributesList attributes, int reservationFactor);

		/// <summary>
		/// Create a polyline.
		/// </summary>
		/// <returns></returns>
		IPolyline CreatePolyline();

		/// <summary>
		/// Create a polyline geometry.
		/// </summary>
		/// <returns></returns>
		IPolylineGeometry CreatePolylineGeometry();

		/// <summary>
		/// Create a polyline part.
		/// </summary>
		/// <returns></returns>
		IPolylinePart CreatePolylinePart();
	}
}
