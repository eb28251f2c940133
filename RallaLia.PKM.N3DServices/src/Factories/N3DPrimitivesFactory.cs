/*
 * Wraps engine value types in proxies so callers work only with the extensibility interfaces.
 * Methods that take points build the engine object from the wrapped objects inside those proxies,
 * so they accept only this library's own proxy types. The class holds no state of its own beyond
 * the shared error message. Some overloads reuse others: the four-argument colour builds on the
 * three-argument one, and Clone builds on CreatePoint3D.
 */
using Quaranor;

using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.Quaranor;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices.N3DProxies;
using RallaLia.PKM.N3DServices.Source.Proxies.Quaranor;

namespace RallaLia.PKM.N3DServices.Factories
{
	/// <summary>
	/// This class produces N3DServices wrappers (proxies) for the engine's value types: points,
	/// rectangles, matrices, colours and materials. Every call returns a new proxy.
	/// </summary>
	class N3DPrimitivesFactory : I3DPrimitivesFactory
	{
		/// <summary>
		/// Message for every type check below; a failed check throws from Precondition.Check rather
		/// than returning null.
		/// </summary>
		private static readonly string UnsupportedTypeMessage = "Unsupported type";

		/// <summary>
		/// A new colour is opaque black.
		/// </summary>
		public IColor CreateColor()
		{
			return new ColorProxy(new Quaranor.Color(0, 0, 0));
		}

		public IColor CreateColor(int red, int green, int blue)
		{
			return new ColorProxy(new Quaranor.Color(red, green, blue));
		}

		public IColor CreateColor(int alpha, int red, int green, int blue)
		{
			// The colour is built opaque first and its alpha is then replaced through the proxy,
			// so callers give alpha in the same range the engine colour uses.
			IColor color = CreateColor(red, green, blue);
			color.Alpha = alpha;
			return color;
		}

		public ICube3D CreateCube3D()
		{
			return new Cube3DProxy(new Cube3D());
		}

		public ICube3D CreateCube3D(IPoint3D minPoint, IPoint3D maxPoint)
		{
			// Both corners must be Point3DProxy instances; a null corner also fails, because "is"
			// is false for null.
			Precondition.Check((minPoint is Point3DProxy) && (maxPoint is Point3DProxy), UnsupportedTypeMessage);
			return new Cube3DProxy(new Cube3D((minPoint as Point3DProxy).WrappedObject, (maxPoint as Point3DProxy).WrappedObject));
		}

		public ICubeInt3D CreateCubeInt3D()
		{
			return new CubeInt3DProxy(new CubeInt3D());
		}

		public ICubeInt3D CreateCubeInt3D(IPointInt3D minPoint, IPointInt3D maxPoint)
		{
			// Same rule as for the real-valued cube: both corners must be PointInt3DProxy
			// instances and neither may be null.
			Precondition.Check((minPoint is PointInt3DProxy) && (maxPoint is PointInt3DProxy), UnsupportedTypeMessage);
			return new CubeInt3DProxy(new CubeInt3D((minPoint as PointInt3DProxy).WrappedObject, (maxPoint as PointInt3DProxy).WrappedObject));
		}

		/// <summary>
		/// A new matrix is the identity, so it can be used as a transform at once.
		/// </summary>
		public IMatrix4x4 CreateMatrix4x4()
		{
			return new Matrix4x4Proxy(new Matrix4x4(Identity.identity));
		}

		public IPoint3D CreatePoint3D()
		{
			return new Point3DProxy(new Point3D());
		}

		public IPoint3D CreatePoint3D(double x, double y, double z)
		{
			return new Point3DProxy(new Point3D(x, y, z));
		}

		public IPointInt3D CreatePointInt3D()
		{
			return new PointInt3DProxy(new PointInt3D());
		}

		public IPointInt3D CreatePointInt3D(int x, int y, int z)
		{
			return new PointInt3DProxy(new PointInt3D(x, y, z));
		}

		public IRect2D CreateRect2D()
		{
			return new Rect2DProxy(new Rect2D());
		}

		public IRect2D CreateRect2D(IScreenPoint leftTop, IScreenPoint rightBottom)
		{
			// Both corners must be ScreenPointProxy instances, because the engine rectangle is
			// built from their wrapped screen points.
			Precondition.Check((leftTop is ScreenPointProxy) && (rightBottom is ScreenPointProxy), UnsupportedTypeMessage);
			return new Rect2DProxy(new Rect2D((leftTop as ScreenPointProxy).WrappedObject, (rightBottom as ScreenPointProxy).WrappedObject));
		}

		/// <summary>
		/// Width and height become inclusive corners: x=10, y=20, w=5, h=3 gives corners (10,20)
		/// and (14,22). A width of 0 puts the right corner at x-1.
		/// </summary>
		public IRect2D CreateRect2D(int x, int y, int w, int h)
		{
			// The engine rectangle is given by its inclusive corners.
			return new Rect2DProxy(new Rect2D(new ScreenPoint(x, y), new ScreenPoint(x + w - 1, y + h - 1)));
		}

		public IScreenPoint CreateScreenPoint()
		{
			return new ScreenPointProxy(new ScreenPoint());
		}

		public IScreenPoint CreateScreenPoint(int x, int y)
		{
			return new ScreenPointProxy(new ScreenPoint(x, y));
		}

		public IVector4 CreateVector4(double x, double y, double z, double w)
		{
			return new Vector4Proxy(new Vector4(x, y, z, w));
		}

		public IVPCMaterial CreateVPCMaterial()
		{
			return new VPCMaterialProxy(new VPCMaterial());
		}

		public IVPCMaterial CreateVPCMaterial(double ambient, double diffuse, double specular, double inverseHighlightSize)
		{
			return new VPCMaterialProxy(new VPCMaterial(ambient, diffuse, specular, inverseHighlightSize));
		}

		public IDimensions3D CreateDimensions3D()
		{
			return new Dimensions3DProxy(new Dimensions3D());
		}

		public IDimensions3D CreateDimensions3D(int width, int height, int depth)
		{
			// Only the sizes are given; the corner is a default PointInt3D.
			return new Dimensions3DProxy(new Dimensions3D(new PointInt3D(), width, height, depth));
		}

		/// <summary>
		/// Copies the point into a new proxy, so changing the copy leaves the original as it was.
		/// </summary>
		public IPoint3D Clone(IPoint3D point3D)
		{
			Precondition.ArgumentNotNull(point3D, "point3D");
			// Reads the coordinates through the interface, so unlike the methods above it accepts
			// any IPoint3D implementation, not just a proxy.
			return CreatePoint3D(point3D.X, point3D.Y, point3D.Z);
		}
	}
}
