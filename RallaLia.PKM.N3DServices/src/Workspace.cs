using System;
using System.Drawing;

using RallaLia.Extensibility;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using System.Collections;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices.N3DProxies;
using System.Collections.Generic;

namespace RallaLia.PKM.N3DServices
{
	/// EnhancedContract <worker>{
	///	"contacts": [
	///		{"pre" : "m_Client != null && m_Viewport != null && m_Scene != null" }
	///		]
	/// }
	/// EnhancedContract
	public class Workspace :
		IWorkspace, IDisposable
	{
		private Quaranor.Client m_Client;
		private IViewport m_Viewport;

		public IScene Pixel3Scene
		{
			get { return m_Scene; }
		}

		#region IWorkspace Members

		public IList VPixelCubes
		{
			get { return m_Scene.VPixelCubes; }
		}

		public int Count
		{
			get { return m_WorkspaceObjectTable.Count; }
		}



		#endregion

		private IScene m_Scene;
		private Dictionary<Quaranor.VPixelCube, IWorkspaceObject> m_WorkspaceObjectTable = new Dictionary<Quaranor.VPixelCube, IWorkspaceObject>();

		/// <summary>
		/// Takes the scene from the viewport, so the workspace and the viewport show the same
		/// objects; the client must be a Quaranor proxy because picking needs the wrapped client.
		/// </summary>
		public Workspace( IClient client, IViewport viewport )
		{
			Precondition.Argument( client is ProxyBase<Quaranor.Client>, "Invalid Quaranor Client argument" );
			Precondition.ArgumentNotNull( viewport, "viewport" );

			ProxyBase<Quaranor.Client> tempClient = client as ProxyBase<Quaranor.Client>;
			m_Client = tempClient.WrappedObject;
			m_Viewport = viewport;
			m_Scene = m_Viewport.RenderScene;
			// Each workspace gives its scene a fresh Guid id, so two workspaces on the same
			// viewport still carry distinct scene ids.
			m_Scene.Id = Guid.NewGuid().ToString();
		}
        ///<summary>
        ///Copy Constructor
        ///</summary>
		public Workspace( Workspace sourceWorksace, IClient client, IViewport viewport ) : this( client, viewport )
		{
			Precondition.ArgumentNotNull( sourceWorksace, "sourceWorkspace" );

			// Copies only the lookup table, not the scene contents, so the copied objects are
			// tracked but not drawn in this viewport's scene until they are inserted again.
			m_WorkspaceObjectTable = new Dictionary<Quaranor.VPixelCube, IWorkspaceObject>( sourceWorksace.m_WorkspaceObjectTable );
		}

		#region IDisposable Members

		///	EnhancedContractBegin: {
		///	"contacts": [
		///		{ "post" : "m_WorkspaceObjectTable == null && m_Scene == null && m_Client == null && m_Viewport == null" }
		///  ]
		///	}
		///	EnhancedContractEnd
		public void Dispose()
		{
			// Disposing twice is harmless because each field is nulled after release; any other
			// member called after Dispose will fail on the null fields.
			if( m_WorkspaceObjectTable != null )
			{
				m_WorkspaceObjectTable.Clear();
				m_WorkspaceObjectTable = null;
			}

			if( m_Scene != null )
			{
				m_Scene.Dispose();
				m_Scene = null;
			}

			m_Client = null;
			m_Viewport = null;
		}

		#endregion

		public IWorkspaceObject GetTheOnlyOneWorkspaceObject()
		{
			// Fails when the table is empty or has two or more entries, so callers must know the
			// workspace holds exactly one object.
			Precondition.Check( m_WorkspaceObjectTable.Count == 1, "There is no or more than one workspace objects." );

			IWorkspaceObject theOnlyOneWorkspaceObject = null;
			foreach( IWorkspaceObject loopingObject in m_WorkspaceObjectTable.Values )
			{
				// A null value stored in the table is skipped, and the postcondition then fails,
				// because the single entry yields nothing.
				if( loopingObject != null )
				{
					theOnlyOneWorkspaceObject = loopingObject;
				}
			}

			Postcondition.ObjectNotNull( theOnlyOneWorkspaceObject, "theOnlyOneWorkspaceObject" );

			return theOnlyOneWorkspaceObject;
		}


		public void Insert( IVPixelCube vpc )
		{
			m_Scene.Insert( vpc );
		}

		///	EnhancedContractBegin: {
		///	"contacts": [
		///		{ "pre" : "workspaceObject != null" }
        ///		{ "pre" : "workspaceObject is IVoxelPixelCubeAccess" }
		///		{ "post" : "m_WorkspaceObjectTable != null" }
        ///		{ "post" : "m_Scene != null" }
		///  ]
		///	}
		///	EnhancedContractEnd
		public void Insert( IWorkspaceObject workspaceObject )
		{
			Precondition.ArgumentNotNull( workspaceObject, "workspaceObject" );
			Precondition.Argument( workspaceObject is IVoxelPixelCubeAccess, "Argument workspaceObject is missing a IVoxelPixelCubeAccess interface." );

			IVoxelPixelCubeAccess vpcWrapper = workspaceObject as IVoxelPixelCubeAccess;

			// The indexer overwrites an existing entry, so inserting a second wrapper of the same
			// cube replaces the first rather than throwing.
			m_WorkspaceObjectTable[vpcWrapper.Vpc] = workspaceObject;

			// The table is keyed by the raw cube while the scene receives a new proxy around it,
			// so lookups in selection must unwrap the proxy back to the raw cube.
			this.Insert( new VPixelCubeProxy( vpcWrapper.Vpc ) );
		}

		public void Remove( IVPixelCube vpc )
		{
			m_Scene.Erase( vpc );
		}


		/// EnhancedContract <worker>{
		///	"contacts": [
		///		{"pre" : "workspaceObject != null" }
        ///		{"pre" : "workspaceObject is IVoxelPixelCubeAccess" }
		///		{"post" : "m_WorkspaceObjectTable != null" }
        ///		{"post" : "m_Scene != null" }
		///		]
		/// }
		/// EnhancedContract
		public void Remove( IWorkspaceObject workspaceObject )
		{
			Precondition.ArgumentNotNull( workspaceObject, "workspaceObject" );
			Precondition.Argument( workspaceObject is IVoxelPixelCubeAccess, "Argument workspaceObject is missing a IVoxelPixelCubeAccess interface." );

			IVoxelPixelCubeAccess vpcWrapper = workspaceObject as IVoxelPixelCubeAccess;

			// Removing a cube that was never inserted is not an error for the table; the scene
			// erase still runs.
			m_WorkspaceObjectTable.Remove( vpcWrapper.Vpc );

			this.Remove( new VPixelCubeProxy( vpcWrapper.Vpc ) );
		}

		/// EnhancedContract <worker>{
		///	"contacts": [
		///		{"pre" : "workspaceObject is IVoxelPixelCubeAccess" }
		///		]
		/// }
		/// EnhancedContract
		public bool Contains( IWorkspaceObject workspaceObject )
		{
			IVoxelPixelCubeAccess vpcWrapper = workspaceObject as IVoxelPixelCubeAccess;

			// A null argument also fails here, because the "as" cast returns null for it.
			Precondition.Argument( vpcWrapper != null, "Argument workspaceObject must be non-null and implement IVoxelPixelCubeAccess." );

			return m_WorkspaceObjectTable.ContainsKey( vpcWrapper.Vpc );
		}

		/// EnhancedContract <worker>{
		///	"contacts": [
		///		{"pre" : "workspaceObjects != null" }
		///		]
		/// }
		/// EnhancedContract
		public bool ContainsRange( IList<IWorkspaceObject> workspaceObjects )
		{
			Precondition.ArgumentNotNull( workspaceObjects, "workspaceObjects" );

			// Stops at the first missing object; an empty list returns true.
			foreach( IWorkspaceObject workspaceObject in workspaceObjects )
			{
				if( !Contains( workspaceObject ) )
				{
					return false;
				}
			}


			return true;
		}

		/// EnhancedContract <worker>{
		///	"contacts": [
		///		{"post" : "Count == 0 && VPixelCubes.Count == 0" }
		///		]
		/// }
		/// EnhancedContract
		public void Clear()
		{
			m_WorkspaceObjectTable.Clear();
			// Clears both the table and the scene, so cubes added through Insert(IVPixelCube)
			// without a wrapper are removed as well.
			m_Scene.Clear();
		}

		#region Selection
		public IWorkspaceObject SelectWorkspaceObject( System.Drawing.Point screenLocation )
		{
			IPoint3D pointOnWorkspaceObject;

			return SelectWorkspaceObject( screenLocation, out pointOnWorkspaceObject );
		}

		public IWorkspaceObject SelectWorkspaceObject( Point screenLocation, out IPoint3D pointOnWorkspaceObject )
		{
			pointOnWorkspaceObject = null;

			IPickedObject pickedObject = N3DFactory.WorkspaceFactory.CreatePickedObject();

			// Picks both voxels and polylines, but only voxel cubes registered in the table map to
			// a workspace object.
			pickedObject.Filter = PickedObjectFilter.Voxels | PickedObjectFilter.Polylines;
			pickedObject.Set( new ClientProxy( m_Client ), screenLocation.X, screenLocation.Y );

			if( !pickedObject.PointsToAVoxel() && !pickedObject.PointsToAPolyline() )
			{
				return null;
			}

			// The 3D hit point is set whenever something is hit, even when the method then returns
			// null for an unregistered or non-proxy cube.
			pointOnWorkspaceObject = N3DFactory.PrimitivesFactory.CreatePoint3D( pickedObject.Position.X, pickedObject.Position.Y, pickedObject.Position.Z );

			VPixelCubeProxy vpcProxy = pickedObject.VPC as VPixelCubeProxy;

			if( vpcProxy != null )
			{
				Quaranor.VPixelCube vpc = vpcProxy.WrappedObject;

				// Matches on the unwrapped cube because the table keys are raw cubes, not proxies.
				if( m_WorkspaceObjectTable.ContainsKey( vpc ) )
				{
					return m_WorkspaceObjectTable[vpc];
				}
			}

			return null;
		}

		public IRect2D GetBoundingRectangle( IWorkspaceObject workspaceObject )
		{
			Precondition.ArgumentNotNull( workspaceObject, "workspaceObject" );

			return m_Viewport.GetBoundingRectangle( workspaceObject );
		}

		#endregion
	}

