/*
 * Animates one indicator along the straight segment between two flow vertices. The constructor
 * resolves each end's effective color, scale and speed by layering the vertex style over the flow
 * style. It also precomputes the edge vector, its length, the rotation that turns world X onto the
 * edge, and the time needed to cross it. PositionIndicator maps an elapsed time on this edge to a
 * fraction of its length, with speed changing linearly from the start value to the end value. From
 * that fraction it sets the indicator's scale, rotation, translation and paint color, while
 * IndicatorPath chains edges and picks the one each indicator is on.
 */
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Flows.Core;
using RallaLia.PKM.Flows.Core.Utilities;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.PKM.Framework.Utility;
using System.Drawing;

namespace RallaLia.PKM.Flows.Common.Visualization
{
    internal sealed class IndicatorEdge
    {
        #region Constants

        /// <summary>
        /// Arrow geometry sizes; in this class only ArrowLength (160) is used, to normalize
        /// indicator scale.
        /// </summary>
        internal const int ArrowShaftRadius = 20;
        internal const int ArrowShaftLength = 80;
        internal const int ArrowConeRadius = 40;
        internal const int ArrowConeLength = 80;
        internal const int ArrowLength = ArrowShaftLength + ArrowConeLength;

        #endregion

        private readonly I3DPrimitivesFactory m_PrimitivesFactory;

        private readonly IPoint3D m_StartLocation;
        private readonly IPoint3D m_EndLocation;
        private readonly IPoint3D m_EdgeVector;
        private readonly double m_TraversalTimeInMilliseconds;

        private readonly Color m_StartVertexIndicatorColor;
        private readonly Color m_EndVertexIndicatorColor;
        private readonly double m_StartVertexIndicatorScale;
        private readonly double m_EndVertexIndicatorScale;
        private readonly double m_StartVertexIndicatorSpeedInUnitsPerMillisecond;
        private readonly double m_EndVertexIndicatorSpeedInUnitsPerMillisecond;
        private readonly double m_AverageVelocityInWorldUnitsPerMillisecond;

        private readonly double m_EdgeLength;
        private readonly double[,] m_RotationTransformCells;

