using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins;
using System.Windows.Forms;

namespace RallaLia.Extensibility.Producer.Tasks
{
    /// <summary>
    /// This interface may be implemented by the Producer/Tutor manager to add a task UI of choice.
    /// </summary>
    public interface ITaskStepPropertiesUI : IProducerPlugin, IPlugin
    {
        /// <summary>
        /// Gets the type of the step this properties UI object relates to.
        /// </summary>
        string StepType { get; }

        /// <summary>Returns the properties display container.</summary>
        Control GetPropertiesControl(ITaskStep step);
    }

}
