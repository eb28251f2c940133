/*
 * Opens entries inside a zip archive through the ZipFile class from the N3DServices namespace,
 * either to write a stream into an inner path or to read an inner path back as a stream. Both
 * public operations validate their two path strings first and build a new ZipFile for each call,
 * so no archive state is kept between calls. Only a NullReferenceException is caught; it is shown
 * in a message box and the call returns normally, while other exceptions reach the caller.
 */
#region USINGS
using System;
using System.IO;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices;
using System.Windows.Forms;
#endregion

namespace RallaLia.PKM.Framework.DataTransport
{
	public class DataProviderFactory
	{
		#region Local Variables
		private static readonly string ZmdExtension = ".zmd";
		#endregion

		#region Public Methods
		/// <summary>
		/// Shortcut that always passes false for editAsZipFile.
		/// </summary>
		public static void EditZipFileData( string zipFileLocation, string destinationFileLocation, Stream inputDataStream, bool createIfNotExist )
		{
			EditZipFileData( zipFileLocation, destinationFileLocation, inputDataStream, createIfNotExist, false );
		}

		public static void EditZipFileData( string zipFileLocation, string destinationFileLocation, Stream inputDataStream, bool createIfNotExist, bool editAsZipFile )
		{
			Precondition.Check( zipFileLocation != null && zipFileLocation != string.Empty, "EditZipFileData: zipFileLocation string not valid." );
			Precondition.Check( destinationFileLocation != null && destinationFileLocation != string.Empty, "EditZipFileData: destinationFileLocation string not valid." );

			try
			{
				ZipFile zip = new ZipFile( zipFileLocation );

				// An existing entry is deleted and then re-added, so the new stream replaces it
				// rather than sitting beside it; when the entry is missing and createIfNotExist is
				// false, the archive is left unchanged.
				if( zip.IsInnerFileExist( destinationFileLocation ) )
				{
					zip.DeleteInnerFile( destinationFileLocation );

					zip.AddInnerFile( destinationFileLocation, inputDataStream, editAsZipFile );
				}
				else if( createIfNotExist )
				{
					zip.AddInnerFile( destinationFileLocation, inputDataStream, editAsZipFile );
				}
			}
			catch( NullReferenceException error )
			{
				MessageBox.Show( "EditZipFileData: " + error.Message );
			}		
		}

		public static Stream ReadDataFromZipFile( string zipFileLocation, string destinationFileLocation )
		{
			Precondition.Check( zipFileLocation != null && zipFileLocation != string.Empty, "ReadDataFromZipFile: zipFileLocation string not valid." );
			Precondition.Check( destinationFileLocation != null && destinationFileLocation != string.Empty, "ReadDataFromZipFile: destinationFileLocation string not valid." );

			Stream objectsDataStream = null;

			try
			{
				ZipFile zipFile = new ZipFile( zipFileLocation );

				if( zipFile.IsInnerFileExist( destinationFileLocation ) )
				{
					// The flag is true only when the inner path ends exactly in ".zmd"
					// (Path.GetExtension keeps the dot and Equals is case-sensitive), so "a.ZMD"
					// or "a.zip" opens with false.
					objectsDataStream = zipFile.OpenInnerFile( destinationFileLocation, Path.GetExtension( destinationFileLocation ).Equals( ZmdExtension ) );
				}
			}
			catch( NullReferenceException error )
			{
				MessageBox.Show( "ReadDataFromZipFile: " + error.Message );
			}

			// Null when the entry does not exist or when a NullReferenceException was caught, so
			// callers must check before reading.
			return objectsDataStream;
		}
		#endregion
	}
}
