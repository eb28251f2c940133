/*
 * Collects the lifecycle, technical, scheme and rights values for one SCO resource and turns them,
 * with organization and General values copied from the HTML metadata page, into an
 * SCOResourceMetadata. Show(previousPage) copies manifest and General values into disabled boxes
 * before the page appears. IsDataValid checks four required controls, and ProvideResourceData must
 * only run after that check passes. Loading a template deserializes an XML file and sends it
 * through PopulateFields. Save As validates, builds the object with ProvideResourceData and
 * serializes it, so a saved file can be loaded back. The DKO check box writes its state straight
 * to the hosting dialog.
 */
#region

using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.SCORM.DataClasses;
using RallaLia.PKM.SCORM.DataClasses.MetadataClasses.Scorm2004;
using RallaLia.PKM.SCORM.Resources;
using BaseResourceMetadata=RallaLia.PKM.SCORM.DataClasses.MetadataClasses.BaseResourceMetadata;
using Label=System.Windows.Forms.Label;
using TextBox=System.Windows.Forms.TextBox;

#endregion

namespace RallaLia.PKM.SCORM.UserInterface.Dialogs
{
    /// <summary>
    /// Wizard page for the 3KO file's metadata. It fills the Organization and General fields from
    /// the preceding HTML metadata page, builds an SCOResourceMetadata from the user's input, and
    /// loads or saves that metadata as an XML template.
    /// </summary>
    internal class SCORM2004ThreeKOMetadataPage : BaseSCORMWizardPage
    {
        /// <summary>
        /// Shown as the wizard step title through the Caption property.
        /// </summary>
        private const string CAPTION = "SCORM 2004 Wizard Step 2 - 3KO";

        public override string Caption { get { return CAPTION; } }
        /// <summary>
        /// The message text is looked up from resources on every read, so it follows the current
        /// resource culture.
        /// </summary>
        public override string InvalidDataErrorMessage { get { return SCORMResourceManager.GetString("INPUT_DATA_INVALID_ERROR"); } }

        private System.Windows.Forms.CheckBox m_PaymentRequiredCheckBox;
        private System.Windows.Forms.CheckBox m_CopyrightsCheckBox;
        /// <summary>
        /// Its text becomes the single MetaMetadata entry, and it is one of the four required
        /// fields.
        /// </summary>
        private System.Windows.Forms.TextBox m_MetadataSchemeTextBox;
        private System.Windows.Forms.TextBox m_OrganizationItemTextBox;
        private System.Windows.Forms.TextBox m_OrganizationTextBox;
        private System.Windows.Forms.Label m_MetadataSchemeLabel;
        private System.Windows.Forms.Label m_OrganizationItemLabel;
        private System.Windows.Forms.Label m_OrganizationLabel;
        private System.Windows.Forms.Label m_StepDescriptionLabel;
        private System.Windows.Forms.GroupBox m_MetadataTemplateGroupBox;
        /// <summary>
        /// Disabled, so only the load and save handlers set it, once a file has been read or
        /// written.
        /// </summary>
        private System.Windows.Forms.TextBox m_MetadataTemplatePathTextBox;
        private System.Windows.Forms.Label m_MetadataTempletePathTextBox;
        private System.Windows.Forms.Button m_MetadataTemplateLoadButton;
        private System.Windows.Forms.Button m_MetadataTemplateSaveAsButton;
        private System.Windows.Forms.GroupBox m_LifeCycleGroupBox;
        private System.Windows.Forms.TextBox m_LifeCycleVersionTextBox;
        private System.Windows.Forms.Label m_LifeCycleVersionLabel;
        private System.Windows.Forms.Label m_LifeCycleStatusLabel;
        private System.Windows.Forms.GroupBox m_TechnicalGroupBox;
        /// <summary>
        /// Optional. When it is empty, Technical.Location stays null in the built metadata.
        /// </summary>
        private System.Windows.Forms.TextBox m_TechnicalLocationTextBox;
        private System.Windows.Forms.TextBox m_TechnicalFormatTextBox;
        private System.Windows.Forms.Label m_TechnicalFormatLabel;
        private System.Windows.Forms.Label m_TechnicalLocationLabel;
        private System.Windows.Forms.Label m_LifeCycleStatusAsterikLabel;
        private System.Windows.Forms.Label m_LifeCycleVersionAsterikLabel;
        private System.Windows.Forms.Label m_TechnicalFormatAsterikLabel;
        private System.Windows.Forms.Label m_MetadataSchemeAsterikLabel;
        /// <summary>
        /// A DropDownList, so its Text is either empty or one of the four designer items; an empty
        /// Text fails the required-field check.
        /// </summary>
        private System.Windows.Forms.ComboBox m_LifeCycleStatusComboBox;

