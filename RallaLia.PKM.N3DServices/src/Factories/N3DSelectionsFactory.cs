/*
 * Builds the engine's cone, cylinder, solid cylinder and solid sphere selection shapes and wraps
 * each in its proxy. The parameterless overloads use the engine's default shapes. The others
 * unwrap the given points, which must be the N3DServices point proxies, and pass the radius and
 * the points on unchecked.
 */
using Quaranor.Selection;

using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.Quaranor.Selections;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices.N3DProxies;
using RallaLia.PKM.N3DServices.Source.Proxies.Quaranor.Selections;

namespace RallaLia.PKM.N3DServices.Factories
{
	/// <summary>
	/// This class produces N3DServices wrappers (proxies) for the engine's voxel selection shapes.
	/// </summary>
	class N3DSelectionsFactory : I3DSelectionsFactory
	{
		/// <summary>
		/// Message of every failed type check below.
		/// </summary>
		private static readonly string UnsupportedTypeMessage = "Unsupported type";

		public ICone CreateCone()
		{
			return new ConeProxy(new Cone());
		}

		public ICone CreateCone(int radius, IPointInt3D basePoint, IPointInt3D tip)
		{
			// Both points are checked before either is unwrapped. Null fails the is test just like
			// a foreign implementation, so the unwrapping casts never yield null.
			Precondition.Check((basePoint is PointInt3DProxy) && (tip is PointInt3DProxy), UnsupportedTypeMessage);
			return new ConeProxy(new Cone(radius, (basePoint as PointInt3DProxy).WrappedObject, (tip as PointInt3DProxy).WrappedObject));
		}

		public ICylinder CreateCylinder()
		{
			return new CylinderProxy(new Cylinder());
		}

		public ICylinder CreateCylinder(int radius, IPointInt3D bottom, IPointInt3D top)
		{
			Precondition.Check((bottom is PointInt3DProxy) && (top is PointInt3DProxy), UnsupportedTypeMessage);
			return new CylinderProxy(new Cylinder(radius, (bottom as PointInt3DProxy).WrappedObject, (top as PointInt3DProxy).WrappedObject));
		}

		public ISolidCylinder CreateSolidCylinder()
		{
			return new SolidCylinderProxy(new SolidCylinder());
		}

		public ISolidCylinder CreateSolidCylinder(int radius, IPointInt3D bottom, IPointInt3D top)
		{
			Precondition.Check((bottom is PointInt3DProxy) && (top is PointInt3DProxy), UnsupportedTypeMessage);
			return new SolidCylinderProxy(new SolidCylinder(radius, (bottom as PointInt3DProxy).WrappedObject, (top as PointInt3DProxy).WrappedObject));
		}

		public ISolidSphere CreateSolidSphere()
		{
			return new SolidSphereProxy(new SolidSphere());
		}

		public ISolidSphere CreateSolidSphere(int radius, IPointInt3D center)
		{
			Precondition.Check(center is PointInt3DProxy, UnsupportedTypeMessage);
			return new SolidSphereProxy(new SolidSphere(radius, (center as PointInt3DProxy).WrappedObject));
		}
	}
}
