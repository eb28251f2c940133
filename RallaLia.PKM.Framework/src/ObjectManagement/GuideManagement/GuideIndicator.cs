#region using statement

using System;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices;

#endregion

namespace RallaLia.PKM.Framework.ObjectManagement.GuideManagement
{
	/// <summary>
	/// Line indicator that represents a guide in the workspace.
	/// </summary>
	public class GuideIndicator : ITransformable, IIdentifiable, IGuideIndicator, IDisposable
	{
		static readonly IColor GuideColor = N3DFactory.PrimitivesFactory.CreateColor(0, 196, 0);

		static readonly byte GuidePolylineWidth = 4;

		static readonly int LineHeight = 1;
		static readonly int LineDepth = 1;
		static readonly double ExtensionFactor = .5; // i.e. 50% of the model's longest dimension

		protected IKnowledgeObjectContext m_Context;
		protected IVPixelCube m_Vpc;
		protected IWorkspace m_Workspace;

		protected IPointInt3D m_IndicatorDimension;

		private const string GuideAxisX = "x-axis";
		private const string GuideAxisY = "y-axis";
		private const string GuideAxisZ = "z-axis";

		/// <summary>
		/// The workspace is captured once here. The Scene setter in derived types may replace it
		/// later.
		/// </summary>
		public GuideIndicator(IKnowledgeObjectContext context, int longestModelDimension)
		{
			Precondition.ArgumentNotNull(context, "context");
			m_Context = context;
			m_Workspace = context.ActiveConfiguration.Workspace;

			InitializeGuideDimension(longestModelDimension);
		}

		#region IDisposable Members

		public void Dispose()
		{
			// NOTE: a new line object will be recreated each time updateguide is called,
			// therefore we need to remove the object from core
			if (m_Vpc != null)
			{
				// Dispose clears both fields, so it is harmless to call twice. After it runs,
				// Update would fail on the null workspace.
				m_Workspace.Remove(m_Vpc);
				m_Vpc = null;
			}

			m_Workspace = null;
		}

		#endregion

		#region IIdentifiable Members

		public string ID
		{
			// ID throws until Update has created the cube. Visible and the Add methods instead
			// check for null.
			get { return m_Vpc.Id; }
			set { m_Vpc.Id = value; }
		}

		#endregion

		#region IVisible Members

		public bool Visible
		{
			get { return (m_Vpc != null && m_Vpc.Visibility); }
			set { if (m_Vpc != null) m_Vpc.Visibility = value; }
		}

		#endregion

		#region ITransformable Members

		public IMatrix4x4 Transformation
		{
			get { return m_Vpc.TransformationMatrixLocal; }
			set
			{
				// Only invertible matrices are accepted. This throws if no cube exists yet.
				Precondition.Check(value.IsInvertible(), "Invalid transformation given.");
				m_Vpc.TransformationMatrixLocal = value;
			}
		}

		public IVPixelCube VPC
		{
			get { return m_Vpc; }
		}

		/// <summary>
		/// Perform rotation
		/// </summary>
		/// <param name="axis">rotation axis</param>
		/// <param name="angle">rotation angle (in degree</param>
		public void AddRotation(IPoint3D axis, double angle)
		{
			if (m_Vpc != null) m_Vpc.AddRotation(axis, angle);
		}

		/// <summary>
		/// Perform translation
		/// </summary>
		/// <param name="delta">translation vector</param>
		public void AddTranslation(IPoint3D delta)
		{
			if (m_Vpc != null) m_Vpc.AddTranslation(delta);
		}

		/// <summary>
		/// Perform uniform scaling
		/// </summary>
		/// <param name="scaleFactor"> scaling factor for all dimensions</param>
		public void AddScaling(double scaleFactor)
		{
			if (m_Vpc != null)
			{
				IPoint3D scaleVector = N3DFactory.PrimitivesFactory.CreatePoint3D(scaleFactor, scaleFactor,
				                                                                  scaleFactor);
				m_Vpc.AddScaling(scaleVector);
			}


		}

		#endregion

		#region IGuideIndicator Members

