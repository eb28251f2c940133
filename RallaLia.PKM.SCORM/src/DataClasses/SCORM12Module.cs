using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.SCORM.DataClasses.ManifestClasses;
using RallaLia.PKM.SCORM.DataClasses.MetadataClasses.Scorm12;
using RallaLia.PKM.SCORM.UserInterface.Dialogs;

namespace RallaLia.PKM.SCORM.DataClasses
{
	internal class SCORM12Module : BaseSCORMModule
	{
		#region Constant, Read Only, and Static Fields

		/// <summary>
		/// Every embedded resource whose name starts with this namespace is copied into the Scripts
		/// folder of the package.
		/// </summary>
		private static readonly string JavaScriptResourceNamespace = "RallaLia.PKM.SCORM.Resources.Scripts.SCORM12";

		/// <summary>Defines the name of the main web page for the SCORM application.</summary>
		private static readonly string HtmlIndexFile = "index.html";

		/// <summary>Defines the file name of the XSD Schema files that need to be added to the SCO.</summary>
		private readonly string[] SCHEMA_FILE_NAMES =
			new string[] { "adlcp_rootv1p2.xsd", "ims_xml.xsd", "imscp_rootv1p1p2.xsd", "imsmd_rootv1p2p1.xsd" };

		/// <summary>Defines the file name of the Metadata file for the HTML metadata portion that needs to be added to the SCO.</summary>
		private const string HTML_METADATA_PARTIAL_FILE_NAME = "index.html.metadata.xml";

		/// <summary>Defines the file name of the Metadata file for the 3KO metadata portion that needs to be added to the SCO.</summary>
		private const string THREE_KO_METADATA_PARTIAL_FILE_NAME = ".model.metadata.xml";

		/// <summary>Defines the directory that the 3KO model will be added to the SCO.</summary>
		private const string MODEL_DIRECTORY_NAME = "Model/";

		/// <summary>Defines the directory that the JavaScript files reside in the SCO.</summary>
		private const string SCRIPTS_DIRECTORY_NAME = @".\Scripts\";

		/// <summary>Defines the resource namespace of the SCORM 1.2 schema files.</summary>
		private const string SCHEMA_RESOURCE_NAMESPACE = "RallaLia.PKM.SCORM.Resources.Schemas.Schemas12";

		/// <summary>Defines the location of the standard SCORM 1.2 HTML page.</summary>
		private const string STANDARD_HTML_RESOURCE_PATH =
			"RallaLia.PKM.SCORM.Resources.WebPage.SCORM12.index.html";

		/// <summary>Defines the location of the standard manifest file.</summary>
		private const string MANIFEST_RESOURCE_PATH =
			"RallaLia.PKM.SCORM.Resources.Manifests.Manifest12.imsmanifest.xml";

		/// <summary>Defines the default manifest file path.</summary>
		private const string MANIFEST_FILE_PATH = "imsmanifest.xml";

		/// <summary>Defines the array index of the the HTML page metadata created</summary>
		private const int HTML_METADATA_ARRAY_INDEX = 0;

		/// <summary>Defines the array index of the the 3KO Model metdata created.</summary>
		private const int THREE_KO_METADATA_ARRAY_INDEX = 1;

		/// <summary>Defines the anchor to load in the help tutorial. </summary>
		private const string HELP_ANCHOR = @"creating-a-scorm-1-2-conformant-sco";

		private const string DKOFileExtension = ".dko";
        private const string ManifestFileItemFormat = @"<file href=""{0}""/>";

        // the replacement text variable name used in the manifest for the files to be in the DKO
        private const string DKOFilesReplacementText = "%dkofiles%";

        // the replacement text variable names used in the web page and the manifest templates
        private const string MODEL_FILE_PATH_CUSTOM_TAG = "%modelfilepath%";
        private const string MODEL_METADATA_FILE_PATH_CUSTOM_TAG = "%modelmetadata%";
        private const string ORGANIZATION_FILE_PATH_CUSTOM_TAG = "%organization%";
        private const string ORGANIZATION_ITEM_FILE_PATH_CUSTOM_TAG = "%organizationitem%";
        private const string CONFIGURATION_CUSTOM_TAG = "%configuration%";
		#endregion

		#region Construction and Finalization

