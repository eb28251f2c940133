using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using N3D = RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Utility;

using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.PKM.Framework;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.JulietApplication.UserInterface.Components;
using RallaLia.Extensibility.N3D;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints
{
    /// <summary>
    /// A gizmo consisting of a 2-d disk.  
    /// </summary>
    internal class DiskGizmo : GizmoItem
    {
        /// <summary>
        /// Radius in unscaled gizmo units; ProducerPartCollider also pads redraw regions by this
        /// value, so a larger disk needs no change there.
        /// </summary>
        internal static readonly int DiskRadius = 50;
        private static readonly Color DiskColor = Color.Yellow;
        private static readonly int DiskAlpha = 127;

        // setting this too low leads to some problems with recognizing that parts are on the constraint line,
        // which leads the gizmo anchor to be a refpoint of the constraintA instead of the part anchored to constraint
        private static readonly double Tolerance = 0.005;           

        /// <summary>
        /// Angles are in degrees, measured as GraphicsPath.AddPie measures them: clockwise from the
        /// positive X axis of the untransformed disk.
        /// </summary>
        private double m_StartDegree;
        private double m_EndDegree;
        private bool m_IsVisible = true;

        #region Properties         

        /// <summary>
        /// Gets and sets the degree where the portion of the disk ends.
        /// </summary>
        public double EndDegree
        {
            get { return m_EndDegree; }
            set { m_EndDegree = value; }
        }

        /// <summary>
        /// Gets and sets value indicating whether the disk gizmo is visible.
        /// </summary>
        public Boolean IsVisible
        {
            get { return this.m_IsVisible; }
            set { this.m_IsVisible = value; }
        }

        /// <summary>
        /// Gets and sets the degree where the portion of the disk starts.
        /// </summary>
        public double StartDegree
        {
            get { return m_StartDegree; }
            set { m_StartDegree = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public DiskGizmo()
        {
            // The default orientation lies flat in the XZ plane with the start angle at the top;
            // SetEndPoint later replaces it with a copy rotated about Y.
            this.OffsetTransform = this.GetOffsetTransform();
        }
        #endregion

        #region methods
        
        /// <summary>
        /// Handles drawing the disk gizmo.
        /// </summary>
        public override void Paint(Graphics graphics)
        {
            // The visibility check comes before the argument check, so a hidden disk accepts a
            // null Graphics without complaint.
            if (m_IsVisible == true)
            {
                Precondition.ArgumentNotNull(graphics, "graphics");

                GraphicsPath renderPath = this.GetTransformedPath();

                using (SolidBrush brush = new SolidBrush(Color.FromArgb(DiskAlpha, DiskColor)))
                {
                    graphics.FillPath(brush, renderPath);
                }

                using (Pen outlinePen = new Pen(DiskColor))
                {
                    graphics.DrawPath(outlinePen, renderPath);
                }
                // The path is disposed by hand, not by a using block, so an exception thrown while
                // filling or outlining leaves it undisposed.
                renderPath.Dispose();
            }
        }
        
        /// <summary>
        /// Sets the orientation and location of the disk gizmo based on the IConstraint and IConstraintPoint.
        /// The EndPoint given must be the static part.
        /// </summary>
        public void SetEndPoint(IPhysicalConstraint constraint, IConstraintPoint endPoint)               
        {
            Precondition.ArgumentNotNull(constraint, "constraint");
            Precondition.ArgumentNotNull(endPoint, "endPoint");
   
            // With no static-part matrix the previous OffsetTransform stays as it was, and the
            // disk keeps its last orientation.
            if (endPoint.StaticPartMatrix != null)
            {                     
               // Starts again from the default orientation each time, so repeated calls replace
               // the rotation instead of adding to it.
               IMatrix4x4 matrix = this.GetOffsetTransform();
               matrix.AddRotation(N3DFactory.PrimitivesFactory.CreatePoint3D(0, 1, 0),
                    -this.AlignmentAngleToStaticPart(constraint, endPoint));

               // if the part A is not on the gizmo, then must rotate
               // by the angle between the vector to the part and the constraint vector towards partA.

               IPoint3D startPoint = FindVirtualConstrainedPartLocation(constraint, endPoint);
               // When the constrained part sits off the constraint line, a second rotation about Y
               // adds the angle between the two part vectors on top of the alignment rotation.
               if (!this.IsPartOnConstraintLine(constraint, startPoint))
               {
                   // A translation-only matrix lets GetPartVector treat the virtual location like
                   // a part transform.
                   IMatrix4x4 startLocation = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                   startLocation.AddTranslation(startPoint);
                   IPoint3D vectorTowardsPartA = this.GetPartVector(constraint, startLocation);
                   IPoint3D vectorTowardsPartB = this.GetPartVector(constraint, constraint.StaticPart.Part.WorldTransform);
                   double angle = ConstraintCalculator.FindRelativeAngleBetweenVectors(vectorTowardsPartA, vectorTowardsPartB, constraint);
                   matrix.AddRotation(N3DFactory.PrimitivesFactory.CreatePoint3D(0, 1, 0),-angle);
               }

               // Assigned only after both rotations are applied, so the transform never holds a
               // half-built orientation.
               this.OffsetTransform = matrix;
            }
        }

        /// <summary>
        /// Gets the graphics path of the disk gizmo transformed to the current transforms.
        /// </summary>
        private GraphicsPath GetTransformedPath()
        {
            GraphicsPath renderPath = new GraphicsPath();

            // The pie is centred on the origin and its sweep is End minus Start. For example,
            // Start 30 and End 120 give a 90 degree wedge; End below Start gives a negative sweep,
            // which is drawn counter-clockwise.
            renderPath.AddPie(-DiskRadius, -DiskRadius, DiskRadius * 2, DiskRadius * 2, 
                (float)this.m_StartDegree, (float)(this.m_EndDegree - this.m_StartDegree));

            // TransformPath returns a new path, so the untransformed one is disposed here and the
            // caller owns the result.
            GraphicsPath resultPath = TransformPath(renderPath);

            renderPath.Dispose();

            return resultPath;
        }

        /// <summary>
        /// The order of the rotations matters: first 90 degrees about X to lay the disk flat, then
        /// -90 degrees about Y to move angle 0 to the top.
        /// </summary>
        private N3D.IMatrix4x4 GetOffsetTransform()
        {
            N3D.IMatrix4x4 matrix = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            // initial matrix to orient the disk parallel to the XZ plane
            matrix.AddRotation(N3DFactory.PrimitivesFactory.CreatePoint3D(1, 0, 0), 90);

            // rotate such that the start degree is on the top of the circle
            matrix.AddRotation(N3DFactory.PrimitivesFactory.CreatePoint3D(0, 1, 0), -90);
   
            return matrix;
        }
     
        // assumes that constraint crosses the partLocation, with the orientation on the same side of the virtual part as the constraint
        private bool IsPartOnConstraintLine(IPhysicalConstraint constraint, IPoint3D partLocation)
        {
            // The constraint is cast to PhysicalConstraint below without a check; any other
            // IPhysicalConstraint makes the cast yield null and throw on Indicator.
            Precondition.ArgumentNotNull(constraint, "constraint");
            Precondition.ArgumentNotNull(partLocation, "partLocation");

            IPoint3D endPoint = ConstraintCalculator.FindConstraintLineEndPoint(constraint.Orientation, constraint.Position,
                (constraint as PhysicalConstraint).Indicator.LineLength);

            // Unit vector from the far end of the constraint line to the part; it is compared with
            // the orientation component by component.
            IPoint3D vectorTowardsPart = N3DFactory.PrimitivesFactory.CreatePoint3D(partLocation.X - endPoint.X,
                partLocation.Y - endPoint.Y, partLocation.Z - endPoint.Z);
            vectorTowardsPart.Normalize();
        
            // The part counts as on the line only when this direction matches the constraint
            // orientation within Tolerance on each axis.
            return AreVectorsSimilar(constraint.Orientation, vectorTowardsPart);
        }
        /// <summary>
        /// Determines if two vectors are equal within the tolerance.
        /// </summary>
        private bool AreVectorsSimilar(IPoint3D vectorA, IPoint3D vectorB)
        {
            // use a tolerance to deal with floating point errors
            return (Math.Abs(vectorA.X - vectorB.X) <= Tolerance && Math.Abs(vectorA.Y - vectorB.Y) <= Tolerance
                && Math.Abs(vectorA.Z - vectorB.Z) <= Tolerance);
        }

        /// <summary>
        /// Returns the offset from the point on the guide where the part's centre projects to the
        /// part's translation; it is zero when the part lies on the guide line.
        /// </summary>
        private IPoint3D GetPartVector(IPhysicalConstraint constraint, IMatrix4x4 partMatrix)
        {
            Precondition.ArgumentNotNull(constraint, "constraint");
            Precondition.ArgumentNotNull(partMatrix, "partMatrix");

            IPoint3D lineEndPoint = ConstraintCalculator.FindConstraintLineEndPoint(constraint.Orientation, constraint.Position,
                (constraint as PhysicalConstraint).Indicator.LineLength);

            // Signed distance along the orientation from the line end to the part's centre, as
            // computed by the constraint for this matrix.
            double lengthConstraintToCenter = (constraint as PhysicalConstraint).ComputePartCenterOffsetOnGuide(partMatrix);

            IPoint3D constraintToAnchorPos = N3DFactory.PrimitivesFactory.CreatePoint3D(
                lineEndPoint.X + (lengthConstraintToCenter * constraint.Orientation.X), 
                lineEndPoint.Y + (lengthConstraintToCenter * constraint.Orientation.Y),
                lineEndPoint.Z + (lengthConstraintToCenter * constraint.Orientation.Z));

            return N3DFactory.PrimitivesFactory.CreatePoint3D(partMatrix.Translation.X - constraintToAnchorPos.X, 
                partMatrix.Translation.Y - constraintToAnchorPos.Y,partMatrix.Translation.Z - constraintToAnchorPos.Z);
        }

        // The angle between the vector from the constrained part position to the static part, and the FixedConstrain vector.
        // this vector is the vector facing towards the fixed constrain's part
        private double AlignmentAngleToStaticPart(IPhysicalConstraint constraint, IConstraintPoint endPoint)
        {
            Precondition.ArgumentNotNull(constraint, "constraint");
            Precondition.ArgumentNotNull(endPoint, "endPoint");

            // Only the rotation of the indicator is wanted; the translation is cancelled next so
            // the point transform acts as a direction transform.
            IMatrix4x4 orientationTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();

            // Set the actual back vector from the indicator's transformation.
            orientationTransform.AddTransform((constraint as PhysicalConstraint).Indicator.Transformation);

            // Cancel the translation
            orientationTransform.AddTranslation(orientationTransform.Translation.Negate());

            // Transform the constraint's backwards vector to it's actual vector.
            IPoint3D trueVector = N3DFactory.PrimitivesFactory.CreatePoint3D(0, 0, 1);
            // Local +Z, rotated into world space, is the indicator's backward direction.
            trueVector = orientationTransform.MultiplyPoint(trueVector);

            //find the vector from the part, oriented towards the fixed constraint
            IPoint3D partVector;

            // if the location is on the constraint line, we do not need to go back in time to find what the part was
            // this is to prevent errors when hiding the part
            if (IsPartOnConstraintLine(constraint, constraint.StaticPart.Part.WorldTransform.Translation))
            {
                // A part on the line is measured with ConstraintCalculator directly rather than
                // with the local projection below.
                partVector = ConstraintCalculator.GetPartVector(constraint, constraint.StaticPart.Part.WorldTransform);
            }
            else
            {
                partVector = this.GetPartVector(constraint, endPoint.StaticPartMatrix);
            }
            // Signed angle in the constraint's frame; SetEndPoint negates it when rotating about
            // Y.
            return ConstraintCalculator.FindRelativeAngleBetweenVectors(partVector, trueVector, constraint);
        }         
        #endregion
    }
}
