/*
 * Declares the IDispatch COM event interface for task callbacks. It uses dispatch IDs 2305 to 2308
 * for the task lifecycle. It adds the same step-failed and step-succeeded members and IDs 2309 and
 * 2310 that IStepEvents declares, so one sink sees one set of IDs for both.
 */
using System;
using System.Runtime.InteropServices;

namespace RallaLia.PKM.Mobilizer.API.Tasks
{
    [Guid("35EEDD4A-8E61-4943-8B50-DF5182A485FD")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ITasksEvents
    {
        [DispId(2305)]
        void TaskSelected(object sender, TaskSelectedEventArguments taskSelectedEventArguments);
        [DispId(2306)]
        void TaskStarted(object sender, TaskStartedEventArguments taskStartedEventArguments);
        [DispId(2307)]
        void TaskStopped(object sender, TaskStoppedEventArguments taskStoppedEventArguments);
        [DispId(2308)]
        void TaskSucceeded(object sender, TaskSucceededEventArguments taskSuceededEventArguments);
        [DispId(2309)]
        void StepFailed(object sender, StepFailedEventArguments stepFailedEventArguments);
        [DispId(2310)]
        void StepSucceeded(object sender, StepSucceededEventArguments stepSucceededEventArguments);
    }
}
