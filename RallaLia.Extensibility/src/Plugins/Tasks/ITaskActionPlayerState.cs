/*
 * Holds a snapshot of player state that names only its task action.
 */
using System;

namespace RallaLia.Extensibility.Plugins.Tasks
{
    public interface ITaskActionPlayerState
    {
        ITaskAction Action { get; }
    }
}
