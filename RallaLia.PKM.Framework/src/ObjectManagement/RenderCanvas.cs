using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Extensions;
using RallaLia.PKM.Framework.Painting;
using RallaLia.PKM.Framework.Exceptions;
using RallaLia.PKM.Framework.Interaction;
using RallaLia.PKM.Framework.ObjectManagement.LinkManagement;
using RallaLia.PKM.Framework.Resources.Strings;
using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.PKM.Framework.Utility;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.PKM.N3DServices;
using Quaranor.Exceptions;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.GraphicDrawingManagement;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using ICamera = RallaLia.Extensibility.KnowledgeObject.Camera.ICamera;
using IViewport = RallaLia.Extensibility.KnowledgeObject.IViewport;

namespace RallaLia.PKM.Framework.ObjectManagement
{
    /// <summary>
    /// Provides interactive viewing of 3D objects.
    /// </summary>
    public class RenderCanvas : UserControl, IEventAware, IRenderCanvas, IIsDisposed
    {
        /// <summary>
        /// Single mouse click.
        /// </summary>
        private const int MOUSE_SINGLE_CLICK = 1;

        /// <summary>
        /// Zoom factor.
        /// </summary>
        private const double ZOOM_FACTOR = 5.0;

        /// <summary>
        /// Value used for mouse event data that carries no wheel information.
        /// </summary>
        private const int NO_WHEEL_DELTA = 0;
        
        /// <summary>
        /// Default desktop bit depth.
        /// </summary>
        private static readonly int DEFAULT_DESKTOP_BIT_DEPTH = 0;

        /// <summary>
        /// Factor by which the scene zooms in or out.
        /// </summary>
        private static readonly double ZoomRatio = 1.03;

        /// <summary>
        /// Graphics device to be used in case of graphics card incompatibility.
        /// </summary>
        private static readonly string GDI = "GDI";
        
        /// <summary>
        /// Performance cap thread count.
        /// </summary>
        private static readonly int PerformanceCapThreadCount = 4;
        
        /// <summary>
        /// Zoom tooltip delay.
        /// </summary>
        private static readonly int ZoomToolTipAutoPopDelay = 2500;
        
        /// <summary>
        /// Occurs when a control's buffer is painting.
        /// </summary>
        public event PaintEventHandler BufferPainting;

        /// <summary>
        /// Render canvas Tool tip.
        /// </summary>
        private static ToolTip s_RenderCanvasToolTip;
        
        /// <summary>
        /// The minimal movement of the mouse required to determine that an assembly
        /// was dragged during context menu or rotate camera.
        /// </summary>
        private readonly int MinimumMouseMoveDistance = 5;
        
        /// <summary>
        /// Count for multiple set of Updates.
        /// </summary>
        private int m_UpdateCount;
        
        /// <summary>
        /// The N3D client.
        /// </summary>
        private IClient m_Client;
        
        /// <summary>
        /// Gets a value indicating whether part selection is allowed.
        /// </summary>
        private bool m_AllowPartSelection = true;
        
        /// <summary>
        /// Gets a value indicating whether multiple part selection is allowed.
        /// </summary>
        private bool m_AllowMultiplePartSelection = true;
        
        /// <summary>
        /// Gets the event hub key.
        /// </summary>
        private object m_EventHubKey;
        
        /// <summary>
        /// Gets a value indicating whether mode shortcuts are currently enabled.
        /// </summary>
        /// <value>
        /// A value of <see langword="true"/> if mode shortcuts are enabled; otherwise,
        /// a value of <see langword="false"/>.
        /// </value>
        private bool m_ModeShortcutsEnabled = true;
        
        /// <summary>
        /// Value used to calculate zoom in case actual delta value is too small.
        /// </summary>
        private int m_MouseDeltaFactor = 120;

        /// <summary>
        /// Point at which the middle mouse button was pressed.
        /// </summary>
        private Point m_MiddleClickPoint = Point.Empty;

        /// <summary>
        /// Point at which the right mouse button was pressed.
        /// </summary>
        private Point m_RightClickPoint = Point.Empty;

        /// <summary>
        /// Gets a value indicating whether drag move is enabled.
        /// </summary>
        private bool m_DragMoveEnabled = true;

        /// <summary>
        /// Gets a value indicating whether interaction is enabled.
        /// </summary>
        private bool m_InteractionEnabled = true;

        /// <summary>
        /// PaintingController instance to control paint operations.
        /// </summary>
        private PaintingController m_PaintingController;

        /// <summary>
        /// Previous Context for later restoring.
        /// </summary>
        private ContextMenu m_PreviousContextMenu;
        
        /// <summary>
        /// Previous ContextMenuStrip for later restoring.
        /// </summary>
        private ContextMenuStrip m_PreviousContextMenuStrip;
        
        /// <summary>
        /// Indicates whether the context menu for this canvas is replaced or not.
        /// </summary>
        private bool m_ContextMenuReplaced;

        /// <summary>
        /// Provides state, view management, mouse/keyboard forwarding (The FCM Element).
        /// </summary>
        private IInteractionController m_InteractionController;

        /// <summary>
        /// Manages selection of parts in the workspace (The SCM Element).
        /// </summary>
        private ISelectionController m_SelectionController;

        /// <summary>
        /// Instance of the DoubleClickNodeController.
        /// </summary>
        private DoubleClickNodeController m_DoubleClickNodeController;

        /// <summary>
        /// Gets the current saved context state.
        /// </summary>
        /// <value>The current saved context state.</value>
        /// <remarks>
        /// This saves the current context state when a special shortcut state comes into effect.
        /// </remarks>
        private KnowledgeObjectContextState m_SavedContextState;
        
        /// <summary>
        /// Gets a value indicating whether the saved context state is valid.
        /// </summary>
        private bool m_SavedContextStateIsValid;
        
        /// <summary>
        /// Place holder used to handle this check during a time consuming operation.
        /// </summary>
        private bool m_HandlingViewportMouseUp;
        
        /// <summary>
        /// Gets a value indicating whether drag attachment is enabled.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if drag attachment is enabled; otherwise, <see langword="false"/>.
        /// </value>
        private bool m_DragAttachEnabled;
        
        /// <summary>
        /// Gets the pressed mouse button.
        /// </summary>
        private MouseButtons m_PressedMouseButton;
        
        /// <summary>
        /// Indicates whether the mouse has moved after a button has been pressed.
        /// </summary>
        private bool m_MouseMovedWithButtonPressed;
        
        /// <summary>
        /// Gets a value indicating whether the canvas pans in response to a middle button drag.
        /// </summary>
        private bool m_MousePanMode;
        
        /// <summary>
        /// Gets a value indicating whether the canvas rotates.
        /// </summary>
        private bool m_MouseRotationMode;

        /// <summary>
        /// Used to indicate that processing a mouse event is in progress.
        /// </summary>
        private bool m_ProcessingMouseEvent;

        /// <summary>
        /// Used to delay processing of queued MouseUp mouse events after we lose the mouse.
        /// </summary>
        /// <remarks>
        /// If we reposition parts in response to the PartsMoved event, the mouse may
        /// not remain over the same window and thus we may not get a view specific mouse up
        /// event.  In this case we must simulate the event but only after we complete the
        /// actual movement of the parts.
        /// </remarks>
        private MouseEventArgs m_QueuedMouseUpEvent;
        
        /// <summary>
        /// The display context.
        /// </summary>
        private IDisplayContext m_DisplayContext;
        
        /// <summary>
        /// The viewport.
        /// </summary>
        private IViewport m_ActiveViewport;

        /// <summary>
        /// The knowledge object context that manages the active workspace.
        /// </summary>
        private IKnowledgeObjectContext m_KnowledgeObjectContext;

        /// <summary>
        /// Gets a value indicating whether part selection through a mouse click and drag is enabled.
        /// </summary>
        private bool m_ExplicitGroupedPartsSelectionEnabled = true;

        /// <summary>
        /// Gets a value indicating whether assembly selection is allowed even though the assembly
        /// is locked from selection.
        /// </summary>
        private bool m_AllowLockedAssemblySelection = true;

        /// <summary>
        /// Gets the hidden control collection.
        /// </summary>
        private ArrayList m_HiddenControls;

        /// <summary>
        /// Gets a value indicating whether an item has been dragged onto
        /// another control outside the RenderCanvas.
        /// </summary>
        private bool m_DraggedOntoNonRenderCanvas;

        /// <summary>
        /// Gets a value indicating whether this container control
        /// needs to cancel the drag and drop operation when the mouse enters this control.
        /// </summary>
        private bool m_NeedToCancelWhenDragEnter;

        /// <summary>
        /// The framework workspace assigned to this control.
        /// </summary>
        private IFrameworkWorkspace m_TargetWorkspace;

        /// <summary>
        /// Gets a value indicating whether has double clicked.
        /// </summary>
        private bool m_HasDoubleClicked;

        /// <summary>
        /// Gets the drawing suspend count.
        /// </summary>
        private int m_SuspendCount;

        /// <summary>
        /// Maximum maxClientSize.
        /// </summary>
        private Size m_MaxClientSize = Size.Empty;

        /// <summary>
        /// Constructor.
        /// </summary>
        public RenderCanvas()
        {
            InitializeComponent();

            // Windows Forms double buffering stays off because the canvas paints through the N3D
            // driver's own surface. The two styles below route all drawing, including the
            // background, through OnPaint.
            SetStyle(ControlStyles.DoubleBuffer, false);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);

            m_PaintingController = new PaintingController(this);
        }

        #region Proeprties

        /// <summary>
        /// Gets the canvas tool tip.
        /// </summary>
        public ToolTip CanvasToolTip
        {
            get
            {
                // A single tooltip is shared by every canvas and created on first use. Disposing
                // any canvas disposes it, and the next access creates a new one.
                return s_RenderCanvasToolTip ?? (s_RenderCanvasToolTip = new ToolTip());
            }
        }

