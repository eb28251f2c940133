using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Snapshot;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Extensibility.Plugins;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.PKM.Framework.UserInterface;
using RallaLia.PKM.Framework.UserInterface.PartsExplosion;
using RallaLia.PKM.Mobilizer.Animations;
using RallaLia.PKM.Mobilizer.API;
using RallaLia.PKM.Mobilizer.API.Animation;
using RallaLia.PKM.Mobilizer.API.Callout;
using RallaLia.PKM.Mobilizer.API.Constraints;
using RallaLia.PKM.Mobilizer.API.CrossSection;
using RallaLia.PKM.Mobilizer.API.Extensibility;
using RallaLia.PKM.Mobilizer.API.Flows;
using RallaLia.PKM.Mobilizer.API.Hierarchy;
using RallaLia.PKM.Mobilizer.API.Labels;
using RallaLia.PKM.Mobilizer.API.Link;
using RallaLia.PKM.Mobilizer.API.Snapshots;
using RallaLia.PKM.Mobilizer.API.Tasks;
using RallaLia.PKM.Mobilizer.API.UserInterface;
using RallaLia.PKM.Mobilizer.FileLoading;
using RallaLia.PKM.Mobilizer.Links;
using RallaLia.PKM.Mobilizer.Resources.Strings;
using RallaLia.PKM.Mobilizer.UserInterface;
using RallaLia.PKM.Mobilizer.UserInterface.Animations;
using RallaLia.PKM.Mobilizer.UserInterface.Explorers;
using RallaLia.PKM.Mobilizer.UserInterface.FileLoading;
using RallaLia.PKM.Mobilizer.UserInterface.Tasks;
using RallaLia.PKM.Mobilizer.UserInterface.Toolbar;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.UserInterface.Controls;

using AnimationState = RallaLia.PKM.Mobilizer.Animations.UserInterface.AnimationState;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using View = RallaLia.PKM.Mobilizer.API.UserInterface.View;

namespace RallaLia.PKM.Mobilizer
{
	/// <summary>
	/// Start-up of the control (the Initialize* steps the constructor runs) and the load path:
	/// setting Filename opens the file and reads its configurations, setting
	/// CurrentConfiguration loads one into a new knowledge object context.
	/// </summary>
	public partial class Mobilizer
	{
		#region Constants

		private const double SCREENTIPS_TIMER_INTERVAL = 500;

		private const string FilenameExceptionDataKey = "[Mobilizer] Filename";

		private const string ConfigurationNameExceptionDataKey = "[Mobilizer] Configuration";

		private const string HelpFileDirectory = "Help";

		private const string HelpFileName = "Viewer.chm";

		private const string ProductTitle = "RALLALIA Viewer";

		private const string CursorResourcePrefix = "RallaLia.PKM.Mobilizer.Resources.Cursors.";

		private const string AnimationTimeFormat = @"mm\:ss";

		/// <summary>
		/// Rendering threads until a render canvas reports its own count.
		/// </summary>
		private static readonly int DefaultCoreThreadCount = Environment.ProcessorCount;

		#endregion

		#region Events

		/// <summary>
		/// Raised by the Filename setter; the control's own handler opens the file.
		/// </summary>
		internal event FileChangedHandler FilenameSet;

		/// <summary>
		/// Raised by the CurrentConfiguration setter; the control's own handler loads the
		/// configuration.
		/// </summary>
		internal event ConfigurationChangedHandler ConfigurationSet;

		/// <summary>
		/// Asked before a configuration loads; a handler returning false cancels the load.
		/// </summary>
		public event ConfigurationLoadingHandler ConfigurationLoading;

		public event RenderQualityChangedHandler VisualQualityChanged;

		public event CameraScaleChangedHandler CameraLevelChanged;

		public event RenderModeChangedHandler ChangedRenderMode;

		public event CalloutVisibilityChangedHandler ChangedCalloutVisibility;

		public event NodeTransformationChangedHandler NodeTransformationChanged;

		public event NodeSelectedHandler NodeLaunched;

		public event LinkLaunchedEnhancedHandler ExtendedLinkLaunched;

		public event TaskStepStartedHandler StepStarted;

		public event TaskStepStartedHandler StepBeforeStartActionStarted;

		public event TaskStepFailedHandler StepExecutionFailed;

		public event TaskStepOperationEventHandler StepProceededOnFailure;

		public event TaskStepSucceededHandler StepAndSuccessMessageSucceeded;

		public event TaskStartedWithStepIndexHandler TaskStartedWithStepIndex;

		public event AnimationEventHandler AnimationStarted;

		public event AnimationEventHandler AnimationPaused;

		public event AnimationEventHandler AnimationStopped;

		#endregion

		#region Fields

		private bool m_IsOverridingVisualQualityToInteractive;

		#endregion

		#region Product

		/// <summary>
		/// The product's name, used as the caption of the viewer's messages.
		/// </summary>
		public new static string ProductName
		{
			get { return ProductTitle; }
		}

		/// <summary>
		/// The product's name with the control's major and minor version, for example
		/// "RALLALIA Viewer 1.0".
		/// </summary>
		public static string ProductNameVersion
		{
			get
			{
				Version version = typeof(Mobilizer).Assembly.GetName().Version;
				return string.Format("{0} {1}.{2}", ProductTitle, version.Major, version.Minor);
			}
		}

		RallaLia.PKM.Mobilizer.API.Selection.SelectionController IMobilizer.SelectionController
		{
			get { return m_SelectionController; }
		}

		#endregion

		#region Start-up

