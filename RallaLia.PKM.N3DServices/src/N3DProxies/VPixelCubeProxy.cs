/*
 * Wraps a Quaranor.VPixelCube behind the IVPixelCube interface, forwarding property reads and
 * writes and method calls to the wrapped object held by the ProxyBase. Interface-typed arguments
 * are checked to be the matching proxy class and unwrapped to their Quaranor objects before
 * forwarding. Quaranor results are wrapped in new proxies on the way out. Lists and dictionaries
 * are converted element by element in both directions, and GetCornerPoints derives eight box
 * corners from Location and the volume size.
 */
using System;
using System.Collections;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.N3DServices.N3DProxies
{
	/// <summary>
	/// Summary description for VPixelCubeProxy.
	/// </summary>
	internal class VPixelCubeProxy : ProxyBase<Quaranor.VPixelCube>, IVPixelCube
	{
		#region Methods Overriden

		/// <summary>
		/// Each explicit cast builds a new proxy, so casting the same Quaranor cube twice yields
		/// two distinct wrapper objects.
		/// </summary>
		public static explicit operator VPixelCubeProxy(Quaranor.VPixelCube m_WrappedObject)
		{
			return (new VPixelCubeProxy(m_WrappedObject));
		}

		#endregion

		#region Constructors

		public VPixelCubeProxy(Quaranor.VPixelCube m_WrappedObject) : base(m_WrappedObject)
		{			
			
		}

		#endregion

		#region IVPixelCube Members

		public bool ConstantColoring
		{
			set
			{
				m_WrappedObject.ConstantColoring = value;
			}
			get
			{
				return m_WrappedObject.ConstantColoring;
			}
		}

		public IColor ConstantDiffuseColor
		{
			set
			{
				// Only a ColorProxy carries a Quaranor color to unwrap; a null value or another
				// IColor implementation fails this check, and the same pattern guards the other
				// interface-typed setters and arguments below.
				Precondition.Check(value is ColorProxy, UnsupportedTypeMessage);
				m_WrappedObject.ConstantDiffuseColor = ((ColorProxy)value).WrappedObject;
			}
			get
			{
				// Each read wraps the current color in a new ColorProxy, so two reads compared by
				// reference are never equal.
				return (new ColorProxy(m_WrappedObject.ConstantDiffuseColor));
			}
		}

		public int GroupId
		{
			set
			{
				m_WrappedObject.GroupId = value;
			}
			get
			{
				return m_WrappedObject.GroupId;
			}
		}

		public bool HasIntensities
		{
			get
			{
				return m_WrappedObject.HasIntensities;
			}
		}

		public bool HasLayers
		{
			get
			{
				return m_WrappedObject.HasLayers;
			}
		}

		public string Id
		{
			get
			{
				return m_WrappedObject.Id;
			}
			set
			{
				m_WrappedObject.Id = value;
			}
		}

		/// <summary>
		/// Write-only: no getter is exposed for the threshold.
		/// </summary>
		public int InvisibilityThreshold
		{
			set
			{
				m_WrappedObject.InvisibilityThreshold = value;
			}
		}

		public int InvisibleLayers
		{
			get
			{
				return m_WrappedObject.InvisibleLayers;
			}
		}

		public bool IsInFrontOfCamera
		{
			set
			{
				m_WrappedObject.IsInFrontOfCamera = value;
			}
			get
			{
				return m_WrappedObject.IsInFrontOfCamera;
			}
		}

		public LightProcedureId LightProcedure
		{
			set
			{
				// The two LightProcedureId enums are converted by numeric value, so their members
				// must keep the same underlying numbers for both directions to round-trip.
				m_WrappedObject.LightProcedure = (Quaranor.LightProcedureId)value;
			}
			get
			{
				return (LightProcedureId)m_WrappedObject.LightProcedure;
			}
		}

		public IPoint3D Location
		{
			set
			{
				Precondition.Check(value is Point3DProxy, UnsupportedTypeMessage);
				m_WrappedObject.Location = ((Point3DProxy)value).WrappedObject;
			}
			get
			{
				// Each read builds a new Point3DProxy, while the setter hands the caller's
				// unwrapped Quaranor point to the cube.
				return (new Point3DProxy(m_WrappedObject.Location));
			}
		}

		public IVPCMaterial Material
		{
			set
			{
				Precondition.Check(value is VPCMaterialProxy, UnsupportedTypeMessage);
				m_WrappedObject.Material = ((VPCMaterialProxy)value).WrappedObject;
			}
			get
			{
				return (new VPCMaterialProxy(m_WrappedObject.Material));
			}
		}

		public IPoint3D LocalScale
		{
			set
			{
				Precondition.Check(value is Point3DProxy, UnsupportedTypeMessage);
				m_WrappedObject.LocalScale = ((Point3DProxy)value).WrappedObject;
			}
			get
			{
				return (new Point3DProxy(m_WrappedObject.LocalScale));
			}
		}

		public IPoint3D ScreenLocation 
		{
			get
			{				
				return (new Point3DProxy (m_WrappedObject.ScreenLocation));
			}
		}

		public ICubeInt3D Size
		{
			get
			{
				// Size is read through the wrapped cube's VSpaceGeometry, the same source
				// GetCornerPoints uses for its extents.
				return (new CubeInt3DProxy(m_WrappedObject.VSpaceGeometry.Size));
			}
		}

		public IMatrix4x4 TransformationMatrixLocal
		{
			set
			{
				Precondition.Check(value is Matrix4x4Proxy, UnsupportedTypeMessage);
				m_WrappedObject.TransformationMatrixLocal = ((Matrix4x4Proxy)value).WrappedObject;
			}
			get
			{
				return (new Matrix4x4Proxy(m_WrappedObject.TransformationMatrixLocal));
			}
		}

		public bool Transparent
		{
			set
			{
				m_WrappedObject.Transparent = value;
			}
			get
			{
				return m_WrappedObject.Transparent;
			}
		}

		public bool Visibility
		{
			set
			{
				m_WrappedObject.Visibility = value;
			}
			get
			{
				return m_WrappedObject.Visibility;
			}
		}

		public IVSpace VSpaceGeometry
		{
			set
			{
				// The value is cast straight to VSpaceProxy with no Precondition.Check, so another
				// IVSpace implementation raises InvalidCastException here.
				m_WrappedObject.VSpaceGeometry = ((VSpaceProxy)value).WrappedObject;
			}
			get
			{
				return (new VSpaceProxy(m_WrappedObject.VSpaceGeometry));
			}
		}

		public bool HighlightBoundingBox 
		{
			set 
			{
				m_WrappedObject.HighlightBoundingBox = value;
			}
			get 
			{
				return m_WrappedObject.HighlightBoundingBox;
			}
		}

		public IColor BoundingBoxColor
		{
			set 
			{
				Precondition.Check(value is ColorProxy, UnsupportedTypeMessage);
				m_WrappedObject.BoundingBoxColor = ((ColorProxy)value).WrappedObject;
			}
			get 
			{
				return (new ColorProxy(m_WrappedObject.BoundingBoxColor));
			}
		}

		public bool IsRelative 
		{
			set 
			{
				m_WrappedObject.IsRelative = value;
			}
			get 
			{
				return m_WrappedObject.IsRelative;
			}
		}
		
		public void AddClipPlane(float A, float B, float C, float D)
		{
			m_WrappedObject.AddClipPlane(A, B, C, D);
		}
		
		public void AddRotation(IPoint3D axis, double angleDeg)
		{
			Precondition.Check(axis is Point3DProxy, UnsupportedTypeMessage);
			m_WrappedObject.AddRotation(((Point3DProxy)axis).WrappedObject, angleDeg);
		}
		
		public void AddScaling(IPoint3D scale)
		{
			Precondition.Check(scale is Point3DProxy, UnsupportedTypeMessage);
			m_WrappedObject.AddScaling(((Point3DProxy)scale).WrappedObject);
		}
		
		public void AddTransform(IMatrix4x4 transform)
		{
			Precondition.Check(transform is Matrix4x4Proxy, UnsupportedTypeMessage);
			m_WrappedObject.AddTransform(((Matrix4x4Proxy)transform).WrappedObject);
		}
		
		public void AddTranslation(IPoint3D delta)
		{
			Precondition.Check(delta is Point3DProxy, UnsupportedTypeMessage);
			m_WrappedObject.AddTranslation(((Point3DProxy)delta).WrappedObject);
		}
		
		public void AddWorldSpaceClipPlane(float A, float B, float C, float D)
		{
			m_WrappedObject.AddWorldSpaceClipPlane(A, B, C, D);
		}
		
		public IList ComputePartsDescriptors()
		{
			ArrayList descriptors = new ArrayList();
			// Each Quaranor descriptor is wrapped in a PartDescriptorProxy so callers see only
			// interface types; an empty result gives an empty list.
			foreach (Quaranor.PartDescriptor descriptor in m_WrappedObject.ComputePartsDescriptors())
			{
				descriptors.Add(new PartDescriptorProxy(descriptor));
			}
			return descriptors;
		}
		
		public void DeleteAllClipPlanes()
		{
			m_WrappedObject.DeleteAllClipPlanes();
		}
		
		public IList DetachParts(IDictionary layerToPartMap, DetachActionType action)
		{
			// The map goes through unchanged, the action enum is converted by numeric value, and
			// the returned Quaranor cubes are rewrapped by ConvertVPCProxyList.
			return ConvertVPCProxyList(m_WrappedObject.DetachParts(layerToPartMap, (Quaranor.DetachActionType)action));
		}
		
		public IList DetachParts(IDictionary layerToPartMap, DetachActionType action, IDictionary partsDescriptors, IPointInt3D baseOffset)
		{
			Precondition.ObjectNotNull(layerToPartMap, "layerToPartMap");
			Precondition.ObjectNotNull(partsDescriptors, "partsDescriptors");
			Precondition.Check(baseOffset is PointInt3DProxy, UnsupportedTypeMessage);
			
			// The caller's dictionary holds PartDescriptorProxy values but the wrapped DetachParts
			// needs Quaranor descriptors, so a new table with the same keys is filled with each
			// value unwrapped, leaving the caller's dictionary untouched.
			IDictionary descriptors = new Hashtable(partsDescriptors.Count);
			foreach (DictionaryEntry descriptor in partsDescriptors)
			{
				Invariant.Check(descriptor.Value is PartDescriptorProxy, UnsupportedTypeMessage);
				descriptors.Add(descriptor.Key, ((PartDescriptorProxy)descriptor.Value).WrappedObject);
			}

			// layerToPartMap goes through as given, while the offset is unwrapped from its
			// PointInt3DProxy and the resulting cubes are rewrapped as proxies.
			return ConvertVPCProxyList(m_WrappedObject.DetachParts(layerToPartMap, (Quaranor.DetachActionType)action, descriptors, ((PointInt3DProxy)baseOffset).WrappedObject));
		}
		
		public bool HasInvisibleLayers()
		{
			return m_WrappedObject.HasInvisibleLayers();
		}
		
		public bool InsideClipPlanes(int x, int y, int z)
		{
			return m_WrappedObject.InsideClipPlanes(x, y, z);
		}
		
		/// <summary>
		/// Only another VPixelCubeProxy can be merged, since its Quaranor cube is what the wrapped
		/// Merge receives.
		/// </summary>
		public void Merge(IVPixelCube other)
		{
			Precondition.Check(other is VPixelCubeProxy, UnsupportedTypeMessage);
			m_WrappedObject.Merge(((VPixelCubeProxy)other).WrappedObject);
		}
		
		public void MergeParts(IEnumerable parts)
		{
			ArrayList vpcList = new ArrayList();
			// All parts are unwrapped before the wrapped MergeParts runs, so an element that is
			// not a VPixelCubeProxy ends the loop before any merge begins; an empty sequence
			// passes an empty list.
			foreach (object obj in parts)
			{
				Precondition.Check(obj is VPixelCubeProxy, UnsupportedTypeMessage);
				vpcList.Add(((VPixelCubeProxy)obj).WrappedObject);
			}
			m_WrappedObject.MergeParts(vpcList);
		}

		public void SetCustomColor(IAttributeHandle newColorAttribute)
		{
			Precondition.Check(newColorAttribute is AttributeHandleProxy, UnsupportedTypeMessage);
			m_WrappedObject.SetCustomColor(((AttributeHandleProxy)newColorAttribute).WrappedObject);
		}
		
		public void SetLayersVisibility(IDictionary ids)
		{
			// The dictionary reaches the wrapped cube as given, with no conversion of keys or
			// values.
			m_WrappedObject.SetLayersVisibility(ids);
		}
		
		public void SetLayerVisibility(short id, bool visible)
		{
			m_WrappedObject.SetLayerVisibility(id, visible);
		}
		
		public void SetOverlayColor(IAttributeHandle newOverlayAttribute, double opacity)
		{
			Precondition.Check(newOverlayAttribute is AttributeHandleProxy, UnsupportedTypeMessage);
			m_WrappedObject.SetOverlayColor(((AttributeHandleProxy)newOverlayAttribute).WrappedObject, opacity);
		}

		public IVector4[] GetCornerPoints()
		{
			Precondition.ArgumentNotNull(m_WrappedObject, "m_WrappedObject");
			// The array's runtime type is Vector4Proxy[], so each factory result stored into it
			// must be a Vector4Proxy or the store throws ArrayTypeMismatchException.
			IVector4[] cornerPoints = new Vector4Proxy[8];

			// Corner indices encode direction by bit: bit 0 picks +X, bit 1 +Y and bit 2 +Z, each
			// offset by half the size from Location, with W set to 0. Example: Location (10, 20,
			// 30) and size 4×6×8 give corner 0 = (8, 17, 26) and corner 7 = (12, 23, 34).
			cornerPoints[0] = N3DFactory.PrimitivesFactory.CreateVector4(
				m_WrappedObject.Location.X - m_WrappedObject.VSpaceGeometry.Size.Width / 2,
				m_WrappedObject.Location.Y - m_WrappedObject.VSpaceGeometry.Size.Height / 2,
				m_WrappedObject.Location.Z - m_WrappedObject.VSpaceGeometry.Size.Depth / 2, 0);
			cornerPoints[1] = N3DFactory.PrimitivesFactory.CreateVector4(
				m_WrappedObject.Location.X + m_WrappedObject.VSpaceGeometry.Size.Width / 2,
				m_WrappedObject.Location.Y - m_WrappedObject.VSpaceGeometry.Size.Height / 2,
				m_WrappedObject.Location.Z - m_WrappedObject.VSpaceGeometry.Size.Depth / 2, 0);
			cornerPoints[2] = N3DFactory.PrimitivesFactory.CreateVector4(
				m_WrappedObject.Location.X - m_WrappedObject.VSpaceGeometry.Size.Width / 2,
				m_WrappedObject.Location.Y + m_WrappedObject.VSpaceGeometry.Size.Height / 2,
				m_WrappedObject.Location.Z - m_WrappedObject.VSpaceGeometry.Size.Depth / 2, 0);
			cornerPoints[3] = N3DFactory.PrimitivesFactory.CreateVector4(
				m_WrappedObject.Location.X + m_WrappedObject.VSpaceGeometry.Size.Width / 2,
				m_WrappedObject.Location.Y + m_WrappedObject.VSpaceGeometry.Size.Height / 2,
				m_WrappedObject.Location.Z - m_WrappedObject.VSpaceGeometry.Size.Depth / 2, 0);
			cornerPoints[4] = N3DFactory.PrimitivesFactory.CreateVector4(
				m_WrappedObject.Location.X - m_WrappedObject.VSpaceGeometry.Size.Width / 2,
				m_WrappedObject.Location.Y - m_WrappedObject.VSpaceGeometry.Size.Height / 2,
				m_WrappedObject.Location.Z + m_WrappedObject.VSpaceGeometry.Size.Depth / 2, 0);
			cornerPoints[5] = N3DFactory.PrimitivesFactory.CreateVector4(
				m_WrappedObject.Location.X + m_WrappedObject.VSpaceGeometry.Size.Width / 2,
				m_WrappedObject.Location.Y - m_WrappedObject.VSpaceGeometry.Size.Height / 2,
				m_WrappedObject.Location.Z + m_WrappedObject.VSpaceGeometry.Size.Depth / 2, 0);
			cornerPoints[6] = N3DFactory.PrimitivesFactory.CreateVector4(
				m_WrappedObject.Location.X - m_WrappedObject.VSpaceGeometry.Size.Width / 2,
				m_WrappedObject.Location.Y + m_WrappedObject.VSpaceGeometry.Size.Height / 2,
				m_WrappedObject.Location.Z + m_WrappedObject.VSpaceGeometry.Size.Depth / 2, 0);
			cornerPoints[7] = N3DFactory.PrimitivesFactory.CreateVector4(
				m_WrappedObject.Location.X + m_WrappedObject.VSpaceGeometry.Size.Width / 2,
				m_WrappedObject.Location.Y + m_WrappedObject.VSpaceGeometry.Size.Height / 2,
				m_WrappedObject.Location.Z + m_WrappedObject.VSpaceGeometry.Size.Depth / 2, 0);

			return cornerPoints;
		}

		#endregion

		#region Helper Methods

		/// <summary>
		/// Wraps each Quaranor cube from a DetachParts result in a new VPixelCubeProxy, keeping
		/// order; every element must be a Quaranor.VPixelCube or the cast throws, and an empty list
		/// gives an empty list.
		/// </summary>
		private IList ConvertVPCProxyList(IList vpcList)
		{
			Precondition.ObjectNotNull(vpcList, "vpcList");

			IList convertedList = new ArrayList(vpcList.Count);
			for (int index = 0; index < vpcList.Count; index++)
			{
				convertedList.Add(new VPixelCubeProxy((Quaranor.VPixelCube)vpcList[index]));
			}

			return convertedList;
		}

		#endregion
	}
}
