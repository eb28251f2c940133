/*
 * Draws a constraint as a line in the workspace by reusing the guide indicator with its own color,
 * material and line width. The base constructor sizes the line from the longest model dimension.
 * The base Update calls the overridden CreateLineVpc the first time it runs, inserts the result
 * into the workspace, then orients the line from the guide's values.
 */
#region using statement

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.GuideManagement;
using RallaLia.PKM.N3DServices;
using System.Drawing;
using ICamera = RallaLia.Extensibility.KnowledgeObject.Camera.ICamera;

#endregion

namespace RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement
{
	/// <summary>
	/// Description of ConstraintIndicator.
	/// </summary>
	public class ConstraintIndicator : GuideIndicator
	{
		static readonly Color IndicatorColor = Color.FromArgb(196, 30, 136);

		/// <summary>
		/// Converts the drawing color into the renderer's color type once, so every constraint line
		/// shares one value.
		/// </summary>
		static readonly IColor IndicatorColorInCore = N3DFactory.PrimitivesFactory.CreateColor(
			IndicatorColor.R, IndicatorColor.G, IndicatorColor.B);

		static readonly IVPCMaterial IndicatorMaterial = N3DFactory.PrimitivesFactory.CreateVPCMaterial(1, 0, 0, 0);

		static readonly byte ConstraintPolylineWidth = 4;


		IConstraint m_RepresentedConstraint;

		public ConstraintIndicator(IConstraint constraint, IKnowledgeObjectContext context, int longestModelDimension)
			: base(context, longestModelDimension)
		{
			Precondition.ArgumentNotNull(constraint, "constraint");
			m_RepresentedConstraint = constraint;
		}

		public IWorkspace Scene
		{
			get
			{
				Invariant.ObjectNotNull(m_Context, "m_Context");
				Invariant.ObjectNotNull(m_Context.ActiveConfiguration, "m_Context.ActiveConfiguration");
				Invariant.ObjectNotNull(m_Context.ActiveConfiguration.Workspace,
				                                    "m_Context.ActiveConfiguration.RenderScene");

				return m_Context.ActiveConfiguration.Workspace;
			}
			set
			{
				Invariant.ObjectNotNull(value, "value");
				// Only the backing field changes here; the getter still reads the workspace from
				// the active configuration, so the two can differ.
				m_Workspace = value;

				// if vpc does not insert in any scene yet
				if (m_Vpc != null && !m_Workspace.VPixelCubes.Contains(m_Vpc))
				{
					// A cube that already exists is added to the new workspace unless that
					// workspace already holds it, so setting the same workspace twice does not
					// insert it twice.
					m_Workspace.Insert(m_Vpc);
				}
			}
		}

		public ICamera Camera
		{
			get
			{
				Invariant.ObjectNotNull(m_Context, "m_Context");
				Invariant.ObjectNotNull(m_Context.ActiveViewport, "m_Context.ActiveViewport");
				Invariant.ObjectNotNull(m_Context.ActiveConfiguration.Workspace,
				                                    "m_Context.ActiveConfiguration.RenderScene");

				return m_Context.ActiveViewport.ActiveCamera;
			}
		}

		internal IKnowledgeObjectContext Context
		{
			get
			{
				Invariant.ObjectNotNull(m_Context, "m_Context");
				return m_Context;
			}
		}

		public int LineLength
		{
			// The Y extent is the longest model dimension plus half of it, truncated; for 200 that
			// gives 300.
			get { return m_IndicatorDimension.Y; }
		}

		protected override IVPixelCube CreateLineVpc()
		{
			Invariant.ObjectNotNull(m_RepresentedConstraint, "m_RepresentedConstraint");
			string id = string.Empty;
			bool visible = true;

			// VPC is still null when Update first creates the cube, so on that call the ID and
			// visibility are not copied, id stays empty and the new cube keeps its own visibility.
			if (VPC != null)
			{
				visible = m_RepresentedConstraint.Visible;    
				id = m_RepresentedConstraint.ID;
			}

			IVPixelCube vpc = CreateLineVpc(
				m_IndicatorDimension, IndicatorColorInCore, ConstraintPolylineWidth);
			// The base version sets no material, so only constraint lines get this one.
			vpc.Material = IndicatorMaterial;
			
			if(id != string.Empty)
			{
				vpc.Visibility = visible;
				vpc.Id = id;
			}
			
			return vpc;
		}
	}
}