		/// <summary>
		/// Loads the assemblies the given one references, so the types of the controls created
		/// next resolve from the control's own folder.
		/// </summary>
		private static void LoadAssemblyReferences(Assembly assembly)
		{
			Precondition.ArgumentNotNull(assembly, "assembly");

			foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
			{
				try
				{
					Assembly.Load(reference);
				}
				catch (FileNotFoundException)
				{
					// Optional references (host-only libraries) may be absent.
				}
				catch (FileLoadException)
				{
				}
			}
		}

		private void InitializeEventHub()
		{
			m_EventHubKey = EventHubController.Instance.CreateEventHub();
		}

		private void InitializeAnimationSlider()
		{
			m_AnimationSliderControl = new AnimationSlider();
			m_AnimationSliderControl.Dock = DockStyle.Fill;
			m_AnimationSliderSplitContainer.Panel2.Controls.Add(m_AnimationSliderControl);
		}

		/// <summary>
		/// Listens on the hub to the events of the loaded document the control reports to its
		/// clients.
		/// </summary>
		private void RegisterForEventNotification(object eventHubKey)
		{
			Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");

			if (m_AreEventsRegistered)
			{
				return;
			}

			EventHub hub = EventHubController.Instance[eventHubKey];
			Invariant.ObjectNotNull(hub, "hub");

			hub.RegisterAsListenerForEvent(typeof(LoadModel), new LoadModel.Delegate(OnLoadModel));
			hub.RegisterAsListenerForEvent(typeof(OpenLink), new OpenLink.OpenLinkDelegate(OnOpenLink));
			hub.RegisterAsListenerForEvent(typeof(DoubleClickPart), new DoubleClickPart.DoubleClickPartDelegate(OnDoubleClickPart));
			hub.RegisterAsListenerForEvent(typeof(InvalidateRegion), new InvalidateRegion.Delegate(OnInvalidateRegion));
			hub.RegisterAsListenerForEvent(typeof(ContextStateChanged), new ContextStateChanged.Delegate(OnContextStateChanged));
			hub.RegisterAsListenerForEvent(typeof(ChangeCalloutVisibility), new ChangeCalloutVisibility.Delegate(OnCalloutVisibilityChanging));
			hub.RegisterAsListenerForEvent(typeof(RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.RequestDownload),
				new RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.RequestDownload.Delegate(OnRequestDownload));
			hub.RegisterAsListenerForEvent(typeof(ViewportClicked), new ViewportClicked.Delegate(ViewportClickedHandler));
			hub.RegisterAsListenerForEvent(typeof(ChangeMouseCursor), new ChangeMouseCursor.Delegate(ChangeMouseCursorHandler));
			hub.RegisterAsListenerForEvent(typeof(CameraTransformChanged), new CameraTransformChanged.Delegate(OnViewportCameraTransformChanged));
			hub.RegisterAsListenerForEvent(typeof(ZoomChanged), new ZoomChanged.Delegate(OnCameraZoomChanged));
			hub.RegisterAsListenerForEvent(typeof(NodeHighlightChanged), new NodeHighlightChanged.Delegate(OnNodeHighlightChanged));
			hub.RegisterAsListenerForEvent(typeof(HierarchyNodeMoved), new HierarchyNodeMoved.Delegate(OnNodeTransformChanged));
			hub.RegisterAsListenerForEvent(typeof(NodeVisibilityChanged), new NodeVisibilityChanged.Delegate(OnNodeVisibilityChanged));
			hub.RegisterAsListenerForEvent(typeof(HierarchyNodeClicked), new HierarchyNodeClicked.Delegate(OnNodeClicked));

			m_AreEventsRegistered = true;
		}

		/// <summary>
		/// Loads the four mouse-tool cursors embedded in the assembly; a cursor that can't be read
		/// falls back to the arrow.
		/// </summary>
		private void InitializeCursors()
		{
			m_RotateCursor = LoadCursor(Resources.Strings.Cursors.ArrowRotate);
			m_MoveCursor = LoadCursor(Resources.Strings.Cursors.ArrowMove);
			m_WorldRotateCursor = LoadCursor(Resources.Strings.Cursors.HandRotate);
			m_WorldMoveCursor = LoadCursor(Resources.Strings.Cursors.HandMove);
		}

		private static Cursor LoadCursor(string name)
		{
			using (Stream stream = typeof(Mobilizer).Assembly.GetManifestResourceStream(CursorResourcePrefix + name))
			{
				if (stream != null)
				{
					try
					{
						return new Cursor(stream);
					}
					catch (ArgumentException)
					{
					}
				}
			}
			return System.Windows.Forms.Cursors.Default;
		}

		/// <summary>
		/// The control's own handlers of the file and configuration setters.
		/// </summary>
		private void InitializeLocalEventHandlers()
		{
			FilenameSet += OnFilenameSet;
			ConfigurationSet += OnConfigurationSet;
		}

