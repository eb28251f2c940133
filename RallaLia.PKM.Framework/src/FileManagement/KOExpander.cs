using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.ErrorManagement;
using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.Framework.FileManagement
{
    public static class KOExpander
    {
        private static readonly string TransformablesXmlFileName  = "Transformables.xml";
        private static readonly string TransformablesZmdFileName  = "Transformables.zmd";
        private static readonly string DKOFileExtension = ".dko";

        #region Methods Exposed

        /// <summary>
        /// Takes in a Valid 3KO file and exports the contained DKO (and other included content) to the specified folder.  This does not extract the DKO itself.  
        /// It is in a Zip inside a Zip and must be extracted separately.
        /// </summary>
        /// <param name="source3KO">The full name of the 3KO file to be extracted</param>
        /// <param name="outputFolder">The folder to which the files are to exported</param>
        /// <returns>True if successful</returns>
        public static bool ExportDKO( string source3KO, string outputFolder )
        {
            Precondition.ArgumentNotNull( source3KO, "source3KO" );
            Precondition.ArgumentNotNull( outputFolder, "outputFolder" );
            Precondition.Check( File.Exists( source3KO ), "source 3KO does not exist" );
            Precondition.Check( Directory.Exists( outputFolder ), "outputFolder does not exist" );

            // initialize DKO manifest
            bool successful = true;
            List<string> dkoManifest = new List<string>();

            try
            {
                Unzip3KO( source3KO, outputFolder, null, null, dkoManifest );
                // Runs only after the whole package has been extracted, because it needs
                // Transformables.xml on disk and records the .zmd in the same manifest.
                ZipTransformablesFile( outputFolder, dkoManifest );                
            }
            catch (UnauthorizedAccessException)
            {                
                // tell user
                DeleteFilesAndDirectories( outputFolder, dkoManifest );
                successful = false;
                MessageBox.Show( "You do not have permission to overwrite one or more files in the selected directory. Check the permissions or export to a different directory.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information );
            }
            catch (Exception ex)
            {
                // log error
                DeleteFilesAndDirectories( outputFolder, dkoManifest );
                successful = false;
                ErrorManager.HandleError( string.Empty, ex );                
            }
            finally
            {
                GC.Collect();
            }

            return successful;
        }

        /// <summary>
        /// Writes the package content into an open archive under outputZipFolderRoot instead of a
        /// folder. Errors are reported to the user and not rethrown; the returned manifest then
        /// lists only the entries added before the failure, and nothing is rolled back.
        /// </summary>
        public static List<string> ExportDKO( string source3KO, ZipFile outputZip, string outputZipFolderRoot )
        {
            Precondition.ArgumentNotNull( source3KO, "source3KO" );
            Precondition.ArgumentNotNull( outputZip, "outputZip" );
            Precondition.ArgumentNotNull( outputZipFolderRoot, "outputZipFolderRoot" );
            Precondition.Check( File.Exists( source3KO ), "source 3KO does not exist" );

            // initialize DKO manifest
            List<string> dkoManifest = new List<string>();
            try
            {
                Unzip3KO( source3KO, null, outputZip, outputZipFolderRoot, dkoManifest );
            }
            catch (UnauthorizedAccessException)
            {
                MessageBox.Show( "You do not have permission to overwrite one or more files in the destination zip file. Check the permissions or export to a different zip or directory.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information );
            }
            catch (Exception ex)
            {
                // log error
                ErrorManager.HandleError( string.Empty, ex );
            }
            finally
            {
                GC.Collect();
            }

            return dkoManifest;
        }

        /// <summary>
        /// Takes in a 3KO file and return the filename of the first DKO file extracted from it.  
        /// </summary>
        /// <param name="threeKOFile">The full name of the 3KO file</param>
        /// <returns>The filename of the first DKO found in the 3KO or null otherwise.</returns>
        public static string FindValidDKO( string threeKOFile )
        {
            ZipFile source3KOFile = new ZipFile( threeKOFile );
            string validDKO = null;

            //Find a DKO.
            ArrayList fileList = source3KOFile.GetFileNames(String.Empty);
            foreach(Object s in fileList)
            {
                string extension = Path.GetExtension(s.ToString());
                if (extension.Equals(DKOFileExtension, StringComparison.OrdinalIgnoreCase))
                {
                    validDKO = s.ToString();
                    break;
                }
            }
            
            //Release file handles
            source3KOFile = null;

            return validDKO;
        }

        #endregion

        #region Methods Private

        /// <summary>
        /// Takes an existing transformables xml file and converts it to a .zmd file
        /// </summary>
        private static void ZipTransformablesFile( string outputFolder, List<string> dkoManifest )
        {
            // get full file path to transformables.xml
            string fullTransformablesXmlFilePath = Path.Combine( outputFolder, TransformablesXmlFileName );
            if (!File.Exists( fullTransformablesXmlFilePath ))
                throw new Exception( TransformablesXmlFileName + " file not found in 3KO." );
            string fullTransformablesZMDFilePath = Path.Combine( outputFolder, TransformablesZmdFileName );

            // delete transformables.zmd file if it exists
            if (File.Exists( fullTransformablesZMDFilePath ))
                File.Delete( fullTransformablesZMDFilePath );

            // zip the transformables.xml file
            FileStream fileStream = File.OpenRead( fullTransformablesXmlFilePath );
                                    
            // The stream is closed in finally so the source .xml is released before File.Delete
            // below; an open handle would make that delete fail.
            try
            {                
                // create zip file
                ZipFile transformablesZipFile = new ZipFile( fullTransformablesZMDFilePath );

                // add encrypted inner file
                transformablesZipFile.AddInnerFile( TransformablesXmlFileName, fileStream );
                transformablesZipFile = null;
            }
            finally
            {
                fileStream.Close();
                fileStream.Dispose();
            }
            
            // add transformables.zmd to DKO manifest
            dkoManifest.Add( TransformablesZmdFileName );

            // delete source transformables.xml file
            File.Delete( fullTransformablesXmlFilePath );

            // remove the transformables.xml file from the manifest
            foreach (string dkoFile in dkoManifest)
            {
                if (dkoFile.Equals( TransformablesXmlFileName, StringComparison.OrdinalIgnoreCase ))
                {
                    dkoManifest.Remove( dkoFile );
                    break;
                }
            }
        }

        /// <summary>
        /// Takes a 3KO File and unzips it to a folder or zip file
        /// </summary>
        private static void Unzip3KO( string source3ko, string destinationFolder, ZipFile destinationZipFile, string destinationZipFolderRoot, List<string> dkoManifest )
        {
            Precondition.ArgumentNotNull( source3ko, "source3ko" );
            Precondition.ArgumentNotNull( dkoManifest, "dkoManifest" );
            Precondition.Check( File.Exists( source3ko ), "source3ko does not exist" );
            // At least one destination is normally given; with both null, extraction returns at
            // once and the manifest stays empty.
            Precondition.Check( destinationFolder == null || (destinationFolder != null && Directory.Exists( destinationFolder )), "destinationFolder does not exist" );
            Precondition.Check( destinationZipFile == null || (destinationZipFile != null && destinationZipFolderRoot != null), "destionationZipFolderRoot cannot be null if destinationZipFile is null." );
            ZipFile source3KO = null;            
            try
            {                
                // open 3KO zip file
                source3KO = new ZipFile( source3ko );

                // extract contents of 3KO
                ExtractZipDirectory( source3KO, string.Empty, destinationFolder, destinationZipFile, destinationZipFolderRoot, dkoManifest );            
            }
            finally
            {
                source3KO = null;
            }
        }

        /// <summary>
        /// Walks one archive directory and then recurses into its subdirectories, so every entry
        /// path is relative to the package root. Folder output and archive output can both run in
        /// the same pass.
        /// </summary>
        private static void ExtractZipDirectory( ZipFile sourceZip, string zipDirectory, string destinationFolderRoot, ZipFile destinationZipFile, string destinationZipFolderRoot, List<string> dkoManifest ) {
            // is this only an in-memory zip operation?
            if (destinationFolderRoot == null && destinationZipFile == null) return;

            // create destination folder if needed for the current directory
            string absoluteZipDirectory = null;
            if (destinationFolderRoot != null)
            {
                absoluteZipDirectory = GetPathInsideFolder( destinationFolderRoot, zipDirectory );
                if (!Directory.Exists( absoluteZipDirectory ))
                    Directory.CreateDirectory( absoluteZipDirectory );
            }
                        
            // extract zip files one at a time
            ArrayList files = sourceZip.GetFileNames( zipDirectory );
            foreach (object file in files)
            {
                try
                {                    
                    // The inner path is kept relative so the same value serves as the archive key,
                    // the manifest entry and the destination suffix.
                    string relativeInnerFilePath = Path.Combine( zipDirectory, file.ToString() );

                    if (destinationFolderRoot != null)
                    {
                        // absolute pathname of the destination, which does not nessecarily match the zip inner file path
                        string absoluteInnerFilePath = GetPathInsideFolder( destinationFolderRoot, relativeInnerFilePath );

                        // extract file
                        sourceZip.ExtractInnerFile( relativeInnerFilePath, absoluteInnerFilePath );
                    }

                    if (destinationZipFile != null)
                    {                        
                        Stream fileStream = sourceZip.OpenInnerFile( relativeInnerFilePath, false);

                        // Only a file named exactly Transformables.xml, ignoring case, is
                        // encrypted and renamed to Transformables.zmd; every other entry is copied
                        // unchanged.
                        bool encryptFile = file.ToString().Equals( TransformablesXmlFileName, StringComparison.OrdinalIgnoreCase );

                        // rename the file if it's a Transformables.xml file so it conform's to the new style export
                        if (encryptFile)
                        {                            
                            relativeInnerFilePath = Path.Combine( zipDirectory, TransformablesZmdFileName );
                        }

                        {
                            string newDestinationZipInnerPath = Path.Combine( destinationZipFolderRoot, relativeInnerFilePath );
                            destinationZipFile.AddInnerFile( newDestinationZipInnerPath, fileStream, encryptFile ); 
                        }
                    }

                    // record all the files we're including in this dko                    
                    dkoManifest.Add( relativeInnerFilePath );                    
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            // extract contents of subdirectories
            {
                ArrayList subDirectories = sourceZip.GetSubDirectoryNames( zipDirectory );
                foreach (object subDirectory in subDirectories)
                {
                    ExtractZipDirectory( sourceZip, Path.Combine( zipDirectory, subDirectory.ToString() ), destinationFolderRoot, destinationZipFile, destinationZipFolderRoot, dkoManifest );
                }
            }
        }

        private static string GetPathInsideFolder( string folder, string relativePath )
        {
            // Both sides are normalised with GetFullPath so ".." segments are resolved before
            // comparing, and the trailing separator is trimmed so "C:\out\" and "C:\out" compare
            // equal.
            string fullFolder = Path.GetFullPath( folder ).TrimEnd( Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar );
            string fullPath = Path.GetFullPath( Path.Combine( folder, relativePath ) );
            // An entry may resolve to the folder itself or to something below it; the separator
            // appended to the prefix stops "C:\out2" from passing as inside "C:\out".
            if (!fullPath.Equals( fullFolder, StringComparison.OrdinalIgnoreCase ) &&
                !fullPath.StartsWith( fullFolder + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase ))
                throw new IOException( "The 3KO entry '" + relativePath + "' points outside the destination folder." );
            return fullPath;
        }

        /// <summary>
        /// Runs in two passes. Files go first, and directories are collected and deleted
        /// afterwards, recursively. Every individual failure is ignored so cleanup never hides the
        /// original error.
        /// </summary>
        private static void DeleteFilesAndDirectories( string rootFolder, List<string> dkoManifest )
        {
            // extracted container to be deleted in second pass            
            List<string> directoriesToDelete = new List<string>();

            // delete individual files first to empty directories
            foreach (string dkoManifestEntry in dkoManifest)
            {
                // see if the entry is a directory, and save for later
                string absoluteEntryName = Path.Combine( rootFolder, dkoManifestEntry );
                // Entries that are directories are put aside here, because deleting them
                // recursively now would remove files still waiting in the list.
                if (Directory.Exists( absoluteEntryName ))
                {
                    directoriesToDelete.Add( absoluteEntryName );
                    continue;
                }

                try
                {
                    File.Delete( absoluteEntryName );
                }
                catch (Exception)
                {
                    // ignore any deletion problems
                }
            }

            // delete individual folders (should be empty now)
            foreach (string dkoManifestEntry in directoriesToDelete)
            {
                try
                {
                    if (Directory.Exists( dkoManifestEntry ))
                        Directory.Delete( dkoManifestEntry, true );
                }
                catch (Exception)
                {
                    // ignore any deletion problems
                }
            }
        }

        #endregion
    }
}
