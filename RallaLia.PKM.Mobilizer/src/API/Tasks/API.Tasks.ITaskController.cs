/*
 * Defines the dual COM interface for driving tasks. Callers choose a task by its string ID, start
 * it, optionally at a given step, then pause, resume or stop it, and read the task, step and
 * controller state. TaskControllerState says whether the controller is idle, started or paused.
 * GetStepCompletionState reports the outcome for one step index.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace RallaLia.PKM.Mobilizer.API.Tasks
{
    public enum TaskStepCompletionState
    {
        /// <summary>
        /// The values are powers of two: Unattempted is 0, then 1, 2, 4 and 8.
        /// </summary>
        Unattempted = 0x0,
        Active = 0x1,
        Failed = 0x2,
        Passed = 0x4,
        Unset = 0x8,
    }

    public enum TaskControllerState
    {
        None = 0x0,
        Started = 0x1,
        Paused = 0x2,
    }

    [Guid("1689292A-C2B4-46e7-BB14-696CEF035877")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITaskController
    {
        #region Task State
        /// <summary>
        /// Indicates the currently selected Task
        /// </summary>
        [Browsable(false)]
        TaskProperties CurrentTask { get; } 

        /// <summary>
        /// Zero-based index of the current step
        /// </summary>
        int CurrentStepIndex { get; }

        StepProperties CurrentStep { get; }

        [Browsable(false)]
        int TaskCount { get; }

        [Browsable(false)]
        ArrayList TaskIDs { get; }

        /// <summary>
        /// Indicates if the TaskController is stopped, started, or paused
        /// </summary>
        TaskControllerState State { get; }

        bool ShowTaskSuccessMessage { get; set; }

        bool ShowAnimations { get; set; }
        #endregion Task State

        #region Task Methods
        void StartTask(string taskID);
        void StartTaskAtStep(string taskID, int startStep);
        void Pause();
        void Resume();
        void Stop();
        #endregion Task Methods

        #region PropertyReader Methods

        /// <summary>
        /// Turns a position among the TaskCount tasks into the string ID that StartTask and
        /// GetTaskProperties take.
        /// </summary>
        string GetTaskID(int index);
        TaskProperties GetTaskProperties(string taskID);
        /// <summary>
        /// This reader takes a step index, while the other readers take a task ID or a task
        /// position.
        /// </summary>
        TaskStepCompletionState GetStepCompletionState(int stepIndex);
        #endregion PropertyReader Methods
    }
}
