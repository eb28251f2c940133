namespace RallaLia.PKM.N3DServices.N3DProxies
{
    using System.Collections;
    using RallaLia.Extensibility.N3D;
    using Quaranor;

    /// <summary>
    /// Represents the proxy for a <see cref="Quaranor.DataProvider.ZipfileFolder"/> as a <see cref="IZipfileFolder"/>.
    /// </summary>
    internal class ZipfileFolderProxy :
        ProxyBase<Quaranor.DataProvider.ZipfileFolder>, IZipfileFolder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZipfileFolderProxy"/> class.
        /// </summary>
        /// <param name="folder">The folder.</param>
        public ZipfileFolderProxy(Quaranor.DataProvider.ZipfileFolder folder) : base(folder)
        {
        }

        /// <summary>
        /// Gets or sets the path to the folder.
        /// </summary>
        /// <value>The path to the folder.</value>
        public string Path
        {
            // Each member casts the wrapped ZipfileFolder to Directory, because the folder
            // operations are called through Directory.
            get { return ((Quaranor.DataProvider.Directory)m_WrappedObject).Path_get(); }
            set { ((Quaranor.DataProvider.Directory)m_WrappedObject).Path_set(value); }
        }

        /// <summary>
        /// Wraps a zip file folder in a proxy.
        /// </summary>
        /// <param name="folder">The folder.</param>
        public static explicit operator ZipfileFolderProxy(Quaranor.DataProvider.ZipfileFolder folder)
        {
            // Each conversion creates a new proxy around the folder.
            return new ZipfileFolderProxy(folder);
        }

        /// <summary>
        /// Deletes the file at <paramref name="subPath"/>.
        /// </summary>
        /// <param name="subPath">The sub path.</param>
        public void Delete(string subPath)
        {
            ((Quaranor.DataProvider.Directory)m_WrappedObject).Delete(subPath);
        }

        /// <summary>
        /// Returns an <see cref="T:IList"/> of <see cref="string"/> for each directory contained within <paramref name="subPath"/>.
        /// </summary>
        /// <param name="subPath">The sub path.</param>
        /// <returns>An <see cref="T:IList"/> of <see cref="string"/> for each directory contained within <paramref name="subPath"/>.</returns>
        public IList Directories(string subPath)
        {
            // The list returned is the engine's own, so the proxy makes no copy of it.
            return ((Quaranor.DataProvider.Directory)m_WrappedObject).Directories(subPath);
        }

        /// <summary>
        /// Returns an <see cref="T:IList"/> of <see cref="string"/> for each file contained within <paramref name="subPath"/>.
        /// </summary>
        /// <param name="subPath">The sub path.</param>
        /// <returns>
        /// An <see cref="T:IList"/> of <see cref="string"/> for each file contained within <paramref name="subPath"/>.
        /// </returns>
        public IList Files(string subPath)
        {
            return ((Quaranor.DataProvider.Directory)m_WrappedObject).Files(subPath);
        }

        /// <summary>
        /// Determines whether the specified sub path is a directory.
        /// </summary>
        /// <param name="subPath">The sub path.</param>
        /// <returns><c>true</c> if the specified sub path is directory; otherwise, <c>false</c>.</returns>
        public bool IsDirectory(string subPath)
        {
            return ((Quaranor.DataProvider.Directory)m_WrappedObject).IsDirectory(subPath);
        }

        /// <summary>
        /// Determines whether the specified sub path is file.
        /// </summary>
        /// <param name="subPath">The sub path.</param>
        /// <returns><c>true</c> if the specified sub path is file; otherwise, <c>false</c>.</returns>
        public bool IsFile(string subPath)
        {
            return ((Quaranor.DataProvider.Directory)m_WrappedObject).IsFile(subPath);
        }

        /// <summary>
        /// Create a new ostream to <paramref name="subPath"/>.
        /// </summary>
        /// <param name="subPath">The new file path. </param>
        /// <returns>An <see cref="Quaranor.DataProvider.OStream"/> for writing to the file at <paramref name="subPath"/>.</returns>
        public Quaranor.DataProvider.OStream NewFile(string subPath)
        {
            // The caller owns the returned engine stream and must close it for the file to be
            // written.
            return ((Quaranor.DataProvider.Directory)m_WrappedObject).NewFile(subPath);
        }

        /// <summary>
        /// Gets the read stream.
        /// </summary>
        /// <param name="subPath">The sub path.</param>
        /// <returns>An <see cref="Quaranor.DataProvider.IStream"/> for reading the file at <paramref name="subPath"/>.</returns>
        public Quaranor.DataProvider.IStream Open(string subPath)
        {
            // The read stream is an engine stream, not a System.IO.Stream, and the caller must
            // close it.
            return ((Quaranor.DataProvider.Directory)m_WrappedObject).Open(subPath);
        }

        /// <summary>
        /// Size of the file.
        /// </summary>
        /// <param name="subPath">The sub path.</param>
        /// <returns>The size of the file located at <paramref name="subPath"/>.</returns>
        public int Size(string subPath)
        {
            // The size is an int, so the engine reports it with a 32-bit count.
            return ((Quaranor.DataProvider.Directory)m_WrappedObject).Size(subPath);
        }
    }
}
