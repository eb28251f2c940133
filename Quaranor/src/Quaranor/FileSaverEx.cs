/*
 * Holds a root directory for saving, taken from the constructor or replaced through the write-only
 * RootDirectory property, which delegates to RootDirectory_set.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Windows.Forms;
using Quaranor.DataProvider;

namespace Quaranor
{
    public partial class FileSaverEx : IDisposable
    {
        private Quaranor.DataProvider.Directory m_RootDirectory;
        public FileSaverEx(Quaranor.DataProvider.Directory directory)
        {
            this.m_RootDirectory = directory;
        }

        public Quaranor.DataProvider.Directory RootDirectory
        {
            set
            {
                this.RootDirectory_set(value);
            }
        }

        /// <summary>
        /// Both disposal paths are empty here; Dispose() still suppresses finalization afterwards.
        /// </summary>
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
