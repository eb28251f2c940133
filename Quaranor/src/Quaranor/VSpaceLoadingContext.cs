/*
 * Carries one VSpace load from its begin step to its continue step: the resulting geometry, a
 * native EmptyVSpace, the source stream with a flag for closing it, and the header size. Teardown
 * destroys and frees only the EmptyVSpace and nulls that pointer, so a second run does nothing.
 * Both Dispose branches and the finalizer lead to the same teardown.
 */
using Quaranor.DataProvider;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Quaranor
{
    public class VSpaceLoadingContext : IDisposable
    {
        public VSpace m_VSpaceGeometry;
        public unsafe EmptyVSpace* m_emptyVSpace;
        public IStream m_originalStream;
        public bool m_closeStream;
        public ulong m_headerSize;

        ~VSpaceLoadingContext()
        {
            Finalizer(true);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public VSpace VSpaceGeometry
        {
            get { return VSpaceGeometry_get(); }
        }

        public VSpace VSpaceGeometry_get()
        {
            return m_VSpaceGeometry;
        }

        unsafe void Finalizer([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            EmptyVSpace* em;
            em = m_emptyVSpace;

            if (em != null)
            {
                Module1.DestroyEmptyVSpace(em);
                Module1.delete(em);
                // Nulling the pointer makes any later pass skip the destroy and delete.
                m_emptyVSpace = null;
            }
            return;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.DisposeManaged();
                return;
            }
            this.DisposeUnmanaged();
        }

        private void DisposeManaged()
        {
            Finalizer(true);
        }

        private void DisposeUnmanaged()
        {
            Finalizer(true);
        }
    }
}
