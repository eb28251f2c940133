/*
 * Holds a template's settings (panels, modes with their tool button groups, viewport color, visual
 * effect, zoom limits, active mode, toolbar buttons, auto scale, display settings and excluded
 * nodes) and moves them between XML and objects. Reading passes the stream through
 * MetadataTranslator with an embedded schema and version-dependent transforms. ExtractTemplateData
 * then walks the root element's children and sends each one by local name to a Parse method that
 * fills a new Template. CaptureCurrentlyLoadedVersion must run before those parsers, because
 * ParsePanels reads the captured version. Writing uses XmlSerializer over the public properties,
 * with the current data version stamped into the metadata first. The static SelectedGroup and
 * CurrentTemplate hold state shared across all instances.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.IO;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Reflection;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.UserInterface.PropertyGrid;
using Mvp.Xml.Common.XPath;
using System.Collections.Specialized;
using System.Drawing;
using RallaLia.PKM.AssemblyManagement;



namespace RallaLia.PKM.MobilizerTemplate
{
	/// <summary>
	/// Parse Template file.
	/// </summary>
	[XmlRoot(ElementName="MobilizerTemplate", Namespace=Template.TEMPLATE_NAMESPACE_URI)]
	public class Template : GlobalizedPropertyObject
	{
		/// <summary>
		/// Created on first use by get_TemplateXmlSerializer and then shared by every caller for
		/// the life of the process.
		/// </summary>
		[NonSerialized] private static MobilizerTemplateSerializer.TemplateSerializer m_TemplateXmlSerializer = null;

		/// <summary>
		/// Shared static state behind SelectedGroup and CurrentTemplate; in this class only those
		/// property setters assign these fields.
		/// </summary>
		internal static ToolButtonGroup m_SelectedGroup = null;
		internal static Template m_Template = null;

		/// <summary>
		/// Returns the mode names in the same order as Modes, one slot per mode, so Modes must
		/// already be set.
		/// </summary>
		internal string[] GetModeNames()
		{
			string[] strArray = new string[m_Modes.Length];
			for (int i = 0; i<m_Modes.Length; i++)
			{
				strArray.SetValue(((Mode)m_Modes.GetValue(i)).Name, i);
			}
			return strArray;
		}

		/// <summary>
		/// The result has one slot per mode, and a hidden mode leaves its slot null, so indexes
		/// still line up with Modes. For modes [A visible, B hidden, C visible] the result is ["A",
		/// null, "C"]; ActiveModeName reads only slot 0.
		/// </summary>
		internal string[] GetVisibleModeNames()
		{
			string[] strArray = new string[m_Modes.Length];
			for (int i = 0; i<m_Modes.Length; i++)
			{
				if (((Mode)m_Modes.GetValue(i)).Visible)
					strArray.SetValue(((Mode)m_Modes.GetValue(i)).Name, i);
			}
			return strArray;
		}
		
		/// <summary>
		/// Builds the serializer around a MobilizerTemplateReader the first time it is asked for,
		/// then keeps returning that same instance.
		/// </summary>
		internal static MobilizerTemplateSerializer.TemplateSerializer get_TemplateXmlSerializer()
		{
			if (m_TemplateXmlSerializer == null)
			{
				m_TemplateXmlSerializer = new MobilizerTemplateSerializer.TemplateSerializer(new MobilizerTemplateReader());
			}
			return m_TemplateXmlSerializer;
		}

		/// <summary>
		/// Keys are button names; Hashtable.Add throws ArgumentException when two buttons share a
		/// name and ArgumentNullException when a name is null. ToolbarButtons must be set before
		/// calling.
		/// </summary>
		public Hashtable GetToolbarButtons()
		{
			Hashtable toolbarButtons = new Hashtable();
			foreach (ToolbarButton toolbarButton in m_ToolbarButtons)
			{
				toolbarButtons.Add(toolbarButton.Name, toolbarButton);
			}
			return toolbarButtons;
		}

		/// <summary>
		/// Same keying rules as GetToolbarButtons: a duplicate or null panel name throws, and
		/// Panels must already be set.
		/// </summary>
		public Hashtable GetPanels()
		{
			Hashtable panels = new Hashtable();
			foreach (Panel panel in m_Panels)
			{
				panels.Add(panel.Name, panel);
			}
			return panels;
		}

		#region Static Template Applciation - Methods

		/// <summary>
		/// Reads a template from a stream: the stream is validated against the embedded schema and,
		/// for configuration versions up to 1.0, transformed by the embedded stylesheet before
		/// parsing. Returns null when the result has no MobilizerTemplate root element.
		/// </summary>
		public static Template Load(
			ConfigurationProperties configuration,
			Stream templateStream)
		{
			// Check input parameters.
			Precondition.ArgumentNotNull(configuration, "configuration");
			Precondition.ArgumentNotNull(templateStream, "templateStream");

			// Load the Figure Processing schema, and prepare XML schema validation collections.
			Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
			// Holds embedded resource names of schemas, not file paths.
			StringCollection schemaLocations = new StringCollection();
			schemaLocations.Add(Template.TEMPLATE_SCHEMA_LOCATION);
			// configuration.Version chooses the transforms; PrepareTransformCollections returns an
			// empty list for versions above 1.0, so newer data is only validated.
			XPathDocument templateData = MetadataTranslator.RetrieveReadOnlyMetadata(
				templateStream,
				TEMPLATE_NAMESPACE_PREFIX,
				configuration.Version,
				assembly,
				schemaLocations,
                PrepareTransformCollections(configuration.Version),
                null);

			// Extract data from the available corect version.
			return ExtractTemplateData(templateData);
		}

		/// <summary>
		/// Removes the template file written by AddTemplateToConfiguration from the configuration
		/// folder inside the package. If the entry is absent, nothing changes.
		/// </summary>
		public static void Delete(Guid configurationID, string filePathTo3KOFile)
		{

			// Works on the package path directly and does not go through a FileFinder as the save
			// methods do.
			ZipFile zipFile = new ZipFile(filePathTo3KOFile);

			// Find and remove mobilizerTemplate in the configuration.
			string configFolderPath = ConfigurationsManager.GetConfigurationFolderPath(filePathTo3KOFile, configurationID);
			// The inner path is relative, for example ".\\<configFolder>\\mobilizerTemplate.zmd",
			// and must match the form the zip entries are stored under.
			string filePath = ".\\" + configFolderPath + "\\" + MobilizerTemplateFile;
			if (zipFile.IsInnerFileExist(filePath))
			{
				zipFile.DeleteInnerFile(filePath);
			}
		}


		#endregion Static Template Application Methods

		#region Template Application Methods

		public void AddTemplateToConfiguration(
			Guid configurationID,
			FileFinder fileFinder)
		{
			// Check input parameters.
			Precondition.ArgumentNotNull(configurationID, "configurationID");
			// Guid.Empty is rejected because it cannot name a stored configuration.
			Precondition.Check(configurationID != Guid.Empty, "Empty configurationID");
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");

			try
			{
				// Read configuration.
				string configurationFilePath = ConfigurationsManager.GetConfigurationFilePath(
					fileFinder,
					configurationID);
				XmlDocument configurationProperties = ConfigurationsManager.GetConfigurationData(
					fileFinder,
					configurationID);

				// Add Template pointer in configuration format data.
				XmlDocument configurationDataDocument = new XmlDocument();
				// With no resolver, Load does not fetch external DTDs or entities referenced by
				// the configuration file.
				configurationDataDocument.XmlResolver = null;
				int unused = 0;
				using (Stream inputStream = fileFinder.GetStream(configurationFilePath, ref unused))
				{
					// Update metadata.
					configurationDataDocument.Load(inputStream);
					// Records the template location in the configuration. With
					// configurationFilePath "cfg\\A\\config.xml", Path.GetDirectoryName gives
					// "cfg\\A", and the stored value is "cfg\\A\\mobilizerTemplate.zmd". The same
					// expression is used when saving the template, so the pointer and the written
					// file agree.
					ConfigurationDataLoader.AddMetadataPath(
						configurationDataDocument,
						Template.MobilizerTemplatePathAttribute,
						String.Format(SubPathFormat, Path.GetDirectoryName(configurationFilePath), MobilizerTemplateFile));
				}

				// Add configuration to the 3KO file.
				using (
					MemoryStream inputStream
					= new MemoryStream())
				{
					configurationDataDocument.Save(inputStream);
					// Rewinds the stream after Save has left it at the end, so SaveStream gets the
					// document from its first byte.
					inputStream.Position = 0;
					fileFinder.SaveStream(configurationFilePath, inputStream);
				}

				// The template is written after the updated configuration, into the same folder as
				// the configuration file.
				using (
					MemoryStream outputStream
					= new MemoryStream())
				{
					XmlWriter outputXmlWriter = new XmlTextWriter(outputStream, System.Text.Encoding.UTF8);
					XmlSerializer templateSerializer = new XmlSerializer(typeof(Template));
					XmlSerializerNamespaces templateNamespace = new XmlSerializerNamespaces();
					// Replacing the metadata stamps the output with the current data version,
					// whatever version was loaded. This also changes CalloutMetadata on this
					// object.
					m_Metadata = new Metadata(ThreeKOKnowledgeObject.CurrentDataVersion);
					// Mapping the empty prefix to the empty namespace stops XmlSerializer from
					// adding its default xsi and xsd declarations. Elements are then written with
					// the mobilizerTemplate prefix.
					templateNamespace.Add(String.Empty, String.Empty);
					templateNamespace.Add(TEMPLATE_NAMESPACE_PREFIX, TEMPLATE_NAMESPACE_URI);
					templateSerializer.Serialize(outputXmlWriter, this, templateNamespace);
					outputStream.Position = 0;
					fileFinder.SaveStream(
						String.Format(SubPathFormat, Path.GetDirectoryName(configurationFilePath), MobilizerTemplateFile),
						outputStream);
				}
			}
			catch (InvalidOperationException xmlException)
			{
				// Only InvalidOperationException, which XmlSerializer raises for type or
				// serialization errors, is caught and shown to the user; the caller is not told
				// the save failed, and other exceptions propagate.
				MessageBox.Show("Saving MobilizerTemplate data error: " + xmlException.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Writes the template to the fixed KOFiles.MobilizerTemplateFilePath rather than to a
		/// per-configuration path.
		/// </summary>
		public void Save(Guid configurationID, FileFinder fileFinder)
		{
			// Checked before writing because the file always exists once SaveStream runs; the flag
			// tells whether this is the first save.
			bool saveFlag = (false == fileFinder.FileExists(KOFiles.MobilizerTemplateFilePath));
			using (
				MemoryStream outputStream
				= new MemoryStream())
			{
				XmlWriter outputXmlWriter = new XmlTextWriter(outputStream, System.Text.Encoding.UTF8);

				try
				{
					XmlSerializer templateSerializer = new XmlSerializer(typeof(Template));
					XmlSerializerNamespaces templateNamespace = new XmlSerializerNamespaces();

					m_Metadata = new Metadata(ThreeKOKnowledgeObject.CurrentDataVersion);
					templateNamespace.Add(String.Empty, String.Empty);
					templateNamespace.Add(TEMPLATE_NAMESPACE_PREFIX, TEMPLATE_NAMESPACE_URI);
					templateSerializer.Serialize(outputXmlWriter, this, templateNamespace);
					outputStream.Position = 0;
					fileFinder.SaveStream(KOFiles.MobilizerTemplateFilePath, outputStream);

					//Populate the template to the ParentLevelCacher if it is the first instance
					if(true == saveFlag)
					{
						// Runs only on that first save, after the file has been written, so
						// PopulateMobilizerTemplate can find it.
						fileFinder.PopulateMobilizerTemplate();
					}
				}
				catch (InvalidOperationException xmlException)
				{
					MessageBox.Show("Saving MobilizerTemplate data error: " + xmlException.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
		}

		#endregion Template Application Methods

		#region Extract Template from XPathDocument

		/// <summary>
		/// Returns null when the navigator has no MobilizerTemplate root child. Unknown child
		/// elements are skipped, and elements that are absent leave the defaults: null for Panels,
		/// Modes, Effect, Zooms, ActiveMode and ToolbarButtons, and the field-initialised objects
		/// for DisplaySettings, AutoScale and ExcludedNodes.
		/// </summary>
		internal static Template ExtractTemplateData(
			XPathDocument templateDataDocument)
		{
			Precondition.Check(
				templateDataDocument != null,
				"ExtractTemplateData: templateDataDocument cannot be null.");

			Template template = null;
			XPathNavigator templateNavigator = templateDataDocument.CreateNavigator();
			XmlNamespaceManager namespaceManager = new XmlNamespaceManager(templateNavigator.NameTable);
			namespaceManager.AddNamespace(String.Empty, String.Empty);
			namespaceManager.AddNamespace(TEMPLATE_NAMESPACE_PREFIX, TEMPLATE_NAMESPACE_URI);

			// Navigate to root
			XPathNodeIterator templateNavigatorIterator = XPathCache.Select("child::mobilizerTemplate:MobilizerTemplate", templateNavigator, namespaceManager);
			if (templateNavigatorIterator.MoveNext())
			{
				// Start parsing subtree starting from root.
				template = new Template();
				// Must come before the child loop: ParsePanels reads
				// template.CalloutMetadata.version, which is set here from the first metadata
				// element.
				CaptureCurrentlyLoadedVersion(templateNavigator, template);
				// MoveToFirstChild moves the iterator's Current navigator itself. The loop then
				// steps across siblings, and text or comment nodes fall through to the default
				// case.
				if(templateNavigatorIterator.Current.MoveToFirstChild())
				{
					do
					{
						string tagLocalName = templateNavigatorIterator.Current.LocalName;
						// Matching is on local name only; the namespace of a child element is not
						// checked here.
						switch (tagLocalName)
						{
							case "Panels":
								ParsePanels(templateNavigatorIterator.Current, templateNavigator, namespaceManager, template);
								break;
							case "Modes":
								ParseModes(templateNavigatorIterator.Current, namespaceManager, template);
								break;
							case "ViewportColor":
								ParseViewportColor(templateNavigatorIterator.Current, namespaceManager, template);
								break;
                            case "Effect":
                                ParseEffect(templateNavigatorIterator.Current, namespaceManager, template);
                                break;
                            case "Zooms":
                                ParseZooms(templateNavigatorIterator.Current, namespaceManager, template);
                                break;
							case "ActiveMode":
								ParseActiveMode(templateNavigatorIterator.Current, namespaceManager, template);
								break;
                            case "ToolbarButtons":
                                ParseToolbarButtons(templateNavigatorIterator.Current, template);
                                break;
							case "AutoScale":
								ParseAutoScaling(templateNavigatorIterator.Current, template);
								break;
							case "DisplaySettings":
								ParseDisplaySettings(templateNavigatorIterator.Current, template);
								break;
							case "ExcludedNodes":
								ParseExcludedNodes(templateNavigatorIterator.Current, template);
								break;

                           default:
								break;
						}
					} while (templateNavigatorIterator.Current.MoveToNext());
					// Returns Current to the root element after the sibling walk has run it to the
					// last child.
					templateNavigatorIterator.Current.MoveToParent();
				}
			}
			return template;
		}

		#endregion Extract Template from XPathDocument

		#region Data Linking - Methods
		/// <summary>
		/// An empty or missing version attribute leaves CalloutMetadata as it was; this avoids the
		/// Metadata(string) precondition, which rejects empty strings.
		/// </summary>
		private static void ParseMetadata(
			XPathNavigator metadataNavigator,
			XmlNamespaceManager namespaceManager,
			Template template)
		{
			string version = metadataNavigator.GetAttribute(xmlAttributeVersion, "");
			if (!String.Empty.Equals(version))
			{
				template.CalloutMetadata = new Metadata(version);
			}
		}

		/// <summary>
		/// Compared by exact string equality, so "1.1" matches but "1.1.0" does not.
		/// </summary>
		private const string versionToCheckForTaskExplorerInToolButtons = "1.1";
		private const string xmlAttributeVersion = "version";
		private const string xmlTagMetadata = "metadata";

		/// <summary>
		/// local-name() matches the element in any namespace, and the leading // searches the whole
		/// document.
		/// </summary>
		private const string specialToolButtonSearchString = "//*[local-name()='ToolButton' and @Name='{0}']";
		private const string taskPanelToolButtonName = "Task Panel";

		/// <summary>
		/// Like the tool button search, this finds a Mode anywhere in the document regardless of
		/// namespace.
		/// </summary>
		private const string SpecialModeSearchString = "//*[local-name()='Mode' and @Name='{0}']";
		private const string PracticeModeName = "Practice Mode";
		private const string VisibleAttribute = "Visible";

		private static void ParsePanels(
			XPathNavigator panelsNavigator,
			XPathNavigator templateNavigator,
			XmlNamespaceManager namespaceManager,
			Template template)
		{
			XPathNodeIterator panelsIterator = XPathCache.Select(
				XPATH_CHILD_STRING + "Panel", 
				panelsNavigator,
				namespaceManager);
			ArrayList panels = new ArrayList();
			while (panelsIterator.MoveNext())
			{
				Panel panel = new Panel();
				panel.Name = panelsIterator.Current.GetAttribute("Name", "");
				panel.Text = panelsIterator.Current.GetAttribute("Text", "");
				// Boolean.Parse accepts "true" or "false" in any letter case. It throws
				// FormatException on "1", or on the empty string GetAttribute returns for a
				// missing attribute.
				panel.Visible = Boolean.Parse(panelsIterator.Current.GetAttribute(VisibleAttribute, ""));

				panels.Add(panel);
			}

			// For version 1.1 data an extra "Tasks Explorer" panel is appended, hidden by default.
			// It becomes visible only when the document holds exactly one "Task Panel" tool button
			// and the "Practice Mode" mode is visible. Two such buttons, or none, leave it hidden.
			if (template.CalloutMetadata.version.Equals(versionToCheckForTaskExplorerInToolButtons))
			{
				//Add Task Explorer if exist in the version
				Panel taskExplorer = new Panel("Tasks Explorer", "Tasks Explorer");
				taskExplorer.Visible = false;
                XPathNodeIterator taskToolButtonIterator = templateNavigator.Select(
					String.Format(specialToolButtonSearchString, taskPanelToolButtonName));
				
				if(taskToolButtonIterator.Count == 1) 
				{
					//Practice mode exists in the version
					XPathNodeIterator practiceModeIterator = templateNavigator.Select(
						String.Format(SpecialModeSearchString, PracticeModeName));
					// Once the single task button is found, exactly one Practice Mode must exist,
					// or the precondition fails.
					Precondition.Check(
						(practiceModeIterator.Count == 1),
						"Template.ParsePanels: Practice Mode must exist.");

					practiceModeIterator.MoveNext();
					// XmlConvert.ToBoolean accepts "true", "false", "1" and "0" in exact lower
					// case, a different rule from the Boolean.Parse used for panel visibility.
					bool practiceModeVisible = XmlConvert.ToBoolean(
						practiceModeIterator.Current.GetAttribute(
						VisibleAttribute, String.Empty));
					if (practiceModeVisible)
						taskExplorer.Visible = true;
				}
				panels.Add(taskExplorer);
			}

			// An empty Panels element yields a zero-length array, not null.
			template.Panels = (Panel[])panels.ToArray(typeof(Panel));
		}

        /// <summary>
        /// Builds each Mode with its ToolButtonGroups and optional NonTogglableToolButtonGroup. A
        /// hidden mode still gets its groups, names and pushed button, but the tool button loops
        /// add nothing for it. A hidden mode whose group lists three buttons therefore ends up with
        /// a zero-length ToolButtons array.
        /// </summary>
        private static void ParseModes(
			XPathNavigator modesNavigator,
			XmlNamespaceManager namespaceManager,
			Template template)
		{
			XPathNodeIterator modesIterator = XPathCache.Select(
				XPATH_CHILD_STRING + "Mode", 
				modesNavigator,
				namespaceManager);
			ArrayList modes = new ArrayList();
			while (modesIterator.MoveNext())
			{
				Mode mode = new Mode();
				mode.Name = modesIterator.Current.GetAttribute("Name", "");
				mode.Visible = Boolean.Parse(modesIterator.Current.GetAttribute(VisibleAttribute, ""));

				// Selects ToolButtonGroups/ToolButtonGroup under the current Mode, with both steps
				// in the template namespace.
				XPathNodeIterator toolButtonGroupIterator = XPathCache.Select(
					XPATH_CHILD_STRING + "ToolButtonGroups" 
					+ '/' + TEMPLATE_NAMESPACE_PREFIX + ":ToolButtonGroup",
					modesIterator.Current,
					namespaceManager);

				ArrayList toolButtonGroups = new ArrayList();
				while (toolButtonGroupIterator.MoveNext())
				{
					ToolButtonGroup toolButtonGroup = new ToolButtonGroup();
					toolButtonGroup.Name = toolButtonGroupIterator.Current.GetAttribute("Name", "");


					ArrayList toolButtons = new ArrayList();

					XPathNodeIterator toolButtonsIterator = XPathCache.Select(
						XPATH_CHILD_STRING + "ToolButtons" 
						+ '/' + TEMPLATE_NAMESPACE_PREFIX + ":ToolButton",
						toolButtonGroupIterator.Current,
						namespaceManager);
					while (toolButtonsIterator.MoveNext())
					{
						if (mode.Visible)
						{
							toolButtons.Add(
								new ToolButton(
								toolButtonsIterator.Current.GetAttribute(
								"Name", "")));
						}
					}
					
					toolButtonGroup.ToolButtons = (ToolButton[])toolButtons.ToArray(typeof(ToolButton));

					XPathNodeIterator toolbarPushedButtonIterator = XPathCache.Select(
						XPATH_CHILD_STRING + "Pushed" 
						+ '/' + TEMPLATE_NAMESPACE_PREFIX + ":ToolButton",
						toolButtonGroupIterator.Current,
						namespaceManager);

					// Only the first ToolButton under Pushed is used; any further ones are
					// ignored, and a group without Pushed keeps its default PushedButton.
					if (toolbarPushedButtonIterator.MoveNext())
					{
						ToolbarPushedButton toolbarPushedButton = new ToolbarPushedButton();
						toolbarPushedButton.Button = new ToolButton(
							toolbarPushedButtonIterator.Current.GetAttribute("Name", ""));
						toolButtonGroup.PushedButton = toolbarPushedButton;

					}
					toolButtonGroups.Add(toolButtonGroup);
				}
				
				mode.ToolButtonGroups = (ToolButtonGroup[])toolButtonGroups.ToArray(typeof(ToolButtonGroup));


				//Populate non-tooglable toolbar button group
				XPathNodeIterator nonTooglableToolButtonGroupIterator = XPathCache.Select(
					XPATH_CHILD_STRING + "NonTogglableToolButtonGroup",
					modesIterator.Current,
					namespaceManager);
				// When the Mode has no NonTogglableToolButtonGroup child, the property is not
				// assigned here.
				if (nonTooglableToolButtonGroupIterator.MoveNext())
				{
					mode.NonTogglableToolButtonGroup = new NonTogglableToolButtonGroup(
						nonTooglableToolButtonGroupIterator.Current.GetAttribute("Name", ""));

					ArrayList toolButtons = new ArrayList();

					XPathNodeIterator toolButtonsIterator = XPathCache.Select(
						XPATH_CHILD_STRING + "ToolButtons" 
						+ '/' + TEMPLATE_NAMESPACE_PREFIX + ":ToolButton",
						nonTooglableToolButtonGroupIterator.Current,
						namespaceManager);
					while (toolButtonsIterator.MoveNext())
					{
						if (mode.Visible)
						{
							toolButtons.Add(
								new ToolButton(
								toolButtonsIterator.Current.GetAttribute(
								"Name", "")));
						}
					}
					
					mode.NonTogglableToolButtonGroup.ToolButtons = (ToolButton[])toolButtons.ToArray(typeof(ToolButton));
				}

				modes.Add(mode);
			}

			template.Modes = (Mode[])modes.ToArray(typeof(Mode));
		}

        /// <summary>
        /// Convert.ToByte turns "128" into 128. It throws FormatException when an attribute is
        /// missing (empty string) and OverflowException for values above 255.
        /// </summary>
        private static void ParseViewportColor(
           XPathNavigator viewportColorNavigator,
           XmlNamespaceManager namespaceManager,
           Template template)
        {   
			// Read the property elements and save to template
			Color viewportColor = new Color();
			viewportColor.R = System.Convert.ToByte(viewportColorNavigator.GetAttribute("R", ""));
			viewportColor.G = System.Convert.ToByte(viewportColorNavigator.GetAttribute("G", ""));
			viewportColor.B = System.Convert.ToByte(viewportColorNavigator.GetAttribute("B", ""));
			
			template.ViewportColor = viewportColor;
        }

        /// <summary>
        /// Convert.ToInt32 throws FormatException when MinimumZoom or MaximumZoom is missing,
        /// because GetAttribute returns an empty string.
        /// </summary>
        private static void ParseZooms(
            XPathNavigator zoomNavigator,
            XmlNamespaceManager namespaceManager,
            Template template)
        {
            // Read the property elements and save them to template
            template.Zooms = new ZoomSettings();
            template.Zooms.Name = zoomNavigator.GetAttribute("Name", "");
            template.Zooms.MinimumZoom = System.Convert.ToInt32(zoomNavigator.GetAttribute("MinimumZoom", ""));
            template.Zooms.MaximumZoom = System.Convert.ToInt32(zoomNavigator.GetAttribute("MaximumZoom", ""));
        }

		// Parses display settings element.
		private static void ParseDisplaySettings(
			XPathNavigator displaySettingsNavigator,
			Template template)
		{
			Precondition.ArgumentNotNull(displaySettingsNavigator, "displaySettingsNavigator");
			Precondition.ArgumentNotNull(template, "template");

			template.DisplaySettings = new DisplaySettings();
			template.DisplaySettings.RightColumnWidth = XmlConvert.ToInt32(
				displaySettingsNavigator.GetAttribute(RightColumnWidthAttributeName, string.Empty));
		}

		private static readonly string RightColumnWidthAttributeName = "RightColumnWidth";

        /// <summary>
        /// The combined Setting "X_Y" sets the interactive quality to X and the non-interactive
        /// quality to Y. After that, InteractiveSetting and NonInteractiveSetting attributes
        /// override their half when they are exactly "Low", "Medium" or "High". Setting="Low_High"
        /// with InteractiveSetting="Medium" gives Setting Low_High, interactive Medium and
        /// non-interactive High. An unrecognised string changes nothing, so VisualEffect's defaults
        /// stay.
        /// </summary>
        private static void ParseEffect(
            XPathNavigator effectNavigator,
            XmlNamespaceManager namespaceManager,
            Template template)
        {
        	// Read the property elements and save them to template
			template.Effect = new VisualEffect();
			template.Effect.Name = effectNavigator.GetAttribute("Name", "");
            // Read Setting effect.
			string settingString = effectNavigator.GetAttribute("Setting", "");

            // All of the effect values will be mapped into their graphics values for the Graphics Quality.
            // User cannot change them back to Shaded, Textured or Wireframe.
            if (QUALITY_LOW_LOW.Equals(settingString))
            {
                template.Effect.Setting = VisualEffect.Quality.Low_Low;
                template.Effect.InteractiveSetting = VisualEffect.VisualSetting.Low;
                template.Effect.NonInteractiveSetting = VisualEffect.VisualSetting.Low;
            }
            else if (QUALITY_LOW_MEDIUM.Equals(settingString))
            {
                template.Effect.Setting = VisualEffect.Quality.Low_Medium;
                template.Effect.InteractiveSetting = VisualEffect.VisualSetting.Low;
                template.Effect.NonInteractiveSetting = VisualEffect.VisualSetting.Medium;
            }
			else if (QUALITY_LOW_HIGH.Equals(settingString))
			{
				template.Effect.Setting = VisualEffect.Quality.Low_High;
				template.Effect.InteractiveSetting = VisualEffect.VisualSetting.Low;
				template.Effect.NonInteractiveSetting = VisualEffect.VisualSetting.High;
			}
			else if (QUALITY_MEDIUM_LOW.Equals(settingString))
			{
				template.Effect.Setting = VisualEffect.Quality.Medium_Low;
				template.Effect.InteractiveSetting =VisualEffect.VisualSetting.Medium;
				template.Effect.NonInteractiveSetting = VisualEffect.VisualSetting.Low;
			}
			else if (QUALITY_MEDIUM_MEDIUM.Equals(settingString))
			{
				template.Effect.Setting = VisualEffect.Quality.Medium_Medium;
				template.Effect.InteractiveSetting = VisualEffect.VisualSetting.Medium;
				template.Effect.NonInteractiveSetting = VisualEffect.VisualSetting.Medium;
			}
			else if (QUALITY_MEDIUM_HIGH.Equals(settingString))
			{
				template.Effect.Setting = VisualEffect.Quality.Medium_High;
				template.Effect.InteractiveSetting=VisualEffect.VisualSetting.Medium;
				template.Effect.NonInteractiveSetting = VisualEffect.VisualSetting.High;
			}
			else if (QUALITY_HIGH_LOW.Equals(settingString))
			{
				template.Effect.Setting = VisualEffect.Quality.High_Low;
				template.Effect.InteractiveSetting = VisualEffect.VisualSetting.High;
				template.Effect.NonInteractiveSetting = VisualEffect.VisualSetting.Low;
			}
			else if (QUALITY_HIGH_MEDIUM.Equals(settingString))
			{
				template.Effect.Setting = VisualEffect.Quality.High_Medium;
				template.Effect.InteractiveSetting = VisualEffect.VisualSetting.High;
				template.Effect.NonInteractiveSetting = VisualEffect.VisualSetting.Medium;
			}
			else if (QUALITY_HIGH_HIGH.Equals(settingString))
			{
				template.Effect.Setting = VisualEffect.Quality.High_High;
				template.Effect.InteractiveSetting = VisualEffect.VisualSetting.High;
				template.Effect.NonInteractiveSetting = VisualEffect.VisualSetting.High;
			}

			// Read Interactive effect.
			string interactiveString = effectNavigator.GetAttribute("InteractiveSetting", "");
			if (VISUAL_SETTING_LOW.Equals(interactiveString))
			{
				template.Effect.InteractiveSetting = VisualEffect.VisualSetting.Low;
			}
			else if (VISUAL_SETTING_MEDIUM.Equals(interactiveString))
			{
				template.Effect.InteractiveSetting = VisualEffect.VisualSetting.Medium;
			}
			else if (VISUAL_SETTING_HIGH.Equals(interactiveString))
			{
				template.Effect.InteractiveSetting = VisualEffect.VisualSetting.High;
			}

			// Read NonInteractive effect.
			string nonInteractiveString = effectNavigator.GetAttribute("NonInteractiveSetting", "");
			if (VISUAL_SETTING_LOW.Equals(nonInteractiveString))
			{
				template.Effect.NonInteractiveSetting = VisualEffect.VisualSetting.Low;
			}
			else if (VISUAL_SETTING_MEDIUM.Equals(nonInteractiveString))
			{
				template.Effect.NonInteractiveSetting = VisualEffect.VisualSetting.Medium;
			}
			else if (VISUAL_SETTING_HIGH.Equals(nonInteractiveString))
			{
				template.Effect.NonInteractiveSetting = VisualEffect.VisualSetting.High;
			}
        }

        /// <summary>
        /// Only the ModeName attribute is read; whether that mode exists in Modes is not checked
        /// here.
        /// </summary>
        private static void ParseActiveMode(
          XPathNavigator activeModeNavigator,
          XmlNamespaceManager namespaceManager,
          Template template)
        {
        	// Read the property elements and save them to template
			template.ActiveMode = new ActiveMode();
			template.ActiveMode.ModeName = activeModeNavigator.GetAttribute("ModeName", "");
        }

        /// <summary>
        /// Compared with case-sensitive string Equals, so "low_low" matches none of these values.
        /// </summary>
        private const string QUALITY_LOW_LOW = "Low_Low";
		private const string QUALITY_LOW_MEDIUM = "Low_Medium";
        private const string QUALITY_LOW_HIGH = "Low_High";
		private const string QUALITY_MEDIUM_LOW = "Medium_Low";
		private const string QUALITY_MEDIUM_MEDIUM = "Medium_Medium";
		private const string QUALITY_MEDIUM_HIGH = "Medium_High";
		private const string QUALITY_HIGH_LOW = "High_Low";
		private const string QUALITY_HIGH_MEDIUM = "High_Medium";
		private const string QUALITY_HIGH_HIGH = "High_High";

        private const string VISUAL_SETTING_LOW = "Low";
        private const string VISUAL_SETTING_MEDIUM = "Medium";
        private const string VISUAL_SETTING_HIGH = "High";

		/// <summary>
		/// Parses toolbar buttons.
		/// </summary>
        private static void ParseToolbarButtons(
            XPathNavigator toolbarButtonsNavigator, Template template)
        {
            Precondition.ArgumentNotNull(
                toolbarButtonsNavigator,
                "toolbarButtonsNavigator");
            Precondition.ArgumentNotNull(template, "template");

            // SelectChildren matches on both local name and namespace URI, so ToolbarButton
            // elements in any other namespace are skipped.
            XPathNodeIterator toolbarButtonsIterator = toolbarButtonsNavigator.SelectChildren(
                "ToolbarButton",
                TEMPLATE_NAMESPACE_URI);

            // Count is taken before iterating and sizes the array exactly.
            ToolbarButton[] toolbarButtons = new ToolbarButton[toolbarButtonsIterator.Count];
            while (toolbarButtonsIterator.MoveNext())
            {
                ToolbarButton toolbarButton = new ToolbarButton(
                    toolbarButtonsIterator.Current.GetAttribute(
                    "Name", String.Empty).ToString());
                // CurrentPosition is 1-based, hence the -1: three buttons have positions 1, 2 and
                // 3 and go into indexes 0, 1 and 2.
                toolbarButtons.SetValue(
                    toolbarButton,
                    toolbarButtonsIterator.CurrentPosition - 1);
            }

            template.ToolbarButtons = toolbarButtons;
        }

		/// <summary>
		/// Replaces the default AutoScale; XmlConvert.ToBoolean throws FormatException on a missing
		/// or non-XML boolean Enabled value.
		/// </summary>
		private static void ParseAutoScaling(
			XPathNavigator autoScaleNavigator,
			Template template)
		{
			Precondition.ArgumentNotNull(autoScaleNavigator, "autoScaleNavigator");
			Precondition.ArgumentNotNull(template, "template");

			template.AutoScale = new AutoScale();
			template.AutoScale.Enabled = XmlConvert.ToBoolean(autoScaleNavigator.GetAttribute("Enabled", ""));
		}

		/// <summary>
		/// Same parsing rule as ParseAutoScaling, applied to the ExcludedNodes Enabled attribute.
		/// </summary>
		private static void ParseExcludedNodes(
			XPathNavigator excludedNodesNavigator,
			Template template)
		{
			Precondition.ArgumentNotNull(excludedNodesNavigator, "excludedNodesNavigator");
			Precondition.ArgumentNotNull(template, "template");
			
			template.ExcludedNodes = new ExcludedNodesElement();
			template.ExcludedNodes.Enabled = XmlConvert.ToBoolean(
				excludedNodesNavigator.GetAttribute("Enabled", string.Empty));
		}
		
		#endregion Data Linking - Methods

		#region Application Execution - Methods

		/// <summary>
		/// Turns every validation event, warnings included, into an XmlException, so the first
		/// schema problem stops the load.
		/// </summary>
		private static void SchemaValidationEventHandler(
			object sender,
			ValidationEventArgs validationEventArguments)
		{
			throw new XmlException(validationEventArguments.Message);
		}

		#endregion Application Execution - Methods

		/// <summary>
		/// Builds validation and transform settings from the embedded schema, with
		/// CurrentDataVersion as the target version. XmlSchema.Read is given no handler, so a
		/// malformed embedded schema throws.
		/// </summary>
		private static DataReferenceProperties RetrieveDataProperties(
            Version versionToBeLoaded)
        {   
			// Load schema.
			Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
			XmlSchema templateSchema = XmlSchema.Read(assembly.GetManifestResourceStream(Template.TEMPLATE_SCHEMA_LOCATION),null);
			XmlSchemaSet schemaSet = new XmlSchemaSet();
			schemaSet.Add(templateSchema);

			// Load transformation stylesheet.
			XPathDocument templateCurrentVersionTransformData = new XPathDocument(
				assembly.GetManifestResourceStream(Template.TEMPLATE_TRANSFORM_STYLESHEET));

			// Prepare data reference.
			DataReferenceProperties templateDataProperties = new DataReferenceProperties(
				TEMPLATE_NAMESPACE_PREFIX,
				schemaSet,
				new ValidationEventHandler(SchemaValidationEventHandler),
                PrepareTransformCollections(versionToBeLoaded),
                new Version(ThreeKOKnowledgeObject.CurrentDataVersion));

			return templateDataProperties;
		}

		/// <summary>
		/// Takes the version from the first metadata element in the template namespace below the
		/// navigator, excluding the navigator itself. With no such element, CalloutMetadata is left
		/// unset. A metadata element with an empty or missing version fails the Metadata(string)
		/// precondition.
		/// </summary>
		private static void CaptureCurrentlyLoadedVersion(
			XPathNavigator templateNavigator,
			Template template)
		{
			// Check method parameters.
			Precondition.ArgumentNotNull(templateNavigator, "templateNavigator");

			// Retrieve metadata information.
			XPathNodeIterator metadataIterator = templateNavigator.SelectDescendants(
				Template.xmlTagMetadata,
				Template.TEMPLATE_NAMESPACE_URI,
				false);
			if (metadataIterator.MoveNext())
			{
				template.CalloutMetadata = new Metadata(
				metadataIterator.Current.GetAttribute(
				xmlAttributeVersion,
					String.Empty));
			}
		}

		/// <summary>
		/// Highest data version that still needs the embedded stylesheet; see
		/// PrepareTransformCollections.
		/// </summary>
		private static readonly Version Version1_0 = new Version("1.0");
		private static readonly string MobilizerTemplatePathAttribute = "mobilizerTemplate";
		/// <summary>
		/// File name joined to the configuration folder by SubPathFormat in
		/// AddTemplateToConfiguration and Delete.
		/// </summary>
		private static readonly string MobilizerTemplateFile = "mobilizerTemplate.zmd";
		private static readonly string SubPathFormat = "{0}\\{1}";

		/// <summary>
		/// META- Data collection based on version
		/// </summary>
		public class Metadata
		{
			/// <summary>
			/// Template version.
			/// </summary>
			private string m_Version = String.Empty;

            /// <summary>
            /// Constructs a new instance of Metadata class.
            /// </summary>
            public Metadata()
            {
				// XmlSerializer needs this parameterless constructor; it then assigns version
				// through the setter, which does no validation.
				m_Version = ThreeKOKnowledgeObject.CurrentDataVersion;
            }

            /// <summary>
            /// Constructs a new instance of Metadata class.
            /// </summary>
            /// <param name="version">Version information of the given 
            /// XML data format.</param>
            public Metadata(string version)
            {
                // Null or empty versions are rejected when parsing; only this constructor checks.
                Precondition.Check(
                    ((version != null) 
                    && (version.Length > 0)),
                    "Template.Metadata: version information is invalid.");

                m_Version = version;
            }

            /// <summary>
            /// Holds version information of the template.
            /// </summary>
            [XmlAttribute()]
            public string version
            {
                get
                {
                    return m_Version;
                }
				set
				{
					m_Version = value;
				}
            }
        }

		/// <summary>
		/// Viewport color components.
		/// </summary>
		public struct Color
		{
			/// <summary>
			/// Each component is written as an R, G or B attribute of the ViewportColor element,
			/// the same attributes ParseViewportColor reads back.
			/// </summary>
			[XmlAttribute()]
			public byte R;
			[XmlAttribute()]
			public byte G;
			[XmlAttribute()]
			public byte B;
		}
		
		// Constructs an instance of the Template class.
		public Template()
        {
		}

		// Callout Metadata
		[XmlElement(ElementName="metadata", Namespace=Template.TEMPLATE_NAMESPACE_URI)]
		[Browsable(false)]
		public Metadata CalloutMetadata
		{
			// Serialized as the metadata element that CaptureCurrentlyLoadedVersion reads on load;
			// the save methods overwrite it with the current data version.
			get
			{
				return m_Metadata;
			}
			set
			{
				m_Metadata = value;
			}
		}

		/// <summary>
		/// Enables read/write access to the viewport settings.
		/// </summary>
		[XmlElement(Namespace=Template.TEMPLATE_NAMESPACE_URI)]
		[Browsable(false)]
		public Color ViewportColor
		{
			// Color is a struct, so the getter returns a copy; change the color by assigning a
			// whole value.
			get
			{
				return m_ViewportColor;
			}
			set
			{
				// Copies the components one by one into the backing field; m_BackgroundColor is
				// not updated by this setter.
				m_ViewportColor.R = value.R;
				m_ViewportColor.G = value.G;
				m_ViewportColor.B = value.B;
			}
		}

		/// <summary>
		/// Enables read/write access to the Effect settings.
		/// </summary>
		[XmlElement(Namespace=Template.TEMPLATE_NAMESPACE_URI)]
		public VisualEffect Effect
		{
			get
			{
				return m_Effect;
			}
			set
			{
				m_Effect = value;
			}
        }
		
		/// <summary>
		/// Enables read/write access to the ToolbarButtons.
		/// </summary>
		[XmlArrayItem(IsNullable = false, Namespace = Template.TEMPLATE_NAMESPACE_URI)]
		[Browsable(false)]
		public ToolbarButton[] ToolbarButtons
		{
			get
			{
				return m_ToolbarButtons;
			}
			set
			{
				m_ToolbarButtons = value;
			}
		}

		/// <summary>
		/// Enables read/write access to the Panels.
		/// </summary>
		[XmlArrayItem(Namespace=Template.TEMPLATE_NAMESPACE_URI)]
		[ReadOnly(true)]
		[Description("Set the properties of the explorer panels.")]
		[Browsable(false)]
		public Panel[] Panels
		{
			get
			{
				return m_Panels;
			}
			set
			{
				m_Panels = value;
			}
		}

		/// <summary>
		/// Enables read/write access to the Modes.
		/// </summary>
		[XmlArrayItem(Namespace=Template.TEMPLATE_NAMESPACE_URI)]
		[Browsable(false)]
		public Mode[] Modes
		{
			get
			{
				return m_Modes;
			}
			set
			{
				m_Modes = value;
			}
		}

		/// <summary>
		/// Enables read/write access to the Zoom.
		/// </summary>
		[XmlElement(Namespace=Template.TEMPLATE_NAMESPACE_URI)]
		public ZoomSettings Zooms
		{
			get
			{
				return m_Zooms;
			}
			set
			{
				m_Zooms = value;
			}
		}
		
		/// <summary>
		/// Enables read/write access to the DisplaySettings element.
		/// </summary>
		[XmlElement(ElementName = "DisplaySettings",
			   Namespace = Template.TEMPLATE_NAMESPACE_URI)]
		public DisplaySettings DisplaySettings
		{
			// The field starts non-null and the setter refuses null, so the invariant holds unless
			// reflection bypasses the setter.
			get
			{
				Invariant.ObjectNotNull(m_DisplaySettings, "m_DisplaySettings");
				return m_DisplaySettings;
			}
			set
			{
				Precondition.ArgumentNotNull(value, "value");
				m_DisplaySettings = value;
			}
		}
		
		/// <summary>
		/// Enables read/write access to the Active Mode.
		/// </summary>
		[XmlElement(ElementName = "ActiveMode",
         Namespace = Template.TEMPLATE_NAMESPACE_URI)]
		[Browsable(false)]
         public ActiveMode ActiveMode
		{
			get
			{
				return m_ActiveMode;
			}
			set
			{
				// The cached name is copied when the object is assigned, so later edits to that
				// object's ModeName do not reach ActiveModeName. Assigning null caches "none".
				m_ActiveMode = value;
				if(value == null)
				{
					m_ActiveModeName = "none";
				}
				else
				{
					m_ActiveModeName = m_ActiveMode.ModeName;
				}
			}
		}

		[XmlIgnore]
		public string ActiveModeName
		{
			get
			{
				// Uses the cached name when one exists, otherwise the first slot of
				// GetVisibleModeNames. Because hidden modes leave null slots, modes [A hidden, B
				// visible] give "none" here, not "B".
				string activeModeName = String.Empty;
				if (m_ActiveModeName != null)
				{
					activeModeName = m_ActiveModeName;
				}
				else
				{
					string[] strArray = this.GetVisibleModeNames();
					if(strArray.GetValue(0) != null)
					{
						activeModeName = strArray.GetValue(0).ToString();	
					}
				    else
					{
						activeModeName = "none";	
					}
				}
				return activeModeName;
			}
			set
			{
				// Keeps the cached name and the ActiveMode object in step, creating the object if
				// needed so the name is also serialized.
				m_ActiveModeName = value;
				if (m_ActiveMode == null)
				{
					m_ActiveMode = new ActiveMode();
				}
				m_ActiveMode.ModeName = value;
			}
		}

		[XmlIgnore]
        [Browsable(false)]
        [Description("Set the visibility of Mobilizer splash screen when Mobilizer starts.")]
		public bool ShowSplashScreen
		{
			get
			{
				// Marked XmlIgnore, so it is not persisted; it starts as true for each instance.
				return m_ShowSplashScreen;
			}
			set
			{
				m_ShowSplashScreen = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the application has
		/// been set to display toolbars.
		/// </summary>
		[XmlIgnore]
        [Browsable(false)]
        [Description("Set the visibility of toolbars.")]
		public bool ShowToolbar
		{
			get
			{
				// Not persisted either; it starts as true for each instance.
				return m_ShowToolbars;
			}
			set
			{
				m_ShowToolbars = value;
			}
		}

		[XmlIgnore]
        public System.Drawing.Color ViewportBackgroundColor
		{
			get
			{
				// The three-argument FromArgb makes an opaque color, so ARGB (128,10,20,30) set
				// through the setter reads back as (255,10,20,30).
				return System.Drawing.Color.FromArgb(
					m_ViewportColor.R,
					m_ViewportColor.G,
					m_ViewportColor.B);
			}
			set
			{
				// The full color, alpha included, is kept in m_BackgroundColor, but only its RGB
				// parts reach m_ViewportColor, which is what gets saved and read back.
				m_BackgroundColor = value;

				// Update the viewport color.
				m_ViewportColor = new Color(); // Set to fresh color.
				m_ViewportColor.R = m_BackgroundColor.R;
				m_ViewportColor.G = m_BackgroundColor.G;
				m_ViewportColor.B = m_BackgroundColor.B;
			}
		}

		[XmlIgnore]
        [Browsable(false)]
        public static ToolButtonGroup SelectedGroup
		{
			get
			{
				// Static, so one selected group is shared by every Template; XmlSerializer does
				// not write static members.
				return m_SelectedGroup;
			}
			set
			{
				m_SelectedGroup = value;
			}
		}

		[XmlIgnore]
        [Browsable(false)]
        public static Template CurrentTemplate
		{
			get
			{
				// Static slot for the template in use; reading or saving a template does not
				// assign it.
				return m_Template;
			}
			set
			{
				m_Template = value;
			}
		}

		/// <summary>
		/// Enables read/write access to the AutoScale flag.
		/// </summary>
		[XmlElement(ElementName = "AutoScale",
			   Namespace = Template.TEMPLATE_NAMESPACE_URI)]
		public AutoScale AutoScale
		{
			get
			{
				// Recreates a default AutoScale when null was assigned, so the getter never
				// returns null even though the setter accepts it.
				if (m_AutoScale == null)
				{
					m_AutoScale = new AutoScale();
				}
				return m_AutoScale;
			}
			set
			{
				m_AutoScale = value;
			}
		}

		/// <summary>
		/// Enables read/write access to the ExcludedNodes element.
		/// </summary>
		[XmlElement(ElementName = "ExcludedNodes",
			   Namespace = Template.TEMPLATE_NAMESPACE_URI)]
		public ExcludedNodesElement ExcludedNodes
		{
			get
			{
				// The field starts non-null and the setter refuses null, matching DisplaySettings.
				Invariant.ObjectNotNull(m_ExcludedNodes, "m_ExcludedNodes");
				return m_ExcludedNodes;
			}
			set
			{
				Precondition.ArgumentNotNull(value, "value");
				m_ExcludedNodes = value;
			}
		}

		#region Prepare XML Transformers

        /// <summary>
        /// Version("1.0") gets one entry, the embedded stylesheet; "1.1" gets an empty list.
        /// Version("1.0.0") compares greater than 1.0 because its build field is 0 rather than
        /// undefined, so it also gets no transform.
        /// </summary>
        private static ArrayList PrepareTransformCollections(Version versionToBeLoaded)
        {
            Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            ArrayList transforms = new ArrayList();

            // Load 1_0 -> CurrentVersion transformation.
            if (versionToBeLoaded <= Template.Version1_0)
            {
                XPathDocument templateCurrentVersionTransformData
                    = new XPathDocument(
                    assembly.GetManifestResourceStream(
                    Template.TEMPLATE_TRANSFORM_STYLESHEET));
                transforms.Add(templateCurrentVersionTransformData);
            }

            return transforms;
        }

		#endregion Prepare XML Transformers


		#region Constants

		private const string TEMPLATEXML_PATH_IN_3KO = "\\mobilizerTemplate.xml";
		private const string TEMPLATE_CATEGORY_NAME = "Template";

		/// <summary>
		/// Manifest resource names inside this assembly, read through GetManifestResourceStream;
		/// renaming the resource files requires changing these.
		/// </summary>
		private const string TEMPLATE_SCHEMA_LOCATION = "RallaLia.PKM.MobilizerTemplate.Resources.Schemas.mobilizerTemplate.xsd";
		private const string TEMPLATE_TRANSFORM_STYLESHEET = "RallaLia.PKM.MobilizerTemplate.Resources.Schemas.mobilizerTemplate.xslt";

		private const string XPATH_DESCENDANT_STRING = "descendant::mobilizerTemplate:";
		/// <summary>
		/// Prefixes in XPath strings must match the prefix registered in the namespace managers
		/// built from TEMPLATE_NAMESPACE_PREFIX.
		/// </summary>
		private const string XPATH_CHILD_STRING = "child::mobilizerTemplate:";

		private const string TEMPLATE_NAMESPACE_PREFIX = "mobilizerTemplate";
		/// <summary>
		/// Used in the XmlRoot and XmlElement attributes as well as in SelectChildren and
		/// SelectDescendants; existing template files only parse while this URI matches theirs.
		/// </summary>
		private const string TEMPLATE_NAMESPACE_URI = "urn:rallalia:pkm:mobilizerTemplate";

		#endregion Constants
        
		#region Member Data
        
		// Viewport settings.
        private System.Drawing.Color m_BackgroundColor = new System.Drawing.Color();

		/// <summary>
		/// Defaults to R=G=B=0 when the document has no ViewportColor element.
		/// </summary>
		private Color m_ViewportColor;
		private Mode[] m_Modes;
		private Panel[] m_Panels;
		private VisualEffect m_Effect;
		private ZoomSettings m_Zooms;
        private ActiveMode m_ActiveMode;
		/// <summary>
		/// Null means no name has been set, which makes ActiveModeName fall back to the first
		/// visible mode.
		/// </summary>
		private string m_ActiveModeName;
		private Metadata m_Metadata;
		private ToolbarButton[] m_ToolbarButtons;
                
		/// <summary>
		/// Flag indicating whether to display Mobilizer splash screen.
		/// </summary>
		private bool m_ShowSplashScreen = true;
		/// <summary>
		/// Flag indicating whether to display toolbars.
		/// </summary>
		private bool m_ShowToolbars = true;

		/// <summary>
		/// Display settings object.
		/// </summary>
		private DisplaySettings m_DisplaySettings = new DisplaySettings();

		/// <summary>
		/// Auto scale element.
		/// </summary>
		private AutoScale m_AutoScale = new AutoScale();

		/// <summary>
		/// Excluded nodes element.
		/// </summary>
		private ExcludedNodesElement m_ExcludedNodes = new ExcludedNodesElement();

		#endregion Member Data

	}
}
