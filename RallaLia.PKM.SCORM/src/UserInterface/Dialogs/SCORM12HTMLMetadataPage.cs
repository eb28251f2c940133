/*
 * Presents one wizard page, a Windows Forms control, where the user fills in SCORM 1.2 metadata
 * for an HTML resource plus the organization names that go into the manifest. The page's text
 * boxes, check boxes and drop-down lists are its only state. ProvideResourceData reads them into a
 * fresh SCOResourceMetadata tree, and PopulateFields writes such a tree back into them. The Load
 * and Save As buttons connect the two through XML files: Save validates, builds the tree and
 * serializes it, and Load deserializes a file and passes it to PopulateFields. Validation checks a
 * fixed list of nine controls for empty text, and ProvideResourceData requires that check to pass
 * before it builds anything.
 */
namespace RallaLia.PKM.SCORM.UserInterface.Dialogs
{
    #region USING DIRECTIVES

    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Security;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Serialization;
    using RallaLia.PKM.SCORM.DataClasses.ManifestClasses;
    using RallaLia.PKM.SCORM.DataClasses.MetadataClasses;
    using RallaLia.PKM.SCORM.DataClasses.MetadataClasses.Scorm12;
    using RallaLia.PKM.SCORM.Resources;
    using RallaLia.PKM.Diagnostics;

    #endregion

    /// <summary>
    /// This class represents the wizard step that allows the user to create a new resource of type HTML.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This class serves the creation of a new SCORM resource. This wizard step is responsible for the 
    /// creation of a resource that only contains data that pertains to an HTML page.
    /// The data that is created from with the help of this step are metadata and manifest data.
    /// These two type of data are presented as templates for the user to fill in.
    /// The step provides utilities to load or save metadata templates.
    /// </para>
    /// </remarks>
    internal class SCORM12HTMLMetadataPage : BaseSCORMWizardPage
    {
        #region FIELDS

        /// <summary>
        /// Returned by the Caption override; it is the only place the step title is defined.
        /// </summary>
        private const string CAPTION = "SCORM 1.2 Wizard Step 1 - HTML";

        /// <summary>
        /// The two check boxes go into the rights section as yes/no vocabulary values and are read
        /// back from them. Any other stored value makes PopulateFields throw.
        /// </summary>
        private CheckBox m_PaymentRequiredCheckBox;
        private CheckBox m_CopyrightsCheckBox;
        /// <summary>
        /// Holds the single metadata scheme string, which becomes the only entry of the
        /// MetaMetadata list.
        /// </summary>
        private TextBox m_MetadataSchemeTextBox;
        /// <summary>
        /// The two organization boxes feed ProvideManifestData only. They are not part of the
        /// metadata tree, are not required, and are neither read nor written by template load or
        /// save.
        /// </summary>
        private TextBox m_OrganizationItemTextBox;
        private TextBox m_OrganizationTextBox;
        private Label m_MetadataSchemeLabel;
        private Label m_OrganizationItemLabel;
        private Label m_OrganizationLabel;
        private Label m_StepDescriptionLabel;
        /// <summary>
        /// Displays the path of the last template loaded or saved. InitializeComponent disables it,
        /// so only the Load and Save As handlers change its text.
        /// </summary>
        private TextBox m_MetadataTemplatePathTextBox;
        private Label m_MetadataTempletePathTextBox;
        private Button m_MetadataTemplateLoadButton;
        private Button m_MetadataTemplateSaveAsButton;
        private GroupBox m_LifeCycleGroupBox;
        private TextBox m_LifeCycleVersionTextBox;
        private Label m_LifeCycleVersionLabel;
        private Label m_LifeCycleStatusLabel;
        private GroupBox m_TechnicalGroupBox;
        private TextBox m_TechnicalLocationTextBox;
        private TextBox m_TechnicalFormatTextBox;
        private Label m_TechnicalFormatLabel;
        private Label m_TechnicalLocationLabel;
        private GroupBox m_ClassificationGroupBox;
        private TextBox m_ClassificationKeywordTextBox;
        private TextBox m_ClassificationDescriptionTextBox;
        private Label m_ClassificationPurposeLabel;
        private Label m_ClassificationDescriptionLabel;
        private Label m_ClassificationKeywordLabel;
        private GroupBox m_GeneralGroupBox;
        private Label m_GeneralTitleLabel;
        private Label m_GeneralCatalogLabel;
        private Label m_GeneralEntryLabel;
        private Label m_GeneralDescriptionLabel;
        private Label m_GeneralKeywordLabel;
        private TextBox m_GeneralTitleTextBox;
        private TextBox m_GeneralCatalogTextBox;
        private TextBox m_GeneralEntryTextBox;
        private TextBox m_GeneralDescriptionTextBox;
        private TextBox m_GeneralKeywordTextBox;
        private GroupBox m_MetadataTemplateGroupBox;
        /// <summary>
        /// Each asterisk label marks one of the nine required fields, but only as decoration. The
        /// real rule is the list in GetControlsForEmptyStringValidation, and the two must be kept
        /// in step when a field becomes required or optional.
        /// </summary>
        private Label m_LifeCycleStatusAsterikLabel;
        private Label m_TechnicalFormatAsterikLabel;
        private Label m_MetadataSchemeAsterikLabel;
        private Label m_ClassificationPurposeAsterikLabel;
        private Label m_ClassificationDescriptionAsterikLabel;
        private Label m_ClassificationKeywordAsterikLabel;
        private Label m_GeneralTitleAsterikLabel;
        private Label m_GeneralDescriptionAsterikLabel;
        private Label m_LifeCycleVersionAsterikLabel;
        /// <summary>
        /// Both combo boxes use DropDownList style, so their Text stays empty until an item is
        /// picked. The empty-field check relies on this to require a selection.
        /// </summary>
        private ComboBox m_LifeCycleStatusComboBox;
        private ComboBox m_ClassificationPurposeComboBox;
        /// <summary>
        /// Designer component container, disposed in Dispose when it is non-null.
        /// </summary>
        private System.ComponentModel.Container components;
        /// <summary>
        /// Legend label and its asterisk at the bottom of the page that explain the required-field
        /// marks.
        /// </summary>
        private Label AsteriskDescriptionLabel;
        private Label AsteriskDescriptionAskeriskLabel;

