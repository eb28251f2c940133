/*
 * A disposable workspace object that wraps another; the pool inserts the inner one into the
 * workspace.
 */
using RallaLia.Extensibility.N3DServices;
using System;

namespace RallaLia.PKM.Flows.Common.N3DServices
{
    internal interface IWrappedWorkspaceObject : IWorkspaceObject, IDisposable
    {
        IWorkspaceObject WrappedWorkspaceObject { get; }
    }
}
