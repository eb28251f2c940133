/*
 * Makes a Windows folder treat a missing Transformables.xml as present when Transformables.zmd
 * exists. A request for the xml name is then served from the .zmd, opened through
 * StreamUtil.OpenZippedStream and wrapped back into an IStream. Open must run before Size can
 * report that stream's length.
 */
using System;
using System.IO;
using Quaranor.DataProvider;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.N3DServices.KnowledgeFolder {
	public class WindowsDirectory : WindowsFolder {

		static readonly string TransformablesXml = "Transformables.xml";
		static readonly string TransformablesCompresed = "Transformables.zmd";
		/// <summary>
		/// Set only when Open serves the xml from the .zmd, so Size gives 0 for a missing xml until
		/// that happens.
		/// </summary>
		private int m_TransformablesFileSize;

		static readonly string OpeningFileExceptionDataKey = "[WindowsDirectory] Opening File";

		#region Overridden from WindowsFolder

		public override bool IsFile( string subPath ) {
			// The name check is exact and case-sensitive, so ".\Transformables.xml" or
			// "transformables.xml" skip the fallback.
			if( subPath == TransformablesXml && !base.IsFile( subPath ) )
				return base.IsFile( TransformablesCompresed );
			else
				return base.IsFile( subPath );
		}
		public override int Size( string subPath ) {
			if( subPath == TransformablesXml && !base.IsFile( subPath ) )
				return m_TransformablesFileSize;
			else
				return base.Size( subPath );
		}
		public override IStream Open( string subPath ) {
			try {
				if( subPath == TransformablesXml && !base.IsFile( subPath ) ) {
					if( base.IsFile( TransformablesCompresed ) ) {
						IStream p3Stream = base.Open( TransformablesCompresed );
						Stream stream = StreamUtil.OpenZippedStream(new InputStreamAdapter(p3Stream));
						Invariant.Check( stream is FileStream, "Invalid stream" );
						// Records the opened stream's length for Size to report under the xml
						// name.
						m_TransformablesFileSize = (int)( stream as FileStream ).Length;
						return new P3IStreamAdapter( stream );
					} else {
						return base.Open( subPath );
					}
				} else {
					return base.Open( subPath );
				}
			} catch ( Exception ex ) {
				// Rethrows the same exception with the full path attached as exception data.
				ex.Data.Add( OpeningFileExceptionDataKey, System.IO.Path.Combine( this.Path, subPath ) );
				throw;
			}
		}

		#endregion Overridden from WindowsFolder

		public WindowsDirectory() {}
		public WindowsDirectory(string path)
			: base(path) {}

	}
}
