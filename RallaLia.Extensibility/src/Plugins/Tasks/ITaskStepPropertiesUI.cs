using RallaLia.Extensibility.KnowledgeObject.Tasks;
using System.Windows.Forms;

namespace RallaLia.Extensibility.Plugins.Tasks
{
    /// <summary>
    /// Supplies the properties editor control for one step type.
    /// </summary>
    public interface ITaskStepPropertiesUI : IPlugin
    {
        /// <summary>
        /// Gets the type of step the this plugin supports
        /// </summary>
        string StepType { get; }

        /// <summary>
        /// Gets the Windows Forms Control for this plugin. This
        /// control is returned each time to the caller and each time
        /// should be populated with the ITaskStep if it is the same
        /// </summary>
        Control GetPropertiesControl(ITaskStep step);
    }
}
