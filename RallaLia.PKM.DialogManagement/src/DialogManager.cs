#region using directives

using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using System.Diagnostics;
using System.Reflection;

using RallaLia.PKM.Diagnostics;

#endregion

namespace RallaLia.PKM.DialogManagement
{
    /// <summary>
    /// Instances of this class represent a collection of DialogViewPreferences and
    /// its primary responsiblity is to load and save preferences for showing a dialog
    /// by persisting from and to XML files.
    /// </summary>
    public class DialogManager
    {
        private const int NUM_OF_PRODUCT_VERSION_DECIMAL_POINT = 1;
        private const string SELECT_DIALOGS_NODE_STRING = "descendant::Dialogs";
        private const string XML_TO_SHOW_ATTRIBUTE = "toShow";
        private const string XML_ID_ATTRIBUTE = "id";
        private const string XML_DIALOGS_ELEMENT = "Dialogs";
        private const string XML_DIALOG_PREFERENCES_ELEMENT = "DialogPreferences";
        private const string XML_DIALOG_VIEW_PREFERENCE_ELEMENT = "DialogViewPreference";
        private const string PREFERENCES_FOLDER_NAME = "Preferences";
        private const string PREFERENCES_FILE_NAME = "DialogPreferences.xml";
        private const char SPACE_CHAR = ' ';
        private const int COMPANY_NAME_INDEX = 0;
        private const int PRODUCT_NAME_INDEX = 1;
        private const string DOT_STRING = ".";
        /// <summary>
        /// Five segments joined by backslashes: application data folder, company, product,
        /// major.minor version and "Preferences", for example
        /// ...\&lt;company&gt;\&lt;product&gt;\3.2\Preferences.
        /// </summary>
        private const string FILE_PATH_FORMAT = @"{0}\{1}\{2}\{3}\{4}";
        private const string PRODUCT_VERSION_FORMAT = @"{0}.{1}";
        private const string ERROR_NO_PERMISSION = @"You don't have permission to access the dialog preferences file.";
        private const string ERROR_IO_ERROR = @"An error occurred while accessing the dialog preferences file.";

        #region Attributes
        
        /// <summary>
        /// The path where the dialog preference is located.
        /// </summary>
        private string m_PreferencePath;

        /// <summary>
        /// Ccollection of DialogViewPreference.
        /// </summary>
        private Hashtable m_DialogCollection = new Hashtable();


        #endregion
        
        #region Constructor