        /// <summary>
        /// Gets the event hub key.
        /// </summary>
        /// <value>The event hub key.</value>
        public object EventHubKey
        {
            get
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                
                return m_EventHubKey;
            }
        }

        /// <summary>
        /// Gets the client.
        /// </summary>
        /// <value>The client.</value>
        [Browsable(false)]
        public IClient Client
        {
            get
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                
                return m_Client;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the display is locked.
        /// </summary>
        public bool IsDisplayLocked
        {
            get
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                
                return m_DisplayContext.IsDisplayLocked();
            }
        }

        /// <summary>
        /// Gets the display.
        /// </summary>
        public IDisplayContext Display
        {
            get
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                
                return m_DisplayContext;
            }
        }

        /// <summary>
        /// Gets the active viewport.
        /// </summary>
        public IViewport ActiveViewport
        {
            get
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                
                return m_ActiveViewport;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether interaction is enabled.
        /// </summary>
        public bool InteractionEnabled
        {
            get
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                
                return m_InteractionEnabled;
            }

            set
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                
                m_InteractionEnabled = value;
            }
        }

        /// <summary>
        /// Gets the interaction controller.
        /// </summary>
        /// <value>The interaction controller.</value>
        public IInteractionController CurrentInteractionController
        {
            get
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                
                return m_InteractionController;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether drag attachment is enabled.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if drag attachment is enabled; otherwise, <see langword="false"/>.
        /// </value>
        public bool DragAttachEnabled
        {
            get
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }

                // Constraint editing is currently not supported in context view.
                if (m_KnowledgeObjectContext != null &&
                    m_KnowledgeObjectContext.IsInContextView)
                {
                    return false;
                }

                return m_DragAttachEnabled;
            }

            set
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                
                m_DragAttachEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether drag move is enabled.
        /// </summary>
        public bool DragMoveEnabled
        {
            get
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                
                return m_DragMoveEnabled;
            }

            set
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                
                m_DragMoveEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets the value at run-time to allow or deny the selection of the part.
        /// </summary>
        public bool AllowPartSelection
        {
            get
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                
                return m_AllowPartSelection;
            }

            set
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                
                m_AllowPartSelection = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether assembly selection is allowed even
        /// though the assembly is locked from selection.
        /// </summary>
        /// <value>
        /// A value of <see langword="true"/> if assembly selection is will select even
        /// though the assembly is locked; otherwise, a value of <see langword="false"/>.
        /// </value>
        public bool AllowLockedAssemblySelection
        {
            get
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                
                return m_AllowLockedAssemblySelection;
            }

            set
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                
                m_AllowLockedAssemblySelection = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to allow or deny selection of multiple parts.
        /// </summary>
        public bool AllowMultiplePartSelection
        {
            get
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                
                return m_AllowMultiplePartSelection;
            }

            set
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                
                m_AllowMultiplePartSelection = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether mode shortcuts are currently enabled.
        /// </summary>
        /// <value>
        /// A value of <see langword="true"/> if mode shortcuts are enabled; otherwise,
        /// a value of <see langword="false"/>.
        /// </value>
        public bool ModeShortcutsEnabled
        {
            get
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                
                return m_ModeShortcutsEnabled;
            }

            set
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                
                m_ModeShortcutsEnabled = value;
            }
        }

        /// <summary>
        /// Gets the current saved context state.
        /// </summary>
        /// <value>The current saved context state.</value>
        /// <remarks>
        /// This saves the current context state when a special shortcut state comes into effect.
        /// </remarks>
        public KnowledgeObjectContextState SavedContextState
        {
            get
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                
                return m_SavedContextState;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether part selection through a mouse click and drag is enabled.
        /// </summary>
        public bool ExplicitGroupedPartsSelectionEnabled
        {
            get
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                
                return m_ExplicitGroupedPartsSelectionEnabled;
            }

            set
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                
                m_ExplicitGroupedPartsSelectionEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets the scene scale of the <see cref="ICamera"/>.
        /// </summary>
        /// <value>
        /// The scene scale is a multiplier for both x and y directions.
        /// </value>
        [ReadOnly(true)]
        [Browsable(false)]
        public double SceneScale
        {
            get
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                
                if (DesignMode)
                {
                    return 1.0;
                }

                // SceneScale works only after InitializeViewport has created the viewport and its
                // camera. In design mode it returns 1.0 and never reaches this point.
                Precondition.ObjectNotNull(ActiveViewport, "ActiveViewport");
                Precondition.ObjectNotNull(ActiveViewport.ActiveCamera, "ActiveViewport.ActiveCamera");

                return ActiveViewport.ActiveCamera.SceneScale;
            }

            set
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                
                // do not process sceneScale when in design mode
                if (DesignMode)
                {
                    return;
                }

                Precondition.ObjectNotNull(ActiveViewport, "ActiveViewport");
                Precondition.ObjectNotNull(ActiveViewport.ActiveCamera, "ActiveViewport.ActiveCamera");

                ActiveViewport.ActiveCamera.SceneScale = value;
                // The value is read back from the camera rather than using the one assigned. This
                // keeps the graphic indicators scaled to whatever the camera actually holds.
                double newSceneScale = ActiveViewport.ActiveCamera.SceneScale;

                m_KnowledgeObjectContext.GraphicIndicatorManager.Scale(newSceneScale);
            }
        }

        /// <summary>
        /// Gets or sets the target workspace.
        /// </summary>
        /// <value>The target workspace.</value>
        [Browsable(false)]
        [ReadOnly(true)]
        public IFrameworkWorkspace TargetWorkspace
        {
            get
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                
                return m_TargetWorkspace;
            }

            set
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                
                Precondition.ArgumentNotNull(value, "target workspace");
                m_TargetWorkspace = value;
            }
        }

        #endregion

        #region Methods
                
        /// <summary>
        /// Targeted Recording/Capture of the Redraw problem on Maximize
        /// Gets or sets a value indicating whether children controls should be redrawn on invlidate.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if children controls should be redrawn on invalidate; otherwise, <see langword="false"/>.
        /// </value>
        public bool RedrawChildrenOnInvalidate
        {
            get
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                
                DisplayContext currentDisplayContext = m_DisplayContext as DisplayContext;
                Invariant.ObjectNotNull(currentDisplayContext, "currentDisplayContext");
                Invariant.ObjectNotNull(currentDisplayContext.RenderManager, "currentDisplayContext.RenderManager");

                return currentDisplayContext.RenderManager.RedrawChildrenOnInvalidate;
            }

            set
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                
                DisplayContext currentDisplayContext = m_DisplayContext as DisplayContext;
                Invariant.ObjectNotNull(currentDisplayContext, "currentDisplayContext");
                Invariant.ObjectNotNull(currentDisplayContext.RenderManager, "currentDisplayContext.RenderManager");
                
                currentDisplayContext.RenderManager.RedrawChildrenOnInvalidate = value;
            }
        }

        /// <summary>
        /// Initializes the viewport.
        /// </summary>
        /// <param name="knowledgeObjectContext">The knowledge object context.</param>
        /// <param name="selectionController">The selection controller.</param>
        /// <param name="interactionController">The interaction controller.</param>
        /// <param name="eventHubKey">The event hub key.</param>
        public void InitializeViewport(IKnowledgeObjectContext knowledgeObjectContext, ISelectionController selectionController, IInteractionController interactionController, object eventHubKey)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(string.Empty);
            }
            
            Precondition.ArgumentNotNull(knowledgeObjectContext, "knowledgeObjectContext");
            Precondition.ArgumentNotNull(selectionController, "selectionController");
            Precondition.ArgumentNotNull(interactionController, "interactionController");

            m_KnowledgeObjectContext = knowledgeObjectContext;
            m_SelectionController = selectionController;
            m_InteractionController = interactionController;

            if (m_Client != null)
            {
                m_Client.Dispose();
            }

            m_Client = N3DFactory.SetupFactory.CreateClient();

            // The driver is sized to the whole virtual screen, not to the control. The canvas can
            // then be resized or moved across monitors without reinitializing.
            int maximumVirtualWidth = SystemInformation.VirtualScreen.Width;
            int maximumVirtualHeight = SystemInformation.VirtualScreen.Height;
            
            IDriverInfo info = N3DFactory.SetupFactory.CreateDriverInfo(
                maximumVirtualWidth,
                maximumVirtualHeight,
                true,
                false,
                DEFAULT_DESKTOP_BIT_DEPTH);

            // The client is uninitialized first so that InitializeByName always starts from a
            // clean state.
            if (m_Client.Initialized)
            {
                m_Client.Uninitialize();
            }

            m_Client.InitializeByName(GDI, info);
            m_Client.SetActivationKey("YOUR_N3D_ACTIVATION_KEY");

            if (!m_Client.Initialized)
            {
                throw new Exception("Error initializing screen.");
            }

            // This caps the renderer's worker threads at PerformanceCapThreadCount.
            m_Client.RenderingNumThreads = PerformanceCapThreadCount;

            m_DisplayContext = new DisplayContext(m_KnowledgeObjectContext, this, m_Client, eventHubKey);

            IScreenPoint topLeft = N3DFactory.PrimitivesFactory.CreateScreenPoint(0, 0);

            // Assume N3D's view range to be [0, Width-1] - a safe range assumption barring documentation, concrete evidence
            IScreenPoint bottomRight = N3DFactory.PrimitivesFactory.CreateScreenPoint(Math.Max(1, Width - 1),
                                                                                      Math.Max(1, Height - 1));

            IRect2D location = N3DFactory.PrimitivesFactory.CreateRect2D(topLeft, bottomRight);
            m_ActiveViewport = m_DisplayContext.CreateAndAddViewport(location);

            // The double-click controller is created last because OnMouseUp uses it and expects it
            // to exist once the viewport is set up.
            m_DoubleClickNodeController = new DoubleClickNodeController(m_KnowledgeObjectContext);
        }

        /// <summary>
        /// Resize the viewport.
        /// </summary>
        /// <param name="maxSize">The max size.</param>
        /// <remarks>
        /// This will recreate all viewport resources with the new size of the control.
        /// </remarks>
        public void ReinitializeViewport(Size maxSize)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(string.Empty);
            }
            
            // The size is stored so that the parameterless overload, used after a lost device,
            // reuses the last requested maximum.
            m_MaxClientSize = maxSize;

            // The current driver info is captured before Uninitialize, because the replacement
            // copies its alpha settings.
            IDriverInfo info = m_Client.Driver.Info;

            if (m_Client.Initialized)
            {
                m_Client.Uninitialize();
            }

            // Create a new info, because the current is readonly                
            IDriverInfo newInfo = N3DFactory.SetupFactory.CreateDriverInfo(info.AlphaBlend, info.AlphaMask);
            
            int maximumVirtualWidth = SystemInformation.VirtualScreen.Width;
            int maximumVirtualHeight = SystemInformation.VirtualScreen.Height;
            
            // The driver maxima are the larger of the requested size and the virtual screen. For
            // example, maxSize 5000x1000 on a 3840x2160 virtual screen gives 5000x2160.
            newInfo.MaxWidth = Math.Max(maxSize.Width, maximumVirtualWidth);
            newInfo.MaxHeight = Math.Max(maxSize.Height, maximumVirtualHeight);
            m_Client.InitializeByName(GDI, newInfo);

            // Listeners are notified only after the client is reinitialized, so the driver info
            // they receive is the new one.
            EventHub hub = EventHubController.Instance[EventHubKey];
            if (hub != null)
            {
                hub.Events[typeof(DisplayDeviceReinitialized)].Invoke(this, 
                                                                       new DisplayDeviceReinitialized.Arguments(
                                                                           new DisplayDeviceReinitialized.Arguments.Values(m_Client.Driver.Info)));
            }
            
            // The workspace is rebound last, once the new client and its driver are in place.
            m_TargetWorkspace.ReinitializeWorksapce(m_Client, m_ActiveViewport.RenderViewport);
        }

        /// <summary>
        /// Resize the viewport.
        /// </summary>
        /// <remarks>
        /// This will recreate all viewport resources with the new size of the control.
        /// </remarks>
        public void ReinitializeViewport()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(string.Empty);
            }
            
            // Reuses the maximum from the last sized call. Before any such call it is Size.Empty,
            // so the virtual screen size wins in the Max comparisons.
            ReinitializeViewport(m_MaxClientSize);            
        }

        /// <summary>
        /// Registers for event notification.
        /// </summary>
        /// <param name="eventHubKey">The event hub key.</param>
        public void RegisterForEventNotification(object eventHubKey)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(string.Empty);
            }
            
            // Registering again first drops every listener held under the old key, so handlers are
            // never attached to two hubs.
            if (m_EventHubKey != null)
            {
                UnregisterForEventNotification(m_EventHubKey);
            }

            m_EventHubKey = eventHubKey;
            // The display context is registered under the new key before this canvas's own
            // listeners are added.
            RegisterForDisplayContextEvents();

            EventHubController.Instance[m_EventHubKey].RegisterAsListenerForEvent(typeof(ToggleAllControls), new ToggleAllControls.Delegate(ToggleAllControlsHandler));
            EventHubController.Instance[m_EventHubKey].RegisterAsListenerForEvent(typeof(ContextStateChanged), new ContextStateChanged.Delegate(OnContextStateChanged));            
            EventHubController.Instance[m_EventHubKey].RegisterAsListenerForEvent(typeof(SetZorder), new SetZorder.Delegate(OnSetZorder));
        }

        /// <summary>
        /// Unregisters for event notification.
        /// </summary>
        /// <param name="eventHubKey">The event hub key.</param>
        public void UnregisterForEventNotification(object eventHubKey)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(string.Empty);
            }
            
            UnregisterForDisplayContextEvents();

            EventHub hub = EventHubController.Instance[m_EventHubKey];
            if (hub != null)
            {
                // New delegate instances are passed here. Delegates compare equal by target and
                // method, so they match the ones registered earlier.
                hub.UnRegisterAsListenerForEvent(typeof(ToggleAllControls), new ToggleAllControls.Delegate(ToggleAllControlsHandler));
                hub.UnRegisterAsListenerForEvent(typeof(ContextStateChanged), new ContextStateChanged.Delegate(OnContextStateChanged));
                hub.UnRegisterAsListenerForEvent(typeof(SetZorder), new SetZorder.Delegate(OnSetZorder));
            }

            // After this, EventHubKey reads null. Code that looks up the hub with it gets no hub,
            // and the Fire helpers do nothing.
            m_EventHubKey = null;
            Postcondition.Check(EventHubKey == null, "EventHubKey is not null");
        }

        /// <summary>
        /// Gets the snapshot.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <returns>A bitmap of the workspace.</returns>
        public Bitmap GetSnapshot(int width, int height)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(string.Empty);
            }
            
            // Both dimensions must be positive, because a zero-sized N3D image or Bitmap cannot be
            // created.
            Precondition.ArgumentRange(width > 0, "width");
            Precondition.ArgumentRange(height > 0, "height");

            // The N3D image is disposed here. The Bitmap is returned, and the caller owns it and
            // must dispose it.
            using (IImage image = m_Client.CreateImage(width, height))
            {
                Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);

                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    SaveSnapshotInto(image, bitmap, graphics);

                    return bitmap;
                }
            }
        }

        /// <summary>
        /// Gets the snapshot.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="bitmap">The bitmap.</param>
        /// <param name="graphics">The graphics.</param>
        public void SaveSnapshotInto(IImage image, Bitmap bitmap, Graphics graphics)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(string.Empty);
            }
            
            Precondition.ArgumentNotNull(image, "image");
            Precondition.ArgumentNotNull(bitmap, "bitmap");
            Precondition.ArgumentNotNull(graphics, "graphics");

            // SaveSnapshotInto copies pixel for pixel, so the image and the bitmap must have
            // identical dimensions.
            Precondition.Argument(image.Width == bitmap.Width, "Image and bitmap width must match");
            Precondition.Argument(image.Height == bitmap.Height, "Image and bitmap height must match");

            // Hide the visible constraints while the snapshot is taken.
            List<IConstraint> constraintsShown = new List<IConstraint>();

            // Only constraints that are visible now are hidden and recorded, so the loop below
            // restores exactly those and leaves hidden ones hidden.
            foreach (IConstraint constraint in m_KnowledgeObjectContext.ConstraintManager.AvailableConstraints)
            {
                if (constraint.Visible == true)
                {
                    constraintsShown.Add(constraint);
                    constraint.Visible = false;
                }
            }

            // The scene is captured while the constraints are hidden, and they are shown again
            // before the overlays are drawn.
            m_ActiveViewport.SaveInto(image);
            image.Save(bitmap);

            // Now show them back
            foreach (IConstraint constraint in constraintsShown)
            {
                constraint.Visible = true;
            }

            // Computing the size of the image for callout drawing and draw icons
            Size imageSizeForCallout = new Size(bitmap.Width, bitmap.Height);
            // Outline drawings are drawn before callouts, so callouts end up on top. Outline
            // drawings are skipped when no configuration is active.
            if (m_KnowledgeObjectContext.ActiveConfiguration != null)
            {
                m_KnowledgeObjectContext.ActiveConfiguration.DrawingManager.DrawOutlineDrawingSnapshot(graphics, imageSizeForCallout);
            }
            m_KnowledgeObjectContext.CalloutManager.DrawCalloutSnapshot(graphics, imageSizeForCallout);

            // Sending event to Redraw Screen.
            EventHub hub = EventHubController.Instance[EventHubKey];
            // Unlike most handlers, the snapshot requires a registered hub; it throws when the
            // canvas has no event hub key.
            Invariant.ObjectNotNull(hub, "hub");
            // Toggling constraint visibility changed the screen, so the whole canvas is
            // invalidated.
            hub.Events[typeof(InvalidateRegion)].Invoke(this, InvalidateRegion.InvalidateAll);            
        }

        /// <summary>
        /// Gets the snapshot.
        /// </summary>
        /// <returns>A snapshot of the view.</returns>
        public Bitmap GetSnapshot()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(string.Empty);
            }
            
            return GetSnapshot(Width, Height);
        }

        /// <summary>
        /// Gets a snapshot of the view with a scale value.
        /// </summary>
        /// <param name="width">width of the bitmap.</param>
        /// <param name="height">height of the bitmap.</param>
        /// <param name="scale">scale value of the bitmap.</param>
        /// <returns>A new scaled bitmap.</returns>
        public Bitmap GetScaledSnapshot(int width, int height, float scale)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(string.Empty);
            }
            
            Precondition.ArgumentRange(width > 0, "width");
            Precondition.ArgumentRange(height > 0, "height");

            return GetScaledSnapshot(width, height, scale, false);
        }

        /// <summary>
        /// Gets a snapshot of the view with a scale value with the option to update the workspace if in design mode.
        /// </summary>
        /// <param name="width">width of the bitmap.</param>
        /// <param name="height">height of the bitmap.</param>
        /// <param name="scale">scale value of the bitmap.</param>
        /// <param name="isEnvironmentPrepared">Flag to indicate whether the workspace contents are readied for the operation.</param>
        /// <returns>A new scaled bitmap.</returns>
        public Bitmap GetScaledSnapshot(int width, int height, float scale, bool isEnvironmentPrepared)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(string.Empty);
            }
            
            Precondition.ArgumentRange(width > 0, "width");
            Precondition.ArgumentRange(height > 0, "height");
            Precondition.ArgumentRange(scale > 0, "scale");
            Invariant.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");
            Invariant.ObjectNotNull(m_ActiveViewport, "m_ActiveViewport");

            // The lock serializes scaled snapshots on this canvas, because each one temporarily
            // changes the shared scene scale, viewport size and background.
            lock (this)
            {
                Bitmap viewportImage = null;
                double scaleAdjustment = scale;
                // The original scale is saved before anything changes, so the finally block can
                // restore it.
                double originalSceneScale = SceneScale;
                IEmbeddedImage viewportBackground = null;
                IList<IConstraint> constraintsToHide = null;

                // Temporarily view the scene as being zoomed.
                try
                {
                    // Hide all other visible graphics so that only the scene is captured.
                    FireLockDisplay();

                    // When the caller has already prepared the environment, child controls,
                    // constraints and viewport size are left alone both here and in the finally
                    // block.
                    if (!isEnvironmentPrepared)
                    {                    
                        // Child controls are removed so that only the rendered scene is captured.
                        // Calls nest, and the matching RestoreChildControls is in the finally
                        // block.
                        RemoveChildControls();

                        // Hide all shown constraints to be able to compose thumbs properly.
                        constraintsToHide = m_KnowledgeObjectContext.ConstraintManager.VisibleConstraints;
                        m_KnowledgeObjectContext.ConstraintManager.SetConstraintVisibility(constraintsToHide, false);
                        // The viewport is resized to the requested output size for the capture.
                        SetActiveViewportSize(KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreateRect2D(0, 0, width, height));
                    }

                    SceneScale = SceneScale * scale;
                    // scaleAdjustment is the scale the camera actually applied, not the one
                    // requested. For example, an original of 2 with scale 1.5 requests 3, and if
                    // the camera keeps 3 the adjustment is 1.5.
                    scaleAdjustment = SceneScale / originalSceneScale;

                    viewportBackground = m_ActiveViewport.GetImageBackground();
                    if (viewportBackground != null)
                    {
                        // The original background is cloned so it can be put back. A scaled copy
                        // is displayed during the capture.
                        viewportBackground = viewportBackground.Clone();
                        // The background is enlarged by the same factor as the scene. For example,
                        // 800x600 at 1.5 becomes 1200x900.
                        Bitmap scaledBitmap = new Bitmap(viewportBackground.Image, Convert.ToInt32(viewportBackground.Image.Size.Width * scaleAdjustment),
                                                         Convert.ToInt32(viewportBackground.Image.Size.Height * scaleAdjustment));

                        m_ActiveViewport.SetBackground(new EmbeddedImage(scaledBitmap, string.Empty));
                    }

                    // The capture uses the viewport's current size, which is the requested size
                    // unless the environment was prepared by the caller.
                    viewportImage = m_ActiveViewport.CurrentImage(m_ActiveViewport.Size.Width, m_ActiveViewport.Size.Height, PixelFormat.Format32bppArgb);
                }            
                finally
                {             
                    // Restoration runs in finally, so the scale, size, constraints, controls and
                    // background come back even if the capture throws.
                    SceneScale = originalSceneScale;

                    if (!isEnvironmentPrepared)
                    {
                        // Both of these lines are needed to ensure desired temporary image behavior and restore.
                        SetActiveViewportSize(KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreateRect2D(0, 0, Size.Width, Size.Height));

                        // Show back all constraints hidden by a call above.
                        Invariant.ObjectNotNull(constraintsToHide, "constraintsToHide");
                        // Only the constraints that were visible before the capture are shown
                        // again.
                        m_KnowledgeObjectContext.ConstraintManager.SetConstraintVisibility(constraintsToHide, true);
                        RestoreChildControls();
                    }

                    // Put the backup of the original background back.
                    if (viewportBackground != null)
                    {
                        m_ActiveViewport.SetBackground(viewportBackground);
                    }

                    // Every FireLockDisplay in this method is paired with this unlock, including
                    // when the capture throws.
                    FireUnlockDisplay();
                }

                Invariant.ObjectNotNull(viewportImage, "viewportImage");
                // Overlays are drawn after the scene has been restored, scaled by the factor the
                // camera really applied so that they line up with the enlarged scene.
                DrawScaledCalloutsAndShapesToImage(viewportImage, (float)scaleAdjustment);
                return viewportImage;
            }
        }

        /// <summary>
        /// Updates the screen giving a message if the device is disposed and need to be restored.
        /// </summary>
        public void UpdateScreen()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(string.Empty);
            }
            
            Precondition.ObjectNotNull(m_Client, "m_Client");
            
            try
            {
                // A device the driver cannot restore is handled by rebuilding the whole viewport
                // rather than by failing the update.
                m_Client.Driver.UpdateScreen(this);
            }
            catch (CannotRestoreDevice)
            {
                ReinitializeViewport();
            }
        }

        /// <summary>
        /// Registers for display context events.
        /// </summary>
        public void RegisterForDisplayContextEvents()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(string.Empty);
            }
            
            if (m_DisplayContext != null)
            {
                IEventAware displayEventAware = m_DisplayContext as IEventAware;
                Invariant.ObjectNotNull(displayEventAware, "The display context is not event aware.");
                // Any existing registration of the display context is dropped first, so it never
                // listens on two hubs at once.
                if (displayEventAware.EventHubKey != null)
                {
                    UnregisterForDisplayContextEvents();
                }

                Invariant.Check(displayEventAware.EventHubKey == null, "Existing display context events are still active.");
                // The canvas itself must already hold a key, because the display context is
                // registered with that same key.
                Invariant.ObjectNotNull(m_EventHubKey, "m_EventHubKey");
                displayEventAware.RegisterForEventNotification(m_EventHubKey);
            }
        }

        /// <summary>
        /// Unregisters for display context events.
        /// </summary>
        public void UnregisterForDisplayContextEvents()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(string.Empty);
            }
            
            if (m_DisplayContext != null)
            {
                IEventAware displayEventAware = m_DisplayContext as IEventAware;
                Invariant.ObjectNotNull(displayEventAware, "The display context is not event aware.");
                if (displayEventAware.EventHubKey != null)
                {
                    // The display context is unregistered with the canvas's key, so the canvas key
                    // must still be set when this runs.
                    Invariant.ObjectNotNull(m_EventHubKey, "m_EventHubKey");
                    displayEventAware.UnregisterForEventNotification(m_EventHubKey);
                }
            }
        }

        /// <summary>
        /// Suspends the drawing.
        /// </summary>
        /// <remarks>
        /// It should be used only in specific cases that are known to prevent standard drawing.
        /// </remarks>
        public void SuspendDrawing()
        {
            // Suspensions nest as a counter. OnPaint draws nothing while the count is above zero.
            m_SuspendCount++;
        }

        /// <summary>
        /// Resumes the drawing.
        /// </summary>
        /// <remarks>
        /// It should be used only in specific cases that are known to prevent standard drawing. Use only with a
        /// <see cref="SuspendDrawing"/> call.
        /// </remarks>
        public void ResumeDrawing()
        {
            m_SuspendCount--;

            // Only the outermost resume repaints. Calls must be balanced, because an extra resume
            // leaves the count below zero, and painting then runs again without any refresh.
            if (m_SuspendCount == 0)
            {
                Refresh();
            }
        }

        /// <summary>
        /// Removes the child controls.
        /// </summary>
        public void RemoveChildControls()
        {
            // Only the first call to RemoveChildControls should
            // cause any child controls to be removed.
            if (m_UpdateCount == 0)
            {
                // Load the set of removed controls with a separate
                // control collection to avoid clearing them from
                // this collection as well.
                m_HiddenControls = new ArrayList();
                foreach (Control control in Controls)
                {
                    // Disposed controls are left out so they are never re-added.
                    if (control.IsDisposed == false)
                    {
                        m_HiddenControls.Add(control);
                    }
                }

                // Clear detaches the controls without disposing them, and they are kept in
                // m_HiddenControls for restoring.
                Controls.Clear();
                // The graphic indicator layer is hidden together with the child controls.
                m_ActiveViewport.GraphicIndicatorViewport.Visible = false;
            }

            // Increment each time RemoveChildControls is called
            // so that we can restore the controls once the last
            // RestoreChildControls has been called.
            m_UpdateCount++;
        }

        /// <summary>
        /// Restores the child controls.
        /// </summary>
        public void RestoreChildControls()
        {
            // Don't restore the controls until the last call to
            // RestoreChildControls has been made.
            m_UpdateCount--;
            // The count is clamped at zero, so an extra restore call does not push later removals
            // out of step.
            if (m_UpdateCount <= 0)
            {
                m_UpdateCount = 0;
            }

            if (m_UpdateCount == 0)
            {
                // Restore any hidden controls.
                if (m_HiddenControls != null)
                {
                    foreach (Control control in m_HiddenControls)
                    {
                        // Controls disposed while they were hidden are dropped rather than added
                        // back.
                        if (control.IsDisposed == false)
                        {
                            Controls.Add(control);
                        }
                    }
                }

                m_HiddenControls = null;
                m_ActiveViewport.GraphicIndicatorViewport.Visible = true;
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <see langword="true"/> to release both managed and unmanaged resources;
        /// <see langword="false"/> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Disposing a second time does nothing, because IsDisposed is already set.
            if (IsDisposed)
            {
                return;
            }

            // Clearing the pressed button first makes any late mouse leave or mouse up handler
            // treat the canvas as idle.
            m_PressedMouseButton = MouseButtons.None;

            // EventHubKey can still be read here because base.Dispose has not run yet.
            if (EventHubKey != null)
            {
                UnregisterForEventNotification(EventHubKey);
            }

            if (m_Client != null)
            {
                // Each owned resource is disposed once and its field nulled, so later null checks
                // such as Client in SetBoundsCore see it as gone.
                m_Client.Dispose();
                m_Client = null;
            }

            if (m_PaintingController != null)
            {
                m_PaintingController.Dispose();
                m_PaintingController = null;
            }

            if (m_DisplayContext != null)
            {
                m_DisplayContext.Dispose();
                m_DisplayContext = null;
            }

            if (m_ActiveViewport != null && m_ActiveViewport.IsDisposed == false)
            {
                m_ActiveViewport.Dispose();
                m_ActiveViewport = null;
            }

            if (m_DoubleClickNodeController != null)
            {
                m_DoubleClickNodeController.Dispose();
                m_DoubleClickNodeController = null;
            }

            if (m_HiddenControls != null)
            {
                m_HiddenControls.Clear();
                m_HiddenControls = null;
            }

            // The tooltip is static and shared, so disposing this canvas also removes it from any
            // other canvas. The next access recreates it.
            if (s_RenderCanvasToolTip != null)
            {
                s_RenderCanvasToolTip.Hide(this);
                s_RenderCanvasToolTip.Dispose();
                s_RenderCanvasToolTip = null;
            }

            Controls.Clear();
            
            m_InteractionController = null;
            m_SelectionController = null;
            m_TargetWorkspace = null;
            m_KnowledgeObjectContext = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Performs the work of setting the specified bounds of this control.
        /// </summary>
        /// <param name="x">
        /// The new <see cref="P:System.Windows.Forms.Control.Left"/> property value of the control. 
        /// </param>
        /// <param name="y">
        /// The new <see cref="P:System.Windows.Forms.Control.Top"/> property value of the control. 
        /// </param>
        /// <param name="width">
        /// The new <see cref="P:System.Windows.Forms.Control.Width"/> property value of the control. 
        /// </param>
        /// <param name="height">
        /// The new <see cref="P:System.Windows.Forms.Control.Height"/> property value of the control. 
        /// </param>
        /// <param name="specified">
        /// A bitwise combination of the <see cref="T:System.Windows.Forms.BoundsSpecified"/> values. 
        /// </param>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            int newWidth = width;
            int newHeight = height;

            // Bounds are clamped to the driver's maximum surface. For example, a 4000-pixel width
            // with a MaxWidth of 3840 becomes 3840. Before a client exists there is no limit.
            if (Client != null)
            {
                newWidth = Math.Min(Client.Driver.Info.MaxWidth, newWidth);
                newHeight = Math.Min(Client.Driver.Info.MaxHeight, newHeight);
            }

            base.SetBoundsCore(x, y, newWidth, newHeight, specified);
        }

        /// <summary>
        /// Paints the background of the control.
        /// </summary>
        /// <param name="pevent">
        /// A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains information about the control to paint.
        /// </param>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // NOTE: The default implementation draws the BackgroundImage and BackColor.
            //       Which may obscure our image.
            if (Client == null)
            {
                // The base background is painted only before a client exists. After that the
                // rendered image covers the whole control.
                base.OnPaintBackground(pevent);
            }
        }

        /// <summary>
        /// OnPaint handler.
        /// </summary>
        /// <param name="e">
        /// Event data object.
        /// </param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // While drawing is suspended nothing is painted and no update events are raised.
            if (m_SuspendCount > 0)
            {
                return;
            }

            EventHub hub = EventHubController.Instance[EventHubKey];

            // The clip rectangle is limited to the client area. N3D rectangles are inclusive, so
            // the right and bottom edges are reduced by 1. For example, a clip of 0,0 with size
            // 100x50 becomes corners (0,0) and (99,49).
            Rectangle clipRectangle = Rectangle.Intersect(e.ClipRectangle, ClientRectangle);

            IRect2D invalidateRegion = N3DFactory.PrimitivesFactory.CreateRect2D(N3DFactory.PrimitivesFactory.CreateScreenPoint(clipRectangle.Left, clipRectangle.Top),
                                                                                 N3DFactory.PrimitivesFactory.CreateScreenPoint(clipRectangle.Right - 1, clipRectangle.Bottom - 1));
            bool updateSuccessful = false;

            if (m_Client != null && m_Client.Initialized == true)
            {
                // The buffer painting handlers draw first and the vector drawings second, both
                // onto the surface, before the surface is copied to the screen.
                PaintDoubleBuffer(invalidateRegion);
                PaintGraphicsDrawings(invalidateRegion);

                try
                {
                    // The driver's result is negated here, so a false return counts as a
                    // successful update.
                    updateSuccessful = !m_Client.Driver.UpdateScreenArea(this, invalidateRegion, invalidateRegion);
                }
                catch (CannotRestoreDevice)
                {
                    ReinitializeViewport();
                }
                
                if (updateSuccessful && hub != null)
                {
                    hub.Events[typeof(InvalidateRegion)].Invoke(this, InvalidateRegion.InvalidateAll);
                }
            }

            base.OnPaint(e);

            // DisplayUpdated is raised only by the canvas the context currently targets, so
            // canvases that are not active stay silent.
            if (hub != null && m_KnowledgeObjectContext.RenderCanvas == this)
            {
                hub.Events[typeof(DisplayUpdated)].Invoke(this, new DisplayUpdated.Arguments(new DisplayUpdated.Arguments.Values(this, invalidateRegion)));
            }
        }

        /// <summary>
        /// OnMouseLeave handler.
        /// </summary>
        /// <param name="e">
        /// Event data object.
        /// </param>
        protected override void OnMouseLeave(EventArgs e)
        {
            // A mouse up is synthesized when the pointer leaves with a button held, because the
            // real release may go to another window. It uses the tool's last mouse point.
            if (IsAMouseButtonPressed() == true &&
                m_InteractionController.Tool != null)
            {
                Point point = m_InteractionController.Tool.LastMousePoint;

                MouseEventArgs eventArgs = new MouseEventArgs(m_PressedMouseButton, MOUSE_SINGLE_CLICK, point.X, point.Y, 0);
                // While another mouse event is being handled, the synthesized release is queued,
                // and EndMouseProcessing replays it.
                if (m_ProcessingMouseEvent)
                {
                    m_QueuedMouseUpEvent = eventArgs;
                }
                else
                {
                    OnMouseUp(eventArgs);
                }
            }

            base.OnMouseLeave(e);
            RestoreContextMenu();
        }

        /// <summary>
        /// OnMouseDown handler.
        /// </summary>
        /// <param name="e">
        /// Event data object.
        /// </param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A second button pressed while one is already held is passed to the base class only.
            // The first button keeps ownership until it is released.
            if (m_InteractionEnabled == false || IsAMouseButtonPressed() == true)
            {
                base.OnMouseDown(e);
                return;
            }

            // The context is switched to this canvas before any selection or tool work, so that
            // work targets this canvas.
            EnsureCanvasIsActive(e.Location);

            BeginMouseProcessing();
            Focus();

            if (e.Button == MouseButtons.Left ||
                e.Button == MouseButtons.Right ||
                e.Button == MouseButtons.Middle)
            {
                m_PressedMouseButton = e.Button;
            }
            else
            {
                m_PressedMouseButton = MouseButtons.None;
            }

            Point point = new Point(e.X, e.Y);

            MouseState mouseState = CreateMouseState(point);

            // Track whether mouse was moved until button is released.
            m_MouseMovedWithButtonPressed = false;

            if (m_PressedMouseButton == MouseButtons.Left)
            {
                if (m_InteractionController.CanMouseDownChangeInteractionTool(mouseState) == true)
                {
                    // Are the Shift or ALT keys really pressed? (because they can be sticky&unreleased keys)
                    Keys modifierKeys = mouseState.ModifierKeys;
                    // Control is masked out, so Shift alone or Ctrl+Shift means manipulate, and
                    // Alt alone or Ctrl+Alt means rotate. Shift+Alt matches neither.
                    bool isManipulate = ((modifierKeys & ~Keys.Control) == Keys.Shift);
                    bool isRotate = ((modifierKeys & ~Keys.Control) == Keys.Alt);

                    if (isManipulate && m_ModeShortcutsEnabled)
                    {
                        // The previous context state is saved here and restored in OnMouseUp when
                        // the button is released.
                        m_SavedContextState = m_KnowledgeObjectContext.CurrentState;
                        m_SavedContextStateIsValid = true;
                        m_KnowledgeObjectContext.SetManipulationMode();
                    }
                    else if (isRotate && m_ModeShortcutsEnabled)
                    {
                        m_SavedContextState = m_KnowledgeObjectContext.CurrentState;
                        m_SavedContextStateIsValid = true;
                        m_KnowledgeObjectContext.SetRotationMode();
                    }
                }

                m_InteractionController.MouseDown(mouseState);
            }
            else if (m_PressedMouseButton == MouseButtons.Right)
            {
                // The press point is the reference for the movement tolerance and the start point
                // of a later camera rotation.
                m_RightClickPoint = point;

                // Any subsequent mouse move means start the rotate camera mode.
                m_MouseMovedWithButtonPressed = false;

                ContextMenuStrip contextMenuStrip;
                // A tool-specific menu replaces the canvas menu for this click. RestoreContextMenu
                // puts the original back on release or when the mouse leaves.
                if (m_InteractionController.TryFindContextMenuStrip(mouseState, out contextMenuStrip))
                {
                    ReplaceContextMenu(contextMenuStrip);
                }
            }
            else if (m_PressedMouseButton == MouseButtons.Middle)
            {
                m_MiddleClickPoint = point;

                // Any subsequent mouse move means start the pan mode.
                m_MouseMovedWithButtonPressed = false;
            }

            // notify framework
            ViewportClicked.Arguments.Values values = new ViewportClicked.Arguments.Values(m_KnowledgeObjectContext, e.X, e.Y, e.Button);
            EventHub viewportHub = EventHubController.Instance[EventHubKey];
            if (viewportHub != null)
            {
                viewportHub.Events[typeof(ViewportClicked)].Invoke(this, new ViewportClicked.Arguments(values));
            }

            if (EventHubKey != null)
            {
                EventHub hub = EventHubController.Instance[EventHubKey];
                if (hub != null)
                {
                    // RefreshUserInterface is raised only when a hub exists for the key.
                    hub.Events[typeof(RefreshUserInterface)].Invoke(this, new RefreshUserInterface.Arguments(
                                                                              new RefreshUserInterface.Arguments.Values()));
                }
            }

            EndMouseProcessing();
            base.OnMouseDown(e);

            // pass through double clicks for canvas double control
            bool isCtrlKeyPressed = ((mouseState.ModifierKeys & Keys.Control) != 0);
            // A plain left double click is recorded here and handled in OnMouseUp, after the
            // release has been processed.
            if (!isCtrlKeyPressed && e.Clicks == 2 && m_PressedMouseButton == MouseButtons.Left)
            {
                m_HasDoubleClicked = true;
            }
        }

        /// <summary>
        /// OnMouseMove handler.
        /// </summary>
        /// <param name="e">
        /// A MouseEventArgs object containing event data.
        /// </param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            Point point = new Point(e.X, e.Y);

            // Any subsequent mouse move means start the drag state mode.
            // Need to recreate it because mouse button state might change.
            MouseState mouseState = CreateMouseState(point);

            if (IsAMouseButtonPressed() == false)
            {
                base.OnMouseMove(e);
                return;
            }

            BeginMouseProcessing();

            // Only process mouse move events if the interaction with the render canvas is allowed.
            if (m_InteractionEnabled == true)
            {
                // check if the mouse is still in the bounds of the control - allow 2 pixels growth factor
                bool isMouseInBounds = (e.Y - 2 < ClientRectangle.Bottom &&
                                        e.Y + 2 > ClientRectangle.Top &&
                                        e.X + 2 > ClientRectangle.Left &&
                                        e.X - 2 < ClientRectangle.Right);
                
                m_MousePanMode = (m_PressedMouseButton == MouseButtons.Middle);
                m_MouseRotationMode = (m_PressedMouseButton == MouseButtons.Right);
                if ((m_MouseRotationMode || m_MousePanMode) && isMouseInBounds)
                {
                    // Determine if the mouse moved between the mouse down and up.
                    // If it has, then rotate state.
                    if (!m_MouseMovedWithButtonPressed)
                    {
                        // Once the movement passes the tolerance, the flag stays true until the
                        // button is released. The distance is measured from m_RightClickPoint.
                        m_MouseMovedWithButtonPressed = MouseDistanceMovedOverTolerance(e.X, e.Y);
                    }

                    if (m_MouseMovedWithButtonPressed)
                    {
                        if (m_MouseRotationMode)
                        {
                            // The mode is entered only on the first qualifying move of a drag, so
                            // the saved state is never overwritten by the camera mode.
                            if (!m_SavedContextStateIsValid)
                            {
                                m_SavedContextState = m_KnowledgeObjectContext.CurrentState;
                                m_SavedContextStateIsValid = true;
                                m_KnowledgeObjectContext.SetRotateCameraMode();
                                // A MouseDown is synthesized at the original press point, so the
                                // camera tool starts from where the button went down rather than
                                // from the current position.
                                m_InteractionController.MouseDown(CreateMouseState(m_RightClickPoint));
                            }

                            m_InteractionController.MouseMove(mouseState);
                        }
                        else if (m_MousePanMode)
                        {
                            if (!m_SavedContextStateIsValid)
                            {
                                m_SavedContextState = m_KnowledgeObjectContext.CurrentState;
                                m_SavedContextStateIsValid = true;
                                m_KnowledgeObjectContext.SetMoveCameraMode();
                                // The pan tool likewise starts from the middle-button press point.
                                m_InteractionController.MouseDown(CreateMouseState(m_MiddleClickPoint));
                            }

                            m_InteractionController.MouseMove(mouseState);
                        }
                    }
                }
                else if (m_PressedMouseButton == MouseButtons.Left && isMouseInBounds)
                {
                    if (DragMoveEnabled == false)
                    {
                        // With drag move disabled, left drags in manipulation or rotation mode are
                        // ignored entirely.
                        if (m_KnowledgeObjectContext.IsManipulationMode || m_KnowledgeObjectContext.IsRotationMode)
                        {
                            EndMouseProcessing();
                            base.OnMouseMove(e);
                            return;
                        }
                    }

                    m_InteractionController.MouseMove(mouseState);
                }
                else if (DragMoveEnabled == true &&
                    m_PressedMouseButton == MouseButtons.Left &&
                    m_InteractionController.Tool is ManipulateTool &&
                    m_KnowledgeObjectContext.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes & NodeCollector.Selector.SelectedNodes).Count > 0)
                {
                    EventHub hub = EventHubController.Instance[EventHubKey];

                    // DoDragDrop blocks until the drop finishes. The drag-tracking flags are reset
                    // afterwards so the next drag starts clean.
                    DragDropEffects effect = DoDragDrop(m_KnowledgeObjectContext, DragDropEffects.Move);
                    m_DraggedOntoNonRenderCanvas = m_NeedToCancelWhenDragEnter = false;

                    if (hub != null)
                    {
                        hub.Events[typeof(ViewportDragDropCompleted)].Invoke(
                            this, new ViewportDragDropCompleted.Arguments(new ViewportDragDropCompleted.Arguments.Values(effect)));
                    }
                }
            }

            // Moving with the right button beyond the tolerance removes the context menu, so the
            // release ends a rotation without popping up a menu.
            if (m_PressedMouseButton == MouseButtons.Right &&
                HasContextMenu &&
                m_RightClickPoint != Point.Empty &&
                MouseDistanceMovedOverTolerance(e.X, e.Y))
            {
                ReplaceContextMenu(null);
                m_RightClickPoint = Point.Empty;
            }

            EndMouseProcessing();
            base.OnMouseMove(e);
        }

        /// <summary>
        /// OnMouseUp handler.
        /// </summary>
        /// <param name="e">
        /// Event data object.
        /// </param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            Point point = new Point(e.X, e.Y);

            // Need to recreate it because mouse button state might change.
            MouseState mouseState = CreateMouseState(point);

            // Only the release of the button that started the interaction is handled. Other
            // releases go to the base class only.
            if (IsAMouseButtonPressed() == false || m_PressedMouseButton != e.Button)
            {
                base.OnMouseUp(e);
                return;
            }

            BeginMouseProcessing();
            // The display stays locked while the tool finishes, and it is unlocked near the end of
            // this method.
            FireLockDisplay();

            // The guard keeps a nested mouse up, such as a queued one replayed during this work,
            // from running the tool's release a second time.
            if (m_InteractionEnabled && !m_HandlingViewportMouseUp)
            {
                m_HandlingViewportMouseUp = true;

                if (m_InteractionController.Tool is ManipulateTool ||
                    m_InteractionController.Tool is RotateTool)
                {
                    // this is talked about a little more then needs to be.
                    FireContextModifiedEvent(true);
                }
                
                if (m_PressedMouseButton == MouseButtons.Left ||
                    m_MousePanMode == true ||
                    m_MouseRotationMode == true)
                {
                    // Right or middle releases reach the tool only if a rotate or pan actually
                    // started, which a plain right click never does.
                    m_InteractionController.MouseUp(mouseState);

                    // Any mode entered by a shortcut or a camera drag is undone here, and the
                    // saved state is then marked invalid.
                    if (m_SavedContextStateIsValid)
                    {
                        m_KnowledgeObjectContext.CurrentState = m_SavedContextState;
                        m_SavedContextState = KnowledgeObjectContextState.None;
                        m_SavedContextStateIsValid = false;
                    }
                }
                
                if (EventHubKey != null)
                {
                    EventHub hub = EventHubController.Instance[EventHubKey];
                    if (hub != null)
                    {
                        hub.Events[typeof(RefreshUserInterface)].Invoke(this, new RefreshUserInterface.Arguments(
                            new RefreshUserInterface.Arguments.Values()));
                    }
                }

                m_HandlingViewportMouseUp = false;
            }

            // All drag state is reset regardless of whether interaction was enabled.
            m_MouseMovedWithButtonPressed = false;
            m_MousePanMode = false;
            m_MouseRotationMode = false;
            m_PressedMouseButton = MouseButtons.None;

            RestoreContextMenu();
            FireUnlockDisplay();
            EndMouseProcessing();
            base.OnMouseUp(e);

            // pass through double clicks for canvas double control
            if (m_HasDoubleClicked)
            {
                m_HasDoubleClicked = false;
                // The double click is handled after all release work, including restoring the
                // context menu.
                m_DoubleClickNodeController.PartDoubleClicked(new Point(e.X, e.Y));
            }
        }

        /// <summary>
        /// WndProc handler.
        /// </summary>
        /// <param name="m">
        /// A Windows System.Windows.Forms.Message.        
        /// </param>
        protected override void WndProc(ref Message m)
        {
            const int WM_MOUSEWHEEL = 0x20A;

            if (m.Msg == WM_MOUSEWHEEL)
            {
                // This value is used only if reading WParam throws. It is negative, so the view
                // zooms out, and it equals four notches of 120.
                int delta = -480;
                try
                {
                    // AMD Video Card Processing MouseWheel HWND has a negative value, 2 bytes of data which is not accounted for in .NET.
                    // Using a try-catch statement until the W-Param Exception can be corrected in Core's interaction validation code. 
                    // Expected value for mouse events, but not crunched to the 16-bit value (0-150) like .NET is expecting.  (0x13c0 == 5056)
                    delta = m.WParam.ToInt32();

                    // According to Microsoft docs:
                    // The high-order word indicates the distance the wheel is rotated, expressed in multiples
                    // or divisions of WHEEL_DELTA, which is 120. A positive value indicates that the wheel was rotated forward, away from the user;
                    // a negative value indicates that the wheel was rotated backward, toward the user.
                    // The low-order word indicates whether various virtual keys are down; it can be one or more of the following values.
                    delta >>= 16;
                }
                catch (OverflowException)
                {
                    // Change nothing.
                }

                // do magnify or minimize operation
                OnMouseWheel(new MouseEventArgs(MouseButtons.None, NO_WHEEL_DELTA, NO_WHEEL_DELTA, NO_WHEEL_DELTA, delta));

                return;
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// <see cref="Control.OnMouseWheel"/> handler.
        /// </summary>
        /// <param name="e">A <see cref="MouseEventArgs"/> that contains the mouse event data.</param>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            Invariant.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");

            // Zooming is ignored while a configuration is loading or while interaction is
            // disabled.
            if (m_InteractionEnabled && !m_KnowledgeObjectContext.ConfigurationLoading)
            {    
                EnsureCanvasIsActive(e.Location);
                Focus();

                // this is because MouseEventArgs.Location is really in the client 
                // coordinates of the render canvas window, not the absolute x/y
                // when we construct a new POINT, we are assuming an absolute x/y coord
                ICamera camera = ActiveViewport.ActiveCamera;
                // The zoom is centered on the middle of the display rectangle, not on the pointer.
                Point zoomLocation = new Point(DisplayRectangle.X + DisplayRectangle.Width / 2, DisplayRectangle.Y + DisplayRectangle.Height / 2);

                try
                {
                    double newRatio = (e.Delta > 0) ? ZoomRatio : 1.0 / ZoomRatio;

                    // The smallest non-zero delta seen so far becomes the unit for one step, which
                    // keeps zooming working with devices that report finer steps.
                    if (Math.Abs(e.Delta) < m_MouseDeltaFactor &&
                        e.Delta != 0)
                    {
                        m_MouseDeltaFactor = Math.Abs(e.Delta);
                    }

                    // The exponent uses integer division. With a unit of 120, a delta of 240 gives
                    // 1.03^2 ≈ 1.061. A delta of 45 with a unit of 30 gives 1 step. A delta of 0
                    // gives a ratio of 1, so nothing changes.
                    newRatio = Math.Pow(newRatio, Math.Abs(e.Delta / m_MouseDeltaFactor));
                    EventHubController.Instance[EventHubKey].Events[typeof(ChangeZoom)].Invoke(this,
                        new ChangeZoom.Arguments(new ChangeZoom.Arguments.Values(camera, newRatio, true, zoomLocation, m_KnowledgeObjectContext)));

                    CanvasToolTip.Hide(this);
                }
                catch (ZoomLevelExceededException)
                {
                    CanvasToolTip.ToolTipIcon = ToolTipIcon.None;
                    CanvasToolTip.ToolTipTitle = string.Empty;
                    // When zooming stops at a limit, a centered tooltip shows the warning for
                    // ZoomToolTipAutoPopDelay milliseconds.
                    CanvasToolTip.Show(StringsResources.ZoomInLimitWarning, this, Width / 2, Height / 2, ZoomToolTipAutoPopDelay);
                }
                catch (ZoomLevelLowerLimitExceededException)
                {
                    CanvasToolTip.ToolTipIcon = ToolTipIcon.None;
                    CanvasToolTip.ToolTipTitle = string.Empty;
                    CanvasToolTip.Show(StringsResources.ZoomOutLimitWarning, this, Width / 2, Height / 2, ZoomToolTipAutoPopDelay);
                }
            }

            base.OnMouseWheel(e);
        }

        /// <summary>
        /// OnKeyDown handler.
        /// </summary>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // Escape is announced on the hub before the base class and the tool see the key.
                EventHub hub = EventHubController.Instance[EventHubKey];
                if (hub != null)
                {
                    hub.Events[typeof(EscapeKeyPressed)].Invoke(this, new EscapeKeyPressed.Arguments(new EscapeKeyPressed.Arguments.Values()));
                }
            }

            base.OnKeyDown(e);
            // The tool receives the key only if no KeyDown handler has marked it handled or
            // suppressed it.
            if (e.Handled == false && e.SuppressKeyPress == false)
            {
                m_InteractionController.KeyDown(e);
            }
        }

        /// <summary>
        /// OnKeyUp handler.
        /// </summary>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e.Handled == false && e.SuppressKeyPress == false)
            {
                m_InteractionController.KeyUp(e);
            }
        }

        /// <summary>
        /// Processes a tab key.
        /// </summary>
        /// <param name="forward">
        /// <see langword="true"/> to move forward in the tab order; <see langword="false"/> 
        /// to move backward in the tab order.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if the focus cycled successfully; <see langword="false"/> 
        /// if the formus could not be cycled.
        /// </returns>
        protected override bool ProcessTabKey(bool forward)
        {
            // keep the focus in the RenderCanvas if there was an acknowledgable callout
            // to highlight next.
            if (m_KnowledgeObjectContext.CalloutManager.ShowNextAcknowledgeableCallout() == true)
            {
                return true;
            }

            return base.ProcessTabKey(forward);
        }

        /// <summary>
        /// OnDragEnter handler.
        /// </summary>
        /// <param name="e">
        /// Set the effect field of the <see cref="T:System.Windows.Forms.DragEventArgs"/> 
        /// to specify the action that is desired.
        /// </param>
        protected override void OnDragEnter(DragEventArgs e)
        {
            // The effect defaults to None, so only drags that carry this canvas's own context are
            // accepted.
            e.Effect = DragDropEffects.None;

            // A drag that came back after passing over another container is marked for
            // cancellation instead of being accepted.
            if (m_DraggedOntoNonRenderCanvas)
            {
                m_NeedToCancelWhenDragEnter = true;
                return;
            }

            // The comparison is by reference, so data from another context, or of another type, is
            // rejected.
            if (e.Data.GetData(typeof(KnowledgeObjectContext)) == m_KnowledgeObjectContext)
            {
                e.Effect = DragDropEffects.Move;
            }

            base.OnDragEnter(e);
        }

        /// <summary>
        /// Handles the <see cref="Control.DragOver"/> event.
        /// </summary>
        /// <param name="drgevent">
        /// A <see cref="DragEventArgs"/> that contains the event data.
        /// </param>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            // Once cancellation is pending, DragOver events are no longer passed on.
            if (m_NeedToCancelWhenDragEnter)
            {
                return;
            }
            
            base.OnDragOver(drgevent);
        }
        
        /// <summary>
        /// Called when [buffer painting].
        /// </summary>
        /// <param name="pevent">The pevent.</param>
        protected void OnBufferPainting(PaintEventArgs pevent)
        {
            if (BufferPainting != null)
            {
                BufferPainting(this, pevent);
            }
        }

        /// <summary>
        /// OnResize handler.
        /// </summary>
        /// <param name="e">
        /// Event data object.
        /// </param>
        protected override void OnResize(EventArgs e)
        {
            if (m_ActiveViewport == null)
            {
                base.OnResize(e);
                return;
            }

            // Assume N3D's view range to be [0, Width-1] - a safe range assumption barring documentation, concrete evidence
            IScreenPoint topLeft = N3DFactory.PrimitivesFactory.CreateScreenPoint(0, 0);
            // The corners are inclusive, so the bottom-right corner is Width-1 and Height-1.
            IScreenPoint bottomRight = N3DFactory.PrimitivesFactory.CreateScreenPoint(Width - 1, Height - 1);

            // Overwriting size of canvases that are docked to the bottom of a container, causes
            // appears due to overflowing into past-the-bottom pixels.
            // Some code and logic is needed to prevent a 0,0 size position from being set.
            // We will have a minimum 2x2 viewport, regardless of the screen resolution that actually needs to be updated.
            if (bottomRight.X > topLeft.X && bottomRight.Y > topLeft.Y)
            {
                IRect2D newViewportLocation = N3DFactory.PrimitivesFactory.CreateRect2D(topLeft, bottomRight);
                SetActiveViewportSize(newViewportLocation);
            }

            base.OnResize(e);
        }

        /// <summary>
        /// <see cref="Control.OnQueryContinueDrag"/> handler.
        /// </summary>
        /// <param name="e">A <see cref="QueryContinueDragEventArgs"/> that contains the query event data.</param>
        protected override void OnQueryContinueDrag(QueryContinueDragEventArgs e)
        {
            if (m_NeedToCancelWhenDragEnter)
            {
                // The drag is cancelled and both flags are cleared, so the next drag starts fresh.
                e.Action = DragAction.Cancel;
                m_DraggedOntoNonRenderCanvas = m_NeedToCancelWhenDragEnter = false;
                return;
            }

            Control selfContainer = GetTopmostParentControl();            
            Control controlAtCursor = GetDescendantControlAtPoint(selfContainer, Cursor.Position);

            // Hovering over any container control other than a render canvas marks the drag as
            // having left, so re-entering the canvas cancels it.
            if ((controlAtCursor is ContainerControl) &&
                !(controlAtCursor is RenderCanvas))
            {
                m_DraggedOntoNonRenderCanvas = true;
            }

            base.OnQueryContinueDrag(e);
        }

        /// <summary>
        /// Ensures the canvas is active. In EAT, multiple canvases can be shown at once. This ensures that the context
        /// targets the canvas being interacted with.
        /// </summary>
        /// <param name="location">Location from the point of interaction.</param>
        private void EnsureCanvasIsActive(Point location)
        {
            Precondition.ArgumentNotNull(location, "location");
            Invariant.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");

            // Components appear to get auto selected after doing a frame all.
            // The context render canvas is switched to this one, because the selection was really in the last render canvas.
            if (this != m_KnowledgeObjectContext.RenderCanvas)
            {
                // The context's target canvas is switched before the hit test below, so that
                // selection applies to this canvas.
                m_KnowledgeObjectContext.RenderCanvas = this;
                
                // If a workspace object is picked up at the point,
                // the current selection is cleared.
                if (TargetWorkspace.SelectWorkspaceObject(location) != null)
                {
                    m_KnowledgeObjectContext.SelectionController.DeselectAll();
                }
            }
        }

        /// <summary>
        /// Paints the double buffer.
        /// </summary>
        /// <param name="invalidRegion">
        /// The invalid region.
        /// </param>
        private void PaintDoubleBuffer(IRect2D invalidRegion)
        {
            Precondition.ObjectNotNull(invalidRegion, "invalidRegion");
            Invariant.ObjectNotNull(m_Client, "m_Client");
            Invariant.Check(m_Client.Initialized, "Client is not initialized");

            // The surface is locked only when someone is subscribed to BufferPainting.
            if (BufferPainting != null)
            {
                using (ISurface surface = m_Client.Driver.CreateSurface())
                {
                    IImageData data = N3DFactory.WorkspaceFactory.CreateImageData();
                    
                    // Lock the surface and see if it's now ok to get the device context.
                    bool lockState = surface.Lock(ref invalidRegion, ref data);

                    // If the surface cannot be locked, nothing is drawn for this paint.
                    if (lockState == false)
                    {
                        return;
                    }

                    try
                    {
                        // The Bitmap wraps the locked surface memory directly, so it is disposed
                        // before the surface is unlocked.
                        Bitmap bitmap = new Bitmap(data.Width, data.Height, data.Pitch, PixelFormat.Format32bppArgb, data.Bits);
                        using (Graphics pan = Graphics.FromImage(bitmap))
                        {
                            // A vertically flipped surface is drawn through a mirrored transform,
                            // so handlers can draw top-down as usual.
                            if (data.FlipH)
                            {
                                pan.TranslateTransform(0, invalidRegion.Height);
                                pan.ScaleTransform(1, -1);
                            }

                            // The origin is shifted so that handlers draw in control coordinates
                            // within the locked region.
                            pan.TranslateTransform(-invalidRegion.Left, -invalidRegion.Top);
                            OnBufferPainting(new PaintEventArgs(pan, new Rectangle(invalidRegion.Left, invalidRegion.Top, invalidRegion.Width, invalidRegion.Height)));
                        }

                        bitmap.Dispose();
                    }
                    finally
                    {
                        surface.Unlock(data);
                    }
                }
            }
        }

        /// <summary>
        /// Paints the graphics vector drawings.
        /// </summary>
        /// <param name="invalidateRegion">The invalidate region.</param>
        private void PaintGraphicsDrawings(IRect2D invalidateRegion)
        {
            using (ISurface surface = m_Client.Driver.CreateSurface())
            {
                IImageData data = N3DFactory.WorkspaceFactory.CreateImageData();
                Rectangle clipRect = new Rectangle(invalidateRegion.Left, invalidateRegion.Top, invalidateRegion.Width, invalidateRegion.Height);

                // The clip rectangle is taken before Lock, which receives the region by reference.
                bool lockState = surface.Lock(ref invalidateRegion, ref data);
                
                // Lock the surface and see if it's now ok to get the device context.
                if (lockState == false)
                {
                    return;
                }

                try
                {
                    Bitmap bitmap = new Bitmap(data.Width, data.Height, data.Pitch, PixelFormat.Format32bppArgb, data.Bits);
                    using (Graphics pan = Graphics.FromImage(bitmap))
                    {
                        if (data.FlipH)
                        {
                            pan.TranslateTransform(0, invalidateRegion.Height);
                            pan.ScaleTransform(1, -1);
                        }

                        // This loop and the Refresh call in GraphicDrawing specify the clipping rectangle
                        // for repainting. The Refresh call is not delayed until the Invalidate,
                        // Update, and Refresh calls all terminated, because otherwise the form and window
                        // wouldn't handle the rest of the WM_PAINT message and the form border would not
                        // be repainted if specified.

                        // Walk the control list backwards so that higher control types get drawn on top.
                        for (int index = Controls.Count - 1; index >= 0; index--)
                        {
                            // The drawings are kept as controls and are held in the collection.
                            GraphicDrawing drawing = Controls[index] as GraphicDrawing;

                            // Callout boxes are excluded from this pass.
                            if (drawing != null && drawing.Visible == true && !(drawing is ICalloutBoxUserInterface))
                            {
                                // Note: The translation of the drawing is applied in the GraphicDrawing onPaint handler. 
                                GraphicsContainer translateTransformContainer = pan.BeginContainer();
                                drawing.Refresh(clipRect, pan);
                                pan.EndContainer(translateTransformContainer);
                            }
                        }
                    }

                    bitmap.Dispose();
                }
                finally
                {
                    surface.Unlock(data);
                }             
            }
        }

        /// <summary>
        /// Determines whether a mouse button is pressed on the canvas.
        /// </summary>
        /// <returns>
        /// <see langword="true"/> if a mouse button is pressed; <see langword="false"/> otherwise.
        /// </returns>
        private bool IsAMouseButtonPressed()
        {
            return !(m_PressedMouseButton == MouseButtons.None);
        }
        
        /// <summary>
        /// Begin the processing of a mouse event.
        /// </summary>
        private void BeginMouseProcessing()
        {
            // Mouse handling is not reentrant. A queued release must have been replayed before a
            // new event starts.
            Precondition.Check(m_ProcessingMouseEvent == false, "Mouse event recursively invoked.");
            Precondition.Check(m_QueuedMouseUpEvent == null, "Member m_QueuedMouseUpEvent not cleared.");

            m_ProcessingMouseEvent = true;
        }

        /// <summary>
        /// Ends the processing of a mouse event.
        /// </summary>
        private void EndMouseProcessing()
        {
            m_ProcessingMouseEvent = false;
            if (m_QueuedMouseUpEvent != null)
            {
                // The queue is cleared and the flag reset before replaying, so the replayed
                // OnMouseUp can pass BeginMouseProcessing.
                MouseEventArgs eventArgs = m_QueuedMouseUpEvent;
                m_QueuedMouseUpEvent = null;
                OnMouseUp(eventArgs);
            }
        }

        /// <summary>
        /// Recursively determines the descendant control at the specified point.
        /// </summary>
        /// <param name="startControl">Control from which to begin the search, inclusive.</param>
        /// <param name="screenPosition">Position to search from, in screen coordinates.</param>
        /// <returns>Returns deepest descendant found, else startControl.</returns>
        private Control GetDescendantControlAtPoint(Control startControl, Point screenPosition)
        {
            Precondition.ArgumentNotNull(startControl, "startControl");

            Control currentControl = startControl;

            while (true)
            {
                // The search descends until no child lies under the point, and the deepest control
                // found is returned.
                Control nextControl = currentControl.GetChildAtPoint(currentControl.PointToClient(screenPosition));
                if (nextControl == null)
                {
                    return currentControl;
                }

                currentControl = nextControl;
            }
        }

        /// <summary>
        /// Returns topmost parent control.
        /// </summary>
        /// <returns>The control.</returns>
        private Control GetTopmostParentControl()
        {
            Control self = this;

            while (self.Parent != null)
            {
                self = self.Parent;
            }

            return self;
        }

        /// <summary>
        /// Called when context state is changed.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Arguments' object.</param>
        private void OnContextStateChanged(object sender, ContextStateChanged.Arguments e)
        {
            // the context is deeper
            bool isContextView = (e.ValueObject.NewState & KnowledgeObjectContextState.ContextView) != 0;
            // Part selection is turned off while the context is in context view and back on
            // otherwise.
            AllowPartSelection = !isContextView;
        }

        /// <summary>
        /// Called when [set zorder].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RallaLia.PKM.Framework.Events.SetZorder.Arguments"/> instance containing the event data.</param>
        private void OnSetZorder(object sender, SetZorder.Arguments e)
        {
            // This notification for Configuration level callouts/drawings was being picked up by every
            // RenderCanvas, causing the SetZorder arrangement to happen more than once, leading to issues with tab stops
            // vs. default Zorder on startup.  The duplication is prevented by only
            // respecting the notification on the primary canvas, since that is its only intended usage right now.
            if (this != m_KnowledgeObjectContext.PrimaryCanvas)
            {
                return;
            }

            FireLockDisplay();
            try
            {
                // The drawings are cleared and rebuilt in the order the event supplies, which
                // defines their stacking.
                m_KnowledgeObjectContext.ActiveConfiguration.DrawingManager.Clear();

                foreach (IGraphicDrawing drawing in e.ValueObject.GraphicDrawings)
                {
                    if (drawing is ICalloutBox)
                    {
                        ArrangeCallout(drawing as ICalloutBox);
                    }
                    else
                    {
                        ArrangeDrawing(drawing);
                    }
                }
            }
            finally
            {
                FireUnlockDisplay();
            }
        }

        /// <summary>
        /// Arranges the callout.
        /// </summary>
        /// <param name="calloutBox">The callout box.</param>
        private void ArrangeCallout(ICalloutBox calloutBox)
        {
            // A callout is arranged only when its parent callout exists and is visible.
            if (calloutBox.ParentCallout != null &&
                calloutBox.ParentCallout.IsVisible == true)
            {
                Control calloutControl = calloutBox.View as Control;
                Invariant.ObjectNotNull(calloutControl, "calloutControl");

                // Note: Add the control before sending it to back to maintain its z-order with
                // the parent callout.
                if (Controls.Contains(calloutControl) == false)
                {
                    // The control must be in the collection before the parent is sent to back, so
                    // it keeps its z-order relative to the parent.
                    Controls.Add(calloutControl);
                }
                
                // Send the callout BEFORE its parent which initiates all other callouts
                calloutBox.ParentCallout.SendToBack();
                
                // follow sticky note arrangement via SetZOrder notification
                calloutBox.IsZOrdered = true;
            }
        }

        /// <summary>
        /// Arranges the drawing.
        /// </summary>
        /// <param name="graphicDrawing">The graphic drawing.</param>
        private void ArrangeDrawing(IGraphicDrawing graphicDrawing)
        {
            OutlineDrawing outlineDrawingToBeArranged = graphicDrawing as OutlineDrawing;

            if (outlineDrawingToBeArranged != null)
            {
                // Naive check to see if we should even render this type of drawing:
                // the associated part must be in the target workspace of the primary canvas.
                if (outlineDrawingToBeArranged.AssociatedPart != null &&
                    m_KnowledgeObjectContext.PrimaryCanvas.TargetWorkspace.Contains(outlineDrawingToBeArranged.AssociatedPart.Part) == false)
                {
                    return;
                }

                // Manual update/refresh suspension until graph is fully rebuilt/activated.
                IOutlineDrawing drawingToAdd = outlineDrawingToBeArranged.Clone();
                drawingToAdd.SuspendUpdate();

                m_KnowledgeObjectContext.ActiveConfiguration.DrawingManager.Add(drawingToAdd);
                
                drawingToAdd.ResumeUpdate();

                if (drawingToAdd.AssociatedPart != null)
                {
                    // The drawing's position relative to its part is set using the primary
                    // viewport's camera.
                    m_KnowledgeObjectContext.ActiveConfiguration.DrawingManager.EnsureDrawingRelativePosition(drawingToAdd, m_KnowledgeObjectContext.PrimaryViewport.ActiveCamera);
                }

                // Need to ensure an invalidate is called before the send to back occurs,
                // because the invalidate will refresh (BringToFront) the stacking because it uses the control collection.
                Invariant.Check(drawingToAdd is UserControl, "Unsupported type");
                (drawingToAdd as UserControl).Invalidate();
                (drawingToAdd as UserControl).SendToBack();
            }
        }

        /// <summary>
        /// Handles the toggle all controls.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="arguments">The arguments.</param>
        private void ToggleAllControlsHandler(object sender, ToggleAllControls.Arguments arguments)
        {
            // The field is set directly, so this handler does not check whether the canvas is
            // disposed.
            m_InteractionEnabled = arguments.ValueObject.AllControlsEnabled;
        }

        /// <summary>
        /// Replaces the context menu with the specified temporaryReplacement.
        /// </summary>
        /// <param name="temporaryReplacement">The temporary replacement.</param>
        private void ReplaceContextMenu(ContextMenuStrip temporaryReplacement)
        {
            // If context menu is already replaced. We don't want to cache the context
            // menu strip again.
            if (!m_ContextMenuReplaced)
            {
                // Only the first replacement caches the original menus. Later ones would otherwise
                // cache a temporary menu as the original.
                m_PreviousContextMenu = ContextMenu;
            }
            
            // Both menu kinds are replaced together, so the old-style ContextMenu cannot show in
            // place of the strip.
            ContextMenu = null;

            // If context menu is already replaced. We don't want to cache the context
            // menu strip again.
            if (!m_ContextMenuReplaced)
            {
                m_PreviousContextMenuStrip = ContextMenuStrip;
            }
            
            ContextMenuStrip = temporaryReplacement;
            
            m_ContextMenuReplaced = true;
        }
        
        /// <summary>
        /// Restores the context menu to its stored value via Replace.
        /// </summary>
        private void RestoreContextMenu()
        {
            if (m_ContextMenuReplaced)
            {
                ContextMenu = m_PreviousContextMenu;
                m_PreviousContextMenu = null;
                // Restoring also clears the right-click point, which disables the move-tolerance
                // menu check until the next right press.
                m_RightClickPoint = Point.Empty;

                ContextMenuStrip = m_PreviousContextMenuStrip;
                m_PreviousContextMenuStrip = null;
                m_ContextMenuReplaced = false;
            }
        }

        /// <summary>
        /// Sets the active viewport size.
        /// </summary>
        /// <param name="size">The size.</param>
        private void SetActiveViewportSize(IRect2D size)
        {
            Precondition.ObjectNotNull(m_KnowledgeObjectContext, "context");

            // The display is locked around the resize and is unlocked even if setting the size
            // throws.
            FireLockDisplay();
            try
            {
                m_ActiveViewport.Size = size;
            }
            finally
            {
                FireUnlockDisplay();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has context menu.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has context menu; otherwise, <c>false</c>.
        /// </value>
        private bool HasContextMenu
        {
            get
            {
                return ContextMenu != null || ContextMenuStrip != null;
            }
        }

        /// <summary>
        /// Fires the context modified event.
        /// </summary>
        /// <param name="modified">The modified flag.</param>
        private void FireContextModifiedEvent(bool modified)
        {
            EventHub inputHub = EventHubController.Instance[EventHubKey];
            
            if (inputHub != null)
            {
                inputHub.Events[typeof(ContextModified)].Invoke(this,
                    new ContextModified.Arguments(new ContextModified.Arguments.Values(m_KnowledgeObjectContext, modified)));
            }
        }

        /// <summary>
        /// Fires the update status bar event.
        /// </summary>
        /// <param name="composerStateText">Name of the composer state.</param>
        private void FireUpdateStatusBarEvent(string composerStateText)
        {
            EventHub inputHub = EventHubController.Instance[EventHubKey];

            if (inputHub != null)
            {
                inputHub.Events[typeof(UpdateStatusBar)].Invoke(this,
                    new UpdateStatusBar.Arguments(new UpdateStatusBar.Arguments.Values(composerStateText)));
            }
        }

        /// <summary>
        /// Fires the display lock event.
        /// </summary>
        private void FireLockDisplay()
        {
            EventHub eventHub = EventHubController.Instance[EventHubKey];

            if (eventHub != null)
            {
                eventHub.Events[typeof(LockDisplay)].Invoke(this, null);
            }
        }

        /// <summary>
        /// Fires the unlock display event.
        /// </summary>
        private void FireUnlockDisplay()
        {
            EventHub eventHub = EventHubController.Instance[EventHubKey];

            if (eventHub != null)
            {
                eventHub.Events[typeof(UnlockDisplay)].Invoke(this, null);
            }
        }
        
        /// <summary>
        /// Notifies the framework before a certain undo/redo action begins.
        /// </summary>
        /// <param name="undoActionType">The type of the undo action.</param>
        /// <param name="undoableActionArguments">The undoable action arguments.</param>
        private void NotifyBeforeAction(UndoRedoType undoActionType, UndoableActionArgs undoableActionArguments)
        {
            EventHub eventHub = EventHubController.Instance[EventHubKey];

            if (eventHub != null)
            {
                SetUndoBeforeAction.Arguments.Values values = new SetUndoBeforeAction.Arguments.Values(undoActionType, undoableActionArguments);
                SetUndoBeforeAction.Arguments eventArguments = new SetUndoBeforeAction.Arguments(values);
                eventHub.Events[typeof(SetUndoBeforeAction)].Invoke(this, eventArguments);
            }
        }

        /// <summary>
        /// Notifies the framework after a certain undo/redo action ends.
        /// </summary>
        /// <param name="undoActionType">The type of the undo action.</param>
        /// <param name="undoableActionArguments">The undoable action arguments.</param>
        private void NotifyAfterAction(UndoRedoType undoActionType, UndoableActionArgs undoableActionArguments)
        {
            EventHub eventHub = EventHubController.Instance[EventHubKey];

            if (eventHub != null)
            {
                SetUndoAfterAction.Arguments.Values values = new SetUndoAfterAction.Arguments.Values(undoActionType, undoableActionArguments);
                SetUndoAfterAction.Arguments eventArguments = new SetUndoAfterAction.Arguments(values);
                eventHub.Events[typeof(SetUndoAfterAction)].Invoke(this, eventArguments);
            }
        }

        /// <summary>
        /// Mouse distance moved over tolerance method.
        /// </summary>
        private bool MouseDistanceMovedOverTolerance(int mouseX, int mouseY)
        {
            // The distance is always measured from the right-click point. Movement must exceed
            // MinimumMouseMoveDistance, which is 5 pixels.
            return m_RightClickPoint.IsDistanceGreaterThan(new Point(mouseX, mouseY), MinimumMouseMoveDistance);
        }

        /// <summary>
        /// Draws the scaled callouts and shapes to image.
        /// </summary>
        /// <param name="imageForDrawing">The scaled image on which the callouts/shapes to be drawn.</param>
        /// <param name="scaleToApply">The scale to apply if different than the image scale.</param>
        private void DrawScaledCalloutsAndShapesToImage(Bitmap imageForDrawing, float scaleToApply)
        {
            using (Graphics scaledThumb = Graphics.FromImage(imageForDrawing))
            {
                scaledThumb.SmoothingMode = SmoothingMode.AntiAlias;
                scaledThumb.InterpolationMode = InterpolationMode.HighQualityBicubic;
                // Overlays are drawn at their unscaled size and the transform enlarges them. The
                // size passed is therefore the image size divided by the scale, for example 1200 /
                // 1.5 = 800.
                scaledThumb.ScaleTransform(scaleToApply, scaleToApply);

                // Computing the size of the image for callout drawing and draw icons
                Invariant.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");

                if (m_KnowledgeObjectContext.ActiveConfiguration != null)
                {
                    m_KnowledgeObjectContext.ActiveConfiguration.DrawingManager.DrawOutlineDrawingSnapshot(scaledThumb,
                        new Size((int)(imageForDrawing.Width / scaleToApply), (int)(imageForDrawing.Height / scaleToApply)));
                }
                
                m_KnowledgeObjectContext.CalloutManager.DrawCalloutSnapshot(scaledThumb,
                    new Size((int)(imageForDrawing.Width / scaleToApply), (int)(imageForDrawing.Height / scaleToApply)));

                scaledThumb.ResetTransform();
            }
        }

        /// <summary>
        /// Method to create the mouse state object for the given mouse operation.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <returns>The mouse state object for the given mouse operation.</returns>
        private MouseState CreateMouseState(Point point)
        {
            // The modifier keys are read when the state is created, so each handler builds a new
            // state instead of reusing one from an earlier event.
            return new MouseState(point, ModifierKeys, m_PressedMouseButton);
        }

        /// <summary>
        /// Initializes component.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            this.Name = "RenderCanvas";

            ResumeLayout(false);
        }
        #endregion

        #region Implementation of IEventAware

        /// <summary>
        /// Gets a value indicating whether this instance is disposed.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is disposed; otherwise, <c>false</c>.
        /// </value>
        bool IEventAware.IsDisposed
        {
            get
            {
                return IsDisposed;
            }
        }

        #endregion

        #region Implementation of IIsDisposed

        /// <summary>
        /// Gets a value indicating whether this instance is disposed.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is disposed; otherwise, <c>false</c>.
        /// </value>
        bool IIsDisposed.IsDisposed
        {
            get
            {
                return IsDisposed;
            }
        }

        #endregion
    }
}