        /// <summary>
        /// Collection kept for the page's lifetime and released in Dispose. IsDataValid builds its
        /// own fresh collection instead of using this one.
        /// </summary>
        private RallaLia.PKM.SCORM.UserInterface.Dialogs.ControlCollection m_ControlsToBeValidated =
            new RallaLia.PKM.SCORM.UserInterface.Dialogs.ControlCollection ();

        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// Creates a new SCORM12HTMLMetadataPage object.
        /// </summary>
        public SCORM12HTMLMetadataPage ()
        {
            // Creates, positions and parents every child control and wires the Load and Save As
            // click handlers. The rest of the page relies on these controls existing, so this must
            // run first.
            InitializeComponent ();
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// The wizard reads the step title through this override.
        /// </summary>
        public override string Caption
        {
            get
            {
                return SCORM12HTMLMetadataPage.CAPTION;
            }
        }

        /// <summary>
        /// These getters read the live text box contents on every access. Callers see whatever is
        /// typed at that moment, whether or not it has been validated.
        /// </summary>
        public string GeneralTitleFieldText
        {
            get
            {
                return m_GeneralTitleTextBox.Text;
            }
        }

        public string GeneralCatalogFieldText
        {
            get
            {
                return m_GeneralCatalogTextBox.Text;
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
        /// Looked up from the SCORM resource table under a fixed key on each access, not cached.
        /// </summary>
        public override string InvalidDataErrorMessage
        {
            get
            {
                return SCORMResourceManager.GetString
                    ("INPUT_DATA_INVALID_ERROR");
            }
        }

        #endregion

        #region  PUBLIC METHODS

        /// <summary>
        /// Creates the manifest data used within the context of SCORM 1.2.
        /// </summary>
        /// <returns>The newly created manifest data.</returns>
        public override ManifestData ProvideManifestData ()
        {
            // Copies the two organization boxes into the base-class manifest object and returns
            // that same instance. Repeated calls overwrite and reuse one object instead of
            // creating new ones. Empty text is copied as it is because neither box is validated.
            m_ManifestData.Organization = m_OrganizationTextBox.Text;
            m_ManifestData.OrganizationItem = m_OrganizationItemTextBox.Text;

            Postcondition.Check (m_ManifestData != null,
                "BaseSCORMWizardPage.ProvideResourceData: The manifestData cannot be null.");
            Postcondition.Check (m_ManifestData.Organization == m_OrganizationTextBox.Text &&
                m_ManifestData.OrganizationItem == m_OrganizationItemTextBox.Text,
                "BaseSCORMWizardPage.ProvideResourceData: The manifestData must be set correctly.");

            return m_ManifestData;
        }

        /// <summary>
        /// Transitively calls into this function may result in opening a dialog advising about incorrect user input.
        /// </summary>
        /// <returns><c>true</c> if the data is valid; otherwise, <c>false</c>.</returns>
        public override bool IsDataValid ()
        {
            // fill the collection
            RallaLia.PKM.SCORM.UserInterface.Dialogs.ControlCollection collectionOfControls = this.GetControlsForEmptyStringValidation ();

            // validate out data first
            bool isDataValid = this.ValidateForEmptyFields (collectionOfControls);

            // clear the collections so as to free the objects 
            // located inside the collection that cannot be freed until the collection is empty
            collectionOfControls.Clear ();

            // Returns the base empty-field check over the nine required controls. The
            // Organization, Catalog, Entry, general Keyword and technical Location boxes and both
            // check boxes are never checked, so they may be left empty. Both ProvideResourceData
            // and the Save As handler call this method.
            return isDataValid;
        }

        /// <summary>
        /// Shows the contents of the control.
        /// </summary>
        public override void Show (BaseSCORMWizardPage previousPage)
        {
            //there is no point in reading back the provided resources files
            base.Show ();
        }

        /// <summary>
        /// Method that creates and returns the appropiate metadata serializable object.
        /// </summary>
        /// <returns>The metadata resource object with the user filled in field data.</returns>
        public override BaseResourceMetadata ProvideResourceData ()
        {
            // The precondition calls IsDataValid again, so the fields are re-checked on every
            // call, even straight after an explicit check by the caller.
            Precondition.Check (this.IsDataValid (),
                "SCORM12HTMLMetadata.ProvideResourceData: The user input data is invalid");

            // Builds a new metadata tree on each call and fills its sections in turn: life cycle,
            // technical, meta-metadata, rights, classification and general. Each section takes its
            // values straight from the controls at call time.
            SCOResourceMetadata resourceMetadata = new SCOResourceMetadata ();

            // life cycle
            LifeCycle lifeCycle = new LifeCycle ();

            // Free-text values are wrapped by CreateLangStringWrapperMetadata. PopulateFields
            // later unwraps them through .LangString.Text, so the wrapper shape must match on both
            // sides.
            lifeCycle.Version = CreateLangStringWrapperMetadata (m_LifeCycleVersionTextBox.Text);
            // Vocabulary values are wrapped with the default source text and the no-language
            // string from resources. The picked status item, for example Final, becomes the value
            // text that PopulateFields reads back through Status.Value.LangString.Text.
            lifeCycle.Status = Create12VocabularyWrapperMetadata
                (SCORMResourceManager.GetString ("DEFAULT_SOURCE_ELEMENT_TEXT"),
                m_LifeCycleStatusComboBox.Text,
                SCORMResourceManager.GetString ("X_NONE_LANG_STRING"));

            resourceMetadata.LifeCycle = lifeCycle;

            // technical
            Technical technical = new Technical ();

            // Format is stored as a plain string without a wrapper. It is required, so it is
            // always set.
            technical.Format = this.m_TechnicalFormatTextBox.Text;

            // Location is optional. When the box is empty the property keeps whatever a new
            // Technical holds, so no empty location string is written.
            if (!this.IsNullOrEmpty (this.m_TechnicalLocationTextBox.Text))
            {
                technical.Location = this.m_TechnicalLocationTextBox.Text;
            }

            resourceMetadata.Technical = technical;

            // meta-metadata 
            ArrayList metaMetaData = new ArrayList ();

            // The list always holds exactly one entry, the scheme text, and PopulateFields reads
            // only index 0.
            metaMetaData.Add (m_MetadataSchemeTextBox.Text);

            resourceMetadata.MetaMetadata = metaMetaData;

            // rights
            Rights rights = new Rights ();

            // Each check box becomes a yes/no vocabulary value. PopulateFields accepts only the
            // YES_STRING and NO_STRING resource texts back, so ConvertBooleanToYesNoString must
            // produce exactly those texts for a saved template to load again.
            rights.CopyrightAndOtherRestrictions = Create12VocabularyWrapperMetadata
                (SCORMResourceManager.GetString ("DEFAULT_SOURCE_ELEMENT_TEXT"),
                ConvertBooleanToYesNoString (m_CopyrightsCheckBox.Checked),
                SCORMResourceManager.GetString ("X_NONE_LANG_STRING"));
            rights.UsePaymentRequired = Create12VocabularyWrapperMetadata
                (SCORMResourceManager.GetString ("DEFAULT_SOURCE_ELEMENT_TEXT"),
                ConvertBooleanToYesNoString (m_PaymentRequiredCheckBox.Checked),
                SCORMResourceManager.GetString ("X_NONE_LANG_STRING"));

            resourceMetadata.Rights = rights;
            
            // classification
            Classification classification = new Classification ();

            // Purpose is one of the eight drop-down items, such as Discipline or Skill Level,
            // wrapped like the other vocabulary values.
            classification.Purpose = Create12VocabularyWrapperMetadata
                (SCORMResourceManager.GetString ("DEFAULT_SOURCE_ELEMENT_TEXT"),
                m_ClassificationPurposeComboBox.Text,
                SCORMResourceManager.GetString ("X_NONE_LANG_STRING"));

            // Description and Keyword here are both required, so they are wrapped without an
            // emptiness check.
            classification.Description = CreateLangStringWrapperMetadata
                (m_ClassificationDescriptionTextBox.Text);

            classification.Keyword = CreateLangStringWrapperMetadata
                (m_ClassificationKeywordTextBox.Text);

            resourceMetadata.Classification = classification;

            // general
            General general = new General ();

            // Title and Description are required and always written. Catalog, Entry and Keyword
            // are optional and written only when they have text.
            general.Title = CreateLangStringWrapperMetadata
                (m_GeneralTitleTextBox.Text);

            // A CatalogEntry is created when at least one of Catalog or Entry has text, and only
            // the filled parts are set. For example, Catalog "Library" with an empty Entry gives
            // an entry with Catalog set and Entry unset, which PopulateFields handles through its
            // Entry null check. With both boxes empty, no CatalogEntry is attached.
            if (!this.IsNullOrEmpty (m_GeneralCatalogTextBox.Text) ||
                !this.IsNullOrEmpty (m_GeneralEntryTextBox.Text))
            {
                CatalogEntry catalogEntry = new CatalogEntry ();

                if (!this.IsNullOrEmpty (m_GeneralCatalogTextBox.Text))
                {
                    catalogEntry.Catalog = m_GeneralCatalogTextBox.Text;
                }

                if (!this.IsNullOrEmpty (m_GeneralEntryTextBox.Text))
                {
                    catalogEntry.Entry = CreateLangStringWrapperMetadata
                        (m_GeneralEntryTextBox.Text);
                }

                general.GeneralCatalogEntry = catalogEntry;
            }

            general.Description = CreateLangStringWrapperMetadata
                (m_GeneralDescriptionTextBox.Text);

            // Keyword is written only when it is non-empty; PopulateFields checks it for null
            // before reading it.
            if (!this.IsNullOrEmpty (m_GeneralKeywordTextBox.Text))
            {
                general.Keyword = CreateLangStringWrapperMetadata
                    (m_GeneralKeywordTextBox.Text);
            }

            resourceMetadata.General = general;

            Postcondition.Check (resourceMetadata != null,
                "BaseSCORMWizardPage.ProvideResourceData: The metadata cannot be null.");

            return resourceMetadata;
        }

        /// <summary>
        /// Populates fields with the provided metadata.
        /// </summary>
        /// <param name="metadata">The metadata containing the values being loaded.</param>
        protected override void PopulateFields (BaseResourceMetadata metadata)
        {
            // Accepts only SCOResourceMetadata. The load handler deserializes exactly that type,
            // so the type precondition holds on that path.
            Precondition.Check (metadata != null,
                "SCORM12HTMLMetadataPage.PopulateFields: The metadata parameter cannot be null.");
            Precondition.Check (metadata is SCOResourceMetadata,
                "SCORM12HTMLMetadataPage.PopulateFields: The metadata parameter is not the correct type.");

            SCOResourceMetadata resourceMetadata = metadata as SCOResourceMetadata;

            // life cycle
            LifeCycle lifeCycle = resourceMetadata.LifeCycle;
            // Each section is optional as a whole. A null section leaves its controls untouched,
            // so they keep whatever was there before the load. Inside a present section, required
            // sub-values such as Version and Status are read without null checks.
            if (lifeCycle != null)
            {
                m_LifeCycleVersionTextBox.Text = lifeCycle.Version.LangString.Text;
                m_LifeCycleStatusComboBox.Text = lifeCycle.Status.Value.LangString.Text;
            }

            // technical
            Technical technical = resourceMetadata.Technical;
            if (technical != null)
            {
                m_TechnicalFormatTextBox.Text = technical.Format;
                // Location may be absent in a saved template. Assigning a null string to a TextBox
                // shows it as empty.
                m_TechnicalLocationTextBox.Text = technical.Location;
            }

            // meta-metadata 
            ArrayList metaMetaDataCollection = resourceMetadata.MetaMetadata;
            // Only the first scheme is shown. A missing or empty list leaves the scheme box as it
            // was.
            if (metaMetaDataCollection != null && metaMetaDataCollection.Count != 0)
            {
                m_MetadataSchemeTextBox.Text = (metaMetaDataCollection [0] as string);
            }

            // rights
            Rights rights = resourceMetadata.Rights;
            if (rights != null)
            {
                string copyRights = rights.CopyrightAndOtherRestrictions.Value.LangString.Text;
                if (copyRights != SCORMResourceManager.GetString ("YES_STRING") &&
                    copyRights != SCORMResourceManager.GetString ("NO_STRING"))
                {
                    throw new ArgumentException ("The copyright value can only be yes or no");
                }
                m_CopyrightsCheckBox.Checked = this.ConvertYesNoStringToBoolean (copyRights);

                string payment = rights.UsePaymentRequired.Value.LangString.Text;
                if (payment != SCORMResourceManager.GetString ("YES_STRING") &&
                    payment != SCORMResourceManager.GetString ("NO_STRING"))
                {
                    throw new ArgumentException ("The cost value can only be yes or no");
                }
                m_PaymentRequiredCheckBox.Checked = this.ConvertYesNoStringToBoolean (payment);
            }

            // classification
            Classification classification = resourceMetadata.Classification;
            if (classification != null)
            {
                // Purpose, Description and Keyword in this section are all required and read
                // without null checks.
                m_ClassificationPurposeComboBox.Text = classification.Purpose.Value.LangString.Text;
                m_ClassificationDescriptionTextBox.Text = classification.Description.LangString.Text;
                m_ClassificationKeywordTextBox.Text = classification.Keyword.LangString.Text;
            }

            // general
            General general = resourceMetadata.General;
            if (general != null)
            {
                // Title and Description are read unconditionally. Catalog, Entry and Keyword are
                // guarded because ProvideResourceData may leave them out, and when they are absent
                // their boxes keep their previous text.
                m_GeneralTitleTextBox.Text = general.Title.LangString.Text;
                if (general.GeneralCatalogEntry != null)
                {
                    // Catalog is assigned whenever an entry object exists, so a null catalog
                    // inside it empties the box. Entry is read only when present.
                    m_GeneralCatalogTextBox.Text = general.GeneralCatalogEntry.Catalog;
                    if (general.GeneralCatalogEntry.Entry != null)
                    {
                        m_GeneralEntryTextBox.Text = general.GeneralCatalogEntry.Entry.LangString.Text;
                    }
                }
                m_GeneralDescriptionTextBox.Text = general.Description.LangString.Text;
                if (general.Keyword != null)
                {
                    m_GeneralKeywordTextBox.Text = general.Keyword.LangString.Text;
                }
            }
        }

        #endregion

        #region PROTECTED UTILITIES

        /// <summary>Dispose</summary>
        protected override void Dispose (bool disposing)
        {
            // Designer components are disposed only when disposing is true. The validation
            // collection below is cleared whatever the value of disposing, before the base class
            // runs its own dispose.
            if (disposing && components != null)
            {
                components.Dispose ();
            }

            if (m_ControlsToBeValidated != null)
            {
                m_ControlsToBeValidated.Clear ();
                // Setting the field to null makes a second Dispose call skip this block.
                m_ControlsToBeValidated = null;
            }

            base.Dispose (disposing);
        }

        #endregion

        #region *HELPER METHODS

        /// <summary>
        /// Method that returns all the non-optional controls in a collection.
        /// </summary>
        /// <returns>The collection of non-optional controls.</returns>
        private RallaLia.PKM.SCORM.UserInterface.Dialogs.ControlCollection GetControlsForEmptyStringValidation ()
        {
            // clear the collection of controls to validate on empty values
            RallaLia.PKM.SCORM.UserInterface.Dialogs.ControlCollection controlCollection =
                new RallaLia.PKM.SCORM.UserInterface.Dialogs.ControlCollection ();

            // add all the controls to be validated on empty text
            controlCollection.Add (this.m_LifeCycleVersionTextBox);
            controlCollection.Add (this.m_LifeCycleStatusComboBox);
            controlCollection.Add (this.m_TechnicalFormatTextBox);
            controlCollection.Add (this.m_MetadataSchemeTextBox);
            controlCollection.Add (this.m_ClassificationPurposeComboBox);
            controlCollection.Add (this.m_ClassificationDescriptionTextBox);
            controlCollection.Add (this.m_ClassificationKeywordTextBox);
            controlCollection.Add (this.m_GeneralTitleTextBox);
            controlCollection.Add (this.m_GeneralDescriptionTextBox);

            // Returns a new collection on every call, so the caller owns it and may clear it. The
            // nine controls listed match the nine asterisk labels, so adding a required field
            // means adding it in both places.
            return controlCollection;
        }

        /// <summary>
        /// Loads the values from an xml metadata template file.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void m_MetadataTemplateLoadButton_Click (object sender, EventArgs e)
        {
            // The using block disposes the dialog when the block ends, whether or not a file was
            // chosen.
            using (OpenFileDialog openFileDialog = new OpenFileDialog ())
            {
                // The default extension and filter come from the same resource keys as in Save As,
                // so both dialogs offer the same file types.
                openFileDialog.DefaultExt =
                    SCORMResourceManager.GetString ("XML_DEFAULT_EXTENSION_STRING");
                openFileDialog.Filter =
                    SCORMResourceManager.GetString ("TEMPLTE_DIALOG_FILTER_STRING");
                openFileDialog.Title = "Load";

                // Cancelling leaves the page and the path box unchanged.
                if (openFileDialog.ShowDialog () == DialogResult.OK)
                {
                    SCOResourceMetadata resourceMetadata = null;
                    // The serializer targets SCOResourceMetadata, the runtime type Save As writes
                    // from this page, so files saved here can be read back.
                    XmlSerializer xmlSerializer =
                        new XmlSerializer (typeof (SCOResourceMetadata));

                    // These reader settings prohibit DTD processing and give the reader no
                    // resolver, so no external entities or referenced documents are fetched while
                    // parsing. A file that carries a DTD fails to parse.
                    XmlReaderSettings readerSettings = new XmlReaderSettings ();
                    readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                    readerSettings.XmlResolver = null;

                    Stream stream = null;
                    try
                    {
                        //Open the file written above and read values from it.
                        stream = File.OpenRead (openFileDialog.FileName);
                        // Deserialize wraps parse and mapping failures in
                        // InvalidOperationException, including a rejected DTD, and the third catch
                        // reports these as an invalid template. The as cast yields null when
                        // Deserialize returns null, which leads to the error box below.
                        resourceMetadata = xmlSerializer.Deserialize
                            (XmlReader.Create (stream, readerSettings)) as SCOResourceMetadata;

                        // if the resource metadata is valid
                        if (resourceMetadata != null)
                        {
                            // PopulateFields throws ArgumentException for yes/no values it does
                            // not accept. That exception is caught below and reported as an
                            // invalid template.
                            this.PopulateFields (resourceMetadata);
                        }
                        else
                        {
                            DisplayErrorMessageBox (
                                SCORMResourceManager.GetString ("ERROR_INVALID_TEMPLATE"));
                        }

                        // at this point everything has succeeded so the path for the    
                        // template is set
                        m_MetadataTemplatePathTextBox.Text = openFileDialog.FileName;
                    }

                    catch (UnauthorizedAccessException)
                    {
                        // File.OpenRead raises this when the file cannot be opened for reading
                        // under the current permissions.
                        DisplayErrorMessageBox
                            (SCORMResourceManager.GetString ("ERROR_NO_PERMISSION"));
                    }

                    catch (ArgumentException)
                    {
                        // Reached from the yes/no checks in PopulateFields and from File.OpenRead
                        // when the path is malformed.
                        DisplayErrorMessageBox
                            (SCORMResourceManager.GetString ("ERROR_INVALID_TEMPLATE"));
                    }

                    catch (InvalidOperationException)
                    {
                        // Covers XmlSerializer failures, including malformed XML and content that
                        // does not map onto SCOResourceMetadata.
                        DisplayErrorMessageBox
                            (SCORMResourceManager.GetString ("ERROR_INVALID_TEMPLATE"));
                    }

                    finally
                    {
                        // clean up
                        if (stream != null)
                        {
                            // Closing the stream in finally releases the file handle after success
                            // and after every caught failure.
                            stream.Close ();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Save the fields as xml template.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void m_MetadataTemplateSaveAsButton_Click (object sender, EventArgs e)
        {
            // Validation runs before the file dialog opens, so the user is not asked for a path
            // while required fields are empty. Invalid data goes to the else branch and nothing is
            // written.
            if (IsDataValid ())
            {
                using (SaveFileDialog saveFileDialog = new SaveFileDialog ())
                {
                    // CheckFileExists is off so a new file name can be typed. Because the stream
                    // below uses FileMode.Create, an existing file chosen here is replaced.
                    saveFileDialog.CheckFileExists = false;
                    saveFileDialog.DefaultExt =
                        SCORMResourceManager.GetString ("XML_DEFAULT_EXTENSION_STRING");
                    saveFileDialog.Filter =
                        SCORMResourceManager.GetString ("TEMPLTE_DIALOG_FILTER_STRING");
                    saveFileDialog.Title = "Save As";

                    // Passing the page as owner ties the dialog to the page's window while it is
                    // open.
                    if (saveFileDialog.ShowDialog (this) == DialogResult.OK)
                    {
                        // ProvideResourceData re-runs validation and builds a fresh tree from the
                        // current fields.
                        BaseResourceMetadata resourceMetadata =
                            this.ProvideResourceData ();
                        // The serializer is keyed on the runtime type, SCOResourceMetadata for
                        // this page, which matches the type the Load handler deserializes.
                        XmlSerializer xmlSerializer =
                            new XmlSerializer (resourceMetadata.GetType ());

                        Stream stream = null;
                        try
                        {
                            // FileMode.Create creates the file or truncates an existing one before
                            // writing starts.
                            stream = new FileStream
                                (saveFileDialog.FileName, FileMode.Create);
                            // The path box is updated only after Serialize returns, so every
                            // caught failure leaves it showing the previous path.
                            xmlSerializer.Serialize (stream, resourceMetadata);

                            // at this point everything has succeeded so the path for the    
                            // template is set
                            m_MetadataTemplatePathTextBox.Text = saveFileDialog.FileName;
                        }

                        catch (SecurityException)
                        {
                            // Raised when code access security denies the file operation.
                            DisplayErrorMessageBox
                                (SCORMResourceManager.GetString ("You have no permission to the specified location."));
                        }

                        catch (InvalidOperationException ex)
                        {
                            // Serialize wraps its errors in InvalidOperationException, and the
                            // exception's own message is shown.
                            DisplayErrorMessageBox (ex.Message);
                            System.Diagnostics.Process.GetCurrentProcess ().Close ();
                        }

                        catch (UnauthorizedAccessException)
                        {
                            // FileStream raises this for a read-only target or a location the
                            // account may not write to.
                            DisplayErrorMessageBox
                                (SCORMResourceManager.GetString ("ERROR_NO_PERMISSION"));
                        }

                        catch (IOException ex)
                        {
                            // Other I/O failures, such as a locked file or a missing directory,
                            // show the system's own message.
                            DisplayErrorMessageBox (ex.Message);
                        }

                        finally
                        {
                            // clean up
                            if (stream != null)
                            {
                                // Closing the stream in finally releases the file handle whether
                                // or not serialization succeeded.
                                stream.Close ();
                            }
                        }
                    }
                }
            }
            else
            {
                // Shows the base page's invalid-data message box and writes no file.
                this.DisplayDataInvalidMessageBox ();
            }
        }

        /// <summary> 
        /// Init the control.
        /// </summary>
        private void InitializeComponent ()
        {
            // Designer-style setup. Every control is created first, then each is configured and
            // added to its parent, and the layout is resumed once at the end.
            this.m_PaymentRequiredCheckBox = new System.Windows.Forms.CheckBox ();
            this.m_CopyrightsCheckBox = new System.Windows.Forms.CheckBox ();
            this.m_MetadataSchemeTextBox = new System.Windows.Forms.TextBox ();
            this.m_OrganizationItemTextBox = new System.Windows.Forms.TextBox ();
            this.m_OrganizationTextBox = new System.Windows.Forms.TextBox ();
            this.m_MetadataSchemeLabel = new System.Windows.Forms.Label ();
            this.m_OrganizationItemLabel = new System.Windows.Forms.Label ();
            this.m_OrganizationLabel = new System.Windows.Forms.Label ();
            this.m_StepDescriptionLabel = new System.Windows.Forms.Label ();
            this.m_MetadataTemplateGroupBox = new System.Windows.Forms.GroupBox ();
            this.m_MetadataTemplatePathTextBox = new System.Windows.Forms.TextBox ();
            this.m_MetadataTempletePathTextBox = new System.Windows.Forms.Label ();
            this.m_MetadataTemplateLoadButton = new System.Windows.Forms.Button ();
            this.m_MetadataTemplateSaveAsButton = new System.Windows.Forms.Button ();
            this.m_LifeCycleGroupBox = new System.Windows.Forms.GroupBox ();
            this.m_LifeCycleStatusComboBox = new System.Windows.Forms.ComboBox ();
            this.m_LifeCycleVersionTextBox = new System.Windows.Forms.TextBox ();
            this.m_LifeCycleVersionLabel = new System.Windows.Forms.Label ();
            this.m_LifeCycleStatusLabel = new System.Windows.Forms.Label ();
            this.m_LifeCycleStatusAsterikLabel = new System.Windows.Forms.Label ();
            this.m_LifeCycleVersionAsterikLabel = new System.Windows.Forms.Label ();
            this.m_TechnicalGroupBox = new System.Windows.Forms.GroupBox ();
            this.m_TechnicalLocationTextBox = new System.Windows.Forms.TextBox ();
            this.m_TechnicalFormatTextBox = new System.Windows.Forms.TextBox ();
            this.m_TechnicalFormatLabel = new System.Windows.Forms.Label ();
            this.m_TechnicalLocationLabel = new System.Windows.Forms.Label ();
            this.m_TechnicalFormatAsterikLabel = new System.Windows.Forms.Label ();
            this.m_ClassificationGroupBox = new System.Windows.Forms.GroupBox ();
            this.m_ClassificationPurposeComboBox = new System.Windows.Forms.ComboBox ();
            this.m_ClassificationKeywordTextBox = new System.Windows.Forms.TextBox ();
            this.m_ClassificationDescriptionTextBox = new System.Windows.Forms.TextBox ();
            this.m_ClassificationPurposeLabel = new System.Windows.Forms.Label ();
            this.m_ClassificationDescriptionLabel = new System.Windows.Forms.Label ();
            this.m_ClassificationKeywordLabel = new System.Windows.Forms.Label ();
            this.m_ClassificationPurposeAsterikLabel = new System.Windows.Forms.Label ();
            this.m_ClassificationDescriptionAsterikLabel = new System.Windows.Forms.Label ();
            this.m_ClassificationKeywordAsterikLabel = new System.Windows.Forms.Label ();
            this.m_GeneralGroupBox = new System.Windows.Forms.GroupBox ();
            this.m_GeneralKeywordTextBox = new System.Windows.Forms.TextBox ();
            this.m_GeneralDescriptionTextBox = new System.Windows.Forms.TextBox ();
            this.m_GeneralEntryTextBox = new System.Windows.Forms.TextBox ();
            this.m_GeneralCatalogTextBox = new System.Windows.Forms.TextBox ();
            this.m_GeneralTitleTextBox = new System.Windows.Forms.TextBox ();
            this.m_GeneralTitleLabel = new System.Windows.Forms.Label ();
            this.m_GeneralCatalogLabel = new System.Windows.Forms.Label ();
            this.m_GeneralEntryLabel = new System.Windows.Forms.Label ();
            this.m_GeneralDescriptionLabel = new System.Windows.Forms.Label ();
            this.m_GeneralKeywordLabel = new System.Windows.Forms.Label ();
            this.m_GeneralTitleAsterikLabel = new System.Windows.Forms.Label ();
            this.m_GeneralDescriptionAsterikLabel = new System.Windows.Forms.Label ();
            this.m_MetadataSchemeAsterikLabel = new System.Windows.Forms.Label ();
            this.AsteriskDescriptionLabel = new System.Windows.Forms.Label ();
            this.AsteriskDescriptionAskeriskLabel = new System.Windows.Forms.Label ();
            // Layout is suspended on the page and on each group box so the position and size
            // changes below do not each trigger a relayout. The ResumeLayout calls at the end of
            // the method close every one of these.
            this.m_MetadataTemplateGroupBox.SuspendLayout ();
            this.m_LifeCycleGroupBox.SuspendLayout ();
            this.m_TechnicalGroupBox.SuspendLayout ();
            this.m_ClassificationGroupBox.SuspendLayout ();
            this.m_GeneralGroupBox.SuspendLayout ();
            this.SuspendLayout ();
            // 
            // m_PaymentRequiredCheckBox
            // 
            this.m_PaymentRequiredCheckBox.Location = new System.Drawing.Point (376, 248);
            this.m_PaymentRequiredCheckBox.Name = "m_PaymentRequiredCheckBox";
            this.m_PaymentRequiredCheckBox.Size = new System.Drawing.Size (176, 20);
            // Tab indices on the page run from 0 for the step description to 16 for the legend
            // asterisk. Controls inside a group box have their own numbering starting again at 0.
            this.m_PaymentRequiredCheckBox.TabIndex = 12;
            this.m_PaymentRequiredCheckBox.Text = "Use Payment Required";
            // 
            // m_CopyrightsCheckBox
            // 
            this.m_CopyrightsCheckBox.Location = new System.Drawing.Point (376, 224);
            this.m_CopyrightsCheckBox.Name = "m_CopyrightsCheckBox";
            this.m_CopyrightsCheckBox.Size = new System.Drawing.Size (176, 20);
            this.m_CopyrightsCheckBox.TabIndex = 11;
            this.m_CopyrightsCheckBox.Text = "Copyrights or Restrictions";
            // 
            // m_MetadataSchemeTextBox
            // 
            this.m_MetadataSchemeTextBox.Location = new System.Drawing.Point (376, 192);
            // Every free-text box and both combo boxes cap typed input at 255 characters.
            this.m_MetadataSchemeTextBox.MaxLength = 255;
            this.m_MetadataSchemeTextBox.Name = "m_MetadataSchemeTextBox";
            this.m_MetadataSchemeTextBox.Size = new System.Drawing.Size (152, 20);
            this.m_MetadataSchemeTextBox.TabIndex = 10;
            // 
            // m_OrganizationItemTextBox
            // 
            this.m_OrganizationItemTextBox.Location = new System.Drawing.Point (387, 64);
            // The organization row sits at y 64, just under the 48-pixel-high step description. It
            // has the label at x 8 and its box at x 98, then the item label at x 276 and its box
            // at x 387.
            this.m_OrganizationItemTextBox.MaxLength = 255;
            this.m_OrganizationItemTextBox.Name = "m_OrganizationItemTextBox";
            this.m_OrganizationItemTextBox.Size = new System.Drawing.Size (157, 20);
            this.m_OrganizationItemTextBox.TabIndex = 4;
            // 
            // m_OrganizationTextBox
            // 
            this.m_OrganizationTextBox.Location = new System.Drawing.Point (98, 64);
            this.m_OrganizationTextBox.MaxLength = 255;
            this.m_OrganizationTextBox.Name = "m_OrganizationTextBox";
            this.m_OrganizationTextBox.Size = new System.Drawing.Size (152, 20);
            this.m_OrganizationTextBox.TabIndex = 2;
            // 
            // m_MetadataSchemeLabel
            // 
            this.m_MetadataSchemeLabel.Location = new System.Drawing.Point (392, 176);
            this.m_MetadataSchemeLabel.Name = "m_MetadataSchemeLabel";
            this.m_MetadataSchemeLabel.Size = new System.Drawing.Size (128, 23);
            this.m_MetadataSchemeLabel.TabIndex = 9;
            this.m_MetadataSchemeLabel.Text = "Metadata Scheme";
            // 
            // m_OrganizationItemLabel
            // 
            this.m_OrganizationItemLabel.Location = new System.Drawing.Point (276, 64);
            this.m_OrganizationItemLabel.Name = "m_OrganizationItemLabel";
            this.m_OrganizationItemLabel.Size = new System.Drawing.Size (100, 23);
            this.m_OrganizationItemLabel.TabIndex = 3;
            this.m_OrganizationItemLabel.Text = "Organization Item";
            // 
            // m_OrganizationLabel
            // 
            this.m_OrganizationLabel.Location = new System.Drawing.Point (8, 64);
            this.m_OrganizationLabel.Name = "m_OrganizationLabel";
            this.m_OrganizationLabel.Size = new System.Drawing.Size (108, 23);
            this.m_OrganizationLabel.TabIndex = 1;
            this.m_OrganizationLabel.Text = "Organization";
            // 
            // m_StepDescriptionLabel
            // 
            this.m_StepDescriptionLabel.BackColor = System.Drawing.SystemColors.Window;
            // The step description spans the full page width of 552 pixels in bold, with the
            // window background, as the page header.
            this.m_StepDescriptionLabel.Font = new System.Drawing.Font ("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
            this.m_StepDescriptionLabel.ForeColor = System.Drawing.SystemColors.WindowText;
            this.m_StepDescriptionLabel.Location = new System.Drawing.Point (0, 0);
            this.m_StepDescriptionLabel.Name = "m_StepDescriptionLabel";
            this.m_StepDescriptionLabel.Size = new System.Drawing.Size (552, 48);
            this.m_StepDescriptionLabel.TabIndex = 0;
            // The header text is split over two lines by the embedded CR LF.
            this.m_StepDescriptionLabel.Text = "Enter metadata pertaining to the HTML page or, optionally,\r\nload an HTML metadat" +
                "a template file.";
            this.m_StepDescriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_MetadataTemplateGroupBox
            // 
            this.m_MetadataTemplateGroupBox.Controls.Add (this.m_MetadataTemplatePathTextBox);
            // The template group box holds the path label, the path box and both buttons, so they
            // move together with the box at (8, 104).
            this.m_MetadataTemplateGroupBox.Controls.Add (this.m_MetadataTempletePathTextBox);
            this.m_MetadataTemplateGroupBox.Controls.Add (this.m_MetadataTemplateLoadButton);
            this.m_MetadataTemplateGroupBox.Controls.Add (this.m_MetadataTemplateSaveAsButton);
            this.m_MetadataTemplateGroupBox.Location = new System.Drawing.Point (8, 104);
            this.m_MetadataTemplateGroupBox.Name = "m_MetadataTemplateGroupBox";
            this.m_MetadataTemplateGroupBox.Size = new System.Drawing.Size (536, 56);
            this.m_MetadataTemplateGroupBox.TabIndex = 5;
            this.m_MetadataTemplateGroupBox.TabStop = false;
            this.m_MetadataTemplateGroupBox.Text = "HTML Metadata Template";
            // 
            // m_MetadataTemplatePathTextBox
            // 
            this.m_MetadataTemplatePathTextBox.Enabled = false;
            // Disabled so the user cannot edit it; only the Load and Save As handlers write to it.
            this.m_MetadataTemplatePathTextBox.Location = new System.Drawing.Point (48, 16);
            this.m_MetadataTemplatePathTextBox.Name = "m_MetadataTemplatePathTextBox";
            this.m_MetadataTemplatePathTextBox.Size = new System.Drawing.Size (296, 20);
            this.m_MetadataTemplatePathTextBox.TabIndex = 1;
            // 
            // m_MetadataTempletePathTextBox
            // 
            this.m_MetadataTempletePathTextBox.Location = new System.Drawing.Point (8, 16);
            this.m_MetadataTempletePathTextBox.Name = "m_MetadataTempletePathTextBox";
            this.m_MetadataTempletePathTextBox.Size = new System.Drawing.Size (100, 23);
            this.m_MetadataTempletePathTextBox.TabIndex = 0;
            this.m_MetadataTempletePathTextBox.Text = "Path";
            // 
            // m_MetadataTemplateLoadButton
            // 
            this.m_MetadataTemplateLoadButton.Location = new System.Drawing.Point (360, 16);
            this.m_MetadataTemplateLoadButton.Name = "m_MetadataTemplateLoadButton";
            this.m_MetadataTemplateLoadButton.Size = new System.Drawing.Size (75, 23);
            this.m_MetadataTemplateLoadButton.TabIndex = 2;
            this.m_MetadataTemplateLoadButton.Text = "Load...";
            // Wires the Load handler to the button's Click event.
            this.m_MetadataTemplateLoadButton.Click += new System.EventHandler (this.m_MetadataTemplateLoadButton_Click);
            // 
            // m_MetadataTemplateSaveAsButton
            // 
            this.m_MetadataTemplateSaveAsButton.Location = new System.Drawing.Point (448, 16);
            this.m_MetadataTemplateSaveAsButton.Name = "m_MetadataTemplateSaveAsButton";
            this.m_MetadataTemplateSaveAsButton.Size = new System.Drawing.Size (75, 23);
            this.m_MetadataTemplateSaveAsButton.TabIndex = 3;
            this.m_MetadataTemplateSaveAsButton.Text = "Save As...";
            // Wires the Save As handler to the button's Click event.
            this.m_MetadataTemplateSaveAsButton.Click += new System.EventHandler (this.m_MetadataTemplateSaveAsButton_Click);
            // 
            // m_LifeCycleGroupBox
            // 
            this.m_LifeCycleGroupBox.Controls.Add (this.m_LifeCycleStatusComboBox);
            this.m_LifeCycleGroupBox.Controls.Add (this.m_LifeCycleVersionTextBox);
            this.m_LifeCycleGroupBox.Controls.Add (this.m_LifeCycleVersionLabel);
            this.m_LifeCycleGroupBox.Controls.Add (this.m_LifeCycleStatusLabel);
            this.m_LifeCycleGroupBox.Controls.Add (this.m_LifeCycleStatusAsterikLabel);
            this.m_LifeCycleGroupBox.Controls.Add (this.m_LifeCycleVersionAsterikLabel);
            this.m_LifeCycleGroupBox.Location = new System.Drawing.Point (8, 176);
            this.m_LifeCycleGroupBox.Name = "m_LifeCycleGroupBox";
            this.m_LifeCycleGroupBox.Size = new System.Drawing.Size (176, 112);
            this.m_LifeCycleGroupBox.TabIndex = 6;
            this.m_LifeCycleGroupBox.TabStop = false;
            this.m_LifeCycleGroupBox.Text = "Life Cycle";
            // 
            // m_LifeCycleStatusComboBox
            // 
            this.m_LifeCycleStatusComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // These four items are the only values the status list can hold. ProvideResourceData
            // writes the picked item's text as the status value.
            this.m_LifeCycleStatusComboBox.Items.AddRange (new object [] {
            "Draft",
            "Final",
            "Revised",
            "Unavailable"});
            this.m_LifeCycleStatusComboBox.Location = new System.Drawing.Point (8, 72);
            this.m_LifeCycleStatusComboBox.MaxLength = 255;
            this.m_LifeCycleStatusComboBox.Name = "m_LifeCycleStatusComboBox";
            this.m_LifeCycleStatusComboBox.Size = new System.Drawing.Size (152, 21);
            this.m_LifeCycleStatusComboBox.TabIndex = 5;
            // 
            // m_LifeCycleVersionTextBox
            // 
            this.m_LifeCycleVersionTextBox.Location = new System.Drawing.Point (8, 32);
            this.m_LifeCycleVersionTextBox.MaxLength = 255;
            this.m_LifeCycleVersionTextBox.Name = "m_LifeCycleVersionTextBox";
            this.m_LifeCycleVersionTextBox.Size = new System.Drawing.Size (152, 20);
            this.m_LifeCycleVersionTextBox.TabIndex = 2;
            // 
            // m_LifeCycleVersionLabel
            // 
            this.m_LifeCycleVersionLabel.Location = new System.Drawing.Point (24, 16);
            this.m_LifeCycleVersionLabel.Name = "m_LifeCycleVersionLabel";
            this.m_LifeCycleVersionLabel.Size = new System.Drawing.Size (100, 23);
            this.m_LifeCycleVersionLabel.TabIndex = 1;
            this.m_LifeCycleVersionLabel.Text = "Version";
            // 
            // m_LifeCycleStatusLabel
            // 
            this.m_LifeCycleStatusLabel.Location = new System.Drawing.Point (24, 56);
            this.m_LifeCycleStatusLabel.Name = "m_LifeCycleStatusLabel";
            this.m_LifeCycleStatusLabel.Size = new System.Drawing.Size (100, 23);
            this.m_LifeCycleStatusLabel.TabIndex = 4;
            this.m_LifeCycleStatusLabel.Text = "Status";
            // 
            // m_LifeCycleStatusAsterikLabel
            // 
            this.m_LifeCycleStatusAsterikLabel.Font = new System.Drawing.Font ("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            // Each asterisk label sits at x 8, left of its field label at x 24, and uses a
            // 15.75-point font so it reads as a large prefix mark.
            this.m_LifeCycleStatusAsterikLabel.Location = new System.Drawing.Point (8, 56);
            this.m_LifeCycleStatusAsterikLabel.Name = "m_LifeCycleStatusAsterikLabel";
            this.m_LifeCycleStatusAsterikLabel.Size = new System.Drawing.Size (24, 23);
            this.m_LifeCycleStatusAsterikLabel.TabIndex = 3;
            this.m_LifeCycleStatusAsterikLabel.Text = "*";
            // 
            // m_LifeCycleVersionAsterikLabel
            // 
            this.m_LifeCycleVersionAsterikLabel.Font = new System.Drawing.Font ("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.m_LifeCycleVersionAsterikLabel.Location = new System.Drawing.Point (8, 16);
            this.m_LifeCycleVersionAsterikLabel.Name = "m_LifeCycleVersionAsterikLabel";
            this.m_LifeCycleVersionAsterikLabel.Size = new System.Drawing.Size (24, 23);
            this.m_LifeCycleVersionAsterikLabel.TabIndex = 0;
            this.m_LifeCycleVersionAsterikLabel.Text = "*";
            // 
            // m_TechnicalGroupBox
            // 
            this.m_TechnicalGroupBox.Controls.Add (this.m_TechnicalLocationTextBox);
            this.m_TechnicalGroupBox.Controls.Add (this.m_TechnicalFormatTextBox);
            this.m_TechnicalGroupBox.Controls.Add (this.m_TechnicalFormatLabel);
            this.m_TechnicalGroupBox.Controls.Add (this.m_TechnicalLocationLabel);
            this.m_TechnicalGroupBox.Controls.Add (this.m_TechnicalFormatAsterikLabel);
            // Life cycle (x 8, width 176, ending at 184), technical (x 192, ending at 368) and the
            // scheme column at x 376 form three columns at y 176, each group box 112 pixels high.
            this.m_TechnicalGroupBox.Location = new System.Drawing.Point (192, 176);
            this.m_TechnicalGroupBox.Name = "m_TechnicalGroupBox";
            this.m_TechnicalGroupBox.Size = new System.Drawing.Size (176, 112);
            this.m_TechnicalGroupBox.TabIndex = 7;
            this.m_TechnicalGroupBox.TabStop = false;
            this.m_TechnicalGroupBox.Text = "Technical";
            // 
            // m_TechnicalLocationTextBox
            // 
            this.m_TechnicalLocationTextBox.Location = new System.Drawing.Point (8, 72);
            this.m_TechnicalLocationTextBox.MaxLength = 255;
            this.m_TechnicalLocationTextBox.Name = "m_TechnicalLocationTextBox";
            this.m_TechnicalLocationTextBox.Size = new System.Drawing.Size (152, 20);
            this.m_TechnicalLocationTextBox.TabIndex = 4;
            // 
            // m_TechnicalFormatTextBox
            // 
            this.m_TechnicalFormatTextBox.Location = new System.Drawing.Point (8, 32);
            this.m_TechnicalFormatTextBox.MaxLength = 255;
            this.m_TechnicalFormatTextBox.Name = "m_TechnicalFormatTextBox";
            this.m_TechnicalFormatTextBox.Size = new System.Drawing.Size (152, 20);
            this.m_TechnicalFormatTextBox.TabIndex = 2;
            // 
            // m_TechnicalFormatLabel
            // 
            this.m_TechnicalFormatLabel.Location = new System.Drawing.Point (24, 16);
            this.m_TechnicalFormatLabel.Name = "m_TechnicalFormatLabel";
            this.m_TechnicalFormatLabel.Size = new System.Drawing.Size (100, 23);
            this.m_TechnicalFormatLabel.TabIndex = 1;
            this.m_TechnicalFormatLabel.Text = "Format";
            // 
            // m_TechnicalLocationLabel
            // 
            this.m_TechnicalLocationLabel.Location = new System.Drawing.Point (8, 56);
            this.m_TechnicalLocationLabel.Name = "m_TechnicalLocationLabel";
            this.m_TechnicalLocationLabel.Size = new System.Drawing.Size (100, 23);
            this.m_TechnicalLocationLabel.TabIndex = 3;
            this.m_TechnicalLocationLabel.Text = "Location";
            // 
            // m_TechnicalFormatAsterikLabel
            // 
            this.m_TechnicalFormatAsterikLabel.Font = new System.Drawing.Font ("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.m_TechnicalFormatAsterikLabel.Location = new System.Drawing.Point (8, 16);
            this.m_TechnicalFormatAsterikLabel.Name = "m_TechnicalFormatAsterikLabel";
            this.m_TechnicalFormatAsterikLabel.Size = new System.Drawing.Size (24, 23);
            this.m_TechnicalFormatAsterikLabel.TabIndex = 0;
            this.m_TechnicalFormatAsterikLabel.Text = "*";
            // 
            // m_ClassificationGroupBox
            // 
            this.m_ClassificationGroupBox.Controls.Add (this.m_ClassificationPurposeComboBox);
            this.m_ClassificationGroupBox.Controls.Add (this.m_ClassificationKeywordTextBox);
            this.m_ClassificationGroupBox.Controls.Add (this.m_ClassificationDescriptionTextBox);
            this.m_ClassificationGroupBox.Controls.Add (this.m_ClassificationPurposeLabel);
            this.m_ClassificationGroupBox.Controls.Add (this.m_ClassificationDescriptionLabel);
            this.m_ClassificationGroupBox.Controls.Add (this.m_ClassificationKeywordLabel);
            this.m_ClassificationGroupBox.Controls.Add (this.m_ClassificationPurposeAsterikLabel);
            this.m_ClassificationGroupBox.Controls.Add (this.m_ClassificationDescriptionAsterikLabel);
            this.m_ClassificationGroupBox.Controls.Add (this.m_ClassificationKeywordAsterikLabel);
            // Classification starts at y 296, which is the row's 176 plus its 112-pixel height
            // plus an 8-pixel gap.
            this.m_ClassificationGroupBox.Location = new System.Drawing.Point (8, 296);
            this.m_ClassificationGroupBox.Name = "m_ClassificationGroupBox";
            this.m_ClassificationGroupBox.Size = new System.Drawing.Size (536, 64);
            this.m_ClassificationGroupBox.TabIndex = 13;
            this.m_ClassificationGroupBox.TabStop = false;
            this.m_ClassificationGroupBox.Text = "Classification";
            // 
            // m_ClassificationPurposeComboBox
            // 
            this.m_ClassificationPurposeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // The eight purpose items are the only values the purpose list can hold. The picked
            // text is wrapped as the classification purpose value.
            this.m_ClassificationPurposeComboBox.Items.AddRange (new object [] {
            "Discipline",
            "Idea",
            "Prerequisite",
            "Educational Objective",
            "Accessibility Restrictions",
            "Educational Level",
            "Skill Level",
            "Security Level"});
            this.m_ClassificationPurposeComboBox.Location = new System.Drawing.Point (8, 32);
            this.m_ClassificationPurposeComboBox.MaxLength = 255;
            this.m_ClassificationPurposeComboBox.Name = "m_ClassificationPurposeComboBox";
            this.m_ClassificationPurposeComboBox.Size = new System.Drawing.Size (152, 21);
            this.m_ClassificationPurposeComboBox.TabIndex = 2;
            // 
            // m_ClassificationKeywordTextBox
            // 
            this.m_ClassificationKeywordTextBox.Location = new System.Drawing.Point (360, 32);
            this.m_ClassificationKeywordTextBox.MaxLength = 255;
            this.m_ClassificationKeywordTextBox.Name = "m_ClassificationKeywordTextBox";
            this.m_ClassificationKeywordTextBox.Size = new System.Drawing.Size (152, 20);
            this.m_ClassificationKeywordTextBox.TabIndex = 8;
            // 
            // m_ClassificationDescriptionTextBox
            // 
            this.m_ClassificationDescriptionTextBox.Location = new System.Drawing.Point (184, 32);
            this.m_ClassificationDescriptionTextBox.MaxLength = 255;
            this.m_ClassificationDescriptionTextBox.Name = "m_ClassificationDescriptionTextBox";
            this.m_ClassificationDescriptionTextBox.Size = new System.Drawing.Size (152, 20);
            this.m_ClassificationDescriptionTextBox.TabIndex = 5;
            // 
            // m_ClassificationPurposeLabel
            // 
            this.m_ClassificationPurposeLabel.Location = new System.Drawing.Point (24, 16);
            this.m_ClassificationPurposeLabel.Name = "m_ClassificationPurposeLabel";
            this.m_ClassificationPurposeLabel.Size = new System.Drawing.Size (100, 23);
            this.m_ClassificationPurposeLabel.TabIndex = 1;
            this.m_ClassificationPurposeLabel.Text = "Purpose";
            // 
            // m_ClassificationDescriptionLabel
            // 
            this.m_ClassificationDescriptionLabel.Location = new System.Drawing.Point (200, 16);
            this.m_ClassificationDescriptionLabel.Name = "m_ClassificationDescriptionLabel";
            this.m_ClassificationDescriptionLabel.Size = new System.Drawing.Size (100, 23);
            this.m_ClassificationDescriptionLabel.TabIndex = 4;
            this.m_ClassificationDescriptionLabel.Text = "Description";
            // 
            // m_ClassificationKeywordLabel
            // 
            this.m_ClassificationKeywordLabel.Location = new System.Drawing.Point (376, 16);
            this.m_ClassificationKeywordLabel.Name = "m_ClassificationKeywordLabel";
            this.m_ClassificationKeywordLabel.Size = new System.Drawing.Size (100, 23);
            this.m_ClassificationKeywordLabel.TabIndex = 7;
            this.m_ClassificationKeywordLabel.Text = "Keyword";
            // 
            // m_ClassificationPurposeAsterikLabel
            // 
            this.m_ClassificationPurposeAsterikLabel.Font = new System.Drawing.Font ("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.m_ClassificationPurposeAsterikLabel.Location = new System.Drawing.Point (8, 16);
            this.m_ClassificationPurposeAsterikLabel.Name = "m_ClassificationPurposeAsterikLabel";
            this.m_ClassificationPurposeAsterikLabel.Size = new System.Drawing.Size (24, 23);
            this.m_ClassificationPurposeAsterikLabel.TabIndex = 0;
            this.m_ClassificationPurposeAsterikLabel.Text = "*";
            // 
            // m_ClassificationDescriptionAsterikLabel
            // 
            this.m_ClassificationDescriptionAsterikLabel.Font = new System.Drawing.Font ("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.m_ClassificationDescriptionAsterikLabel.Location = new System.Drawing.Point (184, 16);
            this.m_ClassificationDescriptionAsterikLabel.Name = "m_ClassificationDescriptionAsterikLabel";
            this.m_ClassificationDescriptionAsterikLabel.Size = new System.Drawing.Size (24, 23);
            this.m_ClassificationDescriptionAsterikLabel.TabIndex = 3;
            this.m_ClassificationDescriptionAsterikLabel.Text = "*";
            // 
            // m_ClassificationKeywordAsterikLabel
            // 
            this.m_ClassificationKeywordAsterikLabel.Font = new System.Drawing.Font ("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.m_ClassificationKeywordAsterikLabel.Location = new System.Drawing.Point (360, 16);
            this.m_ClassificationKeywordAsterikLabel.Name = "m_ClassificationKeywordAsterikLabel";
            this.m_ClassificationKeywordAsterikLabel.Size = new System.Drawing.Size (24, 23);
            this.m_ClassificationKeywordAsterikLabel.TabIndex = 6;
            this.m_ClassificationKeywordAsterikLabel.Text = "*";
            // 
            // m_GeneralGroupBox
            // 
            this.m_GeneralGroupBox.Controls.Add (this.m_GeneralKeywordTextBox);
            this.m_GeneralGroupBox.Controls.Add (this.m_GeneralDescriptionTextBox);
            this.m_GeneralGroupBox.Controls.Add (this.m_GeneralEntryTextBox);
            this.m_GeneralGroupBox.Controls.Add (this.m_GeneralCatalogTextBox);
            this.m_GeneralGroupBox.Controls.Add (this.m_GeneralTitleTextBox);
            this.m_GeneralGroupBox.Controls.Add (this.m_GeneralTitleLabel);
            this.m_GeneralGroupBox.Controls.Add (this.m_GeneralCatalogLabel);
            this.m_GeneralGroupBox.Controls.Add (this.m_GeneralEntryLabel);
            this.m_GeneralGroupBox.Controls.Add (this.m_GeneralDescriptionLabel);
            this.m_GeneralGroupBox.Controls.Add (this.m_GeneralKeywordLabel);
            this.m_GeneralGroupBox.Controls.Add (this.m_GeneralTitleAsterikLabel);
            this.m_GeneralGroupBox.Controls.Add (this.m_GeneralDescriptionAsterikLabel);
            // General starts at y 368, which is classification's 296 plus its 64-pixel height plus
            // 8. Its 104-pixel height ends at 472.
            this.m_GeneralGroupBox.Location = new System.Drawing.Point (8, 368);
            this.m_GeneralGroupBox.Name = "m_GeneralGroupBox";
            this.m_GeneralGroupBox.Size = new System.Drawing.Size (536, 104);
            this.m_GeneralGroupBox.TabIndex = 14;
            this.m_GeneralGroupBox.TabStop = false;
            this.m_GeneralGroupBox.Text = "General";
            // 
            // m_GeneralKeywordTextBox
            // 
            this.m_GeneralKeywordTextBox.Location = new System.Drawing.Point (184, 72);
            this.m_GeneralKeywordTextBox.MaxLength = 255;
            this.m_GeneralKeywordTextBox.Name = "m_GeneralKeywordTextBox";
            this.m_GeneralKeywordTextBox.Size = new System.Drawing.Size (152, 20);
            this.m_GeneralKeywordTextBox.TabIndex = 11;
            // 
            // m_GeneralDescriptionTextBox
            // 
            this.m_GeneralDescriptionTextBox.Location = new System.Drawing.Point (8, 72);
            this.m_GeneralDescriptionTextBox.MaxLength = 255;
            this.m_GeneralDescriptionTextBox.Name = "m_GeneralDescriptionTextBox";
            this.m_GeneralDescriptionTextBox.Size = new System.Drawing.Size (152, 20);
            this.m_GeneralDescriptionTextBox.TabIndex = 9;
            // 
            // m_GeneralEntryTextBox
            // 
            this.m_GeneralEntryTextBox.Location = new System.Drawing.Point (360, 32);
            this.m_GeneralEntryTextBox.MaxLength = 255;
            this.m_GeneralEntryTextBox.Name = "m_GeneralEntryTextBox";
            this.m_GeneralEntryTextBox.Size = new System.Drawing.Size (152, 20);
            this.m_GeneralEntryTextBox.TabIndex = 6;
            // 
            // m_GeneralCatalogTextBox
            // 
            this.m_GeneralCatalogTextBox.Location = new System.Drawing.Point (184, 32);
            this.m_GeneralCatalogTextBox.MaxLength = 255;
            this.m_GeneralCatalogTextBox.Name = "m_GeneralCatalogTextBox";
            this.m_GeneralCatalogTextBox.Size = new System.Drawing.Size (152, 20);
            this.m_GeneralCatalogTextBox.TabIndex = 4;
            // 
            // m_GeneralTitleTextBox
            // 
            this.m_GeneralTitleTextBox.Location = new System.Drawing.Point (8, 32);
            this.m_GeneralTitleTextBox.MaxLength = 255;
            this.m_GeneralTitleTextBox.Name = "m_GeneralTitleTextBox";
            this.m_GeneralTitleTextBox.Size = new System.Drawing.Size (152, 20);
            this.m_GeneralTitleTextBox.TabIndex = 2;
            // 
            // m_GeneralTitleLabel
            // 
            this.m_GeneralTitleLabel.Location = new System.Drawing.Point (24, 16);
            this.m_GeneralTitleLabel.Name = "m_GeneralTitleLabel";
            this.m_GeneralTitleLabel.Size = new System.Drawing.Size (100, 23);
            this.m_GeneralTitleLabel.TabIndex = 1;
            this.m_GeneralTitleLabel.Text = "Title";
            // 
            // m_GeneralCatalogLabel
            // 
            this.m_GeneralCatalogLabel.Location = new System.Drawing.Point (184, 16);
            this.m_GeneralCatalogLabel.Name = "m_GeneralCatalogLabel";
            this.m_GeneralCatalogLabel.Size = new System.Drawing.Size (100, 23);
            this.m_GeneralCatalogLabel.TabIndex = 3;
            this.m_GeneralCatalogLabel.Text = "Catalog";
            // 
            // m_GeneralEntryLabel
            // 
            this.m_GeneralEntryLabel.Location = new System.Drawing.Point (360, 16);
            this.m_GeneralEntryLabel.Name = "m_GeneralEntryLabel";
            this.m_GeneralEntryLabel.Size = new System.Drawing.Size (100, 23);
            this.m_GeneralEntryLabel.TabIndex = 5;
            this.m_GeneralEntryLabel.Text = "Entry";
            // 
            // m_GeneralDescriptionLabel
            // 
            this.m_GeneralDescriptionLabel.Location = new System.Drawing.Point (24, 56);
            this.m_GeneralDescriptionLabel.Name = "m_GeneralDescriptionLabel";
            this.m_GeneralDescriptionLabel.Size = new System.Drawing.Size (100, 23);
            this.m_GeneralDescriptionLabel.TabIndex = 8;
            this.m_GeneralDescriptionLabel.Text = "Description";
            // 
            // m_GeneralKeywordLabel
            // 
            this.m_GeneralKeywordLabel.Location = new System.Drawing.Point (184, 56);
            this.m_GeneralKeywordLabel.Name = "m_GeneralKeywordLabel";
            this.m_GeneralKeywordLabel.Size = new System.Drawing.Size (100, 23);
            this.m_GeneralKeywordLabel.TabIndex = 10;
            this.m_GeneralKeywordLabel.Text = "Keyword";
            // 
            // m_GeneralTitleAsterikLabel
            // 
            this.m_GeneralTitleAsterikLabel.Font = new System.Drawing.Font ("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.m_GeneralTitleAsterikLabel.Location = new System.Drawing.Point (8, 16);
            this.m_GeneralTitleAsterikLabel.Name = "m_GeneralTitleAsterikLabel";
            this.m_GeneralTitleAsterikLabel.Size = new System.Drawing.Size (24, 23);
            this.m_GeneralTitleAsterikLabel.TabIndex = 0;
            this.m_GeneralTitleAsterikLabel.Text = "*";
            // 
            // m_GeneralDescriptionAsterikLabel
            // 
            this.m_GeneralDescriptionAsterikLabel.Font = new System.Drawing.Font ("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.m_GeneralDescriptionAsterikLabel.Location = new System.Drawing.Point (8, 56);
            this.m_GeneralDescriptionAsterikLabel.Name = "m_GeneralDescriptionAsterikLabel";
            this.m_GeneralDescriptionAsterikLabel.Size = new System.Drawing.Size (24, 23);
            this.m_GeneralDescriptionAsterikLabel.TabIndex = 7;
            this.m_GeneralDescriptionAsterikLabel.Text = "*";
            // 
            // m_MetadataSchemeAsterikLabel
            // 
            this.m_MetadataSchemeAsterikLabel.Font = new System.Drawing.Font ("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.m_MetadataSchemeAsterikLabel.Location = new System.Drawing.Point (376, 176);
            this.m_MetadataSchemeAsterikLabel.Name = "m_MetadataSchemeAsterikLabel";
            this.m_MetadataSchemeAsterikLabel.Size = new System.Drawing.Size (24, 23);
            this.m_MetadataSchemeAsterikLabel.TabIndex = 8;
            this.m_MetadataSchemeAsterikLabel.Text = "*";
            // 
            // AsteriskDescriptionLabel
            // 
            this.AsteriskDescriptionLabel.Location = new System.Drawing.Point (32, 480);
            this.AsteriskDescriptionLabel.Name = "AsteriskDescriptionLabel";
            this.AsteriskDescriptionLabel.Size = new System.Drawing.Size (184, 32);
            this.AsteriskDescriptionLabel.TabIndex = 15;
            this.AsteriskDescriptionLabel.Text = " All fields marked with an asterisk are mandatory.";
            // 
            // AsteriskDescriptionAskeriskLabel
            // 
            this.AsteriskDescriptionAskeriskLabel.Font = new System.Drawing.Font ("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.AsteriskDescriptionAskeriskLabel.Location = new System.Drawing.Point (16, 480);
            this.AsteriskDescriptionAskeriskLabel.Name = "AsteriskDescriptionAskeriskLabel";
            this.AsteriskDescriptionAskeriskLabel.Size = new System.Drawing.Size (24, 23);
            this.AsteriskDescriptionAskeriskLabel.TabIndex = 16;
            this.AsteriskDescriptionAskeriskLabel.Text = "*";
            // 
            // SCORM12HTMLMetadataPage
            // 
            this.Controls.Add (this.AsteriskDescriptionLabel);
            this.Controls.Add (this.AsteriskDescriptionAskeriskLabel);
            this.Controls.Add (this.m_MetadataSchemeTextBox);
            this.Controls.Add (this.m_MetadataSchemeLabel);
            this.Controls.Add (this.m_MetadataSchemeAsterikLabel);
            this.Controls.Add (this.m_GeneralGroupBox);
            this.Controls.Add (this.m_PaymentRequiredCheckBox);
            this.Controls.Add (this.m_CopyrightsCheckBox);
            this.Controls.Add (this.m_OrganizationItemTextBox);
            this.Controls.Add (this.m_OrganizationTextBox);
            this.Controls.Add (this.m_OrganizationItemLabel);
            this.Controls.Add (this.m_OrganizationLabel);
            this.Controls.Add (this.m_StepDescriptionLabel);
            this.Controls.Add (this.m_MetadataTemplateGroupBox);
            this.Controls.Add (this.m_LifeCycleGroupBox);
            this.Controls.Add (this.m_TechnicalGroupBox);
            this.Controls.Add (this.m_ClassificationGroupBox);
            this.Name = "SCORM12HTMLMetadataPage";
            // The 552 by 520 page fits the full-width header and the legend, whose 32-pixel height
            // ends at 512.
            this.Size = new System.Drawing.Size (552, 520);
            // Each container resumes layout without an immediate pass and then gets one explicit
            // PerformLayout. The inner group boxes go first, then the page itself.
            this.m_MetadataTemplateGroupBox.ResumeLayout (false);
            this.m_MetadataTemplateGroupBox.PerformLayout ();
            this.m_LifeCycleGroupBox.ResumeLayout (false);
            this.m_LifeCycleGroupBox.PerformLayout ();
            this.m_TechnicalGroupBox.ResumeLayout (false);
            this.m_TechnicalGroupBox.PerformLayout ();
            this.m_ClassificationGroupBox.ResumeLayout (false);
            this.m_ClassificationGroupBox.PerformLayout ();
            this.m_GeneralGroupBox.ResumeLayout (false);
            this.m_GeneralGroupBox.PerformLayout ();
            this.ResumeLayout (false);
            this.PerformLayout ();

        }

        #endregion
    }
}
