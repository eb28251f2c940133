/*
 * Handles both sides of the newer listing format. GenerateFileListing walks a knowledge folder
 * recursively and writes one Folder.1 element per folder, holding its path, subfolder names and
 * file name/size pairs, all as direct children of a single Root.1 element. It zips that XML as
 * FileListing.xml inside FileListing.zmd in the same folder. Load downloads and unzips
 * FileListing.zmd from a web folder and refills the folder table with one entry per Folder.1
 * element, using the recorded sizes. The reader depends on the writer's element names and on files
 * being written as adjacent F/S pairs.
 */
using System;
using System.IO;
using Microsoft.CSharp;
using System.CodeDom.Compiler;
using System.Xml;
using RallaLia.Extensibility;
using RallaLia.Extensibility.N3DServices;
using System.Xml.XPath;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.N3DServices.KnowledgeFolder
{
    /// <summary>
    /// Manipulates a file listing.
    /// </summary>
    public static class Version4FileListing
    {
        public static void Generate(IKnowledgeFolder knowledgeFolder)
        {
            Precondition.ArgumentNotNull(knowledgeFolder, "knowledgeFolder");

            FileListingV4.GenerateFileListing(knowledgeFolder);
        }
    }

    internal class FileListingV4 : FileListing
    {
        #region Fields

        /// <summary>
        /// Name of the zipped listing both written to a knowledge folder and downloaded by Load.
        /// </summary>
        private static readonly string FileListingZmdFileName = "FileListing.zmd";
        /// <summary>
        /// Name of the XML entry inside the zip archive.
        /// </summary>
        private static readonly string FileListingXmlFileName = "FileListing.xml";
        private static readonly string WebDirectorySeperator = "/";

        private static readonly string XmlVersion = "1.0";
        private static readonly string XmlRootElementVersion1 = "Root.1";
        private static readonly string XmlFolderElementVersion1 = "Folder.1";
        private static readonly string XmlPathElement = "Path";
        private static readonly string XmlFoldersElementVersion1 = "Folders.1";
        private static readonly string XmlFilesElementVersion1 = "Files.1";
        /// <summary>
        /// Short element names: F holds a file or folder name, and S holds the size that follows a
        /// file name.
        /// </summary>
        private static readonly string XmlFileElement = "F";
        private static readonly string XmlSizeElement = "S";

        private WebDownloader m_WebDownloader;

        #endregion

        #region Public Methods

        public FileListingV4(WebDownloader webDownloader)
        {
            Precondition.ArgumentNotNull(webDownloader, "webDownloader");

            m_WebDownloader = webDownloader;
        }
        #endregion

        #region Internal Methods

        public static void GenerateFileListing(IKnowledgeFolder knowledgeFolder)
        {
            Precondition.ArgumentNotNull(knowledgeFolder, "knowledgeFolder");

            var document = new XmlDocument();

            XmlNode declarationNode = document.CreateXmlDeclaration(XmlVersion, null, null);
            document.AppendChild(declarationNode);
            XmlNode rootElement = document.CreateElement(XmlRootElementVersion1);
            document.AppendChild(rootElement);

            // An empty relative path is the top folder, which matches the empty-string root key
            // the table uses.
            var relativePath = string.Empty;
            CaptureFileListing(knowledgeFolder, relativePath, rootElement, document);

            // The zmd file stays open while the XML is built, zipped and copied into it, and it is
            // disposed after the copy.
            using (Stream zmdFile = knowledgeFolder.CreateFile(FileListingZmdFileName))
            {
                string uncompressedXmlFileName = TemporaryFile.CreateTempFile();
                // Opened for read and write because the XML is saved first and then read back for
                // zipping.
                Stream uncompressedStream = new FileStream(uncompressedXmlFileName, FileMode.Create, FileAccess.ReadWrite);
                document.Save(uncompressedStream);
                // Rewinds so the zip entry is read from the first byte of the saved XML rather
                // than from the end.
                uncompressedStream.Position = 0;

                string compressedFileName = TemporaryFile.GetTempFileName();
                var zdwFile = new ZipFile(compressedFileName);
                zdwFile.AddInnerFile(FileListingXmlFileName, uncompressedStream);
                uncompressedStream.Close();
                // The uncompressed copy is no longer needed once it has been added to the zip.
                File.Delete(uncompressedXmlFileName);

                Stream compressedStream = new FileStream(compressedFileName, FileMode.Open, FileAccess.Read);
                // Copies the finished zip bytes into the zmd file inside the knowledge folder.
                StreamUtil.Copy(compressedStream, zmdFile);
                compressedStream.Close();
                File.Delete(compressedFileName);
            }
        }

        public override bool Load(string remoteFolder)
        {
            Precondition.ArgumentNotNull(remoteFolder, "remoteFolder");
            Precondition.Check(remoteFolder.EndsWith(WebDirectorySeperator), "remoteFolder must end with a directory seperator.");

            var uri = new Uri(Path.Combine(remoteFolder, FileListingZmdFileName));
            using (Stream fileStream = m_WebDownloader.GetFile(uri.AbsoluteUri))
            using (Stream unzippedFileStream = StreamUtil.OpenZippedStream(fileStream))
            using (var xmlTextReader = new XmlTextReader(unzippedFileStream))
            {
                xmlTextReader.XmlResolver = null;
                var document = new XmlDocument();
                document.Load(xmlTextReader);
                Load(document);
            }
            // Always true. Download, unzip and parse failures surface as exceptions instead of a
            // false return.
            return true;
        }

        #endregion

        #region Private Methods

        private FileListingV4()
        {
        }

        private static void CaptureFileListing(IKnowledgeFolder knowledgeFolder, string relativePath, XmlNode rootElement, XmlDocument document)
        {
            Precondition.ArgumentNotNull(knowledgeFolder, "knowledgeFolder");
            Precondition.ArgumentNotNull(relativePath, "relativePath");
            Precondition.ArgumentNotNull(rootElement, "rootElement");
            Precondition.ArgumentNotNull(document, "document");

            // Every folder, nested or not, becomes a direct child of the root. Nesting is
            // expressed only by the Path text, and a parent's element is appended before its
            // children's.
            XmlNode folderElement = rootElement.AppendChild(document.CreateElement(XmlFolderElementVersion1));
            XmlNode pathElement = folderElement.AppendChild(document.CreateElement(XmlPathElement));
            // Nested paths come from Path.Combine, for example "a" and "b" give "a\b" on Windows.
            pathElement.InnerText = relativePath;

            XmlNode foldersElement = folderElement.AppendChild(document.CreateElement(XmlFoldersElementVersion1));
            foreach (string directory in knowledgeFolder.Directories(relativePath))
            {
                XmlNode fileElement = foldersElement.AppendChild(document.CreateElement(XmlFileElement));
                fileElement.InnerText = directory;

                // Recurses before this folder's Files.1 element is added. That element is still
                // appended to this folder's own element, so each folder's subfolder and file lists
                // stay together.
                CaptureFileListing(knowledgeFolder, Path.Combine(relativePath, directory), rootElement, document);
            }

            XmlNode filesElement = folderElement.AppendChild(document.CreateElement(XmlFilesElementVersion1));
            foreach (string file in knowledgeFolder.Files(relativePath))
            {
                XmlNode fileElement = filesElement.AppendChild(document.CreateElement(XmlFileElement));
                fileElement.InnerText = file;

                // The size element directly follows its name element, forming the F/S pairs that
                // LoadFilesElementV1 reads two at a time.
                XmlNode sizeElement = filesElement.AppendChild(document.CreateElement(XmlSizeElement));
                string pathOfFile = Path.Combine(relativePath, file);
                sizeElement.InnerText = knowledgeFolder.FileSize(pathOfFile).ToString();
            }
        }

        private void Load(XmlDocument document)
        {
            Precondition.ArgumentNotNull(document, "document");

            // Always clear the folder table; we reload all of the time.
            m_FolderTable.Clear();

            XmlNodeList rootElements = document.GetElementsByTagName(XmlRootElementVersion1);
            // GetElementsByTagName searches the whole document, so exactly one Root.1 must exist
            // anywhere in it.
            Invariant.Check(rootElements.Count == 1, "Invalid XML document; must only be one root node");

            LoadRootElementV1(rootElements.Item(0));
        }

        private void LoadRootElementV1(XmlNode rootElement)
        {
            Precondition.ArgumentNotNull(rootElement, "rootElement");
            foreach (XmlNode node in rootElement.ChildNodes)
            {
                // Children with other names are ignored.
                if (node.LocalName.Equals(XmlFolderElementVersion1))
                    LoadFolderElementV1(node);
            }
        }

        private void LoadFolderElementV1(XmlNode folderNode)
        {
            Precondition.ArgumentNotNull(folderNode, "folderNode");

            // A Folder.1 without a Path element is stored under the empty key, the root. A
            // repeated path throws from Dictionary.Add.
            var path = string.Empty;
            var tableEntry = new FolderTableEntry();
            foreach (XmlNode node in folderNode.ChildNodes)
            {
                if (node.LocalName.Equals(XmlPathElement))
                {
                    path = node.InnerText;
                }
                else if (node.LocalName.Equals(XmlFoldersElementVersion1))
                {
                    LoadFoldersElementV1(node, tableEntry);
                }
                else if (node.LocalName.Equals(XmlFilesElementVersion1))
                {
                    LoadFilesElementV1(node, tableEntry);
                }
            }

            // The entry is added only after all of its children have been parsed.
            m_FolderTable.Add(path, tableEntry);
        }

        private void LoadFoldersElementV1(XmlNode node, FolderTableEntry tableEntry)
        {
            Precondition.ArgumentNotNull(node, "node");
            Precondition.ArgumentNotNull(tableEntry, "tableEntry");

            for (var i = 0; i < node.ChildNodes.Count; i++)
            {
                // Get the file name.
                Precondition.Check(node.ChildNodes[i].LocalName.Equals(XmlFileElement), "Expected a file element.");
                string name = node.ChildNodes[i].InnerText;

                // Default to size zero.
                var size = 0;

                // Folder names are stored with a size of 0, and nothing reads that value as a
                // size.
                tableEntry.Folders.Add(name, size);
            }
        }

        private void LoadFilesElementV1(XmlNode node, FolderTableEntry tableEntry)
        {
            Precondition.ArgumentNotNull(node, "node");
            Precondition.ArgumentNotNull(tableEntry, "tableEntry");

            // An odd count means a name without a size. For example, 6 children give 3 files.
            Precondition.Check((node.ChildNodes.Count % 2) == 0, "Child elements must be in groups of two.");

            for (var i = 0; i < node.ChildNodes.Count; i += 2)
            {
                // Get the file name.
                Precondition.Check(node.ChildNodes[i].LocalName.Equals(XmlFileElement), "Expected a file element.");
                Precondition.Check(node.ChildNodes[i+1].LocalName.Equals(XmlSizeElement), "Expected a size element.");

                string name = node.ChildNodes[i].InnerText;
                // int.Parse throws on text that is not an integer or on a size above int.MaxValue.
                var size = int.Parse(node.ChildNodes[i + 1].InnerText);

                tableEntry.Files.Add(name, size);
            }
        }
        #endregion
    }
}
