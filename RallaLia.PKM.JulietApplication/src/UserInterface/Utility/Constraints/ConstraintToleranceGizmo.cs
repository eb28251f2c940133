/*
 * Draws a tolerance indicator for a physical constraint: a red end-point marker when the action
 * data's start and end distances differ, otherwise a disk when its start and end angles differ,
 * and nothing when both pairs match. The constructor builds at most one part and sets its object
 * transform from the constraint's guide indicator. UpdateObjectTransforms recomputes that
 * transform, OnTransformsUpdated copies the camera transform and screen size down to the part, and
 * Paint draws it only while the action data marks the tolerance visible.
 */
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks.Constraints;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement;
using RallaLia.PKM.Framework.ObjectManagement.GuideManagement;
using RallaLia.PKM.N3DServices;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints
{
	/// <summary>
	/// Gizmo that indicates the tolerance of the end condition of a constraint.
	/// </summary>
	internal class ConstraintToleranceGizmo : Gizmo
	{
		/// <summary>
		/// Only the constructor assigns these, and at most one of the two parts is created; the
		/// other stays null, so every method checks both for null before use.
		/// </summary>
		DiskGizmo m_DiskGizmo;
		EndPointGizmo m_EndPointGizmo;
		PhysicalConstraintActionData m_Data;

		/// <summary>
		/// Whether the tolerance indicator is visible.
		/// </summary>
		public bool Visible
		{
			get
			{
				return m_Data.ToleranceVisible;
			}
		}

		#region Constructor
		public ConstraintToleranceGizmo(
			PhysicalConstraint constraint, PhysicalConstraintActionData data)
		{
			Precondition.ArgumentNotNull(constraint, "constraint");
			Precondition.ArgumentNotNull(data, "data");

			m_Data = data;

			// Distance takes precedence: if both the distances and the angles differ, only the
			// end-point part is built.
			if (m_Data.StartDistance != m_Data.EndDistance)
			{
				CreateTranslationTolerance(constraint);
			}
			else if(m_Data.StartAngle != m_Data.EndAngle)
			{
				CreateRotationTolerance(constraint);
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Paints the gizmo.
		/// </summary>
		/// <param name="graphics">The graphics field.</param>
		public override void Paint(Graphics graphics)
		{
			Precondition.ArgumentNotNull(graphics, "graphics");

			if (Visible)
			{
				if (m_DiskGizmo != null)
				{
					m_DiskGizmo.Paint(graphics);
				}

				if (m_EndPointGizmo != null)
				{
					m_EndPointGizmo.Paint(graphics);
				}
			}
		}

		/// <summary>
		/// Does nothing when neither part was created, as when the start and end distances and
		/// angles were equal.
		/// </summary>
		public void UpdateObjectTransforms(PhysicalConstraint constraint)
		{
			Precondition.ArgumentNotNull(constraint, "constraint");

			if (m_EndPointGizmo != null)
			{
				UpdateEndPointObjectTransform(constraint);
			}
			if (m_DiskGizmo != null)
			{
				UpdateDiskObjectTransform(constraint);
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Called when a transform is updated.
		/// </summary>
		/// <param name="args">The event argument.</param>
		protected override void OnTransformsUpdated(EventArgs args)
		{
			// The parent's camera transform and screen size are pushed down before the base raises
			// its own notification; each part keeps the object transform computed for it on the guide.
			IMatrix4x4 cameraTransform = this.CameraTransform;

			if (m_DiskGizmo != null)
			{
				m_DiskGizmo.CameraTransform = cameraTransform;
				m_DiskGizmo.ScreenSize = ScreenSize;
			}

			if (m_EndPointGizmo != null)
			{
				m_EndPointGizmo.CameraTransform = cameraTransform;
				m_EndPointGizmo.ScreenSize = ScreenSize;
			}

			base.OnTransformsUpdated(args);
		}

		#endregion

		#region Private methods

		private void CreateTranslationTolerance(PhysicalConstraint constraint)
		{
			Precondition.ArgumentNotNull(constraint, "constraint");

			int lineLength = constraint.Indicator.LineLength;

			m_EndPointGizmo = new EndPointGizmo(EndPointGizmo.EndPointType.PartA, Color.Red);

			// Positions are offsets along the guide, shifted back by half the indicator line
			// length; lineLength is an int, so the halving is integer division, e.g. 101 gives 50.
			m_EndPointGizmo.StartPosition = ComputeVirtualConstrainedPartPosition(
				constraint, m_Data.StartToleranceDistance) - lineLength / 2;

			m_EndPointGizmo.EndPosition = ComputeVirtualConstrainedPartPosition(
				constraint, m_Data.EndToleranceDistance) - lineLength / 2;
			
			UpdateEndPointObjectTransform(constraint);
		}

		private void CreateRotationTolerance(PhysicalConstraint constraint)
		{
			Precondition.ArgumentNotNull(constraint, "constraint");

			m_DiskGizmo = new DiskGizmo();

			IList<IConstraintPoint> endPoints = constraint.GetAllEndPoints();
			// Rotation tolerance needs exactly one end point on the constraint, and the same check
			// is repeated whenever the disk transform is recomputed.
			Invariant.Check(endPoints.Count == 1, "Only one end point for rotation tolerance");

			m_DiskGizmo.SetEndPoint(constraint, endPoints[0]);

			// configure the start and end degrees
			m_DiskGizmo.StartDegree = m_Data.StartToleranceAngle;
			m_DiskGizmo.EndDegree = m_Data.EndToleranceAngle;

			UpdateDiskObjectTransform(constraint);
		}

		private void UpdateDiskObjectTransform(PhysicalConstraint constraint)
		{
			Precondition.ArgumentNotNull(constraint, "constraint");

			// Starts from a fresh matrix translated to where the disk places the virtual
			// constrained part at the single end point; the constraint then turns that into an
			// offset on the guide.
			IMatrix4x4 worldTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
			IList<IConstraintPoint> endPoints = constraint.GetAllEndPoints();
			Invariant.Check(endPoints.Count == 1, "Only one end point for rotation tolerance");

			worldTransform.AddTranslation(m_DiskGizmo.FindVirtualConstrainedPartLocation(
				constraint,
				endPoints[0]));

			// move the disk line in the world coordinates
			double distanceFromStaticPart = constraint.ComputePartCenterOffsetOnGuide(worldTransform);
			IMatrix4x4 objectTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
			// The offset goes on the Y axis, less half the integer line length, which mirrors the
			// shift applied to the end-point positions.
			objectTransform.AddTranslation(N3DFactory.PrimitivesFactory.CreatePoint3D(0, distanceFromStaticPart - constraint.Indicator.LineLength / 2, 0));

			// add the guide indicator transform to obtain the
			// object transform of the disk line
			objectTransform.AddTransform(((GuideIndicator)constraint.Indicator).Transformation);

			m_DiskGizmo.ObjectTransform = objectTransform;
		}

		private void UpdateEndPointObjectTransform(PhysicalConstraint constraint)
		{
			Precondition.ArgumentNotNull(constraint, "constraint");

			// The end-point part's positions are already offsets on the guide, so only the
			// indicator transform is applied here.
			m_EndPointGizmo.ObjectTransform = ((GuideIndicator)constraint.Indicator).Transformation;
		}

		private double ComputeVirtualConstrainedPartPosition(
			PhysicalConstraint constraint, double distanceFromStaticPart)
		{
			Precondition.ArgumentNotNull(constraint, "constraint");

			// Moves the static part's world transform along the normalized constraint orientation
			// by the given distance, e.g. orientation (0, 0, 2) with distance 5 translates by (0,
			// 0, 5), and returns that location as an offset on the guide.
			IMatrix4x4 worldTransform = constraint.StaticPart.Part.WorldTransform;
			IPoint3D direction =
				N3DFactory.PrimitivesFactory.CreatePoint3D(
				constraint.Orientation.X, constraint.Orientation.Y, constraint.Orientation.Z);

			direction.Normalize();
			direction.MultiplyByScalar(distanceFromStaticPart);

			worldTransform.AddTranslation(direction);

			return constraint.ComputePartCenterOffsetOnGuide(worldTransform);
		}
		#endregion
	}
}
