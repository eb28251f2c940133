using System.Collections;

namespace RallaLia.PKM.Mobilizer.API.Tasks
{
    /// <summary>
    /// CalloutDuration is an int, so it holds whole seconds only: 2.5 s cannot be expressed.
    /// </summary>
    public interface IShowCalloutActionProperties : IStepActionProperties
    {
        ArrayList Callouts { get; }

        /// <summary>
        /// Duration to display callouts in seconds
        /// </summary>
        int CalloutDuration { get; }
    }
}
