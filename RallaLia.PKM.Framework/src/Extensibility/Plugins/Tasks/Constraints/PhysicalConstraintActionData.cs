/*
 * Holds the distance and angle range of a physical constraint movement, plus tolerance values that
 * can be edited. The start and end distance and angle are fixed at construction. The four
 * tolerances start at the end values through ResetDefaultTolerance and can then be set freely. The
 * IsDefault properties check whether the tolerances still equal those end values, using the
 * absolute tolerance in IsSimilar. Clone rebuilds the object from the fixed values and then copies
 * the editable state over.
 */
using System;

using RallaLia.Extensibility.KnowledgeObject.Tasks;


namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks.Constraints
{
    /// <summary>
    /// Provides data used in constraint actions. Specifically meant for a constraint
    /// actions for positional physical constraints used in exploded views.
    /// </summary>
    public class PhysicalConstraintActionData :
        IConstraintActionData
    {
        #region Fields
        /// <summary>
        /// Absolute difference below which two doubles count as equal. For example, 10.0 and 10.004
        /// are similar, but 10.0 and 10.01 are not.
        /// </summary>
        private static readonly double NumberTolerance = 0.005;

        /// <summary>
        /// These four values are readonly and can only be set in the constructor. That is why Clone
        /// has to pass them as constructor arguments.
        /// </summary>
        private readonly double m_StartDistance;
        private readonly double m_EndDistance;
        private readonly double m_StartAngle;
        private readonly double m_EndAngle;

        /// <summary>
        /// Tolerance fields. They are mutable and hold the end distance or end angle until a setter
        /// changes them.
        /// </summary>
        private double m_StartToleranceDistance;
        private double m_EndToleranceDistance;
        private double m_StartToleranceAngle;
        private double m_EndToleranceAngle;

        private bool m_ToleranceVisible = false;

        #endregion
        #region Public Properties ...
        public double StartDistance
        {
            get { return this.m_StartDistance; }
        }
        public double EndDistance
        {
            get { return this.m_EndDistance; }
        }
        public double StartAngle
        {
            get { return this.m_StartAngle; }
        }
        public double EndAngle
        {
            get { return this.m_EndAngle; }
        }
        public double StartToleranceDistance
        {
            get { return this.m_StartToleranceDistance; }
            set { this.m_StartToleranceDistance = value; } 
        }
        public double EndToleranceDistance
        {
            get { return this.m_EndToleranceDistance; }
            set { this.m_EndToleranceDistance = value; } 
        }
        public double StartToleranceAngle
        {
            get { return this.m_StartToleranceAngle; }
            set { this.m_StartToleranceAngle = value; }
        }
        public double EndToleranceAngle
        {
            get { return this.m_EndToleranceAngle; }
            set { this.m_EndToleranceAngle = value; }
        }
        #endregion  
        #region Public Utility Properties

        /// <summary>
        /// True only when the distance tolerances and the angle tolerances both still match their
        /// end values.
        /// </summary>
        public bool IsDefaultTolerance
        {
            get
            { 
                return this.IsDefaultDistanceTolerance && this.IsDefaultAngleTolerance; 
            }
        }

        public bool IsDefaultDistanceTolerance
        {
            get
            {
                // Both tolerances must be within NumberTolerance of m_EndDistance. With
                // EndDistance 20, a start tolerance of 20.003 and an end tolerance of 20, the
                // result is true. Setting the start tolerance to 18 makes it false.
                return this.IsSimilar(this.m_EndDistance, this.m_StartToleranceDistance) && this.IsSimilar(this.m_EndDistance, this.m_EndToleranceDistance);
            }
        }

        public bool IsDefaultAngleTolerance
        {
            get
            {
                return this.IsSimilar(this.m_EndAngle, this.m_StartToleranceAngle) && this.IsSimilar(this.m_EndAngle, this.m_EndToleranceAngle);
            }
        }

        public bool ToleranceVisible
        {
            get
            {
                return this.m_ToleranceVisible;
            }
            set
            {
                this.m_ToleranceVisible = value;
            }
        }
        #endregion
        #region Constructors and Destructors ...

        public PhysicalConstraintActionData(double startDistance, double endDistance, double startAngle, double endAngle)
        {
            this.m_StartDistance = startDistance;
            this.m_EndDistance = endDistance;
            this.m_StartAngle = startAngle;
            this.m_EndAngle = endAngle;

            // Puts the tolerances at their default values, so a new instance reports
            // IsDefaultTolerance as true and ToleranceVisible as false.
            this.ResetDefaultTolerance();
        }

        #endregion
        #region IConstraintActionData Members

        /// <summary>
        /// Creates a new <see cref="IConstraintActionData"/> object that is a copy
        /// of the current instance.
        /// </summary>
        /// <returns>A new <see cref="IConstraintActionData"/> object that is a copy
        /// of the current instance.</returns>
        public IConstraintActionData Clone()
        {
            // The constructor resets the tolerances first, and the object initializer runs after
            // it. This order is what lets the copied tolerances and visibility replace the
            // defaults. Without the initializer, the clone would lose any edited tolerances.
            return new PhysicalConstraintActionData(this.StartDistance, this.EndDistance, this.StartAngle, this.EndAngle)
            {
                StartToleranceAngle = this.StartToleranceAngle,
                EndToleranceAngle = this.EndToleranceAngle,
                StartToleranceDistance = this.StartToleranceDistance,
                EndToleranceDistance = this.EndToleranceDistance,
                ToleranceVisible = this.ToleranceVisible
            };
        }

        /// <summary>
        /// Resets the tolerances to the default values: 
        /// Start Tolerance => End Distance, 
        /// End Tolerance => End Distance
        /// </summary>
        public void ResetDefaultTolerance()
        {
            // Both the start and end distance tolerances take m_EndDistance, not m_StartDistance.
            // This is the same value IsDefaultDistanceTolerance checks against.
            this.m_StartToleranceDistance = this.m_EndToleranceDistance = this.m_EndDistance;
            this.m_StartToleranceAngle = this.m_EndToleranceAngle = this.m_EndAngle;
            this.m_ToleranceVisible = false;
        }
        #endregion

        #region Private Methods
        private bool IsSimilar(double first, double second)
        {
            // The comparison is strict, so a difference of exactly NumberTolerance is not similar.
            // If either value is NaN, the result is false.
            return Math.Abs(first - second) < PhysicalConstraintActionData.NumberTolerance;
        }
        #endregion
    }
}
