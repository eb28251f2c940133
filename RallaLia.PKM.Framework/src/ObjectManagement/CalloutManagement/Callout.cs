using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.GraphicDrawingManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.LinkManagement;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.N3DServices;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Framework.Resources;

using RallaLia.Extensibility.Events;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using NodeModifier = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;
using ICamera = RallaLia.Extensibility.KnowledgeObject.Camera.ICamera;
using IViewport = RallaLia.Extensibility.KnowledgeObject.IViewport;

namespace RallaLia.PKM.Framework.ObjectManagement.CalloutManagement
{
  /// <summary>
  /// Represents a callout. Can be attached to one part or can be a floating
  /// callout.
  /// </summary>
  public class Callout : ICallout, IHasImage, IDisposable
  {
    #region Callout members

    /// <summary>
    /// Raised when the visibility of the callout changes.
    /// </summary>
    public event EventHandler<RallaLia.Extensibility.Events.EventArgs<bool>> IsVisibleChanged;

    private int m_HandlingLockCount;

    /// <summary>
    /// The event hub used to raise and receive events.
    /// </summary>
    private readonly EventHub m_EventHub;

    /// <summary>
    /// The event hub subscriptions held by this callout.
    /// </summary>
    private readonly EventHubSubscriptions m_EventHubSubscriptions;

    /// <summary>
    /// The size of the active viewport.
    /// </summary>
    private IRect2D m_ViewportSize = N3DFactory.PrimitivesFactory.CreateRect2D();

    /// <summary>
    /// The minimum point of the part's bounding box when the target voxel was last updated.
    /// </summary>
    private IPointInt3D m_OldBoundingBoxMinPoint = N3DFactory.PrimitivesFactory.CreatePointInt3D();
    
    #region ICallout Interface Implementation

    /// <summary>
    /// The underlying model of this callout.
    /// </summary>
    private ICalloutBox m_Model;

    /// <summary>
    /// This is a copy of the Model's offset, but kept here to avoid boxing etc for each
    /// callout.
    /// </summary>
    /// <remarks>
    /// The offset of the callout box centre from the TargetEndpoint.
    /// </remarks>
    private Point m_BoxCentreOffset = new Point(0, 0);
    /// <summary>
    /// The offset of the callout box centre from the TargetEndpoint.
    /// </summary>
    public Point CalloutBoxCentreOffset
    {
      get { return m_BoxCentreOffset; }
      set
      {
        if (!m_BoxCentreOffset.Equals(value))
        {
          m_BoxCentreOffset = value;
          SetCalloutBoxAbsoluteCustomLocation(GetCalloutLocation());
          UpdateCalloutConnectorPosition();
        }
      }
    }

    public ICalloutBox CalloutBox
    {
      get { return m_Model; }
    }

    /// <summary>
    /// The context we are a part of.
    /// </summary>
    private IKnowledgeObjectContext m_Context;

    /// <summary>
    /// See IsFloatingCallout property.
    /// </summary>
    private CalloutConnector m_CalloutConnector;

    /// <summary>
    /// Keeps track of the callout connector to this callout. Refreshed every tick if it is not
    /// a floating callout.
    /// </summary>
    public IGraphicDrawing Connector
    {
      get { return m_CalloutConnector; }
    }

    /// <summary>
    /// The size of the visible part of the callout box.
    /// </summary>
    public Size CalloutBoxSize
    {
      get 
      {      
        if (m_Model != null)
        {
          return m_Model.AbsoluteCustomSize;
        }
        return Size.Empty;
      }
      set 
      {
        // No null check on m_Model here, unlike the getter.
        Rectangle oldBounds = m_Model.AbsoluteCustomRectangle;
        // The size is held between the minimum shape size and MaxCalloutDimension (2000) on each
        // axis.
        Size newSize = new Size(Math.Max(value.Width, GraphicDrawing.MinimumShapeSize.Width),
          Math.Max(value.Height, GraphicDrawing.MinimumShapeSize.Height));
        newSize = new Size(Math.Min(newSize.Width, MaxCalloutDimension), Math.Min(newSize.Height, MaxCalloutDimension));
        // Resizing keeps the box centre in place. For example, X 100 and width 300 resized to 200
        // give X 100 + (300 - 200) / 2 = 150.
        Point newOffset = new Point(oldBounds.X + (oldBounds.Width - newSize.Width)/2, oldBounds.Y + (oldBounds.Height - newSize.Height)/2);
        m_Model.AbsoluteCustomRectangle = new Rectangle(newOffset, newSize);
      }
    }

    /// <summary>
    /// The margin defined around the text.
    /// </summary>
    public Padding TextMargin
    {
      get
      {
        if (m_Model != null)
        {
          return m_Model.TextMargin;
        }
        return Padding.Empty;
      }
      set
      {
        Invariant.ObjectNotNull(m_Model, "m_Model");
        m_Model.TextMargin = value;
      }
    }

    /// <summary>
    /// The screen position of the endpoint position. The point on the part, or the centre of the view if fixed or floating callout.
    /// </summary>
    public Point TargetEndPoint
    {
      get { return m_TargetEndpoint; }
    }

    /// <summary>
    /// The screen position of the endpoint 
    /// </summary>
    private Point m_TargetEndpoint = new Point();

    /// <summary>
    /// The bounds of the callout, including the entire callout area.
    /// </summary>
    public Rectangle Bounds
    {
      get
      {
        if (m_Model == null)
        {
          return Rectangle.Empty;
        }
        else if (IsFloatingCallout)
        {
          return m_Model.Bounds;
        }

        // A part callout's bounds cover both the box and the connector.
        int minXLocation = Math.Min(m_Model.Left, m_CalloutConnector.Left);
        int minYLocation = Math.Min(m_Model.Top, m_CalloutConnector.Top);
        Rectangle combinedBounds = new Rectangle(
          minXLocation,                             //x
          minYLocation,                             //y
          Math.Max(m_Model.Right, m_CalloutConnector.Right) - minXLocation,
          Math.Max(m_Model.Bottom, m_CalloutConnector.Bottom) - minYLocation);
        
        return combinedBounds;
      }
    }

    /// <summary>
    /// Whether the context menu can be displayed.
    /// </summary>
    public bool ContextMenuVisibility
    {
      get
      {
        Invariant.ObjectNotNull(m_Model, "m_Model");
        return m_Model.ContextMenuVisibility; 
      }
      set 
      {
        Invariant.ObjectNotNull(m_Model, "m_Model");
        m_Model.ContextMenuVisibility = value; 
      }
    }

    /// <summary>
    /// Whether the callout can be acknowledged read when viewing.
    /// </summary>
    public static bool DefaultIsAcknowledgeable = false;
    /// <summary>
    /// Backing field for IsAcknowledgeable property.
    /// </summary>
    private bool m_IsAcknowledgeable = DefaultIsAcknowledgeable;
    /// <summary>
    /// Whether the callout can be acknowledged read when viewing.
    /// </summary>
    public bool IsAcknowledgeable
    {
      get
      { 
        return m_IsAcknowledgeable; 
      }
      set
      {
        // An unchanged value returns early, so the callout style is kept.
        if (m_IsAcknowledgeable == value)
        {
          return;
        }
        m_IsAcknowledgeable = value;
        if (m_Model != null)
        {
          m_Model.SetAcknowledgeable(value);
        }
        ClearCalloutStyle();
      }
    }

    /// <summary>
    /// The default string resource for the accepting acknowledgement text.
    /// </summary>
    private static readonly string DefaultAcknowledgeTextResource = "DefaultCalloutAcknowledgeTextString";
    /// <summary>
    /// The text to display at the bottom of the callout, eg "I have read this callout."
    /// If an empty string, just leaves a blank area at the bottom.
    /// </summary>
    public static readonly string DefaultAcknowledgeText = FrameworkResourceManager.GetString(DefaultAcknowledgeTextResource);
    /// <summary>
    /// Backing field for AcknowledgeText property.
    /// </summary>
    private string m_AcknowledgeText = FrameworkResourceManager.GetString(DefaultAcknowledgeTextResource);
    /// <summary>
    /// The text to display at the bottom of the callout, eg "I have read this callout."
    /// If an empty string, just leaves a blank area at the bottom.
    /// </summary>
    public string AcknowledgeText
    {
      get
      { 
        return m_AcknowledgeText; 
      }
      set
      {
        // An unchanged text returns early, so the callout style is kept.
        if (m_AcknowledgeText == value)
        {
          return;
        }
        m_AcknowledgeText = value;
        if (m_Model != null)
        {
          m_Model.UpdateAcknowledgeText();
        }
        ClearCalloutStyle();
      }
    }

