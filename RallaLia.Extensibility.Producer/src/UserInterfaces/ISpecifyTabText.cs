namespace RallaLia.Extensibility.Producer.UserInterfaces
{
    /// <summary>
    /// Allows dynamic changing of tab text
    /// </summary>
    public interface ISpecifyTabText
    {
        /// <summary>
        /// The tab text.
        /// </summary>
        string TabText { get; set; }
    }
}
