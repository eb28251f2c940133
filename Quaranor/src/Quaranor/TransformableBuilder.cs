/*
 * Builds a Transformable from an ISerializableReader, keeping the reader and the result in fields.
 * It offers checkpoint helpers that capture and restore the reader's state as mementos.
 */
using System;
using System.Drawing.Imaging;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Windows.Forms;
using Quaranor.DataProvider;

namespace Quaranor
{
    public class TransformableBuilder : IBuilder, IDisposable
    {
        private ISerializableReader m_Reader;
        private Transformable m_Transformable;
        public TransformableBuilder(ISerializableReader reader)
        {
            this.m_Reader = reader;
            // Null until assigned; GetTransformable returns whatever is held, null included.
            this.m_Transformable = null;
        }

        public Transformable GetTransformable()
        {
            return this.m_Transformable;
        }

        public TransformableTrait GetTransformableTrait()
        {
            // Always returns a default-initialized trait; no reader data is consulted.
            TransformableTrait trait = default(TransformableTrait);
            return trait;
        }

        private ReaderMemento SaveCheckPoint(ISerializableReader reader)
        {
            // The cast throws InvalidCastException unless the reader is an XmlSerializableReader;
            // RestoreCheckPoint makes the same cast.
            return ((XmlSerializableReader) reader).CreateMemento();
        }

        private void RestoreCheckPoint(ISerializableReader reader, ReaderMemento m)
        {
            ((XmlSerializableReader) reader).RestoreMemento(m);
        }

        private void ReleaseManagedResources()
        {
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseManagedResources();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

}