	///Equivalent to Quaranor's DataManager.ZipfileFolder{ DataProvider.ZipfileFolder } class, this class handles zip file related operations such as Decompress, Compress, AddInnerFile, DeleteInnerFile, ExtractInnerFile, GetFileNames, GetSubDirectoryNames, etc.
	public class ZipFile
	{
		/// <summary>
		/// All inner paths pass through StripFullStop before use, so "..\" style escapes are
		/// rejected and ".\" prefixes are dropped.
		/// </summary>
		private string
			m_FilePath = string.Empty;
        
		private byte[]
			m_CopyBuffer = new byte[CopyBufferSize];

		private static readonly string
            XmlExtension = ".xml";		
		private static readonly string
			DirectorySeparator = ".\\";

		private static readonly int
			CopyBufferSize = 32768;     // 32k
		private static readonly string
			ZmdExtension = ".zmd";

		/// <summary>
		/// Constructor: the physical zip file will be created if it doesn't
		///              exist.
		/// </summary>
		/// <param name="zipFilePath">zip file path</param>
		public ZipFile( string zipFilePath )
		{
			Precondition.Check(
				zipFilePath != null && zipFilePath != string.Empty,
				"ZipFile: the path to the zip file is not a valid string." );

			zipFilePath = StripFullStop( zipFilePath );

			// A missing archive is created empty at once, so every later operation can open it
			// without checking for existence.
			if( !System.IO.File.Exists( zipFilePath ) )
			{
				Quaranor.FileSaver saver = new Quaranor.FileSaver();
				saver.NewZipFile( zipFilePath );
			}

			m_FilePath = zipFilePath;
		}

