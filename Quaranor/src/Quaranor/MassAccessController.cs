/*
 * Scoped guard over a directory's mass access. The constructor starts writing access for
 * kForWriting and reading access for any other mode, and Dispose stops it, so a using block keeps
 * start and stop paired.
 */
using Quaranor.DataProvider;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Quaranor
{
    class MassAccessController : IDisposable
    {
        private Directory m_dir;

        public MassAccessController(Directory dir, MassAccessMode mode)
        {
            m_dir = dir;
            if (mode == MassAccessMode.kForWriting)
                m_dir.StartMassAccessForWriting();
            else
                m_dir.StartMassAccessForReading();
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                m_dir.StopMassAccess();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
