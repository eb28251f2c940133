/*
 * Declares the public events that the Mobilizer user control exposes and the private fields that
 * hold its state. The events cover two sets of mouse notifications, file download and
 * configuration loading, interaction mode, render settings and animation playback. The fields hold
 * controllers, toolbar items, panels, cursors, two timers of different kinds and a set of boolean
 * flags.
 */
using System;

using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Timers;
using System.Web;
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Extensibility.InversionOfControl;
using RallaLia.PKM.Framework;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.ScreenTipManagement;
using RallaLia.PKM.Framework.UserInterface;
using RallaLia.PKM.Framework.UserInterface.PartsExplosion;
using RallaLia.PKM.Mobilizer.Animations;
using RallaLia.PKM.Mobilizer.API;
using RallaLia.PKM.Mobilizer.API.Animation;
using RallaLia.PKM.Mobilizer.API.Callout;
using RallaLia.PKM.Mobilizer.API.Camera;
using RallaLia.PKM.Mobilizer.API.Constraints;
using RallaLia.PKM.Mobilizer.API.CrossSection;
using RallaLia.PKM.Mobilizer.API.Extensibility;
using RallaLia.PKM.Mobilizer.API.Hierarchy;
using RallaLia.PKM.Mobilizer.API.Labels;
using RallaLia.PKM.Mobilizer.API.Link;
using RallaLia.PKM.Mobilizer.API.Selection;
using RallaLia.PKM.Mobilizer.API.Tasks;
using RallaLia.PKM.Mobilizer.API.UserInterface;
using RallaLia.PKM.Mobilizer.API.Snapshots;
using RallaLia.PKM.Mobilizer.FileLoading;
using RallaLia.PKM.Mobilizer.Tasks;
using RallaLia.PKM.Mobilizer.UserInterface;
using RallaLia.PKM.Mobilizer.UserInterface.Animations;
using RallaLia.PKM.Mobilizer.UserInterface.Explorers;
using RallaLia.PKM.Mobilizer.UserInterface.FileLoading;
using RallaLia.PKM.Mobilizer.UserInterface.Toolbar;
using RallaLia.PKM.Mobilizer.UserInterface.Tasks;
using RallaLia.PKM.Mobilizer.Links;
using RallaLia.PKM.Mobilizer.API.Flows;


using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.UserInterface.Controls;

using RallaLia.PKM.Flows.Common;
using RallaLia.PKM.Flows.Core;


namespace RallaLia.PKM.Mobilizer
{
	public partial class Mobilizer : System.Windows.Forms.UserControl, IMobilizer
	{
		#region Event Declarations

		/// <summary>
		/// Until a handler is attached, a C# event's backing delegate is null, so code that raises
		/// any of these events has to check for null first.
		/// </summary>
		public event ViewportMouseEventHandler MouseMoveEvent;

		public event ViewportMouseEventHandler MouseDownEvent;

		public event ViewportMouseEventHandler MouseUpEvent;

		/// <summary>
		/// These three events have the same names as the inherited Control.MouseMove, MouseDown and
		/// MouseUp events, so they hide them. A subscriber that holds a Mobilizer-typed reference
		/// binds to these EnhancedMouseEventHandler events, while one that holds a Control-typed
		/// reference binds to the base events.
		/// </summary>
		public event EnhancedMouseEventHandler MouseMove;

		public event EnhancedMouseEventHandler MouseDown;

		public event EnhancedMouseEventHandler MouseUp;

		public event FileChangedHandler FileChanged;

		public event ConfigurationChangedHandler ConfigurationChanged;

		/// <summary>
		/// This event uses the same ConfigurationChangedHandler delegate type as
		/// ConfigurationChanged, so a single handler method can subscribe to both.
		/// </summary>
		public event ConfigurationChangedHandler ConfigurationLoaded;

		public event ConfigurationLoadCanceledHandler ConfigurationLoadCanceled;

		public event ConfigurationLoadCompletedHandler ConfigurationLoadCompleted;

		public event BeforeConfigurationLoadHandler BeforeConfigurationLoad;

		public event FileDownloadCompletedHandler FileDownloadCompleted;

		public event FileDownloadProgressHandler FileDownloadProgress;

		public event UserInteractionModeChangedHandler UserInteractionModeChanged;

