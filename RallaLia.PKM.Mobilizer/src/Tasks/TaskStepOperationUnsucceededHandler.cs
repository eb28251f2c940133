using System;
using RallaLia.Viewer.Extensibility.Tasks;

namespace RallaLia.PKM.Mobilizer.Tasks
{
    /// <summary>
    /// Delegate for the OperationUnsucceeded event
    /// </summary>
    internal delegate void TaskStepOperationUnsucceededHandler(ITaskPart part);
}
