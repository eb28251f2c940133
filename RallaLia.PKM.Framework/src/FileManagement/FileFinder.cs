/*
 * Resolves kinds of KO content to paths inside one knowledge object and reads and writes their
 * streams through a single IKnowledgeFolder. The constructor picks that folder from the KO's file
 * type: zip archive, or an expanded folder that is local or web. Most metadata kinds are found
 * through m_MetadataPaths, a table filled from the active configuration file by SetConfiguration.
 * So the KOFiles overloads of GetStream, SaveStream and FileExists only resolve those kinds after
 * that call. Files ending in .zmd are unzipped on read and zipped on write. Saving a kind that has
 * no path yet first writes a new metadata-path entry into the configuration XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement;
using RallaLia.PKM.Framework.ObjectManagement.SecurityManagement;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.N3DServices.KnowledgeFolder;

namespace RallaLia.PKM.Framework.FileManagement
{
    /// <summary>
    /// Finder of streams of KO file data in both archived and non-archived KO types.
    /// </summary>
    public class FileFinder : IFileFinder
    {
        #region Constructors

        /// <summary>
        /// CTOR: Initializes a <see cref="FileFinder"/> for the given KO path.
        /// </summary>
        /// <param name="pathName">Path of the KO.</param>
        /// <param name="clientCookie">The user credentials for the download service</param>
        /// <param name="ignoreVersioning">Ignore the verisoning of the data - faster but reader shouldn't know the format</param>
        public FileFinder(string pathName, string clientCookie, bool ignoreVersioning = false)
        {
            Precondition.ArgumentNotNull(pathName, "pathName");
            Precondition.ArgumentNotEmpty(pathName, "pathName");

            m_KOPath = pathName;
            // The default KO name is the file name without its extension, so "C:\KOs\engine.3ko"
            // gives "engine". GetFilePath uses it to build the path of KOFiles.Original.
            m_CurrentKOName = Path.GetFileNameWithoutExtension(m_KOPath);

            // The detected type picks the folder kind below. Only the three listed types produce a
            // folder.
            m_KOFileType = KOFile.DetermineFileType(pathName);
            m_PathSeperator = LocalDirSeperator;

            var type = KnowledgeFolder.FolderType.Regular;

            switch (m_KOFileType)
            {
                // An archive and its temp file are both opened as a zip-archive folder rooted at
                // the KO file itself.
                case KOFileTypes.ZipArchive:
                case KOFileTypes.ArchiveTempFile:
                    type = KnowledgeFolder.FolderType.ZipArchive;
                    m_KnowledgeFolder = new KnowledgeFolder(m_KOPath, type, clientCookie);
                    break;

                // An expanded KO is rooted at its containing directory. It is a web folder only
                // when the path parses as an absolute http, https or ftp URI.
                case KOFileTypes.ExpandedForDL:
                    type = IsValidWebPath(pathName) ?
                        KnowledgeFolder.FolderType.WebFolder :
                        KnowledgeFolder.FolderType.Regular;

                    m_KnowledgeFolder = new KnowledgeFolder(KOFile.GetPathWithoutFile(m_KOPath), type, clientCookie);
                    break;

                // Any other type fails the invariant check, and m_KnowledgeFolder is not assigned
                // on this branch.
                default:
                    Invariant.Check(false, "Unknown file type.");
                    break;
            }

            // Placed after the folder is assigned because the loader is handed this finder. With
            // ignoreVersioning, HighestStoredVersion stays null until SetConfiguration is called
            // with afterSave set.
            if (!ignoreVersioning)
                m_HighestStoredVersion = ConfigurationsListDataLoader.GetMetadataVersion(this);
        }

        public FileFinder(string pathName, string clientCookie, string currentKOName, bool ignoreVersioning = false)
            : this(pathName, clientCookie, ignoreVersioning)
        {
            // Runs after the chained constructor, so the version read above still saw the name
            // derived from the path.
            m_CurrentKOName = currentKOName;
        }

        /// <summary>
        /// Copy CTOR
        /// Useful when you need to reset the finder for reuse
        /// </summary>
        /// <param name="finder"></param>
        public FileFinder(FileFinder finder)
        {
            // The configuration state is copied as well, so the copy resolves the same metadata
            // paths without calling SetConfiguration again.
            m_ConfigurationPath = finder.m_ConfigurationPath;
            m_ConfigurationVersion = finder.m_ConfigurationVersion;
            m_HighestStoredVersion = finder.m_HighestStoredVersion;
            // The knowledge folder is shared by reference, so both finders read and write the same
            // storage.
            m_KnowledgeFolder = finder.m_KnowledgeFolder;
            m_KOFileType = finder.m_KOFileType;
            m_KOPath = finder.m_KOPath;
            m_CurrentKOName = finder.m_CurrentKOName;
            // The table is cloned (Hashtable.Clone is shallow, and its values are strings). Later
            // repopulating one finder's paths therefore does not change the other's.
            m_MetadataPaths = (Hashtable)finder.m_MetadataPaths.Clone();
            m_PathSeperator = finder.m_PathSeperator;
            m_IsTemplateInConfigXml = finder.m_IsTemplateInConfigXml;
        }

        #endregion

        #region Public structure properties

        /// <summary>
        /// The IKnowledgeFolder object that handles the KO.
        /// </summary>
        public IKnowledgeFolder Folder
        {
            get
            {
                return m_KnowledgeFolder;
            }
        }

        /// <summary>
        /// The KO path of this FileFinder instance.
        /// </summary>
        public string KOPath
        {
            get
            {
                return m_KOPath;
            }
        }

        /// <summary>
        /// Is the root folder is a URL?
        /// </summary>
        public bool IsWebPath
        {
            get
            {
                return IsValidWebPath(m_KOPath);
            }
        }

        /// <summary>
        /// The path of the inner configuration file.
        /// </summary>
        public string ConfigurationPath
        {
            get
            {
                return m_ConfigurationPath;
            }
        }

        /// <summary>
        /// The version of the configuration file.
        /// </summary>
        public Version ConfigurationVersion
        {
            get
            {
                return m_ConfigurationVersion;
            }
        }

        /// <summary>
        ///  The version of the configurationsList.<br/>
        ///  (Note that it's the highest version of metadata stored in this KO. i.e. The version of configurationsList.)<br/>
        ///  You will need to read the content of the actual files to determine the versions of the individual configurations.
        /// </summary>
        public Version HighestStoredVersion
        {
            get
            {
                return m_HighestStoredVersion;
            }
        }

        /// <summary>
        /// Changing the name changes the path returned for KOFiles.Original. Non-ASCII characters
        /// in it become "_".
        /// </summary>
        public string CurrentKOName
        {
            get
            {
                return m_CurrentKOName;
            }
            set
            {
                m_CurrentKOName = value;
            }
        }

        #region Internal constants

        /// <summary>
        /// A .zmd file is a zip container holding one inner file. GetStream unzips it and
        /// SaveStream zips it, naming the inner entry with UncompressedMetadataExtension or
        /// UncompressedDataExtension.
        /// </summary>
        protected static readonly string CompressedMetadataExtension = ".zmd";
        protected static readonly string UncompressedMetadataExtension = ".xml";
        /// <summary>
        /// Inner entry extension used for the kinds listed in IsUsingBinaryInternally.
        /// </summary>
        protected static readonly string UncompressedDataExtension = ".data";
        protected static readonly string AnimationsPathAttribute = "animations";
        /// <summary>
        /// The names from here to ConfigurationListLocation are fixed locations at the KO root;
        /// they are not looked up in the configuration.
        /// </summary>
        protected static readonly string About3koFilePath = "about3KO.zmd";
        protected static readonly string ConfigurationListLocation = "configurationsList.xml";

        /// <summary>
        /// The default template sits beside the configuration file and is assumed when the
        /// configuration lists no mobilizerTemplate entry.
        /// </summary>
        protected static readonly string DefaultMobilizerTemplatePath = "mobilizerTemplate.xml";
        protected static readonly string MobilizerTemplatePathAttribute = "mobilizerTemplate";

        // XmlDataStreamIndex
        protected static readonly string HierarchyPathAttribute = "hierarchy";
        /// <summary>
        /// The *PathAttribute values are the "type" attribute values of MetadataPath elements, and
        /// so the keys of m_MetadataPaths. The *FilePathName values override them as file names
        /// when a new path is generated.
        /// </summary>
        protected static readonly string CameraPathAttribute = "camera";

        protected static readonly string CalloutsPathAttribute = "callout";
        protected static readonly string CalloutsFilePathName = "callouts"; // Filename in KO (no extension)
        protected static readonly string GuidesPathAttribute = "guide";
        protected static readonly string GuidesFilePathName = "guides"; // Filename in KO (no extension)

        protected static readonly string LabelPathAttribute = "label";
        protected static readonly string LabelFilePathName = "labels"; // Filename in KO (no extension)
        protected static readonly string LinksPathAttribute = "link";
        protected static readonly string LinksFilePathName = "links"; // Filename in KO (no extension)

        /// <summary>
        /// Key under which the Startup kind's path is stored.
        /// </summary>
        protected static readonly string StartupPathAttribute = "SceneState";
        protected static readonly string TasksPathAttribute = "task";

        protected static readonly string TaskFilePathName = "tasks"; // Filename in KO (no extension)

        protected static readonly string SnapshotPathAttribute = "snapshots";
        protected static readonly string ExcludedPartsPathAttribute = "excludedParts";

        /// <summary>
        /// Fixed root location of the PartsList kind; GetFilePath returns it directly.
        /// </summary>
        protected static readonly string PartsPath = "parts.zmd";

        protected static readonly string FlowsPathAttribute = "flow";

        // Attribute names on MetadataPath elements 
        protected static readonly string TypeAttributeName = "type";
        /// <summary>
        /// Each MetadataPath element supplies its key through "type" and its inner path through
        /// "path".
        /// </summary>
        protected static readonly string PathAttributeName = "path";

        /// <summary>
        /// The directory separator used to cut the configuration directory in
        /// PopulateMetadataPaths. The path formats below also hard-code a backslash.
        /// </summary>
        protected static readonly string LocalDirSeperator = @"\";
        /// <summary>
        /// A path starting with this prefix has its first two characters stripped in GetFilePath.
        /// </summary>
        protected static readonly string CurrentDirectoryFolderPrefix = @".\";

        /// <summary>
        /// Directory, file name and extension: ("cfg1", "labels", ".zmd") gives "cfg1\labels.zmd".
        /// </summary>
        protected static readonly string SubPathFormat = @"{0}\{1}{2}";
        /// <summary>
        /// Directory, key-frames folder, animation id and extension: ("cfg1", "AnimationsData",
        /// "a7", ".zmd") gives "cfg1\AnimationsData\a7.zmd".
        /// </summary>
        protected static readonly string KeyFramesDataPathFormat = @"{0}\{1}\{2}{3}";
        protected static readonly string KeyFramesDirectoryName = "AnimationsData";

        protected static readonly string KOExpandedExtension = ".dko";

        /// <summary>
        /// Exception.Data key under which GetStream records the inner path that failed to open.
        /// </summary>
        private static readonly string FilePathExceptionDataKey = "[FileFinder] File Path";

        /// <summary>
        /// Encoding and fallbacks used by GetAsciiFilteredString. Each character US-ASCII cannot
        /// encode becomes the encoder replacement.
        /// </summary>
        private static readonly string AsciiEncoding = "us-ascii";
        private static readonly string EncoderReplacementString = "_";
        private static readonly string DecoderReplacementString = "(error)";

        #endregion

        #endregion

        #region Public Go-To-Know interface implementation

        /// <summary>
        /// Checks to see if the in KO file can be found.
        /// </summary>
        /// <param name="path">The relative path to the file inside the KO.</param>
        /// <returns>True if the KO file was found and false otherwise.</returns>
        public virtual bool FileExists(string path)
        {
            return m_KnowledgeFolder.IsFile(path);
        }

        /// <summary>
        /// Gets a stream of an inner KO file.
        /// </summary>
        /// <param name="path">The path of the file inside the KO.</param>
        /// <param name="length">The length of the file.</param>
        /// <returns>
        /// The stream of the file; compressed metadata files are returned unzipped.
        /// </returns>
        public virtual Stream GetStream(string path, ref int length)
        {
            Precondition.ArgumentNotNull(path, "path");
            Precondition.ArgumentNotEmpty(path, "path");

            try
            {
                Stream ret = m_KnowledgeFolder.OpenFile(path);
                // The extension is lower-cased first, so "labels.ZMD" is unzipped too. Any other
                // extension is returned as the raw folder stream.
                string extension = System.IO.Path.GetExtension(path).ToLower();
                if (extension == CompressedMetadataExtension)
                    return StreamUtil.OpenZippedStream(ret);
                return ret;
            }
            catch(Exception e)
            {
                // The failing path is attached to the exception, and the bare throw rethrows it
                // with its original stack trace.
                e.Data.Add(FilePathExceptionDataKey, path);
                throw;
            }
        }

        /// <summary>
        /// Saves a stream of an inner KO file.
        /// </summary>
        /// <param name="path">The path of the file inside the KO.</param>
        /// <param name="stream">The stream to be written.</param>
        public virtual void SaveStream(string path, Stream stream)
        {
            Precondition.ArgumentNotNull(path, "path");
            Precondition.ArgumentNotEmpty(path, "path");
            Precondition.ArgumentNotNull(stream, "stream");
            // KOFiles.Extended is not a binary kind, so a .zmd saved through this overload gets an
            // .xml inner entry.
            SaveStream(path, stream, KOFiles.Extended);
        }

        /// <summary>
        /// Checks to see if the in KO file can be found.
        /// </summary>
        /// <param name="file">The kind of file to check for.</param>
        /// <returns>True if the KO file was found and false otherwise.</returns>
        public virtual bool FileExists(KOFiles file)
        {
            // A null path means the kind is unknown or not registered for the current
            // configuration. The folder is not queried then.
            string path = GetFilePath(file);
            if (path == null)
                return false;

            return FileExists(path);
        }

        /// <summary>
        /// Gets a stream of an inner KO file.
        /// </summary>
        /// <param name="file">The type of the file to get the stream for.</param>
        /// <returns>
        /// The stream of the file or <c>null</c> if it has no path.
        /// </returns>
        public virtual Stream GetStream(KOFiles file)
        {
            // Unlike the path overload, an unresolved kind yields null instead of an exception.
            string path = GetFilePath(file);
            if (path != null)
            {
                int length = 0;
                return GetStream(path, ref length);
            }
            return null;
        }

        /// <summary>
        /// Saves a stream of an inner KO file.
        /// </summary>
        /// <param name="file">The type of the file to save the stream to.</param>
        /// <param name="stream">The stream to be written.</param>
        public virtual void SaveStream(KOFiles file, Stream stream)
        {
            var path = GetFilePath(file);
            if (path == null)
            {
                // A missing path is generated under the configuration directory with a .zmd
                // extension: configuration "cfg1\config.xml" and Label give "cfg1\labels.zmd".
                path = GenerateSubPath(Path.GetDirectoryName(m_ConfigurationPath), file, CompressedMetadataExtension);
                // This rewrites the configuration file with an entry for the kind. The entry's
                // extension is the configuration file's own, for example "cfg1\labels.xml".
                AddMetadataPath(file);
            }

            switch (file)
            {
                case KOFiles.Animation:
                case KOFiles.Hierarchy:
                case KOFiles.CalloutLibrary:
                case KOFiles.Camera:
                case KOFiles.GuideLines:
                case KOFiles.Label:
                case KOFiles.Links:
                case KOFiles.MobilizerTemplate:
                case KOFiles.Startup:
                case KOFiles.Task:
                case KOFiles.Constraints:
                case KOFiles.PartsList:
                case KOFiles.Snapshots:
                    // An existing uncompressed copy of these kinds is deleted and the path
                    // switched to .zmd, so "cfg1\labels.xml" is saved as "cfg1\labels.zmd". Kinds
                    // not listed keep their path as resolved.
                    if (path.EndsWith(UncompressedMetadataExtension))
                    {
                        if (Folder.IsFile(path))
                            Folder.Delete(path);

                        path = path.Replace(UncompressedMetadataExtension, CompressedMetadataExtension);
                    }
                    break;
            }

            // The kind is passed on so SaveStream can choose the inner entry name when it zips.
            SaveStream(path, stream, file);
        }

        /// <summary>
        /// Clears Animments Key Frames.
        /// </summary>
        /// <param name="configurationId">The Configuration path to the file Ids.</param>
        /// <param name="existingAnimationIds">Animation Ids that should not be deleted.</param>
        public virtual void ClearAnimationsKeyFrames(string configurationId, List<string> existingAnimationIds)
        {
            Precondition.ArgumentNotNull(configurationId, "configurationId");
            Precondition.ArgumentNotEmpty(configurationId, "configurationId");

            Precondition.ArgumentNotNull(existingAnimationIds, "existingAnimationIds");

            // Key frames of every animation share one directory. The placeholder id "animations"
            // only serves to obtain "<config dir>\AnimationsData" through GetDirectoryName.
            string animationsDirectory = System.IO.Path.GetDirectoryName(GetAnimationKeyFramesPath(AnimationsPathAttribute, configurationId));
            ICollection<string> keyFrameFiles = m_KnowledgeFolder.Files(animationsDirectory);

            foreach (string file in keyFrameFiles)
            {
                // Files are matched to animations by name without extension, so "a7.zmd" and
                // "a7.data" both belong to id "a7". List.Contains compares case-sensitively.
                string animId = System.IO.Path.GetFileNameWithoutExtension(file);
                if (existingAnimationIds.Contains(animId)) // not delete this file
                    continue;

                // The directory listing is re-read for each file before deleting it. A name absent
                // from that fresh listing is skipped.
                if (m_KnowledgeFolder.IsDirectory(animationsDirectory) &&
                    m_KnowledgeFolder.Files(animationsDirectory).Contains(file))
                {
                    m_KnowledgeFolder.Delete(System.IO.Path.Combine(animationsDirectory, file));
                }
            }
        }

        public virtual void ClearAnimationsKeyFrames(string configurationId, string animationId)
        {
            Precondition.ArgumentNotNull(configurationId, "configurationId");
            Precondition.ArgumentNotEmpty(configurationId, "configurationId");

            Precondition.ArgumentNotNull(animationId, "animationId");
            Precondition.ArgumentNotEmpty(animationId, "animationId");

            string animationsDirectory =
                System.IO.Path.GetDirectoryName(GetAnimationKeyFramesPath(AnimationsPathAttribute, configurationId));
            // This overload looks only for "<animationId>.data" and does nothing when the
            // directory or that file is missing.
            string animFileName = animationId + UncompressedDataExtension;
            if (m_KnowledgeFolder.IsDirectory(animationsDirectory) &&
            m_KnowledgeFolder.Files(animationsDirectory).Contains(animFileName))
            {
                m_KnowledgeFolder.Delete(System.IO.Path.Combine(animationsDirectory, animFileName));
            }
        }
                
        /// <summary>
        /// Gets the animation key frames stream.
        /// </summary>
        /// <param name="animationId">The animation id relative path.</param>
        /// <param name="configurationId">The Configuration path to the file Ids.</param>
        /// <returns>FileStream.</returns>
        public virtual Stream GetAnimationKeyFramesStream(string animationId, string configurationId)
        {
            Precondition.ArgumentNotNull(animationId, "animationId");
            Precondition.ArgumentNotEmpty(animationId, "animationId");

            Precondition.ArgumentNotNull(configurationId, "configurationId");
            Precondition.ArgumentNotEmpty(configurationId, "configurationId");

            // The generated path ends in .zmd, so GetStream returns the unzipped key-frame data.
            string path = GetAnimationKeyFramesPath(animationId, configurationId);
            int length = 0;
            return GetStream(path, ref length);
        }

        /// <summary>
        /// Saves the animation key frames stream.
        /// </summary>
        /// <param name="animationId">The animation id relative path.</param>
        /// <param name="stream">The stream to be written.</param>
        /// <param name="configurationId">The Configuration path to the file Ids.</param>
        public virtual void SaveAnimationKeyFramesStream(string animationId, Stream stream, string configurationId)
        {
            Precondition.ArgumentNotNull(animationId, "animationId");
            Precondition.ArgumentNotEmpty(animationId, "animationId");

            Precondition.ArgumentNotNull(stream, "stream");

            Precondition.ArgumentNotNull(configurationId, "configurationId");
            Precondition.ArgumentNotEmpty(configurationId, "configurationId");

            string path = GetAnimationKeyFramesPath(animationId, configurationId);
            // Keyframes is a binary kind, so "cfg1\AnimationsData\a7.zmd" is written as a zip with
            // inner entry "a7.data".
            SaveStream(path, stream, KOFiles.Keyframes);
        }

        #endregion

        #region Public auxiliary methods

        /// <summary>
        /// Gets metadata path for a specified file type.
        /// </summary>
        /// <param name="file">The KO file type.</param>
        /// <returns>The path to the file.</returns>
        public string GetMetadataPath(KOFiles file)
        {
            // Kinds without a metadata attribute name return null here. Those kinds have fixed
            // locations instead; GetFilePath handles them before calling this.
            string fileName = GetKOFileName(file);

            if (fileName == null)
                return null;

            // The Hashtable indexer yields null for an absent key, so an unlisted kind also
            // returns null.
            return (string)m_MetadataPaths[fileName];
        }

        /// <summary>
        /// Sets the configuration cache entry.
        /// This needs to be done after calling GetStream on the configuration file.
        /// </summary>
        /// <param name="configuration">The configuration to set to this FileFinder.</param>
        /// <remarks>
        ///     It is assured that the GetStream method will be called on the configuration file,
        /// when the Loader instance needs to read the KO configuration file.
        /// </remarks>
        public void SetConfiguration(ConfigurationProperties configuration)
        {
            SetConfiguration(configuration, false);
        }

        public void SetConfiguration(ConfigurationProperties configuration, bool afterSave)
        {
            // The path and version are stored before PopulateMetadataPaths, which reads both. The
            // configuration file must therefore be readable through the folder.
            m_ConfigurationPath = configuration.Path;
            m_ConfigurationVersion = configuration.Version;
            PopulateMetadataPaths();
            // After a save, the saved configuration's version becomes HighestStoredVersion,
            // whether or not it is higher.
            if (afterSave)
                m_HighestStoredVersion = configuration.Version;
        }

        public void PopulateMobilizerTemplate()
        {
            // This acts only when the template path was a default, not listed in the
            // configuration, and that default file exists. In that case the path is written into
            // the configuration XML.
            if (!m_IsTemplateInConfigXml && FileExists((string)m_MetadataPaths[MobilizerTemplatePathAttribute]))
            {
                // The rewrite runs in writing mode. The finally block ends it, then reading mode
                // is restarted, leaving the folder as a reader expects.
                m_KnowledgeFolder.StopMassAccess();
                m_KnowledgeFolder.StartMassAccessForWriting();
                try
                {
                    AddMetadataPathWithoutTransform(KOFiles.MobilizerTemplate);
                    // Set only after the configuration has been rewritten, so a failed write
                    // leaves the flag false.
                    m_IsTemplateInConfigXml = true;
                }
                finally
                {
                    m_KnowledgeFolder.StopMassAccess();
                }
                m_KnowledgeFolder.StartMassAccessForReading();
            }
        }

        public static string GetAsciiFilteredString(string file)
        {
            Precondition.ArgumentNotNull(file, "file");
            Encoding unicode = Encoding.Unicode;
            // US-ASCII with replacement fallbacks makes Convert substitute "_" instead of
            // throwing. For example, "Motör" becomes "Mot_r".
            Encoding ascii = Encoding.GetEncoding(AsciiEncoding,
                new EncoderReplacementFallback(EncoderReplacementString), new DecoderReplacementFallback(DecoderReplacementString));
            byte[] unicodeBytes = unicode.GetBytes(file);
            byte[] asciiBytes = Encoding.Convert(unicode, ascii, unicodeBytes);
            // The char buffer is sized from the converted bytes, so the result holds exactly the
            // decoded characters.
            char[] asciiChars = new char[ascii.GetCharCount(asciiBytes, 0, asciiBytes.Length)];
            ascii.GetChars(asciiBytes, 0, asciiBytes.Length, asciiChars, 0);

            return new string(asciiChars);
        }
        
        #endregion

        #region Non public methods

        /// <summary>
        /// Gets the KO path for the specified file.
        /// </summary>
        /// <param name="file">The KO file type.</param>
        /// <returns>The path to the file.</returns>
        private string GetFilePath(KOFiles file)
        {
            Precondition.ArgumentNotNull(file, "file");

            string path = null;

            // Fixed-location kinds are resolved first; every other kind goes through the metadata
            // table.
            if (file == KOFiles.SecurityInfo)
            {
                path = SecurityEngine.SecurityInfoZmdFile;
            }
            else if (file == KOFiles.About3ko)
            {
                path = About3koFilePath;
            }
            else if (file == KOFiles.ConfigurationsList)
            {
                path = ConfigurationListLocation;
            }
            else if (file == KOFiles.Original)
            {
                // With KO name "Motör", the path is "Mot_r.dko".
                Invariant.Check(m_CurrentKOName != string.Empty, "Empty original file name");
                path = GetAsciiFilteredString(m_CurrentKOName) + KOExpandedExtension;
            }
            else if (file == KOFiles.Constraints)
            {
                path = ConstraintManager.ConstraintLocation;
            }
            else if (file == KOFiles.PartsList)
            {
                path = PartsPath;
            }
            else if (file == KOFiles.ExtraData)
            {
                path = SecurityEngine.ExtraDataFile;
            }
            else
            {
                path = GetMetadataPath(file);
            }

            // The template path is returned only if the file exists. It is returned as stored,
            // without the ".\" stripping below.
            if (file == KOFiles.MobilizerTemplate &&
                path != null)
            {
                if (!FileExists(path))
                    return null;

                return path;
            }

            if (path == null)
                return null;

            // ".\cfg1\labels.zmd" becomes "cfg1\labels.zmd"; two characters is the prefix length.
            if (path.StartsWith(CurrentDirectoryFolderPrefix))
                path = path.Substring(2);

            return path;
        }

        protected bool IsValidWebPath(string path)
        {
            Precondition.ArgumentNotNull(path, "path");
            Precondition.ArgumentNotEmpty(path, "path");

            bool isValidWebPath = false;

            try
            {
                // A local path such as "C:\KO" parses with the file scheme and yields false. A
                // relative path throws UriFormatException and also yields false.
                Uri myUri = new Uri(path);
                if (myUri.Scheme == Uri.UriSchemeHttp || myUri.Scheme == Uri.UriSchemeHttps || myUri.Scheme == Uri.UriSchemeFtp)
                {
                    isValidWebPath = true;
                }
            }
            catch (UriFormatException)
            {
                isValidWebPath = false;
            }

            return isValidWebPath;
        }

        private string GenerateSubPath(string configuration, KOFiles file, string extension)
        {
            // The file name comes from GetKOFilePathName, so Task becomes "tasks" and Camera stays
            // "camera".
            return string.Format(SubPathFormat, configuration, GetKOFilePathName(file), extension);
        }

        private void PopulateMetadataPaths()
        {
            Precondition.ObjectNotNull(m_ConfigurationPath, "m_ConfigurationPath");

            int length = 0;
            // The stream is disposed as soon as the table is built, which closes the configuration
            // file.
            using (Stream configStream = GetStream(m_ConfigurationPath, ref length))
            {
                PopulateMetadataPaths(configStream);
            }
        }

        private void PopulateMetadataPaths(Stream configStream)
        {
            Precondition.ArgumentNotNull(configStream, "configStream");
            Precondition.ObjectNotNull(m_MetadataPaths, "m_MetadataPaths");

            XPathDocument xpathConfigDocument;
            // The DTD is parsed, but with no resolver external resources are not fetched.
            var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
            using (XmlReader reader = XmlReader.Create(configStream, readerSettings))
            {
                xpathConfigDocument = new XPathDocument(reader);
            }

            StringCollection schemas = new StringCollection();
            schemas.Add(ConfigurationsManager.SchemaLocation);
            // Paths are read from the translator's result, not the raw document. The translator
            // gets the configuration version, the configuration schema and the transforms prepared
            // for that version.
            var metadata = MetadataTranslator.RetrieveReadOnlyMetadata(xpathConfigDocument,
                    ConfigurationsManager.DataReferenceType, m_ConfigurationVersion, null, schemas,
                    ConfigurationsManager.PrepareTransformCollections(m_ConfigurationVersion),
                    null);

            // The table is cleared only after translation succeeds, so a failure there leaves the
            // previous configuration's entries in place.
            m_MetadataPaths.Clear();

            XPathNodeIterator nodes = ConfigurationDataLoader.GetMetadataPaths(metadata);
            while (nodes.MoveNext())
            {
                var type = nodes.Current.GetAttribute(TypeAttributeName, string.Empty);
                var path = nodes.Current.GetAttribute(PathAttributeName, string.Empty);

                // Hashtable.Add throws on a duplicate key, so two entries with the same type make
                // the whole load fail.
                m_MetadataPaths.Add(type, path);
            }

            m_IsTemplateInConfigXml = m_MetadataPaths.Contains(MobilizerTemplatePathAttribute);
            if (!m_IsTemplateInConfigXml)
            {
                // The directory is kept with its trailing backslash: "cfg1\config.xml" gives
                // "cfg1\mobilizerTemplate.xml". With no backslash, LastIndexOf gives -1, so the
                // prefix is empty and the path is "mobilizerTemplate.xml".
                var dir = m_ConfigurationPath.Substring(0, m_ConfigurationPath.LastIndexOf(LocalDirSeperator) + 1);
                m_MetadataPaths.Add(MobilizerTemplatePathAttribute, dir + DefaultMobilizerTemplatePath);
            }
        }

        private void AddMetadataPathWithoutTransform(KOFiles fileType)
        {
            Precondition.ObjectNotNull(m_ConfigurationPath, "m_ConfigurationFile");
            Precondition.ObjectNotNull(m_MetadataPaths, "m_MetadataPaths");

            // The configuration is loaded as plain XML and the new entry added directly. For
            // MobilizerTemplate with "cfg1\config.xml", the entry is "cfg1\mobilizerTemplate.xml",
            // which equals the default path.
            string fileName = m_ConfigurationPath;
            string elementName = GetKOFileName(fileType);

            XmlDocument configData = new XmlDocument();
            configData.XmlResolver = null;
            int length = 0;
            using (Stream configStream = GetStream(fileName, ref length))
            {
                configData.Load(configStream);
                ConfigurationDataLoader.AddMetadataPath(configData, elementName, string.Format(SubPathFormat,
                                                                                               Path.GetDirectoryName(fileName),
                                                                                               GetKOFilePathName(fileType), Path.GetExtension(fileName)));
            }

            // The saved document goes back through SaveStream, so a .zmd configuration is
            // rezipped.
            using (MemoryStream saveStream = new MemoryStream())
            {
                configData.Save(saveStream);
                saveStream.Position = 0;
                SaveStream(fileName, saveStream);
            }
        }

        private void AddMetadataPath(KOFiles fileType)
        {
            Precondition.ObjectNotNull(m_ConfigurationPath, "m_ConfigurationFile");
            Precondition.ObjectNotNull(m_MetadataPaths, "m_MetadataPaths");

            // Unlike AddMetadataPathWithoutTransform, the configuration is copied to a temporary
            // file stream. It is then parsed by ConfigurationsManager.GetConfigurationData before
            // the entry is added.
            string fileName = m_ConfigurationPath;
            string elementName = GetKOFileName(fileType);

            XmlDocument configData;
            int length = 0;
            using (Stream configStream = GetStream(fileName, ref length))
            {
                Invariant.ObjectNotNull(configStream, "configStream");

                {
                    string tempFileName = TemporaryFile.CreateTempFile();
                    using (Stream s = new TemporaryFileStream(tempFileName, FileMode.Create))
                    {
                        StreamUtil.Copy(configStream, s);
                        // Rewound after the copy so GetConfigurationData reads from the start.
                        s.Position = 0;
                        configData = ConfigurationsManager.GetConfigurationData(s);
                        ConfigurationDataLoader.AddMetadataPath(configData, elementName, string.Format(SubPathFormat,
                                                                                                       Path.GetDirectoryName(fileName),
                                                                                                       GetKOFilePathName(fileType), Path.GetExtension(fileName)));
                    }
                }
            }

            // The entry uses the configuration's directory and extension. For example, Label with
            // "cfg1\config.zmd" gives "cfg1\labels.zmd", and the document is saved back to the
            // configuration path.
            using (MemoryStream saveStream = new MemoryStream())
            {
                configData.Save(saveStream);
                saveStream.Position = 0;
                SaveStream(fileName, saveStream);
            }
        }

        /// <summary>
        /// Maps a kind to its MetadataPath "type" key. Kinds not listed, such as Keyframes,
        /// Constraints or PartsList, return null.
        /// </summary>
        private static string GetKOFileName(KOFiles file)
        {
            string fileName = null;
            switch (file)
            {
                case KOFiles.Animation:
                    fileName = AnimationsPathAttribute;
                    break;
                case KOFiles.CalloutLibrary:
                    fileName = CalloutsPathAttribute;
                    break;
                case KOFiles.Camera:
                    fileName = CameraPathAttribute;
                    break;
                case KOFiles.Label:
                    fileName = LabelPathAttribute;
                    break;
                case KOFiles.Links:
                    fileName = LinksPathAttribute;
                    break;
                case KOFiles.GuideLines:
                    fileName = GuidesPathAttribute;
                    break;
                case KOFiles.MobilizerTemplate:
                    fileName = MobilizerTemplatePathAttribute;
                    break;
                case KOFiles.Hierarchy:
                    fileName = HierarchyPathAttribute;
                    break;
                case KOFiles.Startup:
                    fileName = StartupPathAttribute;
                    break;
                case KOFiles.Task:
                    fileName = TasksPathAttribute;
                    break;
                case KOFiles.Snapshots:
                    fileName = SnapshotPathAttribute;
                    break;
                case KOFiles.ExcludedParts:
                    fileName = ExcludedPartsPathAttribute;
                    break;
                case KOFiles.flow:
                    fileName = FlowsPathAttribute;
                    break;
            }

            return fileName;
        }

        private static string GetKOFilePathName(KOFiles file)
        {
            // Starts from the key and replaces it with the plural file name for five kinds. Label
            // gives "labels"; Hierarchy keeps "hierarchy".
            string pathName = GetKOFileName(file);
            switch (file)
            {
                case KOFiles.CalloutLibrary:
                    pathName = CalloutsFilePathName;
                    break;
                case KOFiles.Label:
                    pathName = LabelFilePathName;
                    break;
                case KOFiles.Links:
                    pathName = LinksFilePathName;
                    break;
                case KOFiles.GuideLines:
                    pathName = GuidesFilePathName;
                    break;
                case KOFiles.Task:
                    pathName = TaskFilePathName;
                    break;
            }
            return pathName;
        }

        private bool IsUsingBinaryInternally(KOFiles fileType)
        {
            // These four kinds get a .data inner entry when zipped; all others get .xml.
            return fileType == KOFiles.SecurityInfo ||
                   fileType == KOFiles.About3ko ||
                   fileType == KOFiles.Animation ||
                   fileType == KOFiles.Keyframes;
        }

        public virtual void SaveStream(string path, Stream stream, KOFiles fileType)
        {
            Precondition.ArgumentNotNull(path, "path");
            Precondition.ArgumentNotEmpty(path, "path");
            Precondition.ArgumentNotNull(stream, "stream");

            string extension = Path.GetExtension(path).ToLower();
            if (extension == CompressedMetadataExtension ||
                extension == KOExpandedExtension)
            {
                string innerFile = string.Empty;
                if (extension == CompressedMetadataExtension)
                {
                    // For .zmd only the file name is kept: "cfg1\labels.zmd" gets inner entry
                    // "labels.xml", and a Keyframes "a7.zmd" gets "a7.data".
                    innerFile = Path.GetFileName(path.Replace(CompressedMetadataExtension,
                        IsUsingBinaryInternally(fileType) ? UncompressedDataExtension : UncompressedMetadataExtension));
                }
                else if (extension == KOExpandedExtension)
                {
                    // For .dko the whole path is kept, with .dko replaced by .xml, so "Mot_r.dko"
                    // gets inner entry "Mot_r.xml".
                    innerFile = path.Replace(KOExpandedExtension, UncompressedMetadataExtension);
                }
                
                Invariant.Check(innerFile != string.Empty, "Empty inner file");
                using (Stream zippedStream = StreamUtil.CreateZippedStream(stream, innerFile))
                {
                    m_KnowledgeFolder.SaveFile(path, zippedStream);
                }
            }
            else
            {
                // Any other extension is written unchanged, without zipping.
                m_KnowledgeFolder.SaveFile(path, stream);
            }
        }

        internal string GetAnimationKeyFramesPath(string animationId, string configurationId)
        {
            Precondition.ArgumentNotNull(animationId, "animationId");
            Precondition.ArgumentNotEmpty(animationId, "animationId");

            Precondition.ArgumentNotNull(configurationId, "configurationId");
            Precondition.ArgumentNotEmpty(configurationId, "configurationId");

            // When the configuration is listed, its file's directory is the base:
            // "cfg1\config.xml" with animation "a7" gives "cfg1\AnimationsData\a7.zmd". Otherwise
            // configurationId itself is used as the directory.
            var configuration = ConfigurationsListDataLoader.GetConfigurationProperties(this, configurationId);
            var baseConfigurationDirectory = configurationId;
            if (configuration != null)
                baseConfigurationDirectory = Path.GetDirectoryName(configuration.Path);

            return string.Format(KeyFramesDataPathFormat, new object[] {baseConfigurationDirectory,KeyFramesDirectoryName,
                                                                       animationId,CompressedMetadataExtension});
        }

        protected virtual string GenerateFullPath(string inputPath)
        {
            // Only local paths are accepted. Relative paths are resolved against the process's
            // current directory by Path.GetFullPath.
            Precondition.Check(!IsValidWebPath(inputPath), "Web path is not supported");
            return Path.GetFullPath(inputPath);
        }

        #endregion

        #region Internal and protected properties

        protected string PathSeparator
        {
            // Starts as a backslash from the main constructor and is copied by the copy
            // constructor. Subclasses may change it.
            get { return m_PathSeperator; }
            set { m_PathSeperator = value; }
        }

        protected KOFileTypes KOFileType
        {
            get { return m_KOFileType; }
        }
        #endregion

        #region Private fields

        private IKnowledgeFolder m_KnowledgeFolder;
        private string m_KOPath;
        /// <summary>
        /// Invalid only until the main constructor sets the detected type.
        /// </summary>
        private KOFileTypes m_KOFileType = KOFileTypes.Invalid;
        private string m_CurrentKOName;
        /// <summary>
        /// Keys are MetadataPath "type" values and values are inner paths. The table is rebuilt on
        /// each SetConfiguration.
        /// </summary>
        private Hashtable m_MetadataPaths = new Hashtable();
        /// <summary>
        /// Starts true, so PopulateMobilizerTemplate does nothing until PopulateMetadataPaths finds
        /// no listed template.
        /// </summary>
        private bool m_IsTemplateInConfigXml = true;

        /// <summary>
        /// Null until SetConfiguration. Methods that resolve or add metadata paths require it.
        /// </summary>
        private string m_ConfigurationPath;
        private Version m_ConfigurationVersion;
        private Version m_HighestStoredVersion;

        private string m_PathSeperator;

        #endregion
    }
}