    /// <summary>
    /// The ID of the callout style to use when drawing the callout box.
    /// </summary>
    private string m_StyleID = string.Empty;
    /// <summary>
    /// The ID of the callout style to use when drawing the callout box.
    /// </summary>
    public string CalloutStyleID
    {
      get
      {
        return m_StyleID;
      }
      set
      {
        m_StyleID = value;
      }
    }

    /// <summary>
    /// True when the callout is asking the reader to check that they have read it.
    /// </summary>
    /// <remarks>
    /// If other marking schemes are introduced in the future the semantics will change.
    /// </remarks>
    public bool AwaitingAcknowledgement
    {
      get
      {
        return m_Model.AwaitingAcknowledgement;
      }
    }

    /// <summary>
    /// Whether or not the location of the callout is fixed on the screen.
    /// </summary>
    private bool m_IsFixed = DefaultIsFixed;

    /// <summary>
    /// True if the location of the callout is fixed on the screen.
    /// </summary>
    public bool IsFixed
    {
      get
      {
        return m_IsFixed;
      }
    }

    /// <summary>
    /// The position of the centre of the callout, relative to the targetted voxel.
    /// </summary>
    public Point CenterPosition
    {
      get
      {
        if (IsFloatingCallout || IsFixed)
        {
          // Fixed and floating callouts are measured from the viewport centre, so the offset is
          // the position. Y is negated because this property uses Y-up coordinates while the
          // offset uses screen Y-down.
          return new Point(m_BoxCentreOffset.X, -m_BoxCentreOffset.Y);
        }
        else
        {
          int halfViewWidth = m_ViewportSize.Width / 2;
          int halfViewHeight = m_ViewportSize.Height / 2;
          // Converts the endpoint-relative box centre into Y-up coordinates from the viewport
          // centre. For example, an 800x600 view, endpoint (500,200) and offset (20,-10) give
          // (120, 110).
          return new Point(m_TargetEndpoint.X - halfViewWidth + m_BoxCentreOffset.X, -(m_TargetEndpoint.Y - halfViewHeight + m_BoxCentreOffset.Y));
        }
      }
      set
      {
        // Limits each coordinate's magnitude to MaxCalloutLocation and keeps its sign. Y is
        // flipped back to screen direction, so (15000, 40) becomes (10000, -40).
        Point centre = new Point(Math.Sign(value.X) * Math.Min(Math.Abs(value.X), MaxCalloutLocation), Math.Sign(-value.Y) * Math.Min(Math.Abs(value.Y), MaxCalloutLocation));
        if (IsFloatingCallout || IsFixed)
        {
          m_BoxCentreOffset = centre;
        }
        else
        {
          int halfViewWidth = m_ViewportSize.Width / 2;
          int halfViewHeight = m_ViewportSize.Height / 2;
          m_BoxCentreOffset = new Point(centre.X - m_TargetEndpoint.X + halfViewWidth, centre.Y - m_TargetEndpoint.Y + halfViewHeight);
        }
        // The position is forced even when hidden so the box location always matches the new
        // offset.
        this.UpdateCalloutPosition(true);
      }
    }

    /// <summary>
    /// A list of Hotspots on this callout, which may contain links to further information.
    /// Hotspots may contain text to accompany or enhance the link, or turn off the text to
    /// be just a dormant surface.
    /// </summary>
    public IList<IHotspot> Hotspots
    {
      get
      {
        return m_Model.Hotspots;
      }
      set
      {
        m_Model.Hotspots = value;
      }
    }

    /// <summary>
    /// Determines whether this callout contains the hotspot that identified by <see cref="hotspotID"/>.
    /// </summary>
    /// <param name="hotspotID">The hotspot to find.</param>
    /// <returns><code>true</code> if the hotspot is found; otherwise, <code>false</code>.</returns>
    public bool ContainsHotspot(Guid hotspotID)
    {
      foreach (IHotspot hotspot in Hotspots)
      {
        if (hotspot.ID == hotspotID)
        {
          return true;
        }
      }
      return false;
    }

    #endregion ICallout Interface Implementation

    #endregion

    #region Constructors

    /// <summary>
    /// Creates a finished callout.
    /// </summary>
    /// <param name="callout"></param>
    /// <param name="targetPart"></param>
    /// <param name="targetVoxel"></param>
    /// <param name="context"></param>
    /// <param name="eventHub"></param>
    public Callout(ICallout callout, IPart targetPart, IPoint3D targetVoxel, IKnowledgeObjectContext context, EventHub eventHub)
    {
      Precondition.ArgumentNotNull(callout, "callout");
      Precondition.ArgumentNotNull(eventHub, "eventHub");
      ICalloutBox srcCallout = callout.CalloutBox;
      Invariant.ObjectNotNull(srcCallout, "calloutBox");
      if (callout.Part != null)
      {
        if (targetPart == null)
        {
          targetPart = callout.Part;
        }
        if (targetVoxel == null)
        {
          targetVoxel = callout.TargetVoxel;
        }
        Precondition.Check(targetVoxel != null, "Invalid target point given for callout creation.");
      }

      m_Part = targetPart;
      // The copy always gets a new unique ID from the callout manager rather than the source's ID.
      // This requires context's CalloutManager to be a CalloutManager.
      m_ID = ((CalloutManager)context.CalloutManager).MakeUniqueCalloutID();
      m_Name = callout.Name;
      m_Control = callout.Control;
      m_EventHub = eventHub;
      m_IsFixed = callout.IsFixed;
      m_EventHubSubscriptions = new EventHubSubscriptions();
      SubscribeEventHubEvents();

      m_BoxVisible = callout.IsVisible;

      m_Model = new CalloutBoxLifetimeManager(callout.Control, srcCallout.AbsoluteCustomLocation, this, callout.CalloutBoxSize, CalloutMode.Viewing, false, eventHub, context);
      m_Control.Paint += new PaintEventHandler(OnPanelPaint);

      m_Context = context;
      m_ViewportSize = m_Context.ActiveViewport.Size;

      m_Node = callout.Node;
      m_TargetVoxel = targetVoxel;
      // The box location is saved because UpdateCalloutPosition moves the box. It is restored
      // below so the given location wins.
      Point tempLocation = m_Model.AbsoluteCustomLocation;
      if (!this.IsFloatingCallout)
      {
        // The part's current minimum corner is the baseline for the bounding box shift correction.
        Invariant.ObjectNotNull(m_OldBoundingBoxMinPoint, "Callout.UpdateCalloutPosition.m_OldBoundingBoxMinPoint");
        m_OldBoundingBoxMinPoint.Set(m_Node.BoundingBox.MinPoint.X, m_Node.BoundingBox.MinPoint.Y, m_Node.BoundingBox.MinPoint.Z);
        UpdateCalloutPosition();
      }

      SetCalloutBoxAbsoluteCustomLocation(tempLocation);

      m_Model.ChangedByUser += new EventHandler(OnCalloutBoxChangedByUser);

      SubscribeToHotspotEvents();

      // The offset is derived only after the box and endpoint are placed, because it is their
      // difference.
      m_BoxCentreOffset = CalculateCentreOffset();

      if (!this.IsFloatingCallout)
      {
        m_CalloutConnector = new CalloutConnector(callout.Control, m_TargetEndpoint,
          new Point(callout.GetCalloutLocation().X + srcCallout.Size.Width / 2,
            callout.GetCalloutLocation().Y + srcCallout.Size.Height / 2),
          eventHub);
        // The connector stays hidden while styling is copied, and is shown later according to the
        // requested visibility.
        SetCalloutConnectorVisibility(false);
      }

      m_Node.Details.Callouts.Add(this);

      // Each hotspot and its link are cloned and linked to each other, so the copy shares no
      // hotspot or link objects with the source.
      List<IHotspot> newHotspots = new List<IHotspot>();
      foreach (IHotspot srcHotspot in srcCallout.Hotspots)
      {
        IHotspot newHotspot = srcHotspot.Clone();
        ILink newLink = srcHotspot.Link.Clone();
        newHotspot.Link = newLink;
        newLink.Hotspot = newHotspot;
        newHotspots.Add(newHotspot);
      }
      m_Model.Hotspots = newHotspots;
      m_Model.BackgroundImage = srcCallout.BackgroundImage;
      this.BackgroundColor = callout.BackgroundColor;
      this.BorderColor = callout.BorderColor;
      this.BorderWidth = callout.BorderWidth;
      // Setting these through the properties clears the style ID, so the source's style ID is
      // assigned after them.
      this.AcknowledgeText = callout.AcknowledgeText;
      this.IsAcknowledgeable = callout.IsAcknowledgeable;
      if (!this.IsFloatingCallout)
      {
        this.LineColor = callout.LineColor;
        this.LineWidth = callout.LineWidth;
        this.LineDashStyle = callout.LineDashStyle;
        SetCalloutConnectorVisibility(m_BoxVisible);
      }
      m_Model.RawText = callout.RtfText;
      // Must follow the acknowledgement setters, which reset the style ID.
      m_StyleID = callout.CalloutStyleID;

      m_Model.Visible = srcCallout.Visible;
    }

