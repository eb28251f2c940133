using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Xsl;
using System.Xml.XPath;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.DataTransport;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.PKM.N3DServices;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.SCORM.DataClasses.ManifestClasses;
using RallaLia.PKM.SCORM.DataClasses.MetadataClasses.Scorm2004;
using RallaLia.PKM.SCORM.Resources;
using RallaLia.PKM.SCORM.UserInterface.Dialogs;

namespace RallaLia.PKM.SCORM.DataClasses
{
	/// <summary>
	/// Represents the active SCORM 2004 module for the current existing knowledge object.
	/// </summary>
	internal class SCORM2004Module : BaseSCORMModule
	{
		#region Constants and Fields

		/// <summary>
		/// Defines the serialized file name for the SCO metadata containing information such as the title of this specific SCO.  
		/// This file is embedded directly into the SCORM2004 compliant SCO.
		/// </summary>
		private static readonly string HtmlMetadataFileName = "index.html.metadata.xml";

		/// <summary>
		/// Defines the serialized file name for the 3KO metadata containing physical descriptions of the 3KO and animations.  
		/// This file is embedded directly into the SCORM2004 compliant SCO.
		/// </summary>
		private static readonly string ThreeKOMetadataPartialFileName = ".model.metadata.xml";

		/// <summary>
		/// Defines the output location of the 3KO model file inside the SCORM2004 compliant SCO ZIP file.
		/// </summary>
		private static readonly string ModelDirectoryName = "Model/";

		/// <summary>
		/// Defines the directory name for the scripts directory inside the SCORM2004 compliant SCO ZIP file.
		/// </summary>
		private static readonly string ScriptsDirectoryName = @".\Scripts\";

		/// <summary>
		/// Defines the namespace of the embedded schema resources.
		/// </summary>
		private static readonly string SchemaResourceNamespace = "RallaLia.PKM.SCORM.Resources.Schemas.Schemas2004";

		/// <summary>
		/// Defines the namespace of the embedded JavaScript resources.
		/// </summary>
		private static readonly string JavaScriptResourceNamespace = "RallaLia.PKM.SCORM.Resources.Scripts.SCORM2004";

		/// <summary>
		/// Defines the path of the embedded default html page, used to launch our SCOs.  
		/// A custom SCO can be specified to replace this default html page.
		/// </summary>
		private static readonly string HtmlResourcePath = "RallaLia.PKM.SCORM.Resources.WebPage.SCORM2004.index.html";

		/// <summary>
		/// Defines the path to the manifest.xml embedded resource.  
		/// The manifest.xml is a file which is needed to tell a LMS how the SCORM SCO is organized.
		/// </summary>
		private static readonly string ManifestResourcePath = "RallaLia.PKM.SCORM.Resources.Manifests.Manifest2004.imsmanifest.xml";

		/// <summary>
		/// Defines the mandatory output location inside the SCO ZIP file of the manifest.xml file.
		/// </summary>
		private static readonly string ManifestFilePath = "imsmanifest.xml";

		/// <summary>
		/// Defines the name of the default index.html file in case one is not specified by the user.
		/// </summary>
		private static readonly string HtmlIndexFile = "index.html";

		/// <summary>
		/// Defines the name of the resource string that is shown to the user to tell them that a default index.html file was not found in the custom SCO.
		/// </summary>
		private static readonly string CustomContentIndexNotFound = "IndexFileNotFound";

		/// <summary>
		/// Defines the name of the resource string that is shown to the user to tell them that one or more audio/animation files is not relative to the directory of the 3KO.
		/// </summary>
		private static readonly string AudioFilePathNotRelative = "AudioFilePathNotRelative";

		/// <summary>
		/// Defines the output format of each individual file within the manifest.xml.
		/// </summary>
		private static readonly string ManifestFileItemFormat = "<file href=\"{0}\" />\r\n\t\t";

		/// <summary>
		/// Defines the key text which must exist inside the index.html where the code should be swapped out with the con3d model file path.
		/// </summary>
		private static readonly string ModelPathReplacementText = "%modelfilepath%";

		/// <summary>
		/// Defines the key text which must exist inside the index.html where the code should be swapped out with the configuration name to start on.
		/// </summary>
		private static readonly string ConfigurationReplacementText = "%configuration%";

		/// <summary>
		/// Defines the key text which must exist inside the manifest file where dependencies should be listed.
		/// </summary>
		private static readonly string DKOFilesReplacementText = "%dkofiles%";

		/// <summary>
		/// Defines the 3KO File Extension to exclude from inclusion in the DKO Manifest.
		/// </summary>
		private static readonly string ModelExtension = ".3KO";

