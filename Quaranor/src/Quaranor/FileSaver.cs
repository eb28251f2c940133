/*
 * Passes VSpace objects to the SaveVSpace overloads, either one at a time or as a batch checked
 * against a second filter list. SaveVSpaces walks the first list and hands each entry to
 * SaveVSpaceImpl. SaveVSpaceImpl passes the entry on only when the filter list is null or holds
 * that exact instance, and then drops that instance from the filter list. The root directory comes
 * from the constructor or the write-only RootDirectory property; the parameterless constructor
 * leaves it null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Windows.Forms;
using Quaranor.DataProvider;

namespace Quaranor
{
    public partial class FileSaver : IDisposable
    {
        private Quaranor.DataProvider.Directory m_RootDirectory;
        public FileSaver(Quaranor.DataProvider.Directory directory)
        {
            this.m_RootDirectory = directory;
        }

        public FileSaver()
        {
        }

        public void SaveVSpace(VSpace vspace, BasicProgressMonitor monitor)
        {
            // Forwards with null as the middle argument, so only the monitor is supplied.
            this.SaveVSpace(vspace, null, monitor);
        }

        public Quaranor.DataProvider.Directory RootDirectory
        {
            set
            {
                this.RootDirectory_set(value);
            }
        }

        private void SaveVSpaces(ref IList vspaces, ref IList vspacesFromObjects)
        {
            VSpace current = null;
            IteratorAdapter adapter = new IteratorAdapter(vspaces);
            if (adapter.MoveNext())
            {
                do
                {
                    current = (VSpace)adapter.Current;
                    SaveVSpaceImpl(ref current, ref vspacesFromObjects);
                }
                while (adapter.MoveNext());
            }
        }

        private void SaveVSpaceImpl(ref VSpace vsp, ref IList vspaces)
        {
            VSpace current;
            IList list = vspaces;
            if (list == null)
            {
                this.SaveVSpace(vsp, null, null);
            }
            else
            {
                IteratorAdapter adapter = new IteratorAdapter(list);
                if (adapter.MoveNext())
                {
                    do
                    {
                        current = (VSpace)adapter.Current;
                        // The object casts force reference comparison, so a distinct VSpace that
                        // is only equal in content does not match.
                        if ((object)vsp == (object)current)
                        {
                            this.SaveVSpace(vsp, null, null);
                            // Removing the match means a VSpace listed twice in the first list is
                            // passed on only once. The break exits right after the list changes,
                            // so the adapter is never advanced over the modified list.
                            vspaces.Remove(current);
                            break;
                        }
                    }
                    while (adapter.MoveNext());
                }
            }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

}