    /// <summary>
    /// Creates a new callout from scratch.
    /// </summary>
    /// <param name="control"></param>
    /// <param name="context"></param>
    /// <param name="targetNode"></param>
    /// <param name="targetVoxel"></param>
    /// <param name="screenLocation"></param>
    /// <param name="calloutBoxSize"></param>
    /// <param name="calloutId"></param>
    /// <param name="calloutName"></param>
    /// <param name="targetPart"></param>
    /// <param name="eventHub"></param>
    /// <param name="cloning">True if being used to clone another callout.</param>
    /// <param name="calloutMode"></param>
    public Callout(Control control, IKnowledgeObjectContext context, IHierarchyNode targetNode, IPoint3D targetVoxel, Point screenLocation, Size calloutBoxSize,
                   string calloutId, string calloutName, IPart targetPart, EventHub eventHub, bool cloning, CalloutMode calloutMode)
    {
      Precondition.Check(control != null, "Invalid Control given");
      Precondition.Check(targetNode != null, "Invalid target node given");
      Precondition.Check(context != null, "Invalid context given");
      Precondition.ArgumentNotNull(eventHub, "eventHub");
      if (targetPart != null)
      {
        Precondition.Check(targetVoxel != null, "Invalid target point given for callout creation.");
      }

      m_Part = targetPart;
      m_ID = calloutId;
      m_Name = calloutName;
      m_Control = control;
      m_EventHub = eventHub;
      // m_Part must be assigned first; a callout is fixed here exactly when it is floating.
      m_IsFixed = this.IsFloatingCallout;
      m_EventHubSubscriptions = new EventHubSubscriptions();
      SubscribeEventHubEvents();

      m_BoxVisible = !cloning; // newly created callout is only visible if not cloning

      m_Model = new CalloutBoxLifetimeManager(control, screenLocation, this, calloutBoxSize, calloutMode, m_BoxVisible, eventHub, context);
      m_Control.Paint += new PaintEventHandler(OnPanelPaint);

      m_Context = context;
      m_ViewportSize = m_Context.ActiveViewport.Size;

      m_Node = targetNode;
      m_TargetVoxel = targetVoxel;
      Point tempLocation = m_Model.AbsoluteCustomLocation;
      if (!this.IsFloatingCallout)
      {
        Invariant.ObjectNotNull(m_OldBoundingBoxMinPoint, "Callout.UpdateCalloutPosition.m_OldBoundingBoxMinPoint");
        m_OldBoundingBoxMinPoint.Set(m_Node.BoundingBox.MinPoint.X, m_Node.BoundingBox.MinPoint.Y, m_Node.BoundingBox.MinPoint.Z);
        UpdateCalloutPosition();
      }

      SetCalloutBoxAbsoluteCustomLocation(tempLocation);

      m_Model.ChangedByUser += new EventHandler(OnCalloutBoxChangedByUser);

      SubscribeToHotspotEvents();

      m_BoxCentreOffset = CalculateCentreOffset();
      if (!this.IsFloatingCallout)
      {
        // The connector's box end starts at the centre of the requested box area.
        m_CalloutConnector = new CalloutConnector(control, m_TargetEndpoint, new Point(screenLocation.X + calloutBoxSize.Width / 2, screenLocation.Y + calloutBoxSize.Height / 2), eventHub);
        SetCalloutConnectorVisibility(m_BoxVisible);
      }

      // always calling this regardless of whether box is visible or not
      SetCalloutBoxVisibility(m_BoxVisible);

      // A clone is not registered on the node; the caller decides whether to add it.
      if (!cloning)
      {
        m_Node.Details.Callouts.Add(this);
      }
    }

    /// <summary>
    /// Informal internal-only constructor for cloning.
    /// </summary>
    private Callout(Control control, IKnowledgeObjectContext context, IHierarchyNode targetNode, IPoint3D targetVoxel, 
                    Size calloutBoxSize, Point calloutBoxOffset, 
                    string calloutId, string calloutName,
                    IPart targetPart, EventHub eventHub, bool cloning)
      :
      this(control, context, targetNode, targetVoxel, calloutBoxSize, calloutBoxOffset,
           calloutId, calloutName, targetPart, eventHub, cloning, CalloutMode.Viewing)
    {}