		/// <summary>
		/// Creates an instance of the <see cref="SCORM12Module"/> class.
		/// </summary>
		/// <param name="configurationName">The configuration name the 3KO model will be published from.</param>
		/// <param name="knowledgeObjectFilePath">The file path on disk the 3KO model exists at.</param>
		public SCORM12Module(string configurationName, string knowledgeObjectFilePath)
			: base(configurationName, knowledgeObjectFilePath)
		{
			Invariant.Check((HELP_ANCHOR != null),
				"SCORM12Module.SCORM12Module: The help anchor constant cannot be null.");
		}

		#endregion

		#region  Public Constants, Read Only, and Static Fields

		/// <summary>
		/// This property gets the help anchor for this class instance.
		/// </summary>
		public override string HelpAnchor
		{
			get
			{
				return (HELP_ANCHOR);
			}
		}
		#endregion

		#region Public Methods

		/// <inheritdoc />
		public override BaseSCORMWizardPage[] CreateUIPages()
		{
			// Page order matters: the HTML metadata page comes first and the model metadata page
			// second, matching the metadata indexes used by CreatePackage.
			BaseSCORMWizardPage[] wizardPages = new BaseSCORMWizardPage[] {new SCORM12HTMLMetadataPage(),
																		   new SCORM12ThreeKOMetadataPage()};


			Postcondition.Check(wizardPages.Length > 0,
				                "SCORM12Module.CreateUIPages: The length of the BaseSCORMWizardPage array created cannot be zero.");

			return (wizardPages);
		}

		/// <inheritdoc />
		public override void CreatePackage(string outputLocation, bool publishAsDKO, PackageData packageData)
		{
			Precondition.Check(((outputLocation != null) && (outputLocation.Length > 0)),
				               "BaseSCORMModule.CreatePackage: The output location cannot be null.");
			Precondition.ObjectNotNull(packageData, "packageData");

			// Any existing file at the output path is deleted first, so the package is always
			// built from scratch.
			if (File.Exists(outputLocation))
			{
				File.Delete(outputLocation);
			}

			string modelFileNameNoExtension = Path.GetFileNameWithoutExtension(KnowledgeObjectFilePath);
			ZipFile scoZipFile = new ZipFile(outputLocation);
			XmlSerializer serializer = new XmlSerializer(typeof (SCOResourceMetadata));
			// Metadata entry 0 must be the HTML page metadata and entry 1 must be the model
			// metadata, matching the order of the pages that CreateUIPages returns. If an entry is
			// not a SCOResourceMetadata, the cast gives null and the precondition in
			// AddMetadataInnerFile fails.
			AddMetadataInnerFile(scoZipFile,
			                     serializer,
			                     packageData.Metadata[ HTML_METADATA_ARRAY_INDEX ] as SCOResourceMetadata,
			                     HTML_METADATA_PARTIAL_FILE_NAME);

			// The model metadata file is named after the model. For example, "pump.3ko" gives
			// "pump.model.metadata.xml". The manifest refers to this same path.
			string threeKOMetadataInnerPath = modelFileNameNoExtension + THREE_KO_METADATA_PARTIAL_FILE_NAME;
			AddMetadataInnerFile(scoZipFile,
			                     serializer,
			                     packageData.Metadata[ THREE_KO_METADATA_ARRAY_INDEX ] as SCOResourceMetadata,
			                     threeKOMetadataInnerPath);
			AddSchemaInnerFiles(scoZipFile);
			AddJavaScriptInnerFiles(scoZipFile);

			string threeKOModelInnerPath = string.Empty;
			List<string> dkoExportManifest = null;
			if (publishAsDKO)
			{
				// A DKO can only be published when FindValidDKO finds one next to the saved model.
				// Otherwise an IOException is thrown. By this point the metadata, schemas and
				// scripts have already been added to the zip.
				string dkoFile = KOExpander.FindValidDKO(KnowledgeObjectFilePath);

				if (dkoFile == null)
					throw new IOException("Unable to publish the DKO content.  The 3KO may need to be saved first.");

				// The page and the manifest point at the DKO file itself. The other exported files
				// reach the manifest through dkoExportManifest.
				threeKOModelInnerPath = MODEL_DIRECTORY_NAME + dkoFile;
				dkoExportManifest = KOExpander.ExportDKO(KnowledgeObjectFilePath, scoZipFile, MODEL_DIRECTORY_NAME);
			}
			else
			{
				// The whole model file goes into Model/ under its original name. For example,
				// "C:\x\pump.3ko" becomes "Model/pump.3ko".
				threeKOModelInnerPath = MODEL_DIRECTORY_NAME + Path.GetFileName(KnowledgeObjectFilePath);
				AddThreeKOModelInnerFile(scoZipFile, threeKOModelInnerPath);
			}

			AddWebPageInnerFile(scoZipFile, HtmlIndexFile, threeKOModelInnerPath);
			AddManifestInnerFile(scoZipFile, packageData.ManifestData, threeKOMetadataInnerPath, threeKOModelInnerPath, dkoExportManifest);
		}
		#endregion