		/// <summary>
		/// Update the guide indicator shape, position and orientation
		/// </summary>
		/// <param name="guide">the knowledge object guideIndicator to be updated</param>
		public void Update(IGuide guide)
		{
			// create the vpc if doesn't exist
			if (m_Vpc == null)
			{
				// The cube is created lazily on the first Update and inserted into the workspace
				// only once. Later calls reuse it, so Dispose is what removes it from the
				// workspace.
				m_Vpc = CreateLineVpc();
				m_Workspace.Insert(m_Vpc);
			}

			// turn off visibility
			var curVisible = m_Vpc.Visibility;

			// The cube stays hidden while its matrix is reset and rebuilt. The caller's visibility
			// is restored afterwards.
			m_Vpc.Visibility = false;

			// likely a bug in Core, some path in the vpc will be messed up if
			// we don't reset the matrix at the beginning
			m_Vpc.TransformationMatrixLocal = N3DFactory.PrimitivesFactory.CreateMatrix4x4();

			// transform(rotate/translation)
			switch (guide.ID.ToLower())
			{
				// The line is already built along Y, so the y-axis guide needs no rotation.
				case GuideAxisY:
					break;
					
				// Rotating 90 degrees about Z turns the Y-aligned line onto the X axis.
				case GuideAxisX:
					//if guide belongs to x-axis
					m_Vpc.AddRotation(N3DFactory.PrimitivesFactory.CreatePoint3D(0, 0, 1), 90);
					
					break;

				// Rotating -90 degrees about X turns the Y-aligned line onto the Z axis.
				case GuideAxisZ:
					//if guide belongs to z-axis
					m_Vpc.AddRotation(N3DFactory.PrimitivesFactory.CreatePoint3D(1, 0, 0), -90);
					
					break;
				default:
					// rotate it to init position first,
					m_Vpc.AddRotation(N3DFactory.PrimitivesFactory.CreatePoint3D(1, 0, 0), -90);
					// User Interface is a right hand system
					m_Vpc.AddRotation(N3DFactory.PrimitivesFactory.CreatePoint3D(1, 0, 0), guide.XRotation);
					// The Y rotation is negated while the X rotation is not. The order matters
					// because rotations are applied after the base -90 degree turn and before the
					// translation to the target.
					m_Vpc.AddRotation(N3DFactory.PrimitivesFactory.CreatePoint3D(0, 1, 0), -guide.YRotation);
					// Translation is applied last, so the rotated line's start point lands on the
					// target position.
					m_Vpc.AddTranslation(N3DFactory.PrimitivesFactory.CreatePoint3D(guide.TargetX,
					                                                                guide.TargetY,
					                                                                guide.TargetZ));
					break;
			}
			
			// restore visibility
			m_Vpc.Visibility = curVisible;
		}

		#endregion

		#region Indicator management

		protected virtual IVPixelCube CreateLineVpc()
		{
			return CreateLineVpc(m_IndicatorDimension, GuideColor, GuidePolylineWidth);
		}

		/// <summary>
		/// Builds a cube holding one two-point polyline that runs from the origin to the given
		/// dimension point. Absolute positioning is used (IsRelative false).
		/// </summary>
		protected static IVPixelCube CreateLineVpc(IPointInt3D guideDimension, IColor guideColor, byte guidePolylineWidth)
		{
			I3DPrimitivesFactory primitivesFactory = N3DFactory.PrimitivesFactory;
			I3DWorkspaceFactory workspaceFactory = N3DFactory.WorkspaceFactory;

			IVSpace vSpace = workspaceFactory.CreateVSpace();
			IVPixelCube vpc = workspaceFactory.CreateVPixelCube(vSpace);
			vpc.IsRelative = false;

			RallaLia.Extensibility.Quaranor.IPolyline guidePolyline = workspaceFactory.CreatePolyline();
			guidePolyline.Append(primitivesFactory.CreatePoint3D(0, 0, 0));
			guidePolyline.Append(
				primitivesFactory.CreatePoint3D(guideDimension.X, guideDimension.Y, guideDimension.Z));
			guidePolyline.LineColor = guideColor;
			guidePolyline.Width = guidePolylineWidth;

			RallaLia.Extensibility.Quaranor.IPolylinePart polylinePart = workspaceFactory.CreatePolylinePart();
			polylinePart.Append(guidePolyline);
			polylinePart.PartColor = guideColor;

			vSpace.Append(polylinePart);

			return vpc;
		}

		# endregion

		private void InitializeGuideDimension(int longestModelDimension)
		{
			Invariant.ObjectNotNull(m_Context, "m_Context");
			Invariant.ObjectNotNull(m_Context.ActiveConfiguration, "m_Context.ActiveConfiguration");

			// Lengthens the line by half of the model's longest dimension, truncated to whole
			// units. For example, 200 becomes 200 + 100 = 300, and 15 becomes 15 + 7 = 22.
			longestModelDimension += Convert.ToInt32((int)(longestModelDimension*ExtensionFactor));
			// The line runs along local Y with a thickness of 1 in X and Z. The Update rotations
			// rely on this Y orientation.
			m_IndicatorDimension =
				N3DFactory.PrimitivesFactory.CreatePointInt3D(LineHeight, longestModelDimension, LineDepth);
		}
	}
}
