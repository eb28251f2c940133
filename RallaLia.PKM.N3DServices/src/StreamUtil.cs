namespace RallaLia.PKM.N3DServices
{
    using System;
    using System.IO;
    using RallaLia.PKM.Diagnostics;

    /// <summary>
    /// Supplies additional stream utility functions.
    /// </summary>
    public static class StreamUtil
    {

        /// <summary>
        /// Copy input stream to output stream, starting from current seek position and 
        /// copying to output's current seek position.
        /// </summary>
        /// <param name="input">Stream to read.</param>
        /// <param name="output">Stream to write to.</param>
        public static void Copy(Stream input, Stream output)
        {
            // Both streams are checked before the buffer is allocated, so a null argument costs no
            // allocation.
            Precondition.ArgumentNotNull(input, "input");
            Precondition.ArgumentNotNull(output, "output");

            byte[] buffer = new byte[StreamBufferSize];
            int bytesRead = 0;
            do
            {
                // A read of zero bytes marks the end of the input; the Write that follows then
                // writes zero bytes, which is harmless, and the loop stops.
                bytesRead = input.Read(buffer, 0, buffer.Length);
                // A negative count would turn into a bad Write length, so it is caught here
                // instead.
                Invariant.Check(bytesRead >= 0, "Invalid return value from Stream.Read.");
                output.Write(buffer, 0, bytesRead);
            }
            while (bytesRead > 0);
        }

        /// <summary>
        /// Takes a stream of zipped data and returns a stream of the unzipped data.
        /// </summary>
        /// <param name="zippedStream">Stream of zip data.</param>
        /// <returns>Read-only stream pointing to decompressed data that can be read only once.</returns>
        ///   <remarks>Unfortunately, this function is not efficient since it has to write 
        /// the compressed data out to a file before decompressing it.</remarks>
        public static Stream OpenZippedStream(Stream zippedStream)
        {
            // Zip Utilities requires us to create temporary files
            string sTempFileFromCurrentFolder = TemporaryFile.CreateTempFile();

            // Any failure records the temp file path on the exception, so the caller can find the
            // file that was left behind.
            try
            {
                // Write the compressed stream to a temp file
                FileStream tempOutputFileStream = new FileStream(sTempFileFromCurrentFolder, FileMode.Create);
                Invariant.Check(tempOutputFileStream.CanWrite, "Cannot open stream for writing; " + sTempFileFromCurrentFolder);
                // The copy starts at the current position of each stream, so a partly read input
                // is only copied from that point on.
                Copy(zippedStream, tempOutputFileStream);
                // The file stream must be closed before decompression, so the zip code can open
                // the file.
                zippedStream.Close();
                tempOutputFileStream.Close();

                // Decompress the temp file
                Stream unzippedStream = ZipFile.DecompressSingleFileArchive(sTempFileFromCurrentFolder);

                // Delete the temp file
                File.Delete(sTempFileFromCurrentFolder);

                return unzippedStream;
            }
            catch (Exception ex)
            {
                // Data.Add throws if this key is already present, for example when the exception
                // passed through here once already.
                ex.Data.Add(TempFileExceptionDataKey, sTempFileFromCurrentFolder);
                throw;
            }
        }

        /// <summary>
        /// Takes a stream of unzipped data and returns a stream of the zipped data.
        /// </summary>
        /// <param name="unzippedStream">Readable stream containing the unzipped data.</param>
        /// <param name="innerFileName">Filename to be used for the zipped data in the output archive.</param>
        /// <returns>Stream of zip data.</returns>
        public static Stream CreateZippedStream(Stream unzippedStream, string innerFileName)
        {
            Precondition.ArgumentNotNull(unzippedStream, "unzippedStream");
            Precondition.ArgumentNotNull(innerFileName, "innerFileName");
            // An empty inner name is rejected as well as a null one, because the archive entry
            // needs a name.
            Precondition.ArgumentNotEmpty(innerFileName, "innerFileName");

            return ZipFile.CompressSingleFileArchive(unzippedStream, innerFileName);
        }

        /// <summary>
        /// Create a new temporary stream.
        /// </summary>
        /// <returns>The new stream that is write-able.</returns>
        public static Stream CreateNewStream()
        {
            return CreateNewStream(string.Empty);
        }

        /// <summary>
        /// Create a new temporary stream.
        /// </summary>
        /// <param name="subPath">The subpath to create the temporary stream.</param>
        /// <returns>The new write-able temporary stream.</returns>
        public static Stream CreateNewStream(string subPath)
        {
            // Create an input and output file to work with
            string tempFile = TemporaryFile.CreateTempFile(subPath);
            // CreateTempFile creates the file, so opening it with FileMode.Open below only finds
            // it if that step worked.
            Invariant.Check(File.Exists(tempFile), "Temp file wasn't created");

            // The returned stream deletes its file when disposed, so the caller must dispose it to
            // clean up.
            return new TemporaryFileStream(tempFile, FileMode.Open);
        }
        /// <summary>
        /// Buffer of 65536 bytes used for each read and write in Copy.
        /// </summary>
        private static readonly int StreamBufferSize = 64 * 1024;
        private static readonly string TempFileExceptionDataKey = "[StreamUtil] Temporary File";
    }
}
