namespace RallaLia.Extensibility.Producer.UserInterfaces
{
    /// <summary>
    /// Extends the functionality of a producer main window
    /// to include the ability to enter and exit edit mode with
    /// the model.
    /// </summary>
    public interface IProducerModelWindow : IProducerWindow
    {
        /// <summary>
        /// Exposes whether some plugin has entered update mode against the model.
        /// </summary>
        bool IsModelInEdit { get; }

        /// <summary>
        /// A plugin has pressed some button, so any intermittent updating against 
        /// the model should be disabled.
        /// </summary>
        void BeginModelEdit();

        /// <summary>
        /// A plugin has pressed some button, or something else occurred such that 
        /// any intermittent updating against the model should be enabled again.
        /// </summary>
        void EndModelEdit();
    }
}
