namespace RallaLia.Extensibility.Plugins.Tasks
{
    /// <summary>
    /// The enum represents all possible run-time states for a task step.
    /// </summary>
    public enum StepCompletionState
    {
        /// <summary>
        /// The step has not been perform yet
        /// </summary>
        None = 0,

        /// <summary>
        /// The step is current being performed
        /// </summary>
        Active = 1,

        /// <summary>
        /// The step has been failed to perform its criteria
        /// </summary>
        Failed = 2,

        /// <summary>
        /// The step has been succeeded to perform its criteria
        /// </summary>
        Passed = 4,

        // Names other parts use for the states above.
        NotCompleted = None,
        InCompleted = Active,
        UnSuccessful = Failed,
        Successful = Passed,
        Completed = Passed,
    }
}