        public string FilePath
        {
        get
            {
                return m_FilePath;
            }
        }

		public void AddInnerFile( string innerFilePath, System.IO.Stream inputStream )
		{
			AddInnerFile( innerFilePath, inputStream, false );
		}

		public void AddInnerFile( string innerFilePath, System.IO.Stream oldInputStream, bool addAsZipFile )

		{
			Precondition.Check( innerFilePath != null && innerFilePath != string.Empty,
							   "AddInnerFile: innerFilePath is not a valid string." );

			// Temporarily stores the inputStream recorded in the zip file in a MemeoryStream,
			// afterwards will retrieve it from there once the corresponding file in the archive
			// has been freed.
			int inputStreamLength = System.Convert.ToInt32( oldInputStream.Length );

			// The input is buffered first so the caller's stream can be the very archive entry
			// being rewritten; the buffer is read back after that entry is released.
			System.IO.Stream inputStream = new System.IO.MemoryStream( inputStreamLength );
			CopyStream( oldInputStream, inputStream );
			inputStream.Position = 0;

			innerFilePath = StripFullStop( innerFilePath );

			// A sibling .xml file with the same base name is deleted, so adding "a.zmd" removes
			// any existing "a.xml" beside it.
			string innerFileXmlPath = System.IO.Path.ChangeExtension( innerFilePath, XmlExtension );

			Quaranor.DataProvider.OStream outputStream = null;
			Quaranor.DataProvider.ZipfileFolder ZIPFolder = null;

			try
			{
				ZIPFolder = new Quaranor.DataProvider.ZipfileFolder ( m_FilePath, addAsZipFile );
                
				if( ZIPFolder.IsFile( innerFilePath ) )
				{
					throw new System.ArgumentException( "The specified path already contains a file." );
				}

				if( ZIPFolder.IsFile( innerFileXmlPath ) )
				{
					ZIPFolder.Delete( innerFileXmlPath );
				}

				// Only the bare file name becomes the entry name inside the single-file archive
				// that is packed when addAsZipFile is set.
				innerFileXmlPath = System.IO.Path.GetFileName( innerFileXmlPath );
				outputStream = ZIPFolder.NewFile( StripFullStop( innerFilePath ) );

				// An empty input still creates the entry, just with no content, and is never
				// packed.
				if( inputStream != null && inputStream.Length > 0 )
				{              
					if(addAsZipFile) //ziping metadata
					{
						inputStream = CompressSingleFileArchive(inputStream, innerFileXmlPath);
					}
					CopyStream( inputStream, outputStream );
				}
			}
			finally
			{
				if( ( outputStream != null ) )
				{
					outputStream.Close();
				}

				if( inputStream != null )
				{
					inputStream.Close();
				}
			}

			// Checked after the streams are closed, because the new entry is only committed once
			// its output stream closes.
			Postcondition.Check( ZIPFolder.IsFile( innerFilePath ),
								"AddInnerFile: new file creation error." );
		}