        /// <summary>
        /// This list is only cleared and released in Dispose.
        /// </summary>
        private RallaLia.PKM.SCORM.UserInterface.Dialogs.ControlCollection m_ControlsToBeValidated = new RallaLia.PKM.SCORM.UserInterface.Dialogs.ControlCollection();
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Holds the disabled General boxes filled in Show, plus the DKO check box that is still
        /// enabled.
        /// </summary>
        private GroupBox m_GeneralGroupBox;
        /// <summary>
        /// Disabled like the other General boxes; the user changes these values only on the
        /// previous page.
        /// </summary>
        private TextBox m_GeneralKeywordTextBox;
        private TextBox m_GeneralDescriptionTextBox;
        private TextBox m_GeneralEntryTextBox;
        private TextBox m_GeneralTitleTextBox;
        private Label m_GeneralTitleLabel;
        private Label m_GeneralEntryLabel;
        private Label m_GeneralDescriptionLabel;
        private Label m_GeneralKeywordLabel;
        private Label m_GeneralEntryAsterikLabel;
        private Label m_GeneralDescriptionAsterikLabel;
        private Label ultraLabel2;
        private Label m_GeneralKeywordAsterikLabel;
        private Label m_GeneralTitleAsterikLabel;
        private Label AsteriskDescriptionLabel;
        private Label AsteriskDescriptionAskeriskLabel;
        /// <summary>
        /// Its state is pushed to the parent dialog on every change instead of being read back
        /// later from this page.
        /// </summary>
        private CheckBox m_PublishAsDKOCheckBox;

        /// <summary>
        /// All fields start empty. Values arrive through Show or through a loaded template.
        /// </summary>
        public SCORM2004ThreeKOMetadataPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The page counts as valid when none of the required controls is empty.
        /// </summary>
        public override bool IsDataValid()
        {
            // The list holds the version, status, format and scheme controls, in that order.
            RallaLia.PKM.SCORM.UserInterface.Dialogs.ControlCollection controlCollection = GetControlsForEmptyStringValidation();
            // The base helper's answer is the whole result; no other rule is applied here.
            bool isDataValid = ValidateForEmptyFields(controlCollection);
            // The collection is built fresh for each check and emptied once the result is known.
            controlCollection.Clear();
            return isDataValid;
        }

        /// <summary>
        /// Fields are filled before base.Show() so that the page appears with its values already in
        /// place.
        /// </summary>
        public override void Show(BaseSCORMWizardPage previousPage)
        {
            // Values are copied only when arriving from the HTML metadata page. From any other
            // page, the fields keep their current contents.
            SCORM2004HTMLMetadataPage scormPage = previousPage as SCORM2004HTMLMetadataPage;
            // The as-cast yields null for any other page type or a null argument, and both cases
            // skip the copy.
            if (scormPage != null)
            {
                // The manifest data is taken from the previous page so that this page's
                // Organization boxes show the same values.
                m_ManifestData = scormPage.ProvideManifestData();

                // These boxes are disabled, so this assignment is the only place their text
                // changes.
                m_OrganizationTextBox.Text = m_ManifestData.Organization;
                m_OrganizationItemTextBox.Text = m_ManifestData.OrganizationItem;

                //Copying values from 2nd page for comman metadata fields.
                m_GeneralTitleTextBox.Text = scormPage.GeneralTitleFieldText;
                // This value later decides whether ProvideResourceData creates a
                // GeneralCatalogEntry at all.
                m_GeneralEntryTextBox.Text = scormPage.GeneralEntryFieldText;
                m_GeneralDescriptionTextBox.Text = scormPage.GeneralDescriptionFieldText;
                m_GeneralKeywordTextBox.Text = scormPage.GeneralKeywordFieldText;

            }
            // Runs on every path, so the page is shown even when nothing was copied.
            base.Show();
        }

