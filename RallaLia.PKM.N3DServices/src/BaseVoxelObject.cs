namespace RallaLia.PKM.N3DServices
{
	using System;
	using System.Collections;
	using RallaLia.Extensibility.KnowledgeObject.Clipping;
	using RallaLia.Extensibility.N3D;
	using RallaLia.Extensibility.N3DServices;
	using RallaLia.PKM.Diagnostics;
	using RallaLia.PKM.N3DServices.N3DProxies;
	using Quaranor;

	/// <summary>
	/// A workspace object drawn from one pixel cube of a <see cref="ModelData"/>. Transforms, scale,
	/// material, clip planes and colours go straight to the wrapped cube; highlighting swaps the
	/// cube's material for <see cref="HighlightMaterial"/>.
	/// </summary>
	public class BaseVoxelObject : IWorkspaceObject, IDisposable, IVoxelPixelCubeAccess
	{
		/// <summary>
		/// Colour an object is highlighted in until HighlightColor is set.
		/// </summary>
		protected static readonly System.Drawing.Color DefaultHighlightColor = System.Drawing.Color.Yellow;

		/// <summary>
		/// Opacity of the highlight colour laid over the object.
		/// </summary>
		protected const double DefaultHighlightTransparency = 0.5d;

		/// <summary>
		/// The material a highlighted object is drawn with. Files that store highlighting as a
		/// material are recognised by comparing with it.
		/// </summary>
		public static readonly IVPCMaterial HighlightMaterial = N3DFactory.PrimitivesFactory.CreateVPCMaterial(0.5d, 1.0d, 0.8d, 10d);

		protected VPixelCube m_VPC;
		private IModelData m_ModelData;
		private string m_Name = string.Empty;
		private bool m_BeingSetup;
		private bool m_Highlighted;
		private System.Drawing.Color m_BaseHighlightColor = DefaultHighlightColor;
		private IVPCMaterial m_MaterialBeforeHighlight;

		/// <summary>
		/// Initializes a new instance from the pixel cube of the model data.
		/// </summary>
		public BaseVoxelObject(IModelData modelData)
		{
			Precondition.ArgumentNotNull(modelData, "modelData");
			Precondition.Argument(modelData is ModelData, "Invalid ModelData argument.");
			m_ModelData = modelData;
			m_VPC = (modelData as ModelData).Vpc;
		}

		/// <summary>
		/// Initializes a new instance that has no model data yet; <see cref="SetModelData"/> gives it one.
		/// </summary>
		protected BaseVoxelObject()
		{
		}

		/// <summary>
		/// The model data the pixel cube comes from.
		/// </summary>
		protected IModelData ModelData
		{
			get { return m_ModelData; }
		}

		/// <summary>
		/// True between <see cref="BeginSetup"/> and <see cref="EndSetup"/>; transform changes made
		/// then are set-up, not moves.
		/// </summary>
		public bool BeingSetup
		{
			get { return m_BeingSetup; }
		}

		/// <summary>
		/// The engine pixel cube drawn for this object.
		/// </summary>
		public VPixelCube Vpc
		{
			get { return m_VPC; }
		}

		private VPixelCubeProxy VpcProxy
		{
			get
			{
				Invariant.ObjectNotNull(m_VPC, "m_VPC");
				return new VPixelCubeProxy(m_VPC);
			}
		}

		public virtual string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public virtual bool Visible
		{
			get { return VpcProxy.Visibility; }
			set { VpcProxy.Visibility = value; }
		}

		public virtual System.Drawing.Color HighlightColor
		{
			set { m_BaseHighlightColor = value; }
		}

		/// <summary>
		/// Highlighting keeps the object's own material and draws it with the highlight material;
		/// taking the highlight off gives the kept material back.
		/// </summary>
		public virtual bool Highlighted
		{
			get { return m_Highlighted; }
			set
			{
				if (value == m_Highlighted)
				{
					return;
				}

				if (value)
				{
					m_MaterialBeforeHighlight = VpcProxy.Material;
					VpcProxy.Material = HighlightMaterial;
				}
				else
				{
					VpcProxy.Material = m_MaterialBeforeHighlight;
					m_MaterialBeforeHighlight = null;
				}

				m_Highlighted = value;
			}
		}

		/// <summary>
		/// A copy of the world transform; changing it does not move the object.
		/// </summary>
		public IMatrix4x4 WorldTransform
		{
			get
			{
				Invariant.ObjectNotNull(m_VPC, "m_VPC");
				return new Matrix4x4Proxy(m_VPC.TransformationMatrix);
			}
		}

		public IPoint3D Location
		{
			get { return VpcProxy.Location; }
		}

		public virtual ICubeInt3D BoundingBox
		{
			get { return Size; }
		}

		/// <summary>
		/// The voxels of all parts of the cube.
		/// </summary>
		public virtual int VoxelCount
		{
			get
			{
				int count = 0;
				foreach (PartDescriptor descriptor in m_VPC.ComputePartsDescriptors())
				{
					count += descriptor.VoxelCount;
				}
				return count;
			}
		}

		public IVPCMaterial Material
		{
			get { return VpcProxy.Material; }
			set { VpcProxy.Material = value; }
		}

		/// <summary>
		/// A painted object is drawn in <see cref="PaintColor"/> alone instead of its own colours.
		/// </summary>
		public bool Painted
		{
			get { return VpcProxy.ConstantColoring; }
			set { VpcProxy.ConstantColoring = value; }
		}

		public IColor PaintColor
		{
			get { return VpcProxy.ConstantDiffuseColor; }
			set { VpcProxy.ConstantDiffuseColor = value; }
		}

		public IPoint3D LocalScale
		{
			get { return VpcProxy.LocalScale; }
			set { VpcProxy.LocalScale = value; }
		}

		public bool HighlightBoundingBox
		{
			get { return VpcProxy.HighlightBoundingBox; }
			set { VpcProxy.HighlightBoundingBox = value; }
		}

		public IColor BoundingBoxColor
		{
			get { return VpcProxy.BoundingBoxColor; }
			set { VpcProxy.BoundingBoxColor = value; }
		}

		public ICubeInt3D Size
		{
			get { return VpcProxy.Size; }
		}

		public void DeleteAllClipPlanes()
		{
			VpcProxy.DeleteAllClipPlanes();
		}

		/// <summary>
		/// Adds the plane in world coordinates (normal and distance).
		/// </summary>
		public bool AddClippingPlane(IClipPlane clipPlane)
		{
			Precondition.ArgumentNotNull(clipPlane, "clipPlane");
			IPoint3D normal = clipPlane.NormalVector;
			VpcProxy.AddWorldSpaceClipPlane((float)normal.X, (float)normal.Y, (float)normal.Z, clipPlane.DValue);
			return true;
		}

		/// <summary>
		/// Places the object; <paramref name="fireEvent"/> is for subclasses that announce moves.
		/// </summary>
		public virtual void SetWorldTransform(IMatrix4x4 newTransform, bool fireEvent)
		{
			Precondition.Check(newTransform is Matrix4x4Proxy, "Unsupported type");
			Invariant.ObjectNotNull(m_VPC, "m_VPC");
			m_VPC.TransformationMatrix = (newTransform as Matrix4x4Proxy).WrappedObject;
		}

		/// <summary>
		/// Adds the relative transform to the current world transform and places the object there.
		/// </summary>
		public virtual void AddWorldTransform(IMatrix4x4 relativeTransform, bool fireEvent)
		{
			Precondition.ArgumentNotNull(relativeTransform, "relativeTransform");
			IMatrix4x4 newTransform = WorldTransform;
			newTransform.AddTransform(relativeTransform);
			SetWorldTransform(newTransform, fireEvent);
		}

		public void BeginSetup()
		{
			m_BeingSetup = true;
		}

		public void EndSetup()
		{
			m_BeingSetup = false;
		}

		/// <summary>
		/// Takes the pixel cube of other model data; the model data stays with its manager.
		/// </summary>
		public virtual void SetModelData(IModelData modelData)
		{
			Precondition.ArgumentNotNull(modelData, "modelData");
			Precondition.Argument(modelData is ModelData, "Invalid ModelData argument.");
			m_ModelData = modelData;
			m_VPC = (modelData as ModelData).Vpc;
		}

		/// <summary>
		/// Lets go of the pixel cube; the model data that owns it is not disposed.
		/// </summary>
		public virtual void Dispose()
		{
			m_VPC = null;
			m_ModelData = null;
		}

		/// <summary>
		/// The engine colour of <paramref name="color"/> with the default highlight opacity as alpha.
		/// </summary>
		protected static Quaranor.Color ApplyDefaultTransparency(System.Drawing.Color color)
		{
			Quaranor.Color result = new Quaranor.Color(color.R, color.G, color.B);
			result.Alpha = (int)(255 * DefaultHighlightTransparency);
			return result;
		}
	}

	/// <summary>
	/// Stands for a part in the workspace while its geometry is still being read, so the part shows
	/// as soon as loading starts.
	/// </summary>
	public class ProgressiveLoadingVoxelObject : BaseVoxelObject
	{
		public ProgressiveLoadingVoxelObject(IModelData modelData)
			: base(modelData)
		{
			Name = modelData.ID;
		}
	}
}