		public void DeleteInnerFile( string innerFilePath )
		{
			Precondition.Check( innerFilePath != null && innerFilePath != string.Empty,
							   "DeleteInnerFile: innerFilePath is not a valid string." );

			innerFilePath = StripFullStop( innerFilePath );

			try
			{
				Quaranor.DataProvider.ZipfileFolder ZIPFolder =
					new Quaranor.DataProvider.ZipfileFolder( m_FilePath );

				if( !ZIPFolder.IsFile( innerFilePath ) )
				{
					throw new System.ArgumentException( "The specified path does not contain a file." );
				}

				ZIPFolder.Delete( innerFilePath );

				Postcondition.Check( !ZIPFolder.IsFile( innerFilePath ),
									"DeleteInnerFile: file deletion error." );
			}
			catch( Quaranor.Exceptions.FileAccessException e )
			{
				throw new System.IO.IOException( "Access to file has encountered an error.", e );
			}
			catch( Quaranor.Exceptions.Base )
			{
				throw;
			}
		}

		public void EditInnerFile( string innerFilePath, System.IO.Stream inputStream )
		{
			Precondition.Check( innerFilePath != null && innerFilePath != string.Empty,
							   "EditInnerFile: innerFilePath is not a valid string." );

			Precondition.Check( inputStream != null && inputStream.Length > 0,
							   "EditInnerFile: inputStream is not a valid stream." );

			innerFilePath = StripFullStop( innerFilePath );

			Quaranor.DataProvider.OStream outputStream = null;

			try
			{
				Quaranor.DataProvider.ZipfileFolder ZIPFolder =
					new Quaranor.DataProvider.ZipfileFolder( m_FilePath );

				if( !ZIPFolder.IsFile( innerFilePath ) )
				{
					throw new System.ArgumentException( "The specified path does not contain a file." );
				}

				// NewFile on an existing path replaces its contents with inputStream.
				outputStream = ZIPFolder.NewFile( StripFullStop( innerFilePath ) );

				CopyStream( inputStream, outputStream );
			}
			catch( Quaranor.Exceptions.Base )
			{
				throw;
			}
			finally
			{
				if( outputStream != null )
				{
					outputStream.Close();
				}
			}
		}

