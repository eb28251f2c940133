/*
 * Serializes values into an XML document held through native pointers, together with an output
 * stream and a current-node pointer. Typed Write overloads forward to value-specific helpers, and
 * Enter only sets m_HasNewLevel.
 */
using System;
using System.Drawing.Imaging;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Windows.Forms;
using Quaranor.DataProvider;

namespace Quaranor
{
    public partial class XmlSerializableWriter : ISerializableWriter, IDisposable
    {
        private OStream m_Stream;
        private unsafe TiXmlDocument* m_Document;
        private unsafe TiXmlNode* m_CurrentElement;
        private bool m_HasNewLevel;

        private void ReleaseUnmanagedResources()
        {
            // Passes true to Finalizer to do the unmanaged cleanup.
            this.Finalizer(true);
        }

        public virtual void Write([MarshalAs(UnmanagedType.U1)] bool value)
        {
            this.WriteBooleanValue(value);
        }

        public virtual void Write(double value)
        {
            this.WriteDoubleValue(value);
        }

        public virtual void Write(int value)
        {
            this.WriteIntValue(value);
        }

        public virtual void Enter()
        {
            this.m_HasNewLevel = true;
        }

        /// <summary>
        /// HandleProcessCorruptedStateExceptions lets corrupted-state exceptions, such as access
        /// violations, reach catch blocks in this method. Passing true runs ReleaseManagedResources
        /// only; passing false runs ReleaseUnmanagedResources only.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseManagedResources();
            }
            else
            {
                this.ReleaseUnmanagedResources();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

}