		#region Private Methods


		/// <summary>
		/// Method used to insert a metadata XML file to the SCORM Content Object (SCO).
		/// </summary>
		/// <param name="scoZipFile">IN The zip file that represents the SCO that the metadata file will be added too.</param>
		/// <param name="serializer">IN The serializer used to serialize the metadata object.</param>
		/// <param name="metadata">IN the metadata object to add to the zip file.</param>
		/// <param name="innerFilePath">IN The path in the SCO for ythe metadata file.</param>
		private void AddMetadataInnerFile(ZipFile scoZipFile, XmlSerializer serializer, SCOResourceMetadata metadata,
		                                  string innerFilePath)
		{
			Precondition.Check((scoZipFile != null),
				                "SCORM12Module.AddMetadataInnerFile: The zip file object cannot be null.");
			Precondition.Check((serializer != null),
				                "SCORM12Module.AddMetadataInnerFile: The serializer object cannot be null.");
			Precondition.Check((metadata != null),
				                "SCORM12Module.AddMetadataInnerFile: The metadata object cannot be null.");
			Precondition.Check(((innerFilePath != null) && (innerFilePath.Length > 0)),
				                "SCORM12Module.AddMetadataInnerFile: The innerFilePath string cannot be null or empty.");

			// The metadata is serialized into memory and then copied into the zip. The stream is
			// disposed only after AddInnerFile returns.
			using (Stream metadataStream = new MemoryStream())
			{
				Precondition.Check((metadataStream != null),
								"SCORM12Module.AddMetadataInnerFile: The metadataStream cannot be null.");

				serializer.Serialize(metadataStream,
									 metadata);
				scoZipFile.AddInnerFile(innerFilePath,
										metadataStream);
			}
		}

		/// <summary>
		/// Method used to insert the schema XSD files that we need to import into our SCO.
		/// </summary>
		/// <param name="scoZipFile">IN the zip file that represents the SCO that the schema files will be added to.</param>
		private void AddSchemaInnerFiles(ZipFile scoZipFile)
		{
			Precondition.Check((scoZipFile != null),
				                "SCORM12Module.AddSchemaInnerFiles: The zip file object cannot be null.");

			foreach (string fileName in SCHEMA_FILE_NAMES)
			{
				// Each schema is read from the embedded resources and stored at the root of the
				// package under its own file name. If any resource is missing, the precondition
				// check fails.
				using (Stream schemaStream =
					Assembly.GetExecutingAssembly().GetManifestResourceStream(
						SCHEMA_RESOURCE_NAMESPACE + "." + fileName))
				{
					Precondition.Check((schemaStream != null),
				                  "SCORM12Module.AddSchemaInnerFiles: The schemaStream object cannot be null.");

					scoZipFile.AddInnerFile(fileName,
											schemaStream);
				}
			}
		}

		private void AddJavaScriptInnerFiles(ZipFile scoZipFile)
		{
			Precondition.ObjectNotNull(scoZipFile, "scoZipFile");

			Assembly executingAssembly = Assembly.GetExecutingAssembly();

			int jsNamespaceLength = JavaScriptResourceNamespace.Length;
			foreach (string javaScriptResourceName in executingAssembly.GetManifestResourceNames())
			{
				// This is a plain prefix match, so any resource whose name starts with this
				// namespace string is packaged.
				if (javaScriptResourceName.StartsWith(JavaScriptResourceNamespace))
				{
					using (Stream resourceStream = executingAssembly.GetManifestResourceStream(javaScriptResourceName))
					{
						Invariant.ObjectNotNull(resourceStream, "resourceStream");

						scoZipFile.AddInnerFile(
							SCRIPTS_DIRECTORY_NAME + javaScriptResourceName.Substring(jsNamespaceLength + 1),
							resourceStream);
					}
				}
			}


		}

