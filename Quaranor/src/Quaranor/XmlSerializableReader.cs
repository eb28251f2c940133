/*
 * Reads serialized values from an XML document held through native TiXml pointers. A
 * current-element cursor and a flag for whether iteration has reached the first child track the
 * reading position. The Peek and Read overloads forward to ReadElementAttribute, ReadBool,
 * ReadDouble and ReadInt, so the two Peek overloads call exactly what reading calls. A
 * ReaderMemento saves and restores the position, and NewBuilderInstance hands out builders bound
 * to this reader.
 */
using Quaranor.DataProvider;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Quaranor
{
    public partial class XmlSerializableReader : ISerializableReader, IDisposable
    {
        Quaranor.DataProvider.IStream m_Stream;
        unsafe TiXmlDocument* m_Document;
        unsafe TiXmlNode* m_CurrentElement;
        [MarshalAs(UnmanagedType.U1)]
        bool m_HasIteratedToFirstChild;

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public virtual bool PeekElementAttribute(sbyte* element, int* attribute)
        {
            return ReadElementAttribute(element, attribute);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public virtual bool PeekElementAttribute(sbyte* element, NativeInterop.NativeNodeAllocator* attribute)
        {
            return ReadElementAttribute(element, attribute);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public virtual bool Read(bool* value)
        {
            return ReadBool(value);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public virtual bool Read(double* value)
        {
            return ReadDouble(value);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public virtual bool Read(int* value)
        {
            return ReadInt(value);
        }

        /// <summary>
        /// Captures only the cursor and the first-child flag, not the document, so restoring
        /// rewinds the position without touching the document.
        /// </summary>
        unsafe public ReaderMemento CreateMemento()
        {
            ReaderMemento memento;

            memento = new ReaderMemento(m_CurrentElement, m_HasIteratedToFirstChild);
            return memento;
        }

        /// <summary>
        /// Restores both values together so the cursor and the first-child flag stay consistent
        /// with each other.
        /// </summary>
        unsafe public void RestoreMemento(ReaderMemento A_0)
        {
            m_CurrentElement = A_0.GetElement();
            m_HasIteratedToFirstChild = A_0.GetHasIteratedToFirstChild();
        }

        public virtual IBuilder NewBuilderInstance()
        {
            return new TransformableBuilder(this);
        }

        ~XmlSerializableReader()
        {
            Finalizer(true);
        }

        /// <summary>
        /// Either branch ends in Finalizer(true), so both paths perform the same teardown.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                this.DisposeManaged();
                return;
            }
            this.DisposeUnmanaged();
        }

        private void DisposeUnmanaged()
        {
            Finalizer(true);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