		/// <summary>
		/// Defines the DKO File Extension to exclude from inclusion in the DKO Manifest.
		/// </summary>
		private static readonly string DKOFileExtension = ".dko";

		/// <summary>
		/// Defines the character that Windows file paths use to separate subdirectories.
		/// </summary>
		private static readonly char WindowsPathSeparator = '\\';

		/// <summary>
		/// Defines the character that URL file paths use to separate subdirectories.
		/// </summary>
		private static readonly char UrlPathSeparator = '/';

		/// <summary>
		/// Contains the list of files which make up the SCO content.  This content is used to create the manifest.xml which tells an lms all of the required packages.
		/// </summary>
		private string m_ManifestFilesList;

		/// <summary>
		/// Holds a reference to the entire knowledge object.  
		/// This reference only exists whenever we are creating an actual SCO which requires direct access to the knowledge object.
		/// </summary>
		private IKnowledgeObjectContext m_Context;

		#endregion

		#region Constructors And Destructors

		/// <summary>
		/// Initializes a new instance of the SCORM2004Module class
		/// </summary>
		/// <param name="configurationName">The configuration to launch on.</param>
		/// <param name="knowledgeObjectFilePath">The location of the 3KO to SCORM package.</param>
		/// <param name="context">The knowledge object context.</param>
		public SCORM2004Module(string configurationName, string knowledgeObjectFilePath, IKnowledgeObjectContext context)
			: base(configurationName, knowledgeObjectFilePath)
		{
			// The context is kept for the audio step, which reads the knowledge object's original
			// location and the active configuration's animations; a null context fails here rather
			// than partway through packaging.
			Precondition.ArgumentNotNull(context, "context");
			// HELP_ANCHOR is a compile-time constant, so this check can only fail if the constant
			// is changed to null.
			Invariant.ObjectNotNull(HELP_ANCHOR, "HELP_ANCHOR");

			m_Context = context;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the HelpAnchor property.
		/// Provides the key word used to find the relavent section of help for this type.
		/// </summary>
		public override string HelpAnchor
		{
			get { return HELP_ANCHOR; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// These indexes tie PackageData.Metadata to the page order in CreateUIPages: slot 0 holds
		/// the HTML metadata page's result and slot 1 holds the 3KO metadata page's result.
		/// </summary>
		private const int HTML_METADATA_ARRAY_INDEX = 0;
		private const int THREE_KO_METADATA_ARRAY_INDEX = 1;
		private const string HELP_ANCHOR = "creating-a-scorm-2004-conformant-sco";

		/// <summary>
		/// Creates a BaseSCORMWizardPage array that contains all the necessary pages for SCO creation and the publishing procedure of a SCORM 2004.
		/// </summary>
		/// <returns>Returns an array of SCORM 2004 wizard pages used in the SCO creation and publishing procedure.</returns>
		public override BaseSCORMWizardPage[] CreateUIPages()
		{
			// The page order must match HTML_METADATA_ARRAY_INDEX and
			// THREE_KO_METADATA_ARRAY_INDEX, because CreatePackage reads the metadata array by
			// position.
			BaseSCORMWizardPage[] scormWizardPages =
				new BaseSCORMWizardPage[2]
					{
						new SCORM2004HTMLMetadataPage(), new SCORM2004ThreeKOMetadataPage()
					};

			Postcondition.Check(scormWizardPages.Length > 0, "SCORM2004Module.CreateUIPages: The length of the BaseSCORMWizardPage array created cannot be zero.");
			return scormWizardPages;
		}

		/// <summary>
		/// Creates the package given the current SCORM 2004 module, output file path, and data gathered from the UI pages.
		/// </summary>
		/// <param name="outputLocation">The destination on local disk of the created package.</param>
		/// <param name="publishAsDKO">Boolean signifying whether or not to publish content as a Dependent Knowledge Object.</param>
		/// <param name="packageData">Object representing all modifiable settings configured by the user.</param>
		public override void CreatePackage(string outputLocation, bool publishAsDKO, PackageData packageData)
		{
			Precondition.Argument(outputLocation != null && outputLocation.Length > 0, "BaseSCORMModule.CreatePackage: The output location cannot be null.");
			Precondition.ArgumentNotNull(packageData, "packageData");

			// Any existing package at the target is removed up front, so the final File.Move into
			// that location does not collide with an old file.
			if (File.Exists(outputLocation))
			{
				File.Delete(outputLocation);
			}

			bool hasCustomHTML = false;
			// A custom directory without a top-level index.html only triggers a notice. Packaging
			// then falls back to the embedded page and scripts, and the directory's other files
			// are left out.
			if (packageData.CustomContentDirectory != null && Directory.Exists(packageData.CustomContentDirectory))
			{
				hasCustomHTML = Directory.GetFiles(packageData.CustomContentDirectory, HtmlIndexFile, SearchOption.TopDirectoryOnly).Length > 0;
				if (!hasCustomHTML)
				{
					MessageBox.Show(SCORMResourceManager.GetString(CustomContentIndexNotFound), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}

			string path = Path.GetFileNameWithoutExtension(KnowledgeObjectFilePath);
			// The package is first built under a new GUID name with the model extension, in the
			// output folder. Only a finished package is moved to outputLocation, and a failed run
			// leaves this temporary file behind. The path is also passed to FileFinder and
			// ZipFile, so it must stay on disk until the move.
			string outputTempPath = Path.Combine(Path.GetDirectoryName(outputLocation), Guid.NewGuid().ToString() + ModelExtension);

			Quaranor.FileSaver fileSaver = new Quaranor.FileSaver();
			fileSaver.NewZipFile(outputTempPath);

			FileFinder fileFinder = new FileFinder(outputTempPath, string.Empty, true);
			fileFinder.Folder.StartMassAccessForWriting();

			try
			{
				// Add the metadata inner files
				XmlSerializer serializer = new XmlSerializer(typeof (SCOResourceMetadata));
				// The "as" cast gives null when a slot holds another type, and
				// AddMetadataInnerFile then rejects it in its preconditions.
				AddMetadataInnerFile(fileFinder.Folder, serializer, packageData.Metadata[HTML_METADATA_ARRAY_INDEX] as SCOResourceMetadata, HtmlMetadataFileName);
				// Example: a KnowledgeObjectFilePath of "Pump.3KO" gives
				// "Pump.model.metadata.xml".
				string ThreeKOMetadataFileName = path + ThreeKOMetadataPartialFileName;
				AddMetadataInnerFile(fileFinder.Folder, serializer, packageData.Metadata[THREE_KO_METADATA_ARRAY_INDEX] as SCOResourceMetadata, ThreeKOMetadataFileName);
				string threeKOPath = string.Empty;
				List<string> dkoExportManifest = null;
				if (publishAsDKO)
				{
					// A null result aborts the whole package; the finally block still ends mass
					// access, but the temporary zip remains.
					string doFileName = KOExpander.FindValidDKO(KnowledgeObjectFilePath);
					if (doFileName == null)
					{
						throw new IOException("Unable to publish the DKO content.  The 3KO may need to be saved first.");
					}

					threeKOPath = ModelDirectoryName + doFileName;
					// Mass write access is paused while ExportDKO writes through its own ZipFile
					// handle on the same temporary file, then reopened for the remaining steps.
					fileFinder.Folder.StopMassAccess();
					dkoExportManifest = KOExpander.ExportDKO(KnowledgeObjectFilePath, new ZipFile(outputTempPath), ModelDirectoryName);
					fileFinder.Folder.StartMassAccessForWriting();
				}
				else
				{
					threeKOPath = ModelDirectoryName + Path.GetFileName(KnowledgeObjectFilePath);
					AddThreeKOModelInnerFile(fileFinder.Folder, threeKOPath);
				}

				// The schemas are written before the custom content, so a custom file at the same
				// inner path replaces the schema copy, because AddCustomContent deletes existing
				// entries first.
				AddSchemaInnerFiles(fileFinder.Folder);

				// Add the web page inner file
				if (hasCustomHTML)
				{
					// The custom path replaces m_ManifestFilesList, while the audio step appends
					// to it. The custom content must therefore be added before the audio files, or
					// the audio entries are lost.
					AddCustomContent(fileFinder.Folder, packageData.CustomContentDirectory);
				}
				else
				{
					AddJavaScriptInnerFiles(fileFinder.Folder);
				}

				// This always runs after the model is placed, since audio files go under the same
				// Model/ folder.
				AddAnimationAudioFiles(fileFinder.Folder);

				// With custom content, the custom index.html is read again here and written over
				// the copy AddCustomContent stored, this time with the placeholders filled in.
				using (Stream htmlStream = GetHTMLIndexStream(hasCustomHTML ? packageData.CustomContentDirectory : null))
				{
					AddWebPageInnerFile(fileFinder.Folder, HtmlIndexFile, threeKOPath, htmlStream);
				}

				// The manifest is written last because it lists files from the earlier steps. When
				// dkoExportManifest is null (non-DKO publish), the %dkofiles% placeholder is
				// cleared.
				AddManifestInnerFile(fileFinder.Folder, packageData.ManifestData, HtmlMetadataFileName, ThreeKOMetadataFileName, threeKOPath, HtmlIndexFile, dkoExportManifest);
			}
			finally
			{
				fileFinder.Folder.StopMassAccess();
			}


			// File.Move throws if outputLocation was re-created after the delete at the start of
			// this method.
			File.Move(outputTempPath, outputLocation);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns an open stream that the caller owns. A custom directory always takes precedence
		/// over the embedded launch page.
		/// </summary>
		private Stream GetHTMLIndexStream(string customContentDirectory)
		{
			if (customContentDirectory != null)
			{
				return File.Open(Path.Combine(customContentDirectory, HtmlIndexFile), FileMode.Open, FileAccess.Read);
			}

			Assembly assembly = Assembly.GetExecutingAssembly();
			Stream htmlStream = assembly.GetManifestResourceStream(HtmlResourcePath);
			Invariant.ObjectNotNull(htmlStream, "inputStream");

			return htmlStream;
		}

		/// <summary>
		/// Adds metadata file as an inner file to the SCORM SCO.
		/// </summary>
		/// <param name="scoZipFile">The file or File Folder object in which the file is to be added to.</param>
		/// <param name="serializer">XML serializer used to transform the metadata class into a serialized XML file.</param>
		/// <param name="metadata">SCO Resource Metadata object used for the serialization.</param>
		/// <param name="innerFilePath">The path where the metadata file will be added to in the SCORM SCO.</param>
		private void AddMetadataInnerFile(IKnowledgeFolder scoZipFile, XmlSerializer serializer, SCOResourceMetadata metadata, string innerFilePath)
		{
			Precondition.ArgumentNotNull(scoZipFile, "scoZipFile");
			Precondition.ArgumentNotNull(serializer, "serializer");
			Precondition.ArgumentNotNull(metadata, "metadata");
			Precondition.Check(innerFilePath != null && innerFilePath.Length > 0, "SCORM2004Module.AddMetadataInnerFile: The innerFilePath string cannot be null or empty.");

			// The serializer writes into memory first, and the position is rewound so that
			// SaveFile reads the XML from the start.
			using (Stream metadataStream = new MemoryStream())
			{
				Invariant.ObjectNotNull(metadataStream, "metadataStream");

				serializer.Serialize(metadataStream, metadata);
				metadataStream.Position = 0;

				scoZipFile.SaveFile(innerFilePath, metadataStream);
			}
		}

		/// <summary>
		/// Transforms SCORM 1.2 compliant definition files into SCORM 2004 compliant files through xsl to memory streams.  
		/// Adds the JavaScript definition and data files to the SCORM 2004 SCO.
		/// </summary>
		/// <param name="source">The SCORM 1.2 compliant source definition file stream.</param>
		/// <param name="xslStream">The XSL stream which defines the transform steps (typically added as an assembly resource).</param>
		public Stream TransformSCORM12To2004(Stream source, Stream xslStream)
		{
			// The source must be seekable, because its position is reset to 0 below.
			Precondition.Check(source != null, "SCORM2004Module.TransformSCORM12To2004: The source stream cannot be null.");
			Precondition.Check(xslStream != null, "SCORM2004Module.TransformSCORM12To2004: The xslStream cannot be null.");

			XmlDocument xslDoc = new XmlDocument();
			xslDoc.Load(xslStream);

			XmlUrlResolver xslResolver = new XmlUrlResolver();
			xslResolver.Credentials = CredentialCache.DefaultCredentials;

			// XsltSettings(true, true) enables the document() function and embedded script in the
			// stylesheet, and the resolver passes the default network credentials when fetching
			// external resources.
			XslCompiledTransform t = new XslCompiledTransform();
			t.Load((IXPathNavigable)xslDoc, new XsltSettings(true, true), (XmlResolver)xslResolver); 

			source.Position = 0;
			// A null XmlResolver on the reader stops the source document from resolving external
			// entities or DTDs.
			XmlReader xr = new XmlTextReader(source) { XmlResolver = null };
			MemoryStream s = new MemoryStream();
			XmlWriter xw = new XmlTextWriter(s, Encoding.UTF8);
			t.Transform(xr, null, xw, xslResolver);

			t = null;
			GC.Collect();

			// The returned stream is left positioned at its end and is not flushed through the
			// writer; the caller must flush and rewind it before reading.
			return s;
		}

		/// <summary>
		/// Adds the resource schemas to the new SCORM 2004 compliant package.
		/// </summary>
		/// <param name="scoZipFile">The file or File Folder object in which the file is to be added to.</param>
		private void AddSchemaInnerFiles(IKnowledgeFolder scoZipFile)
		{
			Precondition.ObjectNotNull(scoZipFile, "scoFile");

			Assembly containerAssembly = Assembly.GetExecutingAssembly();
			// The +1 in the Substring call skips the dot that follows the namespace.
			int offsetIndex = SchemaResourceNamespace.Length;

			foreach (string resourcePath in containerAssembly.GetManifestResourceNames())
			{
				if (resourcePath.StartsWith(SchemaResourceNamespace))
				{
					using (Stream resourceStream = containerAssembly.GetManifestResourceStream(resourcePath))
					{
						Invariant.ObjectNotNull(resourceStream, "resourceStream");
						// Every dot except the last becomes a directory separator. Example:
						// "Schemas2004.common.anyElement.xsd" after the prefix gives
						// "common\anyElement.xsd". A resource file name containing extra dots is
						// therefore split into folders.
						string cleanedPath = resourcePath.Substring(offsetIndex + 1);
						string[] splitPath = cleanedPath.Split('.');
						string correctedPath = string.Join(@"\", splitPath, 0, splitPath.Length - 1);
						correctedPath = correctedPath + '.' + splitPath[splitPath.Length - 1];
						scoZipFile.SaveFile(correctedPath, resourceStream);
					}
				}
			}
		}

		/// <summary>
		/// Adds the JavaScript definition and data files to the SCORM 2004 SCO.
		/// </summary>
		/// <param name="scoZipFile">The file or File Folder object in which the file is to be added to.</param>
		private void AddJavaScriptInnerFiles(IKnowledgeFolder scoZipFile)
		{
			Precondition.ObjectNotNull(scoZipFile, "scoZipFile");

			Assembly containerAssembly = Assembly.GetExecutingAssembly();
			int numOfCharactersToRemove = JavaScriptResourceNamespace.Length;

			foreach (string resourcePath in containerAssembly.GetManifestResourceNames())
			{
				if (resourcePath.StartsWith(JavaScriptResourceNamespace))
				{
					using (Stream resourceStream = containerAssembly.GetManifestResourceStream(resourcePath))
					{
						Invariant.ObjectNotNull(resourceStream, "resourceStream");
						// The remainder keeps its dots as written. Example: a resource named
						// namespace + ".api.js" is saved as ".\Scripts\api.js".
						scoZipFile.SaveFile(ScriptsDirectoryName + resourcePath.Substring(numOfCharactersToRemove + 1), resourceStream);
					}
				}
			}
		}

		/// <summary>
		/// Adds the specified contents of the directory to the scoZipFile.
		/// </summary>
		/// <param name="scoZipFile">The file or File Folder object in which the file is to be added to.</param>
		/// <param name="contentDirectory">The project content directory to add to the SCO file.</param>
		private void AddCustomContent(IKnowledgeFolder scoZipFile, string contentDirectory)
		{
			Precondition.ArgumentNotNull(scoZipFile, "scoZipFile");
			Precondition.ArgumentNotNull(contentDirectory, "contentDirectory");
			Precondition.ArgumentNotEmpty(contentDirectory, "contentDirectory");
			Precondition.Argument(Directory.Exists(contentDirectory), "Directory doesn't exist");

			StringBuilder stringBuilder = new StringBuilder();
			// Every file under the directory, in every subfolder, is copied. The substring keeps
			// the path relative to the directory, so a trailing separator on contentDirectory
			// would cut off the first character of each name.
			foreach (string fullFilename in Directory.GetFiles(contentDirectory, "*", SearchOption.AllDirectories))
			{
				string filename = fullFilename.Substring(contentDirectory.Length + 1);
				// An existing entry at this path is deleted first, so custom files replace
				// anything that was packaged earlier.
				if (scoZipFile.IsFile(filename))
				{
					scoZipFile.Delete(filename);
				}

				using (Stream htmlFileStream = File.Open(fullFilename, FileMode.Open, FileAccess.Read))
				{
					scoZipFile.SaveFile(filename, htmlFileStream);
				}
				// Manifest hrefs use '/', while the zip entries keep the '\' separators.
				stringBuilder.Append(String.Format(ManifestFileItemFormat, filename.Replace(WindowsPathSeparator, UrlPathSeparator)));
			}

			// This assignment replaces any earlier list contents instead of appending.
			m_ManifestFilesList = stringBuilder.ToString();
		}

		/// <summary>
		/// Adds the 3KO model file as an inner file into the SCORM 2004 SCO.
		/// </summary>
		/// <param name="scoZipFile">The file or File Folder object in which the file is to be added to.</param>
		/// <param name="threeKOModelInnerPath">The path where the 3KO model is to be added to inside the SCORM SCO.</param>
		private void AddThreeKOModelInnerFile(IKnowledgeFolder scoZipFile, string threeKOModelInnerPath)
		{
			Precondition.ArgumentNotNull(scoZipFile, "scoZipFile");
			Precondition.Argument(threeKOModelInnerPath != null && threeKOModelInnerPath.Length > 0, "threeKOModelInnerPath");

			using (Stream fileStream = File.OpenRead(KnowledgeObjectFilePath))
			{
				Invariant.ObjectNotNull(fileStream, "threeKOModelFileStream");
				scoZipFile.SaveFile(threeKOModelInnerPath, fileStream);
			}
		}

		/// <summary>
		/// Adds the web page as an inner file into the SCORM 2004 SCO.
		/// </summary>
		/// <param name="scoZipFile">The file or File Folder object in which the file is to be added to.</param>
		/// <param name="webPageInnerPath">The inner file path of the actual web page in the SCORM 2004 SCO ZIP.</param>
		/// <param name="threeKOModelInnerPath">The path where the 3KO model is to be added to inside the SCORM SCO.</param>
		/// <param name="htmlStream">The HTML stream which represents the web page in which should be the target of the manifest.</param>
		private void AddWebPageInnerFile(IKnowledgeFolder scoZipFile, string webPageInnerPath, string threeKOModelInnerPath, Stream htmlStream)
		{
			Precondition.ArgumentNotNull(scoZipFile, "scoZipFile");
			Precondition.Argument(webPageInnerPath != null && webPageInnerPath.Length > 0, "webPageInnerPath");
			Precondition.Argument(threeKOModelInnerPath != null && threeKOModelInnerPath.Length > 0, "threeKOModelInnerPath");
			Precondition.ArgumentNotNull(htmlStream, "htmlStream");


			// The caller's htmlStream is closed here too, even though the caller also wraps it in
			// a using block.
			StreamReader inputReader = null;
			StreamWriter outputWriter = null;
			Stream outputStream = null;
			try
			{
				htmlStream.Position = 0;
				inputReader = new StreamReader(htmlStream);

				string htmlContent = inputReader.ReadToEnd();
				// Every occurrence of each placeholder is replaced; a page without the
				// placeholders is stored unchanged.
				string newHtmlContent = htmlContent.Replace(ModelPathReplacementText, threeKOModelInnerPath);
				newHtmlContent = newHtmlContent.Replace(ConfigurationReplacementText, ConfigurationName);

				outputStream = new MemoryStream();
				// The content length only sets the writer's buffer size, and UTF8 here writes a
				// byte-order mark at the start of the stream.
				outputWriter = new StreamWriter(outputStream, Encoding.UTF8, newHtmlContent.Length);

				// copy the contents of the old web page into the new SCORM recognized web page.
				outputWriter.Write(newHtmlContent);
				outputWriter.Flush();

				// An index.html already present, from custom content, is deleted so the filled-in
				// page replaces it.
				if (scoZipFile.IsFile(webPageInnerPath))
				{
					scoZipFile.Delete(webPageInnerPath);
				}

				outputStream.Position = 0;
				scoZipFile.SaveFile(webPageInnerPath, outputStream);
			}
			finally
			{
				if (htmlStream != null)
				{
					htmlStream.Close();
				}
				if (inputReader != null)
				{
					inputReader.Close();
				}
				if (outputWriter != null)
				{
					outputWriter.Close();
				}
				if (outputStream != null)
				{
					outputStream.Close();
				}
			}
		}

		/// <summary>
		/// Adds the manifest.xml file as an inner file into the SCORM 2004 SCO.
		/// </summary>
		/// <param name="scoZipFile">The file or File Folder object in which the file is to be added to.</param>
		/// <param name="manifestData">The manifest data retrieved from the manifest data UI page.</param>
		/// <param name="htmlMetadataInnerPath">The inner file path of the actual HTML we are transforming.</param>
		/// <param name="threeKOMetadataInnerPath">The inner file path of the 3KO metadata we are transforming.</param>
		/// <param name="threeKOModelInnerPath">The inner file path of the 3KO model.</param>
		/// <param name="webPageInnerPath">The inner file path of the actual web page inside the SCORM SCO.</param>
		/// <param name="dkoExportManifest">The collection of file paths exported to the DataFiles folder.</param>
		private void AddManifestInnerFile(IKnowledgeFolder scoZipFile, ManifestData manifestData, string htmlMetadataInnerPath, string threeKOMetadataInnerPath, string threeKOModelInnerPath, string webPageInnerPath, List<string> dkoExportManifest)
		{
			Precondition.ArgumentNotNull(scoZipFile, "scoZipFile");
			Precondition.ArgumentNotNull(manifestData, "manifestData");
			Precondition.Check(htmlMetadataInnerPath != null && htmlMetadataInnerPath.Length > 0, "htmlMetadataInnerPath");
			Precondition.Check(threeKOMetadataInnerPath != null && threeKOMetadataInnerPath.Length > 0, "threeKOMetadataInnerPath");
			Precondition.Check(threeKOModelInnerPath != null && threeKOModelInnerPath.Length > 0, "threeKOModelInnerPath");
			Precondition.Check(webPageInnerPath != null && webPageInnerPath.Length > 0, "webPageInnerPath");


			Stream inputStream = null;
			StreamReader inputReader = null;
			StreamWriter outputWriter = null;
			Stream outputStream = null;
			try
			{
				// transform the old manifest template into the new SCORM 2004 manifest file.
				Assembly assembly = Assembly.GetExecutingAssembly();
				inputStream = assembly.GetManifestResourceStream(ManifestResourcePath);
				Invariant.ObjectNotNull(inputStream, "inputStream");

				inputReader = new StreamReader(inputStream);

				string manifestContent = inputReader.ReadToEnd();
				// These placeholder names must match the tokens in the embedded manifest template;
				// a token missing from the template is simply skipped.
				string newManifestContent = manifestContent.Replace("%htmlfile%", webPageInnerPath);
				newManifestContent = newManifestContent.Replace("%htmlmetadata%", htmlMetadataInnerPath);
				newManifestContent = newManifestContent.Replace(ModelPathReplacementText, threeKOModelInnerPath);
				newManifestContent = newManifestContent.Replace("%modelmetadata%", threeKOMetadataInnerPath);
				newManifestContent = newManifestContent.Replace("%organization%", manifestData.Organization);
				newManifestContent = newManifestContent.Replace("%organizationitem%", manifestData.OrganizationItem);
				newManifestContent = newManifestContent.Replace(ConfigurationReplacementText, ConfigurationName);
				if (dkoExportManifest == null)
				{
					newManifestContent = newManifestContent.Replace(DKOFilesReplacementText, string.Empty);
				}
				else
				{
					string files = "";
					foreach (string file in dkoExportManifest)
					{
						// .dko files are left out of the file list, while every other exported
						// file is listed under Model/.
						if (!Path.GetExtension(file).Equals(DKOFileExtension, StringComparison.OrdinalIgnoreCase))
						{
							// The whole formatted item, tags included, goes through MakeWebPath,
							// so the path separators in the href are changed after formatting.
							files += MakeWebPath(String.Format(ManifestFileItemFormat, Path.Combine(ModelDirectoryName, file)));
						}
					}

					newManifestContent = newManifestContent.Replace(DKOFilesReplacementText, files);
				}

				outputStream = new MemoryStream();
				outputWriter = new StreamWriter(outputStream, Encoding.UTF8, newManifestContent.Length);

				// copy the contents of the old web manifest file into the new SCORM recognized manifest file.
				outputWriter.Write(newManifestContent);
				outputWriter.Flush();

				outputStream.Position = 0;
				scoZipFile.SaveFile(ManifestFilePath, outputStream);
			}
			finally
			{
				if (inputStream != null)
				{
					inputStream.Close();
				}
				if (inputReader != null)
				{
					inputReader.Close();
				}
				if (outputWriter != null)
				{
					outputWriter.Close();
				}
				if (outputStream != null)
				{
					outputStream.Close();
				}
			}
		}

		/// <summary>
		/// Adds the 3KO animation audio to the package and optionally allows user selection of files on local disk should they be suposed to be included but missing from the respective configurations.
		/// </summary>
		/// <param name="scoZipFile">The file or File FOlder object in whihc the audio is to be added to.</param>
		private void AddAnimationAudioFiles(IKnowledgeFolder scoZipFile)
		{
			Precondition.ArgumentNotNull(scoZipFile, "scoZipFile");
			Precondition.ObjectNotNull(m_Context, "m_Context");

			StringBuilder manifestFilesList = new StringBuilder();

			foreach (string relativePath in GetAnimationAudioPaths())
			{
				// Relative audio paths are resolved against the knowledge object's original
				// folder, not its packaged location.
				string absolutePath = Path.Combine(Path.GetDirectoryName(m_Context.KnowledgeObject.KnowledgeObjectOriginalLocation), relativePath);
				if (File.Exists(absolutePath))
				{
					FileStream audioFileStream = null;

					try
					{
						try
						{
							audioFileStream = File.Open(absolutePath, FileMode.Open, FileAccess.Read, FileShare.Read);
						}
						catch
						{
							// A file that cannot be opened, for example because it is locked, is
							// skipped silently and is left out of both the package and the list.
							continue;
						}

						// Zip file paths require windows '\' separators, rather than url '/' separators.
						string zipFilePath = Path.Combine(ModelDirectoryName, relativePath);

						// List the file in the manifest, so that the SCO adapter can unpack it as part of installation.
						manifestFilesList.Append(String.Format(ManifestFileItemFormat, zipFilePath.Replace(WindowsPathSeparator, UrlPathSeparator)));

						// Save the audio file in the SCO package.
						scoZipFile.SaveFile(zipFilePath, audioFileStream);
					}
					finally
					{
						if (audioFileStream != null)
						{
							audioFileStream.Close();
						}
					}
				}
			}

			// The audio entries are appended after the custom content list. The combined list is
			// kept in this field and is not read by AddManifestInnerFile.
			m_ManifestFilesList += manifestFilesList.ToString();
		}

		/// <summary>
		/// Retrieves a complete list of animation audio files, including confirming relative paths and showing proper warnings for those which are outside the project directory.
		/// </summary>
		private IList<string> GetAnimationAudioPaths()
		{
			Precondition.ObjectNotNull(m_Context, "m_Context");

			// The working directory is switched temporarily so that Path.GetFullPath resolves
			// relative audio paths against the model's folder. An exception before the restore
			// leaves the process directory changed.
			string currentDirectory = Directory.GetCurrentDirectory();
			Directory.SetCurrentDirectory(Path.GetDirectoryName(m_Context.KnowledgeObject.KnowledgeObjectOriginalLocation));

			List<string> audioFilePathCollection = new List<string>();
			bool folderLocationWarning = false;

			foreach (IKeyFrameDictionary dict in m_Context.ActiveConfiguration.AnimationManager.KeyFrameDictionaries.Values)
			{
				if (dict.HasAudioForAnimation(true))
				{
					IKeyFrameDictionary currentDict = dict;
					bool cleanFrames = false;
					// Unloaded animations are loaded just to read their key frames and disposed
					// afterwards. Dictionaries that were already loaded are left as they were.
					if (!dict.IsLoaded)
					{
						cleanFrames = true;
						currentDict = IndependentAnimationLoader.LoadAnimationFromConfiguration(this.m_Context, this.m_Context.ActiveConfiguration.ID, dict.ID, true);
					}

					foreach (IKeyFrame keyFrame in currentDict.Values)
					{
						if (keyFrame.AudioPath != null && keyFrame.AudioPath != string.Empty)
						{
							string audioPath = keyFrame.AudioPath;
							// Duplicate paths are counted once. The check compares exact strings,
							// so differently written forms of the same file are both kept.
							if (!audioFilePathCollection.Contains(audioPath))
							{
								// Only relative paths that exist and resolve inside the model's
								// folder are accepted. Rooted or outside paths set the warning and
								// are left out. The prefix test also accepts sibling folders whose
								// names begin with the model folder's name.
								if (!Path.IsPathRooted(audioPath) && File.Exists(Path.GetFullPath(audioPath)) &&
								    Path.GetFullPath(audioPath).StartsWith(Path.GetDirectoryName(m_Context.KnowledgeObject.KnowledgeObjectOriginalLocation)))
								{
									audioFilePathCollection.Add(audioPath);
								}
								else
								{
									folderLocationWarning = true;
								}
							}
						}
					}

					if (cleanFrames)
					{
						currentDict.Dispose();
					}
				}
			}

			// One warning is shown for all rejected paths together, not one per file.
			if (folderLocationWarning)
			{
				MessageBox.Show(SCORMResourceManager.GetString(AudioFilePathNotRelative), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}

			Directory.SetCurrentDirectory(currentDirectory);

			return audioFilePathCollection;
		}

		/// <summary>
		/// Displays an error message box containing the specified message.
		/// </summary>
		/// <param name="message">The error message to display.</param>
		private void DisplayErrorMessageBox(string message)
		{
			Precondition.ObjectNotNull(message, "message");

			MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}

		#endregion
	}
}