		private void AddThreeKOModelInnerFile(ZipFile scoZipFile, string threeKOModelInnerPath)
		{
			Precondition.Check((scoZipFile != null),
				                "SCORM12Module.AddThreeKOModelInnerFile: The zip file object cannot be null.");
			Precondition.Check(((threeKOModelInnerPath != null) && (threeKOModelInnerPath.Length > 0)),
				                "SCORM12Module.AddThreeKOModelInnerFile: The zip file object cannot be null or empty.");


			// The model file on disk is copied into the package unchanged, with no expansion.
			using (Stream threeKOModelFileStream = File.OpenRead(KnowledgeObjectFilePath))
			{
				Precondition.Check((threeKOModelFileStream != null),
					                "SCORM12Module.AddThreeKOModelInnerFile: The "
                                                + "threeKOModelFileStream cannot be null.");

				scoZipFile.AddInnerFile(threeKOModelInnerPath,
									    threeKOModelFileStream);
			}
		}

		private void AddWebPageInnerFile(ZipFile scoZipFile, string webPageInnerPath, string threeKOModelInnerPath)
		{
			Precondition.Check((scoZipFile != null),
				                "SCORM12Module.AddWebPageInnerFile: The zip file object cannot be null.");
			Precondition.Check(((webPageInnerPath != null) && (webPageInnerPath.Length > 0)),
				                "SCORM12Module.AddWebPageInnerFile: The webPageInnerPath string cannot be null.");
			Precondition.Check(((threeKOModelInnerPath != null) && (threeKOModelInnerPath.Length > 0)),
				                "SCORM12Module.AddWebPageInnerFile: The threeKOModelInnerPath string cannot be null.");

			Stream inputStream = null;
			StreamReader reader = null;
			StreamWriter writer = null;
			Stream outputStream = null;
			try
			{
				inputStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(STANDARD_HTML_RESOURCE_PATH);
				Precondition.Check((inputStream != null),
					                "SCORM12Module.AddWebPageInnerFile: The inputStream object cannot be null.");

				reader = new StreamReader(inputStream);
				string htmlPageText = reader.ReadToEnd();

				// The same model path and configuration tags are also replaced in the manifest.
				// Both files must get the same model path, or the launch page and the manifest
				// would point at different files.
				string mangledHtmlPageText = htmlPageText.Replace((MODEL_FILE_PATH_CUSTOM_TAG),
																  threeKOModelInnerPath);
				mangledHtmlPageText = mangledHtmlPageText.Replace((CONFIGURATION_CUSTOM_TAG),
																  ConfigurationName);

				outputStream = new MemoryStream();
				
				// The page is written as UTF-8, so the configuration name keeps any non-ASCII
				// characters. The buffer size passed is the character count and only affects
				// buffering.
				writer = new StreamWriter(outputStream, Encoding.UTF8, mangledHtmlPageText.Length);

				writer.Write(mangledHtmlPageText);
				writer.Flush();
				// The writer has been flushed, so outputStream holds all the bytes. Its position
				// is at the end, so whether the page is stored in full depends on how AddInnerFile
				// reads the stream.
				scoZipFile.AddInnerFile(webPageInnerPath, outputStream);

			}
			finally
			{
				if (inputStream != null)
				{
					inputStream.Close();
				}

				if (reader != null)
				{
					reader.Close();
				}

				if (writer != null)
				{
					writer.Close();
				}

				if (outputStream != null)
				{
					outputStream.Close();
				}
			}
		}