        /// <summary>
        /// To initialize a instance of DialogManager.
        /// </summary>
        public DialogManager()         
        {       
            // Construct preference file path.
            string specialFolderPath =  System.Environment.GetFolderPath(
                System.Environment.SpecialFolder.ApplicationData);

            // Builds with the same company, product and major.minor version share one preferences
            // file.
            string companyName = System.Windows.Forms.Application.CompanyName;
            string productName = System.Windows.Forms.Application.ProductName;
            string productVersion = this.GetApplicationVersion();

            string[] directories = new string[] {specialFolderPath, companyName, productName, productVersion, 
                                                    PREFERENCES_FOLDER_NAME};

            string preferenceFolder = string.Format(FILE_PATH_FORMAT, directories);


            // For IOException and UnauthorizedAccessException the user gets an error box, and the
            // collection stays empty, so every dialog is shown. A malformed preferences file is
            // ignored the same way, without a box, and the next save rewrites it.
            try
            {
                if (!Directory.Exists(preferenceFolder))
                { 
                    Directory.CreateDirectory(preferenceFolder);
                }

                // Set only once the folder exists. SaveDialogPreferences requires this path to be
                // non-null.
                m_PreferencePath = Path.Combine(preferenceFolder, PREFERENCES_FILE_NAME);

                // Check if file exists in the preference folder.
                string validPreferencePath = null;
                // The old layout is read only when the current file is missing. Saves always go to
                // m_PreferencePath, so the first save after reading an old file moves the choices
                // into the current layout.
                if (!File.Exists(m_PreferencePath))
                {
                    validPreferencePath = this.GetOldPreferenceFilePath();
                }
                else
                {
                    validPreferencePath = m_PreferencePath;
                }
              
                // Check that file exists at the chosen preference path.
                if (File.Exists(validPreferencePath))
                {
                    this.LoadDataFromXMLFile(validPreferencePath);
                }
            }
            catch (IOException)
            {
                System.Windows.Forms.MessageBox.Show(DialogManager.ERROR_IO_ERROR, 
                    System.Windows.Forms.Application.ProductName, 
                    System.Windows.Forms.MessageBoxButtons.OK, 
                    System.Windows.Forms.MessageBoxIcon.Hand);
            }
            catch (XmlException)
            {
                m_DialogCollection.Clear();
            }
            catch (UnauthorizedAccessException)
            {
                System.Windows.Forms.MessageBox.Show(DialogManager.ERROR_NO_PERMISSION, 
                    System.Windows.Forms.Application.ProductName, 
                    System.Windows.Forms.MessageBoxButtons.OK, 
                    System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        #endregion

        /// <summary>
        /// Add the supplied preference to the collection.
        /// </summary>
        /// <param name="dialogViewPreference">The dialog view preference to add.</param>
        public void Add(DialogViewPreference dialogViewPreference)
        {
            // Duplicates are refused here rather than left to Hashtable.Add, which would throw
            // ArgumentException.
            Precondition.Check(dialogViewPreference != null, "DialogViewPreference cannot be null.");
            Precondition.Check(!this.Contains(dialogViewPreference.ID), "The id already exist.");
            
            // Keyed by ID. Add does not save; SaveDialogPreferences must be called for the change
            // to persist.
            m_DialogCollection.Add(dialogViewPreference.ID, dialogViewPreference);
            
            Postcondition.Check(m_DialogCollection.Contains(dialogViewPreference.ID), 
                "DialogManager.Add: The preference was not sucessfully added.");
        }

        /// <summary>
        /// Remove the preference associated with the supplied id.
        /// </summary>
        /// <param name="id">The unique id of the 
        /// DialogViewPreference.</param>
        public void Remove(string id)
        {
            Precondition.Check(id != null, "id cannot be null");
            // Removing an unknown id does nothing. The change is in memory only until the next
            // save.
            m_DialogCollection.Remove(id);
        }

        /// <summary>
        /// Check if the supplied id exist in the collection.
        /// </summary>
        /// <param name="id">The unique of the DialogViewPreference to check.</param>
        /// <returns>True if the supplied id exist in the collection,
        /// otherwise false.</returns>
        public bool Contains(string id)
        {
            Precondition.Check(id != null, "id cannot be null");
            return m_DialogCollection.Contains(id);
        }

        /// <summary>
        /// Reset View Preferences to include all dialogs.
        /// </summary>
        public void ResetViewPreferences()
        {
            // Clearing and then saving writes a file with an empty Dialogs element, so every
            // dialog shows again, also after a restart.
            m_DialogCollection.Clear();
            this.SaveDialogPreferences();
        }

        /// <summary>
        /// Load data from argument specified by preferencePath.
        /// </summary>
        /// <param name="preferencePath">A file path.</param>
        private void LoadDataFromXMLFile(string preferencePath)
        {
            Precondition.Check(File.Exists(preferencePath),
                "DialogManager.LoadDataFromXMLFile: The file specified from the preferencePath does not exist.");


            // Create XmlTextReader.  
            XmlTextReader readStream = new XmlTextReader(preferencePath);
            // With DTDs prohibited, a DOCTYPE in the file makes Load throw instead of being
            // processed. With no resolver, no external resource is fetched.
            readStream.DtdProcessing = DtdProcessing.Prohibit;
            readStream.XmlResolver = null;
            XmlDocument document = new XmlDocument();

            try
            {
                document.Load(readStream);
            }
            finally
            {
                // Closed in finally so the file is not left open if Load throws.
                // SaveDialogPreferences deletes and rewrites this same file.
                readStream.Close();
            }
            // Finds the first Dialogs element anywhere below the document node, not only directly
            // under DialogPreferences.
            XmlNode dialogsElement = document.SelectSingleNode(SELECT_DIALOGS_NODE_STRING);

            // Check if dialogsElement is null.
            if (dialogsElement != null && dialogsElement.ChildNodes.Count > 0)
            {
                // Every child counts as a hidden dialog unless it carries toShow with a value
                // other than "false" (compared case-insensitively). Files written by this class
                // never carry toShow.
                foreach (XmlNode childNode in dialogsElement.ChildNodes)
                {
                    // If toShow attibute doesn't exist or the toShow attribute
                    // is false, then add it to the collection.
                    if (childNode.Attributes[XML_TO_SHOW_ATTRIBUTE] == null ||
                        childNode.Attributes[XML_TO_SHOW_ATTRIBUTE].Value.ToLower().Equals(
                        Boolean.FalseString.ToLower()))
                    {
                        // Each child counted as hidden must have an id attribute.
                        DialogViewPreference dialogViewPreference = 
                            new DialogViewPreference(childNode.Attributes[XML_ID_ATTRIBUTE].Value);
                        m_DialogCollection.Add(dialogViewPreference.ID, 
                            dialogViewPreference);
                    }
                }
            }
        }

        /// <summary>
        /// Save dialog preference in PreferencePath property
        /// </summary>
        public void SaveDialogPreferences()
        {
            Precondition.Check(m_PreferencePath != null,
                "DialogManager.SaveDialogPreferences: The m_PreferencePath attribute cannot be null.");

            if (File.Exists(m_PreferencePath))
            {
                File.Delete(m_PreferencePath);
            }

            XmlDocument document = new XmlDocument();

            // The root element named "DialogPreferences"
            XmlElement root = document.CreateElement(string.Empty, 
                DialogManager.XML_DIALOG_PREFERENCES_ELEMENT, 
                string.Empty);
            
            // The element that holds all dialog preferences.
            XmlElement dialogsElement = document.CreateElement(string.Empty, 
                DialogManager.XML_DIALOGS_ELEMENT,
                string.Empty);

            // Hashtable order is unspecified, so element order may change between saves. Loading
            // does not depend on it.
            foreach (DialogViewPreference dialogViewPreference 
                in m_DialogCollection.Values)
            {
                // Create DialogViewPreference Element.
                XmlElement dialogViewPreferenceElement = document.CreateElement(
                    string.Empty, 
                    DialogManager.XML_DIALOG_VIEW_PREFERENCE_ELEMENT, 
                    string.Empty);
                
                // Create ID attribute.
                XmlAttribute id = document.CreateAttribute(string.Empty, 
                    DialogManager.XML_ID_ATTRIBUTE, string.Empty);
                // Only id is written. The absence of toShow is what marks the dialog as hidden on
                // reload.
                id.Value = dialogViewPreference.ID;
                
                // Append attribute to DialogViewPreferenceElement.
                dialogViewPreferenceElement.Attributes.Append(id);

                // Append DialogViewPreferenceElement as child to dialogElement.
                dialogsElement.AppendChild(dialogViewPreferenceElement);
            }

            // Append childElement to root.
            root.AppendChild(dialogsElement);
            document.AppendChild(root);

            XmlTextWriter writer = null; 
            // Write failures are swallowed and the caller gets no signal. The entries stay in
            // memory, so the choices then hold for this session only.
            try
            {			
                writer = new XmlTextWriter(m_PreferencePath, Encoding.UTF8);
                document.WriteTo(writer);
                writer.Flush();	 
            }
            catch(UnauthorizedAccessException)
            {
            }
            catch(IOException)
            {
            }

            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Gets the Product version of the application. Product version is Major part
        /// and minor part. Example. 1.0.
        /// </summary>
        /// <returns>The product version string.</returns>
        private string GetApplicationVersion()
        {
            string productVersion = string.Empty;

            string executingAssemblyLocation = 
                Assembly.GetEntryAssembly().Location;

            FileVersionInfo versionInfo = 
                FileVersionInfo.GetVersionInfo(executingAssemblyLocation);

            productVersion = string.Format(DialogManager.PRODUCT_VERSION_FORMAT,
                versionInfo.FileMajorPart.ToString(),  
                versionInfo.FileMinorPart.ToString());

            return productVersion;
        }

        /// <summary>
        /// Get the preference file path in the old structure.  The files is only loaded and
        /// never written to.
        /// </summary>
        /// <returns>The file path where the dialog preference file is located.</returns>
        private string GetOldPreferenceFilePath()
        {
            // The older layout split ProductName at spaces, taking the first word as company and
            // the second as product; later words are dropped. "Alpha Beta Gamma" gives
            // ...\Alpha\Beta\3.2\Preferences.
            string specialFolderPath =  System.Environment.GetFolderPath(
                System.Environment.SpecialFolder.ApplicationData);

            string applicationName = System.Windows.Forms.Application.ProductName;

            string[] names  = applicationName.Split(DialogManager.SPACE_CHAR);
            string companyName = names[DialogManager.COMPANY_NAME_INDEX];
            string productName = string.Empty;
            // With a one-word name the product segment is empty, so the path holds two adjacent
            // backslashes.
            if (names.Length > 1)
            {
                productName = names[DialogManager.PRODUCT_NAME_INDEX];
            }
            
            // Uses the same version as the current layout, so only a file from the same
            // major.minor is picked up.
            string productVersion = this.GetApplicationVersion();

           string[] directories = new string[] {specialFolderPath, companyName, productName, productVersion, 
                                                    PREFERENCES_FOLDER_NAME};

            string preferenceFolder = string.Format(FILE_PATH_FORMAT, directories);

            // Construct the path to DialogPreferences.xml file;
            string preferencePath = Path.Combine(preferenceFolder, PREFERENCES_FILE_NAME);

           return preferencePath;
        }
    }
}