		private void InitializeAPIControllers()
		{
			m_Host = new ViewerHost();
			m_Host.PluginLoader = new PluginLoader();
			m_Host.Viewer = this;

			m_HierarchyController = new HierarchyController(this);
			m_LabelController = new LabelController(this);
			m_CalloutController = new CalloutController(this);
			m_CalloutController.RegisterForEventNotification(m_EventHubKey);
			m_AnimationController = new AnimationController(this);
			m_AnimationController.RegisterForEventNotification(m_EventHubKey);
			// The link controller listens to the hub from its constructor on.
			m_LinkController = new LinkController(this);
			m_ClippingController = new CrossSectionController(this);
			m_ConstraintController = new ConstraintController(this);
			m_SnapshotController = new SnapshotController(this);
			m_FlowController = m_Container.Resolve<IFlowController>();
			m_TaskController = new TaskController(this);

			m_AnimationController.AnimationPlaybackStarting += OnAnimationStarting;
			m_AnimationController.AnimationPlaybackStarted += OnAnimationPlaybackStarted;
			m_AnimationController.AnimationPlaybackPaused += OnAnimationPlaybackPaused;
			m_AnimationController.AnimationPlaybackStopped += OnAnimationPlaybackStopped;
			m_AnimationController.AnimationTimeChanged += OnAnimationTimeChanged;
			m_LinkController.LinkLaunched += OnLinkLaunched;

			m_TaskController.TaskSelected += OnTaskSelected;
			m_TaskController.TaskStarted += OnTaskStarted;
			m_TaskController.TaskPaused += OnTaskPaused;
			m_TaskController.TaskResumed += OnTaskResumed;
			m_TaskController.TaskStopped += OnTaskStopped;
			m_TaskController.TaskCompleted += OnTaskCompleted;
			m_TaskController.TaskEnded += OnTaskCompletedInternal;
			m_TaskController.TaskStepStarted += OnTaskStepStarted;
			m_TaskController.TaskStepBeforeStartActionStarted += OnTaskStepBeforeStartActionStarted;
			m_TaskController.StepFailed += OnStepFailed;
			m_TaskController.StepSucceeded += OnStepSucceeded;
			m_TaskController.TaskStepFailed += OnTaskStepFailed;
			m_TaskController.TaskStepOperationSucceeded += OnTaskStepOperationSucceeded;
			m_TaskController.TaskStepOperationUnsucceeded += OnTaskStepOperationUnsucceeded;
			m_TaskController.TaskStepProceededOnFailure += OnTaskStepProceededOnFailure;
			m_TaskController.TaskStepActionCompleted += OnTaskStepActionCompleted;
		}

		/// <summary>
		/// The task bar along the bottom of the workspace, with its splitter.
		/// </summary>
		private void InitializeTaskBottomBar()
		{
			m_TaskBottomBar = new TaskBottomBar(m_TaskController);
			m_TaskBottomBar.Dock = DockStyle.Bottom;
			m_TaskBottomBar.Visible = false;
			m_TaskBottomBarSplitter = new VisibleSplitter(VisibleSplitter.SplitterDirection.Vertical);
			m_TaskBottomBarSplitter.Dock = DockStyle.Bottom;
			m_TaskBottomBarSplitter.Visible = false;
			m_WorkspaceContainer.Controls.Add(m_TaskBottomBarSplitter);
			m_WorkspaceContainer.Controls.Add(m_TaskBottomBar);
		}

		/// <summary>
		/// The explorers (parts, properties, animations, tasks) on the right of the workspace.
		/// </summary>
		private void InitializeSidePanel()
		{
			m_SidePanel = new MobilizerSidePanel();
			m_SidePanel.Dock = DockStyle.Right;
			m_SidePanel.Visible = false;
			m_SidePanel.TaskExplorer.TaskExplorerBar.ParentMobilizer = this;
			m_ContentPanel.Controls.Add(m_SidePanel);
		}

		private void InitializeLinksManager()
		{
			m_LinksManager = new LinksManager();
			m_LinksManager.PlayAnimationRequested += OnPlayAnimationRequest;
			m_LinksManager.AnimateToSnapshotRequested += OnAnimateToSnapshotRequest;
			m_LinksManager.NavigateToFileRequested += OnNavigateToFile;
		}

		/// <summary>
		/// Builds the toolbar manager from the GUI element keys and routes the item clicks to
		/// their tools.
		/// </summary>
		private void InitializeToolbar()
		{
			m_ToolbarsManager = new MobilizerToolbar(m_Toolbar, m_ToolbarPanel, Properties.Resources.GUIElementKeys);
			m_Toolbar.ItemClicked += OnToolbarItemClicked;
			m_ContextMenu = new NodeContextMenu(this);
		}

		/// <summary>
		/// The progress indicator shown over the workspace while a configuration loads.
		/// </summary>
		private void InitializeProgressBar()
		{
			m_ProgressBar = new ProgressIndicator();
			m_ProgressBar.Visible = false;
			m_ProgressBar.Anchor = AnchorStyles.None;
			m_WorkspaceContainer.Controls.Add(m_ProgressBar);
		}

		private void InitializeCameraRotationTool()
		{
			m_CameraRotationControl = new CameraRotationControl();
			m_CameraRotationControl.Visible = false;
			m_CameraRotationControl.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			m_AnimationSliderSplitContainer.Panel1.Controls.Add(m_CameraRotationControl);
		}

		private void InitializeCrossSectionPalette()
		{
			m_CrossSectionPalette = new CrossSectionControl();
			m_CrossSectionPalette.Visible = false;
			m_CrossSectionPalette.Dock = DockStyle.Left;
			m_CrossSectionPalette.RegisterForEventNotification(m_EventHubKey);
			m_ContentPanel.Controls.Add(m_CrossSectionPalette);
		}

		/// <summary>
		/// The explosion slider opens as the drop-down of the parts explosion button.
		/// </summary>
		private void InitializePartsExplosionControl()
		{
			m_PartsExplosionControl = new PartsExplosionControl();
			m_PartsExplosionControl.RegisterForEventNotification(m_EventHubKey);
			// The control's own drop-down collects the explodable parts when it opens.
			m_PartsExplosionControl.AttachToToolStripDropDownButton(m_PartsExplosionToolStripDropDownButton);
		}

		/// <summary>
		/// Until a configuration loads, the progress indicator stays hidden.
		/// </summary>
		private void InitializeToolsController()
		{
			m_ToolsController.SetProgressBarVisibility(false);
		}