		public bool IsInnerFileExist( string innerFilePath )
		{
			Precondition.Check( innerFilePath != null && innerFilePath != string.Empty,
							   "IsInnerFileExist: innerFilePath is not a valid string." );

			bool isInnerFileExist = false;

			try
			{
				Quaranor.DataProvider.ZipfileFolder ZIPFolder =
					new Quaranor.DataProvider.ZipfileFolder( m_FilePath );
				isInnerFileExist = ZIPFolder.IsFile( StripFullStop( innerFilePath ) );
			}
			catch( Quaranor.Exceptions.Base )
			{
			}

			return isInnerFileExist;
		}

		public bool IsDirectoryExist( string innerDirectoryPath )
		{
			Precondition.Check( innerDirectoryPath != null && innerDirectoryPath != string.Empty,
							   "IsDirectoryExist: innerDirectoryPath is not a valid string." );

			bool isDirectoryExist = false;

			try
			{
				Quaranor.DataProvider.ZipfileFolder ZIPFolder =
					new Quaranor.DataProvider.ZipfileFolder( m_FilePath );
				isDirectoryExist = ZIPFolder.IsDirectory( StripFullStop( innerDirectoryPath ) );
			}
			catch( Quaranor.Exceptions.Base )
			{
			}

			return isDirectoryExist;
		}


		/// <summary>
		/// Drops file at 'outerFilePath' into zip folder designated by storageFolderPath and call it filePath
		/// </summary>
		/// <param name="outerFilePath">path to a file on the file system, outside the zip file </param>
		/// <param name="innerFilePath">path to the file inside the zip file</param>
		public void DropOuterFile( string outerFilePath, string innerFilePath )
		{
			Precondition.Check( innerFilePath != null && innerFilePath != string.Empty,
							   "DropOuterFile: innerFilePath is not a valid string." );

			Precondition.Check( outerFilePath != null && outerFilePath != string.Empty,
							   "DropOuterFile: outerFilePath is not a valid string." );

			innerFilePath = StripFullStop( innerFilePath );
			outerFilePath = StripFullStop( outerFilePath );

			if( System.IO.File.Exists( outerFilePath ) == false )
			{
				throw new System.IO.FileNotFoundException( "DropOuterFile: File not found at " + outerFilePath );
			}

			System.IO.FileStream outerInputStream = null;
			Quaranor.DataProvider.OStream innerOutputStream = null;

			try
			{
				Quaranor.DataProvider.ZipfileFolder ZIPFolder =
					new Quaranor.DataProvider.ZipfileFolder( m_FilePath );

				innerOutputStream = ZIPFolder.NewFile( innerFilePath );

				outerInputStream = System.IO.File.OpenRead( outerFilePath );
				outerInputStream.Position = 0;

				CopyStream( outerInputStream, innerOutputStream );
			}
			catch( System.IO.IOException )
			{
				throw;
			}
			catch( Quaranor.Exceptions.Base )
			{
				throw;
			}
			finally
			{
				if( outerInputStream != null )
				{
					outerInputStream.Close();
				}

				if( innerOutputStream != null )
				{
					innerOutputStream.Close();
				}
			}
		}