		public event RenderQualityChangedHandler RenderQualityChanged;

		public event RenderModeChangedHandler RenderModeChanged;

		/// <summary>
		/// All four animation events share AnimationEventHandler, so one handler method can be
		/// attached to any of them.
		/// </summary>
		public event AnimationEventHandler AnimationPlaybackPaused;

		public event AnimationEventHandler AnimationPlaybackStarted;

		public event AnimationEventHandler AnimationPlaybackStopped;

		public event AnimationEventHandler AnimationTimeChanged;

		#endregion Event Declarations

		#region Private variables

		/// <summary>
		/// System.Timers.Timer raises Elapsed on a thread-pool thread unless its
		/// SynchronizingObject is set. Any handler that touches controls must therefore marshal the
		/// call back to the UI thread.
		/// </summary>
		private System.Timers.Timer m_ScreenTipsTimer;
		private ScreenTipsManager m_ScreenTipsManager;
		private IKnowledgeObjectContext m_KnowledgeObjectContext;
		private object m_EventHubKey;
		private AnimationManager m_AnimationManager;
		/// <summary>
		/// Created at declaration, so the table exists from construction onward. It is a
		/// non-generic Hashtable: values come back as object, and looking up a missing key returns
		/// null.
		/// </summary>
		private Hashtable m_ConfigurationProperties = new Hashtable();
		private IPickedObject m_ClickedObject;
		private HierarchyController m_HierarchyController;
		private LabelController m_LabelController;
		private CalloutController m_CalloutController;
		private AnimationController m_AnimationController;
		private SelectionController m_SelectionController;
		/// <summary>
		/// Being readonly, this can be assigned only in a field initializer or a constructor, so
		/// the reference stays the same for the control's lifetime.
		/// </summary>
		private readonly UserInterfaceController m_ToolsController;
		private TaskController m_TaskController;
		private LinkController m_LinkController;
		private CrossSectionController m_ClippingController;
		private CameraProperties m_ActiveCamera;
		private ConstraintController m_ConstraintController;
		private IFlowController m_FlowController;
		private SnapshotController m_SnapshotController;
		private ToolStrip m_Toolbar;
		private ToolStripButton m_AboutButton;
		private ToolStripComboBox m_AnimationSelector;
		private ToolStripButton m_MoveWorldButton;
		private ToolStripButton m_RotateWorldButton;
		private ToolStripButton m_MovePartsButton;
		private ToolStripButton m_RotatePartsButton;
		private ToolStripButton m_ZoomInButton;
		private ToolStripButton m_ZoomOutButton;
		private ToolStripButton m_SelectAllButton;
		private ToolStripButton m_InvertSelectionButton;
		private ToolStripButton m_SelectAttachedAndConstrainedPartsButton;
		private ToolStripButton m_AttachButton;
		private ToolStripButton m_AttachAllButton;
		private ToolStripDropDownButton m_PartsExplosionToolStripDropDownButton;
		private ToolStripSeparator m_ExclusiveViewButtonLeftSeparator;
		private ToolStripButton m_NormalViewButton;
		private ToolStripButton m_ContextViewButton;
		private ToolStripButton m_LineDrawingViewButton;
		private ToolStripButton m_XRayViewButton;
		private ToolStripSeparator m_ExclusiveViewButtonRightSeparator;
		private ToolStripButton m_PlayButton;
		private ToolStripButton m_PauseButton;
		private ToolStripButton m_StopButton;
		private ToolStripButton m_CrossSectionButton;
		private ToolStripButton m_ResetButton;
		private ToolStripButton m_ReloadButton;
		private ToolStripButton m_ToggleScreentipsButton;
		private ToolStripButton m_SetBackgroundColourButton;
		private ToolStripButton m_HelpButton;
		private ToolStripButton m_CenterPartsButton;
		private ToolStripButton m_RotationToolButton;
		private ToolStripTextBox m_AnimationProgressTextBox;
		private Panel m_ToolbarPanel;
		private Panel m_ContentPanel;
		private TaskManager m_TaskManager;
		private ViewerHost m_Host;
		private MobilizerToolbar m_ToolbarsManager;
		private Cursor m_RotateCursor;
		private Cursor m_MoveCursor;
		private Cursor m_WorldRotateCursor;
		private Cursor m_WorldMoveCursor;
		private bool m_LoadFromLink;
		private bool m_NavigateToPrevious = false;
		private LinksManager m_LinksManager;
		private double m_LastCameraZoom;
		private bool m_ConfigurationSetBeforeFilename;
		private bool m_Disposed;
		/// <summary>
		/// The type is written with its full namespace, so it binds to the AnimationState in
		/// RallaLia.PKM.Mobilizer.Animations.UserInterface rather than to any other AnimationState
		/// reachable through the using directives.
		/// </summary>
		private RallaLia.PKM.Mobilizer.Animations.UserInterface.AnimationState m_AnimationState;
		private ApplicationState m_ApplicationState;
		private ScaleState m_ScaleState;
		private MobilizerFileLoader m_FileLoader;
		private RenderCanvas m_RenderCanvas;
		private NodeContextMenu m_ContextMenu;
		private MobilizerSidePanel m_SidePanel;
		private CrossSectionControl m_CrossSectionPalette;
		private ProgressIndicator m_ProgressBar;
		/// <summary>
		/// The name must be fully qualified because there is no using directive for
		/// RallaLia.PKM.Framework.DataTransport.
		/// </summary>
		private RallaLia.PKM.Framework.DataTransport.PartManager m_PartManager;
		private VisibleSplitter m_PartsBinSplitter;
		private Panel m_WorkspaceContainer;
		private SplitContainer m_AnimationSliderSplitContainer;
		private MobilizerPartsBin m_PartsBins;
		private bool m_AreEventsRegistered;
		private bool m_IsCurrentAnimationInterruptingATask;