        /// <summary>
        /// Builds a new SCOResourceMetadata from the current control values on each call; nothing
        /// is cached between calls.
        /// </summary>
        public override BaseResourceMetadata ProvideResourceData()
        {
            // Callers must have passed IsDataValid first. The required fields are version, status,
            // format and scheme.
            Precondition.Check(IsDataValid(), "SCORM2004ThreeKOMetadata.ProvideResourceData: The user input data is invalid");
            // A new object per call, so a save and a later call never share sections.
            SCOResourceMetadata resourceData = new SCOResourceMetadata();

            LifeCycle lifeCycle = new LifeCycle();
            // PopulateFields reads this wrapper back through its Text, which keeps the version
            // round trip symmetric.
            lifeCycle.Version = CreateComplexStringMetadata(m_LifeCycleVersionTextBox.Text);
            // The status is written in lower case. For example, "Draft" in the list becomes
            // "draft".
            lifeCycle.Status = Create2004VocabularyWrapperMetadata(
                SCORMResourceManager.GetString("DEFAULT_SOURCE_ELEMENT_TEXT"),
                m_LifeCycleStatusComboBox.Text.ToLower(),
                SCORMResourceManager.GetString("X_NONE_LANG_STRING")
                );
            // Always set, so a saved template always carries a LifeCycle section.
            resourceData.LifeCycle = lifeCycle;

            Technical technical = new Technical();
            // Stored as a plain string with no wrapper. Since format is required, it is non-empty
            // here.
            technical.Format = m_TechnicalFormatTextBox.Text;
            // An empty location is left out of the metadata, so it stays null. PopulateFields
            // relies on that null check.
            if (!IsNullOrEmpty(m_TechnicalLocationTextBox.Text))
            {
                // PopulateFields copies a location back only when it is non-null, so an empty box
                // round-trips as absent.
                technical.Location = m_TechnicalLocationTextBox.Text;
            }
            resourceData.Technical = technical;

            // A new list per call, so each result holds exactly one scheme.
            ArrayList metaMetadataSchemes = new ArrayList();
            // Only one scheme is ever written, and PopulateFields reads back only the first entry.
            metaMetadataSchemes.Add(m_MetadataSchemeTextBox.Text);
            resourceData.MetaMetadata = metaMetadataSchemes;

            // Both rights values are always written as vocabulary wrappers with the same source
            // and language strings as the status.
            Rights rights = new Rights();
            // Check box states are stored as the localized yes and no strings.
            rights.CopyrightAndOtherRestrictions = this.Create2004VocabularyWrapperMetadata(
                SCORMResourceManager.GetString("DEFAULT_SOURCE_ELEMENT_TEXT"),
                ConvertBooleanToYesNoString(m_CopyrightsCheckBox.Checked),
                SCORMResourceManager.GetString("X_NONE_LANG_STRING")
                );
            rights.UsePaymentRequired = this.Create2004VocabularyWrapperMetadata(
                SCORMResourceManager.GetString("DEFAULT_SOURCE_ELEMENT_TEXT"),
                ConvertBooleanToYesNoString(m_PaymentRequiredCheckBox.Checked),
                SCORMResourceManager.GetString("X_NONE_LANG_STRING")
                );
            resourceData.Rights = rights;

            //General
            General general = new General();
            // Title and description are always set, even when empty, unlike entry and keyword.
            general.Title = CreateComplexStringMetadata(m_GeneralTitleTextBox.Text);
            // The catalog entry is created only when an entry was given. Otherwise
            // GeneralCatalogEntry is left unset.
            if (!IsNullOrEmpty(m_GeneralEntryTextBox.Text))
            {
                CatalogEntry entry = new CatalogEntry();
                // Only Entry is set on the catalog entry; no catalog name is filled in here.
                entry.Entry = m_GeneralEntryTextBox.Text;
                general.GeneralCatalogEntry = entry;
            }
            
            // Written as a wrapper even when the copied description is empty.
            general.Description = CreateComplexStringMetadata(m_GeneralDescriptionTextBox.Text);
            // An empty keyword is left out of the metadata instead of being stored as an empty
            // string.
            if (!IsNullOrEmpty(m_GeneralKeywordTextBox.Text))
            {
                // When the keyword is blank, Keyword keeps whatever default the General class
                // gives it.
                general.Keyword = CreateComplexStringMetadata(m_GeneralKeywordTextBox.Text);
            }

            resourceData.General = general;
            // resourceData is created at the start of this method and never reassigned, so the
            // check always holds.
            Postcondition.Check(resourceData != null,
                "BaseSCORMWizardPage.ProvideResourceData: The metadata cannot be null.");
            // The caller owns the returned object; the page keeps no reference to it.
            return resourceData;
        }