    /// <summary>
    /// Creates a callout from a box size and the offset of the box centre from the target.
    /// </summary>
    public Callout(Control control, IKnowledgeObjectContext context, IHierarchyNode targetNode, IPoint3D targetVoxel,
                    Size calloutBoxSize, Point calloutBoxOffset,
                    string calloutId, string calloutName,
                    IPart targetPart, EventHub eventHub, bool cloning, CalloutMode calloutMode)
    {
      Precondition.Check(control != null, "Invalid control given");
      Precondition.Check(targetNode != null, "Invalid target node given");
      Precondition.Check(context != null, "Invalid context given");
      Precondition.ArgumentNotNull(eventHub, "eventHub");
      if (targetPart != null)
      {
        Precondition.Check(targetVoxel != null, "Invalid target point given for callout creation.");
      }

      m_Part = targetPart;
      m_ID = calloutId;
      m_Name = calloutName;
      m_Control = control;
      m_EventHub = eventHub;
      m_IsFixed = this.IsFloatingCallout;
      m_EventHubSubscriptions = new EventHubSubscriptions();
      SubscribeEventHubEvents();

      m_BoxVisible = false; // newly created callout is visible only after setting Visible to true

      m_Model = new CalloutBoxLifetimeManager(control, calloutBoxOffset, this, calloutBoxSize, calloutMode, false, eventHub, context);
      m_Control.Paint += new PaintEventHandler(OnPanelPaint);

      m_Context = context;
      m_ViewportSize = m_Context.ActiveViewport.Size;

      m_Node = targetNode;
      m_TargetVoxel = targetVoxel;
      if (!this.IsFloatingCallout)
      {
        Invariant.ObjectNotNull(m_OldBoundingBoxMinPoint, "Callout.UpdateCalloutPosition.m_OldBoundingBoxMinPoint");
        m_OldBoundingBoxMinPoint.Set(m_Node.BoundingBox.MinPoint.X, m_Node.BoundingBox.MinPoint.Y, m_Node.BoundingBox.MinPoint.Z);
      }
      // The offset is set before the box location is derived from it.
      this.m_BoxCentreOffset = calloutBoxOffset;
      SetCalloutBoxAbsoluteCustomLocation(GetCalloutLocation());
      // Forced so the position is computed even though the callout starts hidden.
      UpdateCalloutPosition(true);

      m_Model.ChangedByUser += new EventHandler(OnCalloutBoxChangedByUser);

      SubscribeToHotspotEvents();

      if (!this.IsFloatingCallout)
      {
        m_CalloutConnector = new CalloutConnector(control, m_TargetEndpoint,
          new Point(calloutBoxOffset.X + calloutBoxSize.Width / 2, calloutBoxOffset.Y + calloutBoxSize.Height / 2),
          eventHub);
        // Matches the box, which is created hidden here.
        SetCalloutConnectorVisibility(m_Model.Visible);
      }

      if (!cloning)
      {
        m_Node.Details.Callouts.Add(this);
      }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Clones this callout, including the callout box text. The clone is hidden.
    /// </summary>
    /// <returns></returns>
    public ICallout Clone()
    {
      // Uses the cloning path, so the copy is not registered on the node and starts hidden. The
      // text is copied separately through the model.
      IPoint3D targetVoxel = this.TargetVoxel == null ? null :
        N3DFactory.PrimitivesFactory.CreatePoint3D(this.TargetVoxel.X, this.TargetVoxel.Y, this.TargetVoxel.Z);
      return new Callout(this.Control, m_Context, m_Node, targetVoxel, this.CalloutBoxSize, this.m_BoxCentreOffset,
        this.ID, this.Name, this.Part, m_EventHub, true) { IsVisible = false, m_Model = { RawText = this.RtfText } };
    }

    /// <summary>
    /// Deletes this callout. Removes the model and dialog, the event handlers
    /// and unmaps all the mappings.
    /// </summary>
    public void Delete()
    {
      // Editing mode is exited before the view is disposed.
      if (m_Model.CurrentMode == CalloutMode.Editing)
      {
        m_EventHub.Events[typeof(CalloutExitEditMode)].Invoke(this, new CalloutExitEditMode.Arguments(new CalloutExitEditMode.Arguments.Values()));
      }
      if (m_Model.Control != null)
      {
        Invariant.ObjectNotNull(m_Model.View, "Callout View");
        m_Model.View.Dispose();
      }

      if (!this.IsFloatingCallout)
      {
        m_CalloutConnector.Dispose();
      }
      m_Control.Paint -= new PaintEventHandler(OnPanelPaint);
      
      // Dispose also disposes the connector when it is still set, and removes the paint handler
      // again.
      Dispose();
    }

    public void Disable()
    {
      m_Model.IgnoreMouseEvents();
    }

    public void Enable()
    {
      m_Model.ListenToMouseEvents();
    }

    /// <summary>
    /// Calculates the full area covered by the callout box and the callout
    /// connector.
    /// </summary>
    /// <returns></returns>
    public IRect2D CalculateEntireCalloutArea()
    {
      if (IsFloatingCallout)
      {
        Rectangle area = m_Model.Bounds;
        return N3DFactory.PrimitivesFactory.CreateRect2D(area.Left, area.Top, area.Width, area.Height);
      }
      else
      {
        if (m_CalloutConnector == null)
        {
          // Without a connector the area is estimated with the default line width. The width and
          // height span half the box plus the offset.
          return N3DFactory.PrimitivesFactory.CreateRect2D(Convert.ToInt32((Math.Min(m_Model.Left, m_TargetEndpoint.X - CalloutConnector.DefaultLineWidth))),           //x
            Convert.ToInt32((Math.Min(m_Model.Top, m_TargetEndpoint.Y - CalloutConnector.DefaultLineWidth))),                                  //y
            Convert.ToInt32((m_Model.Width / 2 + Math.Abs(m_BoxCentreOffset.X) + CalloutConnector.DefaultLineWidth)),                          //width
            Convert.ToInt32((m_Model.Height / 2 + Math.Abs(m_BoxCentreOffset.Y) + CalloutConnector.DefaultLineWidth)));                        //height
        }
        return N3DFactory.PrimitivesFactory.CreateRect2D(Convert.ToInt32((Math.Min(m_Model.Left, m_TargetEndpoint.X - m_CalloutConnector.OutlineWidth))),       //x
          Convert.ToInt32((Math.Min(m_Model.Top, m_TargetEndpoint.Y - m_CalloutConnector.OutlineWidth))),                                      //y
          Convert.ToInt32((m_Model.Width/2 + Math.Abs(m_BoxCentreOffset.X) + m_CalloutConnector.OutlineWidth)),                                //width
          Convert.ToInt32((m_Model.Height/2 + Math.Abs(m_BoxCentreOffset.Y) + m_CalloutConnector.OutlineWidth)));                              //height
      }
    }
    #endregion

    #region Properties

    public bool IsVisibilityLocked
    {
      get { return m_IsVisibilityLocked; }
      set { m_IsVisibilityLocked = value; }
    }

    /// <summary>
    /// The margin used by the event.
    /// </summary>
    public static readonly int EnsureVisibleEdgeMargin = 60;

    /// <summary>
    /// Whether last time this callout was saved the callout was a floating 
    /// (not part associated) callout. Key for whether the callout is floating
    /// or not.
    /// </summary>
    public bool IsFloatingCallout
    {
      get { return m_Part == null; }
    }

    /// <summary>
    /// Whether or not this callout has been, or is in the process of being, disposed.
    /// </summary>
    public bool IsDisposed
    {
      get { return m_IsDisposed; }
    }

    /// <summary>
    /// Whether or not this callout has been, or is in the process of being, disposed.
    /// </summary>
    private bool m_IsDisposed = false;

    /// <summary>
    /// Whether or not the visibility of the callout is locked against changes.
    /// </summary>
    private bool m_IsVisibilityLocked = false;

    /// <summary>
    /// The context the callout is visible in.
    /// </summary>
    public IKnowledgeObjectContext CurrentContext
    {
      get { return m_Context; }
    }


    #endregion
    /// <summary>
    /// The default fill color of callouts.
    /// </summary>
    public static readonly Color DefaultFillColor = Color.White;

    /// <summary>
    /// The background color of the caloutput. Delegated to m_Model.FillColor.
    /// </summary>
    public Color BackgroundColor
    {
      get
      {
        return m_Model.FillColor;
      }
      set
      {
        m_Model.FillColor = value;
      }
    }

    public bool IsEditable
    {
      get
      {
        return m_Model.IsEditable;
      }
      set
      {
        if (m_Model.IsEditable != value)
        {
          m_Model.IsEditable = value;
        }
      }
    }

    /// <summary>
    /// The default border color of callouts.
    /// </summary>
    public static readonly Color DefaultBorderColor = Color.FromArgb(0, 84, 227);

    /// <summary>
    /// The border color of the caloutput. Delegated to m_Model.OutlineColor.
    /// </summary>
    public Color BorderColor
    {
      get
      {
        return m_Model.OutlineColor;
      }
      set
      {
        m_Model.OutlineColor = value;
      }
    }

    /// <summary>
    /// The default border thickness of callouts.
    /// </summary>
    public static readonly int DefaultBorderThickness = 2;

    /// <summary>
    /// The thickness of the border of the caloutput. Delegated to m_Model.OutlineWidth.
    /// </summary>
    public int BorderWidth
    {
      get
      {
        return m_Model.OutlineWidth;
      }
      set
      {
        m_Model.OutlineWidth = value;
      }
    }
    
    #region Default states

    /// <summary>
    /// The default fixed state - whether or not the callout can be moved or resized.
    /// </summary>
    public static bool DefaultIsFixed = false;

    #endregion
    
    /// <summary>
    /// The line thickness of the pointing line of the actual callout. Delegated
    /// to m_CalloutConnector.OutlineWidth
    /// </summary>
    public int LineWidth
    {
      get
      {
        if (IsFloatingCallout)
        {
          return 0;
        }
        return m_CalloutConnector.OutlineWidth;
      }
      set
      {
        if (!IsFloatingCallout)
        {
          m_CalloutConnector.OutlineWidth = value;
        }
      }
    }

    /// <summary>
    /// The line color of the pointing line of the actual callout. Delegated
    /// to m_CalloutConnector.OutlineColor.
    /// </summary>
    public Color LineColor
    {
      get
      {
        if (IsFloatingCallout)
        {
          return Color.Empty;
        }
        return m_CalloutConnector.OutlineColor;
      }
      set
      {
        if (!IsFloatingCallout)
        {
          m_CalloutConnector.OutlineColor = value;
        }
      }
    }

    /// <summary>
    /// The line dash style of the pointing line of the actual callout. Delegated
    /// to m_CalloutConnector.Dashstyle
    /// </summary>
    public OutlineDashStyle LineDashStyle
    {
      get
      {
        if (IsFloatingCallout)
        {
          return OutlineDashStyle.None;
        }
        return m_CalloutConnector.OutlinePenDashStyle;
      }
      set
      {
        if (!IsFloatingCallout)
        {
          m_CalloutConnector.OutlinePenDashStyle = value;
        }
      }
    }

    /// <summary>
    /// The ID of the callout. Used in the undo stack.
    /// </summary>
    private string m_ID;
    /// <summary>
    /// The ID of the callout. Used in the undo stack.
    /// </summary>
    public string ID
    {
      get { return m_ID; }
    }

    /// <summary>
    /// The name of the callout.
    /// </summary>
    private string m_Name;
    /// <summary>
    /// The name of the callout.
    /// </summary>
    public string Name
    {
      get { return m_Name; }
      set { m_Name = value; }
    }

    /// <summary>
    /// The control of this callout, owned by the mainform, onto which the callout drawing is drawn.
    /// </summary>
    private Control m_Control;

    /// <summary>
    /// The control of this callout, owned by the mainform.
    /// </summary>
    public Control Control
    {
      get { return m_Control; }
    }

    /// <summary>
    /// Gets or sets the Text of the CalloutBoxDialog. Delegated to the View.
    /// </summary>
    public string Text
    {
      // TrimEnd(null) strips trailing white space.
      get { return (m_Model == null ? string.Empty : m_Model.Text.TrimEnd(null)); }
      set
      {
        Invariant.ObjectNotNull(m_Model, "m_Model");
        m_Model.Text = value.TrimEnd(null);
      }
    }
    private static readonly string NewLineSymbol = "\n";
    private static readonly string ImageString = "<Image>";
    private static readonly string NoTextString = "<No Text>";

    public string DisplayText
    {
      get
      {
        string ret = string.Empty;
        if (Name != null)
        {
          ret = Name.Trim();
          // Only the first line of the name is shown. Leading whitespace is trimmed first, so any
          // newline found is past index 0.
          if (ret.IndexOf(NewLineSymbol) > 0)
          {
            ret = ret.Substring(0, ret.IndexOf(NewLineSymbol));
          }
        }
        // Falls back to the first line of the text, then to the image marker if there is an image,
        // and otherwise to the no-text marker.
        if (string.IsNullOrEmpty(ret))
        {
          ret = Text.Trim();
          if (ret.IndexOf(NewLineSymbol) > 0)
          {
            ret = ret.Substring(0, ret.IndexOf(NewLineSymbol));
          }
          if (string.IsNullOrEmpty(ret))
          {
            ret = NoTextString;
            if (Image != null)
            {
              ret = ImageString;
            }
          }
        }
        
        return ret;
      }
    }

    /// <summary>
    /// Gets or sets the Rtf text of the CalloutBoxDialog. Delegated to the View.
    /// </summary>
    public string RtfText
    {
      get { return (m_Model == null ? string.Empty : m_Model.RawText); }
      set
      {
        Invariant.ObjectNotNull(m_Model, "m_Model");
        m_Model.RawText = value;
        m_EventHub.Events[typeof(CalloutTextChanged)].Invoke(this, new CalloutTextChanged.Arguments(new CalloutTextChanged.Arguments.Values(this)));
      }
    }

    /// <summary>
    /// The node this callout is anchored to in the hierarchy.
    /// </summary>
    private IHierarchyNode m_Node;
    /// <summary>
    /// The node this callout is anchored to in the hierarchy.
    /// </summary>
    public IHierarchyNode Node
    {
      get { return m_Node; }
    }

    /// <summary>
    /// Gets the CalloutBoxDialog's image. CalloutView maintains its own copy, delegated to that.
    /// </summary>
    public Image Image 
    {
      get 
      {
        if (m_Model != null)
        {
          return m_Model.Image;
        }
        return null;
      } 
    }

    /// <summary>
    /// Gets or sets the CalloutBoxDialog's image's name. Delegated to the View.
    /// </summary>
    public string ImageName
    {
      get 
      {
        if (m_Model != null)
        {
          return m_Model.ImageName;
        }
        return string.Empty;
      } 
      set 
      {
        Invariant.ObjectNotNull(m_Model, "m_Model");
        m_Model.ImageName = value;
        // Changing the image layout drops the style ID, so the callout no longer claims a named
        // style.
        m_StyleID = string.Empty;
      } 
    }

    /// <summary>
    /// Gets or sets the CalloutBoxDialog's image's guid. Delegated to the View.
    /// </summary>
    public Guid ImageGuid
    {
      get 
      {
        if (m_Model != null)
        {
          return m_Model.ImageGuid;
        }
        return Guid.Empty;
      } 
      set
      {
        Invariant.ObjectNotNull(m_Model, "m_Model");
        m_Model.ImageGuid = value;
      }
    }

    /// <summary>
    /// Gets or sets the image's alignment within the callout.
    /// </summary>
    public ContentAlignment ImageAlignment
    {
      get
      {
        Invariant.ObjectNotNull(m_Model, "m_Model");
        return m_Model.ImageAlignment;
      }
      set
      {
        Invariant.ObjectNotNull(m_Model, "m_Model");
        m_Model.ImageAlignment = value;
        m_StyleID = string.Empty;
      }
    }

    /// <summary>
    /// If the underlying model or hence callout box is visible. Calls SetCalloutBoxVisibility and SetCalloutConnectorVisibility.
    /// </summary>
    private bool m_BoxVisible;

    /// <summary>
    /// Gets or sets whether the callout is visible in the current context. Calls SetCalloutBoxVisibility
    /// and SetCalloutConnectorVisibility.
    /// </summary>
    public bool IsVisible
    {
      get
      {
        return m_BoxVisible;
      }
      set
      {
        Invariant.ObjectNotNull(m_Model, "m_Model");

        bool visibilityChanged = false;

        // A locked visibility ignores changes, but the control state below is still reapplied.
        if (m_BoxVisible != value && !m_IsVisibilityLocked)
        {
          visibilityChanged = true;
          if (!IsFloatingCallout)
          {
            // Showing a callout on a hidden node first makes the node visible. A locked node
            // instead shows the parts under its locked assembly root, and the whole view and the
            // left icons are then refreshed.
            if (value && !m_Node.Visible)
            {
              if (m_Node.IsLocked)
              {
                m_Node.LockedAssemblyRoot.Collect(NodeCollector.Selector.DescendantNodesOnly).Apply(NodeModifier.Modifier.ShowParts);
              }
              else
              {
                m_Node.Visible = true;
              }
              m_EventHub.Events[typeof(InvalidateRegion)].Invoke(this, InvalidateRegion.InvalidateAll);
              m_EventHub.Events[typeof(UpdateLeftIcons)].Invoke(this, new UpdateLeftIcons.Arguments(null));
            }
            SetCalloutConnectorVisibility(false);
          }

          // Always calling this method regardless of whether the box is visible or not.
          SetCalloutBoxVisibility(false);

          // The position is recomputed when showing (forced) or when hiding a visible callout. In
          // the second case an unforced update still runs because m_BoxVisible is not yet cleared.
          if (value || m_BoxVisible)
          {
            UpdateCalloutPosition(value);
          }

          // m_BoxVisible is set only after the position update, so the unforced hide update above
          // still sees the callout as visible.
          m_BoxVisible = value;
          UpdateCalloutConnectorPosition();
        }

        // While the display is locked (m_HandlingLockCount > 0), the controls are not shown or
        // hidden. m_BoxVisible still records the requested state, and OnUnlockDisplay applies it
        // once the count returns to zero.
        if (m_HandlingLockCount == 0)
        {
          if (m_BoxVisible)
          {
            SetCalloutBoxVisibility(true);
            SetCalloutConnectorVisibility(true);
          }
          else
          {
            SetCalloutConnectorVisibility(false);
            SetCalloutBoxVisibility(false);
          }
        }

        // The event fires only on a real change, after the new state is applied, and carries the
        // new value.
        if (visibilityChanged && IsVisibleChanged != null)
        {
          IsVisibleChanged(this, new RallaLia.Extensibility.Events.EventArgs<bool>(m_BoxVisible));
        }

      }
    }

    /// <summary>
    /// Sets whether the callout is highlighted in the current context.
    /// </summary>
    public bool Highlight 
    {
      set { m_Model.IsSelected = value; }
    }

    /// <summary>
    /// Model target point in 3D.
    /// </summary>
    private IPoint3D m_TargetVoxel;

    /// <summary>
    /// Model target point in 3D.
    /// </summary>
    public IPoint3D TargetVoxel
    {
      get { return m_TargetVoxel; }
    }

    /// <summary>
    /// The associated part. Null for floating callouts or after the part
    /// becoming separated.
    /// </summary>
    private IPart m_Part;

    /// <summary>
    /// The associated part. Null for floating callouts or after the part
    /// becoming separated.
    /// </summary>
    public IPart Part
    {
      get { return m_Part; }
    }

    /// <summary>
    /// Converts this callout to a floating callout, detaching it from its part and
    /// registering it on the root node.
    /// </summary>
    public void MakeAFloater()
    {
      // m_Part is cleared first so IsFloatingCallout is true for the steps below.
      m_Part = null;

      // Un-registers this callout from current node
      m_Node.Details.Callouts.Remove(ID);

      // Moves the callout registration to the root node
      m_Node = m_Node.GetRootNode();
      m_Node.Details.Callouts.Add(this);

      m_TargetEndpoint = new Point();
      m_TargetVoxel = null;
      m_OldBoundingBoxMinPoint = null;
      // The offset is recomputed against the viewport centre, which is now the target for a
      // floating callout.
      m_BoxCentreOffset = CalculateCentreOffset();
    }

    /// <summary>
    /// Resets the callout to use the default callout style.
    /// </summary>
    public void ClearCalloutStyle()
    {
      this.CalloutStyleID = string.Empty;
    }

    #region Callout Operations

    /// <summary>
    /// Paints the callout connector and the callout box onto the given graphics.
    /// </summary>
    internal void PaintCallout(Graphics graphics, Size targetSize)
    {
      Precondition.ArgumentNotNull(graphics, "graphics");
      // Hidden callouts draw nothing.
      if (!IsVisible)
      {
        return;
      }

      if (!IsFloatingCallout)
      {
        // Centres the viewport-sized drawing inside a target of another size. For example, a
        // 1000-wide target with an 800-wide viewport shifts everything by 100.
        Point connectorLocation = new Point((targetSize.Width - m_ViewportSize.Width)/2 + m_CalloutConnector.AbsoluteCustomLocation.X,
                                            (targetSize.Height - m_ViewportSize.Height)/2 + m_CalloutConnector.AbsoluteCustomLocation.Y);
        try
        {
          using (Bitmap connectorImage = new Bitmap(m_CalloutConnector.Width, m_CalloutConnector.Height))
          {
            m_CalloutConnector.DrawOnBitmap(connectorImage);
            graphics.DrawImage(connectorImage, connectorLocation);
          }
        }
        catch (ArgumentException)
        {
          // The bitmap width or height was too big.
        }
      }

      Point calloutLocation = new Point((targetSize.Width - m_ViewportSize.Width)/2 + m_Model.AbsoluteCustomLocation.X,
                                        (targetSize.Height - m_ViewportSize.Height)/2 + m_Model.AbsoluteCustomLocation.Y);
      
      // Now draw the callout box
      Size boxSize = this.CalloutBoxSize;
      // A bitmap of the box's current size is drawn and then disposed.
      Bitmap calloutImage = new Bitmap(boxSize.Width, boxSize.Height);

      m_Model.DrawOnBitmap(calloutImage);
      graphics.DrawImage(calloutImage, calloutLocation);
      calloutImage.Dispose();
    }

    /// <summary>
    /// Sets the CalloutBox offset. Delegated to the CalloutBoxLifetimeManager.
    /// </summary>
    /// <param name="location"></param>
    public void SetCalloutBoxAbsoluteCustomLocation(Point location)
    {
      m_Model.AbsoluteCustomLocation = location;
    }

    /// <summary>
    /// Gets the point from the current location and box offset.
    /// </summary>
    /// <returns>A Vector corresponding to the offset.</returns>
    public Point GetCalloutLocation()
    {
      Invariant.ObjectNotNull(m_Model, "m_Model");
      Point target = GetScreenTargetPoint();
      // Inverse of CalculateCentreOffset: it returns the top-left corner from the target, the
      // offset and half the size.
      return new Point(target.X + m_BoxCentreOffset.X - m_Model.AbsoluteCustomSize.Width / 2,
        target.Y + m_BoxCentreOffset.Y - m_Model.AbsoluteCustomSize.Height / 2);
    }
    #endregion

    #region Private Methods

    public void SetIsFixed(bool isFixed, bool recalculateCentreOffset)
    {
      if (m_IsFixed == isFixed)
      {
        return;
      }
      // When fixing, the position is updated while the callout still tracks its endpoint. This
      // captures the current screen placement before m_IsFixed changes how the target point is
      // chosen.
      if (isFixed)
      {
        UpdateCalloutPosition(true);
      }
      m_IsFixed = isFixed;
      if (recalculateCentreOffset)
      {
        if (!this.IsFloatingCallout)
        {
          // The property setter also moves the box and the connector when the offset changes.
          CalloutBoxCentreOffset = this.CalculateCentreOffset();
        }
      }
      ClearCalloutStyle();
    }

    private void SubscribeEventHubEvents()
    {
      m_EventHubSubscriptions.Subscribe(m_EventHub,
        new RallaLia.PKM.Framework.Events.LockDisplay.Delegate(OnLockDisplay),
        new RallaLia.PKM.Framework.Events.UnlockDisplay.Delegate(OnUnlockDisplay));
    }

    private delegate void SetVisible(bool visible);
    private void SetCalloutConnectorVisibility(bool visible)
    {
      if (IsFloatingCallout)
      {
        return;
      }
      // The connector is a control, so a call from another thread is marshalled to its owning
      // thread.
      if (m_CalloutConnector.InvokeRequired)
      {
        SetVisible del = SetCalloutConnectorVisibility;
        m_CalloutConnector.Invoke(del, new object[] {visible});
        return;
      }
      m_CalloutConnector.Visible = visible;
    }

    private void SetCalloutBoxVisibility(bool visible)
    {
      m_Model.Visible = visible;
    }

    private void OnLockDisplay(object sender, RallaLia.PKM.Events.IEventArgument notused)
    {
      // Lock and unlock are counted so nested lock pairs work; only the outermost unlock restores
      // visibility.
      Invariant.Check((m_HandlingLockCount >= 0), "The handling count must be equal to or greater than zero.");

      ++m_HandlingLockCount;
    }

    private void OnUnlockDisplay(object sender, RallaLia.PKM.Events.IEventArgument notused)
    {
      --m_HandlingLockCount;
      // Extra unlocks never leave the count negative.
      if (m_HandlingLockCount <= 0)
      {
        m_HandlingLockCount = 0;
      }
      
      if (m_HandlingLockCount == 0)
      {
        if (m_Model.Visible != m_BoxVisible)
        {
          SetCalloutBoxVisibility(m_BoxVisible);
        }
        // The connector is always resynchronised, while the box is only touched when its state
        // differs.
        SetCalloutConnectorVisibility(m_BoxVisible);
      }
    }

    /// <summary>
    /// Invalidates the drawing if the dialog's location changes.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnCalloutBoxChangedByUser(object sender, EventArgs e)
    {
      // A user move or resize changes the box, so the offset to the target is derived again.
      m_BoxCentreOffset = this.CalculateCentreOffset();

      // No repaint is requested while a configuration is loading.
      if (!m_Context.ConfigurationLoading)
      {
        InvalidateDrawing(this.Bounds, this.m_Model.Control.Bounds);
      }
    }

    private void OnHotspotCreatedOrDeleted(object sender, RallaLia.Extensibility.Events.EventArgs<IHotspot> hotspotCreated)
    {
      if (this.CurrentContext == null || this.CurrentContext.CalloutManager == null)
      {
        return;
      }
      this.CurrentContext.CalloutManager.NotifyCalloutHotspotsCreatedOrDeleted(new List<ICallout> { this });
    }


    private delegate void InvalidateCallout(Rectangle oldBounds, Rectangle bounds);
    /// <summary>
    /// Invalidates the region enclosing the dialog.
    /// </summary>
    private void InvalidateDrawing(Rectangle oldBounds, Rectangle bounds)
    {
      // Invalidation is marshalled to the UI thread of the owning control.
      if (this.Control.InvokeRequired)
      {
        this.Control.Invoke(new InvalidateCallout(InvalidateDrawing), oldBounds, bounds);
        return;
      }
      // The old and new areas are combined so the previous position is repainted too. Two pixels
      // are added to width and height to cover the edge.
      Rectangle fullArea = Rectangle.Union(oldBounds, bounds);
      m_EventHub.Events[typeof(InvalidateRegion)].Invoke(this, new InvalidateRegion.Arguments(
        N3DFactory.PrimitivesFactory.CreateRect2D(fullArea.X, fullArea.Y, fullArea.Width + 2, fullArea.Height + 2)));
    }

    /// <summary>
    /// Handles the paint event. Draws the callout and it's pointing lines.
    /// </summary>
    private void OnPanelPaint(object sender, PaintEventArgs arguments)
    {
      // Only paints when the box's control is a child of this panel.
      if (m_Model.Control != null && Control.Controls.Contains(m_Model.Control))
      {
        UpdateCalloutConnector(arguments.Graphics, new Size(m_ViewportSize.Width, m_ViewportSize.Height));
      }
    }

    /// <summary>
    /// Calculates the offset from the endpoint to the center of the callout.
    /// </summary>
    /// <returns>Offset between endpoint and center of the callout box.</returns>
    private Point CalculateCentreOffset()
    {
      Point endpoint = GetScreenTargetPoint();
      Rectangle callout = m_Model.AbsoluteCustomRectangle;
      // Offset from the endpoint to the box centre. For example, a box at (100,50) sized 200x100
      // with its endpoint at (150,80) gives (50,20).
      return new Point(callout.X - endpoint.X + callout.Width / 2, callout.Y - endpoint.Y + callout.Height / 2);
    }

    /// <summary>
    /// Gets the target position. If the callout is fixed or floating, the
    /// centre of the screen. Otherwise, the TargetEndpoint.
    /// </summary>
    /// <returns></returns>
    private Point GetScreenTargetPoint()
    {
      if (IsFloatingCallout || IsFixed)
      {
        // Fixed and floating callouts are placed relative to the viewport centre.
        return new Point(m_ViewportSize.Width / 2, m_ViewportSize.Height / 2);
      }
      else
      {
        return m_TargetEndpoint;
      }
    }

    private static readonly int MaxCalloutDimension = 2000;
    private static readonly int MaxCalloutLocation = 10000;

    /// <summary>
    /// Handles when the PaintCallout method is called for a non-floating callout. Draws
    /// the callout connector line.
    /// </summary>
    private void UpdateCalloutConnector(Graphics graphics, Size targetSize)
    {
      Precondition.ArgumentNotNull(graphics, "graphics");
      if (IsFloatingCallout || !IsVisible)
      {
        return;
      }

      Point endpoint = new Point((targetSize.Width - m_ViewportSize.Width)/2 + m_TargetEndpoint.X,
                                 (targetSize.Height - m_ViewportSize.Height)/2 + m_TargetEndpoint.Y);
      // A line is drawn here only when no connector exists; otherwise the connector draws itself.
      if (m_CalloutConnector == null)
      {
        using (Pen pen = new Pen(CalloutConnector.DefaultLineColor, CalloutConnector.DefaultLineWidth))
        {
          graphics.DrawLine(pen,
            new Point(endpoint.X + m_BoxCentreOffset.X, endpoint.Y + m_BoxCentreOffset.Y),
            endpoint);
        }
      }
    }
    #endregion


    #region Methods to support MediaController

    /// <summary>
    /// Moves the callout on z-axis so that the callout is displayed behind the other
    /// callouts.
    /// </summary>
    public void SendToBack()
    {
      // The box goes back first and then the connector, so the connector ends behind the box.
      m_Model.SendToBack();
      if (!this.IsFloatingCallout)
      {
        m_CalloutConnector.SendToBack();
        m_Model.Update();
      }
    }

    /// <summary>
    /// Moves teh callout on z-axist so that the callout is previewed over the other
    /// callouts.
    /// </summary>
    public void BringToFront()
    {
      // The connector is raised before the box, so the box ends up on top.
      if (!this.IsFloatingCallout)
      {
        m_CalloutConnector.BringToFront();
      }
      m_Model.BringToFront();
    }

    /// <summary>
    /// Sets a bitmap for the CalloutView of the CalloutBoxDialog.
    /// </summary>
    /// <param name="image">Callout image</param>
    public void SetImage(Image image, string imageName)
    {
      Invariant.ObjectNotNull(m_Model, "m_Model");
      m_Model.SetImage(image, imageName);
    }

    /// <summary>
    /// Updates the screen position of the callout if it is visible.
    /// </summary>
    public void UpdateCalloutPosition()
    {
      UpdateCalloutPosition(false);
    }

    /// <summary>
    /// Recalculates the screen position of the callout from its target voxel.
    /// </summary>
    /// <param name="forceUpdate">True to update even when the callout is not visible.</param>
    /// <remarks>
    /// This is required because the callout location is centred on a voxel. When the part is
    /// resized, the location of the voxel in the centre of the part can change, which in turn
    /// changes the centre location of the callout.
    /// </remarks>
    public void UpdateCalloutPosition(bool forceUpdate)
    {
      // A hidden callout is only recomputed when forced.
      if (!forceUpdate && !this.IsVisible)
      {
        return;
      }
      if (!IsFloatingCallout)
      {
        // check the callout is still over the same voxel as before, if part has changed size.
        Invariant.ObjectNotNull(m_OldBoundingBoxMinPoint, "Callout.UpdateCalloutPosition.m_OldBoundingBoxMinPoint");
        if (!m_OldBoundingBoxMinPoint.Equals(m_Part.BoundingBox.MinPoint))
        {
          IPointInt3D direction = N3DFactory.PrimitivesFactory.CreatePointInt3D(m_OldBoundingBoxMinPoint.X - m_Part.BoundingBox.MinPoint.X,
                                                                     m_OldBoundingBoxMinPoint.Y - m_Part.BoundingBox.MinPoint.Y,
                                                                     m_OldBoundingBoxMinPoint.Z - m_Part.BoundingBox.MinPoint.Z);
          m_TargetVoxel.Set(m_TargetVoxel.X + direction.X, m_TargetVoxel.Y + direction.Y, m_TargetVoxel.Z + direction.Z);
          // The new minimum corner is remembered so the same shift is never applied twice.
          m_OldBoundingBoxMinPoint.Set(m_Part.BoundingBox.MinPoint.X, m_Part.BoundingBox.MinPoint.Y, m_Part.BoundingBox.MinPoint.Z);
        }

        // get the callout screen position for the current commanded angle
        IPoint3D partPoint = N3DFactory.PrimitivesFactory.CreatePoint3D((m_TargetVoxel.X - (m_Part.BoundingBox.Width/2)) * m_Part.LocalScale.X,
                                                             (m_TargetVoxel.Y - (m_Part.BoundingBox.Height/2)) * m_Part.LocalScale.Y,
                                                             (m_TargetVoxel.Z - (m_Part.BoundingBox.Depth/2)) * m_Part.LocalScale.Z);
        // The inverse camera transform is appended after the part's world transform, so the point
        // goes part to world to camera space.
        IMatrix4x4 worldTransformation = m_Context.PrimaryCanvas.ActiveViewport.ActiveCamera.Transformation.Inverse();
        IMatrix4x4 worldProjectionTransformation = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
        worldProjectionTransformation.AddTransform(m_Part.WorldTransform);
        worldProjectionTransformation.AddTransform(worldTransformation);
        IPoint3D screenPosition = worldProjectionTransformation.Transform(partPoint);
        // Projected X is relative to the viewport centre. The half size is rounded up, so a width
        // of 801 gives an offset of 401.
        int screenXOffset = Convert.ToInt32(Math.Ceiling(m_ViewportSize.Width * 0.5));
        int screenYOffset = Convert.ToInt32(Math.Ceiling(m_ViewportSize.Height * 0.5));
        m_TargetEndpoint.X = Convert.ToInt32(screenXOffset + Math.Floor(screenPosition.X));
        // Screen Y grows downwards while projected Y grows upwards, so Y is subtracted. For
        // example, projected Y 50 in a viewport 600 high gives 300 - 50 = 250.
        m_TargetEndpoint.Y = Convert.ToInt32(screenYOffset - Math.Floor(screenPosition.Y));
      }
      SetCalloutBoxAbsoluteCustomLocation(GetCalloutLocation());

      // Invalidation needs the connector for Bounds on part callouts and is skipped during
      // configuration loading.
      if (!this.m_Context.ConfigurationLoading && m_CalloutConnector != null)
      {
        this.InvalidateDrawing(this.Bounds, this.m_Model.Bounds);
      }
      UpdateCalloutConnectorPosition();
    }

    /// <summary>
    /// Updates the end points of the callout connector from the target endpoint and the
    /// callout box centre offset.
    /// </summary>
    public void UpdateCalloutConnectorPosition()
    {
      if (!IsFloatingCallout && m_CalloutConnector != null)
      {
        Rectangle oldBounds = m_CalloutConnector.Bounds;
        // For a fixed callout the box end follows the viewport centre while the other end stays on
        // the part's endpoint.
        Point target = IsFixed ? GetScreenTargetPoint() : this.m_TargetEndpoint;
        m_CalloutConnector.SetEndPoints(new Point(target.X + m_BoxCentreOffset.X, target.Y + m_BoxCentreOffset.Y), m_TargetEndpoint);

        if (!m_Context.ConfigurationLoading)
        {
          InvalidateDrawing(oldBounds, m_CalloutConnector.Bounds);
        }
      }
    }

    /// <summary>
    /// Updates the view position of this callout to respond to the camera transformation.
    /// </summary>
    /// <param name="camera"></param>
    /// <param name="newTransformation"></param>
    public void UpdateCalloutViewPosition(ICamera camera, IMatrix4x4 newTransformation)
    {
      // Only non-floating, visible callouts follow the camera, and only when the camera belongs to
      // the active viewport.
      if (!this.IsFloatingCallout && m_Context.ActiveViewport != null && camera == m_Context.ActiveViewport.ActiveCamera && IsVisible)
      {
        Invariant.Check((m_Part != null), "Callout not pointing to a part node.");
        // Same projection as UpdateCalloutPosition, but it uses the supplied camera transformation
        // instead of the active camera's current one. The bounding box shift correction is not
        // applied here.
        IPoint3D partPoint = N3DFactory.PrimitivesFactory.CreatePoint3D((m_TargetVoxel.X - (m_Part.BoundingBox.Width / 2)) * m_Part.LocalScale.X,
                                                             (m_TargetVoxel.Y - (m_Part.BoundingBox.Height / 2)) * m_Part.LocalScale.Y,
                                                             (m_TargetVoxel.Z - (m_Part.BoundingBox.Depth / 2)) * m_Part.LocalScale.Z);
        IMatrix4x4 worldProjectionTransformation = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
        worldProjectionTransformation.AddTransform(m_Part.WorldTransform);

        IMatrix4x4 worldTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
        worldTransform.AddTransform(newTransformation.Inverse());
        worldProjectionTransformation.AddTransform(worldTransform);

        IPoint3D screenPosition = worldProjectionTransformation.Transform(partPoint);
        int screenXOffset = Convert.ToInt32(Math.Ceiling(m_ViewportSize.Width * 0.5));
        int screenYOffset = Convert.ToInt32(Math.Ceiling(m_ViewportSize.Height * 0.5));
        m_TargetEndpoint.X = Convert.ToInt32(screenXOffset + Math.Floor(screenPosition.X));
        m_TargetEndpoint.Y = Convert.ToInt32(screenYOffset - Math.Floor(screenPosition.Y));
        SetCalloutBoxAbsoluteCustomLocation(GetCalloutLocation());
        UpdateCalloutConnectorPosition();
      }
    }
    #endregion

    #region Event Handlers

    /// <summary>
    /// Recenters the callout when a viewport resize occurs.
    /// </summary>
    public void ViewportResized(IViewport viewport, IRect2D newSize)
    {
      if (m_Context.PrimaryCanvas.ActiveViewport == viewport && !(m_ViewportSize == newSize))
      {
        if (!IsFloatingCallout)
        {
          // On a resize the endpoint keeps its distance from the viewport centre. Going from 800
          // to 1000 wide moves X by 500 - 400 = 100.
          m_TargetEndpoint.X = m_TargetEndpoint.X - Convert.ToInt32(Math.Ceiling(m_ViewportSize.Width * 0.5)) + Convert.ToInt32(Math.Ceiling(newSize.Width * 0.5));
          m_TargetEndpoint.Y = m_TargetEndpoint.Y - Convert.ToInt32(Math.Ceiling(m_ViewportSize.Height * 0.5)) + Convert.ToInt32(Math.Ceiling(newSize.Height * 0.5));
        }

        // The new size must be stored before GetCalloutLocation, because that method uses the
        // viewport centre for fixed and floating callouts.
        m_ViewportSize = newSize;
        m_Model.AdjustCalloutBoxPosition(GetCalloutLocation());
        UpdateCalloutConnectorPosition();
      }
    }

    /// <summary>
    /// Subscribes to the hotspot created and deleted events in order to be notified when callout hotspots have changed.
    /// </summary>
    private void SubscribeToHotspotEvents()
    {
      if (m_Model == null)
      {
        return;
      }
      m_Model.HotspotCreated += OnHotspotCreatedOrDeleted;
      m_Model.HotspotDeleted += OnHotspotCreatedOrDeleted;
    }
    
    private void UnsubscribeFromHotspotEvents()
    {
      if (m_Model == null)
      {
        return;
      }
      m_Model.HotspotCreated -= OnHotspotCreatedOrDeleted;
      m_Model.HotspotDeleted -= OnHotspotCreatedOrDeleted;
    }
    #endregion

    #region IDisposable Members

    public void Dispose()
    {
      // Event hub handlers are removed first so no lock or unlock arrives during teardown.
      m_EventHubSubscriptions.UnsubscribeAll();

      if (m_Model != null)
      {
        m_Model.ChangedByUser -= OnCalloutBoxChangedByUser;
        UnsubscribeFromHotspotEvents();
        m_Model = null;
      }
      if (m_Control != null)
      {
        m_Control.Paint -= OnPanelPaint;
        m_Control = null;
      }
      if (m_CalloutConnector != null)
      {
        m_CalloutConnector.Dispose();
        m_CalloutConnector = null;
      }
      m_Context = null;
      m_Node = null;
      m_Part = null;
      m_TargetVoxel = null;
      // Every reference is cleared, so any member that uses them must not be called after Dispose.
      m_ViewportSize = null;
      m_OldBoundingBoxMinPoint = null;
      m_IsDisposed = true;
    }

    #endregion
  }
}
