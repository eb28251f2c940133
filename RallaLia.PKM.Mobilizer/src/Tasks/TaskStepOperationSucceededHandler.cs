using System;
using RallaLia.Viewer.Extensibility.Tasks;

namespace RallaLia.PKM.Mobilizer.Tasks
{
    /// <summary>
    /// Delegate for the OperationSucceeded event
    /// </summary>
    internal delegate void TaskStepOperationSucceededHandler(ITaskPart part);
}