		/// <summary>
		/// Parts bins are made the first time they are needed.
		/// </summary>
		private void InitializePartsBins()
		{
			if (m_PartsBins == null)
			{
				m_PartsBins = new MobilizerPartsBin();
				m_PartsBins.Dock = DockStyle.Left;
				m_PartsBins.Visible = false;
				m_PartsBinSplitter = new VisibleSplitter(VisibleSplitter.SplitterDirection.Horizontal);
				m_PartsBinSplitter.Dock = DockStyle.Left;
				m_PartsBinSplitter.Visible = false;
				m_WorkspaceContainer.Controls.Add(m_PartsBinSplitter);
				m_WorkspaceContainer.Controls.Add(m_PartsBins);
				m_ToolsController.SetPartsBin(m_PartsBins, m_PartsBinSplitter);
				m_Host.PartsBin = m_PartsBins;
			}
			if (m_KnowledgeObjectContext != null && m_RenderCanvas != null && m_PartsBins.Tag != m_KnowledgeObjectContext)
			{
				m_PartsBins.Initialize(m_KnowledgeObjectContext, m_RenderCanvas, false);
				m_PartsBins.Tag = m_KnowledgeObjectContext;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && !m_Disposed)
			{
				m_Disposed = true;
				m_ScreenTipsTimer.Stop();
				m_VisualQualityTimer.Stop();
				CloseFile();
				m_TaskController.Dispose();
				foreach (string tempFile in m_TempFiles)
				{
					try
					{
						File.Delete(tempFile);
					}
					catch (IOException)
					{
					}
				}
				m_TempFiles.Clear();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Load path

		/// <summary>
		/// Opens the file the Filename setter was given: a local path, a file URL or a web
		/// address the loader downloads first. The configurations it holds are read, and an empty
		/// context is created to receive one.
		/// </summary>
		private void OnFilenameSet(object sender, string file)
		{
			if (m_DownloadFileDataOnly)
			{
				m_CacheFileName = file;
				return;
			}

			CloseFile();

			ModelDataManager modelDataManager = new ModelDataManager();
			m_PartManager = new PartManager(m_EventHubKey, modelDataManager);
			m_FileLoader = new MobilizerFileLoader(file, this, m_ToolsController, modelDataManager, m_PartManager, true, null, null);
			if (!m_FileLoader.IsValidKO)
			{
				// The loader has told the user why; the viewer stays empty.
				UninitializeFile();
				return;
			}
			m_FileLoader.RegisterForEventNotification(m_EventHubKey);
			m_ConfigurationProperties = m_FileLoader.GetConfigurationList();

			CreateKnowledgeObjectContext();
			m_ProgressBar.FileLoader = m_FileLoader;

			if (FileChanged != null)
			{
				FileChanged(this, m_FileName);
			}
		}

		/// <summary>
		/// Loads the configuration the CurrentConfiguration setter was given into the context
		/// made for the file.
		/// </summary>
		private void OnConfigurationSet(object sender, string configurationName)
		{
			if (m_DownloadFileDataOnly)
			{
				m_CacheConfiguration = configurationName;
				return;
			}

			Precondition.ObjectNotNull(m_FileLoader, "m_FileLoader");

			ConfigurationProperties configuration = GetConfigurationProperties(configurationName);
			Precondition.ObjectNotNull(configuration, "configuration");

			if (BeforeConfigurationLoad != null)
			{
				BeforeConfigurationLoad(this, m_FileName, configurationName);
			}

			if (m_KnowledgeObjectContext == null || m_KnowledgeObjectContext.ActiveConfiguration != null)
			{
				// A context receives one configuration; loading another needs a fresh one.
				CreateKnowledgeObjectContext();
			}

			LoadConfiguration(configuration);
		}

		/// <summary>
		/// Loads the configuration through the file loader, then binds the animation, task and
		/// plug-in parts of the control to the loaded document and tells the clients.
		/// </summary>
		private void LoadConfiguration(ConfigurationProperties configuration)
		{
			Precondition.ArgumentNotNull(configuration, "configuration");
			Invariant.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");

			// The task bottom bar binds to the task manager while the loader sets up the UI.
			m_TaskController.Initialize(m_KnowledgeObjectContext);
			m_TaskManager = m_TaskController.TaskManager;
			m_ToolsController.SetProgressBarVisibility(true);
			m_ToolsController.SetProgressCancelVisibility(MobilizerFileLoader.IsConfigurationLoadCancelable(configuration));
			bool loaded;
			try
			{
				loaded = m_FileLoader.LoadConfiguration(configuration, m_KnowledgeObjectContext);
			}
			finally
			{
				m_ToolsController.SetProgressBarVisibility(false);
			}

			if (!loaded)
			{
				OnConfiguationLoadCanceled(m_FileName, configuration.Name);
				CloseContext();
				m_ConfigurationName = string.Empty;
				return;
			}

			m_Host.Context = m_KnowledgeObjectContext;
			if (m_AnimationManager != null)
			{
				m_AnimationManager.Dispose();
			}
			m_AnimationManager = new AnimationManager(m_EventHubKey, m_KnowledgeObjectContext.ActiveConfiguration.AnimationManager);
			m_SidePanel.AnimationPlayer.SetAnimationManager(m_AnimationManager);
			m_AnimationSliderControl.SetAnimationManager(m_AnimationManager);
			// The animations were loaded before this manager listened: the player lists them now.
			m_AnimationManager.RefreshAnimations();
			m_KnowledgeObjectContext.SelectionController.SelectionStyleChanged += OnSelectionStyleChanged;
			RefreshAnimationSelector();
			UpdateCursors();

			OnConfigurationLoaded();
			if (m_ConfigurationChanged && ConfigurationChanged != null)
			{
				ConfigurationChanged(this, configuration.Name);
			}
		}

		/// <summary>
		/// A render canvas in the workspace and an empty context over it, with the viewer's
		/// selection controller and plug-in host.
		/// </summary>
		private void CreateKnowledgeObjectContext()
		{
			CloseContext();

			m_RenderCanvas = new RenderCanvas();
			m_RenderCanvas.Dock = DockStyle.Fill;
			m_RenderCanvas.ContextMenuStrip = m_ContextMenu;
			m_AnimationSliderSplitContainer.Panel1.Controls.Add(m_RenderCanvas);
			m_RenderCanvas.SendToBack();

			m_SelectionController = new RallaLia.PKM.Mobilizer.API.Selection.SelectionController(this);
			m_SelectionController.NodesSelected += OnNodeSelected;
			m_SelectionController.NodeSelectionChanged += OnSelectionChanged;
			m_SelectionController.RegisterForEventNotification(m_EventHubKey);

			ThreeKOKnowledgeObject knowledgeObject = new ThreeKOKnowledgeObject(m_FileLoader.FileFinder, m_FileLoader.LocalKOPath ?? m_FileLoader.KOPath, m_EventHubKey);
			// Where the file was opened from: the sounds of key frames are found beside it.
			knowledgeObject.KnowledgeObjectOriginalLocation = m_FileLoader.LocalKOPath ?? m_FileLoader.KOPath;
			m_KnowledgeObjectContext = new KnowledgeObjectContext(m_RenderCanvas, m_PartManager, m_SelectionController,
				m_EventHubKey, m_Host, knowledgeObject, true, true);
			m_SelectionController.KnowledgeObjectContext = m_KnowledgeObjectContext;
			// The start-up state reads the file's about information (title, evaluation copy).
			m_FileLoader.Load3KOProperties((KnowledgeObjectContext)m_KnowledgeObjectContext, ConfigurationsListDataLoader.GetMetadataVersion(m_FileLoader.FileFinder));
			m_RenderCanvas.Client.RenderingNumThreads = m_NumberThreadCount;
			m_Host.Context = m_KnowledgeObjectContext;
			// The rotation palette turns the camera of this context.
			m_CameraRotationControl.SetContext((KnowledgeObjectContext)m_KnowledgeObjectContext);
		}

		/// <summary>
		/// Disposes the context (which tells the hub's listeners it closed) and removes its
		/// canvas.
		/// </summary>
		private void CloseContext()
		{
			// A playing animation stops with its context (its player would go on ticking), while
			// the task manager its stop handlers read is still there.
			if (m_AnimationManager != null)
			{
				m_AnimationManager.Stop();
			}
			if (m_TaskController != null)
			{
				m_TaskController.Uninitialize();
				m_TaskManager = null;
			}
			if (m_AnimationManager != null)
			{
				m_SidePanel.AnimationPlayer.SetAnimationManager(null);
				m_AnimationSliderControl.SetAnimationManager(null);
				m_AnimationManager.Dispose();
				m_AnimationManager = null;
			}
			if (m_KnowledgeObjectContext != null)
			{
				IKnowledgeObjectContext context = m_KnowledgeObjectContext;
				m_KnowledgeObjectContext = null;
				// The properties panel lets go of a part of the closing context.
				m_SidePanel.PropertiesExplorer.SelectedObject = null;
				// A closing context cancels the loader for good; it does not listen while the
				// context closes, so it can load the next configuration.
				if (m_FileLoader != null)
				{
					m_FileLoader.UnregisterForEventNotification(m_EventHubKey);
				}
				context.Dispose();
				if (m_FileLoader != null)
				{
					m_FileLoader.RegisterForEventNotification(m_EventHubKey);
				}
			}
			if (m_SelectionController != null)
			{
				m_SelectionController.NodesSelected -= OnNodeSelected;
				m_SelectionController.NodeSelectionChanged -= OnSelectionChanged;
				m_SelectionController.Dispose();
				m_SelectionController = null;
			}
			if (m_RenderCanvas != null)
			{
				m_AnimationSliderSplitContainer.Panel1.Controls.Remove(m_RenderCanvas);
				m_RenderCanvas.Dispose();
				m_RenderCanvas = null;
			}
			if (m_AnimationSelector != null)
			{
				m_AnimationSelector.Items.Clear();
			}
		}

		/// <summary>
		/// Lets go of the file: its context, its loader and its configuration list.
		/// </summary>
		private void CloseFile()
		{
			CloseContext();
			if (m_ProgressBar != null)
			{
				m_ProgressBar.FileLoader = null;
			}
			if (m_FileLoader != null)
			{
				m_FileLoader.Dispose();
				m_FileLoader = null;
			}
			m_PartManager = null;
			m_ConfigurationProperties = new Hashtable();
		}

		/// <summary>
		/// Unloads the file after a failure and leaves the viewer empty, with no file and no
		/// configuration.
		/// </summary>
		private void UninitializeFile()
		{
			CloseFile();
			bool hadFile = m_FileName != string.Empty;
			m_FileName = string.Empty;
			m_ConfigurationName = string.Empty;
			m_FirstConfiguration = true;
			if (hadFile && FileChanged != null)
			{
				FileChanged(this, m_FileName);
			}
		}

		/// <summary>
		/// After a configuration failed to load the context is dropped, but the file stays open
		/// so another configuration can be chosen.
		/// </summary>
		private void CleanUpAfterConfigurationLoadingException()
		{
			m_ToolsController.SetProgressBarVisibility(false);
			CloseContext();
			m_ConfigurationName = string.Empty;
			m_FirstConfiguration = true;
			if (m_FileLoader != null)
			{
				CreateKnowledgeObjectContext();
			}
		}

		/// <summary>
		/// The ID of the configuration of the open file with that name; Guid.Empty when the file
		/// has none such or no file is open.
		/// </summary>
		private Guid GetConfigurationID(string configurationName)
		{
			ConfigurationProperties properties = GetConfigurationProperties(configurationName);
			return properties == null ? Guid.Empty : properties.ID;
		}

		private ConfigurationProperties GetConfigurationProperties(string configurationName)
		{
			if (m_ConfigurationProperties != null && configurationName != null)
			{
				foreach (ConfigurationProperties properties in m_ConfigurationProperties.Values)
				{
					if (properties.Name == configurationName)
					{
						return properties;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Loads the current configuration again from the file.
		/// </summary>
		private void Reload()
		{
			string configuration = m_ConfigurationName;
			if (m_FileName != string.Empty && configuration != string.Empty)
			{
				CurrentConfiguration = configuration;
			}
		}

		/// <summary>
		/// The message shown for a failed download: the HTTP status when the server answered,
		/// the transfer error otherwise.
		/// </summary>
		private string FormatWebExceptionMessage(WebException exception)
		{
			Precondition.ArgumentNotNull(exception, "exception");
			// The message names the address being downloaded.
			string message = string.Format(UserMessages.HttpDownloadError, m_FileName);

			HttpWebResponse response = exception.Response as HttpWebResponse;
			if (response != null)
			{
				return string.Format("{0} ({1} {2})", message, (int)response.StatusCode, response.StatusDescription);
			}
			return string.Format("{0} ({1})", message, exception.Message);
		}

		/// <summary>
		/// Keeps what the viewer shows so a link can come back to it.
		/// </summary>
		private void SaveApplicationState()
		{
			TransformationMatrix camera = null;
			if (m_KnowledgeObjectContext != null && m_KnowledgeObjectContext.ActiveConfiguration != null)
			{
				camera = CurrentCamera.Transform;
			}
			m_ApplicationState = new ApplicationState(m_FileName, m_ConfigurationName, camera);
		}

		#endregion

		#region Parts

		/// <summary>
		/// Returns every part that is off its home location to it, so all parts are attached.
		/// </summary>
		internal void AttachAll()
		{
			if (m_KnowledgeObjectContext == null)
			{
				return;
			}

			FireLockDisplay();
			try
			{
				foreach (IHierarchyNode node in m_KnowledgeObjectContext.HierarchyRoot.Enumerate(NodeCollector.Selector.PartNodes))
				{
					if (!node.Attached)
					{
						node.ReturnToHome();
					}
				}
			}
			finally
			{
				FireUnlockDisplay();
			}
			FireInvalidateRegion();
			m_ToolsController.UpdateAttachButtons(true);
		}

		private void SaveConstraintState()
		{
			m_ConstraintsToReEnable.Clear();
			if (m_KnowledgeObjectContext != null)
			{
				foreach (IConstraint constraint in m_KnowledgeObjectContext.ConstraintManager.AllEnabledConstraints)
				{
					m_ConstraintsToReEnable.Add(constraint);
				}
			}
		}

		#endregion

		#region Toolbar

		/// <summary>
		/// Carries out the tool of a clicked toolbar item, found by the item's key.
		/// </summary>
		private void OnToolbarItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			string key = MobilizerToolbar.GetToolItemKey(e.ClickedItem);
			if (key != null)
			{
				ExecuteTool(key);
			}
		}

		/// <summary>
		/// Carries out a toolbar tool. Tools that act on the document do nothing while no
		/// configuration is loaded.
		/// </summary>
		internal void ExecuteTool(string key)
		{
			Precondition.ArgumentNotNull(key, "key");

			if (key == HelpTools.HelpButton)
			{
				ShowHelpFile();
				return;
			}
			if (key == HelpTools.AboutButton)
			{
				ShowAboutFile();
				return;
			}
			if (m_KnowledgeObjectContext == null || m_KnowledgeObjectContext.ActiveConfiguration == null)
			{
				return;
			}

			if (key == MovementTools.MoveWorld) m_ToolsController.CurrentTool = Tool.WorldMove;
			else if (key == MovementTools.RotateWorld) m_ToolsController.CurrentTool = Tool.WorldRotate;
			else if (key == MovementTools.MoveParts) m_ToolsController.CurrentTool = Tool.MoveParts;
			else if (key == MovementTools.RotateParts) m_ToolsController.CurrentTool = Tool.RotateParts;
			else if (key == BasicTools.ZoomIn) ZoomBy(ZoomStep);
			else if (key == BasicTools.ZoomOut) ZoomBy(1.0 / ZoomStep);
			else if (key == BasicTools.SelectAll) m_KnowledgeObjectContext.SelectionController.SelectAll();
			else if (key == BasicTools.InvertSelection) m_KnowledgeObjectContext.SelectionController.InvertSelection();
			else if (key == BasicTools.SelectAttachedAndConstrainedParts) ToggleSelectionStyle();
			else if (key == BasicTools.SnapToHomeLocation) AttachSelected();
			else if (key == BasicTools.AttachAll) AttachAll();
			else if (key == BasicTools.NormalView) m_ToolsController.CurrentViewMode = View.Normal;
			else if (key == BasicTools.ContextView) m_ToolsController.CurrentViewMode = View.Context;
			else if (key == BasicTools.LineDrawingView) m_ToolsController.CurrentViewMode = View.LineDrawing;
			else if (key == BasicTools.XRayView) m_ToolsController.CurrentViewMode = View.Xray;
			else if (key == AnimationTools.Play) m_AnimationController.Play();
			else if (key == AnimationTools.Pause) m_AnimationController.Pause();
			else if (key == AnimationTools.Stop) m_AnimationController.Stop();
			else if (key == BasicTools.CrossSectionPalette) m_ToolsController.CrossSectionPaletteVisible = !m_ToolsController.CrossSectionPaletteVisible;
			else if (key == BasicTools.Reset || key == BasicTools.Reload) Reload();
			else if (key == BasicTools.ScreenTips) ScreenTipsVisibility = !ScreenTipsVisibility;
			else if (key == BasicTools.BackgroundColour) ChooseBackgroundColor();
			else if (key == BasicTools.Center) CurrentCamera.CenterNodes(m_HierarchyController.NodeIDs);
			else if (key == BasicTools.RotationTool) m_ToolsController.CameraRotationToolVisible = !m_ToolsController.CameraRotationToolVisible;
		}

		private const double ZoomStep = 1.25;

		private void ZoomBy(double factor)
		{
			double scale = CurrentCamera.Scale * factor;
			CurrentCamera.SetZoomLevel(Math.Max(CurrentCamera.MinimumZoom, Math.Min(CurrentCamera.MaximumZoom, scale)));
		}

		private void ToggleSelectionStyle()
		{
			ISelectionController selection = m_KnowledgeObjectContext.SelectionController;
			selection.SelectionStyle = selection.SelectionStyle == SelectionStyle.IncludeConstrainedAndAttachedParts
				? SelectionStyle.Normal
				: SelectionStyle.IncludeConstrainedAndAttachedParts;
		}

		/// <summary>
		/// Returns the selected parts to their home locations.
		/// </summary>
		private void AttachSelected()
		{
			FireLockDisplay();
			try
			{
				foreach (IHierarchyNode node in m_KnowledgeObjectContext.HierarchyRoot.Enumerate(NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes))
				{
					node.ReturnToHome();
				}
			}
			finally
			{
				FireUnlockDisplay();
			}
			FireInvalidateRegion();
			m_ToolsController.UpdateAttachButtons(true);
		}

		private void ChooseBackgroundColor()
		{
			using (ColorDialog dialog = new ColorDialog())
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					m_KnowledgeObjectContext.ActiveViewport.SetNewColorBackGround(dialog.Color);
					FireInvalidateRegion();
				}
			}
		}

		private void OnPartsExplosionToolStripDropDownButtonMouseEnter(object sender, EventArgs e)
		{
			if (m_PartsExplosionToolStripDropDownButton.Enabled && !m_PartsExplosionToolStripDropDownButton.DropDown.Visible)
			{
				m_PartsExplosionToolStripDropDownButton.ShowDropDown();
			}
		}

		#endregion

		#region Animations

		/// <summary>
		/// Fills the animation selector with the visible animations of the configuration.
		/// </summary>
		private void RefreshAnimationSelector()
		{
			m_RefreshingAnimations = true;
			try
			{
				m_AnimationSelector.Items.Clear();
				foreach (string animationID in m_AnimationController.AnimationIDs)
				{
					IAnimationProperties animation = m_AnimationController.GetAnimationProperties(animationID);
					if (animation != null && !animation.IsHidden)
					{
						m_AnimationSelector.Items.Add(new AnimationSelectorItem(animationID, animation.AnimationName));
					}
				}
			}
			finally
			{
				m_RefreshingAnimations = false;
			}
			UpdateToolbarState();
		}

		private void AnimationComboBox_ToolValueChanged(object sender, EventArgs e)
		{
			AnimationSelectorItem item = m_AnimationSelector.SelectedItem as AnimationSelectorItem;
			if (m_RefreshingAnimations || item == null)
			{
				return;
			}

			m_InAnimationSelectorSelection = true;
			try
			{
				// Loads the picked animation's key frames (the ID alone leaves them unread) and
				// shows its first frame.
				m_AnimationController.LoadAnimation(item.AnimationID, true);
			}
			finally
			{
				m_InAnimationSelectorSelection = false;
			}
			SetAnimationPlayedTime(TimeSpan.Zero, m_AnimationController.CurrentAnimation.Duration);
		}

		private bool IsAnimationStartingDueToUISelection()
		{
			return m_InAnimationSelectorSelection || m_InOnSelectAnimation;
		}

		/// <summary>
		/// Shows "played / total" in the toolbar's animation time box.
		/// </summary>
		private void SetAnimationPlayedTime(TimeSpan played, TimeSpan total)
		{
			m_AnimationProgressTextBox.Text = played.ToString(AnimationTimeFormat) + " / " + total.ToString(AnimationTimeFormat);
		}

		private void EnableAnimationUserInterface(bool enable)
		{
			m_AnimationSelector.Enabled = enable;
			m_ToolsController.AnimationPlayerEnabled = enable;
			m_ToolsController.AnimationSliderEnabled = enable;
		}

		private void UpdateThoseInterestedInTaskInProgress(bool taskInProgress)
		{
			m_SidePanel.AnimationPlayer.IsTaskInProgress = taskInProgress;
			m_AnimationSliderControl.IsTaskInProgress = taskInProgress;
		}

		/// <summary>
		/// Pauses a running task; dueToAnimation marks a pause made for an animation to play.
		/// </summary>
		private void PauseTask(bool dueToAnimation)
		{
			if (m_TaskController.State == TaskControllerState.Started)
			{
				m_IsPausingTaskDueToLinkedAnimationPlaying = dueToAnimation && m_IsStoppingAndPlayingAnimationDueToLinkedAnimation;
				m_TaskController.Pause();
			}
		}

		private void OnAnimationStarted(object sender, EventArgs e)
		{
			m_PlayButton.Checked = true;
			m_PauseButton.Checked = false;
		}

		private void OnAnimationPaused(object sender, EventArgs e)
		{
			m_PlayButton.Checked = false;
			m_PauseButton.Checked = true;
			IsOverridingVisualQualityToInteractive = false;
		}

		private void OnAnimationStopped(object sender, EventArgs e)
		{
			m_PlayButton.Checked = false;
			m_PauseButton.Checked = false;
			m_IsStoppingAndPlayingAnimationDueToLinkedAnimation = false;
			IsOverridingVisualQualityToInteractive = false;
			if (m_AnimationController.CurrentAnimation != null)
			{
				SetAnimationPlayedTime(TimeSpan.Zero, m_AnimationController.CurrentAnimation.Duration);
			}
		}

		/// <summary>
		/// Remembers the animation shown and where it was.
		/// </summary>
		internal AnimationState CaptureAnimationState()
		{
			m_AnimationState = new AnimationState(m_AnimationController.CurrentAnimationID, m_AnimationController.CurrentPlaybackTime);
			return m_AnimationState;
		}

		/// <summary>
		/// An entry of the animation selector.
		/// </summary>
		private class AnimationSelectorItem
		{
			public readonly string AnimationID;
			private readonly string m_Name;

			public AnimationSelectorItem(string animationID, string name)
			{
				AnimationID = animationID;
				m_Name = name;
			}

			public override string ToString()
			{
				return m_Name;
			}
		}

		#endregion

		#region Links

		/// <summary>
		/// A double-clicked part opens its first link, as the API's LinkProperties.Open does.
		/// </summary>
		private void OnDoubleClickPart(object sender, DoubleClickPart.Arguments arguments)
		{
			ILinkCollection links = arguments.ValueObject.Part.Details.Links;
			if (links.Count > 0)
			{
				new LinkProperties(links[0], this).Open();
			}
		}

		private void OnOpenLink(object sender, OpenLink.Arguments arguments)
		{
			m_LinksManager.Open(arguments.ValueObject.Link, arguments.ValueObject.CurrentWorkingDirectory);
		}

		private void OnPlayAnimationRequest(string animationID, ILink sourceLink)
		{
			m_AnimationController.PlayAnimation(animationID);
		}

		/// <summary>
		/// Animates from the scene as it is to the snapshot's over the link's length (at once when
		/// it has none); at the end the snapshot is shown as it was recorded.
		/// </summary>
		private void OnAnimateToSnapshotRequest(string snapshotID, double animationLength, ILink sourceLink)
		{
			foreach (ISnapshot snapshot in m_KnowledgeObjectContext.ActiveConfiguration.SnapshotManager.GetAllSnapshots())
			{
				if (snapshot.ID != snapshotID)
				{
					continue;
				}
				if (animationLength <= 0d)
				{
					snapshot.Invoke();
					return;
				}
				KeyFrameDictionary animation = new KeyFrameDictionary(m_EventHubKey);
				animation.Add(TimeSpan.Zero, new KeyFrame(m_KnowledgeObjectContext, m_EventHubKey));
				IKeyFrame target = snapshot.KeyFrameData.Clone();
				target.Time = TimeSpan.FromSeconds(animationLength);
				animation.Add(target.Time, target);
				m_AnimationController.PlayDynamicAnimation(animation, snapshot.Invoke);
				return;
			}
		}

		/// <summary>
		/// The hub's LoadModel loads the file and configuration and records the trail back to the
		/// document shown now.
		/// </summary>
		private IKnowledgeObjectContext OnNavigateToFile(string filename, string configuration, object tag)
		{
			EventHubController.Instance[m_EventHubKey].Events[typeof(LoadModel)].Invoke(this,
				new LoadModel.Arguments(new LoadModel.Arguments.Values(filename, configuration)));
			return m_KnowledgeObjectContext;
		}

		#endregion

		#region Visual quality

		/// <summary>
		/// While set (an animation plays), the interactive quality is kept.
		/// </summary>
		private bool IsOverridingVisualQualityToInteractive
		{
			get { return m_IsOverridingVisualQualityToInteractive; }
			set
			{
				m_IsOverridingVisualQualityToInteractive = value;
				AdjustVisualQuality(!value);
			}
		}

		/// <summary>
		/// Renders at the interactive quality while the view changes; the timer brings the
		/// non-interactive quality back once it has been still for the render delay.
		/// </summary>
		private void AdjustVisualQuality(bool interactionEnded)
		{
			if (m_KnowledgeObjectContext == null || m_IsManagingVisualQuality)
			{
				return;
			}

			m_VisualQualityTimer.Stop();
			if (interactionEnded && !m_IsOverridingVisualQualityToInteractive)
			{
				SetManagedVisualQuality(m_ToolsController.NoninteractiveRenderingQuality);
				return;
			}

			SetManagedVisualQuality(m_ToolsController.InteractiveRenderingQuality);
			if (!m_IsOverridingVisualQualityToInteractive)
			{
				m_VisualQualityTimer.Interval = Math.Max(1, m_ToolsController.NoninteractiveRenderDelay);
				m_VisualQualityTimer.Start();
			}
		}

		private void SetManagedVisualQuality(RallaLia.PKM.Mobilizer.API.VisualQuality quality)
		{
			m_DesiredQuality = quality;
			if (VisualQuality != quality)
			{
				m_IsManagingVisualQuality = true;
				try
				{
					VisualQuality = quality;
				}
				finally
				{
					m_IsManagingVisualQuality = false;
				}
				m_IsInvalidatingForVisualQuality = true;
				FireInvalidateRegion();
				m_IsInvalidatingForVisualQuality = false;
			}
		}

		private void VisualQualityTimer_Tick(object sender, EventArgs e)
		{
			AdjustVisualQuality(true);
		}

		#endregion
	}
}