		/// <param name="innerFilePath">file path inside ZIP file</param>
		/// <param name="outerFilePath">full file path to the target file</param>
		/// <exception cref="Quaranor.Exceptions.DirectoryException">
		/// Thrown when the target file cannot be opened for copying. This error happens most frequently
		/// when the ZIP file is empty object.
		/// </exception>
		/// <exception cref="System.NullReferenceException">
		/// Thrown when the target file cannot be opened for copying. This error happens most frequently
		/// when the ZIP file is empty object.
		/// </exception>
		public void ExtractInnerFile( string innerFilePath, string outerFilePath )
		{
			Precondition.Check( innerFilePath != null && innerFilePath != string.Empty,
							   "ExtractInnerFile: innerFilePath is not a valid string." );

			Precondition.Check( outerFilePath != null && outerFilePath != string.Empty,
							   "ExtractInnerFile: outerFilePath is not a valid string." );

			innerFilePath = StripFullStop( innerFilePath );
			outerFilePath = StripFullStop( outerFilePath );

			Quaranor.DataProvider.ZipfileFolder ZIPFolder =
				new Quaranor.DataProvider.ZipfileFolder( m_FilePath );

			if( !ZIPFolder.IsFile( innerFilePath ) )
			{
				throw new System.ArgumentException( "The specified path does not contain a file." );
			}

			// This uses the overload that reads until Eof or failure, because the entry length is
			// not known here.
			Quaranor.DataProvider.IStream inputStream = ZIPFolder.Open( innerFilePath );

			Invariant.Check( inputStream != null,
							"Error opening file " + innerFilePath );

			System.IO.Stream outputStream = new System.IO.FileStream( outerFilePath, System.IO.FileMode.Create );

			using( outputStream )
			{
				CopyStream( inputStream, outputStream );
				inputStream.Close();
			}
		}

		public System.IO.Stream OpenInnerFile( string innerFilePath )
		{
			// Entries ending in ".zmd" are treated as packed single-file archives and are unpacked
			// on open; the comparison is case sensitive.
			return OpenInnerFile( innerFilePath, System.IO.Path.GetExtension( innerFilePath ).Equals( ZmdExtension ) );
		}

		public System.IO.Stream OpenInnerFile( string innerFilePath, bool decompressInnerFile )
		{
			Precondition.Check( innerFilePath != null && innerFilePath != string.Empty,
							   "OpenInnerFile: innerFilePath is not a valid string." );

			// The entry goes through a temporary file so the returned stream does not hold the
			// archive open.
			string tempFilePath = TemporaryFile.CreateTempFile();
			ExtractInnerFile( innerFilePath, tempFilePath );

			System.IO.Stream tempStream = null;
			if( decompressInnerFile )
			{
				tempStream = DecompressSingleFileArchive( tempFilePath );
			}
			else
			{
				tempStream = new TemporaryFileStream( tempFilePath, System.IO.FileMode.Open );
			}
			return tempStream;
		}

		#region zip/unzip

		/// <summary>
		/// Base on a zip file with a single unzipped file inside, this method decompresses the 
		/// unzipped file into stream.
		/// </summary>
		/// <param name="path">Path of the zip file</param>
		/// <returns>Stream object of the decompressed file</returns>
		public static System.IO.Stream DecompressSingleFileArchive( string path )
		{
			Precondition.ArgumentNotNull( path, "path" );
			Precondition.ArgumentNotEmpty( path, "path" );
			Precondition.Check( System.IO.File.Exists( path ), "File does not exist" );
			// A rooted path is required because the path is used directly to open the archive.
			Precondition.Check( System.IO.Path.IsPathRooted( path ), "Full path required" );

			RallaLia.PKM.N3DServices.ZipFile zipFile = new RallaLia.PKM.N3DServices.ZipFile( path );

			System.Collections.ArrayList files = zipFile.GetFileNames( string.Empty );

			// Exactly one entry is expected, matching what CompressSingleFileArchive writes.
			Invariant.Check( files.Count == 1,
							"Compressed metatdata must have only 1 file" );

			string tempFile = TemporaryFile.CreateTempFile();
			zipFile.ExtractInnerFile( files[0] as string, tempFile );
            
            return new TemporaryFileStream(tempFile, System.IO.FileMode.Open);
		}