        public IndicatorEdge(
            I3DPrimitivesFactory primitivesFactory,
            IFlowVertex startVertex,
            IFlowVertex endVertex,
            IFlowVisualizationStyle effectiveFlowVisualizationStyle)
        {
            Precondition.ArgumentNotNull(primitivesFactory, "primitivesFactory");
            Precondition.ArgumentNotNull(startVertex, "startVertex");
            Precondition.ArgumentNotNull(endVertex, "endVertex");
            Precondition.ArgumentNotNull(effectiveFlowVisualizationStyle, "effectiveFlowVisualizationStyle");

            // With this factor an IndicatorScale of 160 gives a local scale of 1 and 80 gives 0.5,
            // so the style value is measured against ArrowLength.
            const double SizeScaleFactor = 1d / ArrowLength;

            // The merged per-vertex styles below read .Value without checking, so these base
            // values must be present.
            Precondition.Argument(effectiveFlowVisualizationStyle.IndicatorColor.HasValue, "effectiveFlowVisualizationStyle IndicatorColor must have a value.");
            Precondition.Argument(effectiveFlowVisualizationStyle.IndicatorScale.HasValue, "effectiveFlowVisualizationStyle IndicatorScale must have a value.");
            Precondition.Argument(effectiveFlowVisualizationStyle.IndicatorSpeed.HasValue, "effectiveFlowVisualizationStyle IndicatorSpeed must have a value.");
            var innerStartVertexIndicatorVisualizationStyle = new FlowVisualizationStyle(effectiveFlowVisualizationStyle, startVertex.VisualizationStyle);
            var innerEndVertexIndicatorVisualizationStyle = new FlowVisualizationStyle(effectiveFlowVisualizationStyle, endVertex.VisualizationStyle);

            m_StartVertexIndicatorColor = innerStartVertexIndicatorVisualizationStyle.IndicatorColor.Value;
            m_EndVertexIndicatorColor = innerEndVertexIndicatorVisualizationStyle.IndicatorColor.Value;
            m_StartVertexIndicatorScale = innerStartVertexIndicatorVisualizationStyle.IndicatorScale.Value * SizeScaleFactor;
            m_EndVertexIndicatorScale = innerEndVertexIndicatorVisualizationStyle.IndicatorScale.Value * SizeScaleFactor;
            // Divides by 1000 to get a per-millisecond rate, e.g. 500 becomes 0.5.
            m_StartVertexIndicatorSpeedInUnitsPerMillisecond = innerStartVertexIndicatorVisualizationStyle.IndicatorSpeed.Value / 1000d;
            m_EndVertexIndicatorSpeedInUnitsPerMillisecond = innerEndVertexIndicatorVisualizationStyle.IndicatorSpeed.Value / 1000d;
            // A zero or negative speed would make the traversal time infinite or negative, so it
            // is rejected here.
            Precondition.Check(m_StartVertexIndicatorSpeedInUnitsPerMillisecond > 0, "The start vertex's effective indicator speed must be greater than zero. Value was: " + m_StartVertexIndicatorSpeedInUnitsPerMillisecond);
            Precondition.Check(m_EndVertexIndicatorSpeedInUnitsPerMillisecond > 0, "The end vertex's effective indicator speed must be greater than zero. Value was: " + m_EndVertexIndicatorSpeedInUnitsPerMillisecond);

            m_PrimitivesFactory = primitivesFactory;
            m_StartLocation = startVertex.Location;
            m_EndLocation = endVertex.Location;

            // Vector from start to end; its magnitude is the edge length that every fraction below
            // is measured against.
            this.m_EdgeVector = m_PrimitivesFactory.Clone(m_EndLocation).Subtract(m_StartLocation);
            this.m_EdgeLength = MathLibrary.Magnitude(m_EdgeVector);

            var worldX = m_PrimitivesFactory.CreatePoint3D(1, 0, 0);
            var rotationTransform = m_PrimitivesFactory.CreateMatrix4x4();
            // Fills rotationTransform with the rotation taking world X onto the edge direction, so
            // an indicator aligned with X in its own space points from start to end.
            MathLibrary.Rotate(worldX, m_EdgeVector, this.m_PrimitivesFactory, rotationTransform);
            // Only the 3x3 rotation part is cached; each frame copies it into a fresh matrix and
            // then writes its own translation.
            this.m_RotationTransformCells = new double[3, 3];
            for (int row = 0; row < 3; row++)
            {
                for (int column = 0; column < 3; column++)
                    this.m_RotationTransformCells[row, column] = rotationTransform.Get(row, column);
            }

            // When speed changes linearly, the mean speed is the plain average of both ends, so
            // traversal time is length divided by that average. Example: length 1000 with speeds
            // 0.5 and 1.5 gives an average of 1.0 and a time of 1000 ms.
            this.m_AverageVelocityInWorldUnitsPerMillisecond = Mixer.Average(m_StartVertexIndicatorSpeedInUnitsPerMillisecond, m_EndVertexIndicatorSpeedInUnitsPerMillisecond);
            this.m_TraversalTimeInMilliseconds = m_EdgeLength / m_AverageVelocityInWorldUnitsPerMillisecond;
        }

        public double TraversalTimeInMilliseconds
        {
            get { return m_TraversalTimeInMilliseconds; }
        }

        public void PositionIndicator(IWorkspaceObject indicator, double edgeElapsedMilliseconds)
        {
            Precondition.ArgumentNotNull(indicator, "indicator");

            // velocity is the speed reached at this point in time, blended by the time fraction.
            // The distance covered under uniform acceleration is the mean of the start and current
            // speeds times the time. Example on the edge above at 500 ms: velocity 1.0, average
            // 0.75, 375 units covered, fraction 0.375; at 1000 ms the fraction is exactly 1.
            var velocity = Mixer.Mix(m_StartVertexIndicatorSpeedInUnitsPerMillisecond, m_EndVertexIndicatorSpeedInUnitsPerMillisecond, edgeElapsedMilliseconds / TraversalTimeInMilliseconds);
            var averageVelocity = Mixer.Average(m_StartVertexIndicatorSpeedInUnitsPerMillisecond, velocity);
            var worldUnitsTravelled = averageVelocity * edgeElapsedMilliseconds;
            // The fraction is not clamped, so an elapsed time beyond TraversalTimeInMilliseconds
            // places the indicator past the end vertex.
            var edgeTraversalPercentage = worldUnitsTravelled / m_EdgeLength;
            Transform(indicator, edgeTraversalPercentage);
            UpdateNonTransformVisualizationProperties(indicator, edgeTraversalPercentage);
            EnsureVisible(indicator);
        }