		/// <summary>
		/// Unlike m_ScreenTipsTimer, a Windows Forms timer raises Tick on the UI thread's message
		/// loop, so its handler can work with controls directly. It is readonly, so it is assigned
		/// once during construction.
		/// </summary>
		private readonly System.Windows.Forms.Timer m_VisualQualityTimer;

		private bool m_IsManagingVisualQuality;

		private bool m_IsInvalidatingForVisualQuality;

		/// <summary>
		/// Fully qualified because, inside namespace RallaLia.PKM.Mobilizer, the bare name
		/// VisualQuality binds to the RallaLia.PKM.Mobilizer.VisualQuality namespace, not to this
		/// type.
		/// </summary>
		private RallaLia.PKM.Mobilizer.API.VisualQuality m_DesiredQuality;

		/// <summary>
		/// These fields have no access modifier, which makes them private by default as class
		/// members.
		/// </summary>
		CameraRotationControl m_CameraRotationControl;

		AnimationSlider m_AnimationSliderControl;
		/// <summary>
		/// Explicitly initialized to false, which is the same value a bool field would get by
		/// default.
		/// </summary>
		bool m_OriginalCameraRotationControlVisibility = false;

		private TaskBottomBar m_TaskBottomBar;

		private VisibleSplitter m_TaskBottomBarSplitter;

		private PartsExplosionControl m_PartsExplosionControl;

		private bool m_RefreshingAnimations = false;
		private bool m_InOnSelectAnimation = false;
		
		/// <summary>
		/// Readonly, so the container instance is fixed once construction finishes.
		/// </summary>
		private readonly IContainerInstance m_Container;

		private bool m_IsStoppingAndPlayingAnimationDueToLinkedAnimation;

		private bool m_IsCurrentAnimationInLinkedAnimationChain;

		private bool m_InAnimationSelectorSelection;

		private bool m_IsPausingTaskDueToLinkedAnimationPlaying;

		/// <summary>
		/// This reference is null until assigned, so any read has to allow for the null case.
		/// </summary>
		private IKeyFrameDictionary m_CurrentAnimationPreviousToLinkedAnimationChain;
		private bool m_IsCurrentLinkedAnimationScaledByScaleState;
		private bool m_IsCurrentLinkedAnimationAnimateToSnapshot;
		private bool m_DownloadFileDataOnly;
		/// <summary>
		/// A second MobilizerFileLoader, kept in addition to m_FileLoader, so the control can hold
		/// two loader instances at the same time.
		/// </summary>
		private MobilizerFileLoader m_CacheFileLoader;
		private bool m_IsWaitingForStartupCalloutAcknowlegement;
		private bool m_IsReloadingStartupSnapshot;
		#endregion Private variables
	}
}
