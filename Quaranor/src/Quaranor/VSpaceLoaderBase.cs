/*
 * Holds the root directory and a size-reported flag for loading VSpace data. LoadVSpace runs a
 * whole load: it gets a context from BeginLoadingVSpace, drives it with ContinueLoadingVSpace and
 * the monitor, then returns the context's geometry. Dispose releases nothing.
 */
using Quaranor.DataProvider;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Quaranor
{
    public partial class VSpaceLoaderBase : IDisposable
    {
        Quaranor.DataProvider.Directory m_RootDirectory;
        /// <summary>
        /// Starts false, and only SizeReported_set changes it here.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)] bool m_sizeReported;

        public VSpaceLoaderBase(Directory rootDirectory)
        {
            m_RootDirectory = rootDirectory;
            m_sizeReported = false;
        }

        public Quaranor.DataProvider.Directory Directory_get()
        {
            return m_RootDirectory;
        }

        public void Directory_set(Quaranor.DataProvider.Directory value)
        {
            m_RootDirectory = value;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SizeReported_get()
        {
            return m_sizeReported;
        }

        public void SizeReported_set([MarshalAs(UnmanagedType.U1)] bool value)
        {
            m_sizeReported = value;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public VSpace LoadVSpace(string vspacePath, ProgressMonitor monitor, int reserve, [MarshalAs(UnmanagedType.U1)] bool skipSizeQuery)
        {
            VSpaceLoadingContext context = this.BeginLoadingVSpace(ref vspacePath, reserve, skipSizeQuery);
            ContinueLoadingVSpace(context, monitor);
            // Geometry is read only after ContinueLoadingVSpace has run on the context; the
            // context itself is not disposed here.
            return context.VSpaceGeometry_get();
        }
    }
}
