/*
 * Gives actions the standard IDisposable pattern. Subclasses override Dispose(bool) to release
 * their resources, and the base class itself releases nothing.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Quaranor.Action
{
    public abstract class ActionBase : IDisposable
    {
        void _Dispose()
        {
        }

        public ActionBase()
        {
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            // Stops the GC from finalizing this object once Dispose(true) has run.
            GC.SuppressFinalize(this);
        }
    }
}