		private void AddManifestInnerFile(ZipFile scoZipFile,
		                                  ManifestData manifestData,
		                                  string threeKOMetadataInnerPath,
		                                  string threeKOModelInnerPath,
                                          List<string> dkoExportManifest)
		{
			Precondition.Check((scoZipFile != null),
				                "SCORM12Module.AddManifestInnerFile: The zip file object cannot be null.");
			Precondition.Check((manifestData != null),
				                "SCORM12Module.AddManifestInnerFile: The manifestData object cannot be null.");
			Precondition.Check((threeKOMetadataInnerPath != null) && (threeKOMetadataInnerPath.Length > 0),
				                "SCORM12Module.AddManifestInnerFile: The threeKOMetadataInnerPath cannot be null or empty.");
			Precondition.Check((threeKOModelInnerPath != null) && (threeKOModelInnerPath.Length > 0),
				                "SCORM12Module.AddManifestInnerFile: The threeKOModelInnerPath object cannot be null or empty.");

			Stream inputStream = null;
			StreamReader reader = null;
			StreamWriter writer = null;
			Stream outputStream = null;
			try
			{
				inputStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(MANIFEST_RESOURCE_PATH);
				Precondition.Check((inputStream != null),
					                "SCORM12Module.AddWebPageInnerFile: The inputStream object cannot be null.");

				reader = new StreamReader(inputStream);
				string manifestText = reader.ReadToEnd();

				string mangledManifestText = manifestText.Replace((MODEL_FILE_PATH_CUSTOM_TAG),
																  threeKOModelInnerPath);
				mangledManifestText = mangledManifestText.Replace((MODEL_METADATA_FILE_PATH_CUSTOM_TAG),
																  threeKOMetadataInnerPath);
				mangledManifestText = mangledManifestText.Replace((ORGANIZATION_FILE_PATH_CUSTOM_TAG),
																  manifestData.Organization);
				mangledManifestText = mangledManifestText.Replace((ORGANIZATION_ITEM_FILE_PATH_CUSTOM_TAG),
																  manifestData.OrganizationItem);
				mangledManifestText = mangledManifestText.Replace((CONFIGURATION_CUSTOM_TAG),
																  ConfigurationName);

                // now lets see if we want the DKO files
                if (dkoExportManifest == null) // we don't want any DKO files
                    mangledManifestText = mangledManifestText.Replace(DKOFilesReplacementText,
                                                                    string.Empty);
                else
                {
                    string fileItems = "";
                    foreach (string fn in dkoExportManifest)
                    {
                        // Only the extra files produced by the export are listed here. Files
                        // ending in ".dko" are skipped by a case-insensitive extension match, so
                        // ".DKO" is skipped too. Each entry is written as "Model/<name>" and then
                        // passed through MakeWebPath. If the export returned an empty list, the
                        // placeholder is replaced with an empty string, which gives the same
                        // result as publishing without DKO.
                        if (!Path.GetExtension(fn).Equals(DKOFileExtension, StringComparison.OrdinalIgnoreCase)) // don't add the dko file to the items
                            fileItems += MakeWebPath(string.Format(ManifestFileItemFormat, Path.Combine(MODEL_DIRECTORY_NAME, fn)));
                    }

                    mangledManifestText = mangledManifestText.Replace(DKOFilesReplacementText,
                                                                      fileItems);
                }

				outputStream = new MemoryStream();

                // The manifest is written as ASCII, so any non-ASCII character in the
                // organization, item or configuration text becomes '?'. The buffer size is only a
                // hint, taken from the character count.
                writer = new StreamWriter(outputStream, Encoding.ASCII, mangledManifestText.Length);

				writer.Write(mangledManifestText);
				writer.Flush();
				// The manifest is added after the model files because its text needs the final
				// model path and the list of exported files.
				scoZipFile.AddInnerFile(MANIFEST_FILE_PATH, 
                                        outputStream);

			}
			finally
			{
				if (inputStream != null)
				{
					inputStream.Close();
				}

				if (reader != null)
				{
					reader.Close();
				}

				if (writer != null)
				{
					writer.Close();
				}

				if (outputStream != null)
				{
					outputStream.Close();
				}
			}
		}
        
		private void DisplayErrorMessageBox(string message)
		{
			Precondition.Check((message != null),
				                "SCORM12Module.AddWebPageInnerFile: The message string cannot be null or empty.");

			MessageBox.Show(message,
			                Application.ProductName,
			                MessageBoxButtons.OK,
			                MessageBoxIcon.Error);
		}
		#endregion
	}
}
