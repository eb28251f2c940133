/*
 * Identifies and protects package contents by computing SHA-1 content hashes and by DES-encrypting
 * strings into hex text and decrypting them back. GetCurrentContentHashCode chooses between a
 * recursive per-file hash of the package folder, used for packages stored before
 * SecurityInfo.ContentHashCodeExtractedVersion, and the folder's own HashFiles for newer ones.
 * UpdateSecurityInformation loads the stored security information, refreshes its content hash and
 * saves it. Every hash and every ciphertext passes through ByteArrayToHexString, and DecryptData
 * reverses EncryptData through HexStringToByteArray.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.SecurityManagement {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.ErrorManagement;
    using RallaLia.PKM.Framework.FileManagement;
    using RallaLia.PKM.Framework.ObjectManagement.SecurityManagement.DataTransport;

    /// <summary>A static class containing methods related to the encryption and identification 
    /// of 3KO packages.</summary>
    public static class SecurityEngine {
        /// <summary>
        /// The hash computations skip this file, so storing a new hash in it does not change the
        /// hash itself.
        /// </summary>
        internal static readonly string SecurityInfoZmdFile = "pmdsi.zmd";
        internal static readonly string ExtraDataFile = "extra.data";
        private static readonly string HexadecimalFormat = "X2";
        private static readonly int HexadecimalDigitsPerByte = 2;
        /// <summary>
        /// DES needs an 8-byte key and an 8-byte IV, so after ASCII encoding each of these strings
        /// must be exactly 8 characters or creating the transform fails.
        /// </summary>
        private static readonly string EncryptionKey = "KEY_HERE";
        private static readonly string EncryptionIV = "IV__HERE";
        private static readonly string FailedToGenerateContentHashError = "Failed to generate the current 3KO content hash code.";

        /// <summary>Gets the current content hash code.</summary>
        /// <param name="fileFinder">3KO file finder with access to 3KO.</param>
        /// <returns>Computed content hash, or an empty string on failure.</returns>
        public static string GetCurrentContentHashCode(FileFinder fileFinder) {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            // Any failure is passed to ErrorManager and turned into an empty string, so callers
            // must check for empty rather than catch.
            try {
                // For existing packages we need to compute a new hash code.
                if (fileFinder.HighestStoredVersion < SecurityInfo.ContentHashCodeExtractedVersion) {
                    // The concatenated per-file hex hashes are hashed again, giving one
                    // 40-character SHA-1 hex string.
                    return ComputeHashCode(BuildFolderHashCodeRecursively(fileFinder, string.Empty, null));
                }

                // For new packages the folder hashes its files, excluding the security files.
                var excludeItems = new List<string> { SecurityInfoZmdFile, ExtraDataFile };
                return fileFinder.Folder.HashFiles(excludeItems, true).ToString();
            }
            catch (Exception exception) {
                ErrorManager.HandleError(FailedToGenerateContentHashError, exception);
                return string.Empty;
            }
        }

        /// <summary>Computes a hash code for the given text.</summary>
        /// <param name="textToHash">Text to hash.</param>
        /// <returns>Computed hash code.</returns>
        public static string ComputeHashCode(string textToHash) {
            Precondition.ArgumentNotNull(textToHash, "textToHash");
            // Encoding.Unicode is UTF-16 little-endian, so "A" is hashed as the two bytes 0x41
            // 0x00 and the same text gives a different hash than its ASCII bytes would.
            SHA1CryptoServiceProvider crypto = new SHA1CryptoServiceProvider();
            byte[] hash = crypto.ComputeHash(Encoding.Unicode.GetBytes(textToHash));
            return ByteArrayToHexString(hash);
        }

        /// <summary>Encrypts a string.</summary>
        /// <param name="dataToEncrypt">Data to encrypt (must not be null or empty).</param>
        /// <returns>Encrypted data.</returns>
        public static string EncryptData(string dataToEncrypt) {
            Precondition.ArgumentNotNull(dataToEncrypt, "dataToEncrypt");
            Precondition.ArgumentNotEmpty(dataToEncrypt, "dataToEncrypt");
            byte[] key = Encoding.ASCII.GetBytes(EncryptionKey);
            byte[] iv = Encoding.ASCII.GetBytes(EncryptionIV);

            using (var stream = new MemoryStream()) {
                DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
                using (CryptoStream cryptoStream = new CryptoStream(stream, provider.CreateEncryptor(key, iv), CryptoStreamMode.Write)) {
                    var writer = new StreamWriter(cryptoStream);
                    // WriteLine appends a line terminator, which DecryptData's ReadLine strips
                    // again.
                    writer.WriteLine(dataToEncrypt);
                    // Closing the writer flushes it and closes the CryptoStream, which writes the
                    // final padded block; ToArray must come after this or the last block is
                    // missing. ToArray still works on the closed MemoryStream.
                    writer.Close();
                    return ByteArrayToHexString(stream.ToArray());
                }
            }
        }

        /// <summary>Decrypts a string.</summary>
        /// <param name="dataToDecrypt">Data to decrypt (must not be null or empty).</param>
        /// <returns>Decrypted data.</returns>
        public static string DecryptData(string dataToDecrypt) {
            Precondition.ArgumentNotNull(dataToDecrypt, "dataToDecrypt");
            Precondition.ArgumentNotEmpty(dataToDecrypt, "dataToDecrypt");
            byte[] dataToBeDecrypted = HexStringToByteArray(dataToDecrypt);

            byte[] key = Encoding.ASCII.GetBytes(EncryptionKey);
            byte[] iv = Encoding.ASCII.GetBytes(EncryptionIV);

            using (var stream = new MemoryStream(dataToBeDecrypted)) {
                DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
                using (CryptoStream cryptoStream = new CryptoStream(stream, provider.CreateDecryptor(key, iv), CryptoStreamMode.Read)) {
                    var reader = new StreamReader(cryptoStream);
                    // Only the first line is returned, so plaintext that contains a line break
                    // comes back cut off at that break.
                    string decryptedData = reader.ReadLine();
                    reader.Close();
                    Postcondition.Check(!string.IsNullOrEmpty(decryptedData), "Decrypted data is invalid");
                    return decryptedData;
                }
            }
        }

        /// <summary>Updates security information.</summary>
        /// <param name="fileFinder">3KO file finder to update information for.</param>
        /// <param name="version">Client version.</param>
        public static void UpdateSecurityInformation(FileFinder fileFinder, Version version) {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            // Load, update, then save: the hash is written back together with the rest of the
            // loaded information.
            SecurityInfo securityInfo = SecurityDataLoader.GetSecurityInformation(fileFinder, version);
            securityInfo.UpdateContentHashCode(fileFinder);
            SecurityDataSaver.SaveSecurityInformation(fileFinder, securityInfo);
        }

        /// <summary>
        /// Walks the tree depth-first, appending the hashes of subdirectories before those of the
        /// current directory's files, in the order Folder returns them. A null fileEndingToInclude
        /// includes every file; the only caller passes null.
        /// </summary>
        private static string BuildFolderHashCodeRecursively(FileFinder fileFinder, string currentDirectory, string fileEndingToInclude) {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Precondition.ArgumentNotNull(currentDirectory, "currentDirectory");
            var result = new StringBuilder();

            var directories = fileFinder.Folder.Directories(currentDirectory);
            foreach (string dir in directories) {
                string dirToProcess = Path.Combine(currentDirectory, dir);
                result.Append(BuildFolderHashCodeRecursively(fileFinder, dirToProcess, fileEndingToInclude));
            }

            var files = fileFinder.Folder.Files(currentDirectory);
            string lowerFileEndingToInclude = null;
            if (fileEndingToInclude != null) {
                lowerFileEndingToInclude = fileEndingToInclude.ToLower();
            }

            foreach (string file in files) {
                string fileToProcess = Path.Combine(currentDirectory, file);
                // GetExtension keeps the dot, so a filter of ".XML" matches "a.xml" after
                // lowercasing, but "xml" matches nothing.
                string fileExtension = Path.GetExtension(file);

                bool addToHashCode = true;
                if (lowerFileEndingToInclude != null) {
                    addToHashCode = fileExtension.ToLower().Equals(lowerFileEndingToInclude);
                }

                // The comparison uses the combined relative path, so it matches the security file
                // only at the root, where Path.Combine(string.Empty, "pmdsi.zmd") is "pmdsi.zmd".
                if (fileToProcess != SecurityInfoZmdFile) {
                    if (addToHashCode) {
                        using (Stream dataStream = fileFinder.Folder.OpenFile(fileToProcess)) {
                            Invariant.ObjectNotNull(dataStream, "dataStream");
                            result.Append(ComputeHashCode(dataStream));
                            dataStream.Close();
                        }
                    }
                }
            }

            return result.ToString();
        }

        private static string ComputeHashCode(Stream dataToHash) {
            Precondition.ArgumentNotNull(dataToHash, "dataToHash");
            SHA1CryptoServiceProvider crypto = new SHA1CryptoServiceProvider();
            // Hashes from the stream's current position to its end.
            byte[] hash = crypto.ComputeHash(dataToHash);
            return ByteArrayToHexString(hash);
        }

        private static string ByteArrayToHexString(byte[] byteArray) {
            Precondition.ArgumentNotNull(byteArray, "byteArray");
            var sb = new StringBuilder(byteArray.Length);
            for (int i = 0; i < byteArray.Length; i++) {
                // "X2" writes each byte as two uppercase hex digits, for example 0x0A as "0A", so
                // a 20-byte SHA-1 hash becomes 40 characters.
                sb.Append(byteArray[i].ToString(HexadecimalFormat));
            }

            return sb.ToString();
        }

        private static byte[] HexStringToByteArray(string hexString) {
            Precondition.ArgumentNotNull(hexString, "hexString");
            // Every byte needs two digits, so an odd length such as "ABC" is rejected before
            // parsing.
            Precondition.Check(hexString.Length % HexadecimalDigitsPerByte == 0, "hexString has invalid length.");
            var retval = new byte[hexString.Length / HexadecimalDigitsPerByte];
            for (int i = 0; i < retval.Length; ++i) {
                // "0AFF" yields 0x0A and 0xFF; a non-hex pair makes byte.Parse throw a
                // FormatException.
                retval[i] = byte.Parse(hexString.Substring(i * HexadecimalDigitsPerByte, HexadecimalDigitsPerByte), NumberStyles.HexNumber);
            }

            return retval;
        }
    }
}
