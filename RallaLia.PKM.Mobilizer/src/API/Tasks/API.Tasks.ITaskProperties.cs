using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;

namespace RallaLia.PKM.Mobilizer.API.Tasks
{
    /// <summary>
    /// Dual COM interface: members are reached by vtable slot as well as by dispatch ID, so add new
    /// ones at the end only. Read-only and settable members are mixed here.
    /// </summary>
    [Guid("2B77891C-C80D-4b93-967D-B0DE78A6753A")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITaskProperties
    {
        /// <summary>
        /// Full Path name of the Task
        /// </summary>
        [Browsable(false)]
        string Name { get; }

        /// <summary>
        /// Description of the task
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Unique GUID that identifies the Task
        /// </summary>
        [Browsable(false)]
        string ID { get; }

        /// <summary>
        /// Message to be displayed when the entire task is completed
        /// </summary>
        [Browsable(false)]
        string SuccessMessage { get; }
        
        /// <summary>
        /// Number of steps the Task entails
        /// </summary>
        [Browsable(false)]
        int StepCount { get; }

        /// <summary>
        /// The steps in the StepPlaylist
        /// </summary>
        [Browsable(false)]
        ArrayList Steps { get; }

        /// <summary>
        /// The shuffled playlist that enumerates the Task's steps
        /// </summary>
        [Browsable(false)]
        ArrayList StepPlaylist { get; }
        
        /// <summary>
        /// Image of the Task as framed in the initial camera position
        /// </summary>
        Bitmap StartSnapshot { get; }

        /// <summary>
        /// True indicates that users can immediately restart this task.
        /// False means they will have to wait until the Task is Stopped and restarted.
        /// </summary>
        bool RestartAnywhere { get; set; }

        /// <summary>
        /// Indicates that users can complete the listed steps in any order.
        /// </summary>
        bool CompleteStepsInAnyOrder { get; set; }

        /// <summary>
        /// Indicates if users are allowed to Redo steps they have already passed, or if after passing 
        /// a step the Viewer should just move directly to the next
        /// </summary>
        bool AllowUsersToRedoSteps { get; set; }

        /// <summary>
        /// Indicates if the task finishes when the last listed step is completed
        /// </summary>
        bool FinishTaskWhenLastListedStepCompleted { get; set; }
        
        /// <summary>
        /// Level of Basic, Advanced, or Custom Action for Failure actions
        /// </summary>
        int LevelOfFailureActions { get; set; }
        
        /// <summary>
        /// Returns the parts from the Listed Steps in a random order
        /// </summary>
        bool RandomizeStepOrder { get; set; }

        /// <summary>
        /// Number of steps that are being randomized
        /// </summary>
        int NumberOfStepsToDisplay { get; set; }

        /// <summary>
        /// Indicates if the Task has steps with StepType = Detach
        /// </summary>
        bool UsesPartsBin { get; }

        /// <summary>
        /// screentips for the workspace
        /// </summary>
        bool WorkspaceScreenTipsVisible { get; set; }

        /// <summary>
        /// screentips for the parts bin
        /// </summary>
        bool PartsBinScreenTipsVisible { get; set; }

        /// <summary>
        /// shows the user if an attachment will be created if parts are dropped on each other
        /// </summary>
        bool AutomaticPartAttachmentAllowed { get; set; }


        /// <summary>
        /// This returns the interface type, so callers reach step data without the concrete
        /// StepProperties class that ITaskController.CurrentStep exposes.
        /// </summary>
        IStepProperties GetStepProperties(int index);
    }
}
