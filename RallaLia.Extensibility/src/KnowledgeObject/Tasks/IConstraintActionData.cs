namespace RallaLia.Extensibility.KnowledgeObject.Tasks
{
	/// <summary>
	/// Per-action constraint tolerance settings.
	/// </summary>
	public interface IConstraintActionData
	{
        /// <summary>
        /// Returns a bool indicating if the tolerance is at its default value.
        /// </summary>
        bool IsDefaultTolerance { get; }

        /// <summary>
        /// Gets or Sets flag indicating if visualization of the tolerance value to places constraints
        /// </summary>
        bool ToleranceVisible { get; set; }

		/// <summary>
		/// Clone this object and return a new copy of it
		/// </summary>
		/// <returns>the new cloned object</returns>
		IConstraintActionData Clone();

		/// <summary>
		/// Reset tolerance value to its default
		/// </summary>
	    void ResetDefaultTolerance();
	}
}