        /// <summary>
        /// Scale goes into LocalScale, while rotation and translation go into a new world transform
        /// built from scratch on each call.
        /// </summary>
        private void Transform(IWorkspaceObject indicator, double edgeTraversalPercentage)
        {
            SetScale(indicator, edgeTraversalPercentage);

            var newTransform = m_PrimitivesFactory.CreateMatrix4x4();
            SetRotationToAlignTheIndicatorWithTheEdge(newTransform);
            SetTranslationToAndAlongTheEdge(newTransform, edgeTraversalPercentage);

            indicator.SetWorldTransform(newTransform, false);
        }

        private void SetScale(IWorkspaceObject indicator, double edgeTraversalPercentage)
        {
            // Scale blends between the two ends by distance covered, not by time.
            var scale = Mixer.Mix(m_StartVertexIndicatorScale, m_EndVertexIndicatorScale, edgeTraversalPercentage);
            var scalePoint = m_PrimitivesFactory.CreatePoint3D(scale, scale, scale);
            indicator.LocalScale = scalePoint;
        }

        private void SetRotationToAlignTheIndicatorWithTheEdge(IMatrix4x4 newTransform)
        {
            newTransform.Set(0, 0, m_RotationTransformCells[0, 0]);
            newTransform.Set(0, 1, m_RotationTransformCells[0, 1]);
            newTransform.Set(0, 2, m_RotationTransformCells[0, 2]);
            newTransform.Set(1, 0, m_RotationTransformCells[1, 0]);
            newTransform.Set(1, 1, m_RotationTransformCells[1, 1]);
            newTransform.Set(1, 2, m_RotationTransformCells[1, 2]);
            newTransform.Set(2, 0, m_RotationTransformCells[2, 0]);
            newTransform.Set(2, 1, m_RotationTransformCells[2, 1]);
            newTransform.Set(2, 2, m_RotationTransformCells[2, 2]);
        }

        /// <summary>
        /// Position is start + edgeVector * fraction, written into the fourth column; e.g. fraction
        /// 0.375 on a 1000-unit edge puts the indicator 375 units from the start.
        /// </summary>
        private void SetTranslationToAndAlongTheEdge(IMatrix4x4 newTransform, double edgeTraversalPercentage)
        {
            var translationVector = m_PrimitivesFactory.Clone(m_EdgeVector);
            var translationPoint = translationVector.MultiplyByScalar(edgeTraversalPercentage);
            translationPoint.Add(m_StartLocation);
            newTransform.Set(0, 3, translationPoint.X);
            newTransform.Set(1, 3, translationPoint.Y);
            newTransform.Set(2, 3, translationPoint.Z);
        }

        private void UpdateNonTransformVisualizationProperties(IWorkspaceObject indicator, double edgeTraversalPercentage)
        {
            // Only R, G and B of the blended color are passed on, so any alpha in the style colors
            // is dropped.
            var paintColor = Mixer.Mix(m_StartVertexIndicatorColor, m_EndVertexIndicatorColor, edgeTraversalPercentage);
            var paintColorColor = m_PrimitivesFactory.CreateColor(paintColor.R, paintColor.G, paintColor.B);
            indicator.PaintColor = paintColorColor;
            indicator.Painted = true;
        }

        /// <summary>
        /// Writes Visible only when it changes, leaving an already visible indicator untouched.
        /// </summary>
        private static void EnsureVisible(IWorkspaceObject indicator)
        {
            if (!indicator.Visible)
                indicator.Visible = true;
        }
    }
}