		/// <summary>
		/// Compress the input file into a temporary zip file.
		/// Give a temporary zip file:
		/// - Create a zip file locally on the path specified and add input file to that zip file
		/// - Return the new zip file in a stream type
		/// </summary>
		/// <param name="innerFileName">Name of the input file within the temporary zip folder</param>
		/// <param name="inputStream">Stream object of the input file</param>
		/// <returns>Stream object of the compressed file</returns>
		public static System.IO.Stream CompressSingleFileArchive( System.IO.Stream inputStream, string innerFileName )
		{
			Precondition.ArgumentNotNull( inputStream, "input stream" );
			Precondition.ArgumentNotNull( innerFileName, "inner file name" );
			Precondition.ArgumentNotEmpty( innerFileName, "inner file name" );

			string tempFilePath = TemporaryFile.GetTempFileName();

			RallaLia.PKM.N3DServices.ZipFile zipFile = new RallaLia.PKM.N3DServices.ZipFile( tempFilePath );
			// The nested AddInnerFile call adds without packing, so packing does not recurse.
			zipFile.AddInnerFile( innerFileName, inputStream );

			System.IO.Stream tempStream = new TemporaryFileStream
				( tempFilePath, System.IO.FileMode.Open );

			return tempStream;
		}

		#endregion

		public System.Collections.ArrayList GetFileNames( string directoryPath )
		{
			// directoryPath == string.Empty means to get all the files inside zip folder.
			Precondition.Check( directoryPath != null, "GetFileNames: directoryPath is not a valid string." );

			directoryPath = StripFullStop( directoryPath );

			System.Collections.ArrayList fileList = new System.Collections.ArrayList();

			try
			{
				Quaranor.DataProvider.ZipfileFolder ZIPFolder =
					new Quaranor.DataProvider.ZipfileFolder( m_FilePath );

				// An empty directoryPath means the archive root, so the directory check is skipped
				// for it.
				if( directoryPath != string.Empty && !ZIPFolder.IsDirectory( directoryPath ) )
				{
					throw new System.IO.DirectoryNotFoundException( "The specified directory: " + directoryPath + ", is not found." );
				}

				fileList.AddRange( ZIPFolder.Files( directoryPath ) );
			}
			catch( Quaranor.Exceptions.Base )
			{
			}

			// (not need) no sorting

			return fileList;
		}

		public System.Collections.ArrayList GetSubDirectoryNames( string directoryPath )
		{
			Precondition.Check( directoryPath != null,
							   "GetFileNames: directoryPath is not a valid string." );

			directoryPath = StripFullStop( directoryPath );

			System.Collections.ArrayList directoryList = new System.Collections.ArrayList();

			try
			{
				Quaranor.DataProvider.ZipfileFolder ZIPFolder =
					new Quaranor.DataProvider.ZipfileFolder( m_FilePath );

				if( directoryPath != string.Empty && !ZIPFolder.IsDirectory( directoryPath ) )
				{
					throw new System.IO.DirectoryNotFoundException( "The specified directory: " + directoryPath + ", is not found." );
				}

				directoryList.AddRange( ZIPFolder.Directories( directoryPath ) );
			}
			catch( System.Exception )
			{
			}

			return directoryList;
		}

		/// <summary>
		/// Rejects paths containing an up directory sequence ( ..\, \.., .. ) and removes
		/// current directory sequences ( .\ ) from the path
		/// </summary>
		/// <param name="path">the path to be stripped</param>
		/// <returns>the stripped path</returns>
		private string StripFullStop( string path )
		{
			// A simple text check: "a..b" passes, while "..x" and "x\.." are rejected.
			Precondition.Check( !path.Contains( "..\\" ) &&
								!path.Contains("\\..") &&
								!path.StartsWith("..") &&
								!path.EndsWith("..")
						      , "Illegal to use a path with up directory sequence." );

			// Removes every ".\" anywhere, so "a\.\b" becomes "a\b".
			return path.Replace(DirectorySeparator, string.Empty );
		}

		private void CopyStream( System.IO.Stream inputStream, Quaranor.DataProvider.OStream outputStream )
		{
			// The cast to int overflows for streams of 2 GB or more.
			int leftToCopy = (int)inputStream.Length;
			int alreadyCopied = 0;
			int readPiece;
			int wrotePiece;

			inputStream.Position = 0;
			lock( m_CopyBuffer )
			{
				while( alreadyCopied < leftToCopy )
				{
					// Compute how many bytes to copy this time. This is always a
					// full buffer's worth unless its the final piece of the file.
					readPiece = leftToCopy - alreadyCopied;
					// The piece size is capped at the buffer size: a 70000-byte stream is copied
					// as 32768, 32768 and 4464 bytes.
					if( readPiece > CopyBufferSize )
					{
						readPiece = CopyBufferSize;
					}

					wrotePiece = inputStream.Read( m_CopyBuffer, 0, readPiece );
					Invariant.Check( ( wrotePiece >= 0 ), "Read failure" );
					outputStream.Write( m_CopyBuffer, wrotePiece );
					Array.Clear( m_CopyBuffer, 0, m_CopyBuffer.Length );
					alreadyCopied += wrotePiece;
				}
			}
		}

