/*
 * VPixelCube is a Transformable that wraps a VSpace voxel volume and keeps its display state:
 * material, light procedure, intensity thresholds, overlay and constant colors, visibility, an
 * optional highlight bounding box, screen location and a native clip-plane handle. Most public
 * properties forward to internal _get and _set methods that read or write one backing field. Size
 * and GetScalingMaximum are derived from the VSpace extents, while Location reads and rewrites the
 * translation of the transformation matrix. Both Dispose paths end in Finalizer, which releases
 * the native clip planes, and then in the base Dispose. The bounding box is rebuilt from the
 * VSpace size whenever highlighting is switched on.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;

namespace Quaranor
{
	public partial class VPixelCube : Transformable
	{
		/// <summary>
		/// The voxel volume behind this cube; Size, HasLayers, HasIntensities, SSExtents,
		/// GetScalingMaximum and the bounding box all read it, so they throw a
		/// NullReferenceException while it is null.
		/// </summary>
		private VSpace m_vspace;

		private string m_vspaceLink;

		/// <summary>
		/// Native clip-plane handle; DeleteAllClipPlanes passes it to qym, and Finalizer releases
		/// it and sets it to null.
		/// </summary>
		private unsafe NativeInterop.ClipPlaneHandle* m_ClipPlanes;

		private BoundingBox3 m_ClippingCube;

		private Point3D m_ScreenLocation;

		private Color m_ConstantDiffuseColor;

		private bool m_ConstantColoring;

		/// <summary>
		/// Both thresholds are stored exactly as given, and neither setter compares the minimum
		/// with the maximum; the byte type alone limits them to 0 through 255.
		/// </summary>
		private byte m_IntensityThresholdMinimum;

		private byte m_IntensityThresholdMaximum;

		private VPCMaterial m_Material;

		private unsafe Utilities.AttributeStorage* m_overlayColorStorage;

		/// <summary>
		/// RemoveOverlayColor resets this to 0.0 together with the overlay color and the flag.
		/// </summary>
		private double m_overlayOpacity;

		/// <summary>
		/// SetCustomColor stores the caller's pointer itself, not a copy of the storage it points
		/// to.
		/// </summary>
		private unsafe Utilities.AttributeStorage* m_colorStorage;

		private bool m_useOverlayColor;

		private Color m_overlayColor;

		/// <summary>
		/// Held as an int and cast to and from LightProcedureId, so any int value, named or not,
		/// round-trips unchanged.
		/// </summary>
		private int m_LightProcedure;

		private bool m_inFrontOfCamera;

		private bool m_Visibility;

		/// <summary>
		/// Written by InvisibilityThreshold and read by InvisibleLayers and HasInvisibleLayers,
		/// which treats any nonzero value as true.
		/// </summary>
		private int m_lInvisible_Layers;

		private int m_GroupID;

		/// <summary>
		/// Null means highlighting is off; HighlightBoundingBox_set replaces it, and
		/// BoundingBoxGeometry_get returns null while it is absent.
		/// </summary>
		private BoundingBox m_BoundingBox;

		/// <summary>
		/// Kept even when no box exists, so a box created later by HighlightBoundingBox_set starts
		/// in this color.
		/// </summary>
		private Color m_BoundingBoxColor;

		private bool m_transparent;

		/// <summary>
		/// dontCollectMe copies an instance's m_DontCollectMeSource into this field, which all
		/// instances share, so the most recent call wins.
		/// </summary>
		internal static ulong s_DontCollectMeTarget;

		internal ulong m_DontCollectMeSource;

		/// <summary>
		/// The managed path runs DisposeManaged and the finalizer path runs DisposeUnmanaged, and
		/// both end in Finalizer(true); the finally blocks make base.Dispose still run with the
		/// matching flag if that release throws.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		[SecuritySafeCritical]
		protected unsafe override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.DisposeManaged();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				try
				{
					this.DisposeUnmanaged();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}

		static VPixelCube()
		{
		}

		/// <summary>
		/// The handle is passed to qym but is neither freed nor cleared here, so Finalizer still
		/// releases it later.
		/// </summary>
		[SecuritySafeCritical]
		public unsafe void DeleteAllClipPlanes()
		{
			Module1.qym(this.m_ClipPlanes);
		}

		[SecurityCritical]
		internal unsafe void SetCustomColor(Utilities.AttributeStorage* storage)
		{
			this.m_colorStorage = storage;
		}

		[SecuritySafeCritical]
		[return: MarshalAs(UnmanagedType.U1)]
		public bool HasInvisibleLayers()
		{
			// Any nonzero count makes this true, negatives included: -1 gives true, and only 0
			// gives false.
			uint num = (this.m_lInvisible_Layers != 0) ? 1U : 0U;
			return num != 0U;
		}

		[SecuritySafeCritical]
		[return: MarshalAs(UnmanagedType.U1)]
		private bool CheckIfHasMaterial()
		{
			uint num;
			// The result is false only when all five properties equal these literals exactly;
			// floating-point equality is exact, so an ambient computed as 0.3 - 0.2
			// (0.09999999999999998) already makes it true.
			if (this.m_Material.Ambient_get() == 0.1 && this.m_Material.Diffuse_get() == 0.9 && this.m_Material.Specular_get() == 0.4 && this.m_Material.HighlightSize_get() == 50.0 && this.m_Material.IndexOfRefraction_get() == 1.0)
			{
				num = 0U;
			}
			else
			{
				num = 1U;
			}
			return num != 0U;
		}

		public Matrix4x4 GetWorldTransform()
		{
			return this.TransformationMatrix_get();
		}

		public void RemoveOverlayColor()
		{
			// Clears the overlay color, opacity and flag together, so UseOverlayColor,
			// OverlayColor and OverlayOpacity all read back their cleared values.
			Color color = new Color(0, 0, 0);
			this.m_overlayColor = color;
			this.m_overlayOpacity = 0.0;
			this.m_useOverlayColor = false;
		}

		/// <summary>
		/// Forwards only layerToPartMap and action to the two-argument DetachParts overload.
		/// </summary>
		public IList DetachParts(IDictionary layerToPartMap, DetachActionType action, IDictionary partsDescriptors, PointInt3D baseOffset)
		{
			return this.DetachParts(layerToPartMap, action);
		}

		public static VPixelCube CreateGuide(CubeInt3D dimensions, Color color)
		{
			// Dimensions and color go by ref to VSpace.CreateGuide, and the returned volume is
			// passed to the VPixelCube constructor.
			VPixelCube result = new VPixelCube(VSpace.CreateGuide(ref dimensions, ref color));
			return result;
		}

		[SecuritySafeCritical]
		internal int InvisibleLayers_get()
		{
			return this.m_lInvisible_Layers;
		}

		[SecuritySafeCritical]
		internal void InvisibilityThreshold_set(int value)
		{
			this.m_lInvisible_Layers = value;
		}

		[SecuritySafeCritical]
		internal Point3D ScreenLocation_get()
		{
			return this.m_ScreenLocation;
		}

		[SecuritySafeCritical]
		internal void ScreenLocation_set(Point3D value)
		{
			this.m_ScreenLocation = value;
		}

		[SecuritySafeCritical]
		[return: MarshalAs(UnmanagedType.U1)]
		internal bool HasLayers_get()
		{
			return this.m_vspace.HasLayers();
		}

		[SecuritySafeCritical]
		[return: MarshalAs(UnmanagedType.U1)]
		internal bool HasIntensities_get()
		{
			return this.m_vspace.HasIntensities();
		}

		/// <summary>
		/// Each axis spans max - min + 1 voxels, counting both ends, multiplied by the world scale:
		/// with min X 0, max X 9 and scale X 0.5, num is 1, num2 is 10 and the X size is 5.0.
		/// </summary>
		[SecuritySafeCritical]
		internal Point3D Size_get()
		{
			Point3D worldScale = this.WorldScale_get();
			CubeInt3D cubeInt3D = this.m_vspace.Size_get();
			PointInt3D pointInt3D = cubeInt3D.MaxPoint_get();
			PointInt3D pointInt3D2 = cubeInt3D.MinPoint_get();
			Point3D result = default(Point3D);
			double num = (double)(1 - pointInt3D2.X_get());
			double num2 = (double)pointInt3D.X_get() + num;
			double num3 = (double)(1 - pointInt3D2.Y_get());
			double num4 = (double)pointInt3D.Y_get() + num3;
			double num5 = (double)(1 - pointInt3D2.Z_get());
			double num6 = (double)pointInt3D.Z_get() + num5;
			result.Set(worldScale.X_get() * num2, worldScale.Y_get() * num4, worldScale.Z_get() * num6);
			return result;
		}

		[SecuritySafeCritical]
		internal Rect2D SSExtents_get()
		{
			return this.m_vspace.SSExtents_get();
		}

		[SecuritySafeCritical]
		internal void LightProcedure_set(LightProcedureId value)
		{
			this.m_LightProcedure = (int)value;
		}

		[SecuritySafeCritical]
		internal LightProcedureId LightProcedure_get()
		{
			return (LightProcedureId)this.m_LightProcedure;
		}

		[SecuritySafeCritical]
		internal VPCMaterial Material_get()
		{
			return this.m_Material;
		}

		[SecuritySafeCritical]
		internal void Material_set(ref VPCMaterial value)
		{
			ref VPCMaterial material = ref this.m_Material;
			material = value;
		}

		[SecuritySafeCritical]
		[return: MarshalAs(UnmanagedType.U1)]
		internal bool Visibility_get()
		{
			return this.m_Visibility;
		}

		[SecuritySafeCritical]
		internal void Visibility_set([MarshalAs(UnmanagedType.U1)] bool value)
		{
			this.m_Visibility = value;
		}

		[SecuritySafeCritical]
		internal Point3D Location_get()
		{
			Matrix4x4 matrix4x = this.TransformationMatrix_get();
			return matrix4x.Translation_get();
		}

		[SecuritySafeCritical]
		internal void Location_set(ref Point3D value)
		{
			// AddTranslation gets the negated current translation and then the new value before
			// TransformationMatrix_set stores the result; if it sums offsets, a translation of
			// (2,3,4) with value (5,0,0) goes to (0,0,0) and then to (5,0,0), leaving the rest of
			// the matrix as it was.
			Matrix4x4 matrix4x = this.TransformationMatrix_get();
			Matrix4x4 matrix4x2 = this.TransformationMatrix_get();
			Point3D a = -matrix4x2.Translation_get();
			matrix4x.AddTranslation(a);
			matrix4x.AddTranslation(value.X_get(), value.Y_get(), value.Z_get());
			this.TransformationMatrix_set(matrix4x);
		}

		[SecuritySafeCritical]
		internal int GroupId_get()
		{
			return this.m_GroupID;
		}

		[SecuritySafeCritical]
		internal void GroupId_set(int value)
		{
			this.m_GroupID = value;
		}

		[SecuritySafeCritical]
		internal string VSpaceLink_get()
		{
			return this.m_vspaceLink;
		}

		[SecuritySafeCritical]
		[return: MarshalAs(UnmanagedType.U1)]
		internal bool ConstantColoring_get()
		{
			return this.m_ConstantColoring;
		}

		[SecuritySafeCritical]
		internal void ConstantColoring_set([MarshalAs(UnmanagedType.U1)] bool value)
		{
			this.m_ConstantColoring = value;
		}

		[SecuritySafeCritical]
		internal Color ConstantDiffuseColor_get()
		{
			return this.m_ConstantDiffuseColor;
		}

		[SecuritySafeCritical]
		internal void ConstantDiffuseColor_set(ref Color value)
		{
			ref Color color = ref this.m_ConstantDiffuseColor;
			color = value;
		}

		[SecuritySafeCritical]
		internal byte IntensityThresholdMaximum_get()
		{
			return this.m_IntensityThresholdMaximum;
		}

		/// <summary>
		/// The ref parameter is only read, so the caller's byte is not changed.
		/// </summary>
		[SecuritySafeCritical]
		internal void IntensityThresholdMaximum_set(ref byte value)
		{
			this.m_IntensityThresholdMaximum = value;
		}

		[SecuritySafeCritical]
		internal byte IntensityThresholdMinimum_get()
		{
			return this.m_IntensityThresholdMinimum;
		}

		[SecuritySafeCritical]
		internal void IntensityThresholdMinimum_set(ref byte value)
		{
			this.m_IntensityThresholdMinimum = value;
		}

		[SecuritySafeCritical]
		[return: MarshalAs(UnmanagedType.U1)]
		internal bool UseOverlayColor_get()
		{
			return this.m_useOverlayColor;
		}

		[SecuritySafeCritical]
		internal Color OverlayColor_get()
		{
			return this.m_overlayColor;
		}

		[SecuritySafeCritical]
		internal double OverlayOpacity_get()
		{
			return this.m_overlayOpacity;
		}

		[SecuritySafeCritical]
		internal VSpace VSpaceGeometry_get()
		{
			return this.m_vspace;
		}

		[SecuritySafeCritical]
		[return: MarshalAs(UnmanagedType.U1)]
		internal bool IsInFrontOfCamera_get()
		{
			return this.m_inFrontOfCamera;
		}

		[SecuritySafeCritical]
		internal void IsInFrontOfCamera_set([MarshalAs(UnmanagedType.U1)] bool value)
		{
			this.m_inFrontOfCamera = value;
		}

		[SecuritySafeCritical]
		internal Color BoundingBoxColor_get()
		{
			return this.m_BoundingBoxColor;
		}

		[SecuritySafeCritical]
		internal void BoundingBoxColor_set(Color color)
		{
			// The color is stored first, so it also applies to any box created later, and an
			// existing box is updated right away.
			this.m_BoundingBoxColor = color;
			BoundingBox boundingBox = this.m_BoundingBox;
			if (boundingBox != null)
			{
				boundingBox.BoundingBoxColor_set(this.m_BoundingBoxColor);
			}
		}

		[SecuritySafeCritical]
		[return: MarshalAs(UnmanagedType.U1)]
		internal bool HighlightBoundingBox_get()
		{
			return this.m_BoundingBox != null;
		}

		[SecuritySafeCritical]
		internal void HighlightBoundingBox_set([MarshalAs(UnmanagedType.U1)] bool TurnOn)
		{
			// Any current box is dropped first, so turning highlighting on again builds a new box
			// from the current VSpace size and color, and passing false leaves no box.
			this.m_BoundingBox = null;
			if (TurnOn)
			{
				CubeInt3D boundingBox = this.m_vspace.Size_get();
				this.m_BoundingBox = new BoundingBox(this.m_BoundingBoxColor, boundingBox);
			}
		}

		[SecuritySafeCritical]
		internal PolylineGeometry BoundingBoxGeometry_get()
		{
			BoundingBox boundingBox = this.m_BoundingBox;
			if (boundingBox != null)
			{
				return boundingBox.Geometry_get();
			}
			return null;
		}

		[SecuritySafeCritical]
		[return: MarshalAs(UnmanagedType.U1)]
		internal bool Transparent_get()
		{
			return this.m_transparent;
		}

		[SecuritySafeCritical]
		internal void Transparent_set([MarshalAs(UnmanagedType.U1)] bool value)
		{
			this.m_transparent = value;
		}

		[SecurityCritical]
		internal override DoubleVector3 GetScalingMaximum()
		{
			CubeInt3D cubeInt3D = this.m_vspace.Size_get();
			// Each axis allows at most 32767 divided by its voxel count, so count times scale
			// stays within 32767: a width of 100 gives 327.67. The division is done in double, so
			// a zero dimension gives positive infinity rather than an exception.
			double num = 32767.0 / (double)cubeInt3D.Width_get();
			CubeInt3D cubeInt3D2 = this.m_vspace.Size_get();
			double num2 = 32767.0 / (double)cubeInt3D2.Height_get();
			CubeInt3D cubeInt3D3 = this.m_vspace.Size_get();
			double num3 = 32767.0 / (double)cubeInt3D3.Depth_get();
			DoubleVector3 result;
			result.X = num;
			result.Y = num2;
			result.Z = num3;
			return result;
		}

		[SecuritySafeCritical]
		[return: MarshalAs(UnmanagedType.U1)]
		internal override bool Accept(TransformableVisitor v)
		{
			// Only visitors that implement IVisitorContract process the cube; any other visitor
			// gets true and the cube is left untouched.
			IVisitorContract visitorContract = v as IVisitorContract;
			if (visitorContract != null)
			{
				return visitorContract.Process(this);
			}
			return true;
		}

		[HandleProcessCorruptedStateExceptions]
		[SecuritySafeCritical]
		private unsafe void Finalizer([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Clip planes are released only when the handle is set; the pointer is then cleared,
			// so a second dispose releases nothing.
			NativeInterop.ClipPlaneHandle* clipPlanes = this.m_ClipPlanes;
			if (clipPlanes != null)
			{
				// qzc receives the handle before delete frees its memory; in the reverse order qzc
				// would be handed freed memory.
				Module1.qzc(clipPlanes);
				Module1.delete((void*)clipPlanes);
				this.m_ClipPlanes = null;
			}
		}

		internal void dontCollectMe()
		{
			VPixelCube.s_DontCollectMeTarget = this.m_DontCollectMeSource;
		}

		[SecuritySafeCritical]
		[HandleProcessCorruptedStateExceptions]
		private void DisposeManaged()
		{
			this.Finalizer(true);
		}

		[SecuritySafeCritical]
		[HandleProcessCorruptedStateExceptions]
		private void DisposeUnmanaged()
		{
			// The finalizer path also passes true, so the clip planes are released the same way on
			// both paths.
			this.Finalizer(true);
		}

		/// <summary>
		/// Read-only here; the same field is written through the separate write-only
		/// InvisibilityThreshold property.
		/// </summary>
		public int InvisibleLayers
		{
			[SecuritySafeCritical]
			get
			{
				return this.InvisibleLayers_get();
			}
		}

		public Point3D ScreenLocation
		{
			[SecuritySafeCritical]
			get
			{
				return this.ScreenLocation_get();
			}
			[SecuritySafeCritical]
			set
			{
				this.ScreenLocation_set(value);
			}
		}

		public bool IsInFrontOfCamera
		{
			[SecuritySafeCritical]
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.IsInFrontOfCamera_get();
			}
			[SecuritySafeCritical]
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.IsInFrontOfCamera_set(value);
			}
		}

		public bool HasLayers
		{
			[SecuritySafeCritical]
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.HasLayers_get();
			}
		}

		public bool HasIntensities
		{
			[SecuritySafeCritical]
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.HasIntensities_get();
			}
		}

		public Point3D Size
		{
			[SecuritySafeCritical]
			get
			{
				return this.Size_get();
			}
		}

		public LightProcedureId LightProcedure
		{
			[SecuritySafeCritical]
			get
			{
				return this.LightProcedure_get();
			}
			[SecuritySafeCritical]
			set
			{
				this.LightProcedure_set(value);
			}
		}

		public VPCMaterial Material
		{
			[SecuritySafeCritical]
			get
			{
				return this.Material_get();
			}
			[SecuritySafeCritical]
			set
			{
				this.Material_set(ref value);
			}
		}

		public bool Visibility
		{
			[SecuritySafeCritical]
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.Visibility_get();
			}
			[SecuritySafeCritical]
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.Visibility_set(value);
			}
		}

		public Point3D Location
		{
			[SecuritySafeCritical]
			get
			{
				return this.Location_get();
			}
			[SecuritySafeCritical]
			set
			{
				this.Location_set(ref value);
			}
		}

		public int GroupId
		{
			[SecuritySafeCritical]
			get
			{
				return this.GroupId_get();
			}
			[SecuritySafeCritical]
			set
			{
				this.GroupId_set(value);
			}
		}

		public int InvisibilityThreshold
		{
			[SecuritySafeCritical]
			set
			{
				this.InvisibilityThreshold_set(value);
			}
		}

		public bool ConstantColoring
		{
			[SecuritySafeCritical]
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.ConstantColoring_get();
			}
			[SecuritySafeCritical]
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.ConstantColoring_set(value);
			}
		}

		public Color ConstantDiffuseColor
		{
			[SecuritySafeCritical]
			get
			{
				return this.ConstantDiffuseColor_get();
			}
			[SecuritySafeCritical]
			set
			{
				this.ConstantDiffuseColor_set(ref value);
			}
		}

		public byte IntensityThresholdMaximum
		{
			[SecuritySafeCritical]
			get
			{
				return this.IntensityThresholdMaximum_get();
			}
			[SecuritySafeCritical]
			set
			{
				this.IntensityThresholdMaximum_set(ref value);
			}
		}

		public byte IntensityThresholdMinimum
		{
			[SecuritySafeCritical]
			get
			{
				return this.IntensityThresholdMinimum_get();
			}
			[SecuritySafeCritical]
			set
			{
				this.IntensityThresholdMinimum_set(ref value);
			}
		}

		public VSpace VSpaceGeometry
		{
			[SecuritySafeCritical]
			get
			{
				return this.VSpaceGeometry_get();
			}
			[SecuritySafeCritical]
			set
			{
				this.VSpaceGeometry_set(value);
			}
		}

		public string VSpaceLink
		{
			[SecuritySafeCritical]
			get
			{
				return this.VSpaceLink_get();
			}
		}

		public Color BoundingBoxColor
		{
			[SecuritySafeCritical]
			get
			{
				return this.BoundingBoxColor_get();
			}
			[SecuritySafeCritical]
			set
			{
				this.BoundingBoxColor_set(value);
			}
		}

		/// <summary>
		/// Reading reports whether a box exists; writing true always replaces the box, even if one
		/// is already shown.
		/// </summary>
		public bool HighlightBoundingBox
		{
			[SecuritySafeCritical]
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.HighlightBoundingBox_get();
			}
			[SecuritySafeCritical]
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.HighlightBoundingBox_set(value);
			}
		}

		public bool Transparent
		{
			[SecuritySafeCritical]
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.Transparent_get();
			}
			[SecuritySafeCritical]
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.Transparent_set(value);
			}
		}
	}
}
