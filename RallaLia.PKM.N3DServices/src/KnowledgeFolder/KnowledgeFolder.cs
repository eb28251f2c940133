using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Quaranor.DataProvider;
using RallaLia.Extensibility.N3DServices;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.N3DServices.KnowledgeFolder {
	/// <summary>
	/// Facade over a Quaranor directory chosen at construction; every public member strips one
	/// leading ".\" from the subpath before delegating.
	/// </summary>
	public class KnowledgeFolder : IKnowledgeFolder {
		/// <summary>
		/// Its two characters match the Substring(2) calls below. Only one prefix is removed, so
		/// ".\.\a" becomes ".\a".
		/// </summary>
		protected static readonly string CurrentDirectoryFolderPrefix = @".\";

		public enum FolderType {
			WindowsFolder,
			ZipFolder,
			WebFolder,
			Regular = WindowsFolder,
			ZipArchive = ZipFolder,
		}

		public string Path {
			get { return m_Directory.Path; }
		}

		/// <summary>
		/// clientCookie is required only for WebFolder; the other types ignore it and accept null.
		/// </summary>
		public KnowledgeFolder( string folderPath, FolderType type, string clientCookie ) {
			switch ( type ) {
				case FolderType.WindowsFolder:
					m_Directory = new WindowsDirectory( folderPath );
					break;
				case FolderType.ZipFolder:
					m_Directory = new ZipfileFolder( folderPath );
					break;
				case FolderType.WebFolder:
					Precondition.ArgumentNotNull( clientCookie, "clientCookie" );
					m_Directory = new WebDirectory( folderPath, clientCookie );
					break;
				default:
					// Reached only for a value outside the three cases, such as a cast integer;
					// m_Directory is not assigned then.
					Invariant.Check( false, "Missing implementation for this folder type." );
					break;
			}
		}

		#region IFolder Members

		/// <summary>
		/// Deletes the specified resource.
		/// </summary>
		/// <param name="subPath">The subpath of the specified resource.</param>
		public void Delete( string subPath ) {
			// subPath must not be null, since StartsWith is called on it in every member.
			if( subPath.StartsWith( CurrentDirectoryFolderPrefix ) )
				subPath = subPath.Substring( 2 );
			m_Directory.Delete(subPath);
		}

		/// <summary>
		/// Gets a list of directories at the specified subpath.
		/// </summary>
		/// <param name="subPath">The subpath of the specified resource.</param>
		/// <returns>A list of strings representing the directories at the specified subpath.</returns>
		/// <remarks>The subpath is a path to a resource within another resource. 
		/// Suppose that the folder path on disk is C:\Data\Foo. Then the subpath could be things like 
		/// child1\child1_1 or child1\..\child2.</remarks>
		public ICollection<string> Directories( string subPath ) {
			if ( subPath.StartsWith( CurrentDirectoryFolderPrefix ) )
				subPath = subPath.Substring(2);
			ICollection<string> names = new List<string>();
			// The names are copied into a new list, so the caller gets its own collection.
			foreach ( string dir in m_Directory.Directories(subPath)) {
				names.Add( dir );
			}
			return names;
		}

		/// <summary>
		/// Gets a list of files at the specified resource.
		/// </summary>
		/// <param name="subPath">The subpath of the specified resource.</param>
		/// <returns>A list of strings representing the files at the specified subpath.</returns>
		public ICollection<string> Files( string subPath ) {
			if ( subPath.StartsWith( CurrentDirectoryFolderPrefix ) )
				subPath = subPath.Substring( 2 );
			ICollection<string> names = new List<string>();
			foreach ( string file in m_Directory.Files(subPath) ) {
				names.Add( file );
			}
			return names;
		}

		/// <summary>
		/// Determines if the specified resource is a directory.
		/// </summary>
		/// <param name="subPath">The file path to the specified resource.</param>
		/// <returns>True if the resource is a directory; false otherwise.</returns>
		public bool IsDirectory( string subPath ) {
			if ( subPath.StartsWith( CurrentDirectoryFolderPrefix ) )
				subPath = subPath.Substring( 2 );
			return m_Directory.IsDirectory( subPath );
		}

		/// <summary>
		/// Determines if the specified resource is a file.
		/// </summary>
		/// <param name="subPath">The subpath of the specified resource.</param>
		/// <returns>True if the resource is a file; false otherwise.</returns>
		public bool IsFile( string subPath ) {
			if ( subPath.StartsWith( CurrentDirectoryFolderPrefix ) )
				subPath = subPath.Substring( 2 );
			return m_Directory.IsFile( subPath );
		}

		/// <summary>
		/// Gets the size of the file at the specified path.
		/// </summary>
		/// <param name="subPath">The subpath of the resource within this resource.</param>
		/// <returns>The size of the specified file.</returns>
		public int FileSize( string subPath ) {
			if ( subPath.StartsWith( CurrentDirectoryFolderPrefix ) )
				subPath = subPath.Substring( 2 );
			return m_Directory.Size( subPath );
		}

		/// <summary>
		/// Creates a file at the specified path.
		/// </summary>
		/// <param name="subPath">The subpath of the resource within this resource.</param>
		/// <returns>A stream that can be used to write to the newly created file.</returns>
		public Stream CreateFile( string subPath ) {
			if ( subPath.StartsWith( CurrentDirectoryFolderPrefix ) )
				subPath = subPath.Substring( 2 );
			// The returned stream owns the new Quaranor output stream; disposing it closes that
			// stream.
			return new OutputStreamAdapter( m_Directory.NewFile( subPath ) );
		}

		/// <summary>
		/// Opens the file at the specified subpath for reading from.
		/// </summary>
		/// <param name="subPath">The subpath of the file to be opened.</param>
		/// <returns>The newly opened file.</returns>
		public Stream OpenFile( string subPath ) {
			if ( subPath.StartsWith( CurrentDirectoryFolderPrefix ) )
				subPath = subPath.Substring( 2 );
			// The caller owns the returned stream and must dispose it to close the Quaranor input
			// stream.
			return new InputStreamAdapter( m_Directory.Open( subPath ) );
		}

		/// <summary>
		/// Saves the passed-in stream to a file at the given path (deletes/overwrites file if it already exists).
		/// </summary>
		/// <param name="subPath">The subpath of the file to be saved.</param>
		/// <param name="streamToSave">The stream containing data to be saved to the newly-written file.</param>
		public void SaveFile( string subPath, Stream streamToSave )
		{
			if( subPath.StartsWith( CurrentDirectoryFolderPrefix ) )
				subPath = subPath.Substring(2);
			// Rewinding copies the whole stream wherever the caller left it. A stream that
			// cannot seek throws here, before the old file is touched.
			streamToSave.Position = 0;
			// An existing file is deleted before a new one is created at the same subpath.
			if ( m_Directory.IsFile( subPath ) ) {
				m_Directory.Delete( subPath );
			}
			// The using block closes the Quaranor output stream even if the copy throws.
			using ( OutputStreamAdapter newFile = new OutputStreamAdapter( m_Directory.NewFile( subPath ) ) ) {
				StreamUtil.Copy( streamToSave, newFile );
			}
		}

		public void StartMassAccessForReading() {
			m_Directory.StartMassAccessForReading();
		}

		public void StartMassAccessForWriting() {
			m_Directory.StartMassAccessForWriting();
		}

		/// <summary>
		/// Ends the file gathering process until the next access attempt.
		/// </summary>
		public bool StopMassAccess() {
			return m_Directory.StopMassAccess();
		}
    
		public uint HashFiles( IList excludedFiles, bool includeSubFolders ) {
			return m_Directory.HashFiles( string.Empty, excludedFiles, includeSubFolders );
		}

		#endregion IFolder

		#region Utility

		/// <summary>
		/// Gives this assembly the raw Quaranor directory, without the prefix stripping done by the
		/// public members.
		/// </summary>
		internal Quaranor.DataProvider.Directory Directory {
			get { return m_Directory; }
		}

		#endregion Utility

		/// <summary>
		/// The underlying directory. This is backed by the quaranor directory stuff so
		/// we can use it for zip files and web files.
		/// </summary>
		Quaranor.DataProvider.Directory m_Directory; 
	}
}
