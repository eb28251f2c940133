/*
 * Builds the HTML-resource step of a SCORM 2004 wizard, turning the page's controls into metadata
 * objects and back. The wizard asks IsDataValid first, then ProvideResourceData to get a new
 * SCOResourceMetadata from the life cycle, technical, meta-metadata, rights and general controls,
 * and ProvideManifestData to copy the two organization boxes into the inherited m_ManifestData.
 * The Save As button runs the same validate-then-build path and writes the result with
 * XmlSerializer. The Load button reads such a file back and pushes it into the controls through
 * PopulateFields. The controls themselves are the only shared state, so whatever a template load
 * leaves in them is what the next build reads.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using System.Diagnostics;

using RallaLia.PKM.SCORM.Resources;
using RallaLia.PKM.SCORM.DataClasses.ManifestClasses;
using RallaLia.PKM.SCORM.DataClasses.MetadataClasses;
using RallaLia.PKM.SCORM.DataClasses.MetadataClasses.Scorm2004;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.SCORM.UserInterface.Dialogs
{
	/// <summary>
	/// Wizard page that collects life cycle, technical, rights and general metadata for one HTML
	/// resource. The fields can be saved to, or filled from, an XML template of
	/// SCOResourceMetadata.
	/// </summary>
	internal class SCORM2004HTMLMetadataPage : BaseSCORMWizardPage
	{ 
	    /// <summary>
	    /// Returned unchanged by the Caption override and shown by the wizard as this step's title.
	    /// </summary>
	    private const string        CAPTION = "SCORM 2004 Wizard Step 1 - HTML" ;

		private System.Windows.Forms.GroupBox		m_GeneralGroupBox;
		private System.Windows.Forms.TextBox		m_GeneralKeywordTextBox;
		private System.Windows.Forms.TextBox		m_GeneralDescriptionTextBox;
		private System.Windows.Forms.TextBox		m_GeneralEntryTextBox;
		private System.Windows.Forms.TextBox		m_GeneralTitleTextBox;
		private System.Windows.Forms.Label			m_GeneralTitleLabel;
		private System.Windows.Forms.Label			m_GeneralEntryLabel;
		private System.Windows.Forms.Label			m_GeneralDescriptionLabel;
		private System.Windows.Forms.Label			m_GeneralKeywordLabel;
		private System.Windows.Forms.CheckBox		m_PaymentRequiredCheckBox;
		private System.Windows.Forms.CheckBox		m_CopyrightsCheckBox;
		private System.Windows.Forms.TextBox		m_MetadataSchemeTextBox;
		private System.Windows.Forms.TextBox		m_OrganizationItemTextBox;
		private System.Windows.Forms.TextBox		m_OrganizationTextBox;
		private System.Windows.Forms.Label			m_MetadataSchemeLabel;
		private System.Windows.Forms.Label			m_OrganizationItemLabel;
		private System.Windows.Forms.Label			m_OrganizationLabel;
		private System.Windows.Forms.Label			m_StepDescriptionLabel;
		private System.Windows.Forms.GroupBox		m_MetadataTemplateGroupBox;
		/// <summary>
		/// Disabled in the designer, so its text changes only after a template loads or saves.
		/// </summary>
		private System.Windows.Forms.TextBox		m_MetadataTemplatePathTextBox;
		/// <summary>
		/// Despite its name this is a Label, placed left of the template path box and showing the
		/// text Path.
		/// </summary>
		private System.Windows.Forms.Label			m_MetadataTempletePathTextBox;
		private System.Windows.Forms.Button		    m_MetadataTemplateLoadButton;
		private System.Windows.Forms.Button		    m_MetadataTemplateSaveAsButton;
		private System.Windows.Forms.GroupBox		m_LifeCycleGroupBox;
		private System.Windows.Forms.TextBox		m_LifeCycleVersionTextBox;
		private System.Windows.Forms.Label			m_LifeCycleVersionLabel;
		private System.Windows.Forms.Label			m_LifeCycleStatusLabel;
		private System.Windows.Forms.GroupBox		m_TechnicalGroupBox;
		private System.Windows.Forms.TextBox		m_TechnicalLocationTextBox;
		private System.Windows.Forms.TextBox		m_TechnicalFormatTextBox;
		private System.Windows.Forms.Label			m_TechnicalFormatLabel;
		private System.Windows.Forms.Label			m_TechnicalLocationLabel;
		private System.Windows.Forms.Label          m_LifeCycleStatusAsterikLabel;
		private System.Windows.Forms.Label          m_TechnicalFormatAsterikLabel;
		private System.Windows.Forms.Label			m_MetadataSchemeAsterikLabel;
		private System.Windows.Forms.Label          m_GeneralTitleAsterikLabel;
        private System.Windows.Forms.Label          m_GeneralEntryAsterikLabel;
        private System.Windows.Forms.Label          m_GeneralDescriptionAsterikLabel;
        private System.Windows.Forms.Label          m_GeneralKeywordAsterikLabel;
        private System.Windows.Forms.Label          m_LifeCycleVersionAsterikLabel;
        /// <summary>
        /// Set to DropDownList in the designer with the items Draft, Final, Revised and
        /// Unavailable. ProvideResourceData stores the chosen text in lower case, so Final is saved
        /// as final, and PopulateFields assigns the stored value back to Text.
        /// </summary>
        private System.Windows.Forms.ComboBox       m_LifeCycleStatusComboBox;
		/// <summary>
		/// Stays null unless designer components are added to it. Dispose therefore checks for null
		/// before disposing it.
		/// </summary>
		private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Label AsteriskDescriptionLabel;
		private System.Windows.Forms.Label AsteriskDescriptionAskeriskLabel;
        private Label label1;
        /// <summary>
        /// Holds the folder picked through the Browse button. It starts empty and is read back
        /// through CustomContentDirectory.
        /// </summary>
        private TextBox m_CustomContentDirectory;
        private GroupBox groupBox1;
        private Button m_BrowseCustom;

	  
        #region Public Properties

        /// <summary>
        /// Fixed for this page type. It returns the CAPTION constant on every read.
        /// </summary>
        public override string Caption
        {
            get
            {
                return CAPTION;
            }
        }

        /// <summary>
        /// Returns the live, untrimmed text of the box. Nothing here checks it, so callers get
        /// whatever is currently typed, including an empty string.
        /// </summary>
        public string GeneralTitleFieldText
        {
            get
            {
                return m_GeneralTitleTextBox.Text;
            }
        }

        public string GeneralEntryFieldText
        {
            get
            {
                return m_GeneralEntryTextBox.Text;
            }
        }

        public string GeneralDescriptionFieldText
        {
            get
            {
                return m_GeneralDescriptionTextBox.Text;
            }
        }

        public string GeneralKeywordFieldText
        {
            get
            {
                return m_GeneralKeywordTextBox.Text;
            }
        }

        /// <summary>
        /// Empty until the user confirms a folder in OnCustomContentBrowseClicked. A cancelled
        /// dialog keeps the earlier value.
        /// </summary>
        public string CustomContentDirectory
        {
            get
            {
                return m_CustomContentDirectory.Text;
            }
        }

	    /// <summary>
	    /// Text shown by the wizard when IsDataValid returns false. It is looked up from resources
	    /// on each read.
	    /// </summary>
	    public override string InvalidDataErrorMessage
        {
            get
            {
                return SCORMResourceManager.GetString("INPUT_DATA_INVALID_ERROR");
            }
        }

	    #endregion

	    /// <summary>
	    /// Created together with the page. IsDataValid builds its own local list instead, and
	    /// Dispose clears this one and sets it to null.
	    /// </summary>
	    private RallaLia.PKM.SCORM.UserInterface.Dialogs.ControlCollection m_ControlsToBeValidated = new RallaLia.PKM.SCORM.UserInterface.Dialogs.ControlCollection();

		/// <summary>
		/// InitializeComponent creates every control and wires the three Click handlers. It must
		/// run before any property or method here, since they all read the controls.
		/// </summary>
		public SCORM2004HTMLMetadataPage()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

        /// <summary>
        /// Creates the data that will be used by the IMSManifestGenerator.
        /// </summary>
        /// <returns>an instance of <see cref="ManifestData"/> class containing the data that was populated by the user and will be used by the IMSManifestGenerator.</returns>
        public override ManifestData ProvideManifestData()
        {        
            // Organization and organization item go to the manifest data, not to the resource
            // metadata. They are therefore neither saved in nor loaded from templates, and are not
            // checked by IsDataValid.
            m_ManifestData.Organization = m_OrganizationTextBox.Text;
            m_ManifestData.OrganizationItem = m_OrganizationItemTextBox.Text;
      
            Postcondition.Check(m_ManifestData != null, "BaseSCORMWizardPage.ProvideResourceData: The manifestData cannot be null.");
            // String equality compares values, so this confirms both boxes were copied exactly as
            // typed.
            Postcondition.Check(((m_ManifestData.Organization == m_OrganizationTextBox.Text) && (m_ManifestData.OrganizationItem == m_OrganizationItemTextBox.Text)), "BaseSCORMWizardPage.ProvideResourceData: The manifestData must be set correctly.");  

            // The same inherited instance is returned on each call, so calling again overwrites
            // these two fields and creates no new object.
            return m_ManifestData;
        }

        /// <summary>
        /// Determines whether the data populated by the user is valid.
        /// </summary>
        /// <returns><b>true</b> if the user data is valid, <b>false</b> otherwise.</returns>
        /// <remarks>The validation disables the Next and Finish buttons in the parent wizard and displays an error message to the user.</remarks>
        public override bool IsDataValid()
        {
			// A new list is built on every call, so validation always reflects the current set of
			// mandatory controls.
			RallaLia.PKM.SCORM.UserInterface.Dialogs.ControlCollection controlsSortedList = GetControlsForEmptyStringValidation();
            
            bool isValid = ValidateForEmptyFields(controlsSortedList);
            // The list is local to this call and is emptied once the result is known.
            controlsSortedList.Clear();
            // The result covers only the eight controls listed by
            // GetControlsForEmptyStringValidation.
            return isValid;
        }

        /// <summary>
        /// Shows the SCORM2004HTMLMetadataPage. Determines which controls should be enabled/disabled.
        /// </summary>
        /// <param name="previousPage">The preceeding page in the Wizard sequence.</param>
        public override void Show(BaseSCORMWizardPage previousPage)
        {
			// The previous page is not consulted. Every control keeps its designer state.
			base.Show();				
        }
        
        /// <summary>
        /// Creates a subclass of <see cref="BaseResourceMetadata"/> depending on the SCORM type.
        /// </summary>
        /// <returns>The resource metadata created from the user input for a certain content type.</returns>
        public override BaseResourceMetadata ProvideResourceData()
		{
			// Callers must have valid input first. The mandatory fields below are assumed
			// non-empty.
			Precondition.Check(IsDataValid(),  "SCORM2004HTMLMetadata.ProvideResourceData: The user input data is invalid");
			// A new object is built on every call, so later edits on the page do not change
			// metadata handed out earlier.
			SCOResourceMetadata resourceData = new SCOResourceMetadata();

			// Set LifeCycle
			LifeCycle lifeCycle = new LifeCycle();

			// Version is required by validation, so the wrapper always gets non-empty text here.
			lifeCycle.Version = CreateComplexStringMetadata(this.m_LifeCycleVersionTextBox.Text);
			// The combo text is lower-cased before wrapping, for example Revised becomes revised.
			// The source and language strings come from resources, so every call uses the same
			// two.
			lifeCycle.Status = Create2004VocabularyWrapperMetadata(
				SCORMResourceManager.GetString("DEFAULT_SOURCE_ELEMENT_TEXT"),
				this.m_LifeCycleStatusComboBox.Text.ToLower(),
				SCORMResourceManager.GetString("X_NONE_LANG_STRING"));
      
			resourceData.LifeCycle = lifeCycle;
		
			// Set Technical
			Technical technical = new Technical();
			// Copied exactly as typed. IsDataValid has already required this box to be filled.
			technical.Format = m_TechnicalFormatTextBox.Text;
			// Location is optional. When the box is empty the property stays unset, so a saved
			// template carries no location. Loading such a template leaves the current box text
			// untouched.
			if (!IsNullOrEmpty(m_TechnicalLocationTextBox.Text))
			{
				technical.Location = m_TechnicalLocationTextBox.Text;
			}

			resourceData.Technical = technical;

			// Set MetaMetadata
			ArrayList arrayList = new ArrayList();
			// Only one metadata scheme is stored. PopulateFields reads back only element 0.
			arrayList.Add(this.m_MetadataSchemeTextBox.Text);
			resourceData.MetaMetadata = arrayList;

			// Set Rights
			Rights rights = new Rights();
			// Checkbox states become the yes/no strings that PopulateFields later accepts. No
			// other values are produced here.
			rights.CopyrightAndOtherRestrictions = Create2004VocabularyWrapperMetadata(
				SCORMResourceManager.GetString("DEFAULT_SOURCE_ELEMENT_TEXT"),
				ConvertBooleanToYesNoString(this.m_CopyrightsCheckBox.Checked),
				SCORMResourceManager.GetString("X_NONE_LANG_STRING"));

			rights.UsePaymentRequired = Create2004VocabularyWrapperMetadata(
				SCORMResourceManager.GetString("DEFAULT_SOURCE_ELEMENT_TEXT"),
				ConvertBooleanToYesNoString(this.m_PaymentRequiredCheckBox.Checked),
				SCORMResourceManager.GetString("X_NONE_LANG_STRING"));


			resourceData.Rights = rights;

			// Set General
			General general = new General();
			// Title and Description are always written, since validation requires both.
			general.Title = CreateComplexStringMetadata(m_GeneralTitleTextBox.Text);
						
			// The catalog entry object is created only for non-empty text, so the Entry property
			// is never an empty string.
			if (!IsNullOrEmpty(m_GeneralEntryTextBox.Text))
			{
				// The wrapper object exists only for non-empty text, so a saved template without
				// an entry has no catalog entry element at all.
				CatalogEntry generalCatalogEntry = new CatalogEntry();
				generalCatalogEntry.Entry = m_GeneralEntryTextBox.Text;
				general.GeneralCatalogEntry = generalCatalogEntry;
			}
			
			// Wrapped the same way as Title, through the shared helper.
			general.Description = CreateComplexStringMetadata(m_GeneralDescriptionTextBox.Text);

			// Keyword is written only when there is text, matching the null check in
			// PopulateFields.
			if (!IsNullOrEmpty(m_GeneralKeywordTextBox.Text))
			{
				general.Keyword = CreateComplexStringMetadata(m_GeneralKeywordTextBox.Text);
			}	

			resourceData.General = general;

			// Checked after all four sections are attached to the new object, just before it is
			// returned.
			Postcondition.Check(resourceData != null, "BaseSCORMWizardPage.ProvideResourceData: The metadata cannot be null.");
			return resourceData;
		}

        /// <summary>
        /// Populates the develeopr input data from the <paramref name="metadata"/> to the GUI.
        /// </summary>
        /// <param name="metadata">A subclass of <see cref="BaseResourceMetadata"/> containing the metadata that was populated by the developer for a certain SCORM content type.</param>
	    protected override void PopulateFields(BaseResourceMetadata metadata)
		{
			// A null argument is rejected before the type check below is reached.
			Precondition.Check(metadata != null, "SCORM2004HTMLMetadataPage.PopulateFields: The metadata parameter cannot be null.");
			// Only SCOResourceMetadata is accepted. Any other subclass fails the precondition
			// before any field changes.
			Precondition.Check(metadata is SCOResourceMetadata, "SCORM2004HTMLMetadataPage.PopulateFields: The metadata parameter is not the correct type.");

			// The type check above means this cast cannot yield null.
			SCOResourceMetadata resourceMetadata = metadata as SCOResourceMetadata;

			//Set LifeCycle
			LifeCycle lifeCycle = resourceMetadata.LifeCycle;
			if (lifeCycle != null)
			{
				// A template that has a LifeCycle element must also carry Version and Status. This
				// line reads both without a null check.
				this.m_LifeCycleVersionTextBox.Text = lifeCycle.Version.Text;
				this.m_LifeCycleStatusComboBox.Text = lifeCycle.Status.Value;
			}

			//Set Technical
			Technical technical = resourceMetadata.Technical;				
			if(technical != null)
			{
				// Format is assigned directly. A template without a format sets this property to
				// null, which a WinForms TextBox shows as an empty box.
				m_TechnicalFormatTextBox.Text = technical.Format;
				if (technical.Location != null)
				{
					m_TechnicalLocationTextBox.Text = technical.Location;
				}
			}

			//Set MetaMetadata
			ArrayList metaMetadatas = resourceMetadata.MetaMetadata;		
			if(metaMetadatas != null && metaMetadatas.Count>0)
			{
				// Only element 0 is read and the rest are ignored. An element that is not a string
				// gives null through as, which empties the box.
				m_MetadataSchemeTextBox.Text = metaMetadatas[0] as string;
			}

			//Set Rights
			Rights rights = resourceMetadata.Rights;				
			if(rights != null)
			{
				// Value is read without a null check, so a Rights element must carry this field.
				string copyrightAndOtherRestrictions = 
					rights.CopyrightAndOtherRestrictions.Value;
				// The comparison is an exact, case-sensitive match against the two resource
				// strings. Any other value throws. Life cycle, technical and metadata scheme
				// fields have already been applied by then, and the load handler reports the
				// exception as an invalid template.
				if (copyrightAndOtherRestrictions != SCORMResourceManager.GetString("YES_STRING") && copyrightAndOtherRestrictions != SCORMResourceManager.GetString("NO_STRING"))
				{
					throw new ArgumentException("The copyright value can only be yes or no");
				}
				m_CopyrightsCheckBox.Checked = ConvertYesNoStringToBoolean(
					copyrightAndOtherRestrictions);

				string costValue = rights.UsePaymentRequired.Value;
				if (costValue != SCORMResourceManager.GetString("YES_STRING") && costValue != SCORMResourceManager.GetString("NO_STRING"))
				{
					throw new ArgumentException("The cost value can only be yes or no");
				}
				m_PaymentRequiredCheckBox.Checked = ConvertYesNoStringToBoolean(
					costValue);					
			}

			//Set General
			General general = resourceMetadata.General;
			if (general != null)
			{
				// When General is present, Title and Description are read without a null check.
				// Catalog entry and keyword may be absent, and their text boxes are then left as
				// they were.
				m_GeneralTitleTextBox.Text = general.Title.Text;

				if ((general.GeneralCatalogEntry != null) && (general.GeneralCatalogEntry.Entry != null))
				{
					m_GeneralEntryTextBox.Text = general.GeneralCatalogEntry.Entry;
				}

				m_GeneralDescriptionTextBox.Text = general.Description.Text;

				if (general.Keyword != null)
				{
					m_GeneralKeywordTextBox.Text = general.Keyword.Text;
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
		    // Managed components are released only on an explicit Dispose, not during
		    // finalization.
		    if(disposing)
		    {
			if(components != null)
            {
                components.Dispose();
            }
		    }

		    // The validation list is released whether or not disposing is true, before the base
		    // class disposes the controls.
		    if(m_ControlsToBeValidated != null)
		    {
		        m_ControlsToBeValidated.Clear();
		        m_ControlsToBeValidated = null;
		    }

			// Runs last, so the base class releases the controls only after this page's own
			// cleanup.
			base.Dispose(disposing);
		}

        /// <summary>
        /// Gets the controls that should be validated for empty string.
        /// </summary>
        /// <returns>A Collection containing the controls that should be validated.</returns>
	    private RallaLia.PKM.SCORM.UserInterface.Dialogs.ControlCollection GetControlsForEmptyStringValidation()
		{
		    // These are the fields marked with an asterisk on the page. Location, organization,
		    // organization item and both checkboxes may be left empty.
		    RallaLia.PKM.SCORM.UserInterface.Dialogs.ControlCollection controlsToBeValidated = new RallaLia.PKM.SCORM.UserInterface.Dialogs.ControlCollection();
		    // Eight controls are listed. Each matches a field marked with an asterisk in the
		    // designer, so adding a mandatory field means adding it here and adding its asterisk
		    // label.
		    controlsToBeValidated.Add(this.m_LifeCycleVersionTextBox);
		    controlsToBeValidated.Add(m_LifeCycleStatusComboBox);
		    controlsToBeValidated.Add(m_TechnicalFormatTextBox);
		    controlsToBeValidated.Add(m_MetadataSchemeTextBox);
		    controlsToBeValidated.Add(this.m_GeneralTitleTextBox);
		    controlsToBeValidated.Add(m_GeneralEntryTextBox);
		    controlsToBeValidated.Add(m_GeneralDescriptionTextBox);
		    controlsToBeValidated.Add(m_GeneralKeywordTextBox);

		    // A new collection is returned on each call. IsDataValid clears it once it has the
		    // result.
		    return controlsToBeValidated;
		}

        #region Event Handlers

        /// <summary>
        /// Loads a template in three steps: pick the file, deserialize it, then copy its values
        /// into the controls. The using block disposes the dialog even when loading fails.
        /// </summary>
        private void m_MetadataTemplateLoadButton_Click(object sender, System.EventArgs e)
		{
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                // Extension and filter come from the same resource keys as the Save As dialog, so
                // both dialogs offer the same file types.
                dialog.DefaultExt = SCORMResourceManager.GetString("XML_DEFAULT_EXTENSION_STRING");
                dialog.Filter = SCORMResourceManager.GetString("TEMPLTE_DIALOG_FILTER_STRING");
                dialog.Title = "Load";
            
                if (dialog.ShowDialog() == DialogResult.OK) 
                {
                    SCOResourceMetadata metadata = null;					
                    // The serializer is fixed to SCOResourceMetadata, so only files with that root
                    // element deserialize.
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(SCOResourceMetadata));
                    System.IO.Stream stream = null;

                    try
                    {
                        stream = File.OpenRead(dialog.FileName);
                        // XmlSerializer reports malformed or mismatched XML as
                        // InvalidOperationException, caught below. The result is
                        // SCOResourceMetadata only, so templates are expected to hold that type.
                        metadata = xmlSerializer.Deserialize(stream) as SCOResourceMetadata;

                        // as gives null whenever the deserialized object is not a
                        // SCOResourceMetadata. That case is reported as an invalid template and no
                        // field changes.
                        if(metadata != null)
                        {
                            // PopulateFields may throw ArgumentException for a bad rights value.
                            // Control then jumps to the catch below, so the path box is not
                            // updated, although fields written before the throw keep their new
                            // values.
                            PopulateFields(metadata);

                        }
                        else 
                        {
                            this.DisplayErrorMessageBox(SCORMResourceManager.GetString("ERROR_INVALID_TEMPLATE"));
                        }                       
                        
                        // The path is shown whenever the file opened and parsed, even when no
                        // metadata came back.
                        this.m_MetadataTemplatePathTextBox.Text = dialog.FileName;
                    }
                    catch(UnauthorizedAccessException)
                    {
                        // Shown when the file cannot be opened for reading because access is
                        // denied.
                        DisplayErrorMessageBox(SCORMResourceManager.GetString("ERROR_NO_PERMISSION"));
                    }
                    catch (ArgumentException)
                    {
                        // Covers the yes/no checks in PopulateFields and argument errors from
                        // opening the file.
                        DisplayErrorMessageBox(SCORMResourceManager.GetString("ERROR_INVALID_TEMPLATE"));
                    }
                    catch (InvalidOperationException)
                    {
                        DisplayErrorMessageBox(SCORMResourceManager.GetString("ERROR_INVALID_TEMPLATE"));
                    }
                    finally
                    {
                        // The stream is closed on every path, including after a caught exception.
                        if (stream != null)
                        {
                            stream.Close();
                        }
                    }
                }
			}
		}

		private void m_MetadataTemplateSaveAsButton_Click(object sender, System.EventArgs e)
		{
			// Nothing is written unless all mandatory fields are filled. Otherwise the standard
			// invalid-data message is shown and no dialog opens.
			if (this.IsDataValid())
			{
			    // The dialog is disposed when the block ends, whether or not a file was written.
			    using (SaveFileDialog dialog = new SaveFileDialog())
			    {
			        // CheckFileExists is false, so a new file name can be typed.
			        dialog.CheckFileExists = false;
			        dialog.DefaultExt = SCORMResourceManager.GetString("XML_DEFAULT_EXTENSION_STRING");
			        dialog.Filter = SCORMResourceManager.GetString("TEMPLTE_DIALOG_FILTER_STRING");
			        dialog.Title = "Save As";
            
			        // Passing this makes the page the owner of the dialog.
			        if (dialog.ShowDialog(this) == DialogResult.OK) 
			        {
			            // ProvideResourceData checks IsDataValid again as a precondition. The
			            // check above means that precondition holds here.
			            BaseResourceMetadata metadata = ProvideResourceData();

                        // The serializer is built from the runtime type of the metadata. The file
                        // therefore keeps the root element that the loader's SCOResourceMetadata
                        // serializer expects.
                        XmlSerializer serializer = new XmlSerializer (metadata.GetType());
			            Stream stream = null;

			            try
			            {
			                // FileMode.Create truncates an existing file of the same name. The
			                // overwrite prompt of the dialog is the only guard.
			                stream = new FileStream(dialog.FileName,FileMode.Create);
			                // The path box is updated only when serialization finishes without an
			                // exception.
			                serializer.Serialize (stream, metadata);        
			                m_MetadataTemplatePathTextBox.Text = dialog.FileName;                     
			            }
			            catch (System.Security.SecurityException)
			            {
			                // Security, access and general I/O failures all show the same
			                // permission message, so a locked file or a full disk also appears as
			                // a permission error.
			                DisplayErrorMessageBox(SCORMResourceManager.GetString("ERROR_NO_PERMISSION"));
			            }
			            catch (UnauthorizedAccessException)
			            {
			                DisplayErrorMessageBox(SCORMResourceManager.GetString("ERROR_NO_PERMISSION"));
			            }
			            catch (IOException)
			            {
			                DisplayErrorMessageBox(SCORMResourceManager.GetString("ERROR_NO_PERMISSION"));
			            }
			            catch (InvalidOperationException ex)
			            {
			                // A serialization failure shows the exception's own message text, not
			                // a resource string.
			                this.DisplayErrorMessageBox(ex.Message);
			                Process.GetCurrentProcess().Close();
			            }
			            finally
			            {
			                // Closing in finally releases the file handle even when Serialize
			                // fails. Since FileMode.Create has already truncated the file, a
			                // failed save can leave it empty or partly written.
			                if (stream != null)
			                {
			                    stream.Close();
			                }
			            }
			        }
			    }
			}
			else
			{
				// Base-class helper, the same message path the wizard uses for invalid input.
				DisplayDataInvalidMessageBox();
			}
		}

        #endregion

        /// <summary>
        /// Lets the user choose the custom content folder. Cancelling the dialog leaves the current
        /// path as it is.
        /// </summary>
        private void OnCustomContentBrowseClicked(object sender, EventArgs e)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            // Only an existing folder can be chosen. Browsing starts in the user's Documents
            // folder, not at the last chosen path.
            dlg.ShowNewFolderButton = false;
            // SpecialFolder.Personal is the user's Documents folder.
            dlg.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The text box is disabled in the designer, so this dialog is the only way to set
                // the custom content directory.
                m_CustomContentDirectory.Text = dlg.SelectedPath;
            }
        }
        #region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            this.m_GeneralGroupBox = new System.Windows.Forms.GroupBox();
            this.m_GeneralKeywordTextBox = new System.Windows.Forms.TextBox();
            this.m_GeneralDescriptionTextBox = new System.Windows.Forms.TextBox();
            this.m_GeneralEntryTextBox = new System.Windows.Forms.TextBox();
            this.m_GeneralTitleTextBox = new System.Windows.Forms.TextBox();
            this.m_GeneralTitleLabel = new System.Windows.Forms.Label();
            this.m_GeneralEntryLabel = new System.Windows.Forms.Label();
            this.m_GeneralDescriptionLabel = new System.Windows.Forms.Label();
            this.m_GeneralKeywordLabel = new System.Windows.Forms.Label();
            this.m_GeneralEntryAsterikLabel = new System.Windows.Forms.Label();
            this.m_GeneralDescriptionAsterikLabel = new System.Windows.Forms.Label();
            this.m_GeneralKeywordAsterikLabel = new System.Windows.Forms.Label();
            this.m_GeneralTitleAsterikLabel = new System.Windows.Forms.Label();
            this.m_PaymentRequiredCheckBox = new System.Windows.Forms.CheckBox();
            this.m_CopyrightsCheckBox = new System.Windows.Forms.CheckBox();
            this.m_MetadataSchemeTextBox = new System.Windows.Forms.TextBox();
            this.m_OrganizationItemTextBox = new System.Windows.Forms.TextBox();
            this.m_OrganizationTextBox = new System.Windows.Forms.TextBox();
            this.m_MetadataSchemeLabel = new System.Windows.Forms.Label();
            this.m_OrganizationItemLabel = new System.Windows.Forms.Label();
            this.m_OrganizationLabel = new System.Windows.Forms.Label();
            this.m_StepDescriptionLabel = new System.Windows.Forms.Label();
            this.m_MetadataTemplateGroupBox = new System.Windows.Forms.GroupBox();
            this.m_MetadataTemplatePathTextBox = new System.Windows.Forms.TextBox();
            this.m_MetadataTempletePathTextBox = new System.Windows.Forms.Label();
            this.m_MetadataTemplateLoadButton = new System.Windows.Forms.Button();
            this.m_MetadataTemplateSaveAsButton = new System.Windows.Forms.Button();
            this.m_LifeCycleGroupBox = new System.Windows.Forms.GroupBox();
            this.m_LifeCycleStatusComboBox = new System.Windows.Forms.ComboBox();
            this.m_LifeCycleVersionTextBox = new System.Windows.Forms.TextBox();
            this.m_LifeCycleVersionLabel = new System.Windows.Forms.Label();
            this.m_LifeCycleStatusLabel = new System.Windows.Forms.Label();
            this.m_LifeCycleStatusAsterikLabel = new System.Windows.Forms.Label();
            this.m_LifeCycleVersionAsterikLabel = new System.Windows.Forms.Label();
            this.m_TechnicalGroupBox = new System.Windows.Forms.GroupBox();
            this.m_TechnicalLocationTextBox = new System.Windows.Forms.TextBox();
            this.m_TechnicalFormatTextBox = new System.Windows.Forms.TextBox();
            this.m_TechnicalFormatLabel = new System.Windows.Forms.Label();
            this.m_TechnicalLocationLabel = new System.Windows.Forms.Label();
            this.m_TechnicalFormatAsterikLabel = new System.Windows.Forms.Label();
            this.m_MetadataSchemeAsterikLabel = new System.Windows.Forms.Label();
            this.AsteriskDescriptionLabel = new System.Windows.Forms.Label();
            this.AsteriskDescriptionAskeriskLabel = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_CustomContentDirectory = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_BrowseCustom = new System.Windows.Forms.Button();
            this.m_GeneralGroupBox.SuspendLayout();
            this.m_MetadataTemplateGroupBox.SuspendLayout();
            this.m_LifeCycleGroupBox.SuspendLayout();
            this.m_TechnicalGroupBox.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_GeneralGroupBox
            // 
            this.m_GeneralGroupBox.Controls.Add(this.m_GeneralKeywordTextBox);
            this.m_GeneralGroupBox.Controls.Add(this.m_GeneralDescriptionTextBox);
            this.m_GeneralGroupBox.Controls.Add(this.m_GeneralEntryTextBox);
            this.m_GeneralGroupBox.Controls.Add(this.m_GeneralTitleTextBox);
            this.m_GeneralGroupBox.Controls.Add(this.m_GeneralTitleLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_GeneralEntryLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_GeneralDescriptionLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_GeneralKeywordLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_GeneralEntryAsterikLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_GeneralDescriptionAsterikLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_GeneralKeywordAsterikLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_GeneralTitleAsterikLabel);
            this.m_GeneralGroupBox.Location = new System.Drawing.Point(8, 320);
            this.m_GeneralGroupBox.Name = "m_GeneralGroupBox";
            this.m_GeneralGroupBox.Size = new System.Drawing.Size(536, 104);
            this.m_GeneralGroupBox.TabIndex = 14;
            this.m_GeneralGroupBox.TabStop = false;
            this.m_GeneralGroupBox.Text = "General";
            // 
            // m_GeneralKeywordTextBox
            // 
            this.m_GeneralKeywordTextBox.Location = new System.Drawing.Point(184, 32);
            this.m_GeneralKeywordTextBox.Name = "m_GeneralKeywordTextBox";
            this.m_GeneralKeywordTextBox.Size = new System.Drawing.Size(152, 20);
            this.m_GeneralKeywordTextBox.TabIndex = 5;
            // 
            // m_GeneralDescriptionTextBox
            // 
            this.m_GeneralDescriptionTextBox.Location = new System.Drawing.Point(8, 72);
            this.m_GeneralDescriptionTextBox.Name = "m_GeneralDescriptionTextBox";
            this.m_GeneralDescriptionTextBox.Size = new System.Drawing.Size(328, 20);
            this.m_GeneralDescriptionTextBox.TabIndex = 11;
            // 
            // m_GeneralEntryTextBox
            // 
            this.m_GeneralEntryTextBox.Location = new System.Drawing.Point(360, 32);
            this.m_GeneralEntryTextBox.Name = "m_GeneralEntryTextBox";
            this.m_GeneralEntryTextBox.Size = new System.Drawing.Size(152, 20);
            this.m_GeneralEntryTextBox.TabIndex = 8;
            // 
            // m_GeneralTitleTextBox
            // 
            this.m_GeneralTitleTextBox.Location = new System.Drawing.Point(8, 32);
            this.m_GeneralTitleTextBox.Name = "m_GeneralTitleTextBox";
            this.m_GeneralTitleTextBox.Size = new System.Drawing.Size(152, 20);
            this.m_GeneralTitleTextBox.TabIndex = 2;
            // 
            // m_GeneralTitleLabel
            // 
            this.m_GeneralTitleLabel.Location = new System.Drawing.Point(24, 16);
            this.m_GeneralTitleLabel.Name = "m_GeneralTitleLabel";
            this.m_GeneralTitleLabel.Size = new System.Drawing.Size(100, 23);
            this.m_GeneralTitleLabel.TabIndex = 1;
            this.m_GeneralTitleLabel.Text = "Title";
            // 
            // m_GeneralEntryLabel
            // 
            this.m_GeneralEntryLabel.Location = new System.Drawing.Point(376, 16);
            this.m_GeneralEntryLabel.Name = "m_GeneralEntryLabel";
            this.m_GeneralEntryLabel.Size = new System.Drawing.Size(100, 23);
            this.m_GeneralEntryLabel.TabIndex = 7;
            this.m_GeneralEntryLabel.Text = "Identifier: Entry";
            // 
            // m_GeneralDescriptionLabel
            // 
            this.m_GeneralDescriptionLabel.Location = new System.Drawing.Point(24, 56);
            this.m_GeneralDescriptionLabel.Name = "m_GeneralDescriptionLabel";
            this.m_GeneralDescriptionLabel.Size = new System.Drawing.Size(100, 23);
            this.m_GeneralDescriptionLabel.TabIndex = 10;
            this.m_GeneralDescriptionLabel.Text = "Description";
            // 
            // m_GeneralKeywordLabel
            // 
            this.m_GeneralKeywordLabel.Location = new System.Drawing.Point(200, 16);
            this.m_GeneralKeywordLabel.Name = "m_GeneralKeywordLabel";
            this.m_GeneralKeywordLabel.Size = new System.Drawing.Size(100, 23);
            this.m_GeneralKeywordLabel.TabIndex = 4;
            this.m_GeneralKeywordLabel.Text = "Keyword";
            // 
            // m_GeneralEntryAsterikLabel
            // 
            this.m_GeneralEntryAsterikLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_GeneralEntryAsterikLabel.Location = new System.Drawing.Point(360, 16);
            this.m_GeneralEntryAsterikLabel.Name = "m_GeneralEntryAsterikLabel";
            this.m_GeneralEntryAsterikLabel.Size = new System.Drawing.Size(24, 23);
            this.m_GeneralEntryAsterikLabel.TabIndex = 6;
            this.m_GeneralEntryAsterikLabel.Text = "*";
            // 
            // m_GeneralDescriptionAsterikLabel
            // 
            this.m_GeneralDescriptionAsterikLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_GeneralDescriptionAsterikLabel.Location = new System.Drawing.Point(8, 56);
            this.m_GeneralDescriptionAsterikLabel.Name = "m_GeneralDescriptionAsterikLabel";
            this.m_GeneralDescriptionAsterikLabel.Size = new System.Drawing.Size(24, 23);
            this.m_GeneralDescriptionAsterikLabel.TabIndex = 9;
            this.m_GeneralDescriptionAsterikLabel.Text = "*";
            // 
            // m_GeneralKeywordAsterikLabel
            // 
            this.m_GeneralKeywordAsterikLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_GeneralKeywordAsterikLabel.Location = new System.Drawing.Point(184, 16);
            this.m_GeneralKeywordAsterikLabel.Name = "m_GeneralKeywordAsterikLabel";
            this.m_GeneralKeywordAsterikLabel.Size = new System.Drawing.Size(24, 23);
            this.m_GeneralKeywordAsterikLabel.TabIndex = 3;
            this.m_GeneralKeywordAsterikLabel.Text = "*";
            // 
            // m_GeneralTitleAsterikLabel
            // 
            this.m_GeneralTitleAsterikLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_GeneralTitleAsterikLabel.Location = new System.Drawing.Point(8, 16);
            this.m_GeneralTitleAsterikLabel.Name = "m_GeneralTitleAsterikLabel";
            this.m_GeneralTitleAsterikLabel.Size = new System.Drawing.Size(24, 23);
            this.m_GeneralTitleAsterikLabel.TabIndex = 0;
            this.m_GeneralTitleAsterikLabel.Text = "*";
            // 
            // m_PaymentRequiredCheckBox
            // 
            this.m_PaymentRequiredCheckBox.Location = new System.Drawing.Point(376, 272);
            this.m_PaymentRequiredCheckBox.Name = "m_PaymentRequiredCheckBox";
            this.m_PaymentRequiredCheckBox.Size = new System.Drawing.Size(152, 20);
            this.m_PaymentRequiredCheckBox.TabIndex = 12;
            this.m_PaymentRequiredCheckBox.Text = "Use Payment Required";
            // 
            // m_CopyrightsCheckBox
            // 
            this.m_CopyrightsCheckBox.Location = new System.Drawing.Point(376, 248);
            this.m_CopyrightsCheckBox.Name = "m_CopyrightsCheckBox";
            this.m_CopyrightsCheckBox.Size = new System.Drawing.Size(173, 20);
            this.m_CopyrightsCheckBox.TabIndex = 11;
            this.m_CopyrightsCheckBox.Text = "Copyrights or Restrictions";
            // 
            // m_MetadataSchemeTextBox
            // 
            this.m_MetadataSchemeTextBox.Location = new System.Drawing.Point(376, 216);
            this.m_MetadataSchemeTextBox.Name = "m_MetadataSchemeTextBox";
            this.m_MetadataSchemeTextBox.Size = new System.Drawing.Size(152, 20);
            this.m_MetadataSchemeTextBox.TabIndex = 10;
            // 
            // m_OrganizationItemTextBox
            // 
            this.m_OrganizationItemTextBox.Location = new System.Drawing.Point(352, 61);
            this.m_OrganizationItemTextBox.Name = "m_OrganizationItemTextBox";
            this.m_OrganizationItemTextBox.Size = new System.Drawing.Size(152, 20);
            this.m_OrganizationItemTextBox.TabIndex = 4;
            // 
            // m_OrganizationTextBox
            // 
            this.m_OrganizationTextBox.Location = new System.Drawing.Point(80, 61);
            this.m_OrganizationTextBox.Name = "m_OrganizationTextBox";
            this.m_OrganizationTextBox.Size = new System.Drawing.Size(152, 20);
            this.m_OrganizationTextBox.TabIndex = 2;
            // 
            // m_MetadataSchemeLabel
            // 
            this.m_MetadataSchemeLabel.Location = new System.Drawing.Point(392, 200);
            this.m_MetadataSchemeLabel.Name = "m_MetadataSchemeLabel";
            this.m_MetadataSchemeLabel.Size = new System.Drawing.Size(96, 23);
            this.m_MetadataSchemeLabel.TabIndex = 9;
            this.m_MetadataSchemeLabel.Text = "Identifier: Entry";
            // 
            // m_OrganizationItemLabel
            // 
            this.m_OrganizationItemLabel.Location = new System.Drawing.Point(256, 61);
            this.m_OrganizationItemLabel.Name = "m_OrganizationItemLabel";
            this.m_OrganizationItemLabel.Size = new System.Drawing.Size(100, 23);
            this.m_OrganizationItemLabel.TabIndex = 3;
            this.m_OrganizationItemLabel.Text = "Organization Item";
            // 
            // m_OrganizationLabel
            // 
            this.m_OrganizationLabel.Location = new System.Drawing.Point(8, 61);
            this.m_OrganizationLabel.Name = "m_OrganizationLabel";
            this.m_OrganizationLabel.Size = new System.Drawing.Size(100, 23);
            this.m_OrganizationLabel.TabIndex = 1;
            this.m_OrganizationLabel.Text = "Organization";
            // 
            // m_StepDescriptionLabel
            // 
            this.m_StepDescriptionLabel.BackColor = System.Drawing.SystemColors.Window;
            this.m_StepDescriptionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
            this.m_StepDescriptionLabel.ForeColor = System.Drawing.SystemColors.WindowText;
            this.m_StepDescriptionLabel.Location = new System.Drawing.Point(0, 0);
            this.m_StepDescriptionLabel.Name = "m_StepDescriptionLabel";
            this.m_StepDescriptionLabel.Size = new System.Drawing.Size(552, 48);
            this.m_StepDescriptionLabel.TabIndex = 0;
            this.m_StepDescriptionLabel.Text = "Enter metadata pertaining to the HTML page or, optionally,\r\nload an HTML metadata" +
    " template file.";
            this.m_StepDescriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_MetadataTemplateGroupBox
            // 
            this.m_MetadataTemplateGroupBox.Controls.Add(this.m_MetadataTemplatePathTextBox);
            this.m_MetadataTemplateGroupBox.Controls.Add(this.m_MetadataTempletePathTextBox);
            this.m_MetadataTemplateGroupBox.Controls.Add(this.m_MetadataTemplateLoadButton);
            this.m_MetadataTemplateGroupBox.Controls.Add(this.m_MetadataTemplateSaveAsButton);
            this.m_MetadataTemplateGroupBox.Location = new System.Drawing.Point(8, 87);
            this.m_MetadataTemplateGroupBox.Name = "m_MetadataTemplateGroupBox";
            this.m_MetadataTemplateGroupBox.Size = new System.Drawing.Size(536, 50);
            this.m_MetadataTemplateGroupBox.TabIndex = 5;
            this.m_MetadataTemplateGroupBox.TabStop = false;
            this.m_MetadataTemplateGroupBox.Text = "HTML Metadata Template";
            // 
            // m_MetadataTemplatePathTextBox
            // 
            this.m_MetadataTemplatePathTextBox.Enabled = false;
            this.m_MetadataTemplatePathTextBox.Location = new System.Drawing.Point(48, 16);
            this.m_MetadataTemplatePathTextBox.Name = "m_MetadataTemplatePathTextBox";
            this.m_MetadataTemplatePathTextBox.Size = new System.Drawing.Size(296, 20);
            this.m_MetadataTemplatePathTextBox.TabIndex = 1;
            // 
            // m_MetadataTempletePathTextBox
            // 
            this.m_MetadataTempletePathTextBox.Location = new System.Drawing.Point(8, 16);
            this.m_MetadataTempletePathTextBox.Name = "m_MetadataTempletePathTextBox";
            this.m_MetadataTempletePathTextBox.Size = new System.Drawing.Size(100, 23);
            this.m_MetadataTempletePathTextBox.TabIndex = 0;
            this.m_MetadataTempletePathTextBox.Text = "Path";
            // 
            // m_MetadataTemplateLoadButton
            // 
            this.m_MetadataTemplateLoadButton.Location = new System.Drawing.Point(360, 16);
            this.m_MetadataTemplateLoadButton.Name = "m_MetadataTemplateLoadButton";
            this.m_MetadataTemplateLoadButton.Size = new System.Drawing.Size(75, 23);
            this.m_MetadataTemplateLoadButton.TabIndex = 2;
            this.m_MetadataTemplateLoadButton.Text = "Load...";
            this.m_MetadataTemplateLoadButton.Click += new System.EventHandler(this.m_MetadataTemplateLoadButton_Click);
            // 
            // m_MetadataTemplateSaveAsButton
            // 
            this.m_MetadataTemplateSaveAsButton.Location = new System.Drawing.Point(448, 16);
            this.m_MetadataTemplateSaveAsButton.Name = "m_MetadataTemplateSaveAsButton";
            this.m_MetadataTemplateSaveAsButton.Size = new System.Drawing.Size(75, 23);
            this.m_MetadataTemplateSaveAsButton.TabIndex = 3;
            this.m_MetadataTemplateSaveAsButton.Text = "Save As...";
            this.m_MetadataTemplateSaveAsButton.Click += new System.EventHandler(this.m_MetadataTemplateSaveAsButton_Click);
            // 
            // m_LifeCycleGroupBox
            // 
            this.m_LifeCycleGroupBox.Controls.Add(this.m_LifeCycleStatusComboBox);
            this.m_LifeCycleGroupBox.Controls.Add(this.m_LifeCycleVersionTextBox);
            this.m_LifeCycleGroupBox.Controls.Add(this.m_LifeCycleVersionLabel);
            this.m_LifeCycleGroupBox.Controls.Add(this.m_LifeCycleStatusLabel);
            this.m_LifeCycleGroupBox.Controls.Add(this.m_LifeCycleStatusAsterikLabel);
            this.m_LifeCycleGroupBox.Controls.Add(this.m_LifeCycleVersionAsterikLabel);
            this.m_LifeCycleGroupBox.Location = new System.Drawing.Point(8, 200);
            this.m_LifeCycleGroupBox.Name = "m_LifeCycleGroupBox";
            this.m_LifeCycleGroupBox.Size = new System.Drawing.Size(176, 112);
            this.m_LifeCycleGroupBox.TabIndex = 6;
            this.m_LifeCycleGroupBox.TabStop = false;
            this.m_LifeCycleGroupBox.Text = "Life Cycle";
            // 
            // m_LifeCycleStatusComboBox
            // 
            this.m_LifeCycleStatusComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_LifeCycleStatusComboBox.Items.AddRange(new object[] {
            "Draft",
            "Final",
            "Revised",
            "Unavailable"});
            this.m_LifeCycleStatusComboBox.Location = new System.Drawing.Point(8, 72);
            this.m_LifeCycleStatusComboBox.Name = "m_LifeCycleStatusComboBox";
            this.m_LifeCycleStatusComboBox.Size = new System.Drawing.Size(152, 21);
            this.m_LifeCycleStatusComboBox.TabIndex = 5;
            // 
            // m_LifeCycleVersionTextBox
            // 
            this.m_LifeCycleVersionTextBox.Location = new System.Drawing.Point(8, 32);
            this.m_LifeCycleVersionTextBox.Name = "m_LifeCycleVersionTextBox";
            this.m_LifeCycleVersionTextBox.Size = new System.Drawing.Size(152, 20);
            this.m_LifeCycleVersionTextBox.TabIndex = 2;
            // 
            // m_LifeCycleVersionLabel
            // 
            this.m_LifeCycleVersionLabel.Location = new System.Drawing.Point(24, 16);
            this.m_LifeCycleVersionLabel.Name = "m_LifeCycleVersionLabel";
            this.m_LifeCycleVersionLabel.Size = new System.Drawing.Size(100, 23);
            this.m_LifeCycleVersionLabel.TabIndex = 1;
            this.m_LifeCycleVersionLabel.Text = "Version";
            // 
            // m_LifeCycleStatusLabel
            // 
            this.m_LifeCycleStatusLabel.Location = new System.Drawing.Point(24, 56);
            this.m_LifeCycleStatusLabel.Name = "m_LifeCycleStatusLabel";
            this.m_LifeCycleStatusLabel.Size = new System.Drawing.Size(100, 23);
            this.m_LifeCycleStatusLabel.TabIndex = 4;
            this.m_LifeCycleStatusLabel.Text = "Status";
            // 
            // m_LifeCycleStatusAsterikLabel
            // 
            this.m_LifeCycleStatusAsterikLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_LifeCycleStatusAsterikLabel.Location = new System.Drawing.Point(8, 56);
            this.m_LifeCycleStatusAsterikLabel.Name = "m_LifeCycleStatusAsterikLabel";
            this.m_LifeCycleStatusAsterikLabel.Size = new System.Drawing.Size(24, 23);
            this.m_LifeCycleStatusAsterikLabel.TabIndex = 3;
            this.m_LifeCycleStatusAsterikLabel.Text = "*";
            // 
            // m_LifeCycleVersionAsterikLabel
            // 
            this.m_LifeCycleVersionAsterikLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_LifeCycleVersionAsterikLabel.Location = new System.Drawing.Point(8, 16);
            this.m_LifeCycleVersionAsterikLabel.Name = "m_LifeCycleVersionAsterikLabel";
            this.m_LifeCycleVersionAsterikLabel.Size = new System.Drawing.Size(24, 23);
            this.m_LifeCycleVersionAsterikLabel.TabIndex = 0;
            this.m_LifeCycleVersionAsterikLabel.Text = "*";
            // 
            // m_TechnicalGroupBox
            // 
            this.m_TechnicalGroupBox.Controls.Add(this.m_TechnicalLocationTextBox);
            this.m_TechnicalGroupBox.Controls.Add(this.m_TechnicalFormatTextBox);
            this.m_TechnicalGroupBox.Controls.Add(this.m_TechnicalFormatLabel);
            this.m_TechnicalGroupBox.Controls.Add(this.m_TechnicalLocationLabel);
            this.m_TechnicalGroupBox.Controls.Add(this.m_TechnicalFormatAsterikLabel);
            this.m_TechnicalGroupBox.Location = new System.Drawing.Point(192, 200);
            this.m_TechnicalGroupBox.Name = "m_TechnicalGroupBox";
            this.m_TechnicalGroupBox.Size = new System.Drawing.Size(176, 112);
            this.m_TechnicalGroupBox.TabIndex = 7;
            this.m_TechnicalGroupBox.TabStop = false;
            this.m_TechnicalGroupBox.Text = "Technical";
            // 
            // m_TechnicalLocationTextBox
            // 
            this.m_TechnicalLocationTextBox.Location = new System.Drawing.Point(8, 72);
            this.m_TechnicalLocationTextBox.Name = "m_TechnicalLocationTextBox";
            this.m_TechnicalLocationTextBox.Size = new System.Drawing.Size(152, 20);
            this.m_TechnicalLocationTextBox.TabIndex = 4;
            // 
            // m_TechnicalFormatTextBox
            // 
            this.m_TechnicalFormatTextBox.Location = new System.Drawing.Point(8, 32);
            this.m_TechnicalFormatTextBox.Name = "m_TechnicalFormatTextBox";
            this.m_TechnicalFormatTextBox.Size = new System.Drawing.Size(152, 20);
            this.m_TechnicalFormatTextBox.TabIndex = 2;
            // 
            // m_TechnicalFormatLabel
            // 
            this.m_TechnicalFormatLabel.Location = new System.Drawing.Point(24, 16);
            this.m_TechnicalFormatLabel.Name = "m_TechnicalFormatLabel";
            this.m_TechnicalFormatLabel.Size = new System.Drawing.Size(100, 23);
            this.m_TechnicalFormatLabel.TabIndex = 1;
            this.m_TechnicalFormatLabel.Text = "Format";
            // 
            // m_TechnicalLocationLabel
            // 
            this.m_TechnicalLocationLabel.Location = new System.Drawing.Point(8, 56);
            this.m_TechnicalLocationLabel.Name = "m_TechnicalLocationLabel";
            this.m_TechnicalLocationLabel.Size = new System.Drawing.Size(100, 23);
            this.m_TechnicalLocationLabel.TabIndex = 3;
            this.m_TechnicalLocationLabel.Text = "Location";
            // 
            // m_TechnicalFormatAsterikLabel
            // 
            this.m_TechnicalFormatAsterikLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_TechnicalFormatAsterikLabel.Location = new System.Drawing.Point(8, 16);
            this.m_TechnicalFormatAsterikLabel.Name = "m_TechnicalFormatAsterikLabel";
            this.m_TechnicalFormatAsterikLabel.Size = new System.Drawing.Size(24, 23);
            this.m_TechnicalFormatAsterikLabel.TabIndex = 0;
            this.m_TechnicalFormatAsterikLabel.Text = "*";
            // 
            // m_MetadataSchemeAsterikLabel
            // 
            this.m_MetadataSchemeAsterikLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_MetadataSchemeAsterikLabel.Location = new System.Drawing.Point(376, 200);
            this.m_MetadataSchemeAsterikLabel.Name = "m_MetadataSchemeAsterikLabel";
            this.m_MetadataSchemeAsterikLabel.Size = new System.Drawing.Size(24, 23);
            this.m_MetadataSchemeAsterikLabel.TabIndex = 8;
            this.m_MetadataSchemeAsterikLabel.Text = "*";
            // 
            // AsteriskDescriptionLabel
            // 
            this.AsteriskDescriptionLabel.Location = new System.Drawing.Point(32, 480);
            this.AsteriskDescriptionLabel.Name = "AsteriskDescriptionLabel";
            this.AsteriskDescriptionLabel.Size = new System.Drawing.Size(184, 32);
            this.AsteriskDescriptionLabel.TabIndex = 18;
            this.AsteriskDescriptionLabel.Text = " All fields marked with an asterisk are mandatory.";
            // 
            // AsteriskDescriptionAskeriskLabel
            // 
            this.AsteriskDescriptionAskeriskLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AsteriskDescriptionAskeriskLabel.Location = new System.Drawing.Point(16, 480);
            this.AsteriskDescriptionAskeriskLabel.Name = "AsteriskDescriptionAskeriskLabel";
            this.AsteriskDescriptionAskeriskLabel.Size = new System.Drawing.Size(24, 23);
            this.AsteriskDescriptionAskeriskLabel.TabIndex = 19;
            this.AsteriskDescriptionAskeriskLabel.Text = "*";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_CustomContentDirectory);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.m_BrowseCustom);
            this.groupBox1.Location = new System.Drawing.Point(8, 144);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(536, 50);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Custom Content";
            // 
            // m_CustomContentDirectory
            // 
            this.m_CustomContentDirectory.Enabled = false;
            this.m_CustomContentDirectory.Location = new System.Drawing.Point(48, 16);
            this.m_CustomContentDirectory.Name = "m_CustomContentDirectory";
            this.m_CustomContentDirectory.Size = new System.Drawing.Size(387, 20);
            this.m_CustomContentDirectory.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 23);
            this.label1.TabIndex = 0;
            this.label1.Text = "Path";
            // 
            // m_BrowseCustom
            // 
            this.m_BrowseCustom.Location = new System.Drawing.Point(448, 16);
            this.m_BrowseCustom.Name = "m_BrowseCustom";
            this.m_BrowseCustom.Size = new System.Drawing.Size(75, 23);
            this.m_BrowseCustom.TabIndex = 5;
            this.m_BrowseCustom.Text = "Browse...";
            this.m_BrowseCustom.Click += new System.EventHandler(this.OnCustomContentBrowseClicked);
            // 
            // SCORM2004HTMLMetadataPage
            // 
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.AsteriskDescriptionLabel);
            this.Controls.Add(this.AsteriskDescriptionAskeriskLabel);
            this.Controls.Add(this.m_MetadataSchemeTextBox);
            this.Controls.Add(this.m_MetadataSchemeLabel);
            this.Controls.Add(this.m_MetadataSchemeAsterikLabel);
            this.Controls.Add(this.m_GeneralGroupBox);
            this.Controls.Add(this.m_PaymentRequiredCheckBox);
            this.Controls.Add(this.m_CopyrightsCheckBox);
            this.Controls.Add(this.m_OrganizationItemTextBox);
            this.Controls.Add(this.m_OrganizationTextBox);
            this.Controls.Add(this.m_OrganizationItemLabel);
            this.Controls.Add(this.m_OrganizationLabel);
            this.Controls.Add(this.m_StepDescriptionLabel);
            this.Controls.Add(this.m_MetadataTemplateGroupBox);
            this.Controls.Add(this.m_LifeCycleGroupBox);
            this.Controls.Add(this.m_TechnicalGroupBox);
            this.Name = "SCORM2004HTMLMetadataPage";
            this.Size = new System.Drawing.Size(552, 520);
            this.m_GeneralGroupBox.ResumeLayout(false);
            this.m_GeneralGroupBox.PerformLayout();
            this.m_MetadataTemplateGroupBox.ResumeLayout(false);
            this.m_MetadataTemplateGroupBox.PerformLayout();
            this.m_LifeCycleGroupBox.ResumeLayout(false);
            this.m_LifeCycleGroupBox.PerformLayout();
            this.m_TechnicalGroupBox.ResumeLayout(false);
            this.m_TechnicalGroupBox.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

      

	}
}
