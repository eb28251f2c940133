/*
 * Holds the working state for one loaded knowledge object: the active configuration, the render
 * and primary canvases, the cameras, the state flags and the helper managers built for it. The
 * constructor creates the managers and sets up the canvas viewport with a default camera and
 * background. It then registers on the event hub and announces itself with ContextCreated. Most
 * coordination runs through the hub found under EventHubKey: the context raises lock, unlock,
 * modified, refresh and undo events, and listens for selection, guide, transform and state
 * requests. A configuration is installed through SetActiveConfiguration, and its
 * ConfigurationLoaded event then drives the activation sequence in SaveConfigurationData.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.KnowledgeObject.PartClassification;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.Plugins;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Extensibility.Plugins;
using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;
using RallaLia.PKM.Framework.ObjectManagement.CameraManagement;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement;
using RallaLia.PKM.Framework.ObjectManagement.GraphicIndicatorManagement;
using RallaLia.PKM.Framework.ObjectManagement.GuideManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.ProgressBarPopupManagement;
using RallaLia.PKM.Framework.ObjectManagement.StartUpManagement;
using RallaLia.PKM.Framework.Interaction;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.ObjectManagement.FileInfoManagement;
using RallaLia.Extensibility.Events;
using RallaLia.PKM.Framework.ObjectManagement.SecurityManagement;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using NodeModifier = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;

namespace RallaLia.PKM.Framework.ObjectManagement
{
	/// <summary>
	/// <para><c>KnowledgeObjectContext</c> defines the basic state that applications
	/// require when working with 3KO files.
	/// It contains the active configuration, the cameras, HierarchyRoot, and other state information.</para>
	/// 
	/// <para>Each context has its own active configuration, filter and selected nodes.</para>
	/// </summary>
	public class KnowledgeObjectContext : SimpleEventAwareBase, IIdentifiable, IKnowledgeObjectContext
	{
		/// <summary>
		/// Raised from OnConfigurationInitialized after the activation events in
		/// SaveConfigurationData and just before the guide indicator is created. Dispose clears its
		/// subscribers.
		/// </summary>
		public event EventHandler ConfigurationInitialized;
		/// <summary>
		/// Raised by the RenderCanvas setter, and only when a different canvas reference is
		/// assigned.
		/// </summary>
		public event EventHandler RenderCanvasChanged;

		/// <summary>
		/// This event is fired when the CurrentState changes.
		/// </summary>
		public event EventHandler<RallaLia.Extensibility.Events.EventArgs<KnowledgeObjectContextState, KnowledgeObjectContextState>> CurrentStateChanged;
		
		/// <summary>
		/// The view flags, which are kept when an interactive mode is set.
		/// </summary>
		public const KnowledgeObjectContextState ContextStateInteractiveModeMask = 
			KnowledgeObjectContextState.InLineDrawingView |
			KnowledgeObjectContextState.InXRayView |
			KnowledgeObjectContextState.InBreakoutSectionView;

		/// <summary>
		/// All flags except the view flags.
		/// </summary>
		public const KnowledgeObjectContextState ContextStateViewModeMask = ~ContextStateInteractiveModeMask;

		#region MEMBER VARIABLES

		/// <summary>
		/// The constructor replaces it with a new GUID string. The ContextClosed event also carries
		/// it after disposal.
		/// </summary>
		private string m_ID = string.Empty;
		private bool m_ConfigurationLoading = false;

		// base level member variables
		private ICalloutManager m_CalloutManager;
		private IGraphicIndicatorManager m_GraphicIndicatorManager;
		/// <summary>
		/// Created over the render canvas control in the constructor and disposed with the context.
		/// </summary>
		private ProgressBarPopupManager m_ProgressBarPopupManager;
		/// <summary>
		/// Set by GuideChanged events. Whether it is null decides if the guide indicator may be
		/// shown in the CurrentState setter and in OnChangeGuideVisibility.
		/// </summary>
		private IGuide m_ActiveGuide;
		/// <summary>
		/// Replaced by SetActiveConfiguration, which disposes the previous one. It is null until
		/// the first configuration is set, so the properties that read the workspace or hierarchy
		/// fail before then.
		/// </summary>
		private IKnowledgeObjectConfiguration m_ActiveConfiguration;
        private  string m_ActiveConfigurationName = System.String.Empty;
		/// <summary>
		/// The Filter setter pushes it to every camera in m_Cameras. It starts as 0.
		/// </summary>
		private  CameraFilterType m_Filter;
		/// <summary>
		/// Keys are camera ID strings and values are the cameras. The constructor adds the
		/// viewport's active camera.
		/// </summary>
		private SortedList m_Cameras;
		/// <summary>
		/// Bit flags that combine an interaction mode bit with any of the view flags in
		/// ContextStateInteractiveModeMask.
		/// </summary>
		private  KnowledgeObjectContextState m_CurrentState;

		/// <summary>
		/// Mirrors the Modified value of the last ContextModified event addressed to this context.
		/// It is reset to false when events are unregistered.
		/// </summary>
		private bool m_ContextModified = false;
		private bool m_NodeNameChanged = false;

		/// <summary>
		/// Disposed by this context in Dispose, although it is passed in through the constructor.
		/// </summary>
		private ISelectionController m_SelectionController;
		private IPartManager m_PartManager = null;

		/// <summary>
		/// the viewport displaying the geometry
		/// </summary>
		private IRenderCanvas m_RenderCanvas;

		/// <summary>
		/// the viewport displaying the callouts and line drawings
		/// </summary>
		private IRenderCanvas m_PrimaryCanvas;

		/// <summary>
		/// The knowledge object on which this context is concerned. It should be null if 
		/// there is no file and the whole application data becomes invalid when the 
		/// object is replaced. In such a case the context should be an empty context unless a new file is loaded. KnowledgeObjectFile is not maintained here. Neither does this know anything about
		/// containment.
		/// </summary>
		IKnowledgeObject m_KnowledgeObject = null;

		/// <summary>
		/// Guards Dispose so that its body runs only once.
		/// </summary>
		private bool m_Disposed;

		/// <summary>
		/// These static initializers go through the N3DFactory property, which creates its factory
		/// on first use.
		/// </summary>
		static IPoint3D m_DefaultCameraLocation = N3DFactory.PrimitivesFactory.CreatePoint3D(0,0,-10000);
		static IColor m_DefaultBackgroundColor = N3DFactory.PrimitivesFactory.CreateColor(45,50,55);

		/// <summary>
		/// Created on the first read of N3DFactory. No setter exists in this class.
		/// </summary>
		private static I3DFactory m_N3DFactory;

		IConstraintManager m_ConstraintManager;

		/// <summary>
		/// Either the host passed to the constructor or a PluginHost built over this context.
		/// Dispose drops it without disposing it.
		/// </summary>
		IHost m_Host = null;

        /// <summary>
        /// Set through the internal IsActive setter, which raises ContextActivated when the value
        /// is true.
        /// </summary>
        private bool m_Active = false;

		IInteractionController m_InteractionController;

		Hashtable m_ConfigurationsList = null;

		/// <summary>
		/// True if this is in read only animation mode.
		/// </summary>
		private bool m_IsAnimationDataReadOnly = false;

		SecurityInfo m_SecurityInfo = null;
		FileInfoManagement.FileInfo.About3koInfo m_AboutInfo = null;

		#endregion

		#region Public Properties

		/// <summary>
		/// Reflects the last GuideChanged event. It is null until one arrives.
		/// </summary>
		public IGuide ActiveGuide
		{
			get { return m_ActiveGuide; }
		}

		/// <summary>
		/// <para>ActiveConfiguration is the configuration of the 3D-world that is currently being
		/// displayed.</para>
		/// </summary>
		/// <value></value>
		public IKnowledgeObjectConfiguration ActiveConfiguration
		{
			get { return m_ActiveConfiguration; }
		}

		/// <summary>
		/// KnowledgeObjectHierarchyRoot
		/// </summary>
		/// <value></value>
		public IHierarchyBranchNode HierarchyRoot
		{
			// Goes through ActiveConfiguration, so it needs an active configuration. Every
			// hierarchy query in this class uses it.
			get { return ActiveConfiguration.HierarchyDataManager.HierarchyRoot; }
		}

		public string ID
		{
			get { return m_ID; }
		}

		public RallaLia.Extensibility.KnowledgeObject.IViewport ActiveViewport
		{
			// Reads through m_RenderCanvas, which the RenderCanvas setter can swap.
			// PrimaryViewport stays on the canvas given to the constructor.
			get { return m_RenderCanvas.ActiveViewport; }
		}

		public RallaLia.Extensibility.KnowledgeObject.IViewport PrimaryViewport
		{
			get { return m_PrimaryCanvas.ActiveViewport; }
		}

		public bool IsPrimaryViewportActive
		{
			get
			{
				// Both canvases start as the same object, so the result stays true until
				// RenderCanvas is replaced by a canvas whose active viewport is a different
				// object. If either canvas is disposed, the getter returns false without reading
				// its viewport.
				Precondition.ObjectNotNull(m_PrimaryCanvas, "m_PrimaryCanvas");
				Precondition.ObjectNotNull(m_RenderCanvas, "m_RenderCanvas");

				if(m_PrimaryCanvas.IsDisposed || m_RenderCanvas.IsDisposed)
				{
					return false;
				}

				return object.ReferenceEquals(this.PrimaryViewport, this.ActiveViewport);
			}
		}

		public IDisplayContext PrimaryDisplay
		{
			get { return m_PrimaryCanvas.Display; }
		}

		public IDisplayContext Display
		{
			get { return m_RenderCanvas.Display; }
		}

		public IRenderCanvas RenderCanvas
		{
			get{ return m_RenderCanvas; }
			set 
			{
				// A same-reference assignment is ignored, so RenderCanvasChanged fires only on a
				// real change. PrimaryCanvas is never touched here.
				if(!object.ReferenceEquals(m_RenderCanvas, value))
				{
					m_RenderCanvas = value;
					OnRenderCanvasChanged();
				}
			}
		}

		public IRenderCanvas PrimaryCanvas
		{
			get{ return m_PrimaryCanvas; }
		}

		public IPartManager PartManager
		{
			get{ return m_PartManager; }
		}

		/// <summary>
		/// <para>This is simply a convenience property to get at the PartClassifications in the
		/// workspace of the active configuration.</para>
		/// </summary>
		public IPartClassifications PartClassifications
		{
			// Requires an active configuration, as do the three attachment properties below.
			get { return m_ActiveConfiguration.Workspace.PartClassifications; }
		}

		public IAttachRelationships AttachRelationships
		{
			get { return m_ActiveConfiguration.Workspace.AttachRelationships; }
		}

		public IActiveAttachments ActiveAttachments
		{
			get { return m_ActiveConfiguration.Workspace.ActiveAttachments; }
		}

		public IPrimaryAttachRelationships PrimaryAttachRelationships
		{
			get { return m_ActiveConfiguration.Workspace.PrimaryAttachRelationships; }
		}

		public ICalloutManager CalloutManager
		{
			get { return m_CalloutManager; }
		}

		public IGraphicIndicatorManager GraphicIndicatorManager
		{
			get { return m_GraphicIndicatorManager; }
		}

		public ProgressBarPopupManager ProgressBarPopupManager
		{
			get { return m_ProgressBarPopupManager; }
		}

		#region States

		public bool IsInNormalView
		{
			// True when none of the three view flags is set, whatever mode bit is present.
			// Example: InRotationMode alone gives true, while InRotationMode together with
			// InXRayView gives false.
			get { return ((this.CurrentState & KnowledgeObjectContext.ContextStateInteractiveModeMask) == 0); }
		}

		public bool IsInContextView
		{
			get { return (CurrentState & KnowledgeObjectContextState.InBreakoutSectionView) != 0; }
		}

		public bool IsInXRayView
		{
			get { return (CurrentState & KnowledgeObjectContextState.InXRayView) != 0; }
		}

		public bool IsInLineDrawingView
		{
			get { return (CurrentState & KnowledgeObjectContextState.InLineDrawingView) != 0; }
		}

		public bool IsManipulationMode
		{
			// Each mode property tests a single bit of m_CurrentState. Several can be true at once
			// if a state with more than one mode bit is assigned directly through CurrentState.
			get { return (m_CurrentState & KnowledgeObjectContextState.InManipulationMode) != 0;}
		}

		public bool IsRotationMode
		{
			get { return (m_CurrentState & KnowledgeObjectContextState.InRotationMode) != 0;}
		}

		public bool IsScalingMode
		{
			get { return (m_CurrentState & KnowledgeObjectContextState.InScalingMode) != 0;}
		}

		public bool IsAnimationMode
		{
			get { return (m_CurrentState & KnowledgeObjectContextState.InAnimationMode) != 0; }
		}

		public bool IsCrossSectionMode
		{
			get { return (m_CurrentState & KnowledgeObjectContextState.InCrossSectionMode) != 0;}
		}

		public bool IsCalloutManipulationMode
		{
			get { return (m_CurrentState & KnowledgeObjectContextState.InCalloutManipulationMode) != 0; }
		}

		public bool Is2DLineDrawingMode
		{
			get { return (m_CurrentState & KnowledgeObjectContextState.In2DLineDrawingMode) != 0;}
		}

		public bool IsDrawingMode
		{
			get { return (m_CurrentState & KnowledgeObjectContextState.InDrawMode) != 0; }
		}

		public bool IsMoveCameraMode
		{
			get { return (m_CurrentState & KnowledgeObjectContextState.InMoveCameraMode) != 0;}
		}

		public bool IsRotateCameraMode
		{
			get { return (m_CurrentState & KnowledgeObjectContextState.InRotateCameraMode) != 0;}
		}

		public bool IsFlowManipulationMode
		{
			get { return (m_CurrentState & KnowledgeObjectContextState.InFlowManipulationMode) != 0; }
		}

		#endregion

		/// <summary>
		///  Client publicly defined in terms of the RenderViewport
		/// </summary>
		/// <value></value>
		public IClient Client
		{
			// Reads the client of the current render canvas. GetAvailableAction and
			// ChangeVisibility use this client for picking.
			get { return m_RenderCanvas.Client; }
		}

		public IKnowledgeObject KnowledgeObject
		{
			get { return m_KnowledgeObject; }
			set { m_KnowledgeObject = value;}
		}

		/// <summary>
		/// Gets the assigned filter object to the context.
		/// </summary>
		public CameraFilterType Filter
		{
			get { return m_Filter; }
			set 
			{
				// A changed value is pushed to every registered camera. Each entry in m_Cameras
				// must be a Camera, or the cast in the loop throws.
				if (m_Filter != value) 
				{
					foreach(Camera eachCamera in m_Cameras.Values) 
					{
						eachCamera.Filter = value;
					}
					m_Filter = value;
				}
			}
		}

		public ISelectionController SelectionController 
		{
			get { return m_SelectionController; }
		}

		public SortedList Cameras
		{
			// Exposes the live list, so callers who change it affect the Filter setter and camera
			// ID allocation.
			get { return m_Cameras; }
		}

		public KnowledgeObjectContextState CurrentState
		{
			get { return m_CurrentState; }
			set 
			{
				// The setter runs even when the value equals the current state, so every
				// assignment fires all the notifications below. Order: ContextStateChanging while
				// the old state is still stored, then guide indicator visibility, then the store,
				// then under a display lock the CurrentStateChanged event with old and new values
				// and the hub ContextStateChanged event.
				EventHub hub = EventHubController.Instance[EventHubKey];

				KnowledgeObjectContextState oldState = m_CurrentState;

				if(hub != null)
				{
					// fire ContextStateChanging event
					ContextStateChanging.Arguments arguments = new ContextStateChanging.Arguments(new ContextStateChanging.Arguments.Values(this, value, oldState));
					hub.Events[typeof(ContextStateChanging)].Invoke(this, arguments);
				}
                
				// The guide indicator is hidden in X-ray view, while the active configuration's
				// animation player is playing, or when there is no active guide. Otherwise it is
				// shown. Example: moving to a state with InXRayView hides it even when a guide is
				// active.
				bool showGuideIndicator = true;
                				
				if ((value & KnowledgeObjectContextState.InXRayView) == KnowledgeObjectContextState.InXRayView 
					|| (m_ActiveConfiguration != null && m_ActiveConfiguration.AnimationManager.Player != null 
					&& m_ActiveConfiguration.AnimationManager.Player.CurrentState == PlayerState.Playing))
				{
					showGuideIndicator = false;
				}
				// there is no selected part, don't display the ruler
				else if (m_ActiveGuide == null)
				{
					showGuideIndicator = false;
				}

				if(this.m_ActiveConfiguration!= null && m_ActiveConfiguration.GuideIndicator != null)
				{
					m_ActiveConfiguration.GuideIndicator.Visible = showGuideIndicator;
				}
                
				m_CurrentState = value;

				// light weight data transition
				FireLockDisplayEvent();

				if (this.CurrentStateChanged != null)
				{
					this.CurrentStateChanged(this, new RallaLia.Extensibility.Events.EventArgs<KnowledgeObjectContextState, KnowledgeObjectContextState>(oldState, value));
				}

				if(hub != null)
				{
					// fire ContextStateChanged event
					ContextStateChanged.Arguments arguments = new ContextStateChanged.Arguments(new ContextStateChanged.Arguments.Values(this, value, oldState));
					hub.Events[typeof(ContextStateChanged)].Invoke(this, arguments);
				}

				FireUnlockDisplayEvent();
			}
		}

		public bool ContextModified
		{
			get{ return m_ContextModified;}
		}

		public bool ConfigurationLoading
		{
			get { return this.m_ConfigurationLoading; }
			set { m_ConfigurationLoading = value; }
		}

		public bool NodeNameChanged
		{
			get { return this.m_NodeNameChanged; }
			set { m_NodeNameChanged = value; }
		}

		I3DFactory IKnowledgeObjectContext.N3DFactory
		{
			get { return KnowledgeObjectContext.N3DFactory; }
		}

		public static I3DFactory N3DFactory
		{
			get 
			{
				// The factory is created on first access and reused afterwards. It forwards to the
				// static RallaLia.PKM.N3DServices factories.
				if( m_N3DFactory == null )
				{
					m_N3DFactory = new TemporaryN3DFactory();	
				}
				Invariant.ObjectNotNull(m_N3DFactory, "m_Pixel3Factory");
				return m_N3DFactory; 
			}
		}

		public static IColor DefaultBackgroundColor
		{
			get { return m_DefaultBackgroundColor; }
		}

		public IConstraintManager ConstraintManager
		{
			get{ return m_ConstraintManager;}
		}

		public IHost Host
		{
			get { return m_Host; }
		}

		public bool IsActive
        {
			get { return m_Active; }
			internal set 
			{ 
				m_Active = value; 

				// Only activation raises an event, and a hub must exist for the key, as the
				// invariant checks. Setting false only clears the flag.
				if(value == true)
				{
				    // There is some functionality that needs to know which context is active, as such
                    // this notification needs to happen.
					EventHub hub = EventHubController.Instance[this.EventHubKey];
					Invariant.ObjectNotNull(hub, "hub");
					hub.Events[typeof(ContextActivated)].Invoke(this, new ContextActivated.Arguments(new ContextActivated.Arguments.Values(this, null)));
				}
			}
        }

		/// <summary>
		/// The dictionary of configurations in this context.
		/// Key is the configuration id.
		/// </summary>
		public Hashtable ConfigurationsList
		{
			get{return this.m_ConfigurationsList;}
			set{this.m_ConfigurationsList = value;}
		}

		/// <summary>
		/// True if this is in read only animation mode.
		/// </summary>
		public bool IsAnimationDataReadOnly
		{
			// Fixed by the constructor argument. There is no setter.
			get { return this.m_IsAnimationDataReadOnly; }
		}

		public SecurityInfo SecurityInformation
		{
			get { return this.m_SecurityInfo; }
			set { this.m_SecurityInfo = value; }
		}

		public FileInfoManagement.FileInfo.About3koInfo AboutInformation
		{
			get { return this.m_AboutInfo; }
			set { this.m_AboutInfo = value; }
		}

		#endregion

		// This is used to read the saved scene state
		static readonly string ActiveCameraNodePath = "//*[local-name()='ActiveView'][1]/*[local-name()='ViewNode'][1]";
		/// <summary>
		/// Selects the first Background element in any namespace that carries an IsImageBackground
		/// attribute. The camera path above likewise takes the first ViewNode of the first
		/// ActiveView, matched by local name.
		/// </summary>
		static readonly string BackgroundPath = "//*[local-name()='Background' and @IsImageBackground][1]"; // not to be confused with //*[local-()='Backgrounds']
		/// <summary>
		/// SetInitialImage reads these attribute names from those two nodes, each with an empty
		/// namespace URI.
		/// </summary>
		static readonly string Longitude = "Longitude";
		static readonly string Latitude = "Latitude";
		static readonly string Rotation = "Rotation";
		static readonly string Zoom = "Zoom";
		static readonly string TargetX = "TargetX";
		static readonly string TargetY = "TargetY";
		static readonly string TargetZ = "TargetZ";
		static readonly string IsImageBackground = "IsImageBackground";
		static readonly string Alpha = "alpha";
		static readonly string Red = "red";
		static readonly string Green = "green";
		static readonly string Blue = "blue";

		#region CONSTRUCTION AND INITIALIZATION

		/// <summary>
		/// <para><c>KnowledgeObjectContext</c> initializes the context and associates it
		/// with the given render canvas.
		/// </para>
		/// </summary>
		/// <param name="canvas"></param>
		public KnowledgeObjectContext(RenderCanvas canvas, IPartManager partManager, ISelectionController selectionController, 
			object eventHubKey, IHost contextHost, IKnowledgeObject knowledgeObject, bool isAnimationDataReadOnly, bool isCalloutDataReadOnly) 
			: this(canvas, partManager, selectionController, new InteractionController(canvas.ExplicitGroupedPartsSelectionEnabled, eventHubKey), 
				new PartCollider(eventHubKey), eventHubKey, contextHost, knowledgeObject, isAnimationDataReadOnly, isCalloutDataReadOnly)
		{
			
		}

		/// <summary>
		/// Both constructors arrive here, and the shorter one supplies a new InteractionController
		/// and PartCollider bound to the same event hub key. The interaction controller must be the
		/// concrete InteractionController type, because its Initialize(this) is called once the
		/// canvas viewport is set up.
		/// </summary>
		public KnowledgeObjectContext(RenderCanvas canvas, IPartManager partManager, ISelectionController selectionController, IInteractionController interactionController, PartCollider collider,
		object eventHubKey, IHost contextHost, IKnowledgeObject knowledgeObject, bool isAnimationDataReadOnly, bool isCalloutDataReadOnly)
		{
			Precondition.ArgumentNotNull(canvas, "canvas");
			Precondition.ArgumentNotNull(selectionController, "selectionController");
			Precondition.ArgumentNotNull(partManager, "partManager");
			Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");
			Precondition.Check(interactionController is InteractionController, "invalid interaction controller");
			
			// The display lock is taken only if the base class already has an event hub key at
			// this point. The finally block releases it under the same condition, so lock and
			// unlock stay paired even when construction throws.
			bool fireUnlockDisplayEvent = this.EventHubKey != null;

			try
			{
				if(fireUnlockDisplayEvent)
				{
					FireLockDisplayEvent();
				}

				m_ID = Guid.NewGuid().ToString();
        
				m_Filter = 0;
				m_SelectionController = selectionController;
				m_InteractionController = interactionController;
				m_PartManager = partManager;

				// The field is set before the property assignment below, so the setter sees
				// InManipulationMode as the old state rather than zero.
				m_CurrentState = KnowledgeObjectContextState.InManipulationMode;
				m_Cameras = new SortedList();

				m_ActiveConfigurationName = System.String.Empty;

				m_CalloutManager = new CalloutManager(this, isCalloutDataReadOnly);
				
				m_ConstraintManager = new ConstraintManager(eventHubKey, this, collider);

				// Goes through the setter, so state change events fire during construction. No
				// configuration is active yet, so the guide indicator step is skipped.
				this.CurrentState = KnowledgeObjectContextState.InManipulationMode;

				m_Host = contextHost == null ? new PluginHost(this) : contextHost;

				m_KnowledgeObject = knowledgeObject;

				m_IsAnimationDataReadOnly = isAnimationDataReadOnly;

				Invariant.Check(canvas != null, "Canvas is not control");
				// Both canvas fields start as the same canvas. The RenderCanvas setter can later
				// replace the render canvas but never the primary one.
				m_RenderCanvas = canvas;
				m_PrimaryCanvas = canvas;
				Invariant.Check(m_RenderCanvas is Control, "Canvas is not a forms control");
				// The progress popup and drag and drop attach to the canvas as a Windows Forms
				// control, which the invariant just above requires.
				m_ProgressBarPopupManager = new ProgressBarPopupManager(m_RenderCanvas as Control);
				(m_RenderCanvas as Control).AllowDrop = true;
				// Must run before ActiveViewport is read, since the viewport comes from the
				// initialized canvas.
				m_RenderCanvas.InitializeViewport(this, m_SelectionController, m_InteractionController, eventHubKey);
			
				// Copies the static default colour component by component into a System.Drawing
				// colour.
				ActiveViewport.SetNewColorBackGround(System.Drawing.Color.FromArgb(m_DefaultBackgroundColor.Alpha, m_DefaultBackgroundColor.Red, m_DefaultBackgroundColor.Green, m_DefaultBackgroundColor.Blue ));

				//Locate Camera
				ActiveViewport.ActiveCamera.Filter = m_Filter;
				// Places the default camera at (0, 0, -10000), with the origin and (0, 1, 0) as
				// the other two points.
				ActiveViewport.ActiveCamera.SetPosition(m_DefaultCameraLocation, N3DFactory.PrimitivesFactory.CreatePoint3D(0,0,0), N3DFactory.PrimitivesFactory.CreatePoint3D(0,1,0));

				//Cameras For context
				if ((ActiveViewport.ActiveCamera.ID == null) || (ActiveViewport.ActiveCamera.ID.Length == 0))
				{
					int tempID = Cameras.Count;
					while (this.m_Cameras.Contains(tempID.ToString()))
						tempID++;
					ActiveViewport.ActiveCamera.ID = tempID.ToString();
				}
				m_Cameras.Add(ActiveViewport.ActiveCamera.ID, ActiveViewport.ActiveCamera);

				m_GraphicIndicatorManager = new GraphicIndicatorManager(this, eventHubKey);

				//Initialize interaction controller
				(m_RenderCanvas.CurrentInteractionController as InteractionController).Initialize(this);

				// Registration sets up the hub listeners in OnRegisterEvents and cascades to the
				// callout manager and canvas. ContextCreated is raised only after it.
				this.RegisterForEventNotification(eventHubKey);

				this.NotifyContextCreation();
			}
			finally
			{
				if(fireUnlockDisplayEvent)
				{
					this.FireUnlockDisplayEvent();
				}
			}
		}

		#endregion

		#region PUBLIC INTERFACE

		// Change state method
		public void SetNormalViewMode()
		{
			// Keeps every bit outside the three view flags, so the interaction mode survives.
			// Example: InRotationMode | InXRayView becomes InRotationMode.
			CurrentState = CurrentState & ContextStateViewModeMask; // not in xray view, not in line drawing mode, not in breakout section view
		}

		public void SetContextViewMode()
		{
			// Clears X-ray and sets the breakout section flag. A line drawing flag that is already
			// set is kept.
			CurrentState = (CurrentState & ~KnowledgeObjectContextState.InXRayView) | KnowledgeObjectContextState.InBreakoutSectionView;
		}

		public void SetXRayViewMode()
		{
			// Clears all three view flags before setting X-ray, so X-ray becomes the only view
			// flag while the mode bits stay.
			CurrentState = (CurrentState & ContextStateViewModeMask) | KnowledgeObjectContextState.InXRayView;
		}
 
		public void SetLineDrawingMode()
		{
			// Clears X-ray and adds line drawing. The breakout section flag stays as it was.
			CurrentState = (CurrentState & ~KnowledgeObjectContextState.InXRayView) | KnowledgeObjectContextState.InLineDrawingView;
		}

		public void SetManipulationMode()
		{
			// The mode setters keep only the view flags and add one mode bit, which replaces the
			// previous mode. Example: InRotationMode | InXRayView becomes InManipulationMode |
			// InXRayView.
			CurrentState = (CurrentState & ContextStateInteractiveModeMask) | KnowledgeObjectContextState.InManipulationMode;
		}

		public void SetRotationMode()
		{
			CurrentState = (CurrentState & ContextStateInteractiveModeMask) | KnowledgeObjectContextState.InRotationMode;
		}

		public void SetScalingMode()
		{
			CurrentState = (CurrentState & ContextStateInteractiveModeMask) | KnowledgeObjectContextState.InScalingMode;
		}

		public void SetAnimationMode()
		{
			CurrentState = (CurrentState & ContextStateInteractiveModeMask) | KnowledgeObjectContextState.InAnimationMode;
		}
 
		public void SetCrossSectionMode()
		{
			CurrentState = (CurrentState & ContextStateInteractiveModeMask) | KnowledgeObjectContextState.InCrossSectionMode;
		}

		public void SetCalloutManipulationMode()
		{
			CurrentState = (CurrentState & ContextStateInteractiveModeMask) | KnowledgeObjectContextState.InCalloutManipulationMode;
		}
 
		public void Set2DLineDrawingMode()
		{
			CurrentState = (CurrentState & ContextStateInteractiveModeMask) | KnowledgeObjectContextState.In2DLineDrawingMode;
		}

		public void SetDrawingMode()
		{
			CurrentState = (CurrentState & ContextStateInteractiveModeMask) | KnowledgeObjectContextState.InDrawMode;
		}

		public void SetMoveCameraMode()
		{
			CurrentState = (CurrentState & ContextStateInteractiveModeMask) | KnowledgeObjectContextState.InMoveCameraMode;
		}

		public void SetRotateCameraMode()
		{
			CurrentState = (CurrentState & ContextStateInteractiveModeMask) | KnowledgeObjectContextState.InRotateCameraMode;
		}

		public void MakeVisible()
		{
			// Works on the selected nodes through ChangeVisibility(bool).
			ChangeVisibility(true);
		}

		/// <summary>
		/// This overload changes only the part under the given client point.
		/// </summary>
		public void MakeVisible(Point point)
		{
			ChangeVisibility(point, true);
		}

		public void MakeVisible(IHierarchyPartNode node)
		{
			// Changes the node directly, with no display lock and no suspension of handling. It
			// then marks the context modified and refreshes the user interface.
			node.Visible = true;
			FireContextModifiedEvent(true);
			FireRefreshUserInterfaceEvent();
		}
 
		public void MakeInvisible()
		{
			ChangeVisibility(false);
		}
 
		public void MakeInvisible(Point point)
		{
			ChangeVisibility(point, false);
		}

		public void MakeInvisible(IHierarchyPartNode node)
		{
			node.Visible = false;
			FireContextModifiedEvent(true);
			FireRefreshUserInterfaceEvent();
		}

		public void ToggleVisible()
		{
			// Toggles the selection as a whole. If any selected node is visible, all become
			// invisible; only when none is visible are they shown. Example: three selected nodes
			// with one visible give visible = false.
			IHierarchyNodeCollection parts = this.HierarchyRoot.Collect(NodeCollector.Selector.SelectedNodes);
			bool visible = !parts.TrueForAny(HierarchyNodeBase.IsNodeVisible);
			ChangeVisibility(visible);
		}

		public StringCollection SelectedNodesIDList()
		{
			// Returns the IDs of the selected nodes, in collection order.
			return IDList(this.HierarchyRoot.Collect(NodeCollector.Selector.SelectedNodes).Values);
		}

		public StringCollection AllNodesIDList()
		{
			// Includes only the root's descendants, not the root itself.
			return IDList(this.HierarchyRoot.Collect(NodeCollector.Selector.DescendantNodesOnly).Values);
		}

		public void RefreshSelectedNodes(StringCollection IDList)
		{
			// Replaces the whole selection inside one Begin/End update. Everything is deselected
			// first, then nodes are looked up by ID among all nodes. Unknown IDs are skipped, and
			// an empty list leaves nothing selected.
			this.m_SelectionController.BeginSelectionUpdate();

			this.HierarchyRoot.Apply(NodeModifier.Modifier.DeselectNodes);
			IHierarchyNodeCollection hierachicalNodes = this.HierarchyRoot.Collect(NodeCollector.Selector.AllNodes);

			IHierarchyNode node;

			foreach(string key in IDList)
			{
				node = hierachicalNodes.GetByKey(key);

				if(node != null)
				{
					node.Selected = true;
				}
			}

			this.m_SelectionController.EndSelectionUpdate();
		}

		public void RedoImport(string filename)
		{
			// Points the render viewport back at the scene of the active configuration's
			// workspace.
			this.ActiveViewport.RenderViewport.RenderScene = this.m_ActiveConfiguration.Workspace.Pixel3Scene;
		}

		public void Import(string filename)
		{
			try
			{
				// The display stays locked across the undo bracket. The before notification
				// carries no payload, while the after notification carries the file name.
				FireLockDisplayEvent();

				this.NotifyBeforeAction(UndoRedoType.ImportAction, new UndoableActionArgs(this, null));
				
				RedoImport(filename);
				
				this.NotifyAfterAction(UndoRedoType.ImportAction, new UndoableActionArgs(this, new object[] {filename}));
			}
			finally
			{
				FireUnlockDisplayEvent();
			}
		}
 
		// lookup all actions enabled depending on current state
		public Hashtable GetAvailableAction(Point point)
		{
			// Builds a set whose keys and values are the same action. Each flag check adds its
			// action when that mode or view bit is set.
			Hashtable actionList = new Hashtable();
			if ((this.m_CurrentState & KnowledgeObjectContextState.InManipulationMode) == KnowledgeObjectContextState.InManipulationMode)
			{
				actionList.Add(Action.actionManipulate, Action.actionManipulate);
			}
			if ((this.m_CurrentState & KnowledgeObjectContextState.InRotationMode) == KnowledgeObjectContextState.InRotationMode)
			{
				actionList.Add(Action.actionRotate, Action.actionRotate);
			}
			if ((this.m_CurrentState & KnowledgeObjectContextState.InScalingMode) == KnowledgeObjectContextState.InScalingMode)
			{
				actionList.Add(Action.actionScale, Action.actionScale);
			}
			if ((this.m_CurrentState & KnowledgeObjectContextState.InBreakoutSectionView) == KnowledgeObjectContextState.InBreakoutSectionView)
			{
				actionList.Add(Action.actionStopShowPart, Action.actionStopShowPart);
			}
			if ((this.m_CurrentState & KnowledgeObjectContextState.InDrawMode) == KnowledgeObjectContextState.InDrawMode)
			{
				actionList.Add(Action.actionDraw, Action.actionDraw);
			}
			// Part-specific actions need the state to equal one of the three modes exactly, with
			// no view flag. Example: InManipulationMode | InXRayView adds actionManipulate but
			// does no picking.
			if ((this.m_CurrentState == KnowledgeObjectContextState.InManipulationMode) || (this.m_CurrentState == KnowledgeObjectContextState.InRotationMode)
				|| (this.m_CurrentState == KnowledgeObjectContextState.InScalingMode))
			{
				IPickedObject pickedObject = N3DFactory.WorkspaceFactory.CreatePickedObject(this.Client, point.X, point.Y);
				// The pick must hit a voxel or polyline that is not the guide indicator itself, so
				// an active configuration with a guide indicator is needed. Delete and callout
				// actions are added for any such pick. The others need a hierarchy node with the
				// picked ID, and its visibility and attach state choose among them.
				if (pickedObject.PointsToAVoxel() || pickedObject.PointsToAPolyline())
				{
					if (pickedObject.VPC != m_ActiveConfiguration.GuideIndicator.VPC)
					{
							actionList.Add(Action.actionDeletePart, Action.actionDeletePart);
							actionList.Add(Action.actionShowHidePartCallouts, Action.actionShowHidePartCallouts);
							IHierarchyNode node = m_ActiveConfiguration.HierarchyDataManager.FindNode(pickedObject.VPC.Id); 
							if (node != null)
							{
								actionList.Add(Action.actionShowPart, Action.actionShowPart);
								if (node.Visible)
								{
									actionList.Add(Action.actionMakeInvisible, Action.actionMakeInvisible);
								}
								else
								{
									actionList.Add(Action.actionMakeVisible, Action.actionMakeVisible);
								}
								if (!node.Attached)
								{
									actionList.Add(Action.actionAttach, Action.actionAttach);
								}
							}
					}
				}
			}
			return actionList;
		}

		/// <summary>
		/// Resets the rendered scene to the scene of the active configuration.
		/// </summary>
		public void UnloadFile(string filename)
		{
			try
			{
				FireLockDisplayEvent();
				// Resets the scene the same way RedoImport does, but inside a display lock.
				this.ActiveViewport.RenderViewport.RenderScene = this.m_ActiveConfiguration.Workspace.Pixel3Scene;
			}
			finally
			{
				FireUnlockDisplayEvent();
			}
		}

		/// <summary>
		/// Sets the given part as base part of this context if necessary. 
		/// </summary>
		/// <param name="newBasePart"></param>
		public void SetBasePart(IWorkspaceObject newBasePart)
		{
			// Does nothing when the current base part is already the given object. Otherwise it
			// moves the old base part under the new one through the primary attach relationships
			// and clears the new part's snap node, so the new part must be an IPart.
			IWorkspaceObject oldBasePart = GetBasePart();

			if (object.ReferenceEquals(newBasePart, oldBasePart) == false)
			{
                PrimaryAttachRelationships.MovePartToNewParent(oldBasePart, newBasePart);
                (newBasePart as IPart).SetSnapToNodeToNull();
			}
		}

		/// <summary>
		/// Returns the part that can be considered as base part of this context. 
		/// </summary>
		public IWorkspaceObject GetBasePart()
		{
			// Takes the first collected part node and climbs primary attach relationships from
			// child to parent until it reaches a part with no parent relationship. Example: if A
			// is attached to B and B to C, starting at A gives C. A single part, or a first part
			// with no primary parent, is returned as is. The hierarchy must contain at least one
			// part.
			ArrayList parts = new ArrayList(this.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes).Values);
			Invariant.Check(parts.Count > 0, "there must be at least one part in the hierarchy");

			IHierarchyPartNode firstPart = parts[0] as IHierarchyPartNode;

			if (parts.Count == 1)
			{
				return firstPart.Part;
			}

			IAttachRelationship ar = PrimaryAttachRelationships.GetPrimaryRelationshipByChild(firstPart.Part);
			if(ar == null)
			{
				return firstPart.Part;
			}
			
			IWorkspaceObject basePart = ar.Parent;
			while(ar != null)
			{
				ar = PrimaryAttachRelationships.GetPrimaryRelationshipByChild(basePart);
				if(ar != null)
				{
					basePart = ar.Parent;
				}
			}

			return basePart;
		}

		#region IEventAware STUFF
		/// <summary>
		/// Registers the context as a listener for events.
		/// </summary>
		/// <param name="eventHubKey"></param>
		public override void RegisterForEventNotification(object eventHubKey)
		{
			// The base registration runs first. Then the active configuration, callout manager and
			// render canvas register on the same key when present, and each must implement
			// IEventAware.
			base.RegisterForEventNotification(eventHubKey);		

			if(m_ActiveConfiguration != null)
			{
				Invariant.Check(m_ActiveConfiguration is IEventAware, "Object not IEventAware");
				(m_ActiveConfiguration as IEventAware).RegisterForEventNotification(eventHubKey);
			}

			if(m_CalloutManager != null)
			{
				Invariant.Check(m_CalloutManager is IEventAware, "Object not IEventAware");
				(m_CalloutManager as IEventAware).RegisterForEventNotification(eventHubKey);
			}
            
			if(m_RenderCanvas != null)
			{
				Invariant.Check(m_RenderCanvas is IEventAware, "Object not IEventAware");
				(m_RenderCanvas as IEventAware).RegisterForEventNotification(eventHubKey);
			}
		}

		/// <summary>
		/// Undo event notification
		/// </summary>
		/// <param name="eventHubKey"></param>
		public override void UnregisterForEventNotification(object eventHubKey)
		{
			// Mirrors registration for the configuration and the callout manager only. The render
			// canvas is not unregistered here.
			base.UnregisterForEventNotification(eventHubKey);

			if(m_ActiveConfiguration != null)
			{
				Invariant.Check(m_ActiveConfiguration is IEventAware, "Object not IEventAware");
				(m_ActiveConfiguration as IEventAware).UnregisterForEventNotification(eventHubKey);
			}

			if(m_CalloutManager != null)
			{
				Invariant.Check(m_CalloutManager is IEventAware, "Object not IEventAware");
				(m_CalloutManager as IEventAware).UnregisterForEventNotification(eventHubKey);
			}
		}
		#endregion

		#endregion

		#region EVENTS

		protected override void OnRegisterEvents(EventHub eventHub)
		{
			// Twelve hub events are handled. ConfigurationLoaded drives SaveConfigurationData,
			// which activates a newly set configuration.
			base.OnRegisterEvents(eventHub);
			eventHub.RegisterAsListenerForEvent(typeof(ConfigurationLoaded), new ConfigurationLoaded.Delegate(SaveConfigurationData));
			eventHub.RegisterAsListenerForEvent(typeof(SelectNodes), new SelectNodes.Delegate(SelectNodesHandler));
			eventHub.RegisterAsListenerForEvent(typeof(GuideChanged), new GuideChanged.Delegate(OnGuideChanged));
			eventHub.RegisterAsListenerForEvent(typeof(ChangeGuideVisibility), new ChangeGuideVisibility.Delegate(OnChangeGuideVisibility));
			eventHub.RegisterAsListenerForEvent(typeof(DisplacementChanged), new DisplacementChanged.Delegate(OnDisplacementChanged));
			eventHub.RegisterAsListenerForEvent(typeof(RotationChanged), new RotationChanged.Delegate(OnRotationChanged));			
			eventHub.RegisterAsListenerForEvent(typeof(GuideModified), new GuideModified.Delegate(OnGuideModified));
			eventHub.RegisterAsListenerForEvent(typeof(UpdatingDisplay), new UpdatingDisplay.Delegate(OnUpdatingDisplay));
			eventHub.RegisterAsListenerForEvent(typeof(ChangeKnowledgeObjectState), new ChangeKnowledgeObjectState.Delegate(ChangeKnowledgeObjectStateHandler));
			eventHub.RegisterAsListenerForEvent(typeof(ContextModified), new ContextModified.Delegate(OnContextModified));
			eventHub.RegisterAsListenerForEvent(typeof(CameraTransformChanged), new CameraTransformChanged.Delegate(OnCameraTransformChanged));
			eventHub.RegisterAsListenerForEvent(typeof(ChangeLineDrawingDetails), new ChangeLineDrawingDetails.Delegate(OnChangeLineDrawingDetails));
		}

		/// <summary>
		/// Unregisters the event handlers of this context.
		/// </summary>
		/// <param name="eventHub"></param>
		protected override void OnUnregisterEvents(EventHub eventHub)
		{
			base.OnUnregisterEvents(eventHub);
			// Fresh delegates match the registered ones, because delegate equality compares target
			// and method.
			eventHub.UnRegisterAsListenerForEvent(typeof(ConfigurationLoaded), new ConfigurationLoaded.Delegate(SaveConfigurationData));
			eventHub.UnRegisterAsListenerForEvent(typeof(SelectNodes), new SelectNodes.Delegate(SelectNodesHandler));
			eventHub.UnRegisterAsListenerForEvent(typeof(GuideChanged), new GuideChanged.Delegate(OnGuideChanged));
			eventHub.UnRegisterAsListenerForEvent(typeof(GuideModified), new GuideModified.Delegate(OnGuideModified));
			eventHub.UnRegisterAsListenerForEvent(typeof(DisplacementChanged), new DisplacementChanged.Delegate(OnDisplacementChanged));
			eventHub.UnRegisterAsListenerForEvent(typeof(RotationChanged), new RotationChanged.Delegate(OnRotationChanged));
			eventHub.UnRegisterAsListenerForEvent(typeof(ChangeGuideVisibility), new ChangeGuideVisibility.Delegate(OnChangeGuideVisibility));
			eventHub.UnRegisterAsListenerForEvent(typeof(UpdatingDisplay), new UpdatingDisplay.Delegate(OnUpdatingDisplay));
			eventHub.UnRegisterAsListenerForEvent(typeof(ChangeKnowledgeObjectState), new ChangeKnowledgeObjectState.Delegate(ChangeKnowledgeObjectStateHandler));
			eventHub.UnRegisterAsListenerForEvent(typeof(ContextModified), new ContextModified.Delegate(OnContextModified));
			eventHub.UnRegisterAsListenerForEvent(typeof(CameraTransformChanged), new CameraTransformChanged.Delegate(OnCameraTransformChanged));
			eventHub.UnRegisterAsListenerForEvent(typeof(ChangeLineDrawingDetails), new ChangeLineDrawingDetails.Delegate(OnChangeLineDrawingDetails));

			// Ties the modified flag to this registration, so it starts over on the next one.
			m_ContextModified = false;
		}

		#endregion

		#region IDisposable

		/// <summary>
		/// frees up any member objects created by this context.
		/// </summary>
		public override void Dispose()
		{
			if (m_Disposed == false) 
			{
				// The flag is set first, so a re-entrant call returns at once.
				m_Disposed = true;

				if(m_ActiveConfiguration != null)
				{
					// The configuration is told it is closing before any manager is disposed. It
					// is disposed itself only after the selection controller and the constraint
					// manager.
					m_ActiveConfiguration.NotifyClosing();
				}

				if(m_SelectionController != null)
				{
					m_SelectionController.Dispose();
					m_SelectionController = null;
				}

				if(m_ConstraintManager != null)
				{
					m_ConstraintManager.Dispose();
					m_ConstraintManager = null;
				}

				if(m_ActiveConfiguration != null)
				{
					m_ActiveConfiguration.Dispose();
					m_ActiveConfiguration = null;
				}

				if(m_CalloutManager != null)
				{
					m_CalloutManager.Dispose();
					m_CalloutManager = null;
				}

				if(m_GraphicIndicatorManager != null)
				{
					m_GraphicIndicatorManager.Dispose();
					m_GraphicIndicatorManager = null;
				}

				if(m_ProgressBarPopupManager != null)
				{
					m_ProgressBarPopupManager.Dispose();
					m_ProgressBarPopupManager = null;
				}

				if(m_InteractionController != null)
				{
					m_InteractionController.Dispose();
					m_InteractionController = null;
				}

				if(m_Cameras != null)
				{
					m_Cameras.Clear();
					m_Cameras = null;
				}

				if(m_ConfigurationsList != null)
				{
					m_ConfigurationsList.Clear();
					m_ConfigurationsList = null;
				}

				if(ConfigurationInitialized != null)
				{
					ConfigurationInitialized = null;
				}

				// these objects should not be disposed of here
				// m_RenderCanvas
				// m_KnowledgeObject
				// m_Host

				m_Host = null;
				m_PartManager = null;

				// The key is read before base.Dispose so that ContextClosed goes to the hub this
				// context used. The event carries only the ID, because the context is already
				// disposed.
				object key = this.EventHubKey;
				
				base.Dispose();

				if(key != null)
				{
					EventHubController.Instance[key].Events[typeof(ContextClosed)].Invoke(this, new ContextClosed.Arguments(new ContextClosed.Arguments.Values(this.ID)));
				}
            }
		}
		#endregion

		#region EVENT HANDLERS

		private void OnUpdatingDisplay(object sender, UpdatingDisplay.Arguments arguments)
		{
			// Acts only on updates for this context's render canvas while X-ray view is on.
			// Otherwise it returns at once.
			if (!object.ReferenceEquals(this.RenderCanvas, arguments.ValueObject.Control)
				|| (this.CurrentState & KnowledgeObjectContextState.InXRayView) != KnowledgeObjectContextState.InXRayView)
			{
				return;
			}

			// Passes an empty rectangle to the display's InvalidateRegion.
			this.RenderCanvas.Display.InvalidateRegion(Rectangle.Empty);
		}

		void OnCameraTransformChanged(object sender, CameraTransformChanged.Arguments arguments)
		{
			// Any camera transform change marks this context modified. The arguments are not
			// inspected.
			this.FireContextModifiedEvent(true);
		}

		void OnGuideChanged(object sender, GuideChanged.Arguments arguments)
		{
			// The stored guide is used by the guide indicator, the displacement and rotation
			// handlers, and the state setter.
			this.m_ActiveGuide = arguments.ValueObject.Guide;
			this.UpdateGuideIndicator(this.m_ActiveGuide);
		}

		void OnDisplacementChanged(object sender, DisplacementChanged.Arguments arguments)
		{
			// Passes the nodes the root collects for the combined PartNodes and SelectedNodes
			// selector to ManipulateTool, together with the active guide and the received
			// displacement. The rotation handler below does the same with RotateTool.
			ManipulateTool.Displacement(this, this.EventHubKey,
				this.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes & NodeCollector.Selector.SelectedNodes).Values,
				this.m_ActiveGuide, arguments.ValueObject.Displacement);
		}

		void OnRotationChanged(object sender, RotationChanged.Arguments arguments)
		{
			RotateTool.Rotation(this, this.EventHubKey,
				this.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes & NodeCollector.Selector.SelectedNodes).Values, 
				this.m_ActiveGuide, arguments.ValueObject.Rotation);
		}

		private void OnChangeGuideVisibility(object sender, ChangeGuideVisibility.Arguments arguments)
		{
			// Ignored when there is no active guide. Otherwise X-ray view or a playing animation
			// forces the indicator hidden, and the requested visibility applies only outside both.
			// The viewport is invalidated only when the arguments ask for it.
			if(this.m_ActiveGuide != null)
			{
				Invariant.ObjectNotNull(this.m_ActiveConfiguration, "Active configuration is null.");

				if((this.CurrentState & KnowledgeObjectContextState.InXRayView) == KnowledgeObjectContextState.InXRayView 
					|| (this.m_ActiveConfiguration.AnimationManager != null && this.m_ActiveConfiguration.AnimationManager.Player != null 
					&& this.m_ActiveConfiguration.AnimationManager.Player.CurrentState == PlayerState.Playing))
				{
					m_ActiveConfiguration.GuideIndicator.Visible = false;
				}
				else
				{
					this.m_ActiveConfiguration.GuideIndicator.Visible = arguments.ValueObject.Visible;
				}

				EventHub hub = EventHubController.Instance[this.EventHubKey];
				if(hub != null && arguments.ValueObject.UpdateViewport)
				{
					hub.Events[typeof(InvalidateRegion)].Invoke(this, InvalidateRegion.InvalidateAll);
				}
			}
		}

		private void OnGuideModified(object sender, GuideModified.Arguments arguments)
		{
			this.UpdateGuideIndicator(arguments.ValueObject.Guide);
		}

		private void SelectNodesHandler(object sender, SelectNodes.Arguments arguments)
		{			
			// A non-compound request replaces the current selection, while a compound one adds to
			// it. Both go through one Begin/End selection update.
			m_SelectionController.BeginSelectionUpdate();

			if(!arguments.ValueObject.Compound)
			{
				this.HierarchyRoot.Apply(NodeModifier.Modifier.DeselectNodes);
			}

			// the node specified in the argument could be a branch node. 
			// each of its part children must be selected
			IHierarchyNodeCollection newSelectedNodes = new HierarchyNodeCollection();
			foreach(IHierarchyNode node in arguments.ValueObject.Nodes.Values)
			{
				// A branch contributes its part descendants rather than itself. A leaf node is
				// added only if its ID is not already present.
				if(node is IHierarchyBranchNode)
				{
					newSelectedNodes.Add((node as IHierarchyBranchNode).Collect(NodeCollector.Selector.PartNodes).Values);
				}
				else if(!newSelectedNodes.Contains(node.ID))
				{
					newSelectedNodes.Add(node);
				}
			}

			// An empty request skips the select pass, so a non-compound empty request just clears
			// the selection.
			if(newSelectedNodes.Count > 0)
			{
				newSelectedNodes.Apply(NodeModifier.Modifier.SelectNodes);
			}

			m_SelectionController.EndSelectionUpdate();
		}

		private void ChangeKnowledgeObjectStateHandler(object sender, ChangeKnowledgeObjectState.Arguments arguments)
		{
			// Uses the setter so that all state change notifications fire.
			this.CurrentState = arguments.ValueObject.KnowledgeObjectContextState;
		}

		private void OnContextModified(object sender, ContextModified.Arguments arguments)
		{
			// Updating context modified flag
			if(object.ReferenceEquals(this, arguments.ValueObject.Context))
			{
				m_ContextModified = arguments.ValueObject.Modified;
			}
		}

		/// <summary>
		/// Changes the level of detail in outline mode of the primary viewport of this 
		/// context to the user specified level.
		/// </summary>
		/// <param name="arguments">Holds the new level of detail.</param>
		private void OnChangeLineDrawingDetails(object sender, ChangeLineDrawingDetails.Arguments arguments)
		{
			// Changes only the primary viewport's camera, even after the render canvas has been
			// replaced.
			this.PrimaryViewport.RenderViewport.ActiveCamera.OutlineSurfaceDetail = arguments.ValueObject.DetailNumber;
		}
		#endregion

		#region PRIVATE METHODS
		internal void SetActiveConfiguration(KnowledgeObjectConfiguration newConfiguration, FileFinder fileFinder)
		{
			// This overload always restores the saved camera and background from the file.
			SetActiveConfiguration(newConfiguration, true, fileFinder);
		}

		internal void SetActiveConfiguration(KnowledgeObjectConfiguration newConfiguration, bool setInitialState, FileFinder fileFinder)
		{
			// Closes and disposes the previous configuration unless it is already disposed.
			// Nothing checks that the new one differs from it.
			if( m_ActiveConfiguration != null && !m_ActiveConfiguration.IsDisposed )
			{
				m_ActiveConfiguration.NotifyClosing();
				m_ActiveConfiguration.Dispose();
			}

			m_ActiveConfiguration = newConfiguration;

			// The render canvas switches to the new workspace scene before the saved view is
			// applied.
			ActiveViewport.RenderViewport.RenderScene = m_ActiveConfiguration.Workspace.Pixel3Scene;

			if(setInitialState)
			{
				SetInitialImage(fileFinder);
			}

			// the available parts are added to the workspace of the configuration
			// since they are not always saved in all the workspaces.
			foreach(HierarchyPartNode part in KnowledgeObject.AvailableParts.Values)
			{
				// Each entry of AvailableParts must be a HierarchyPartNode for the loop cast to
				// succeed.
				IPart candidate = part.Part;
				m_ActiveConfiguration.Workspace.Insert(candidate);
			}
		}

		/// <summary>
		/// This method handles the configuration loaded event. Since the scene tree might not
		/// be initialized at the stage of context creation, the ConfigurationLoaded event was deferred
		/// until later until the call back for the database loaded event is completely processed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="arguments"></param>
		private void SaveConfigurationData(object sender, ConfigurationLoaded.Arguments arguments)
		{
			// Only the context named in the event reacts. Under a primary display lock it raises
			// ConfigurationChanged, ContextChanged, Opened3KOFile and ConfigurationActivated. Then
			// it runs the ConfigurationInitialized listeners and creates the guide indicator, and
			// last it loads the startup state. The lock is released in finally.
			if(object.ReferenceEquals(this, arguments.ValueObject.Context))
			{
				try
				{
					Invariant.ObjectNotNull(PrimaryDisplay, "PrimaryDisplay");

					PrimaryDisplay.LockDisplay();

					SendConfigurationUpdate();
					SendContextUpdate();
					SendFileLoadedNotification();

					EventHub hub = EventHubController.Instance[this.EventHubKey];
					if(hub != null)
					{
						hub.Events[typeof(ConfigurationActivated)].Invoke(this, new ConfigurationActivated.Arguments(new ConfigurationActivated.Arguments.Values(this.m_ActiveConfiguration, this)));
					}

					this.OnConfigurationInitialized(EventArgs.Empty);
					// Startup data is loaded only after the guide indicator exists.
					this.ActiveConfiguration.StartUpDataManager.PrepareAndLoadStartupSate();
				}
				finally
				{
					PrimaryDisplay.UnlockDisplay();
				}
			}
		}

		/// <summary>
		/// This is called when the active guide changes or is modified.
		/// </summary>
		/// <param name="guide"></param>
		private void UpdateGuideIndicator(IGuide guide)
		{
			// Without a guide indicator nothing happens, not even an invalidation.
			if(m_ActiveConfiguration == null || m_ActiveConfiguration.GuideIndicator == null)
			{
				return;
			}

			// The hub is looked up before the locked section, so the invalidation after unlocking
			// uses the same hub.
			EventHub hub = EventHubController.Instance[this.EventHubKey];

			// light weight data transition
			FireLockDisplayEvent();

			// A guide is shown except in X-ray view, and the indicator is updated to it; a null
			// guide hides the indicator. Unlike in the state setter, a playing animation does not
			// hide it here.
			if(guide != null)
			{
				bool showGuideIndicator = true;

				if((CurrentState & KnowledgeObjectContextState.InXRayView) == KnowledgeObjectContextState.InXRayView)
				{
					showGuideIndicator = false;
				}

				m_ActiveConfiguration.GuideIndicator.Visible = showGuideIndicator;
				m_ActiveConfiguration.GuideIndicator.Update(guide);
			}
			else
			{
				m_ActiveConfiguration.GuideIndicator.Visible = false;
			}

			// light weight data transition
			FireUnlockDisplayEvent();

			if(hub != null)
			{
				hub.Events[typeof(InvalidateRegion)].Invoke(this, InvalidateRegion.InvalidateAll);
			}
		}

		private void InitializeConfigurationGuideIndicator()
		{
			// Creates the indicator once per configuration, sized from the knowledge object's
			// longest dimension. An existing indicator is kept.
			if(m_ActiveConfiguration != null && m_ActiveConfiguration.GuideIndicator == null)
			{
				m_ActiveConfiguration.GuideIndicator = new GuideIndicator(this, this.KnowledgeObject.CalculateLongestModelDimension());
			}
		}

		/// <summary>
		/// SendConfigUpdate method send to all the window that display this configuration.
		/// </summary>
		private void SendConfigurationUpdate()
		{
			// This helper and the notification helpers after it do nothing when no hub is
			// registered under the key.
			EventHub hub = EventHubController.Instance[this.EventHubKey];
			if(hub != null)
			{
				ConfigurationChanged.Arguments.Values values = new ConfigurationChanged.Arguments.Values(m_ActiveConfiguration);
				ConfigurationChanged.Arguments arguments = new ConfigurationChanged.Arguments(values);
				hub.Events[typeof(ConfigurationChanged)].Invoke(this, arguments);
			}
		}

		private void SendContextUpdate()
		{
			EventHub hub = EventHubController.Instance[this.EventHubKey];
			if(hub != null)
			{
				ContextChanged.Arguments.Values values = new ContextChanged.Arguments.Values(this);
				ContextChanged.Arguments arguments = new ContextChanged.Arguments(values);
				hub.Events[typeof(ContextChanged)].Invoke(this, arguments);
			}
		}

		private void SendFileLoadedNotification()
		{
			EventHub hub = EventHubController.Instance[this.EventHubKey];
			if(hub != null)
			{
				// Carries the knowledge object's file path.
				Opened3KOFile.Arguments.Values values = new Opened3KOFile.Arguments.Values(KnowledgeObject.KnowledgeObjectFilePath);
				Opened3KOFile.Arguments arguments = new Opened3KOFile.Arguments(values);
				hub.Events[typeof(Opened3KOFile)].Invoke(this, arguments);
			}
		}

		private void NotifyContextCreation()
		{
			EventHub hub = EventHubController.Instance[this.EventHubKey];
			if(hub != null)
			{
				ContextCreated.Arguments.Values values = new ContextCreated.Arguments.Values(this);
				ContextCreated.Arguments arguments = new ContextCreated.Arguments(values);
				hub.Events[typeof(ContextCreated)].Invoke(this, arguments);
			}
		}

		/// <summary>
		/// This method expects a collection of HierarchyNodeBase instances.
		/// </summary>
		/// <param name="nodes"></param>
		/// <returns></returns>
		private StringCollection IDList(ICollection nodes)
		{
			StringCollection result = new StringCollection();

			// Each item must be a HierarchyNodeBase, or the loop cast throws. The order follows
			// the collection.
			foreach(HierarchyNodeBase node in nodes)
			{
				result.Add(node.ID);
			}

			return result;
		}
		
		private void NotifyBeforeAction(UndoRedoType undoActionType, UndoableActionArgs undoableActionArguments)
		{
			EventHub hub = EventHubController.Instance[this.EventHubKey];
			if(hub != null)
			{
				// This before/after pair wraps an undoable action, and Import is the one caller
				// here.
				SetUndoBeforeAction.Arguments.Values values = new SetUndoBeforeAction.Arguments.Values(undoActionType, undoableActionArguments);
				SetUndoBeforeAction.Arguments arguments = new SetUndoBeforeAction.Arguments(values);
				hub.Events[typeof(SetUndoBeforeAction)].Invoke(this, arguments);
			}
		}

		private void NotifyAfterAction(UndoRedoType undoActionType, UndoableActionArgs undoableActionArguments)
		{
			EventHub hub = EventHubController.Instance[this.EventHubKey];
			if(hub != null)
			{
				SetUndoAfterAction.Arguments.Values values = new SetUndoAfterAction.Arguments.Values(undoActionType, undoableActionArguments);
				SetUndoAfterAction.Arguments arguments = new SetUndoAfterAction.Arguments(values);
				hub.Events[typeof(SetUndoAfterAction)].Invoke(this, arguments);
			}
		}

		private void ChangeVisibility(Point point, bool visible)
		{
			// Picks at the client point and changes the node with the picked VPC ID only when it
			// is a HierarchyPartNode. The modified and refresh events fire even when nothing was
			// found.
			IPickedObject pickedObject = N3DFactory.WorkspaceFactory.CreatePickedObject(this.Client, point.X, point.Y);
			HierarchyPartNode part = m_ActiveConfiguration.HierarchyDataManager.FindNode(pickedObject.VPC.Id) as HierarchyPartNode;
			if (part != null)
			{
				part.Visible = visible;
			}

			FireContextModifiedEvent(true);
			FireRefreshUserInterfaceEvent();
		}

		private void ChangeVisibility(bool visible)
		{
			// Under a display lock it suspends handling, sets the visibility of the nodes
			// collected for PartNodes & SelectedNodes, resumes handling and marks the context
			// modified. After unlocking, it refreshes the left icons and the user interface.
			FireLockDisplayEvent();
			EventHub eventHub = EventHubController.Instance[this.EventHubKey];
			if(eventHub != null)
			{
				eventHub.Events[typeof(SuspendHandling)].Invoke(this, null);
			}
			m_ActiveConfiguration.HierarchyDataManager.SetNodesVisibility((this.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes & NodeCollector.Selector.SelectedNodes).Values), visible, true, true);
			if(eventHub != null)
			{
				eventHub.Events[typeof(ResumeHandling)].Invoke(this, null);
			}

			FireContextModifiedEvent(true);
			FireUnlockDisplayEvent();
			FireUpdateLeftIconsEvent();
			this.FireRefreshUserInterfaceEvent();
		}

		private void SetInitialImage(FileFinder fileFinder)
		{
			// Reads the configuration properties by the active configuration ID, then the
			// read-only SceneState metadata of the file for that version. When no document comes
			// back, the constructor's default camera and background stay.
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");
			ConfigurationProperties props = ConfigurationsListDataLoader.GetConfigurationProperties(fileFinder, this.m_ActiveConfiguration.ID.ToString());
			Invariant.ObjectNotNull(props, "configuration properties");

			StringCollection schemaLocations = new StringCollection();
			schemaLocations.Add(StartUpDataManager.SchemaLocation);

			XPathDocument doc = MetadataTranslator.RetrieveReadOnlyMetadata(KnowledgeObject.KnowledgeObjectFilePath, new Guid(this.m_ActiveConfiguration.ID), "SceneState", props.Version, null, schemaLocations, StartUpDataManager.PrepareTransformCollections(props.Version), null);
			if(doc != null)
			{
				XPathNavigator activeCameraNode = doc.CreateNavigator().SelectSingleNode(ActiveCameraNodePath);
				Invariant.ObjectNotNull(activeCameraNode, "active camera node");

				// A missing attribute comes back as an empty string, which XmlConvert rejects with
				// a FormatException.
				this.ActiveViewport.ActiveCamera.Longitude = XmlConvert.ToDouble(activeCameraNode.GetAttribute(Longitude, string.Empty));
				this.ActiveViewport.ActiveCamera.Latitude = XmlConvert.ToDouble(activeCameraNode.GetAttribute(Latitude, string.Empty));
				this.ActiveViewport.ActiveCamera.Rotation = XmlConvert.ToDouble(activeCameraNode.GetAttribute(Rotation, string.Empty));
				this.ActiveViewport.ActiveCamera.Zoom = XmlConvert.ToDouble(activeCameraNode.GetAttribute(Zoom, string.Empty));

				IPoint3D tmpPoint3D = N3DFactory.PrimitivesFactory.CreatePoint3D();
				tmpPoint3D.X = XmlConvert.ToDouble(activeCameraNode.GetAttribute(TargetX, string.Empty));
				tmpPoint3D.Y = XmlConvert.ToDouble(activeCameraNode.GetAttribute(TargetY, string.Empty));
				tmpPoint3D.Z = XmlConvert.ToDouble(activeCameraNode.GetAttribute(TargetZ, string.Empty));
				// The target is assigned as a fresh point, all at once.
				this.ActiveViewport.ActiveCamera.Target = tmpPoint3D;

				XPathNavigator backgroundNode = doc.CreateNavigator().SelectSingleNode(BackgroundPath);
				Invariant.ObjectNotNull(backgroundNode, "background node");

				bool imageBackground = XmlConvert.ToBoolean(backgroundNode.GetAttribute(IsImageBackground, string.Empty));

				// An image background keeps the current colour. Otherwise the saved ARGB
				// components replace it.
				if(!imageBackground)
				{
					//get background color from saved state
					int a = XmlConvert.ToInt32(backgroundNode.GetAttribute(Alpha, string.Empty));
					int r = XmlConvert.ToInt32(backgroundNode.GetAttribute(Red, string.Empty));
					int g = XmlConvert.ToInt32(backgroundNode.GetAttribute(Green, string.Empty));
					int b = XmlConvert.ToInt32(backgroundNode.GetAttribute(Blue, string.Empty));

					//sets the background color
					ActiveViewport.SetNewColorBackGround(System.Drawing.Color.FromArgb( a, r, g, b ));
				}
			}
		}

		private void OnConfigurationInitialized(EventArgs args)
		{
			// Subscribers run before the guide indicator is created.
			if(this.ConfigurationInitialized != null)
			{
				this.ConfigurationInitialized(this, args);
			}

			this.InitializeConfigurationGuideIndicator();
		}

		private void FireContextModifiedEvent(bool modified)
		{
			EventHub hub = EventHubController.Instance[this.EventHubKey];
			if(hub != null)
			{
				hub.Events[typeof(ContextModified)].Invoke(this, new ContextModified.Arguments(new ContextModified.Arguments.Values(this, modified)));
			}
		}

		private void FireLockDisplayEvent()
		{
			// Lock and unlock are raised as paired hub events, and callers place their state
			// changes between the two.
			EventHub hub = EventHubController.Instance[this.EventHubKey];
			if(hub != null)
			{
				hub.Events[typeof(LockDisplay)].Invoke(this, null);
			}
		}

		private void FireUnlockDisplayEvent()
		{
			EventHub hub = EventHubController.Instance[this.EventHubKey];
			if(hub != null)
			{
				hub.Events[typeof(UnlockDisplay)].Invoke(this, null);
			}
		}

		private void FireUpdateLeftIconsEvent()
		{
			EventHub hub = EventHubController.Instance[this.EventHubKey];
			if(hub != null)
			{
				hub.Events[typeof(UpdateLeftIcons)].Invoke(this, null);
			}
		}

		private void FireRefreshUserInterfaceEvent()
		{
			EventHub hub = EventHubController.Instance[this.EventHubKey];
			if(hub != null)
			{
				hub.Events[typeof(RefreshUserInterface)].Invoke(this, new RefreshUserInterface.Arguments(new RefreshUserInterface.Arguments.Values()));
			}
		}

		#endregion

		private void OnRenderCanvasChanged()
		{
			// Copied to a local so that the null check and the call see the same delegate.
			EventHandler handler = this.RenderCanvasChanged;
			if(handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Each property forwards, on every access, to the matching static property of
		/// RallaLia.PKM.N3DServices.N3DFactory, so an instance holds no state.
		/// </summary>
		class TemporaryN3DFactory : I3DFactory
		{
			public I3DWorkspaceFactory WorkspaceFactory
			{
				get
				{
					return RallaLia.PKM.N3DServices.N3DFactory.WorkspaceFactory;
				}
			}

			public I3DSetupFactory SetupFactory
			{
				get
				{
					return RallaLia.PKM.N3DServices.N3DFactory.SetupFactory;
				}
			}

			public I3DPrimitivesFactory PrimitivesFactory
			{
				get
				{
					return RallaLia.PKM.N3DServices.N3DFactory.PrimitivesFactory;
				}
			}

			public I3DMiscFactory MiscFactory
			{
				get
				{
					return RallaLia.PKM.N3DServices.N3DFactory.MiscFactory;
				}
			}

			public I3DSelectionsFactory SelectionsFactory
			{
				get
				{
					return RallaLia.PKM.N3DServices.N3DFactory.SelectionsFactory;
				}
			}

			public I3DActionsFactory ActionsFactory
			{
				get
				{
					return RallaLia.PKM.N3DServices.N3DFactory.ActionsFactory;
				}
			}
		}
	}
}
