// Stand-in for the engine's pixel cube (VPixelCube.cs wraps it through native pointers): a
// transformable that shows a voxel space. It keeps what callers set (space, material, colours,
// visibility, clip planes, flags) and hands it back; nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Quaranor
{
	public class VPixelCube : Transformable
	{
		private VSpace m_vspace;
		private string m_vspaceLink;
		private readonly List<double[]> m_ClipPlanes = new List<double[]>();

		public VPixelCube()
		{
			Material = new VPCMaterial(0.1, 0.9, 0.4, 50.0);
			Visibility = true;
			ConstantDiffuseColor = new Color(255, 255, 255);
			BoundingBoxColor = new Color(255, 255, 255);
			LightProcedure = LightProcedureId.DIFFSPECANDSHAD;
		}

		public VPixelCube(VSpace vspace)
			: this()
		{
			m_vspace = vspace;
		}

		public VSpace VSpaceGeometry
		{
			get { return m_vspace; }
			set { VSpaceGeometry_set(value); }
		}

		internal VSpace VSpaceGeometry_get()
		{
			return m_vspace;
		}

		internal void VSpaceGeometry_set(VSpace vspace)
		{
			m_vspace = vspace;
		}

		/// <summary>
		/// Name of the file the voxel space is kept in: the one it was loaded from, else the
		/// space's file name.
		/// </summary>
		public string VSpaceLink
		{
			get { return VSpaceLink_get(); }
		}

		internal string VSpaceLink_get()
		{
			if (!string.IsNullOrEmpty(m_vspaceLink) || m_vspace == null)
			{
				return m_vspaceLink;
			}
			return m_vspace.FileName;
		}

		internal void VSpaceLink_set(string link)
		{
			m_vspaceLink = link;
		}

		public VPCMaterial Material { get; set; }

		public bool Visibility { get; set; }

		internal bool Visibility_get()
		{
			return Visibility;
		}

		public bool Transparent { get; set; }

		public bool ConstantColoring { get; set; }

		public Color ConstantDiffuseColor { get; set; }

		public int GroupId { get; set; }

		public int InvisibilityThreshold { get; set; }

		public bool IsInFrontOfCamera { get; set; }

		public LightProcedureId LightProcedure { get; set; }

		public bool HighlightBoundingBox { get; set; }

		public Color BoundingBoxColor { get; set; }

		/// <summary>
		/// Where the cube was last drawn on screen (never, in the stand-in: the origin).
		/// </summary>
		public Point3D ScreenLocation { get; set; }

		public bool HasIntensities
		{
			get { return m_vspace != null && m_vspace.GetAttribute("Intensity") != null; }
		}

		public bool HasLayers
		{
			get { return m_vspace != null && m_vspace.LayerCount > 0; }
		}

		public int InvisibleLayers
		{
			get { return (m_vspace == null) ? 0 : m_vspace.HiddenLayerCount(); }
		}

		public bool HasInvisibleLayers()
		{
			return InvisibleLayers != 0;
		}

		/// <summary>
		/// World position: the translation of the world transform.
		/// </summary>
		public Point3D Location
		{
			get { return TransformationMatrix.Translation_get(); }
			set { AddTranslation(value - TransformationMatrix.Translation_get()); }
		}

		public void AddRotation(Point3D axis, double angleDeg)
		{
			Matrix4x4 m = TransformationMatrix;
			m.AddRotation(axis, angleDeg);
			TransformationMatrix = m;
		}

		/// <summary>
		/// Applies transform after the current one.
		/// </summary>
		public void AddTransform(Matrix4x4 transform)
		{
			Matrix4x4 m = TransformationMatrix;
			m.AddTransform(transform);
			TransformationMatrix = m;
		}

		/// <summary>
		/// Keeps the voxels with A*x + B*y + C*z + D >= 0 (voxel coordinates).
		/// </summary>
		public void AddClipPlane(float A, float B, float C, float D)
		{
			m_ClipPlanes.Add(new double[] { A, B, C, D });
		}

		/// <summary>
		/// A clip plane given in world coordinates, kept in voxel coordinates.
		/// </summary>
		public void AddWorldSpaceClipPlane(float A, float B, float C, float D)
		{
			Matrix4x4 m = TransformationMatrix;
			Vector4 plane = new Vector4(A, B, C, D);
			Vector4 local = plane.Multiply(m.Transpose());
			m_ClipPlanes.Add(new double[] { local.X, local.Y, local.Z, local.W });
		}

		public void DeleteAllClipPlanes()
		{
			m_ClipPlanes.Clear();
		}

		public bool InsideClipPlanes(int x, int y, int z)
		{
			foreach (double[] p in m_ClipPlanes)
			{
				if (p[0] * x + p[1] * y + p[2] * z + p[3] < 0)
				{
					return false;
				}
			}
			return true;
		}

		public void SetCustomColor(AttributeHandle newColorAttribute)
		{
			m_vspace.SetCustomColor(newColorAttribute);
		}

		public void SetOverlayColor(AttributeHandle newOverlayAttribute, double opacity)
		{
			m_vspace.SetOverlayColor(newOverlayAttribute, opacity);
		}

		/// <summary>
		/// Tints the whole cube with color at opacity (0 none, 1 full).
		/// </summary>
		public void SetOverlayColor(ref Color color, double opacity)
		{
			OverlayColor = color;
			OverlayOpacity = opacity;
		}

		public void RemoveOverlayColor()
		{
			OverlayColor = new Color(0, 0, 0);
			OverlayOpacity = 0.0;
		}

		internal Color OverlayColor { get; private set; }

		internal double OverlayOpacity { get; private set; }

		public void SetLayerVisibility(short id, bool visible)
		{
			m_vspace.SetLayerVisibility(id, visible);
		}

		public void SetLayersVisibility(IDictionary ids)
		{
			m_vspace.SetLayersVisibility(ids);
		}

		/// <summary>
		/// One descriptor per part of the space, bounded by the whole space (the stand-in does not
		/// know where a part's voxels lie).
		/// </summary>
		public IList ComputePartsDescriptors()
		{
			ArrayList descriptors = new ArrayList();
			if (m_vspace != null)
			{
				foreach (short layer in m_vspace.Layers)
				{
					PartDescriptor descriptor = new PartDescriptor();
					descriptor.PartId = layer;
					descriptor.BoundingBox = m_vspace.Size;
					descriptors.Add(descriptor);
				}
			}
			return descriptors;
		}

		/// <summary>
		/// A new cube for each part named by a key of layerToPartMap, holding that part in a space
		/// of the same size. The parts are hidden here (ACTION_COPYANDHIDE) or removed
		/// (ACTION_COPYANDDELETE); with ACTION_INSTANCING the new cubes share this cube's space.
		/// </summary>
		public IList DetachParts(IDictionary layerToPartMap, DetachActionType action)
		{
			ArrayList detached = new ArrayList();
			foreach (object key in layerToPartMap.Keys)
			{
				short layer = Convert.ToInt16(key);
				if (m_vspace == null || !m_vspace.HasLayer(layer))
				{
					continue;
				}
				VSpace space = m_vspace;
				if (action != DetachActionType.ACTION_INSTANCING)
				{
					CubeInt3D size = m_vspace.Size;
					space = new VSpace(new PointInt3D(size.Width, size.Height, size.Depth), 0);
					space.Id = Convert.ToString(layerToPartMap[key]);
					space.AddLayer(layer);
				}
				VPixelCube part = new VPixelCube(space);
				part.Id = Convert.ToString(layerToPartMap[key]);
				part.TransformationMatrix = TransformationMatrix;
				part.Material = Material;
				detached.Add(part);
				if (action == DetachActionType.ACTION_COPYANDHIDE)
				{
					m_vspace.SetLayerVisibility(layer, false);
				}
				else if (action == DetachActionType.ACTION_COPYANDDELETE)
				{
					m_vspace.RemoveLayer(layer);
				}
			}
			return detached;
		}

		/// <summary>
		/// As the two-argument form; the descriptors and offset are not needed by the stand-in.
		/// </summary>
		public IList DetachParts(IDictionary layerToPartMap, DetachActionType action, IDictionary partsDescriptors, PointInt3D baseOffset)
		{
			return DetachParts(layerToPartMap, action);
		}

		/// <summary>
		/// Takes over the parts of other's space.
		/// </summary>
		public void Merge(VPixelCube other)
		{
			if (other.m_vspace == null || other.m_vspace == m_vspace)
			{
				return;
			}
			foreach (short layer in other.m_vspace.Layers)
			{
				m_vspace.AddLayer(layer);
			}
		}

		public void MergeParts(IList vpcs)
		{
			foreach (VPixelCube vpc in vpcs)
			{
				Merge(vpc);
			}
		}

		internal override DoubleVector3 GetScalingMaximum()
		{
			if (m_vspace == null)
			{
				return new DoubleVector3(0.0, 0.0, 0.0);
			}
			CubeInt3D size = m_vspace.Size;
			return new DoubleVector3(size.Width, size.Height, size.Depth);
		}

		internal override bool Accept(TransformableVisitor v)
		{
			IVisitorContract visitorContract = v as IVisitorContract;
			if (visitorContract != null)
			{
				return visitorContract.Process(this);
			}
			return true;
		}
	}
}
