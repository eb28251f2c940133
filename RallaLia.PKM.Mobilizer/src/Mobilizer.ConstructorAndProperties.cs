/*
 * Hosts a 3D knowledge object viewer as a Windows Forms user control that is also exposed to COM,
 * and holds its construction and public surface. The constructor wires an event hub, an
 * inversion-of-control container, the API controllers and the user interface pieces, with the
 * shared UserInterfaceController sitting over the toolbars, panels and progress bar. Setting
 * Filename and then CurrentConfiguration drives loading: each setter records its value and raises
 * FilenameSet or ConfigurationSet for handlers to act on. The two setters share
 * m_ConfigurationName, m_FirstConfiguration and m_ConfigurationSetBeforeFilename, so a
 * configuration set before any file is kept and applied once the file arrives. The remaining
 * properties mostly translate between public enums and the tools controller's own tool and view
 * values.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Versioning;
using System.Security.Permissions;
using System.Threading;
using System.Timers;
using System.Web;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using N3D = RallaLia.Extensibility.N3D;
using RallaLia.PKM.ErrorManagement;
using RallaLia.PKM.UserInterface.Controls;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.ScreenTipManagement;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Mobilizer.Animations;
using RallaLia.PKM.Mobilizer.API;
using RallaLia.PKM.Mobilizer.API.Animation;
using RallaLia.PKM.Mobilizer.API.Camera;
using RallaLia.PKM.Mobilizer.API.Callout;
using RallaLia.PKM.Mobilizer.API.Constraints;
using RallaLia.PKM.Mobilizer.API.CrossSection;
using RallaLia.PKM.Mobilizer.API.Flows;
using RallaLia.PKM.Mobilizer.API.Hierarchy;
using RallaLia.PKM.Mobilizer.API.Labels;
using RallaLia.PKM.Mobilizer.API.Link;
using RallaLia.PKM.Mobilizer.API.Selection;
using RallaLia.PKM.Mobilizer.API.Snapshots;
using RallaLia.PKM.Mobilizer.API.Tasks;
using RallaLia.PKM.Mobilizer.API.UserInterface;
using RallaLia.PKM.Mobilizer.FileLoading;
using RallaLia.PKM.Mobilizer.Resources.Strings;
using RallaLia.PKM.Mobilizer.Tasks;
using Quaranor.Exceptions;
using RallaLia.PKM.MobilizerTemplate;
using Microsoft.Win32;
using RallaLia.PKM.Events;
using RallaLia.PKM.N3DServices.Source.Exceptions;
using View = RallaLia.PKM.Mobilizer.API.UserInterface.View;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Extensibility.InversionOfControl;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.PKM.Extensibility;
using RallaLia.PKM.InversionOfControl;
using RallaLia.PKM.N3DServices.Source.InversionOfControl;
using RallaLia.PKM.AssemblyManagement;
using RallaLia.PKM.Flows.Core.InversionOfControl;
using RallaLia.PKM.Flows.Common.InversionOfControl;

namespace RallaLia.PKM.Mobilizer
{
    /// <summary>
    /// Mobilizer is a control that displays a 3D knowledge object, and allows users to interact with it.
    /// </summary>
    [ComSourceInterfaces(typeof(IMobilizerEvents))]
    [Guid("8B7B6259-6D20-4c1e-A4F6-DF7B3DBC6E9B")]
    [ProgId("RallaLia.PKM.Mobilizer.MobilizerControl")]
    [ClassInterface(ClassInterfaceType.None)]
    public partial class Mobilizer
        : UserControl, IMobilizer
    {
        #region Fields

        private string m_FileName = string.Empty;
        private string m_ConfigurationName = string.Empty;
        private RenderQuality m_RenderQuality = RenderQuality.Medium;
        private bool m_FireExternalAnimationEvents = true;
        private Point m_MousePoint = new Point(0, 0);
        /// <summary>
        /// Starts at -1 rather than at any value a render mode would cast to.
        /// </summary>
        private int m_LastRenderMode = -1;
        /// <summary>
        /// True until ConfigurationSet has been raised once for the current file; the Filename
        /// setter sets it back to true when the file name changes, and CurrentConfiguration reloads
        /// the file before switching only when this is false.
        /// </summary>
        private bool m_FirstConfiguration = true;
        /// <summary>
        /// Written by CurrentConfiguration: true for a switch to a different configuration, false
        /// when the same configuration is re-applied on its first showing.
        /// </summary>
        private bool m_ConfigurationChanged = true;
        private ArrayList m_TempFiles = new ArrayList();
        private IList<IConstraint> m_ConstraintsToReEnable = new List<IConstraint>();
        /// <summary>
        /// Holds the rendering thread count while no render canvas exists, and keeps the last
        /// accepted value after one does.
        /// </summary>
        private int m_NumberThreadCount = DefaultCoreThreadCount;
        private string m_CacheFileName = string.Empty;
        /// <summary>
        /// Read by the Filename setter: when a download-only load resolves to a local path, a
        /// non-empty value here becomes the pending configuration.
        /// </summary>
        private string m_CacheConfiguration = string.Empty;

        #endregion

        #region Constructors

        public Mobilizer()
        {
            // Runs before any child control is created, so the controls made below are styled from
            // the start.
            Application.EnableVisualStyles();

            // Runs before InitializeComponent, so its work is finished before the
            // designer-generated controls are built.
            LoadAssemblyReferences(typeof(Mobilizer).Assembly);

            InitializeComponent();

            // Must precede the container setup, which looks up the hub stored under m_EventHubKey
            // and registers it into the container.
            InitializeEventHub();

            #region Container configuration

            // Each module adds its registrations to one shared configuration; the container is
            // built only after all four have run, and the event hub instance is registered
            // afterwards.
            ContainerConfiguration containerConfiguration = new ContainerConfiguration();
            N3DServicesContainerConfigurationModule.RegisterInto(containerConfiguration);
            RallaLia.PKM.Flows.Core.InversionOfControl.FlowsCoreContainerConfigurationModule.RegisterInto(containerConfiguration);
            RallaLia.PKM.Flows.Common.InversionOfControl.FlowsCommonContainerConfigurationModule.RegisterInto(containerConfiguration);
            InversionOfControl.MobilizerContainerConfigurationModule.RegisterInto(containerConfiguration);
            m_Container = new ContainerInstance(containerConfiguration);
            m_Container.Register<EventHub>(EventHubController.Instance[m_EventHubKey]);

            #endregion

            #region Initialization

            InitializeAnimationSlider();
            // The control joins the same hub, keyed by m_EventHubKey, that the container and,
            // below, the screen tips manager and tools controller use.
            RegisterForEventNotification(m_EventHubKey);
            InitializeCursors();
            InitializeLocalEventHandlers();
            // Double buffering plus all painting in WM_PAINT with user paint lets the control draw
            // itself without a separate erase pass, which cuts flicker during redraws.
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);

            // Runs before the tools controller is built below, which takes the task controller
            // among its constructor arguments.
            InitializeAPIControllers();
            InitializeTaskBottomBar();
            InitializeSidePanel();
            InitializeLinksManager();
            InitializeToolbar();
            InitializeProgressBar();
            InitializeCameraRotationTool();
            InitializeCrossSectionPalette();
            InitializePartsExplosionControl();
            m_AnimationSelector.SelectedIndexChanged += AnimationComboBox_ToolValueChanged;
            m_ScreenTipsManager = new ScreenTipsManager();
            // The manager is set to order its labels and skip hidden ones before it starts
            // receiving hub notifications on the next line.
            m_ScreenTipsManager.OrderLabels = true;
            m_ScreenTipsManager.IgnoreHiddenLabels = true;
            m_ScreenTipsManager.RegisterForEventNotification(EventHubKey);
            // Built after the Initialize calls above and given the toolbar, side panel, parts
            // bins, splitters, palettes, progress bar, task controller and context menu, so the
            // later UI properties on this control reach those pieces through it.
            m_ToolsController = new UserInterfaceController(m_ToolbarsManager, m_SidePanel, m_AnimationSliderSplitContainer, m_PartsBins, m_PartsBinSplitter, 
                m_CameraRotationControl, m_CrossSectionPalette, m_ScreenTipsManager, m_ProgressBar, m_TaskController, m_ContextMenu, 
                m_TaskBottomBar, m_TaskBottomBarSplitter);
            // Handlers are attached before the controller is registered with the hub, so no event
            // raised by hub traffic is missed.
            m_ToolsController.DisplayUpdated += OnDisplayUpdated;
            m_ToolsController.BeforeFirstPartBinAccess += OnBeforeFirstPartBinAccess;
            m_ToolsController.RegisterForEventNotification(m_EventHubKey);
            InitializeToolsController();
            // A Windows Forms timer raises Tick on the UI thread; no interval is set or started
            // here.
            m_VisualQualityTimer = new System.Windows.Forms.Timer();
            m_VisualQualityTimer.Tick += VisualQualityTimer_Tick;
            // Instead of creating a timer instance per part, we will create just one for the
            // whole mobilizer and will reset it whenever mouse is moving over a part.
            m_ScreenTipsTimer = new System.Timers.Timer();
            // With AutoReset off each start fires Elapsed once; System.Timers.Timer raises Elapsed
            // on a thread-pool thread unless a SynchronizingObject is set, and none is set here.
            m_ScreenTipsTimer.AutoReset = false;
            m_ScreenTipsTimer.Interval = SCREENTIPS_TIMER_INTERVAL;
            m_ScreenTipsTimer.Elapsed += OnScreenTipsTimerTick;
            // Created last, receiving this fully built control.
            m_ScaleState = new ScaleState(this);
            #endregion
        }

        #endregion

        #region Public members

        /// <summary>
        /// Raised by the control's display update handling; the tools controller's own
        /// DisplayUpdated is routed to OnDisplayUpdated above.
        /// </summary>
        public event DisplayUpdatedHandler DisplayUpdated;

        /// <summary>
        /// Setting a non-empty name loads it through the FilenameSet event; an empty or
        /// URL-decoded-empty value is ignored and the current name is kept.
        /// </summary>
        [Category("Knowledge Object")]
        [Description("Identifies the RALLALIA 3D Knowledge Object to load")]
        [Editor(typeof(PathEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DefaultValue("")]
        public string Filename
        {
            get
            {
                return m_FileName;
            }
            set
            {
                // In the designer the raw value is only stored, with no decoding, loading or
                // event.
                if (DesignMode)
                {
                    m_FileName = value;
                    return;
                }
                // The value is URL-decoded first, so "My%20Model" is stored as "My Model".
                string decodedFileName = HttpUtility.UrlDecode(value);
                if (decodedFileName != string.Empty)
                {
                    try
                    {
                        // A local path ends download-only mode; if a cached configuration exists
                        // it becomes the pending configuration and is marked as set before the
                        // file, so the code further down applies it.
                        string fullPath = MobilizerFileLoader.GenerateFullPath(decodedFileName, this);
                        if (!MobilizerFileLoader.IsWebPath(fullPath))
                        {
                            if (m_DownloadFileDataOnly && m_CacheConfiguration.Length > 0)
                            {
                                m_ConfigurationName = m_CacheConfiguration;
                                m_ConfigurationSetBeforeFilename = true;
                            }
                            m_DownloadFileDataOnly = false;
                        }
                        // Still download-only means a web path: handlers get the decoded name, but
                        // m_FileName, the configuration state and the first-configuration flag are
                        // left untouched.
                        if (m_DownloadFileDataOnly)
                        {
                            FilenameSet(this, decodedFileName);
                            return;
                        }
                        // Only a real change of file marks the next configuration as the first;
                        // re-setting the same name keeps the flag as it is, which
                        // CurrentConfiguration relies on when it reloads.
                        if (m_FileName != decodedFileName)
                        {
                            m_FirstConfiguration = true;
                        }
                        m_FileName = decodedFileName;
                        // The configuration name is cleared before FilenameSet is raised, so
                        // handlers see the file with no configuration; the saved name is
                        // re-applied afterwards only if it was set before the file.
                        string pendingConfiguration = m_ConfigurationName;
                        m_ConfigurationName = string.Empty;
                        if (FilenameSet != null)
                        {
                            FilenameSet(this, m_FileName);
                        }
                        if (pendingConfiguration != string.Empty && m_ConfigurationSetBeforeFilename)
                        {
                            CurrentConfiguration = pendingConfiguration;
                        }
                    }
                    catch (InvalidFileSignatureException ex)
                    {
                        DisplayViewerMessage(ex.Message);
                        UninitializeFile();
                    }
                    catch (System.Net.WebException ex)
                    {
                        string message = FormatWebExceptionMessage(ex);
                        DisplayViewerMessage(message);
                        UninitializeFile();
                    }
                    catch (Exception ex)
                    {
                        ex.Data.Add(FilenameExceptionDataKey, value);
                        ErrorManager.HandleError(UserMessages.InvalidFile, ex);
                        UninitializeFile();
                    }
                }
            }
        }

        /// <summary>
        /// Setting a name loads that configuration of the current file through ConfigurationSet, or
        /// remembers it until a file is set; nothing happens at all while ConfigurationSet has no
        /// handlers.
        /// </summary>
        [DefaultValue("")]
        [Category("Knowledge Object")]
        [TypeConverter(typeof(ConfigConverter))]
        [Description("Configuration to be loaded.")]
        public string CurrentConfiguration
        {
            get
            {
                return m_ConfigurationName;
            }
            set
            {
                if (DesignMode)
                {
                    m_ConfigurationName = value;
                    return;
                }
                // An empty decoded value clears the name without loading, cancelling or raising
                // any event.
                string configurationName = HttpUtility.UrlDecode(value);
                if (configurationName == string.Empty)
                {
                    m_ConfigurationName = string.Empty;
                    return;
                }
                // Falls back to the raw value when only it matches a configuration: "A+B" decodes
                // to "A B", so if the file holds "A+B" the undecoded form is used.
                if (GetConfigurationID(configurationName) == Guid.Empty && GetConfigurationID(value) != Guid.Empty)
                {
                    configurationName = value;
                }
                // A false return cancels the load: the progress bar is hidden and detached from
                // its loader, the cancel notification is raised, and the stored name is unchanged.
                if (!OnBeforeConfigurationLoad(m_FileName, configurationName))
                {
                    m_ToolsController.SetProgressBarVisibility(false);
                    m_ProgressBar.FileLoader = null;
                    OnConfiguationLoadCanceled(m_FileName, configurationName);
                    return;
                }
                if (ConfigurationSet != null)
                {
                    // In download-only mode handlers get the raw, undecoded value and no local
                    // state changes.
                    if (m_DownloadFileDataOnly)
                    {
                        ConfigurationSet(this, value);
                        return;
                    }
                    if (GetConfigurationID(configurationName) != Guid.Empty)
                    {
                        CultureInfo previousCulture = Thread.CurrentThread.CurrentCulture;
                        try
                        {
                            // The load runs under the en-US culture so culture-sensitive
                            // formatting and parsing behave the same on any machine; the finally
                            // block restores the caller's culture even when the load throws.
                            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US", false);
                            // Switching configurations after the first one reloads the file by
                            // re-assigning Filename, which raises FilenameSet with an empty
                            // configuration before ConfigurationSet names the new one.
                            if (m_ConfigurationName != configurationName)
                            {
                                if (!m_FirstConfiguration)
                                {
                                    Filename = m_FileName;
                                }
                                m_ConfigurationName = configurationName;
                                m_ConfigurationChanged = true;
                            }
                            else
                            {
                                if (!m_FirstConfiguration)
                                {
                                    // Clearing the name first means the Filename setter sees no
                                    // pending configuration and so does not re-apply one itself
                                    // before ConfigurationSet is raised below.
                                    m_ConfigurationName = string.Empty;
                                    Filename = m_FileName;
                                    m_ConfigurationName = configurationName;
                                }
                                // False marks a configuration already shown, as opposed to a
                                // switch to another one. A reload told the clients of the file
                                // with no configuration: they hear of the configuration again.
                                m_ConfigurationChanged = !m_FirstConfiguration;
                            }
                            ConfigurationSet(this, m_ConfigurationName);
                            // Cleared only after ConfigurationSet returns, so a load that throws
                            // leaves the next call still treating it as the first configuration.
                            m_FirstConfiguration = false;
                        }
                        catch (InvalidFileSignatureException ex)
                        {
                            DisplayViewerMessage(ex.Message);
                            UninitializeFile();
                        }
                        catch (System.Net.WebException ex)
                        {
                            string message = FormatWebExceptionMessage(ex);
                            DisplayViewerMessage(message);
                            UninitializeFile();
                        }
                        catch (NoPartsInConfigurationException)
                        {
                            DisplayViewerMessage(UserMessages.CannotLoadConfigurationWithNoPartsInfo);
                            CleanUpAfterConfigurationLoadingException();
                        }
                        catch (BadPath ex)
                        {
                            ErrorManager.HandleError(UserMessages.InvalidFile, ex);
                            CleanUpAfterConfigurationLoadingException();
                        }
                        catch (Exception ex)
                        {
                            ex.Data.Add(ConfigurationNameExceptionDataKey, value);
                            ErrorManager.HandleError(UserMessages.InvalidFile, ex);
                            CleanUpAfterConfigurationLoadingException();
                        }
                        finally
                        {
                            Thread.CurrentThread.CurrentCulture = previousCulture;
                        }
                        // Keyed on the stored name rather than on whether the try block succeeded,
                        // so it also runs after a caught failure whenever a name is still set.
                        if (m_ConfigurationName != string.Empty)
                        {
                            OnConfigurationLoadCompleted();
                        }
                    }
                    else
                    {
                        // An unknown name with a file loaded only shows a message and keeps the
                        // previous name; with no file yet, the name is stored and flagged so the
                        // Filename setter applies it once a file arrives.
                        if (m_FileName != string.Empty)
                        {
                            DisplayViewerMessage(UserMessages.ConfigurationNotFound);
                            return;
                        }
                        m_ConfigurationName = configurationName;
                        m_ConfigurationSetBeforeFilename = true;
                    }
                }
            }
        }

        /// <summary>
        /// Null when no file name is set; otherwise a list of configuration names in the order the
        /// properties dictionary yields them, empty when no properties are loaded.
        /// </summary>
        [Description("Available configurations to select.")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("Knowledge Object")]
        [DefaultValue("")]
        public ArrayList Configurations
        {
            get
            {
                ArrayList configurations = null;
                if (Filename != null && Filename != string.Empty)
                {
                    try
                    {
                        configurations = new ArrayList();
                        if (m_ConfigurationProperties != null)
                        {
                            foreach (ConfigurationProperties properties in m_ConfigurationProperties.Values)
                            {
                                configurations.Add(properties.Name);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorManager.HandleError(UserMessages.InvalidFile, ex);
                    }
                }
                return configurations;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public VisualQuality VisualQuality
        {
            // Maps the stored render quality across one to one; any value outside the three listed
            // cases reads as Low.
            get
            {
                VisualQuality quality = VisualQuality.Low;
                switch (m_RenderQuality)
                {
                    case RenderQuality.High:
                        quality = VisualQuality.High;
                        break;
                    case RenderQuality.Medium:
                        quality = VisualQuality.Medium;
                        break;
                    case RenderQuality.Low:
                        quality = VisualQuality.Low;
                        break;
                }
                return quality;
            }
            set
            {
                // The filter is assigned before the stored quality, so if the assignment throws
                // ObjectOverscaled the stored quality keeps its old value and the exception is
                // swallowed.
                if (KnowledgeObjectContext != null)
                {
                    try
                    {
                        switch (value)
                        {
                            case VisualQuality.High:
                                KnowledgeObjectContext.Filter = N3D.CameraFilterType.High;
                                m_RenderQuality = RenderQuality.High;
                                break;
                            case VisualQuality.Medium:
                                KnowledgeObjectContext.Filter = N3D.CameraFilterType.Medium;
                                m_RenderQuality = RenderQuality.Medium;
                                break;
                            case VisualQuality.Low:
                                KnowledgeObjectContext.Filter = N3D.CameraFilterType.Low;
                                m_RenderQuality = RenderQuality.Low;
                                break;
                        }
                    }
                    catch (ObjectOverscaled)
                    {
                    }
                }
                // Raised on every set, even with no context or when the assignment was skipped,
                // and it carries the stored quality rather than the requested one: setting High
                // with no context reports Medium's integer value while nothing has changed.
                if (VisualQualityChanged != null)
                {
                    VisualQualityChanged(this, (int)m_RenderQuality);
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public RenderMode CurrentRenderMode
        {
            // Reads the tools controller's view mode; an unknown view fails the invariant check
            // and falls back to Normal if that check returns.
            get
            {
                RenderMode renderMode = RenderMode.Normal;
                switch (m_ToolsController.CurrentViewMode)
                {
                    case View.Normal:
                        renderMode = RenderMode.Normal;
                        break;
                    case View.Context:
                        renderMode = RenderMode.ContextView;
                        break;
                    case View.Xray:
                        renderMode = RenderMode.XrayView;
                        break;
                    case View.LineDrawing:
                        renderMode = RenderMode.LineDrawingView;
                        break;
                    case View.ContextLineDrawing:
                        renderMode = RenderMode.ContextLineDrawingView;
                        break;
                    default:
                        Invariant.Check(false, "Invalid view mode.");
                        break;
                }
                return renderMode;
            }
            set
            {
                // An unmapped render mode fails the invariant check and, if the check returns,
                // sets the Normal view.
                View view = View.Normal;
                switch (value)
                {
                    case RenderMode.Normal:
                        view = View.Normal;
                        break;
                    case RenderMode.ContextView:
                        view = View.Context;
                        break;
                    case RenderMode.XrayView:
                        view = View.Xray;
                        break;
                    case RenderMode.LineDrawingView:
                        view = View.LineDrawing;
                        break;
                    case RenderMode.ContextLineDrawingView:
                        view = View.ContextLineDrawing;
                        break;
                    default:
                        Invariant.Check(false, "Invalid render mode.");
                        break;
                }
                m_ToolsController.CurrentViewMode = view;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public MobilizerUserMode UserInteractionMode
        {
            get
            {
                return MobilizerUserMode.Unknown;
            }
            set
            {
            }
        }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        [Description("The current camera.")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ICameraProperties CurrentCamera
        {
            // Created on first access, so the three camera handlers are attached once and every
            // later read returns the same instance.
            get
            {
                if (m_ActiveCamera == null)
                {
                    m_ActiveCamera = new CameraProperties(this);
                    m_ActiveCamera.CameraTransformChanged += OnCameraTransformChanged;
                    m_ActiveCamera.CameraScaleChanged += OnCameraScaleChanged;
                    m_ActiveCamera.CameraRotationCompleted += OnCameraRotationCompleted;
                }
                return m_ActiveCamera;
            }
        }

        /// <summary>
        /// This and the next two properties pass straight through to the tools controller, which
        /// owns the visibility state.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool ScreenTipsVisibility
        {
            get
            {
                return m_ToolsController.ScreenTipsVisible;
            }
            set
            {
                m_ToolsController.ScreenTipsVisible = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PartsBinScreenTipsVisible
        {
            get
            {
                return m_ToolsController.PartsBinScreenTipsVisible;
            }
            set
            {
                m_ToolsController.PartsBinScreenTipsVisible = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("True to show GUI, false to hide.")]
        public bool UserInterfaceVisibility
        {
            get
            {
                return m_ToolsController.Visible;
            }
            set
            {
                m_ToolsController.Visible = value;
            }
        }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IHierarchyController HierarchyController
        {
            get
            {
                return m_HierarchyController;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public ITaskController TaskController
        {
            get
            {
                return m_TaskController;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public ILabelController LabelController
        {
            get
            {
                return m_LabelController;
            }
        }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ICalloutController CalloutController
        {
            get
            {
                return m_CalloutController;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public IAnimationController AnimationController
        {
            get
            {
                return m_AnimationController;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ISelectionController SelectionController
        {
            get
            {
                return m_SelectionController;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ICrossSectionController CrossSectionController
        {
            get
            {
                return m_ClippingController;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IUserInterfaceController UserInterfaceController
        {
            get
            {
                return m_ToolsController;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ILinkController LinkController
        {
            get
            {
                return m_LinkController;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IConstraintController ConstraintController
        {
            get
            {
                return m_ConstraintController;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ISnapshotController SnapshotController
        {
            get
            {
                return m_SnapshotController;
            }
        }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public IFlowController FlowController
        {
            get
            {
                return m_FlowController;
            }
        }

        /// <summary>
        /// Reports the render driver's name once a render canvas exists, and an empty string before
        /// that.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string GraphicsMode
        {
            get
            {
                if (m_RenderCanvas != null)
                {
                    return m_RenderCanvas.Client.Driver.Name;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads the file version of the assembly file that holds this control, not of the hosting
        /// application.
        /// </summary>
        public string Version
        {
            get
            {
                return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public InteractiveMode CurrentInteractiveMode
        {
            // Translates the tools controller's current tool; a tool outside the four mapped ones
            // fails the invariant check and reads as Move if the check returns.
            get
            {
                InteractiveMode interactiveMode = InteractiveMode.Move;
                switch (m_ToolsController.CurrentTool)
                {
                    case Tool.MoveParts:
                        interactiveMode = InteractiveMode.Move;
                        break;
                    case Tool.RotateParts:
                        interactiveMode = InteractiveMode.Rotate;
                        break;
                    case Tool.WorldMove:
                        interactiveMode = InteractiveMode.WorldMove;
                        break;
                    case Tool.WorldRotate:
                        interactiveMode = InteractiveMode.WorldRotate;
                        break;
                    default:
                        Invariant.Check(false, "Invalid type of tool.");
                        break;
                }
                return interactiveMode;
            }
            set
            {
                // An unmapped mode returns without touching the current tool, unlike
                // CurrentRenderMode, which falls back to Normal.
                Tool tool = Tool.MoveParts;
                switch (value)
                {
                    case InteractiveMode.Move:
                        tool = Tool.MoveParts;
                        break;
                    case InteractiveMode.Rotate:
                        tool = Tool.RotateParts;
                        break;
                    case InteractiveMode.WorldMove:
                        tool = Tool.WorldMove;
                        break;
                    case InteractiveMode.WorldRotate:
                        tool = Tool.WorldRotate;
                        break;
                    default:
                        return;
                }
                m_ToolsController.CurrentTool = tool;
            }
        }

        /// <summary>
        /// Before a render canvas exists the stored count is read and written; afterwards the
        /// getter reads the canvas client directly.
        /// </summary>
        public int ThreadCount
        {
            get
            {
                if (m_RenderCanvas == null)
                {
                    return m_NumberThreadCount;
                }
                return m_RenderCanvas.Client.RenderingNumThreads;
            }
            set
            {
                // Zero and negative counts are ignored, leaving both the canvas and the stored
                // value unchanged.
                if (value <= 0)
                {
                    return;
                }
                if (m_RenderCanvas != null)
                {
                    m_RenderCanvas.Client.RenderingNumThreads = value;
                }
                m_NumberThreadCount = value;
            }
        }

        [Browsable(false)]
        public override Font Font
        {
            get 
            { 
                return base.Font; 
            }
            // Do nothing.
            // UC.323 requires that we ignore any Font changes de to apps resolutions.
            set { }
        }

        /// <summary>
        /// The font read before the base resize is written back afterwards through base.Font, since
        /// this class's own Font setter does nothing, so any font change made during resize
        /// handling is undone.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            Font currentFont = this.Font;
			// Limit the control size to the screen size.
            if (Width > SystemInformation.VirtualScreen.Width)
            {
                Width = SystemInformation.VirtualScreen.Width;
            }
            if (Height > SystemInformation.VirtualScreen.Height)
            {
                Height = SystemInformation.VirtualScreen.Height;
            }
            base.OnResize(e);

            base.Font = currentFont;
            
        }

        /// <summary>
        /// Reloads the current configuration.
        /// </summary>
        public void ReloadConfiguration()
        {
            // Public entry point that delegates to Reload for the current configuration.
            Reload();
        }

        #region Help functions
        /// <summary>
        /// Enables or disables all toolbar buttons together through the toolbars manager.
        /// </summary>
        protected virtual void EnableToolbar(bool enable)
        {
            m_ToolbarsManager.SetToolButtonsEnabled(enable);
        }

        public void ShowHelpFile()
        {
            // The help path is the directory of this assembly's file, then HelpFileDirectory, then
            // HelpFileName.
            Help.ShowHelp(this, Path.Combine(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), HelpFileDirectory), HelpFileName));
        }

        public void ShowAboutFile()
        {
            // Shows the about dialog with this control as its owner.
            PKM.Mobilizer.UserInterface.AboutScreen.DisplayDialog(this);
        }
    
        #endregion

        #endregion

        #region Non-Public members

        /// <summary>
        /// Key that identifies this control's event hub; the constructor uses it to register the
        /// hub with the container and with each listener.
        /// </summary>
        internal object EventHubKey
        {
            get
            {
                return m_EventHubKey;
            }
        }

        internal IKnowledgeObjectContext KnowledgeObjectContext
        {
            get
            {
                return m_KnowledgeObjectContext;
            }
        }

        internal AnimationManager AnimationManager
        {
            get
            {
                return m_AnimationManager;
            }
        }

        internal TaskManager TaskManager
        {
            get
            {
                return m_TaskManager;
            }
        }

        internal MobilizerFileLoader FileLoader
        {
            get
            {
                return m_FileLoader;
            }
        }

        /// <summary>
        /// Static and modal: the preconditions reject null and empty messages before the box is
        /// shown with ProductName as its caption and an information icon.
        /// </summary>
        internal static void DisplayViewerMessage(string message)
        {
            Precondition.ArgumentNotNull(message, "message");
            Precondition.ArgumentNotEmpty(message, "message");
            MessageBox.Show(message, ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        #region Implementation members

        #region Updates

        /// <summary>
        /// With no animation selected the played time is reset to zero of zero; with a selection
        /// this method changes nothing.
        /// </summary>
        protected virtual void UpdateToolbarState()
        {
            if (m_AnimationSelector.SelectedItem == null)
            {
                SetAnimationPlayedTime(TimeSpan.Zero, TimeSpan.Zero);
            }
        }

        /// <summary>
        /// Sets the render canvas cursor based on the current interaction state.
        /// </summary>
        protected virtual void UpdateCursors()
        {
            // Does nothing until both the context and the render canvas exist.
            if (m_KnowledgeObjectContext != null && m_RenderCanvas != null)
            {
                // Each flag tests one bit of the context state; several can be set together.
                bool testFlag = (m_KnowledgeObjectContext.CurrentState & KnowledgeObjectContextState.stateManipulation) > 0;
                bool worldFlag = (m_KnowledgeObjectContext.CurrentState & KnowledgeObjectContextState.stateMoveCamera) > 0;
                bool rotationFlag = (m_KnowledgeObjectContext.CurrentState & KnowledgeObjectContextState.stateRotation) > 0;
                bool worldRotationFlag = (m_KnowledgeObjectContext.CurrentState & KnowledgeObjectContextState.stateRotateCamera) > 0;
                // The first matching flag wins in the order manipulation, camera move, rotation,
                // camera rotation: a state with both the manipulation and rotation bits shows the
                // move cursor.
                if (testFlag)
                {
                    m_RenderCanvas.Cursor = m_MoveCursor;
                }
                else if (worldFlag)
                {
                    m_RenderCanvas.Cursor = m_WorldMoveCursor;
                }
                else if (rotationFlag)
                {
                    m_RenderCanvas.Cursor = m_RotateCursor;
                }
                else if (worldRotationFlag)
                {
                    m_RenderCanvas.Cursor = m_WorldRotateCursor;
                }
                else
                {
                    // No listed bit set restores the standard arrow cursor.
                    m_RenderCanvas.Cursor = System.Windows.Forms.Cursors.Default;
                }
            }
        }

        #endregion

        #endregion

        #endregion

    }
}
