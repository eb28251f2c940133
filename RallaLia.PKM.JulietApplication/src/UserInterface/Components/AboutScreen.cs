using System;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.PKM.AssemblyManagement.Attributes;
using RallaLia.PKM.ErrorManagement;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.JulietApplication.Resources.Strings;
using RallaLia.PKM.JulietApplication.UserInterface.Windows;
using RallaLia.PKM.JulietApplication.Properties;
using Microsoft.Win32;
using System.Security;
using System.ComponentModel;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    /// <summary>
    /// Class that implements the AboutScreen for the Producer.
    /// Contains labels displaying the version of the application and the console.
    /// Includes a button to display the console's Information dialog.
    /// </summary>
    sealed class AboutScreen : Form, IEventAware
    {
        #region IEventAware members

        /// <summary>
        /// Gets the event hub key for the parent form of this about screen dialog box.
        /// </summary>
        public object EventHubKey
        {
            get
            {
                return m_EventHubKey;
            }
        }

        #endregion

        #region Constant variables

        private static readonly string ApplicationLabelFormat = "{0} ({1})";
        /// <summary>
        /// These are keys looked up through Juliet.GetString, not the registry names themselves.
        /// </summary>
        private static readonly string MsInfoRegistryPath = "MS_INFO_REGISTRY_PATH";
        private static readonly string PathKeyword = "PATH_KEYWORD";
        private static readonly string WindowsSharedToolsRegistryPath = 
            "WINDOWS_SHARED_TOOLS_REGISTRY_PATH";
        private static readonly string MsInfoToolName = "MSINFO_TOOL_NAME";
        private static readonly string MsInfoApplicationName = "MSINFO_APP_NAME";

        #endregion

        #region Member variables

        private Container components = null;

        // Instance of the given event hub
        private object m_EventHubKey;

        private Label m_CopyrightLabel;
        private Button m_InformationButton;
        private Button m_CloseButton;
        private Label m_WarningLabel;
        private Label m_ApplicationVersionLabel;
        private Label ISBNLabel;
        // The ISBN label's text from the resources, which the ISBN follows.
        private string m_IsbnPrefix;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for the AboutScreen.
        /// Initializes all the GUI components. Displays a different background image if the producer is 
        /// the Free version.
        /// </summary>
        /// <param name="parentForm">The parent Form for this about screen dialog box.</param>
        /// <param name="isProducerFree">true if Producer is the Free version, false otherwise.</param>
        public AboutScreen(MainFormBase parentForm, bool isProducerFree)
        {
            InitializeComponent();
            m_IsbnPrefix = ISBNLabel.Text;

            // This has to come after InitializeComponent, which sets the default background image;
            // otherwise it would be overwritten.
            if (isProducerFree)
            {
                // Set the background image for the free version of the product
                this.BackgroundImage = global::RallaLia.PKM.JulietApplication.Properties.Resources.Producer_SplashAbout_standard;
            }

            // Take the event hub key of the parent form.
            m_EventHubKey = parentForm.EventHubKey;

            // Set up the event registration
            RegisterEvents();

            // The labels are filled here and filled again each time a RequestAboutScreen event
            // arrives.
            SetApplicationLabel();
        }

        #endregion

        #region IEventAware members

        /// <summary>
        /// Implement IEventAware member RegisterForEventNotification.
        /// Not utilized in current implementation of AboutScreen.
        /// </summary>
        /// <param name="eventHubKey">Instance of the Event hub.</param>
        public void RegisterForEventNotification(object eventHubKey)
        {
        }

        /// <summary>
        /// Implement IEventAware member UnregisterForEventNotification.
        /// Not utilized in current implementation of AboutScreen.
        /// </summary>
        /// <param name="eventHubKey">Instance of the Event hub.</param>
        public void UnregisterForEventNotification(object eventHubKey)
        {
        }

        #endregion

        /// <summary>
        /// Clean any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Events are unregistered on every Dispose call, whether disposing is true or false.
            Cleanup();

            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes all the components of the form.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutScreen));
            this.m_CopyrightLabel = new System.Windows.Forms.Label();
            this.m_InformationButton = new System.Windows.Forms.Button();
            this.m_CloseButton = new System.Windows.Forms.Button();
            this.m_WarningLabel = new System.Windows.Forms.Label();
            this.m_ApplicationVersionLabel = new System.Windows.Forms.Label();
            this.ISBNLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_CopyrightLabel
            // 
            resources.ApplyResources(this.m_CopyrightLabel, "m_CopyrightLabel");
            this.m_CopyrightLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_CopyrightLabel.ForeColor = System.Drawing.Color.White;
            this.m_CopyrightLabel.Name = "m_CopyrightLabel";
            // 
            // m_InformationButton
            // 
            resources.ApplyResources(this.m_InformationButton, "m_InformationButton");
            this.m_InformationButton.BackColor = System.Drawing.SystemColors.Control;
            this.m_InformationButton.Name = "m_InformationButton";
            this.m_InformationButton.UseVisualStyleBackColor = false;
            this.m_InformationButton.Click += new System.EventHandler(this.ShowInformationDialog);
            // 
            // m_CloseButton
            // 
            resources.ApplyResources(this.m_CloseButton, "m_CloseButton");
            this.m_CloseButton.BackColor = System.Drawing.SystemColors.Control;
            this.m_CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CloseButton.Name = "m_CloseButton";
            this.m_CloseButton.UseVisualStyleBackColor = false;
            // 
            // m_WarningLabel
            // 
            resources.ApplyResources(this.m_WarningLabel, "m_WarningLabel");
            this.m_WarningLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_WarningLabel.ForeColor = System.Drawing.Color.White;
            this.m_WarningLabel.Name = "m_WarningLabel";
            // 
            // m_ApplicationVersionLabel
            // 
            this.m_ApplicationVersionLabel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.m_ApplicationVersionLabel, "m_ApplicationVersionLabel");
            this.m_ApplicationVersionLabel.ForeColor = System.Drawing.Color.White;
            this.m_ApplicationVersionLabel.Name = "m_ApplicationVersionLabel";
            // 
            // ISBNLabel
            // 
            this.ISBNLabel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.ISBNLabel, "ISBNLabel");
            this.ISBNLabel.ForeColor = System.Drawing.Color.White;
            this.ISBNLabel.Name = "ISBNLabel";
            // 
            // AboutScreen
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BackgroundImage = global::RallaLia.PKM.JulietApplication.Properties.Resources.Producer_SplashAbout;
            this.CancelButton = this.m_CloseButton;
            this.ControlBox = false;
            this.Controls.Add(this.ISBNLabel);
            this.Controls.Add(this.m_ApplicationVersionLabel);
            this.Controls.Add(this.m_WarningLabel);
            this.Controls.Add(this.m_CloseButton);
            this.Controls.Add(this.m_InformationButton);
            this.Controls.Add(this.m_CopyrightLabel);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutScreen";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Clean up the Form's Event registration.
        /// </summary>
        private void Cleanup()
        {
            UnregisterEvents();
        }

        /// <summary>
        /// Sets up the registration for the various events this Form handles.
        /// </summary>
        private void RegisterEvents()
        {
            // If there is no hub for this key, the form simply does not listen for requests.
            EventHub eventHub = EventHubController.Instance[EventHubKey];
            if (eventHub != null)
            {
                eventHub.RegisterAsListenerForEvent(
                    typeof(RequestAboutScreen), 
                    new RequestAboutScreen.Delegate(ProcessAboutScreenRequest));
            }
        }

        /// <summary>
        /// Unregisters the about dialog for events.
        /// </summary>
        private void UnregisterEvents()
        {
            EventHub eventHub = EventHubController.Instance[EventHubKey];
            if (eventHub != null)
            {
                // A new delegate instance still unregisters the handler added earlier, because
                // .NET delegates compare equal when their target and method match.
                eventHub.UnRegisterAsListenerForEvent(
                    typeof(RequestAboutScreen),
                    new RequestAboutScreen.Delegate(ProcessAboutScreenRequest));
            }
        }

        /// <summary>
        /// Processes the about screen request by setting the version text in the
        /// about dialog box using the assembly file version and product version.
        /// </summary>
        /// <param name="sender">The sender of the event that requested the about screen be shown.</param>
        /// <param name="unused">Unused parameter.</param>
        private void ProcessAboutScreenRequest(object sender, RequestAboutScreen.Arguments unused)
        {
            SetApplicationLabel();
        }

        /// <summary>
        /// Loads and displays the system Information Dialog, using the MSINFO path read
        /// from the registry. Errors while starting it are reported to the error manager.
        /// </summary>
        /// <param name="sender">Object sending the event.</param>
        /// <param name="unused">Unused parameter.</param>
        private void ShowInformationDialog(object sender, EventArgs unused)
        {
            try
            {
                // Only ArgumentException, InvalidOperationException (no path found) and Win32Exception
                // are reported here; any other exception from Process.Start propagates to the caller.
                Process.Start(GetMsinfoPath());
            }
            catch (Exception e) when (e is ArgumentException || e is InvalidOperationException)
            {
                ErrorManager.HandleError(ErrorMessages.AboutScreenSystemPathNotFound, e);
            }
            catch (Win32Exception e)
            {
                ErrorManager.HandleError(ErrorMessages.AboutScreenCannotAccessSystemPath, e);
            }
        }

        /// <summary>
        /// Return the MsInfo program path from registry. Since the normal way to find
        /// the file is the call "MSINFO32," but that is not reliable on Windows XP.
        /// In Xp the path using 'MSINFO32' as argument to 'Process.Start' is same as 'System32Directory'
        /// on machines with a single user, but different path(under 'Documents & settings') on
        /// multi-user machines and so they neet to have additional file rights which we dont want.
        /// </summary>
        /// <returns>The path for the msinfo application.</returns>
        private string GetMsinfoPath()
        {
            // An empty string means no path was found, and it is also what is returned when
            // registry access is refused.
            string msInfoPath = string.Empty;

            try
            {
                // Try to obtain the MsInfo registry path from the local machine key.
                RegistryKey resultKey = Registry.LocalMachine.OpenSubKey(Juliet.GetString(MsInfoRegistryPath));

                if (resultKey != null)
                {
                    // The first lookup reads the path value directly from the key under the local
                    // machine.
                    msInfoPath = resultKey.GetValue(Juliet.GetString(PathKeyword), string.Empty).ToString();
                }

                // The shared tools key gives a folder, not a program path, so the application name
                // is joined to it below.
                if (msInfoPath == string.Empty && resultKey != null)
                {
                    // The path was not found in the first key, so look it up in the shared tools sub key.
                    resultKey = resultKey.OpenSubKey(Juliet.GetString(WindowsSharedToolsRegistryPath));

                    if (resultKey != null)
                    {
                        msInfoPath = resultKey.GetValue(Juliet.GetString(MsInfoToolName)).ToString();

                        if (msInfoPath != null)
                        {
                            // Adding application name ('Msinfo32.exe' here) because till this point the path
                            // we got was a folder and now we need path for its application.
                            msInfoPath = Path.Combine(msInfoPath, Juliet.GetString(MsInfoApplicationName));
                        }
                    }
                }
            }
            // Report a lack of access to the registry.
            catch (SecurityException e)
            {
                // If registry access is refused, the error is reported and the path found so far,
                // usually empty, is returned.
                ErrorManager.HandleError(ErrorMessages.AboutScreenCannotAccessSystemPath, e);
            }

            return msInfoPath;
        }

        /// <summary>
        /// Sets the copyright, warning, version and ISBN labels from the version information
        /// and attributes of the executing assembly.
        /// </summary>
        private void SetApplicationLabel()
        {
            // Version text is read from the version resource of the assembly file on disk, not
            // from the AssemblyVersion.
            Assembly currentAssembly = Assembly.GetExecutingAssembly();
            FileVersionInfo currentFileInfo = FileVersionInfo.GetVersionInfo(currentAssembly.Location);
            m_CopyrightLabel.Text = currentFileInfo.ProductName + ' ' +
                currentFileInfo.LegalCopyright + ' ' +
                currentFileInfo.LegalTrademarks;
            m_WarningLabel.Text = currentFileInfo.Comments;
            m_ApplicationVersionLabel.Text = String.Format(ApplicationLabelFormat,
                currentFileInfo.ProductVersion, 
                currentFileInfo.FileVersion);

            // Only the first ProductIsbnAttribute declared on this assembly is used; inherited
            // attributes are not searched.
            ProductIsbnAttribute isbnNumber = currentAssembly.GetCustomAttributes(typeof(ProductIsbnAttribute), false).GetValue(0) 
                as ProductIsbnAttribute;

            // The text from the resources serves as the ISBN's prefix, however often the labels are filled.
            ISBNLabel.Text = m_IsbnPrefix + isbnNumber.IsbnText;

        }
    }
}