        /// <summary>
        /// Copies template metadata into the fields. A section that is null or absent leaves the
        /// matching fields as they are, and the General fields are never touched, because they come
        /// from the previous page.
        /// </summary>
        protected override void PopulateFields(BaseResourceMetadata metadata)
        {
            // Both checks run before any field changes, so a wrong argument leaves the page
            // untouched.
            Precondition.Check(metadata != null, "SCORM12HTMLMetadataPage.PopulateFields: The metadata parameter cannot be null.");
            Precondition.Check(metadata is SCOResourceMetadata,
                "The metadata parameter is not the correct type.");

            // Cannot be null here because of the type check above.
            SCOResourceMetadata resource = metadata as SCOResourceMetadata;

            LifeCycle lifeCycle = resource.LifeCycle;
            if (lifeCycle != null)
            {
                // A present LifeCycle is expected to carry both Version and Status, since both are
                // dereferenced without checks.
                m_LifeCycleVersionTextBox.Text = lifeCycle.Version.Text;
                // The status is assigned as text to a drop-down list. A value that matches none of
                // the four items does not select anything.
                m_LifeCycleStatusComboBox.Text = lifeCycle.Status.Value;
            }
            // Each section is handled on its own, so a template may hold only some sections.
            Technical technical = resource.Technical;
            if (technical != null)
            {
                // Format is copied even when null, which clears the box and makes the page fail
                // validation until it is filled in.
                m_TechnicalFormatTextBox.Text = technical.Format;
                if (technical.Location != null)
                {
                    // An absent location keeps the current box text instead of clearing it.
                    m_TechnicalLocationTextBox.Text = technical.Location;
                }
            }
            ArrayList metaMetadataSchemes = resource.MetaMetadata;
            // A missing or empty scheme list leaves the scheme box unchanged.
            if (metaMetadataSchemes != null && metaMetadataSchemes.Count > 0)
            {
                // A first entry that is not a string becomes null through the as-cast, and the box
                // then shows empty text.
                m_MetadataSchemeTextBox.Text = metaMetadataSchemes[0] as string;
            }
            // A present Rights section is expected to carry both wrappers, since both are
            // dereferenced.
            Rights rights = resource.Rights;
            if (rights != null)
            {
                // Earlier sections have already been written to the controls, so a bad rights
                // value leaves the page partly updated.
                string copyright = rights.CopyrightAndOtherRestrictions.Value;
                // Only the localized yes and no strings are accepted. They must match what
                // ConvertBooleanToYesNoString writes, so that a template saved by this page loads
                // back into the same check box states.
                if (copyright != SCORMResourceManager.GetString("YES_STRING")
                    && copyright != SCORMResourceManager.GetString("NO_STRING"))
                {
                    // The template load handler catches this exception type and reports an invalid
                    // template.
                    throw new ArgumentException("The copyright value can only be yes or no");
                }
                // Runs only after the value has been checked as yes or no, so the conversion sees
                // one of those two strings.
                m_CopyrightsCheckBox.Checked = ConvertYesNoStringToBoolean(copyright);

                string payment = rights.UsePaymentRequired.Value;
                if (payment != SCORMResourceManager.GetString("YES_STRING")
                   && payment != SCORMResourceManager.GetString("NO_STRING"))
                {
                    throw new ArgumentException("The cost value can only be yes or no");
                }
                m_PaymentRequiredCheckBox.Checked = ConvertYesNoStringToBoolean(payment);
            }
        }

