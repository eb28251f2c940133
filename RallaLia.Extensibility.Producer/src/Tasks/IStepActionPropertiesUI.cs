using System;
using System.Windows.Forms;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins;
using RallaLia.Extensibility.Plugins.Tasks;
using System.Collections.Generic;
using System.Drawing;

namespace RallaLia.Extensibility.Producer.Tasks
{
    /// <summary>
    /// This interface may be implemented by the Producer/Tutor manager to add a step action type of choice.
    /// </summary>
    public interface IStepActionPropertiesUI : IProducerPlugin, IPlugin
    {
        /// <summary>
        /// Returns the action type as a string.
        /// The Action type should be given a unique name
        /// by the developer who creates the action.
        /// </summary>
        string ActionType { get; }

        /// <summary>
        /// Gets or sets the action this UI object represents
        /// </summary>
        ITaskAction Action { get; set; }

        /// <summary>Returns the properties display container.</summary>
        Control GetPropertiesControl();

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="step">the step into which the action will go</param>
        void Initialize(ITaskStep step);

        /// <summary>
        /// Checks whether the configured action is usable in the given step for the given sequence.
        /// The sequence picks which action of the step is meant: the start, success or failure one.
        /// </summary>
        bool ValidateAction(ITaskStep step, ActionSequence actionSequence);

        /// <summary>
        /// Allow the dialog to know what the action names should be
        /// </summary>
        /// <param name="actionNames">The action names for the possible values in this dialog</param>
        void SetPossibleActionNames(IEnumerable<String> actionNames);

        /// <summary>Called when the type is modified.</summary>
        event EventHandler<EventArgs<String>> TypeModified;

        /// <summary>
        /// The task action that does wizard work, suitable for having the "Next" button pressed
        /// </summary>
        ITaskAction NewActionInstance { get; }

        /// <summary>
        /// Icon for the action to be shown on the steartup page
        /// </summary>
        Image Icon { get; }

        /// <summary>
        /// 0 for cameras, 1 for animations, 2 for effects, 3 for brackets, 4 for argument creation, 5 for image, 6 for audio
        /// </summary>
        int Order { get; }
    }

    /// <summary>
    /// Which start action of a pair do we want
    /// </summary>
    public enum ActionSequence
    {
        /// <summary>
        /// Action run when the step begins.
        /// </summary>
        Start,
        /// <summary>
        /// Action run when the step is completed correctly; Failure is the one for a wrong attempt.
        /// </summary>
        Success,
        Failure,
        /// <summary>
        /// No action list.
        /// </summary>
        None,

        // Names other parts use for the lists above.
        BeforePrimaryAction = Start,
        PrimaryAction = Success,
        OnFailure = Failure,
        OnFail = Failure,
        Negative = Failure
    }

}
