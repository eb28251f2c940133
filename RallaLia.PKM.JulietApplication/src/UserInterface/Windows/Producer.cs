/*
 * Producer runs the application as a WinForms ApplicationContext. Its constructor builds the event
 * hub, the session manager and the dependency container, resolves the flow visualizer and the
 * licensing controller, and docks both mode forms in one owner window that it shows at once. When
 * that window is shown, a splash thread starts and a one-shot timer marshals onto the UI thread to
 * finish setup: it loads plugins, enters configuration mode, raises license verification and opens
 * the initial file. Mode switches hide one form and show the other, and SwitchModeAction makes
 * each switch undoable. Closing lets the session cancel, then stops playback, closes the workspace
 * and announces shutdown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using RallaLia.Extensibility;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.Plugins;
using RallaLia.Extensibility.Producer;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.Extensibility.Producer.UserInterfaces;
using RallaLia.Extensibility.Producer.Tasks;

using RallaLia.PKM.Animation;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Extensibility.InversionOfControl;
using RallaLia.PKM.Flows.Common.Visualization;
using RallaLia.PKM.HierarchyTaskLinking;
using RallaLia.PKM.HierarchyTaskLinking.PartsBin;
using RallaLia.PKM.InversionOfControl;
using RallaLia.PKM.JulietApplication.FileManager;
using RallaLia.PKM.JulietApplication.Resources.Strings;
using RallaLia.PKM.JulietApplication.UserInterface.Components;
using RallaLia.PKM.JulietApplication.UserInterface.Components.HierarchyTree;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.Interaction;
using RallaLia.PKM.Licensing;
using RallaLia.PKM.Licensing.Events;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.SCORM;
using RallaLia.PKM.UndoRedo;
using RallaLia.PKM.Framework;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Help;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.Extensibility.Producer.InversionOfControl;
using RallaLia.PKM.N3DServices.Source.InversionOfControl;
using RallaLia.PKM.Flows.Core.InversionOfControl;
using RallaLia.PKM.Flows.Common.InversionOfControl;
using RallaLia.PKM.Flows.Producer.InversionOfControl;
using RallaLia.PKM.JulietApplication.InversionOfControl;
using RallaLia.PKM.Licensing.InversionOfControl;
using Application = System.Windows.Forms.Application;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace RallaLia.PKM.JulietApplication.UserInterface.Windows
{
    public class Producer : ApplicationContext, IProducerHost, IHost, IContainerOwner
    {
        /// <summary>
        /// Undoable mode switch. Commit captures the knowledge object context state and then
        /// switches to the target mode, and Rollback switches back and restores that state.
        /// CanCommit and CanRollback flip on each call, so the action must alternate commit,
        /// rollback, commit.
        /// </summary>
        internal class SwitchModeAction : IAtomicAction
        {
            public SwitchModeAction(Producer producerContext, Modes sourceMode, Modes targetMode)
            {
                Precondition.ArgumentNotNull(producerContext, "producerContext");
                // A switch from a mode to itself is rejected here, so every action really changes
                // the visible form.
                Precondition.Argument(sourceMode != targetMode, "The source mode and the target modes are the same.");
                m_ProducerContext = producerContext;
                m_SourceMode = sourceMode;
                m_TargetMode = targetMode;
            }

            public void Commit()
            {
                Precondition.Check(CanCommit, "Cannot commit the action.");
                if (m_ProducerContext.m_SessionManager != null && m_ProducerContext.m_SessionManager.Workspace != null)
                {
                    // The state is captured before the switch, so a later Rollback can restore
                    // what the context held under the source mode.
                    m_SavedContextState = m_ProducerContext.m_SessionManager.Workspace.KnowledgeObjectContext.CurrentState;
                }

                // The first commit passes isUndo false, and every later commit (a redo) passes
                // true, so HideMode and ShowMode can tell the first real switch from a replay.
                m_ProducerContext.SwitchToMode(m_TargetMode, m_FirstUndoMade);
                m_FirstUndoMade = true;
                m_Committed = true;
            }

            public void Rollback()
            {
                Precondition.Check(CanRollback, "Cannot commit the action.");
                // Rollback always passes isUndo true. The mode is switched back first, and only
                // then is the saved context state reapplied.
                m_ProducerContext.SwitchToMode(m_SourceMode, true);
                if (m_ProducerContext.m_SessionManager != null && m_ProducerContext.m_SessionManager.Workspace != null &&
                    m_SavedContextState != null)
                {
                    m_ProducerContext.m_SessionManager.Workspace.KnowledgeObjectContext.CurrentState =
                        (KnowledgeObjectContextState)m_SavedContextState;
                }

                m_Committed = false;
            }

            public bool CanRollback
            {
                get { return m_Committed; }
            }

            public bool CanCommit
            {
                get { return !m_Committed; }
            }

            public string Description
            {
                get { return ItemDescription; }
            }

            private bool m_FirstUndoMade;
            private bool m_Committed;
            /// <summary>
            /// This is nullable because the state is a value type. Null means no commit has yet
            /// found a workspace to capture from, and Rollback then skips the restore.
            /// </summary>
            private KnowledgeObjectContextState? m_SavedContextState;
            private Producer m_ProducerContext;
            private Modes m_SourceMode;
            private Modes m_TargetMode;
            private static readonly string ItemDescription = "Switch Mode";
        }

        #region DllImport
        /// <summary>
        /// These Win32 calls let the splash-close handler raise the owner window's last active
        /// popup, or the owner itself when it has none, to the foreground.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll")]
        private static extern IntPtr GetLastActivePopup(IntPtr hWnd);
        #endregion
 
        #region Constructors/Initialization

        /// <summary>
        /// The order matters here. The event hub key comes first because the preference manager,
        /// the session manager, the container registrations and both forms use it. The modules are
        /// registered before the container is built, and the instance registrations are added after
        /// that. The forms must exist before SetupOwnerForm docks them, and that call also shows
        /// the window.
        /// </summary>
        internal Producer(string path)
        {
            m_InitialFilePath = path;
            m_EventHubKey = EventHubController.Instance.CreateEventHub();
            PreferenceManager preferenceManager = new PreferenceManager(m_EventHubKey);
            m_SessionManager = new SessionManager(m_EventHubKey, this);
            m_SessionManager.FilePathChanged += OnChangeFilePathHandler;

            var containerConfiguration = new ContainerConfiguration();
            ExtensibilityProducerContainerConfigurationModule.RegisterInto(containerConfiguration);
            N3DServicesContainerConfigurationModule.RegisterInto(containerConfiguration);
            FlowsCoreContainerConfigurationModule.RegisterInto(containerConfiguration);
            FlowsCommonContainerConfigurationModule.RegisterInto(containerConfiguration);
            FlowsProducerContainerConfigurationModule.RegisterInto(containerConfiguration);
            ProducerContainerConfigurationModule.RegisterInto(containerConfiguration);
            LicensingContainerConfigurationModule.RegisterInto(containerConfiguration);
            m_Container = new ContainerInstance(containerConfiguration);
            m_Container.Register(EventHubController.Instance[m_EventHubKey]);
            m_Container.Register<ISession>(m_SessionManager);
            m_Container.Register<IHelpManager>(HelpManager.Instance);

            // The flow visualizer and the licensing controller are resolved only after the event
            // hub, session and help manager are registered into the container.
            m_FlowVisualizer = m_Container.Resolve<IFlowVisualizer>();    
            m_LicensingController = m_Container.Resolve<ILicensingController>();
            
            // This handler reads m_OwnerForm when it is raised. The field is assigned only in
            // SetupOwnerForm at the end of this constructor.
            m_LicensingController.InvalidLicenseError += (sender, args) =>
            {
                m_OwnerForm.Close();
            };

            // The configuration form receives this object in two parameter roles and also the
            // container. The model form gets neither the container nor the second role.
            m_ConfigurationForm = new ConfigurationModeForm(m_SessionManager, preferenceManager, this, m_EventHubKey, this, m_Container);
            m_ModelForm = new ModelModeForm(m_SessionManager, preferenceManager, this, m_EventHubKey);

            // The help location is set on the process-wide HelpManager singleton, which was also
            // registered into the container above.
            HelpManager.Instance.HelpFilename = HelpLocation;
            SetupOwnerForm();
        }
        #endregion

        #region Properties
        /// <summary>
        /// This is delegated to the configuration form, which owns the task UI.
        /// </summary>
        public ITaskUIManager TaskUIManager
        {
            get { return m_ConfigurationForm.TaskUIManager; }
        }

        /// <summary>
        /// Only the product major and minor parts are used. For example, version parts 3 and 2 give
        /// the product name followed by " 3.2", and the build and revision are dropped.
        /// </summary>
        public static string ProductNameVersion
        {
            get
            {
                FileVersionInfo fv = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
                return string.Format("{0} {1}.{2}", Application.ProductName, fv.ProductMajorPart, fv.ProductMinorPart);
            }
        }

        /// <summary>
        /// This starts as an empty list and is replaced by the loader's result in
        /// FinishSettingUpProducer. It stays empty if loading throws ArgumentException or
        /// IOException.
        /// </summary>
        public List<IProducerPlugin> Plugins
        {
            get { return m_Plugins; }
        }

        /// <summary>
        /// This is null until FinishSettingUpProducer creates the loader.
        /// </summary>
        public IProducerPluginLoader PluginLoader
        {
            get { return m_PluginLoader; }
        }

        /// <summary>
        /// This getter and setter, and those of the next two properties, check that a session
        /// manager and an open workspace exist before forwarding to the workspace.
        /// </summary>
        public bool GridVisibility
        {
            get
            {
                Precondition.ObjectNotNull(m_SessionManager, "m_SessionManager");
                Precondition.ObjectNotNull(m_SessionManager.Workspace, "Workspace");
                return m_SessionManager.Workspace.GridVisible;
            }

            set
            {
                Precondition.ObjectNotNull(m_SessionManager, "m_SessionManager");
                Precondition.ObjectNotNull(m_SessionManager.Workspace, "Workspace");
                m_SessionManager.Workspace.GridVisible = value;
            }
        }

        public bool DisplayFrameVisibility
        {
            get
            {
                Precondition.ObjectNotNull(m_SessionManager, "m_SessionManager");
                Precondition.ObjectNotNull(m_SessionManager.Workspace, "Workspace");
                return m_SessionManager.Workspace.DisplayFrameVisible;
            }

            set
            {
                Precondition.ObjectNotNull(m_SessionManager, "m_SessionManager");
                Precondition.ObjectNotNull(m_SessionManager.Workspace, "Workspace");
                m_SessionManager.Workspace.DisplayFrameVisible = value;
            }
        }

        public bool PartGizmoEnabled
        {
            get
            {
                Precondition.ObjectNotNull(m_SessionManager, "m_SessionManager");
                Precondition.ObjectNotNull(m_SessionManager.Workspace, "Workspace");
                return m_SessionManager.Workspace.PartGizmoEnabled;
            }

            set
            {
                Precondition.ObjectNotNull(m_SessionManager, "m_SessionManager");
                Precondition.ObjectNotNull(m_SessionManager.Workspace, "Workspace");
                m_SessionManager.Workspace.PartGizmoEnabled = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// isUndo is passed through to the forms' HideMode and ShowMode. Any value other than the
        /// two modes fails an invariant check.
        /// </summary>
        public void SwitchToMode(Modes modeToSwitchTo, bool isUndo)
        {
            switch (modeToSwitchTo)
            {
                case Modes.ConfigurationMode:
                    SwitchToConfigurationForm(isUndo);
                    break;
                case Modes.ModelEditMode:
                    SwitchToModelForm(isUndo);
                    break;
                default:
                    Invariant.Check(false, "Invalid mode.");
                    break;
            }
        }

        /// <summary>
        /// This refreshes both form titles and copies the visible form's title to the owner window.
        /// If neither form is visible, the owner title is left unchanged.
        /// </summary>
        public void ChangeTitleBarText()
        {
            if (m_ConfigurationForm.Visible)
            {
                ChangeTitle(m_ConfigurationForm);
                m_OwnerForm.Text = m_ConfigurationForm.Text;
            }
            else if (m_ModelForm.Visible)
            {
                ChangeTitle(m_ModelForm);
                m_OwnerForm.Text = m_ModelForm.Text;
            }
        }

        /// <summary>
        /// Closing the owner form runs OnOwnerFormClosing, which may cancel the close.
        /// </summary>
        public void Close()
        {
            m_OwnerForm.Close();
        }

        #endregion

        #region IProducerHost Members

        IProducerModelWindow IProducerHost.ModelWindow
        {
            get { return m_ModelForm; }
        }

        IProducerWindow IProducerHost.ConfigurationWindow
        {
            get { return m_ConfigurationForm; }
        }

        ISession IProducerHost.CurrentSession
        {
            get { return m_SessionManager; }
        }

        #endregion

        #region IHost methods
        /// <summary>
        /// This always fails an invariant check and returns null.
        /// </summary>
        public IServicePool ServicePool
        {
            get
            {
                Invariant.Check(false, "The method or operation is not implemented.");
                return null;
            }
        }

        IKnowledgeObjectContext IHost.Context
        {
            // This reads through the current workspace, so a workspace must be open.
            get { return m_SessionManager.Workspace.KnowledgeObjectContext; }
        }

        I3DFactory IHost.N3DFactory
        {
            // The factory comes from a static member of KnowledgeObjectContext, not from the
            // current workspace's context.
            get { return KnowledgeObjectContext.N3DFactory; }
        }

        IPluginLoader IHost.PluginLoader
        {
            get { return m_PluginLoader; }
        }
        #endregion

        #region IContainerOwner Members
        IContainerInstance IContainerOwner.Container
        {
            get { return m_Container; }
        }
        #endregion

        #region Private Methods
        private void SplashScreen_SplashScreenClose()
        {
            // GetLastActivePopup returns the owner handle itself when no popup is active, so the
            // main window is raised in that case.
            SetForegroundWindow(GetLastActivePopup(m_OwnerForm.Handle));
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread. The handler re-invokes
        /// itself through Invoke, so setup runs on the owner form's UI thread, and the timer thread
        /// waits until it finishes.
        /// </summary>
        private void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs args)
        {
            if (m_OwnerForm.InvokeRequired)
            {
                m_OwnerForm.Invoke(new MethodInvoker(() => { OnTimerElapsed(sender, args); }));
            }
            else
            {
                FinishSettingUpProducer();
            }
        }
        #endregion

        #region Private Methods and properties for setting up Producer
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit Dispose, not during finalization, and
            // then the base context is disposed.
            if (disposing)
            {
                m_Container.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The owner window becomes ApplicationContext.MainForm, so closing it ends the message
        /// loop. Both mode forms fill the same owner window, and which one is visible is set later
        /// by SwitchToMode. Layout stays suspended while the forms are added.
        /// </summary>
        private void SetupOwnerForm()
        {
            m_OwnerForm = new ProducerWindow();
            m_OwnerForm.SuspendLayout();
            MainForm = m_OwnerForm;

            m_ConfigurationForm.SuspendLayout();
            m_ConfigurationForm.Dock = DockStyle.Fill;

            m_ModelForm.SuspendLayout();
            m_ModelForm.Dock = DockStyle.Fill;

            m_OwnerForm.Controls.Add(m_ConfigurationForm);
            m_OwnerForm.Controls.Add(m_ModelForm);

            m_ConfigurationForm.ResumeLayout();
            m_ModelForm.ResumeLayout();

            // Shown starts the delayed setup, and Closing gives the session a chance to cancel the
            // shutdown.
            m_OwnerForm.Shown += OnOwnerFormShown;
            m_OwnerForm.Closing += OnOwnerFormClosing;

            m_OwnerForm.ResumeLayout();
            m_OwnerForm.Show();
        }

        /// <summary>
        /// The flow visualizer is disabled before the forms swap. Only the form titles are
        /// recomputed here, so the owner window text changes only through ChangeTitleBarText or a
        /// file path change.
        /// </summary>
        private void SwitchToModelForm(bool isUndo)
        {
            m_OwnerForm.SuspendLayout();

            m_FlowVisualizer.Enabled = false;

            m_ConfigurationForm.HideMode(isUndo);
            m_ModelForm.ShowMode(isUndo);

            ChangeTitle(m_ModelForm);
            
            m_OwnerForm.ResumeLayout();
        }

        /// <summary>
        /// This mirrors SwitchToModelForm, except that the flow visualizer is re-enabled after the
        /// configuration form is shown.
        /// </summary>
        private void SwitchToConfigurationForm(bool isUndo)
        {
            m_OwnerForm.SuspendLayout();

            m_ModelForm.HideMode(isUndo);
            m_ConfigurationForm.ShowMode(isUndo);

            m_FlowVisualizer.Enabled = true;

            ChangeTitle(m_ConfigurationForm);
            
            m_OwnerForm.ResumeLayout();
        }

        /// <summary>
        /// Both forms' titles are always set, and the passed form is used only for the workspace
        /// check. The configuration form gets the base title followed by the formatted active
        /// configuration name, and the model form gets the base title alone. Nothing changes if
        /// there is no workspace or context.
        /// </summary>
        private void ChangeTitle(MainFormBase form)
        {
            if (form.SessionManager.Workspace != null && form.SessionManager.Workspace.KnowledgeObjectContext != null)
            {
                string fileName = m_SessionManager.OriginalFilePath;
                string configurationName = string.Format(JulietApplicationStrings.ConfigurationText,
                                                         form.SessionManager.Workspace.KnowledgeObjectContext.
                                                             ActiveConfiguration.Name);
                
                string titleTxt = string.Format(JulietApplicationStrings.TitleBarFormatText, ProductNameVersion, fileName);

                m_ConfigurationForm.Text = titleTxt + configurationName;
      
                m_ModelForm.Text = titleTxt;

            }
        }

        private void OnOwnerFormShown(object sender, EventArgs e)
        {
            try
            {
                // The splash runs on a background thread so that it cannot keep the process alive.
                SplashScreen.SplashScreenClose += SplashScreen_SplashScreenClose;
                m_SplashScreenThread = new Thread(SplashScreen.ShowForm) { IsBackground = true };
                m_SplashScreenThread.Start();

                // Use timer to give enough time so that the graphics loads on MainForm.
                System.Timers.Timer timer = new System.Timers.Timer(PauseDuration);
                timer.Elapsed += OnTimerElapsed;
                // AutoReset is false, so Elapsed fires once and FinishSettingUpProducer runs a
                // single time, PauseDuration milliseconds after the window is shown.
                timer.AutoReset = false;
                timer.Start();
            }
            finally
            {
                SplashScreen.CloseForm();
            }
        }

        /// <summary>
        /// The steps run in this order: finish loading both forms, set the evaluation flag, load
        /// plugins, enter configuration mode, verify the license, then open the initial file.
        /// </summary>
        private void FinishSettingUpProducer()
        {
            m_ConfigurationForm.FinishLoadingForm();
            m_ModelForm.FinishLoadingForm();

            // Only a Trial license marks the session as an evaluation.
            m_SessionManager.IsEvaulationProducer = m_LicensingController.LicenseType == LicenseStatus.Trial;

            // The Extensions folder under the startup directory is the only plugin search path.
            List<string> paths = new List<string>()
                                     {
                                          ExtensionsPath
                                     };

            m_PluginLoader = new ProducerPluginLoader(this, paths);

            try
            {
                // ArgumentException and IOException are swallowed, and m_Plugins then keeps its
                // earlier value, which is the empty list on first setup.
                m_Plugins = m_PluginLoader.LoadPlugins();    
            }
            catch (ArgumentException)
            {
            }
            catch (IOException)
            {
            }

            // Configuration mode is the starting mode. It is entered with isUndo false and without
            // an undo action.
            SwitchToMode(Modes.ConfigurationMode, false);
            EventHub eventHub = EventHubController.Instance[m_EventHubKey];
            // The verification event is raised through this producer's own event hub, with default
            // argument values.
            eventHub.Events[typeof (PerformLicenseVerification)].Invoke(this,
                                   new PerformLicenseVerification.Arguments(
                                       new PerformLicenseVerification.Arguments.Values()));

            // Declining the licence check closes the owner form: the file is then not opened.
            if (!string.IsNullOrEmpty(m_InitialFilePath) && !m_OwnerForm.IsDisposed)
            {
                // FileOpened is called only when OpenFile reports success.
                bool success = m_ConfigurationForm.OpenFile(m_InitialFilePath);
                if (success)
                {
                    m_ConfigurationForm.FileOpened();
                }
            }
        }

        private void OnOwnerFormClosing(object sender, CancelEventArgs arguments)
        {
            // A confirmation prompt is shown only when a workspace with a context is open. If the
            // user cancels it, the window stays open and nothing below runs.
            if (m_SessionManager != null && m_SessionManager.Workspace != null &&
                m_SessionManager.Workspace.KnowledgeObjectContext != null &&
                m_SessionManager.CloseWithoutClosing() == DialogResult.Cancel)
            {
                arguments.Cancel = true;
                return;
            }

            arguments.Cancel = false;
            
            var eventHub = EventHubController.Instance[m_EventHubKey];
            JulietApplication.UserInterface.Components.Workspace workspaceToClose = m_SessionManager.Workspace;
            if (workspaceToClose != null)
            {
                if (workspaceToClose.KnowledgeObjectContext != null &&
                    workspaceToClose.KnowledgeObjectContext.ActiveConfiguration.AnimationManager.Player.CurrentState ==
                    PlayerState.Playing)
                {
                    // A playing animation in the active configuration is stopped before the
                    // workspace closes.
                    workspaceToClose.KnowledgeObjectContext.ActiveConfiguration.AnimationManager.Player.Stop();
                }

                if (eventHub != null)
                {
                    // The property explorer is sent a null selection on the properties tab before
                    // the workspace closes.
                    eventHub.Events[typeof (UpdatePropertyExplorer)].Invoke(this,
                        new UpdatePropertyExplorer.Arguments(
                            new UpdatePropertyExplorer.Arguments.Values(null, typeof(System.Windows.Forms.PropertyGridInternal.PropertiesTab))));
                }
                
                m_SessionManager.Workspace.Close();
                // The file path handler is detached only when a workspace existed at close time.
                m_SessionManager.FilePathChanged -= OnChangeFilePathHandler;
            }

            if (eventHub != null)
            {
                // ApplicationShuttingDown is raised whenever the close goes ahead and the hub
                // exists, even if no workspace was open.
                eventHub.Events[typeof (ApplicationShuttingDown)].Invoke(this, null);
            }
        }

        /// <summary>
        /// This uses the same logic as ChangeTitleBarText, so a path change updates the owner title
        /// from whichever form is visible.
        /// </summary>
        private void OnChangeFilePathHandler(object sender, SessionManager.FilePathChangedEventArguments filePathArgument)
        {
            if (m_ConfigurationForm.Visible)
            {
                ChangeTitle(m_ConfigurationForm);
                m_OwnerForm.Text = m_ConfigurationForm.Text;
            }
            else if (m_ModelForm.Visible)
            {
                ChangeTitle(m_ModelForm);
                m_OwnerForm.Text = m_ModelForm.Text;
            }
        }
        #endregion

        #region Public Static Methods
        /// <summary>
        /// This reads the GuidAttribute of the executing assembly, so that assembly must carry one.
        /// </summary>
        internal static Guid ApplicationGuid()
        {
            System.Runtime.InteropServices.GuidAttribute attribute =
                (System.Runtime.InteropServices.GuidAttribute)
                Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(),
                                             typeof (System.Runtime.InteropServices.GuidAttribute));
            return new Guid(attribute.Value);
        }
        #endregion

        #region Member variables
        /// <summary>
        /// This is created in SetupOwnerForm and also serves as ApplicationContext.MainForm.
        /// </summary>
        private Form m_OwnerForm;
        private ProducerPluginLoader m_PluginLoader;
        private List<IProducerPlugin> m_Plugins = new List<IProducerPlugin>();
        private readonly ConfigurationModeForm m_ConfigurationForm;
        private readonly ModelModeForm m_ModelForm;
        private readonly SessionManager m_SessionManager;
        /// <summary>
        /// This is the opaque key used to look up this producer's hub in the EventHubController
        /// singleton.
        /// </summary>
        private readonly object m_EventHubKey;
        
        private Thread m_SplashScreenThread;

        private readonly IContainerInstance m_Container;
        private readonly IFlowVisualizer m_FlowVisualizer;
        private readonly ILicensingController m_LicensingController;
        /// <summary>
        /// The constructor overwrites this with its argument, and FinishSettingUpProducer skips
        /// opening when it is null or empty.
        /// </summary>
        private readonly string m_InitialFilePath = string.Empty;

        /// <summary>
        /// This is computed once at type initialization from the application's startup directory.
        /// </summary>
        private static readonly string ExtensionsPath = Path.Combine(Application.StartupPath, "Extensions\\");
        /// <summary>
        /// This is in milliseconds, as System.Timers.Timer expects, so 1000 is a one-second delay.
        /// </summary>
        private static readonly double PauseDuration = 1000;
        #endregion

        /// <summary>
        /// These are the two modes that SwitchToMode and SwitchModeAction switch between.
        /// </summary>
        public enum Modes
        {
            ConfigurationMode,
            ModelEditMode
        }

        /// <summary>
        /// This location is assigned to HelpManager.Instance.HelpFilename in the constructor.
        /// </summary>
        private static readonly string HelpLocation = "http://support.example/";
    }
}
