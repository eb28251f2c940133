/*
 * A wizard page that collects SCORM 1.2 metadata in WinForms controls and turns it into an
 * SCOResourceMetadata object, or fills the controls back from one. When Show is reached from the
 * HTML metadata page, it copies that page's manifest data and General fields into disabled boxes.
 * The user then edits the life cycle, technical, meta-metadata, rights and classification
 * controls. IsDataValid checks the mandatory ones, and ProvideResourceData reads every control
 * into a new metadata tree. The template buttons link the two directions: Save As validates,
 * builds and serializes, while Load deserializes and hands the result to PopulateFields.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.SCORM.DataClasses.MetadataClasses;
using RallaLia.PKM.SCORM.DataClasses.MetadataClasses.Scorm12;
using RallaLia.PKM.SCORM.Resources;

namespace RallaLia.PKM.SCORM.UserInterface.Dialogs
{
    /// <summary>
    /// Wizard page for the 3KO metadata step. It gathers life cycle, technical, meta-metadata,
    /// rights, classification and general fields into an SCOResourceMetadata. It can also load or
    /// save those fields as an XML template.
    /// </summary>
    internal class SCORM12ThreeKOMetadataPage : BaseSCORMWizardPage
    {
        /// <summary>
        /// Returns the fixed CAPTION constant rather than a resource lookup, so the step title is
        /// not localized, unlike the error message below.
        /// </summary>
        public override string Caption
        {
            get { return CAPTION; }
        }

        /// <summary>
        /// Looked up from the resource manager on every read, so it follows whatever culture the
        /// resources resolve to at that moment.
        /// </summary>
        public override string InvalidDataErrorMessage
        {
            get { return SCORMResourceManager.GetString("INPUT_DATA_INVALID_ERROR"); }
        }

        private const string CAPTION = "SCORM 1.2 Wizard Step 2 - 3KO";

        /// <summary>
        /// Together with m_CopyrightsCheckBox, this box is stored as a yes/no vocabulary value in
        /// Rights rather than as a boolean.
        /// </summary>
        private CheckBox m_PaymentRequiredCheckBox;
        private CheckBox m_CopyrightsCheckBox;
        /// <summary>
        /// Its text becomes the single meta-metadata entry written by ProvideResourceData, and only
        /// the first entry of a loaded template is shown back here.
        /// </summary>
        private TextBox m_MetadataSchemeTextBox;
        /// <summary>
        /// Both organization boxes are disabled and filled only from the manifest data in Show.
        /// ProvideResourceData does not read them.
        /// </summary>
        private TextBox m_OrganizationItemTextBox;
        private TextBox m_OrganizationTextBox;
        private Label m_MetadataSchemeLabel;
        private Label m_OrganizationItemLabel;
        private Label m_OrganizationLabel;
        private Label m_StepDescriptionLabel;
        /// <summary>
        /// Disabled display of the last template path. It is written only when a load or save
        /// finishes without an exception.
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
        private GroupBox m_MetadataTemplateGroupBox;
        /// <summary>
        /// The asterisk labels are purely visual. What is actually enforced is the list in
        /// GetControlsForEmptyStringValidation.
        /// </summary>
        private Label m_LifeCycleStatusAsterikLabel;
        private Label m_TechnicalFormatAsterikLabel;
        private Label m_MetadataSchemeAsterikLabel;
        private Label m_ClassificationPurposeAsterikLabel;
        private Label m_ClassificationDescriptionAsterikLabel;
        private Label m_ClassificationKeywordAsterikLabel;
        private Label m_LifeCycleVersionAsterikLabel;
        /// <summary>
        /// Both combo boxes use DropDownList style, so their Text can only be empty or one of the
        /// items added in InitializeComponent.
        /// </summary>
        private ComboBox m_LifeCycleStatusComboBox;
        private ComboBox m_ClassificationPurposeComboBox;

        /// <summary>
        /// Emptied and then set to null in Dispose. IsDataValid builds its own separate list
        /// instead.
        /// </summary>
        private RallaLia.PKM.SCORM.UserInterface.Dialogs.ControlCollection m_ControlsToBeValidated = new RallaLia.PKM.SCORM.UserInterface.Dialogs.ControlCollection();

        /// <summary>
        /// Disposed only when it is non-null and Dispose is called with disposing set to true.
        /// </summary>
        private Container components = null;
        /// <summary>
        /// The General boxes are disabled and receive their text from the HTML metadata page in
        /// Show. They are still written into the metadata by ProvideResourceData.
        /// </summary>
        private GroupBox m_GeneralGroupBox;
        private TextBox m_GeneralKeywordTextBox;
        private TextBox m_GeneralDescriptionTextBox;
        private TextBox m_GeneralEntryTextBox;
        private TextBox m_GeneralCatalogTextBox;
        private TextBox m_GeneralTitleTextBox;
        private Label m_GeneralTitleLabel;
        private Label m_GeneralCatalogLabel;
        private Label m_GeneralEntryLabel;
        private Label m_GeneralDescriptionLabel;
        private Label m_GeneralKeywordLabel;
        private Label m_GeneralTitleAsterikLabel;
        private Label m_GeneralDescriptionAsterikLabel;
        private Label AsteriskDescriptionLabel;
        private Label AsteriskDescriptionAskeriskLabel;
        /// <summary>
        /// Each change to this box is pushed to the hosting dialog by PublishAsDKOCheckedChanged.
        /// It is not part of the metadata or of templates.
        /// </summary>
        private CheckBox m_PublishAsDKOCheckBox;

        /// <summary>
        /// After construction every control is empty until Show copies values in or a template is
        /// loaded.
        /// </summary>
        public SCORM12ThreeKOMetadataPage()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only the fields marked with an asterisk on this page are checked. The General fields
        /// come from the previous page and are disabled here, so they are not in the list.
        /// </summary>
        public override bool IsDataValid()
        {
            // Contains seven controls: version, status, format, scheme, purpose, classification
            // description and classification keyword.
            RallaLia.PKM.SCORM.UserInterface.Dialogs.ControlCollection controlsForFieldsCannotBeEmptyString = GetControlsForEmptyStringValidation();
            bool dataValid = ValidateForEmptyFields(controlsForFieldsCannotBeEmptyString);
            // The list is built fresh on every call and only used here, so it is emptied before
            // returning.
            controlsForFieldsCannotBeEmptyString.Clear();

            return dataValid;
        }

        /// <summary>
        /// Manifest data and General fields are copied only when the previous page is the HTML
        /// metadata page. From any other page, the current values stay as they are.
        /// </summary>
        public override void Show(BaseSCORMWizardPage previousPage)
        {
            // The as cast yields null for any other page type or for a null argument, so those
            // cases skip the copy without throwing.
            SCORM12HTMLMetadataPage sCORM12HTMLMetadataPage = previousPage as SCORM12HTMLMetadataPage;
            if (sCORM12HTMLMetadataPage != null)
            {
                // Replaces the inherited manifest data on every arrival from the HTML page. The
                // two organization boxes mirror its values.
                m_ManifestData = sCORM12HTMLMetadataPage.ProvideManifestData();
                this.m_OrganizationTextBox.Text = m_ManifestData.Organization;
                this.m_OrganizationItemTextBox.Text = m_ManifestData.OrganizationItem;

                // The General values are overwritten on each such arrival, so text changed on the
                // HTML page before moving forward again replaces what was shown here.
                this.m_GeneralTitleTextBox.Text = sCORM12HTMLMetadataPage.GeneralTitleFieldText;
                this.m_GeneralCatalogTextBox.Text = sCORM12HTMLMetadataPage.GeneralCatalogFieldText;
                this.m_GeneralEntryTextBox.Text = sCORM12HTMLMetadataPage.GeneralEntryFieldText;
                this.m_GeneralDescriptionTextBox.Text = sCORM12HTMLMetadataPage.GeneralDescriptionFieldText;
                this.m_GeneralKeywordTextBox.Text = sCORM12HTMLMetadataPage.GeneralKeywordFieldText;
            }
            // The parameterless base Show runs after the copying, so the page appears with the new
            // values already in place.
            base.Show();
        }

        /// <summary>
        /// Builds the metadata from the current control values. Callers must make sure IsDataValid
        /// holds first, or the precondition fails.
        /// </summary>
        public override BaseResourceMetadata ProvideResourceData()
        {
            // IsDataValid re-reads the controls at call time, so an empty mandatory field makes
            // the precondition fail here.
            Precondition.Check(IsDataValid(), "SCORM12ThreeKOMetadata.ProvideResourceData: The user input data is invalid");

            SCOResourceMetadata scoMetadata = new SCOResourceMetadata();
            LifeCycle lifeCycle = new LifeCycle();
            // Free text becomes a LangString wrapper, and PopulateFields reads it back through
            // Version.LangString.Text.
            lifeCycle.Version = CreateLangStringWrapperMetadata(m_LifeCycleVersionTextBox.Text);
            // Vocabulary values share one source element text and the no-language marker, so their
            // LangString carries no language.
            lifeCycle.Status = Create12VocabularyWrapperMetadata(SCORMResourceManager.GetString("DEFAULT_SOURCE_ELEMENT_TEXT"), m_LifeCycleStatusComboBox.Text, SCORMResourceManager.GetString("X_NONE_LANG_STRING"));
            scoMetadata.LifeCycle = lifeCycle;

            Technical technical = new Technical();
            // Format is stored as a plain string. Validation has already ensured it is not empty.
            technical.Format = m_TechnicalFormatTextBox.Text;
            // An empty location is left null so the optional element is left out of the output.
            if (!IsNullOrEmpty(m_TechnicalLocationTextBox.Text))
            {
                technical.Location = m_TechnicalLocationTextBox.Text;
            }
            scoMetadata.Technical = technical;

            // Exactly one scheme string is written, which keeps it in step with PopulateFields
            // showing only index 0.
            ArrayList metaMetadata = new ArrayList();
            metaMetadata.Add(m_MetadataSchemeTextBox.Text);
            scoMetadata.MetaMetadata = metaMetadata;

            Rights rights = new Rights();
            // Check box states are stored as the yes/no vocabulary strings. PopulateFields accepts
            // only those strings back.
            rights.CopyrightAndOtherRestrictions = Create12VocabularyWrapperMetadata(SCORMResourceManager.GetString("DEFAULT_SOURCE_ELEMENT_TEXT"), ConvertBooleanToYesNoString(m_CopyrightsCheckBox.Checked), SCORMResourceManager.GetString("X_NONE_LANG_STRING"));
            rights.UsePaymentRequired = Create12VocabularyWrapperMetadata(SCORMResourceManager.GetString("DEFAULT_SOURCE_ELEMENT_TEXT"), ConvertBooleanToYesNoString(m_PaymentRequiredCheckBox.Checked), SCORMResourceManager.GetString("X_NONE_LANG_STRING"));
            scoMetadata.Rights = rights;

            Classification classification = new Classification();
            // The purpose is whichever list item is selected, wrapped the same way as the life
            // cycle status.
            classification.Purpose = Create12VocabularyWrapperMetadata(SCORMResourceManager.GetString("DEFAULT_SOURCE_ELEMENT_TEXT"), m_ClassificationPurposeComboBox.Text, SCORMResourceManager.GetString("X_NONE_LANG_STRING"));
            // Description and keyword are written unconditionally. They are among the validated
            // fields, so neither is empty here.
            classification.Description = CreateLangStringWrapperMetadata(m_ClassificationDescriptionTextBox.Text);
            classification.Keyword = CreateLangStringWrapperMetadata(m_ClassificationKeywordTextBox.Text);
            scoMetadata.Classification = classification;

            General general = new General();
            // The title is written unconditionally, even when empty, because the General fields
            // are not part of this page's validation.
            general.Title = CreateLangStringWrapperMetadata(m_GeneralTitleTextBox.Text);
            // A CatalogEntry is created only when catalog or entry has text. Each part inside it
            // is set only when non-empty, so a half-filled pair writes just the filled part.
            if (!IsNullOrEmpty(m_GeneralCatalogTextBox.Text) || !IsNullOrEmpty(m_GeneralEntryTextBox.Text))
            {
                // For example, catalog "C1" with an empty entry gives a CatalogEntry whose Catalog
                // is "C1" and whose Entry is never assigned.
                CatalogEntry catalog = new CatalogEntry();
                if (!IsNullOrEmpty(m_GeneralCatalogTextBox.Text))
                {
                    catalog.Catalog = m_GeneralCatalogTextBox.Text;
                }
                if (!IsNullOrEmpty(m_GeneralEntryTextBox.Text))
                {
                    catalog.Entry = CreateLangStringWrapperMetadata(m_GeneralEntryTextBox.Text);
                }
                general.GeneralCatalogEntry = catalog;
            }

            // The description is written even when the HTML page left it empty, for the same
            // reason as the title.
            general.Description = CreateLangStringWrapperMetadata(m_GeneralDescriptionTextBox.Text);
            // The general keyword is optional and is omitted when empty, unlike the description,
            // which is always written.
            if (!IsNullOrEmpty(m_GeneralKeywordTextBox.Text))
            {
                general.Keyword = CreateLangStringWrapperMetadata(m_GeneralKeywordTextBox.Text);
            }

            scoMetadata.General = general;

            // scoMetadata was created with new above, so this check holds on every path that
            // reaches it.
            Postcondition.Check(scoMetadata != null, "BaseSCORMWizardPage.ProvideResourceData: The metadata cannot be null.");
            return scoMetadata;
        }

        /// <summary>
        /// Copies a template's values into the controls. A section that is null leaves its controls
        /// unchanged. Fields set before an exception keep their new values, so a rejected file can
        /// still leave the page partly filled.
        /// </summary>
        protected override void PopulateFields(BaseResourceMetadata metadata)
        {
            Precondition.Check(metadata != null, "SCORM12ThreeKOMetadataPage.PopulateFields: The metadata parameter cannot be null.");
            // Both checks run before the as cast, so meta below is non-null once they pass.
            Precondition.Check(metadata is SCOResourceMetadata, "SCORM12ThreeKOMetadataPage.PopulateFields: The metadata parameter is not the correct type.");

            SCOResourceMetadata meta = metadata as SCOResourceMetadata;

            // Each section is looked up once and tested for null, so a template may omit whole
            // sections.
            LifeCycle lifeCycle = meta.LifeCycle;
            // Once LifeCycle is present, Version and Status are dereferenced without null checks,
            // so both must be present in the template.
            if (lifeCycle != null)
            {
                m_LifeCycleVersionTextBox.Text = lifeCycle.Version.LangString.Text;
                m_LifeCycleStatusComboBox.Text = lifeCycle.Status.Value.LangString.Text;
            }

            Technical technical = meta.Technical;
            if (technical != null)
            {
                // Format is overwritten whenever Technical exists. A missing format clears the
                // box, because a TextBox shows null as empty text.
                m_TechnicalFormatTextBox.Text = technical.Format;
                // A missing location keeps the box's previous text instead of clearing it, unlike
                // Format.
                if (technical.Location != null)
                {
                    m_TechnicalLocationTextBox.Text = technical.Location;
                }
            }

            ArrayList metaMetadata = meta.MetaMetadata;
            // An empty or missing list leaves the scheme box unchanged.
            if (metaMetadata != null && (metaMetadata.Count > 0))
            {
                // Only the first meta-metadata entry is shown, matching ProvideResourceData, which
                // always writes exactly one.
                m_MetadataSchemeTextBox.Text = metaMetadata[0] as String;
            }

            // Once Rights is present, both vocabulary values and their nested LangString are
            // dereferenced without null checks.
            Rights rights = meta.Rights;
            if (rights != null)
            {
                // The comparison is ordinal and uses the localized resource strings. Any other
                // spelling or letter case is rejected rather than read as false.
                String isCopyright = rights.CopyrightAndOtherRestrictions.Value.LangString.Text;
                if (isCopyright != SCORMResourceManager.GetString("YES_STRING") && isCopyright != SCORMResourceManager.GetString("NO_STRING"))
                {
                    throw new ArgumentException("The copyright value can only be yes or no");
                }
                // Runs only after the value has matched one of the two resource strings, so the
                // conversion only ever sees yes or no.
                m_CopyrightsCheckBox.Checked = ConvertYesNoStringToBoolean(isCopyright);

                String isPaymentRequired = rights.UsePaymentRequired.Value.LangString.Text;
                if (isPaymentRequired != SCORMResourceManager.GetString("YES_STRING") && isPaymentRequired != SCORMResourceManager.GetString("NO_STRING"))
                {
                    throw new ArgumentException("The cost value can only be yes or no");
                }
                m_PaymentRequiredCheckBox.Checked = ConvertYesNoStringToBoolean(isPaymentRequired);
            }

            // With Classification present, Purpose, Description and Keyword must all be present
            // with their LangString values.
            Classification classification = meta.Classification;
            if (classification != null)
            {
                // Setting Text on a DropDownList combo selects the matching item. A purpose that
                // is not in the list leaves the previous selection in place.
                m_ClassificationPurposeComboBox.Text = m_ClassificationPurposeComboBox.Text = classification.Purpose.Value.LangString.Text;
                // Unlike the purpose combo, these text boxes accept any string from the template,
                // including one that would later fail validation as empty.
                m_ClassificationDescriptionTextBox.Text = classification.Description.LangString.Text;
                m_ClassificationKeywordTextBox.Text = classification.Keyword.LangString.Text;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components is released only on explicit disposal, not when called from a finalizer.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            // The validation collection is cleared whether or not disposing is true, and then set
            // to null so a repeated Dispose skips it.
            if (m_ControlsToBeValidated != null)
            {
                m_ControlsToBeValidated.Clear();
                m_ControlsToBeValidated = null;
            }
            // The base class is disposed last, after this page's own resources.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns a new list of the mandatory controls on this page, in layout order. Adding an
        /// asterisk to another field needs a matching entry here.
        /// </summary>
        private RallaLia.PKM.SCORM.UserInterface.Dialogs.ControlCollection GetControlsForEmptyStringValidation()
        {
            // Each control is added once, in the same order as the on-screen layout.
            // ValidateForEmptyFields receives them in this order.
            RallaLia.PKM.SCORM.UserInterface.Dialogs.ControlCollection controls = new RallaLia.PKM.SCORM.UserInterface.Dialogs.ControlCollection();
            controls.Add(m_LifeCycleVersionTextBox);
            controls.Add(m_LifeCycleStatusComboBox);
            controls.Add(m_TechnicalFormatTextBox);
            controls.Add(m_MetadataSchemeTextBox);
            controls.Add(m_ClassificationPurposeComboBox);
            controls.Add(m_ClassificationDescriptionTextBox);
            controls.Add(m_ClassificationKeywordTextBox);
            return controls;
        }

        /// <summary>
        /// Loads a template chosen by the user. Only SCOResourceMetadata is accepted as the root
        /// type, and any other content is reported as an invalid template.
        /// </summary>
        private void m_MetadataTemplateLoadButton_Click(object sender, EventArgs e)
        {
            // The using block disposes the dialog on every path, including the exceptions handled
            // inside.
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.DefaultExt = SCORMResourceManager.GetString("XML_DEFAULT_EXTENSION_STRING");
                dialog.Filter = SCORMResourceManager.GetString("TEMPLTE_DIALOG_FILTER_STRING");
                // Window titles here are literal strings, while the extension and filter come from
                // resources.
                dialog.Title = "Load";
                // Cancelling leaves every field and the path box unchanged.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    SCOResourceMetadata data = null;

                    // The serializer is fixed to SCOResourceMetadata, so only a root element of
                    // that type deserializes.
                    XmlSerializer serializer = new XmlSerializer(typeof(SCOResourceMetadata));
                    Stream s = null;
                    try
                    {
                        // File.OpenRead throws UnauthorizedAccessException for a denied file,
                        // which is mapped to the no-permission message.
                        s = File.OpenRead(dialog.FileName);
                        XmlReaderSettings settings = new XmlReaderSettings();
                        // DTDs are refused and no resolver is set, so a template file cannot pull
                        // in external entities or other files while it is read.
                        settings.DtdProcessing = DtdProcessing.Prohibit;
                        settings.XmlResolver = null;
                        // XmlSerializer reports malformed or mismatched XML as
                        // InvalidOperationException, which the handler below turns into the
                        // invalid-template message.
                        data = serializer.Deserialize(XmlReader.Create(s, settings)) as SCOResourceMetadata;
                        if (data != null)
                        {
                            // An ArgumentException from the yes/no checks in PopulateFields is
                            // caught below and reported as an invalid template. Fields set before
                            // the throw keep their values.
                            PopulateFields(data);
                        }
                        else
                        {
                            DisplayErrorMessageBox(SCORMResourceManager.GetString("ERROR_INVALID_TEMPLATE"));
                        }
                        // Reached in both branches above, so the path is shown even after the
                        // invalid-template message when deserialization returned null.
                        m_MetadataTemplatePathTextBox.Text = dialog.FileName;
                    }
                    catch (UnauthorizedAccessException)
                    {
                        DisplayErrorMessageBox(SCORMResourceManager.GetString("ERROR_NO_PERMISSION"));
                    }
                    catch (ArgumentException)
                    {
                        // Covers both a bad path rejected by File.OpenRead and a rights value
                        // other than yes or no rejected by PopulateFields.
                        DisplayErrorMessageBox(SCORMResourceManager.GetString("ERROR_INVALID_TEMPLATE"));
                    }
                    catch (InvalidOperationException)
                    {
                        DisplayErrorMessageBox(SCORMResourceManager.GetString("ERROR_INVALID_TEMPLATE"));
                    }
                    finally
                    {
                        // The stream is closed on every path, including the handled error paths.
                        if (s != null)
                        {
                            s.Close();
                        }
                    }
                }
            }
        }

        private void m_MetadataTemplateSaveAsButton_Click(object sender, EventArgs e)
        {
            // Saving needs valid data because ProvideResourceData asserts IsDataValid.
            if (IsDataValid())
            {
                // The using block disposes the dialog whether or not the save succeeds.
                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    // False so a new, not yet existing file name can be chosen.
                    dialog.CheckFileExists = false;
                    dialog.DefaultExt = SCORMResourceManager.GetString("XML_DEFAULT_EXTENSION_STRING");
                    dialog.Filter = SCORMResourceManager.GetString("TEMPLTE_DIALOG_FILTER_STRING");
                    dialog.Title = "Save As";
                    // The page is passed as owner, so the dialog stays modal over the wizard.
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        // Runs right after IsDataValid returned true while the modal dialog
                        // blocked edits, so its precondition holds.
                        BaseResourceMetadata metadata = ProvideResourceData();
                        // The serializer uses the runtime type, so the file holds whatever
                        // subclass ProvideResourceData returns. Load reads it back as
                        // SCOResourceMetadata.
                        XmlSerializer serializer = new XmlSerializer(metadata.GetType());

                        Stream s = null;
                        try
                        {
                            // FileMode.Create overwrites an existing file of the same name. The
                            // overwrite prompt comes from the dialog.
                            s = new FileStream(dialog.FileName, FileMode.Create);
                            // If Serialize throws, the path box keeps its old value and the stream
                            // is still closed in finally.
                            serializer.Serialize(s, metadata);
                            // The path box is updated only after serialization succeeds.
                            m_MetadataTemplatePathTextBox.Text = dialog.FileName;
                        }
                        catch (System.Security.SecurityException)
                        {
                            // Security, access and general I/O failures are all reported with the
                            // same no-permission message.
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
                        catch (InvalidOperationException invalidOPE)
                        {
                            // The serializer's own message is shown unchanged, not a resource
                            // string.
                            DisplayErrorMessageBox(invalidOPE.Message);
                            System.Diagnostics.Process.GetCurrentProcess().Close();
                        }
                        finally
                        {
                            if (s != null)
                            {
                                // Closing the stream here flushes and releases the file on the
                                // success path and on every handled error path.
                                s.Close();
                            }
                        }
                    }
                }
            }
            else
            {
                // Nothing is written and no file dialog opens while any mandatory field is empty.
                DisplayDataInvalidMessageBox();
            }
        }

        /// <summary>
        /// Pushes the check box state straight to the owning dialog. The cast throws
        /// InvalidCastException if this page is hosted by any form other than PublishSCORMDialog.
        /// </summary>
        private void PublishAsDKOCheckedChanged(object sender, EventArgs e)
        {
            PublishSCORMDialog publishDialog = ((PublishSCORMDialog)this.ParentForm);
            // Assigned on every change, so the dialog's flag matches the box whenever it is
            // toggled.
            publishDialog.PublishAsDKO = m_PublishAsDKOCheckBox.Checked;
        }

        /// <summary>
        /// Creates and places all controls, fills the two drop-down lists and wires the load, save
        /// and publish-as handlers. Layout is suspended while controls are added and resumed at the
        /// end, so the page lays out only once.
        /// </summary>
        private void InitializeComponent()
        {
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
            this.m_LifeCycleVersionAsterikLabel = new System.Windows.Forms.Label();
            this.m_LifeCycleStatusAsterikLabel = new System.Windows.Forms.Label();
            this.m_TechnicalGroupBox = new System.Windows.Forms.GroupBox();
            this.m_TechnicalLocationTextBox = new System.Windows.Forms.TextBox();
            this.m_TechnicalFormatTextBox = new System.Windows.Forms.TextBox();
            this.m_TechnicalFormatLabel = new System.Windows.Forms.Label();
            this.m_TechnicalLocationLabel = new System.Windows.Forms.Label();
            this.m_TechnicalFormatAsterikLabel = new System.Windows.Forms.Label();
            this.m_ClassificationGroupBox = new System.Windows.Forms.GroupBox();
            this.m_ClassificationPurposeComboBox = new System.Windows.Forms.ComboBox();
            this.m_ClassificationKeywordTextBox = new System.Windows.Forms.TextBox();
            this.m_ClassificationDescriptionTextBox = new System.Windows.Forms.TextBox();
            this.m_ClassificationPurposeLabel = new System.Windows.Forms.Label();
            this.m_ClassificationDescriptionLabel = new System.Windows.Forms.Label();
            this.m_ClassificationKeywordLabel = new System.Windows.Forms.Label();
            this.m_ClassificationPurposeAsterikLabel = new System.Windows.Forms.Label();
            this.m_ClassificationDescriptionAsterikLabel = new System.Windows.Forms.Label();
            this.m_ClassificationKeywordAsterikLabel = new System.Windows.Forms.Label();
            this.m_MetadataSchemeAsterikLabel = new System.Windows.Forms.Label();
            this.m_GeneralGroupBox = new System.Windows.Forms.GroupBox();
            this.m_PublishAsDKOCheckBox = new System.Windows.Forms.CheckBox();
            this.m_GeneralDescriptionAsterikLabel = new System.Windows.Forms.Label();
            this.m_GeneralKeywordTextBox = new System.Windows.Forms.TextBox();
            this.m_GeneralDescriptionTextBox = new System.Windows.Forms.TextBox();
            this.m_GeneralEntryTextBox = new System.Windows.Forms.TextBox();
            this.m_GeneralCatalogTextBox = new System.Windows.Forms.TextBox();
            this.m_GeneralTitleTextBox = new System.Windows.Forms.TextBox();
            this.m_GeneralTitleLabel = new System.Windows.Forms.Label();
            this.m_GeneralCatalogLabel = new System.Windows.Forms.Label();
            this.m_GeneralEntryLabel = new System.Windows.Forms.Label();
            this.m_GeneralDescriptionLabel = new System.Windows.Forms.Label();
            this.m_GeneralKeywordLabel = new System.Windows.Forms.Label();
            this.m_GeneralTitleAsterikLabel = new System.Windows.Forms.Label();
            this.AsteriskDescriptionLabel = new System.Windows.Forms.Label();
            this.AsteriskDescriptionAskeriskLabel = new System.Windows.Forms.Label();
            this.m_MetadataTemplateGroupBox.SuspendLayout();
            this.m_LifeCycleGroupBox.SuspendLayout();
            this.m_TechnicalGroupBox.SuspendLayout();
            this.m_ClassificationGroupBox.SuspendLayout();
            this.m_GeneralGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_PaymentRequiredCheckBox
            // 
            this.m_PaymentRequiredCheckBox.Location = new System.Drawing.Point(376, 248);
            this.m_PaymentRequiredCheckBox.Name = "m_PaymentRequiredCheckBox";
            this.m_PaymentRequiredCheckBox.Size = new System.Drawing.Size(173, 20);
            this.m_PaymentRequiredCheckBox.TabIndex = 12;
            this.m_PaymentRequiredCheckBox.Text = "Use Payment Required";
            // 
            // m_CopyrightsCheckBox
            // 
            this.m_CopyrightsCheckBox.Location = new System.Drawing.Point(376, 224);
            this.m_CopyrightsCheckBox.Name = "m_CopyrightsCheckBox";
            this.m_CopyrightsCheckBox.Size = new System.Drawing.Size(173, 20);
            this.m_CopyrightsCheckBox.TabIndex = 11;
            this.m_CopyrightsCheckBox.Text = "Copyrights or Restrictions";
            // 
            // m_MetadataSchemeTextBox
            // 
            this.m_MetadataSchemeTextBox.Location = new System.Drawing.Point(376, 192);
            this.m_MetadataSchemeTextBox.Name = "m_MetadataSchemeTextBox";
            this.m_MetadataSchemeTextBox.Size = new System.Drawing.Size(152, 20);
            this.m_MetadataSchemeTextBox.TabIndex = 10;
            // 
            // m_OrganizationItemTextBox
            // 
            this.m_OrganizationItemTextBox.Enabled = false;
            this.m_OrganizationItemTextBox.Location = new System.Drawing.Point(387, 64);
            this.m_OrganizationItemTextBox.Name = "m_OrganizationItemTextBox";
            this.m_OrganizationItemTextBox.ShortcutsEnabled = false;
            this.m_OrganizationItemTextBox.Size = new System.Drawing.Size(157, 20);
            this.m_OrganizationItemTextBox.TabIndex = 4;
            // 
            // m_OrganizationTextBox
            // 
            this.m_OrganizationTextBox.Enabled = false;
            this.m_OrganizationTextBox.Location = new System.Drawing.Point(98, 64);
            this.m_OrganizationTextBox.Name = "m_OrganizationTextBox";
            this.m_OrganizationTextBox.Size = new System.Drawing.Size(152, 20);
            this.m_OrganizationTextBox.TabIndex = 2;
            // 
            // m_MetadataSchemeLabel
            // 
            this.m_MetadataSchemeLabel.Location = new System.Drawing.Point(392, 176);
            this.m_MetadataSchemeLabel.Name = "m_MetadataSchemeLabel";
            this.m_MetadataSchemeLabel.Size = new System.Drawing.Size(100, 23);
            this.m_MetadataSchemeLabel.TabIndex = 9;
            this.m_MetadataSchemeLabel.Text = "Metadata Scheme";
            // 
            // m_OrganizationItemLabel
            // 
            this.m_OrganizationItemLabel.Location = new System.Drawing.Point(276, 64);
            this.m_OrganizationItemLabel.Name = "m_OrganizationItemLabel";
            this.m_OrganizationItemLabel.Size = new System.Drawing.Size(100, 23);
            this.m_OrganizationItemLabel.TabIndex = 3;
            this.m_OrganizationItemLabel.Text = "Organization Item";
            // 
            // m_OrganizationLabel
            // 
            this.m_OrganizationLabel.Location = new System.Drawing.Point(8, 64);
            this.m_OrganizationLabel.Name = "m_OrganizationLabel";
            this.m_OrganizationLabel.Size = new System.Drawing.Size(108, 23);
            this.m_OrganizationLabel.TabIndex = 1;
            this.m_OrganizationLabel.Text = "Organization";
            // 
            // m_StepDescriptionLabel
            // 
            this.m_StepDescriptionLabel.BackColor = System.Drawing.SystemColors.Window;
            this.m_StepDescriptionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_StepDescriptionLabel.ForeColor = System.Drawing.SystemColors.WindowText;
            this.m_StepDescriptionLabel.Location = new System.Drawing.Point(0, 0);
            this.m_StepDescriptionLabel.Name = "m_StepDescriptionLabel";
            this.m_StepDescriptionLabel.Size = new System.Drawing.Size(552, 48);
            this.m_StepDescriptionLabel.TabIndex = 0;
            this.m_StepDescriptionLabel.Text = "Enter metadata pertaining to the 3KO file or, optionally, load a 3KO metadata tem" +
                                               "plate file.";
            this.m_StepDescriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_MetadataTemplateGroupBox
            // 
            this.m_MetadataTemplateGroupBox.Controls.Add(this.m_MetadataTemplatePathTextBox);
            this.m_MetadataTemplateGroupBox.Controls.Add(this.m_MetadataTempletePathTextBox);
            this.m_MetadataTemplateGroupBox.Controls.Add(this.m_MetadataTemplateLoadButton);
            this.m_MetadataTemplateGroupBox.Controls.Add(this.m_MetadataTemplateSaveAsButton);
            this.m_MetadataTemplateGroupBox.Location = new System.Drawing.Point(8, 104);
            this.m_MetadataTemplateGroupBox.Name = "m_MetadataTemplateGroupBox";
            this.m_MetadataTemplateGroupBox.Size = new System.Drawing.Size(536, 56);
            this.m_MetadataTemplateGroupBox.TabIndex = 5;
            this.m_MetadataTemplateGroupBox.TabStop = false;
            this.m_MetadataTemplateGroupBox.Text = "3KO Metadata Template";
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
            this.m_MetadataTemplateLoadButton.Click += new System.EventHandler(m_MetadataTemplateLoadButton_Click);
            // 
            // m_MetadataTemplateSaveAsButton
            // 
            this.m_MetadataTemplateSaveAsButton.Location = new System.Drawing.Point(448, 16);
            this.m_MetadataTemplateSaveAsButton.Name = "m_MetadataTemplateSaveAsButton";
            this.m_MetadataTemplateSaveAsButton.Size = new System.Drawing.Size(75, 23);
            this.m_MetadataTemplateSaveAsButton.TabIndex = 3;
            this.m_MetadataTemplateSaveAsButton.Text = "Save As...";
            this.m_MetadataTemplateSaveAsButton.Click += new System.EventHandler(m_MetadataTemplateSaveAsButton_Click);
            // 
            // m_LifeCycleGroupBox
            // 
            this.m_LifeCycleGroupBox.Controls.Add(this.m_LifeCycleStatusComboBox);
            this.m_LifeCycleGroupBox.Controls.Add(this.m_LifeCycleVersionTextBox);
            this.m_LifeCycleGroupBox.Controls.Add(this.m_LifeCycleVersionLabel);
            this.m_LifeCycleGroupBox.Controls.Add(this.m_LifeCycleStatusLabel);
            this.m_LifeCycleGroupBox.Controls.Add(this.m_LifeCycleVersionAsterikLabel);
            this.m_LifeCycleGroupBox.Controls.Add(this.m_LifeCycleStatusAsterikLabel);
            this.m_LifeCycleGroupBox.Location = new System.Drawing.Point(8, 176);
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
            // m_LifeCycleVersionAsterikLabel
            // 
            this.m_LifeCycleVersionAsterikLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_LifeCycleVersionAsterikLabel.Location = new System.Drawing.Point(8, 16);
            this.m_LifeCycleVersionAsterikLabel.Name = "m_LifeCycleVersionAsterikLabel";
            this.m_LifeCycleVersionAsterikLabel.Size = new System.Drawing.Size(24, 23);
            this.m_LifeCycleVersionAsterikLabel.TabIndex = 0;
            this.m_LifeCycleVersionAsterikLabel.Text = "*";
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
            // m_TechnicalGroupBox
            // 
            this.m_TechnicalGroupBox.Controls.Add(this.m_TechnicalLocationTextBox);
            this.m_TechnicalGroupBox.Controls.Add(this.m_TechnicalFormatTextBox);
            this.m_TechnicalGroupBox.Controls.Add(this.m_TechnicalFormatLabel);
            this.m_TechnicalGroupBox.Controls.Add(this.m_TechnicalLocationLabel);
            this.m_TechnicalGroupBox.Controls.Add(this.m_TechnicalFormatAsterikLabel);
            this.m_TechnicalGroupBox.Location = new System.Drawing.Point(192, 176);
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
            // m_ClassificationGroupBox
            // 
            this.m_ClassificationGroupBox.Controls.Add(this.m_ClassificationPurposeComboBox);
            this.m_ClassificationGroupBox.Controls.Add(this.m_ClassificationKeywordTextBox);
            this.m_ClassificationGroupBox.Controls.Add(this.m_ClassificationDescriptionTextBox);
            this.m_ClassificationGroupBox.Controls.Add(this.m_ClassificationPurposeLabel);
            this.m_ClassificationGroupBox.Controls.Add(this.m_ClassificationDescriptionLabel);
            this.m_ClassificationGroupBox.Controls.Add(this.m_ClassificationKeywordLabel);
            this.m_ClassificationGroupBox.Controls.Add(this.m_ClassificationPurposeAsterikLabel);
            this.m_ClassificationGroupBox.Controls.Add(this.m_ClassificationDescriptionAsterikLabel);
            this.m_ClassificationGroupBox.Controls.Add(this.m_ClassificationKeywordAsterikLabel);
            this.m_ClassificationGroupBox.Location = new System.Drawing.Point(8, 296);
            this.m_ClassificationGroupBox.Name = "m_ClassificationGroupBox";
            this.m_ClassificationGroupBox.Size = new System.Drawing.Size(536, 64);
            this.m_ClassificationGroupBox.TabIndex = 13;
            this.m_ClassificationGroupBox.TabStop = false;
            this.m_ClassificationGroupBox.Text = "Classification";
            // 
            // m_ClassificationPurposeComboBox
            // 
            this.m_ClassificationPurposeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_ClassificationPurposeComboBox.Items.AddRange(new object[] {
                                                                                  "Discipline",
                                                                                  "Idea",
                                                                                  "Prerequisite",
                                                                                  "Educational Objective",
                                                                                  "Accessibility Restrictions",
                                                                                  "Educational Level",
                                                                                  "Skill Level",
                                                                                  "Security Level"});
            this.m_ClassificationPurposeComboBox.Location = new System.Drawing.Point(8, 32);
            this.m_ClassificationPurposeComboBox.Name = "m_ClassificationPurposeComboBox";
            this.m_ClassificationPurposeComboBox.Size = new System.Drawing.Size(152, 21);
            this.m_ClassificationPurposeComboBox.TabIndex = 2;
            // 
            // m_ClassificationKeywordTextBox
            // 
            this.m_ClassificationKeywordTextBox.Location = new System.Drawing.Point(360, 32);
            this.m_ClassificationKeywordTextBox.Name = "m_ClassificationKeywordTextBox";
            this.m_ClassificationKeywordTextBox.Size = new System.Drawing.Size(152, 20);
            this.m_ClassificationKeywordTextBox.TabIndex = 8;
            // 
            // m_ClassificationDescriptionTextBox
            // 
            this.m_ClassificationDescriptionTextBox.Location = new System.Drawing.Point(184, 32);
            this.m_ClassificationDescriptionTextBox.Name = "m_ClassificationDescriptionTextBox";
            this.m_ClassificationDescriptionTextBox.Size = new System.Drawing.Size(152, 20);
            this.m_ClassificationDescriptionTextBox.TabIndex = 5;
            // 
            // m_ClassificationPurposeLabel
            // 
            this.m_ClassificationPurposeLabel.Location = new System.Drawing.Point(24, 16);
            this.m_ClassificationPurposeLabel.Name = "m_ClassificationPurposeLabel";
            this.m_ClassificationPurposeLabel.Size = new System.Drawing.Size(100, 23);
            this.m_ClassificationPurposeLabel.TabIndex = 1;
            this.m_ClassificationPurposeLabel.Text = "Purpose";
            // 
            // m_ClassificationDescriptionLabel
            // 
            this.m_ClassificationDescriptionLabel.Location = new System.Drawing.Point(200, 16);
            this.m_ClassificationDescriptionLabel.Name = "m_ClassificationDescriptionLabel";
            this.m_ClassificationDescriptionLabel.Size = new System.Drawing.Size(100, 23);
            this.m_ClassificationDescriptionLabel.TabIndex = 4;
            this.m_ClassificationDescriptionLabel.Text = "Description";
            // 
            // m_ClassificationKeywordLabel
            // 
            this.m_ClassificationKeywordLabel.Location = new System.Drawing.Point(376, 16);
            this.m_ClassificationKeywordLabel.Name = "m_ClassificationKeywordLabel";
            this.m_ClassificationKeywordLabel.Size = new System.Drawing.Size(100, 23);
            this.m_ClassificationKeywordLabel.TabIndex = 7;
            this.m_ClassificationKeywordLabel.Text = "Keyword";
            // 
            // m_ClassificationPurposeAsterikLabel
            // 
            this.m_ClassificationPurposeAsterikLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ClassificationPurposeAsterikLabel.Location = new System.Drawing.Point(8, 16);
            this.m_ClassificationPurposeAsterikLabel.Name = "m_ClassificationPurposeAsterikLabel";
            this.m_ClassificationPurposeAsterikLabel.Size = new System.Drawing.Size(24, 23);
            this.m_ClassificationPurposeAsterikLabel.TabIndex = 0;
            this.m_ClassificationPurposeAsterikLabel.Text = "*";
            // 
            // m_ClassificationDescriptionAsterikLabel
            // 
            this.m_ClassificationDescriptionAsterikLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ClassificationDescriptionAsterikLabel.Location = new System.Drawing.Point(184, 16);
            this.m_ClassificationDescriptionAsterikLabel.Name = "m_ClassificationDescriptionAsterikLabel";
            this.m_ClassificationDescriptionAsterikLabel.Size = new System.Drawing.Size(24, 23);
            this.m_ClassificationDescriptionAsterikLabel.TabIndex = 3;
            this.m_ClassificationDescriptionAsterikLabel.Text = "*";
            // 
            // m_ClassificationKeywordAsterikLabel
            // 
            this.m_ClassificationKeywordAsterikLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ClassificationKeywordAsterikLabel.Location = new System.Drawing.Point(360, 16);
            this.m_ClassificationKeywordAsterikLabel.Name = "m_ClassificationKeywordAsterikLabel";
            this.m_ClassificationKeywordAsterikLabel.Size = new System.Drawing.Size(24, 23);
            this.m_ClassificationKeywordAsterikLabel.TabIndex = 6;
            this.m_ClassificationKeywordAsterikLabel.Text = "*";
            // 
            // m_MetadataSchemeAsterikLabel
            // 
            this.m_MetadataSchemeAsterikLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_MetadataSchemeAsterikLabel.Location = new System.Drawing.Point(376, 176);
            this.m_MetadataSchemeAsterikLabel.Name = "m_MetadataSchemeAsterikLabel";
            this.m_MetadataSchemeAsterikLabel.Size = new System.Drawing.Size(24, 23);
            this.m_MetadataSchemeAsterikLabel.TabIndex = 8;
            this.m_MetadataSchemeAsterikLabel.Text = "*";
            // 
            // m_GeneralGroupBox
            // 
            this.m_GeneralGroupBox.Controls.Add(this.m_PublishAsDKOCheckBox);
            this.m_GeneralGroupBox.Controls.Add(this.m_GeneralDescriptionAsterikLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_GeneralKeywordTextBox);
            this.m_GeneralGroupBox.Controls.Add(this.m_GeneralDescriptionTextBox);
            this.m_GeneralGroupBox.Controls.Add(this.m_GeneralEntryTextBox);
            this.m_GeneralGroupBox.Controls.Add(this.m_GeneralCatalogTextBox);
            this.m_GeneralGroupBox.Controls.Add(this.m_GeneralTitleTextBox);
            this.m_GeneralGroupBox.Controls.Add(this.m_GeneralTitleLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_GeneralCatalogLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_GeneralEntryLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_GeneralDescriptionLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_GeneralKeywordLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_GeneralTitleAsterikLabel);
            this.m_GeneralGroupBox.Location = new System.Drawing.Point(8, 368);
            this.m_GeneralGroupBox.Name = "m_GeneralGroupBox";
            this.m_GeneralGroupBox.Size = new System.Drawing.Size(536, 104);
            this.m_GeneralGroupBox.TabIndex = 15;
            this.m_GeneralGroupBox.TabStop = false;
            this.m_GeneralGroupBox.Text = "General";
            // 
            // m_PublishAsDKOCheckBox
            // 
            this.m_PublishAsDKOCheckBox.AutoSize = true;
            this.m_PublishAsDKOCheckBox.Location = new System.Drawing.Point(360, 72);
            this.m_PublishAsDKOCheckBox.Name = "m_PublishAsDKOCheckBox";
            this.m_PublishAsDKOCheckBox.Size = new System.Drawing.Size(100, 17);
            this.m_PublishAsDKOCheckBox.TabIndex = 13;
            this.m_PublishAsDKOCheckBox.Text = "Publish as DKO";
            this.m_PublishAsDKOCheckBox.UseVisualStyleBackColor = true;
            this.m_PublishAsDKOCheckBox.CheckedChanged += new System.EventHandler(PublishAsDKOCheckedChanged);
            // 
            // m_GeneralDescriptionAsterikLabel
            // 
            this.m_GeneralDescriptionAsterikLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_GeneralDescriptionAsterikLabel.Location = new System.Drawing.Point(8, 56);
            this.m_GeneralDescriptionAsterikLabel.Name = "m_GeneralDescriptionAsterikLabel";
            this.m_GeneralDescriptionAsterikLabel.Size = new System.Drawing.Size(16, 16);
            this.m_GeneralDescriptionAsterikLabel.TabIndex = 12;
            this.m_GeneralDescriptionAsterikLabel.Text = "*";
            // 
            // m_GeneralKeywordTextBox
            // 
            this.m_GeneralKeywordTextBox.Enabled = false;
            this.m_GeneralKeywordTextBox.Location = new System.Drawing.Point(184, 72);
            this.m_GeneralKeywordTextBox.MaxLength = 255;
            this.m_GeneralKeywordTextBox.Name = "m_GeneralKeywordTextBox";
            this.m_GeneralKeywordTextBox.Size = new System.Drawing.Size(152, 20);
            this.m_GeneralKeywordTextBox.TabIndex = 11;
            // 
            // m_GeneralDescriptionTextBox
            // 
            this.m_GeneralDescriptionTextBox.Enabled = false;
            this.m_GeneralDescriptionTextBox.Location = new System.Drawing.Point(8, 72);
            this.m_GeneralDescriptionTextBox.MaxLength = 255;
            this.m_GeneralDescriptionTextBox.Name = "m_GeneralDescriptionTextBox";
            this.m_GeneralDescriptionTextBox.Size = new System.Drawing.Size(152, 20);
            this.m_GeneralDescriptionTextBox.TabIndex = 9;
            // 
            // m_GeneralEntryTextBox
            // 
            this.m_GeneralEntryTextBox.Enabled = false;
            this.m_GeneralEntryTextBox.Location = new System.Drawing.Point(360, 32);
            this.m_GeneralEntryTextBox.MaxLength = 255;
            this.m_GeneralEntryTextBox.Name = "m_GeneralEntryTextBox";
            this.m_GeneralEntryTextBox.Size = new System.Drawing.Size(152, 20);
            this.m_GeneralEntryTextBox.TabIndex = 6;
            // 
            // m_GeneralCatalogTextBox
            // 
            this.m_GeneralCatalogTextBox.Enabled = false;
            this.m_GeneralCatalogTextBox.Location = new System.Drawing.Point(184, 32);
            this.m_GeneralCatalogTextBox.MaxLength = 255;
            this.m_GeneralCatalogTextBox.Name = "m_GeneralCatalogTextBox";
            this.m_GeneralCatalogTextBox.Size = new System.Drawing.Size(152, 20);
            this.m_GeneralCatalogTextBox.TabIndex = 4;
            // 
            // m_GeneralTitleTextBox
            // 
            this.m_GeneralTitleTextBox.Enabled = false;
            this.m_GeneralTitleTextBox.Location = new System.Drawing.Point(8, 32);
            this.m_GeneralTitleTextBox.MaxLength = 255;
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
            // m_GeneralCatalogLabel
            // 
            this.m_GeneralCatalogLabel.Location = new System.Drawing.Point(184, 16);
            this.m_GeneralCatalogLabel.Name = "m_GeneralCatalogLabel";
            this.m_GeneralCatalogLabel.Size = new System.Drawing.Size(100, 23);
            this.m_GeneralCatalogLabel.TabIndex = 3;
            this.m_GeneralCatalogLabel.Text = "Catalog";
            // 
            // m_GeneralEntryLabel
            // 
            this.m_GeneralEntryLabel.Location = new System.Drawing.Point(360, 16);
            this.m_GeneralEntryLabel.Name = "m_GeneralEntryLabel";
            this.m_GeneralEntryLabel.Size = new System.Drawing.Size(100, 23);
            this.m_GeneralEntryLabel.TabIndex = 5;
            this.m_GeneralEntryLabel.Text = "Entry";
            // 
            // m_GeneralDescriptionLabel
            // 
            this.m_GeneralDescriptionLabel.Location = new System.Drawing.Point(24, 56);
            this.m_GeneralDescriptionLabel.Name = "m_GeneralDescriptionLabel";
            this.m_GeneralDescriptionLabel.Size = new System.Drawing.Size(100, 23);
            this.m_GeneralDescriptionLabel.TabIndex = 8;
            this.m_GeneralDescriptionLabel.Text = "Description";
            // 
            // m_GeneralKeywordLabel
            // 
            this.m_GeneralKeywordLabel.Location = new System.Drawing.Point(184, 56);
            this.m_GeneralKeywordLabel.Name = "m_GeneralKeywordLabel";
            this.m_GeneralKeywordLabel.Size = new System.Drawing.Size(100, 23);
            this.m_GeneralKeywordLabel.TabIndex = 10;
            this.m_GeneralKeywordLabel.Text = "Keyword";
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
            // AsteriskDescriptionLabel
            // 
            this.AsteriskDescriptionLabel.Location = new System.Drawing.Point(32, 480);
            this.AsteriskDescriptionLabel.Name = "AsteriskDescriptionLabel";
            this.AsteriskDescriptionLabel.Size = new System.Drawing.Size(184, 32);
            this.AsteriskDescriptionLabel.TabIndex = 16;
            this.AsteriskDescriptionLabel.Text = " All fields marked with an asterisk are mandatory.";
            // 
            // AsteriskDescriptionAskeriskLabel
            // 
            this.AsteriskDescriptionAskeriskLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AsteriskDescriptionAskeriskLabel.Location = new System.Drawing.Point(16, 480);
            this.AsteriskDescriptionAskeriskLabel.Name = "AsteriskDescriptionAskeriskLabel";
            this.AsteriskDescriptionAskeriskLabel.Size = new System.Drawing.Size(24, 23);
            this.AsteriskDescriptionAskeriskLabel.TabIndex = 17;
            this.AsteriskDescriptionAskeriskLabel.Text = "*";
            // 
            // SCORM12ThreeKOMetadataPage
            // 
            this.Controls.Add(this.AsteriskDescriptionLabel);
            this.Controls.Add(this.AsteriskDescriptionAskeriskLabel);
            this.Controls.Add(this.m_GeneralGroupBox);
            this.Controls.Add(this.m_MetadataSchemeTextBox);
            this.Controls.Add(this.m_MetadataSchemeLabel);
            this.Controls.Add(this.m_MetadataSchemeAsterikLabel);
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
            this.Controls.Add(this.m_ClassificationGroupBox);
            this.Name = "SCORM12ThreeKOMetadataPage";
            this.Size = new System.Drawing.Size(552, 520);
            this.m_MetadataTemplateGroupBox.ResumeLayout(false);
            this.m_MetadataTemplateGroupBox.PerformLayout();
            this.m_LifeCycleGroupBox.ResumeLayout(false);
            this.m_LifeCycleGroupBox.PerformLayout();
            this.m_TechnicalGroupBox.ResumeLayout(false);
            this.m_TechnicalGroupBox.PerformLayout();
            this.m_ClassificationGroupBox.ResumeLayout(false);
            this.m_ClassificationGroupBox.PerformLayout();
            this.m_GeneralGroupBox.ResumeLayout(false);
            this.m_GeneralGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