		private void CopyStream( System.IO.Stream inputStream, System.IO.Stream outputStream )
		{
			int leftToCopy = (int)inputStream.Length;
			int alreadyCopied = 0;
			int readPiece;
			int wrotePiece;

			inputStream.Position = 0;
			lock( m_CopyBuffer )
			{
				while( alreadyCopied < leftToCopy )
				{
					// Compute how many bytes to copy this time. This is always a
					// full buffer's worth unless its the final piece of the file.
					readPiece = leftToCopy - alreadyCopied;
					if( readPiece > CopyBufferSize )
					{
						readPiece = CopyBufferSize;
					}

					wrotePiece = inputStream.Read( m_CopyBuffer, 0, readPiece );
					Invariant.Check( ( wrotePiece >= 0 ), "Read failure" );
					outputStream.Write( m_CopyBuffer, 0, wrotePiece );
					Array.Clear( m_CopyBuffer, 0, m_CopyBuffer.Length );
					alreadyCopied += wrotePiece;
				}
			}
		}

		private void CopyStream( Quaranor.DataProvider.IStream inputStream, System.IO.Stream outputStream, int length )
		{
			int leftToCopy = length;
			int alreadyCopied = 0;
			int readPiece;
			int wrotePiece;

			lock( m_CopyBuffer )
			{
				while( alreadyCopied < leftToCopy )
				{
					// Compute how many bytes to copy this time. This is always a
					// full buffer's worth unless its the final piece of the file.
					readPiece = leftToCopy - alreadyCopied;
					if( readPiece > CopyBufferSize )
					{
						readPiece = CopyBufferSize;
					}

					wrotePiece = inputStream.Read( m_CopyBuffer, readPiece );
					Invariant.Check( ( wrotePiece >= 0 ), "Read failure" );
					outputStream.Write( m_CopyBuffer, 0, wrotePiece );
					Array.Clear( m_CopyBuffer, 0, m_CopyBuffer.Length );
					alreadyCopied += wrotePiece;
				}
			}
		}

		private void CopyStream( Quaranor.DataProvider.IStream inputStream,
								Quaranor.DataProvider.OStream outputStream,
								int length )
		{
			int leftToCopy = length;
			int alreadyCopied = 0;
			int readPiece;
			int wrotePiece;

			lock( m_CopyBuffer )
			{
				while( alreadyCopied < leftToCopy )
				{
					// Compute how many bytes to copy this time. This is always a
					// full buffer's worth unless its the final piece of the file.
					readPiece = leftToCopy - alreadyCopied;
					if( readPiece > CopyBufferSize )
					{
						readPiece = CopyBufferSize;
					}

					wrotePiece = inputStream.Read( m_CopyBuffer, readPiece );
					Invariant.Check( ( wrotePiece >= 0 ), "Read failure" );
					outputStream.Write( m_CopyBuffer, wrotePiece );
					Array.Clear( m_CopyBuffer, 0, m_CopyBuffer.Length );
					alreadyCopied += wrotePiece;
				}
			}
		}

		private void CopyStream( Quaranor.DataProvider.IStream inputStream,
								System.IO.Stream outputStream )
		{
			int readCnt = 0;
			byte[] buffer = new byte[CopyBufferSize];

			// At least one read and write always happen, even when the stream is already at Eof.
			do
			{
				// A read failure stops the loop through HasFailed without raising, so the output
				// can be cut short.
				readCnt = inputStream.Read( buffer, buffer.Length );
				outputStream.Write( buffer, 0, readCnt );
			}
			while( !inputStream.Eof() && !inputStream.HasFailed() );
		}
	};
}