        /// <summary>
        /// The designer container is disposed only on explicit disposal, while the list is cleared
        /// on both paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // Make sure the dispose function cleans up the data members.
            if (m_ControlsToBeValidated != null)
            {
                // Clearing happens before the reference is dropped, so the collection keeps no
                // control references.
                m_ControlsToBeValidated.Clear();
                m_ControlsToBeValidated = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// These are the required fields checked for emptiness. The General boxes are disabled
        /// copies of the previous page's values and are not in this list.
        /// </summary>
        private RallaLia.PKM.SCORM.UserInterface.Dialogs.ControlCollection GetControlsForEmptyStringValidation()
        {
            // A new collection on each call. IsDataValid clears it after use, so no controls stay
            // referenced.
            RallaLia.PKM.SCORM.UserInterface.Dialogs.ControlCollection controlCollection = new RallaLia.PKM.SCORM.UserInterface.Dialogs.ControlCollection();

            // Adding or removing a control here changes which fields block the wizard and the Save
            // As button.
            controlCollection.Add(m_LifeCycleVersionTextBox);
            controlCollection.Add(m_LifeCycleStatusComboBox);
            controlCollection.Add(m_TechnicalFormatTextBox);
            controlCollection.Add(m_MetadataSchemeTextBox);

            return controlCollection;
        }

        /// <summary>
        /// Reads the chosen XML file, deserializes it as SCOResourceMetadata and copies it into the
        /// fields.
        /// </summary>
        private void m_MetadataTemplateLoadButton_Click(object sender, System.EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                // The extension and filter come from resources shared with the Save As dialog, so
                // both dialogs list the same file types.
                openFileDialog.DefaultExt = SCORMResourceManager.GetString("XML_DEFAULT_EXTENSION_STRING");
                openFileDialog.Filter = SCORMResourceManager.GetString("TEMPLTE_DIALOG_FILTER_STRING");
                openFileDialog.Title = "Load";
                // Nothing is read when the dialog is cancelled, and the fields stay unchanged.
                if (DialogResult.OK == openFileDialog.ShowDialog())
                {
                    SCOResourceMetadata metadata = null;
                    // Bound to SCOResourceMetadata, the same type Save As serializes, so files
                    // saved by this page load here.
                    XmlSerializer serializer =
                        new
                            XmlSerializer(typeof(SCOResourceMetadata));
                    Stream metadataStream = null;
                    try
                    {
                        // Opened before the reader settings are built. A failure here leaves
                        // metadataStream null, which the finally block checks for.
                        metadataStream = File.OpenRead(openFileDialog.FileName);
                        XmlReaderSettings readerSettings = new XmlReaderSettings();
                        // The template is a file the user picks. With DTDs prohibited and no
                        // resolver, the reader never expands a DTD or fetches external resources
                        // while reading it.
                        readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                        readerSettings.XmlResolver = null;
                        // XmlReader.Create does not close a stream it is given by default, so
                        // metadataStream is closed separately in the finally block.
                        using (XmlReader metadataReader = XmlReader.Create(metadataStream, readerSettings))
                        {
                            // Any result that is not an SCOResourceMetadata comes out as null here
                            // and is reported as an invalid template.
                            metadata = serializer.Deserialize(metadataReader) as SCOResourceMetadata;
                        }
                        // Fields change only when deserialization returns a usable object.
                        if (metadata != null)
                        {
                            PopulateFields(metadata);
                        }
                        else
                        {
                            DisplayErrorMessageBox(SCORMResourceManager.GetString("ERROR_INVALID_TEMPLATE"));
                        }
                        // The path is shown whenever reading did not throw, including when the
                        // template was rejected above.
                        m_MetadataTemplatePathTextBox.Text = openFileDialog.FileName;
                    }
                    catch (UnauthorizedAccessException)
                    {
                        // Raised when the file cannot be opened for reading because access is
                        // denied.
                        DisplayErrorMessageBox(SCORMResourceManager.GetString("ERROR_NO_PERMISSION"));
                    }
                    catch (ArgumentException)
                    {
                        // Covers the yes or no check in PopulateFields, so a bad rights value is
                        // reported as an invalid template.
                        DisplayErrorMessageBox(SCORMResourceManager.GetString("ERROR_INVALID_TEMPLATE"));
                    }
                    catch (InvalidOperationException)
                    {
                        // XmlSerializer wraps errors found while reading the document, such as
                        // malformed XML or a prohibited DTD, in InvalidOperationException.
                        DisplayErrorMessageBox(SCORMResourceManager.GetString("ERROR_INVALID_TEMPLATE"));
                    }
                    finally
                    {
                        if (metadataStream != null)
                        {
                            // Closes the stream on every path, including after an exception.
                            metadataStream.Close();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the current field values to a chosen XML file as a template.
        /// </summary>
        private void m_MetadataTemplateSaveAsButton_Click(object sender, System.EventArgs e)
        {
            // Saving requires valid data because ProvideResourceData fails its precondition
            // otherwise.
            if (IsDataValid())
            {
                using (SaveFileDialog saveFileDialog = new SaveFileDialog())
                {
                    // Saving to a file that does not exist yet must be allowed, since that is how
                    // a new template is created.
                    saveFileDialog.CheckFileExists = false;
                    // Matches the load dialog, so a saved template shows up under the same filter.
                    saveFileDialog.DefaultExt = SCORMResourceManager.GetString("XML_DEFAULT_EXTENSION_STRING");
                    saveFileDialog.Filter = SCORMResourceManager.GetString("TEMPLTE_DIALOG_FILTER_STRING");
                    // The dialog is modal to this page because it is shown with this page as
                    // owner.
                    saveFileDialog.Title = "Save As";
                    if (DialogResult.OK == saveFileDialog.ShowDialog(this))
                    {
                        // Built only after the user confirms a file, so cancelling does no work.
                        BaseResourceMetadata metadata = ProvideResourceData();
                        // The serializer is built from the runtime type, which ProvideResourceData
                        // always makes an SCOResourceMetadata.
                        XmlSerializer serializer = new
                            XmlSerializer(metadata.GetType());
                        Stream metadataStream = null;
                        try
                        {
                            // FileMode.Create overwrites an existing template file of the same
                            // name.
                            metadataStream = new FileStream(saveFileDialog.FileName, FileMode.Create);
                            // The path box is updated only when serialization finishes without an
                            // exception.
                            serializer.Serialize(metadataStream, metadata);
                            m_MetadataTemplatePathTextBox.Text = saveFileDialog.FileName;
                        }
                        catch (System.Security.SecurityException)
                        {
                            // A security exception, access denial and any IOException all map to
                            // the same no-permission message.
                            DisplayErrorMessageBox(SCORMResourceManager.GetString("ERROR_NO_PERMISSION"));
                        }
                        catch (UnauthorizedAccessException)
                        {
                            DisplayErrorMessageBox(SCORMResourceManager.GetString("ERROR_NO_PERMISSION"));
                        }
                        catch (IOException)
                        {
                            // Every IOException, such as a locked file or a full disk, is reported
                            // with the no-permission text.
                            DisplayErrorMessageBox(SCORMResourceManager.GetString("ERROR_NO_PERMISSION"));
                        }
                        catch (InvalidOperationException exc)
                        {
                            // Serializer failures show the exception's own message instead of a
                            // resource string.
                            DisplayErrorMessageBox(exc.Message);
                            // The save error message is shown before the process handle is closed.
                            System.Diagnostics.Process.GetCurrentProcess().Close();
                        }
                        finally
                        {
                            // Closing in finally covers both success and the exception paths
                            // above.
                            if (metadataStream != null)
                            {
                                metadataStream.Close();
                            }
                        }
                    }
                }
            }
            else
            {
                // Nothing is built or written when required fields are empty.
                DisplayDataInvalidMessageBox();
            }
        }

        /// <summary>
        /// Runs on every change of the DKO box, including changes made in code.
        /// </summary>
        private void PublishAsDKOCheckedChanged(object sender, EventArgs e)
        {
            // The cast assumes this page is hosted inside a PublishSCORMDialog. ParentForm is null
            // before the page is placed on a form, so the cast only succeeds once it is hosted.
            PublishSCORMDialog parentDialog = (PublishSCORMDialog)this.ParentForm;
            // The alternate-format choice is kept on the dialog, not on this page, so later wizard
            // steps can read it.
            parentDialog.PublishAsDKO = m_PublishAsDKOCheckBox.Checked;
        }

        /// <summary>
        /// Builds and lays out every control. The Load, Save As and DKO box events are wired here,
        /// and the General and organization boxes are created disabled.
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
            this.m_MetadataSchemeAsterikLabel = new System.Windows.Forms.Label();
            this.m_GeneralGroupBox = new System.Windows.Forms.GroupBox();
            this.m_PublishAsDKOCheckBox = new System.Windows.Forms.CheckBox();
            this.m_GeneralKeywordAsterikLabel = new System.Windows.Forms.Label();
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
            this.m_GeneralTitleAsterikLabel = new System.Windows.Forms.Label();
            this.ultraLabel2 = new System.Windows.Forms.Label();
            this.AsteriskDescriptionLabel = new System.Windows.Forms.Label();
            this.AsteriskDescriptionAskeriskLabel = new System.Windows.Forms.Label();
            this.m_MetadataTemplateGroupBox.SuspendLayout();
            this.m_LifeCycleGroupBox.SuspendLayout();
            this.m_TechnicalGroupBox.SuspendLayout();
            this.m_GeneralGroupBox.SuspendLayout();
            this.SuspendLayout();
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
            this.m_OrganizationItemTextBox.Enabled = false;
            this.m_OrganizationItemTextBox.Location = new System.Drawing.Point(352, 72);
            this.m_OrganizationItemTextBox.Name = "m_OrganizationItemTextBox";
            this.m_OrganizationItemTextBox.Size = new System.Drawing.Size(152, 20);
            this.m_OrganizationItemTextBox.TabIndex = 4;
            // 
            // m_OrganizationTextBox
            // 
            this.m_OrganizationTextBox.Enabled = false;
            this.m_OrganizationTextBox.Location = new System.Drawing.Point(80, 72);
            this.m_OrganizationTextBox.Name = "m_OrganizationTextBox";
            this.m_OrganizationTextBox.Size = new System.Drawing.Size(152, 20);
            this.m_OrganizationTextBox.TabIndex = 2;
            // 
            // m_MetadataSchemeLabel
            // 
            this.m_MetadataSchemeLabel.Location = new System.Drawing.Point(392, 200);
            this.m_MetadataSchemeLabel.Name = "m_MetadataSchemeLabel";
            this.m_MetadataSchemeLabel.Size = new System.Drawing.Size(88, 23);
            this.m_MetadataSchemeLabel.TabIndex = 9;
            this.m_MetadataSchemeLabel.Text = "Identifier: Entry";
            // 
            // m_OrganizationItemLabel
            // 
            this.m_OrganizationItemLabel.Location = new System.Drawing.Point(256, 72);
            this.m_OrganizationItemLabel.Name = "m_OrganizationItemLabel";
            this.m_OrganizationItemLabel.Size = new System.Drawing.Size(100, 23);
            this.m_OrganizationItemLabel.TabIndex = 3;
            this.m_OrganizationItemLabel.Text = "Organization Item";
            // 
            // m_OrganizationLabel
            // 
            this.m_OrganizationLabel.Location = new System.Drawing.Point(8, 72);
            this.m_OrganizationLabel.Name = "m_OrganizationLabel";
            this.m_OrganizationLabel.Size = new System.Drawing.Size(100, 23);
            this.m_OrganizationLabel.TabIndex = 1;
            this.m_OrganizationLabel.Text = "Organization";
            // 
            // m_StepDescriptionLabel
            // 
            this.m_StepDescriptionLabel.BackColor = System.Drawing.SystemColors.Window;
            this.m_StepDescriptionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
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
            this.m_MetadataTemplateGroupBox.Location = new System.Drawing.Point(8, 128);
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
            this.m_LifeCycleGroupBox.Controls.Add(this.m_LifeCycleVersionAsterikLabel);
            this.m_LifeCycleGroupBox.Controls.Add(this.m_LifeCycleStatusAsterikLabel);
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
            // m_LifeCycleVersionAsterikLabel
            // 
            this.m_LifeCycleVersionAsterikLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_LifeCycleVersionAsterikLabel.Location = new System.Drawing.Point(8, 16);
            this.m_LifeCycleVersionAsterikLabel.Name = "m_LifeCycleVersionAsterikLabel";
            this.m_LifeCycleVersionAsterikLabel.Size = new System.Drawing.Size(24, 23);
            this.m_LifeCycleVersionAsterikLabel.TabIndex = 0;
            this.m_LifeCycleVersionAsterikLabel.Text = "*";
            // 
            // m_LifeCycleStatusAsterikLabel
            // 
            this.m_LifeCycleStatusAsterikLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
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
            this.m_TechnicalFormatAsterikLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_TechnicalFormatAsterikLabel.Location = new System.Drawing.Point(8, 16);
            this.m_TechnicalFormatAsterikLabel.Name = "m_TechnicalFormatAsterikLabel";
            this.m_TechnicalFormatAsterikLabel.Size = new System.Drawing.Size(24, 23);
            this.m_TechnicalFormatAsterikLabel.TabIndex = 0;
            this.m_TechnicalFormatAsterikLabel.Text = "*";
            // 
            // m_MetadataSchemeAsterikLabel
            // 
            this.m_MetadataSchemeAsterikLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_MetadataSchemeAsterikLabel.Location = new System.Drawing.Point(376, 200);
            this.m_MetadataSchemeAsterikLabel.Name = "m_MetadataSchemeAsterikLabel";
            this.m_MetadataSchemeAsterikLabel.Size = new System.Drawing.Size(24, 23);
            this.m_MetadataSchemeAsterikLabel.TabIndex = 8;
            this.m_MetadataSchemeAsterikLabel.Text = "*";
            // 
            // m_GeneralGroupBox
            // 
            this.m_GeneralGroupBox.Controls.Add(this.m_PublishAsDKOCheckBox);
            this.m_GeneralGroupBox.Controls.Add(this.m_GeneralKeywordAsterikLabel);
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
            this.m_GeneralGroupBox.Controls.Add(this.m_GeneralTitleAsterikLabel);
            this.m_GeneralGroupBox.Location = new System.Drawing.Point(8, 320);
            this.m_GeneralGroupBox.Name = "m_GeneralGroupBox";
            this.m_GeneralGroupBox.Size = new System.Drawing.Size(536, 104);
            this.m_GeneralGroupBox.TabIndex = 15;
            this.m_GeneralGroupBox.TabStop = false;
            this.m_GeneralGroupBox.Text = "General";
            // 
            // m_PublishAsDKOCheckBox
            // 
            this.m_PublishAsDKOCheckBox.AutoSize = true;
            this.m_PublishAsDKOCheckBox.Location = new System.Drawing.Point(360, 74);
            this.m_PublishAsDKOCheckBox.Name = "m_PublishAsDKOCheckBox";
            this.m_PublishAsDKOCheckBox.Size = new System.Drawing.Size(100, 17);
            this.m_PublishAsDKOCheckBox.TabIndex = 17;
            this.m_PublishAsDKOCheckBox.Text = "Publish as DKO";
            this.m_PublishAsDKOCheckBox.UseVisualStyleBackColor = true;
            this.m_PublishAsDKOCheckBox.CheckedChanged += new System.EventHandler(this.PublishAsDKOCheckedChanged);
            // 
            // m_GeneralKeywordAsterikLabel
            // 
            this.m_GeneralKeywordAsterikLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_GeneralKeywordAsterikLabel.Location = new System.Drawing.Point(184, 16);
            this.m_GeneralKeywordAsterikLabel.Name = "m_GeneralKeywordAsterikLabel";
            this.m_GeneralKeywordAsterikLabel.Size = new System.Drawing.Size(16, 15);
            this.m_GeneralKeywordAsterikLabel.TabIndex = 12;
            this.m_GeneralKeywordAsterikLabel.Text = "*";
            // 
            // m_GeneralKeywordTextBox
            // 
            this.m_GeneralKeywordTextBox.Enabled = false;
            this.m_GeneralKeywordTextBox.Location = new System.Drawing.Point(184, 32);
            this.m_GeneralKeywordTextBox.Name = "m_GeneralKeywordTextBox";
            this.m_GeneralKeywordTextBox.Size = new System.Drawing.Size(152, 20);
            this.m_GeneralKeywordTextBox.TabIndex = 5;
            // 
            // m_GeneralDescriptionTextBox
            // 
            this.m_GeneralDescriptionTextBox.Enabled = false;
            this.m_GeneralDescriptionTextBox.Location = new System.Drawing.Point(8, 72);
            this.m_GeneralDescriptionTextBox.Name = "m_GeneralDescriptionTextBox";
            this.m_GeneralDescriptionTextBox.Size = new System.Drawing.Size(328, 20);
            this.m_GeneralDescriptionTextBox.TabIndex = 11;
            // 
            // m_GeneralEntryTextBox
            // 
            this.m_GeneralEntryTextBox.Enabled = false;
            this.m_GeneralEntryTextBox.Location = new System.Drawing.Point(360, 32);
            this.m_GeneralEntryTextBox.Name = "m_GeneralEntryTextBox";
            this.m_GeneralEntryTextBox.Size = new System.Drawing.Size(152, 20);
            this.m_GeneralEntryTextBox.TabIndex = 8;
            // 
            // m_GeneralTitleTextBox
            // 
            this.m_GeneralTitleTextBox.Enabled = false;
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
            this.m_GeneralEntryAsterikLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_GeneralEntryAsterikLabel.Location = new System.Drawing.Point(360, 16);
            this.m_GeneralEntryAsterikLabel.Name = "m_GeneralEntryAsterikLabel";
            this.m_GeneralEntryAsterikLabel.Size = new System.Drawing.Size(24, 23);
            this.m_GeneralEntryAsterikLabel.TabIndex = 6;
            this.m_GeneralEntryAsterikLabel.Text = "*";
            // 
            // m_GeneralDescriptionAsterikLabel
            // 
            this.m_GeneralDescriptionAsterikLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_GeneralDescriptionAsterikLabel.Location = new System.Drawing.Point(8, 56);
            this.m_GeneralDescriptionAsterikLabel.Name = "m_GeneralDescriptionAsterikLabel";
            this.m_GeneralDescriptionAsterikLabel.Size = new System.Drawing.Size(24, 23);
            this.m_GeneralDescriptionAsterikLabel.TabIndex = 9;
            this.m_GeneralDescriptionAsterikLabel.Text = "*";
            // 
            // m_GeneralTitleAsterikLabel
            // 
            this.m_GeneralTitleAsterikLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_GeneralTitleAsterikLabel.Location = new System.Drawing.Point(8, 16);
            this.m_GeneralTitleAsterikLabel.Name = "m_GeneralTitleAsterikLabel";
            this.m_GeneralTitleAsterikLabel.Size = new System.Drawing.Size(16, 15);
            this.m_GeneralTitleAsterikLabel.TabIndex = 16;
            this.m_GeneralTitleAsterikLabel.Text = "*";
            // 
            // ultraLabel2
            // 
            this.ultraLabel2.Location = new System.Drawing.Point(0, 0);
            this.ultraLabel2.Name = "ultraLabel2";
            this.ultraLabel2.Size = new System.Drawing.Size(100, 23);
            this.ultraLabel2.TabIndex = 0;
            // 
            // AsteriskDescriptionLabel
            // 
            this.AsteriskDescriptionLabel.Location = new System.Drawing.Point(32, 480);
            this.AsteriskDescriptionLabel.Name = "AsteriskDescriptionLabel";
            this.AsteriskDescriptionLabel.Size = new System.Drawing.Size(184, 32);
            this.AsteriskDescriptionLabel.TabIndex = 20;
            this.AsteriskDescriptionLabel.Text = " All fields marked with an asterisk are mandatory.";
            // 
            // AsteriskDescriptionAskeriskLabel
            // 
            this.AsteriskDescriptionAskeriskLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.AsteriskDescriptionAskeriskLabel.Location = new System.Drawing.Point(16, 480);
            this.AsteriskDescriptionAskeriskLabel.Name = "AsteriskDescriptionAskeriskLabel";
            this.AsteriskDescriptionAskeriskLabel.Size = new System.Drawing.Size(24, 23);
            this.AsteriskDescriptionAskeriskLabel.TabIndex = 21;
            this.AsteriskDescriptionAskeriskLabel.Text = "*";
            // 
            // SCORM2004ThreeKOMetadataPage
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
            this.Name = "SCORM2004ThreeKOMetadataPage";
            this.Size = new System.Drawing.Size(552, 520);
            this.m_MetadataTemplateGroupBox.ResumeLayout(false);
            this.m_MetadataTemplateGroupBox.PerformLayout();
            this.m_LifeCycleGroupBox.ResumeLayout(false);
            this.m_LifeCycleGroupBox.PerformLayout();
            this.m_TechnicalGroupBox.ResumeLayout(false);
            this.m_TechnicalGroupBox.PerformLayout();
            this.m_GeneralGroupBox.ResumeLayout(false);
            this.m_GeneralGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
