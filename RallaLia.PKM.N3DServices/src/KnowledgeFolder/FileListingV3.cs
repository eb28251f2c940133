/*
 * Builds the folder table from the older listing format, in which a plain configurationsList.xml
 * names configurations and exactly one model file. Load fetches that list and accepts it only when
 * its metadata version is below 4.0. It then adds a root entry keyed by the empty string, one
 * folder per configuration filled from that configuration's compressed XML, and the model and list
 * files in the root. Every file size starts at 0. FileSize fetches a size from the server the
 * first time it is asked and stores it back. A false return from Load lets the caller switch to
 * another listing format.
 */
using System;
using System.IO;
using Microsoft.CSharp;
using System.CodeDom.Compiler;
using System.Xml;
using RallaLia.Extensibility;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.N3DServices.KnowledgeFolder
{
    /// <summary>
    /// Manipulates a file listing.
    /// </summary>
    internal class FileListingV3 : FileListing
    {
        #region Fields

        private static readonly string FileNameOfConfigurationsList = "configurationsList.xml";
        /// <summary>
        /// Used both to check that remoteFolder ends with a slash and to join URI segments.
        /// </summary>
        private static readonly string WebDirectorySeperator = "/";
        /// <summary>
        /// Replaced by the web separator in FileSize when a path is turned into a remote URI.
        /// </summary>
        private static readonly string FileSystemDirectorySeperator = @"\";
        private static readonly string XmlMetadataElement = "configurationsList:metadata";
        private static readonly string XmlConfigurationElement = "configurationsList:configuration";
        private static readonly string XmlModelElement = "configurationsList:model";
        private static readonly string XmlDataReferenceElement = "configuration:data_reference";
        private static readonly string XmlVersionAttribute = "version";
        private static readonly string XmlFileAttribute = "file";
        private static readonly string XmlPathAttribute = "path";

        /// <summary>
        /// Documents whose metadata version reaches this value are rejected by IsAVersion3Document.
        /// </summary>
        private static readonly Version Version4 = new Version("4.0");

        /// <summary>
        /// Base URL that FileSize prefixes to relative paths. Load uses its own argument instead.
        /// </summary>
        private string m_RemoteFolderPath;
        private WebDownloader m_WebDownloader;

        #endregion

        #region Public Methods

        public FileListingV3(string remoteFolderPath, WebDownloader webDownloader)
        {
            Precondition.ArgumentNotNull(remoteFolderPath, "remoteFolderPath");
            Precondition.ArgumentNotEmpty(remoteFolderPath, "remoteFolderPath");
            Precondition.ArgumentNotNull(webDownloader, "webDownloader");

            m_RemoteFolderPath = remoteFolderPath;
            m_WebDownloader = webDownloader;
        }

        #endregion

        #region Private Methods

        private FileListingV3()
        {
        }

        public override bool Load(string remoteFolder)
        {
            Precondition.ArgumentNotNull(remoteFolder, "remoteFolder");
            // URIs are later built by plain concatenation, such as remoteFolder + "cfgA" + "/" +
            // "main.xml", so the trailing slash is required.
            Precondition.Check(remoteFolder.EndsWith(WebDirectorySeperator), "remoteFolder must end with a directory seperator.");

            // Load configurationList.xml.
            var uri = new Uri(Path.Combine(remoteFolder, FileNameOfConfigurationsList));
            // The configurations list is read uncompressed, while each configuration file is read
            // compressed.
            XmlDocument document = LoadXmlDocument(uri.AbsoluteUri, false);
            Invariant.ObjectNotNull(document, "document");

            // Always clear the folder table; we reload all of the time.
            m_FolderTable.Clear();

            // Check that we're able to take care of the document.
            if (!IsAVersion3Document(document))
            {
                // The table was already cleared, so a rejected document leaves it empty rather
                // than holding stale entries.
                return false;
            }

            var rootTableEntry = new FolderTableEntry();
            // The root uses the empty-string key because Path.GetDirectoryName returns "" for a
            // top-level name such as "model.dat". That lets FileExists and FileSize find root
            // files.
            m_FolderTable.Add(string.Empty, rootTableEntry);

            LoadConfigurations(remoteFolder, document, rootTableEntry);
            LoadModel(document, rootTableEntry);

            // The list itself is listed with size 0, so its size is fetched on demand.
            // Dictionary.Add throws if the model file has the same name.
            rootTableEntry.Files.Add(FileNameOfConfigurationsList, 0);

            return true;
        }

        public override int FileSize(string path)
        {
            ValidatePath(path);

            string parentFolder = Path.GetDirectoryName(path);
            Invariant.Check(FolderExists(parentFolder), "Parent folder does not exist");
            FolderTableEntry tableEntry = m_FolderTable[parentFolder];

            string fileName = Path.GetFileName(path);
            Invariant.Check(tableEntry.Files.ContainsKey(fileName), "File does not exist.");
            int fileSize = tableEntry.Files[fileName];

            // Zero marks an unknown size. A file that really is empty keeps 0 and is queried again
            // on every call.
            if (fileSize == 0)
            {
                // We haven't loaded this file yet. Go to the server to get it.
                string uriOfRemoteFile = m_RemoteFolderPath + path.Replace(FileSystemDirectorySeperator, WebDirectorySeperator);
                fileSize = m_WebDownloader.GetFileSize(uriOfRemoteFile);
                // Caches the fetched size so later calls skip the server.
                tableEntry.Files[fileName] = fileSize;
            }

            return fileSize;
        }

        private void LoadConfigurations(string remoteFolder, XmlDocument document, FolderTableEntry rootTableEntry)
        {
            Precondition.ArgumentNotNull(remoteFolder, "remoteFolder");
            Precondition.ArgumentNotEmpty(remoteFolder, "remoteFolder");
            Precondition.ArgumentNotNull(document, "document");
            Precondition.ArgumentNotNull(rootTableEntry, "rootTableEntry");

            // Load each configuration.
            XmlNodeList xmlConfigurations = document.GetElementsByTagName(XmlConfigurationElement);
            foreach (XmlNode node in xmlConfigurations)
            {
                // A configuration path with no directory part gives an empty folder name, which
                // the ArgumentNotEmpty checks in LoadConfiguration reject.
                var path = node.Attributes.GetNamedItem(XmlPathAttribute).Value;
                var directoryName = Path.GetDirectoryName(path);
                var fileName = Path.GetFileName(path);

                LoadConfiguration(directoryName, fileName, remoteFolder, rootTableEntry);
            }
        }

        private void LoadConfiguration(string configurationFolder, string configurationFile, string remoteFolder, FolderTableEntry rootTableEntry)
        {
            Precondition.ArgumentNotNull(configurationFolder, "configurationFolder");
            Precondition.ArgumentNotEmpty(configurationFolder, "configurationFolder");
            Precondition.ArgumentNotNull(configurationFile, "configurationFile");
            Precondition.ArgumentNotEmpty(configurationFile, "configurationFile");
            Precondition.ArgumentNotNull(remoteFolder, "remoteFolder");
            Precondition.ArgumentNotEmpty(remoteFolder, "remoteFolder");
            Precondition.ArgumentNotNull(rootTableEntry, "rootTableEntry");

            // Create a table entry for this configuration folder.
            rootTableEntry.Folders.Add(configurationFolder, 0);
            var tableEntry = new FolderTableEntry();
            m_FolderTable.Add(configurationFolder, tableEntry);

            // Load the configuration file.
            LoadConfigurationFile(configurationFolder, configurationFile, remoteFolder, tableEntry);
        }

        private void LoadConfigurationFile(string configurationFolder, string configurationFile, string remoteFolder, FolderTableEntry tableEntry)
        {
            Precondition.ArgumentNotNull(configurationFolder, "configurationFolder");
            Precondition.ArgumentNotEmpty(configurationFolder, "configurationFolder");
            Precondition.ArgumentNotNull(configurationFile, "configurationFile");
            Precondition.ArgumentNotEmpty(configurationFile, "configurationFile");
            Precondition.ArgumentNotNull(remoteFolder, "remoteFolder");
            Precondition.ArgumentNotEmpty(remoteFolder, "remoteFolder");
            Precondition.ArgumentNotNull(tableEntry, "rootTableEntry");

            string uri = remoteFolder + configurationFolder + WebDirectorySeperator + configurationFile;
            XmlDocument document = LoadXmlDocument(uri, true);
            Invariant.ObjectNotNull(document, "document");

            // Check each dataReference.
            XmlNodeList dataReferences = document.GetElementsByTagName(XmlDataReferenceElement);
            foreach (XmlNode node in dataReferences)
            {
                var path = node.Attributes.GetNamedItem(XmlPathAttribute).Value;
                var fileName = Path.GetFileName(path);

                // Only the file name of each data reference is kept, filed under the
                // configuration's folder whatever directory the reference names. Duplicate names
                // throw from Dictionary.Add.
                tableEntry.Files.Add(fileName, 0);
            }
        }

        private void LoadModel(XmlDocument document, FolderTableEntry rootTableEntry)
        {
            Precondition.ArgumentNotNull(document, "document");
            Precondition.ArgumentNotNull(rootTableEntry, "rootTableEntry");

            XmlNodeList modelElements = document.GetElementsByTagName(XmlModelElement);
            // Exactly one model element is accepted. Zero or several fail this check.
            Invariant.Check(modelElements.Count == 1, "Invalid XML document; must be one model element");

            XmlNode modelElement = modelElements.Item(0);
            rootTableEntry.Files.Add(modelElement.Attributes.GetNamedItem(XmlFileAttribute).Value, 0);
        }

        private bool IsAVersion3Document(XmlDocument document)
        {
            Precondition.ArgumentNotNull(document, "document");

            XmlNodeList metadataElements = document.GetElementsByTagName(XmlMetadataElement);
            // Exactly one metadata element must exist to read the version from.
            Invariant.Check(metadataElements.Count == 1, "Invalid XML document; must be one metadata element");

            XmlNode metadataElement = metadataElements.Item(0);

            var versionAsString = metadataElement.Attributes.GetNamedItem(XmlVersionAttribute).Value;
            var version = new Version(versionAsString);
            // For example "3.2" gives true and "4.0" gives false. A malformed version string makes
            // the Version constructor throw instead of returning false.
            return version < Version4;
        }

        private XmlDocument LoadXmlDocument(string remoteFilePath, bool isCompressed)
        {
            Precondition.ArgumentNotNull(remoteFilePath, "remoteFilePath");
            Precondition.ArgumentNotEmpty(remoteFilePath, "remoteFilePath");

            var document = new XmlDocument();

            // Both the download stream and the reader are disposed once parsing finishes. The
            // returned document holds the parsed content.
            using (Stream uncompressedStream = GetFileStream(remoteFilePath, isCompressed))
            using (var reader = new XmlTextReader(uncompressedStream))
            {
                // With no resolver, the reader does not fetch external DTDs or entities referenced
                // by the document.
                reader.XmlResolver = null;
                document.Load(reader);
            }

            return document;
        }

        private Stream GetFileStream(string remoteFilePath, bool isCompressed)
        {
            Precondition.ArgumentNotNull(remoteFilePath, "remoteFilePath");
            Precondition.ArgumentNotEmpty(remoteFilePath, "remoteFilePath");

            Stream fileStream = m_WebDownloader.GetFile(remoteFilePath);

            if (isCompressed)
            {
                // Compressed files are unwrapped before the XML reader sees them.
                return StreamUtil.OpenZippedStream(fileStream);
            }
            else
            {
                return fileStream;
            }
        }
        #endregion
    }
}
