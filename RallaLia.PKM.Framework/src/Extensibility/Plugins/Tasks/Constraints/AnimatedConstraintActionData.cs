using System;

using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.Framework.Utility;


namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks.Constraints
{
    /// <summary>
    /// Provides data used in constraint actions. Specifically meant for a constraint
    /// action for positional constraints used in animated movements.
    /// </summary>
    public class AnimatedConstraintActionData :
        IConstraintActionData
    {
        #region Public Properties
        /// <summary>
        /// The time to start movement
        /// </summary>
        public TimeSpan StartTime { get; set; }
        /// <summary>
        /// The time to end movement
        /// </summary>
        public TimeSpan EndTime { get; set; }

        /// <summary>
        /// By default the tolerance times equal EndTime; see ResetDefaultTolerance.
        /// </summary>
        public TimeSpan StartToleranceTime { get; set; }
        public TimeSpan EndToleranceTime { get; set; }
        #endregion
        #region Public Utility Properties
        /// <summary>
        /// True while both tolerance times still match EndTime within
        /// ConstraintCalculator.IsSimilar.
        /// </summary>
        public bool IsDefaultTolerance { 
            get
            {
                return ConstraintCalculator.IsSimilar(this.EndTime, this.StartToleranceTime) && ConstraintCalculator.IsSimilar(this.EndTime, this.EndToleranceTime);
            }
        }

        public bool ToleranceVisible { get; set; }

        #endregion
        #region Constructors and Destructors ...
        public AnimatedConstraintActionData(TimeSpan startTime, TimeSpan endTime)
        {
            this.StartTime = startTime;
            this.EndTime = endTime;

            this.ResetDefaultTolerance();
        }
        /// <summary>
        /// The parameterless constructor leaves every time at TimeSpan.Zero and does not set the
        /// default tolerances.
        /// </summary>
        public AnimatedConstraintActionData()
        {
        }
        #endregion
        #region IConstraintActionData Members

        /// <summary>
        /// Creates a new <see cref="IConstraintActionData"/> object that is a copy
        /// of the current instance.
        /// </summary>
        /// <returns>A new <see cref="AnimatedConstraintActionData"/> object that is a copy
        /// of the current instance.</returns>
        public IConstraintActionData Clone()
        {
            // The constructor resets the tolerances, so the copied tolerance values are assigned
            // afterwards to override that reset.
            return new AnimatedConstraintActionData(this.StartTime, this.EndTime)
            {
                EndToleranceTime = this.EndToleranceTime,
                StartToleranceTime = this.StartToleranceTime,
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
            // The default tolerance is a zero-width window at EndTime. For example, EndTime
            // 00:00:05 gives start and end tolerance times of 00:00:05.
            this.StartToleranceTime = this.EndToleranceTime = this.EndTime;
            this.ToleranceVisible = false;
        }
        #endregion

        public bool IsAtEndTime(TimeSpan time)
        {
            return ConstraintCalculator.IsSimilar(time, this.EndTime);
        }
    }
}
