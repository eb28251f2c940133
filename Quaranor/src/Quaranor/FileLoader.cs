/*
 * Loads VSpace data either in one call through LoadVSpace or in two steps: Begin returns a context
 * and Continue advances it with a progress monitor. Path-based calls forward to a VSpaceLoaderBase
 * bound to the root directory, while the stream-based Begin and ContinueLoadingVSpace are static
 * and use no instance state. The public overloads fix skipSizeQuery to false, and the overloads
 * that take it are private.
 */
using Quaranor.DataProvider;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Quaranor
{
    public partial class FileLoader : IDisposable
    {
        /// <summary>
        /// The parameterless constructor keeps this loader with a null root directory and leaves
        /// m_RootDirectory unset.
        /// </summary>
        private VSpaceLoaderBase m_VSpaceLoader = new VSpaceLoaderBase(null);
        Directory m_RootDirectory;

        public FileLoader()
        {
        }

        public FileLoader(Directory directory)
        {
            m_RootDirectory = directory;
            // Replaces the field-initializer loader, so both fields refer to the same directory.
            m_VSpaceLoader = new VSpaceLoaderBase(directory);
        }

        VSpace LoadVSpace(string vspacePath, ProgressMonitor monitor, int reserve, [MarshalAs(UnmanagedType.U1)] bool skipSizeQuery)
        {
            return m_VSpaceLoader.LoadVSpace(vspacePath, monitor, reserve, skipSizeQuery);
        }

        public VSpace LoadVSpace(string vspacePath, ProgressMonitor monitor, int reserve)
        {
            return m_VSpaceLoader.LoadVSpace(vspacePath, monitor, reserve, false);
        }

        public Directory RootDirectory
        {
            set { RootDirectory_set(value); }
        }

        VSpaceLoadingContext BeginLoadingVSpace(ref string vspacePath, int reserve, [MarshalAs(UnmanagedType.U1)] bool skipSizeQuery)
        {
            return m_VSpaceLoader.BeginLoadingVSpace(ref vspacePath, reserve, skipSizeQuery);
        }

        public static VSpaceLoadingContext BeginLoadingVSpace(IStream istream, int reserve, int dataSize)
        {
            return VSpaceLoaderBase.BeginLoadingVSpace(istream, reserve, dataSize);
        }

        /// <summary>
        /// vspacePath is passed by ref all the way down, so the loader may change the caller's
        /// string.
        /// </summary>
        public VSpaceLoadingContext BeginLoadingVSpace(ref string vspacePath, int reserve)
        {
            return m_VSpaceLoader.BeginLoadingVSpace(ref vspacePath, reserve, false);
        }

        public static void ContinueLoadingVSpace(VSpaceLoadingContext context, ProgressMonitor monitor)
        {
            VSpaceLoaderBase.ContinueLoadingVSpace(context, monitor);
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
