/*
 * Keeps the live callouts of one knowledge object context, plus clones of removed callouts that
 * are used to rebuild them when their parts are reinserted. It listens on an event hub for node,
 * camera, viewport, visibility, part and player events, and reacts by repositioning, showing,
 * hiding, highlighting, deleting or restoring callouts. In turn it raises hub events such as
 * CalloutCreated, CalloutDeleted and ContextModified. An acknowledgement flow puts a chosen set of
 * callout boxes into acknowledgement, records each box's child index on the canvas, and puts that
 * index back when a box is acknowledged, hidden or the flow is cancelled. Each callout box's mode
 * is recomputed from the read-only flag, the pending acknowledgements and the player state.
 * RegisterForEventNotification has to run before the handlers or any hub-using method, because the
 * hub is looked up through the registered key.
 */
#region Namespace Using Directives

using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Events;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.Plugins;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events;
using RallaLia.PKM.Framework.ObjectManagement.TaskManagement;
using RallaLia.PKM.Framework.ObjectManagement.CameraManagement;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Framework.Resources;
using ICamera = RallaLia.Extensibility.KnowledgeObject.Camera.ICamera;

#endregion Namespace Using Directives

namespace RallaLia.PKM.Framework.ObjectManagement.CalloutManagement
{
    /// <summary>
    /// Manages the callouts of a knowledge object context.
    /// Pre-condition:
    /// The initial collection of callouts is empty.
    /// </summary>
    
  public class CalloutManager : SimpleEventAwareBase, ICalloutManager
  {
    #region Public Events
    /// <summary>
    /// Raised by UpdateCalloutNames after every given callout has taken the new name.
    /// </summary>
    public event CalloutNamesChangedEventHandler CalloutNamesChanged;
    /// <summary>
    /// Raised by UpdateCalloutStyles; the manager changes no style itself, so subscribers are the
    /// ones that apply the new style ID.
    /// </summary>
    public event CalloutStylesChangedEventHanlder CalloutStylesChanging;
    /// <summary>
    /// Raised by UpdateCalloutIsAcknowlegeableStates, and only with the callouts whose flag
    /// actually changed.
    /// </summary>
    public event CalloutIsAcknowledgeableChangedEventHandler CalloutIsAcknowledgeableChanged;

    public event CalloutHotspotsCreatedOrDeletedEventHandler CalloutHotspotsCreatedOrDeleted;

    /// <summary>
    /// Raised by NotifyCalloutAcknowledgement with its own copy of the requested callouts, after
    /// every box has begun acknowledgement.
    /// </summary>
    public event Action<IList<ICallout>> CalloutAcknowledgementNotificationRequested;
    /// <summary>
    /// Raised by AcknowledgeCallout when the last pending callout is acknowledged, right after the
    /// stored callback.
    /// </summary>
    public event MethodInvoker CalloutAcknowledgementNotificationCompleted;
    /// <summary>
    /// Raised by OnCalloutIsVisibleChanged when hiding removes the last pending callout;
    /// CancelCalloutAcknowledgement does not raise it.
    /// </summary>
    public event MethodInvoker CalloutAcknowledgementNotificationCancelled;

    /// <summary>
    /// Forwards to CalloutStylesChanging when it has subscribers and does nothing otherwise.
    /// </summary>
    protected void OnCalloutStylesChanging( object sender, CalloutStylesChangedEventArgs args )
    {
      if( CalloutStylesChanging != null )
        CalloutStylesChanging( sender, args );
    }

    /// <summary>
    /// Carries the callouts and the target style ID for CalloutStylesChanging. Both values are
    /// checked for null when the object is built and again on every read.
    /// </summary>
    public class CalloutStylesChangedEventArgs : EventArgs
    {
      private IEnumerable<ICallout> m_Callouts;
      public IEnumerable<ICallout> Callouts
      {
          get
          {
              Precondition.ObjectNotNull( m_Callouts, "m_Callouts" );
              return m_Callouts;
          }
      }

      
      private string m_StyleID;
      public string StyleID
      {
          get
          {
              Precondition.ObjectNotNull( m_StyleID, "m_StyleID" );
              return m_StyleID;
          }
      }
      

      public CalloutStylesChangedEventArgs( IEnumerable<ICallout> callouts, string styleID )
      {
          Precondition.ArgumentNotNull( callouts, "callouts" );
          Precondition.ArgumentNotNull( styleID, "styleID" );
          m_Callouts = callouts;
          m_StyleID = styleID;
      }
    }

    /// <summary>
    /// Handler signature for CalloutStylesChanging.
    /// </summary>
    public delegate void CalloutStylesChangedEventHanlder( object sender, CalloutStylesChangedEventArgs args );
    #endregion

    #region Private Constants
    /// <summary>
    /// Used together with the width below when a caller passes a box width of -1, giving a 200 by
    /// 100 box.
    /// </summary>
    private const int DefaultCalloutHeight = 100;
    private const int DefaultCalloutWidth = 200;
    #endregion Private Constants private Variables

    #region Private Fields
    /// <summary>
    /// Resource key for the error text shown when changing visibilities throws a Win32Exception.
    /// </summary>
    private static readonly string TooManyCalloutsShownMessageKey = "TooManyCalloutsShown";
    /// <summary>
    /// Set once in the constructor; through AllowCalloutEditing it picks the read-only branch of
    /// the mode rules and the read-only default mode for new callouts.
    /// </summary>
    private readonly bool m_IsCalloutDataReadOnly;

    /// <summary>
    /// Live callouts, keyed by ID.
    /// </summary>
    private CalloutCollection m_Callouts = new CalloutCollection();
    /// <summary>
    /// Clones of removed callouts, kept so that RestoreCallout can rebuild them when parts come
    /// back. MakeUniqueCalloutID also avoids their IDs.
    /// </summary>
    private CalloutCollection m_DeletedCallouts = new CalloutCollection();

    private KnowledgeObjectContext m_Context;

    /// <summary>
    /// Callouts still waiting for acknowledgement. Entries are added by
    /// NotifyCalloutAcknowledgement and removed on acknowledge, hide or cancel.
    /// </summary>
    private List<ICallout> m_AcknowledgingCallouts = new List<ICallout>();
    /// <summary>
    /// For each pending callout's box, its canvas child index before acknowledgement began. It is
    /// kept in step with the list above, which the postconditions check after each removal.
    /// </summary>
    private Dictionary<ICalloutBox, int> m_AcknowledgingCalloutsZIndex = new Dictionary<ICalloutBox, int>();

    /// <summary>
    /// Invoked once with the stored argument when the last pending callout is acknowledged. Hiding
    /// or cancelling does not invoke it.
    /// </summary>
    private CalloutAcknowledgedCallback m_CalloutAckCallback;
    private object m_CalloutAckCallbackArg;
    #endregion

    #region Constructor/Destructor
    /// <summary>
    /// Constructor to initialize a blank callout dictionary.
    /// </summary>
    public CalloutManager( KnowledgeObjectContext context, bool isCalloutDataReadOnly )
    {
      // A null context fails here, because every canvas, viewport, configuration and event lookup
      // goes through it.
      Precondition.Check( context != null, "Invalid context given to CalloutManager" );
      m_Context = context;
      m_IsCalloutDataReadOnly = isCalloutDataReadOnly;
    }
    #endregion Constructor/Destructor

    #region ICalloutManager Members

        /// <summary>
        /// Set by BlockCalloutDeletion; while true, DeleteCalloutHandler shows the message instead
        /// of deleting.
        /// </summary>
        public bool BlockDeletion => m_BlockCalloutDeletion;

        public string BlockDeletionMessage => m_CalloutDeletionMessage;

        /// <summary>
        /// Returns null after Dispose, since Dispose releases the collection.
        /// </summary>
        public ICalloutCollection Callouts
    {
      get { return m_Callouts; }
    }

    public int DEFAULT_CALLOUTBOX_HEIGHT
    {
      get { return DefaultCalloutHeight; }
    }

    public int DEFAULT_CALLOUTBOX_WIDTH
    {
      get { return DefaultCalloutWidth; }
    }

    public override void RegisterForEventNotification( object eventHubKey )
    {
      // Re-registering first drops every handler from the previous hub, so no handler is attached
      // twice.
      if( EventHubKey != null )
      {
        UnregisterForEventNotification( EventHubKey );
      }

      // The base call comes before the listener registrations because the EventHub property
      // resolves the hub from EventHubKey.
      base.RegisterForEventNotification( eventHubKey );

      // Append this object to the list of event receivers.
      // When an object in the hierarchy is moved, this object
      // has to update the callout position according to the new
      // transformation of its associated part.
      EventHub.RegisterAsListenerForEvent( typeof( HierarchyNodeMoved ),
                                           new HierarchyNodeMoved.Delegate( UpdateCalloutPositions ) );

      // Append this object to the list of event receivers.
      // This objects handles the CameraTransformChanged event to
      // update the callout position.
      EventHub.RegisterAsListenerForEvent( typeof( CameraTransformChanged ),
                                           new CameraTransformChanged.Delegate( UpdateCalloutViewPosition ) );

      // Append this object to the list of event receivers.
      // This objects handles the ViewportResized event to
      // update the callout position.
      EventHub.RegisterAsListenerForEvent( typeof( ViewportResized ),
                                           new ViewportResized.Delegate( ViewportResized ) );


      // Register as change callout Visibility.
      EventHub.RegisterAsListenerForEvent( typeof( ChangeCalloutVisibility ),
                                           new ChangeCalloutVisibility.Delegate( ChangeCalloutVisibility ) );


      // Register as HideAllCallouts
      EventHub.RegisterAsListenerForEvent( typeof( HideAllCallouts ),
                                           new HideAllCallouts.Delegate( HideAllCallouts ) );


      // Register as DeleteCallout.
      EventHub.RegisterAsListenerForEvent( typeof( DeleteCallout ),
                                           new DeleteCallout.Delegate( DeleteCalloutHandler ) );


      // Register as ShowPartCallout.
      EventHub.RegisterAsListenerForEvent( typeof( ShowPartCallouts ),
                                           new ShowPartCallouts.Delegate( ShowPartCallouts ) );


      // Register as CallutTextChanged.  This is so that we now the frame work is in edit mode.
      EventHub.RegisterAsListenerForEvent( typeof( CalloutTextChanged ),
                                           new CalloutTextChanged.Delegate( CalloutTextChanged ) );

      // Register as CalloutImageChanged.  This is so that we now the frame work is in edit mode.
      EventHub.RegisterAsListenerForEvent( typeof( CalloutImageChanged ),
                                           new CalloutImageChanged.Delegate( CalloutImageChanged ) );


      // Register as HighlightCallout.
      EventHub.RegisterAsListenerForEvent( typeof( HighlightCallout ),
                                           new HighlightCallout.Delegate( HighlightCallout ) );


      // Register as ViewportClicked
      EventHub.RegisterAsListenerForEvent( typeof( ViewportClicked ),
                                           new ViewportClicked.Delegate( ViewportClicked ) );


      // Append this object to the list of event receivers.
      // When the visibility of an object changes,this object
      // has to update the visibility of the callouts based 
      // on the part's visibility.
      EventHub.RegisterAsListenerForEvent( typeof( NodeVisibilityChanged ),
                                          new NodeVisibilityChanged.Delegate( NodeVisibilityChanged ) );

      // Register for DisableCallouts.
      EventHub.RegisterAsListenerForEvent(typeof(DisableCallouts),
                                          new DisableCallouts.Delegate(DisableCallouts));

      // When parts are deleted, their callouts move to the deleted set but stay listed on the
      // node, so OnPartsInserted can find their IDs again.
      EventHub.RegisterAsListenerForEvent( typeof( PartsDeleted ),
                                          new PartsDeleted.Delegate( OnPartsDeleted ) );

      EventHub.RegisterAsListenerForEvent( typeof( PartsInserted ),
                                          new PartsInserted.Delegate( OnPartsInserted ) );

      // On each scene update, focus returns to the frontmost box still waiting for
      // acknowledgement.
      EventHub.RegisterAsListenerForEvent( typeof( SceneUpdated ),
                                          new SceneUpdated.Delegate( OnSceneUpdated ) );

      // A change of player state recomputes every box's mode.
      EventHub.RegisterAsListenerForEvent( typeof( PlayerStateChanged ),
                                          new PlayerStateChanged.Delegate( PlayerStateChangedHandler ) );
    }

    public override void UnregisterForEventNotification( object eventHubKey )
    {
      // Each removal builds a fresh delegate; it matches the registered one because delegates with
      // the same target and method compare equal.
      EventHub.UnRegisterAsListenerForEvent( typeof( HierarchyNodeMoved ),
                                 new HierarchyNodeMoved.Delegate( UpdateCalloutPositions ) );

      EventHub.UnRegisterAsListenerForEvent( typeof( CameraTransformChanged ),
                                 new CameraTransformChanged.Delegate( UpdateCalloutViewPosition ) );

      EventHub.UnRegisterAsListenerForEvent( typeof( ViewportResized ),
                                 new ViewportResized.Delegate( ViewportResized ) );


      EventHub.UnRegisterAsListenerForEvent( typeof( ChangeCalloutVisibility ),
                                 new ChangeCalloutVisibility.Delegate( ChangeCalloutVisibility ) );


      EventHub.UnRegisterAsListenerForEvent( typeof( HideAllCallouts ),
                                 new HideAllCallouts.Delegate( HideAllCallouts ) );


      EventHub.UnRegisterAsListenerForEvent( typeof( DeleteCallout ),
                                 new DeleteCallout.Delegate( DeleteCalloutHandler ) );


      EventHub.UnRegisterAsListenerForEvent( typeof( ShowPartCallouts ),
                                 new ShowPartCallouts.Delegate( ShowPartCallouts ) );


      EventHub.UnRegisterAsListenerForEvent( typeof( CalloutTextChanged ),
                                 new CalloutTextChanged.Delegate( CalloutTextChanged ) );

      EventHub.UnRegisterAsListenerForEvent( typeof( CalloutImageChanged ),
                                 new CalloutImageChanged.Delegate( CalloutImageChanged ) );


      EventHub.UnRegisterAsListenerForEvent( typeof( HighlightCallout ),
                                 new HighlightCallout.Delegate( HighlightCallout ) );


      EventHub.UnRegisterAsListenerForEvent( typeof( ViewportClicked ),
                                 new ViewportClicked.Delegate( ViewportClicked ) );


      EventHub.UnRegisterAsListenerForEvent( typeof( NodeVisibilityChanged ),
                                new NodeVisibilityChanged.Delegate( NodeVisibilityChanged ) );


      EventHub.UnRegisterAsListenerForEvent(typeof(DisableCallouts),
                                 new DisableCallouts.Delegate(DisableCallouts));

      EventHub.UnRegisterAsListenerForEvent(typeof(PartsDeleted),
                                 new PartsDeleted.Delegate(OnPartsDeleted));

      EventHub.UnRegisterAsListenerForEvent(typeof(PartsInserted),
                                 new PartsInserted.Delegate(OnPartsInserted));

                                                                                      
      EventHub.UnRegisterAsListenerForEvent(typeof(SceneUpdated),
                                new SceneUpdated.Delegate(OnSceneUpdated));

      EventHub.UnRegisterAsListenerForEvent( typeof( PlayerStateChanged ),
                                          new PlayerStateChanged.Delegate( PlayerStateChangedHandler ) );

      // The base call comes last, so the EventHub property still resolves the hub while the
      // listeners are removed.
      base.UnregisterForEventNotification( eventHubKey );
    }
    
    /// <summary>
    /// Removes every callout and raises the usual events for each.
    /// </summary>
    public void Clear()
    {
        Clear(true);
    }
    
    public void Clear(bool fireEvents)
    {
      // Acknowledgement is cancelled first, so the boxes go back to their original child indexes
      // while they are still on the canvas.
      CancelCalloutAcknowledgement();

      // Always removes the first entry, because RemoveCallout shrinks the collection on each pass.
      while( m_Callouts.Count > 0 )
        RemoveCallout( m_Callouts[0].ID, fireEvents );
      // RemoveCallout has just added a clone of each removed callout here; these are disposed and
      // dropped, so callouts removed by Clear cannot be restored.
      foreach (ICallout delCallout in m_DeletedCallouts)
        delCallout.Dispose();
      m_DeletedCallouts.Clear();      
    }

    /// <summary>
    /// Enables each live callout; DisableCallouts below does the reverse and is also reached from
    /// the DisableCallouts hub event.
    /// </summary>
    public void EnableCallouts()
    {
      foreach( ICallout callout in m_Callouts )
        callout.Enable();
    }

    public void DisableCallouts()
    {
      foreach( ICallout callout in m_Callouts )
        callout.Disable();
    }

    /// <summary>
    /// Paints the callouts on the primary canvas into the given graphics at the given size, for
    /// example to capture a snapshot.
    /// </summary>
    public void DrawCalloutSnapshot( Graphics graphics, Size targetSize )
    {
        Precondition.ArgumentNotNull( graphics, "graphics" );
        Precondition.ArgumentRange( targetSize.Width > 0 && targetSize.Height > 0, "targetSize" );

        Invariant.ObjectNotNull( m_Context, "m_Context" );

        RenderCanvas canvas = m_Context.PrimaryCanvas as RenderCanvas;
        // In Windows Forms, child index 0 is the top of the z-order, so walking from the last
        // index down paints the bottom box first and leaves the top box painted last.
        for( int i = canvas.Controls.Count - 1; i >= 0; i-- ) // Start from the front.
        {
            ICalloutBoxUserInterface boxUi = canvas.Controls[i] as ICalloutBoxUserInterface;
            // Only live callout box controls are painted; disposed controls and other canvas
            // children are skipped.
            if( boxUi != null && boxUi is Control && !( boxUi as Control ).IsDisposed )
            {
                // The box is switched to Issued before painting, and the mode stays that way
                // afterwards.
                boxUi.CurrentMode = CalloutMode.Issued;
                ICallout callout = boxUi.ParentCallout;
                if( callout != null && callout is Callout )
                {
                    ( callout as Callout ).PaintCallout( graphics, targetSize );
                }
            }
        }
    }

    /// <summary>
    /// Paints at the full size of the render canvas control.
    /// </summary>
    public void DrawCalloutSnapshot( Graphics graphics )
    {
        Precondition.ObjectNotNull( m_Context, "m_Context" );
        Precondition.ObjectNotNull( m_Context.RenderCanvas, "RenderCanvas" );
        Precondition.Check( m_Context.RenderCanvas is Control, "Canvas is not control" );

        DrawCalloutSnapshot( graphics, ( m_Context.RenderCanvas as Control ).Size );
    }

    /// <summary>
    /// Only boxes in Editing mode are applied; boxes in any other mode are left as they are.
    /// </summary>
    public void ApplyAllCalloutChanges()
    {
      foreach(ICallout callout in m_Callouts)
      {
        if(callout.CalloutBox.CurrentMode == CalloutMode.Editing)
        {
          callout.CalloutBox.ApplyChanges();
        }
      }
    }

    /// <summary>
    /// Draws random non-negative integers and returns the first one whose decimal text is in
    /// neither the live nor the deleted set, for example "1804289383".
    /// </summary>
    public string MakeUniqueCalloutID()
    {
      string id = string.Empty;

      do
      {
        Random rand = new Random();
        id = rand.Next().ToString();
      } while( m_Callouts.Contains( id ) || m_DeletedCallouts.Contains( id ) );

      return id;
    }

    /// <summary>
    /// Fires the Callout Created event.
    /// </summary>
    /// <param name="callout">The callout that was created.</param>
    /// <param name="node">Node to which the callout is attached.</param>
    private void FireCalloutCreatedEvent( ICallout callout, IHierarchyNode node )
    {
      EventHub.Events[typeof( CalloutCreated )].Invoke( this, new CalloutCreated.Arguments( new CalloutCreated.Arguments.Values( callout, node ) ) );
    }

    /// <summary>
    /// Creates a new callout at Design/Authoring mode.
    /// </summary>
    /// <param name="oldCallout">The callout to be cloned.</param>
    /// <param name="targetNode">Node to which the callout will be attached.</param>
    /// <param name="targetPoint">Point in 3D space.</param>
    /// <returns>Name of the new callout created.</returns>
    public string CreateNewCallout( ICallout oldCallout, IHierarchyPartNode targetNode, IPoint3D targetPoint )
    {
      Precondition.ObjectNotNull( m_Callouts, "Invalid callout dictionary" );

      string newCalloutID = null;
      // The old callout is passed on only when it is a Callout; any other ICallout reaches the
      // constructor as null.
      Callout newCallout = new Callout( (ICallout)(oldCallout as Callout), targetNode.Part, targetPoint, m_Context, EventHub );

      m_Callouts.Add( newCallout );
      newCalloutID = newCallout.ID;

      Postcondition.Check( newCalloutID != null, "Couldn't add callout entry" );

      FireCalloutCreatedEvent( newCallout, targetNode );

      return newCalloutID;
    }

    /// <summary>
    /// Creates a new callout.
    /// </summary>
    /// <param name="control">The user control that this callout box will contain.</param>
    /// <param name="targetNode">Node to which the callout will be attached.</param>
    /// <param name="targetPoint">Point in 3D space.</param>
    /// <param name="screenLocation">Location to which the callout box moves (location on screen).</param>
    /// <param name="calloutBoxSize">Size of callout box.</param>
    /// <param name="calloutId">Id of prospective callout (null if unknown).</param>
    /// <returns>The ID of the callout that was created.</returns>
    public string CreateNewCallout( Control control, IHierarchyNode targetNode, IPoint3D targetPoint,
                                    Point screenLocation, Size calloutBoxSize, string calloutId, string calloutName, IPart targetPart )
    {
      Precondition.Check( m_Callouts != null, "Invalid callout dictionary" );

      string newCalloutID = null;

      // if the calloutBoxSize is set to -1, -1, then use the default size.
      if( calloutBoxSize.Width == -1 )
        calloutBoxSize = new Size( DEFAULT_CALLOUTBOX_WIDTH, DEFAULT_CALLOUTBOX_HEIGHT );

      // Make sure the calloutId is unique.
      if( calloutId == null )
        calloutId = MakeUniqueCalloutID();
      // A caller-supplied ID that is already live fails here; a generated ID always passes.
      Precondition.Check( !m_Callouts.Contains( calloutId ), "Callout ID already taken" );

      Callout newCallout = new Callout( control, m_Context, targetNode, targetPoint, screenLocation, calloutBoxSize, calloutId, calloutName, targetPart, EventHub, false, DefaultCalloutMode );
      Postcondition.Check( newCallout != null, "Could not create new callout" );

      m_Callouts.Add( newCallout );
      newCalloutID = calloutId;
      Postcondition.Check( newCalloutID != null, "Couldn't add callout entry" );

      FireCalloutCreatedEvent( newCallout, targetNode );

      return newCalloutID;
    }

    /// <summary>
    /// Creates a new callout and attaches it to a callout box.
    /// </summary>
    /// <param name="control">The user control that this callout box will contain.</param>
    /// <param name="targetNode">Node to which the callout will be attached.</param>
    /// <param name="targetPoint">Point in 3D space.</param>
    /// <param name="calloutBoxSize">Size of callout box.</param>
    /// <param name="calloutBoxOffset">Offset of Callout box.</param>
    /// <param name="calloutId">Id of prospective callout (null if unknown).</param>
    /// <returns>The ID of the callout that was created.</returns>
    public string CreateNewCallout( Control control, IHierarchyNode targetNode, IPoint3D targetPoint,
                                    Size calloutBoxSize, Point calloutBoxOffset, string calloutId, string calloutName, IPart targetPart )
    {
      Precondition.Check( m_Callouts != null, "Invalid callout dictionary" );

      string newCalloutID = null;

      // if the calloutBoxSize is set to -1, -1, then use the default size.
      if( calloutBoxSize.Width == -1 )
        calloutBoxSize = new Size( DEFAULT_CALLOUTBOX_WIDTH, DEFAULT_CALLOUTBOX_HEIGHT );

      // Make sure the calloutId is unique.
      if( calloutId == null )
        calloutId = MakeUniqueCalloutID();


      // Unlike the screen-location overload, a taken ID creates nothing here, and the
      // postcondition below then fails because the ID stays null.
      if( !m_Callouts.Contains( calloutId ) )
      {
        Callout newCallout = new Callout( control, m_Context, targetNode, targetPoint, calloutBoxSize, calloutBoxOffset, calloutId, calloutName, targetPart, EventHub, false, DefaultCalloutMode );
        Postcondition.Check( newCallout != null, "Could not create new callout" );
        m_Callouts.Add( newCallout );

        newCalloutID = calloutId;

        FireCalloutCreatedEvent( newCallout, targetNode );
      }

      Postcondition.Check( newCalloutID != null, "Couldn't add callout entry" );

      return newCalloutID;
    }

    #endregion

    #region Internal methods

    /// <summary>
    /// Adds a CalloutCollection to this dictionary.
    /// </summary>
    /// <param name="dictionary">
    /// Valid CalloutCollection to be added to this collection.
    /// </param>
    public void Add( ICalloutCollection dictionary )
    {
      foreach( Callout newCallout in dictionary )
      {
        if( !m_Callouts.Contains( newCallout.ID ) )
        {
          m_Callouts.Add( newCallout );
        }
      }


      FireContextModified();
    }

    /// <summary>
    /// Returns null when no live callout has the ID.
    /// </summary>
    public ICallout GetCallout( string calloutId )
    {
      Precondition.Check( m_Callouts != null, "Invalid Callout dictionary." );

      ICallout foundCallout = null;

      if( m_Callouts.Contains( calloutId ) )
      {
        foundCallout = m_Callouts.Get( calloutId );
      }

      return foundCallout;
    }

    /// <summary>
    /// Change all of the callout visiblities.
    /// </summary>
    /// <param name="isVisible">true to show all callouts.</param>
    public void SetAllCalloutsVisibility( bool isVisible )
    {
      foreach( ICallout callout in m_Callouts )
      {
        callout.IsVisible = isVisible;
      }
    }

    /// <summary>
    /// Sets the editable flag of every live callout; the mode rules are not involved here.
    /// </summary>
    public void SetAllCalloutsEditable( bool isEditable )
    {
      foreach( ICallout callout in m_Callouts )
      {
        callout.IsEditable = isEditable;
      }
    }

    #region IDisposable Members

    /// <summary>
    /// Disposes the live callouts. The deleted clones are only dropped, not disposed. Both
    /// collections and the context are set to null, so Callouts returns null afterwards. Of the
    /// public events, only CalloutNamesChanged and CalloutStylesChanging are cleared.
    /// </summary>
    public override void Dispose()
    {
      if( m_Callouts != null )
      {
        foreach( Callout callout in m_Callouts )
        {
          callout.Dispose();
        }
        m_Callouts.Clear();
        m_Callouts = null;
      }

      if( m_DeletedCallouts != null )
      {
        m_DeletedCallouts.Clear();
        m_DeletedCallouts = null;
      }

      if( CalloutNamesChanged != null )
      {
        CalloutNamesChanged = null;
      }

      if( CalloutStylesChanging != null )
      {
        CalloutStylesChanging = null;
      }
      
      m_Context = null;

      base.Dispose();
    }

    #endregion IDisposable Members

    #endregion Internal methods

    #region public methods

    /// <summary>
    /// Starts an acknowledgement round for the given callouts, replacing any earlier round. The
    /// callback and its argument run once all of them are acknowledged.
    /// </summary>
    public void NotifyCalloutAcknowledgement( IEnumerable<ICallout> callouts, CalloutAcknowledgedCallback callback, object arg )
    {
      Precondition.ArgumentNotNull( callouts, "callouts" );

      RenderCanvas canvas = m_Context.PrimaryCanvas as RenderCanvas;
      Invariant.ObjectNotNull( canvas, "canvas" );

      m_CalloutAckCallback = callback;
      m_CalloutAckCallbackArg = arg;

      // Only the visibility handlers of the previous round are removed here; the previous list and
      // index map are then replaced outright.
      foreach( ICallout callout in m_AcknowledgingCallouts )
        callout.IsVisibleChanged -= OnCalloutIsVisibleChanged;

      m_AcknowledgingCallouts = new List<ICallout>( callouts );
      m_AcknowledgingCalloutsZIndex = new Dictionary<ICalloutBox, int>();

      // Suspend Event handling in canvas
      EventHub.Events[typeof( LockDisplay )].Invoke( this, null );
      // The display is locked while the boxes change state and unlocked in the finally block even
      // if a step throws.
      try
      {
        foreach( ICallout callout in m_AcknowledgingCallouts )
        {
          // Each callout is made visible before its visibility handler is attached, and that
          // handler ignores changes to visible anyway.
          callout.IsVisible = true;

          ICalloutBox box = callout.CalloutBox;
          Invariant.ObjectNotNull( box, "box" );

          box.Acknowledged += OnCalloutAcknowledged;
          box.BeginAcknowledgment();

          callout.IsVisibleChanged += OnCalloutIsVisibleChanged;

          Invariant.Check( canvas.Controls.Contains( box.Control ), "Callout not in canvas" );
          // Records the box's current child index; the box must be on the primary canvas, and a
          // box listed twice makes this Add throw.
          m_AcknowledgingCalloutsZIndex.Add( box, canvas.Controls.GetChildIndex( box.Control ) );
        }

        if( CalloutAcknowledgementNotificationRequested != null )
          CalloutAcknowledgementNotificationRequested( new List<ICallout>( callouts ) );
      }
      finally
      {
        // Resume Event handling in canvas
        EventHub.Events[typeof( UnlockDisplay )].Invoke( this, null );
      }
      // Mode is recomputed after the list is filled, so the rules for a pending acknowledgement
      // apply.
      SetCalloutModesBasedOnPlayerAndAckState();
    }

    /// <summary>
    /// Ends the round for every pending callout, restores each box's recorded child index and
    /// empties both lists. No completion or cancellation event is raised.
    /// </summary>
    public void CancelCalloutAcknowledgement()
    {
      if( m_AcknowledgingCallouts.Count > 0 )
      {
        RenderCanvas canvas = m_Context.PrimaryCanvas as RenderCanvas;
        Invariant.ObjectNotNull( canvas, "canvas" );

        foreach( ICallout callout in m_AcknowledgingCallouts )
        {
          ICalloutBox box = callout.CalloutBox;
          Invariant.ObjectNotNull( box, "box" );

          box.CancelAcknowledgment();

          UnSubscribeAckCalloutHandlers( box );

          Invariant.Check( canvas.Controls.Contains( box.Control ), "Callout not in canvas" );
          canvas.Controls.SetChildIndex( box.Control, m_AcknowledgingCalloutsZIndex[box] );
        }
        m_AcknowledgingCallouts.Clear();
        m_AcknowledgingCalloutsZIndex.Clear();
      }

      // Mode is recomputed even when nothing was pending.
      SetCalloutModesBasedOnPlayerAndAckState();
    }

    /// <summary>
    /// Cycles through pending boxes. It returns false when none are pending and true with no change
    /// when only one is.
    /// </summary>
    public bool ShowNextAcknowledgeableCallout()
    {
        if (m_AcknowledgingCalloutsZIndex.Count == 0)
        {
            return false;
        }
        else if (m_AcknowledgingCalloutsZIndex.Count < 2)
        {
            return true;
        }

        // Sorted by ascending child index, so the first entry is the frontmost. For example, with
        // boxes at indexes 2, 5 and 7, the box at 2 goes to the back and the box at 5 gets focus.
        IList<ICalloutBox> orderedBoxes = GetZOrderedListOfCalloutBoxes(m_AcknowledgingCalloutsZIndex.Keys);

        orderedBoxes[0].SendToBack();
        orderedBoxes[1].FocusForAcknowledgement();

        return true;
    }

    #endregion public methods

    #region Delegates
    
    /// <summary>
    /// Relays to CalloutHotspotsCreatedOrDeleted; a null list or no subscribers means nothing is
    /// raised.
    /// </summary>
    public void NotifyCalloutHotspotsCreatedOrDeleted( IEnumerable<ICallout> callouts )
    {
      if( callouts != null && CalloutHotspotsCreatedOrDeleted != null )
        CalloutHotspotsCreatedOrDeleted( this, new CalloutHotspotsCreatedOrDeletedEventArguments( callouts ) );
    }
    
    /// <summary>
    /// Updates the names of the provided callouts.
    /// </summary>
    /// <param name="callouts">
    /// The list of callout to update.  A null value is ignored.
    /// </param>
    /// <param name="newName">
    /// The new name for callouts.
    /// </param>
    public void UpdateCalloutNames( IEnumerable<ICallout> callouts, string newName )
    {
      if( callouts != null )
      {
        foreach( ICallout callout in callouts )
        {
          // Names are set one by one, and the event afterwards carries the same sequence, so it is
          // enumerated twice.
          callout.Name = newName;
        }

        if( CalloutNamesChanged != null )
          CalloutNamesChanged( this, new CalloutNamesChangedEventArguments( callouts, newName ) );
      }
    }

    /// <summary>
    /// Updates the callout styles of the provided callouts.
    /// </summary>
    /// <param name="callouts">
    /// The list of callout to update.  A null value is ignored.
    /// </param>
    /// <param name="styleID">
    /// The new style for callouts.
    /// </param>
    public void UpdateCalloutStyles( IEnumerable<ICallout> callouts, string styleID )
    {
      if( callouts != null )
      {
        // The args check styleID for null, so a null style fails here even when the callout list
        // is not null.
        CalloutStylesChangedEventArgs eventArgs = new CalloutStylesChangedEventArgs( callouts, styleID );
        OnCalloutStylesChanging( this, eventArgs );
      }
    }

    /// <summary>
    /// Updates the callout IsAcknowledgeable state of the provided callouts.
    /// </summary>
    /// <param name="callouts">
    /// The list of callout to update.  A null value is ignored.
    /// </param>
    /// <param name="isAcknowledgeable">
    /// New value of IsAcknowledgeable.
    /// </param>
    public void UpdateCalloutIsAcknowlegeableStates( IEnumerable<ICallout> callouts, bool isAcknowledgeable )
    {
      if( callouts != null )
      {
        // Only callouts whose flag actually flips are set and reported. For example, three
        // callouts with one already matching give an event with two.
        List<ICallout> changedCallouts = new List<ICallout>();
        foreach( ICallout callout in callouts )
        {
          if( callout.IsAcknowledgeable != isAcknowledgeable )
          {
            changedCallouts.Add( callout );
            callout.IsAcknowledgeable = isAcknowledgeable;
          }
        }

        if( changedCallouts.Count > 0 && CalloutIsAcknowledgeableChanged != null )
        {
          CalloutIsAcknowledgeableChanged( this, new CalloutIsAcknowledeableChangedEventArguments( changedCallouts, isAcknowledgeable ) );
        }
      }
    }

    /// <summary>
    /// Deletion-block state behind BlockDeletion and BlockDeletionMessage; it is checked only by
    /// DeleteCalloutHandler.
    /// </summary>
    private string m_CalloutDeletionMessage = String.Empty;
    private bool m_BlockCalloutDeletion = false;

    /// <summary>
    /// Blocking requires a non-null, non-empty message; unblocking resets the message to empty.
    /// </summary>
    public void BlockCalloutDeletion( bool block, string message )
    {
      m_BlockCalloutDeletion = block;
      if( block )
      {
        Precondition.ArgumentNotNull( message, "message" );
        Precondition.ArgumentNotEmpty( message, "message" );
        m_CalloutDeletionMessage = message;

      }
      else
        m_CalloutDeletionMessage = String.Empty;

    }

    /// <summary>
    /// Auto-property holding link data keyed by Guid; nothing in this class reads or writes it.
    /// </summary>
    public IDictionary<Guid, ILink> HotspotLinkInitializationData { get; set; }

    /// <summary>
    /// Deletes every hotspot linked to the animation. The matches are gathered into separate lists
    /// first, so deleting does not alter a collection that is still being enumerated.
    /// </summary>
    public void RemoveAnimationFromCallouts( string animationID )
    {
      var calloutToHotspots = RetrieveCalloutHotspotsWithAnimationInUse( animationID );
      foreach (var calloutToHotspotsAssociation in calloutToHotspots)
      {
          foreach (var hotspot in calloutToHotspotsAssociation.Value)
          {
              hotspot.Delete();
          }
      }
    }

    /// <summary>
    /// Deletes every hotspot linked to the snapshot, gathering matches first for the same reason as
    /// above.
    /// </summary>
    public void RemoveSnapshotFromCallouts( string snapshotID )
    {
      var calloutToHotspots = RetrieveCalloutHotspotsWithSnapshotInUse( snapshotID );
      foreach (var calloutToHotspotsAssociation in calloutToHotspots)
      {
          foreach (var hotspot in calloutToHotspotsAssociation.Value)
          {
              hotspot.Delete();
          }
      }
    }

    public IDictionary<ICallout, IList<IHotspot>> RetrieveCalloutHotspotsWithSnapshotInUse( string snapshotID )
    {
        // Links may be null, so the predicate checks for null before reading the type and file
        // name.
        return RetrieveCalloutHotspotsThatMatchPredicate(
            l => l != null && l.Type == LinkType.Snapshot && l.FileName == snapshotID );
    }

    public IDictionary<ICallout, IList<IHotspot>> RetrieveCalloutHotspotsWithAnimationInUse( string animationID )
    {
        return RetrieveCalloutHotspotsThatMatchPredicate(
             l => l != null && l.Type == LinkType.Animation && l.FileName == animationID );
    }

    /// <summary>
    /// Display texts of the callouts that have at least one hotspot linked to the animation, in the
    /// dictionary's key order.
    /// </summary>
    public List<string> RetrieveCalloutDisplayTextWithAnimationInUse( string animationID )
    {
        return RetrieveCalloutDisplayText( RetrieveCalloutHotspotsWithAnimationInUse( animationID ).Keys );
    }

    public List<string> RetrieveCalloutDisplayTextWithSnapshotInUse( string snapshotID )
    {
        return RetrieveCalloutDisplayText( RetrieveCalloutHotspotsWithSnapshotInUse( snapshotID ).Keys );
    }

    /// <summary>
    /// Maps each callout to its hotspots whose link satisfies the predicate. Callouts with no match
    /// are left out, so an empty dictionary means no hotspot matched, and it is also the result
    /// after Dispose.
    /// </summary>
    public IDictionary<ICallout, IList<IHotspot>> RetrieveCalloutHotspotsThatMatchPredicate( Predicate<ILink> predicate )
    {
      Dictionary<ICallout, IList<IHotspot>> calloutToHotspots = new Dictionary<ICallout, IList<IHotspot>>();

      if (Callouts == null)
      {
        return calloutToHotspots;
      }

      foreach( ICallout callout in Callouts )
      {
            // Null callouts, callouts without a hotspot collection and disposed callouts are
            // skipped.
            if (callout == null || callout.Hotspots ==  null || callout.IsDisposed) continue;

            foreach (IHotspot hotspot in callout.Hotspots)
            {
                ILink hotspotLink = hotspot.Link;
                // The link is passed as is, so the predicate must handle a null link.
                if (predicate(hotspotLink))
                {
                    if (!calloutToHotspots.ContainsKey(callout))
                    {
                        calloutToHotspots.Add(callout, new List<IHotspot>());
                    }
                    calloutToHotspots[callout].Add(hotspot);
                }
            }
      }

      return calloutToHotspots;
    }

    /// <summary>
    /// Ends acknowledgement for one pending callout. It is reached through a box's Acknowledged
    /// event or called directly. A callout that is not pending is ignored, but it must still be
    /// acknowledgeable to pass the check above that test.
    /// </summary>
    public void AcknowledgeCallout( ICallout callout )
    {
      Precondition.ArgumentNotNull( callout, "callout" );
      Invariant.Check( callout.IsAcknowledgeable, "parent callout not acknowledgeable" );

      if( !m_AcknowledgingCallouts.Contains( callout ) )
        return;

      ICalloutBox box = callout.CalloutBox;

      UnSubscribeAckCalloutHandlers( box );
        // The removal and the completion check share one lock, so the callback and the completed
        // event follow the removal of the last pending callout.
        lock (m_AcknowledgingCallouts)
        {
            m_AcknowledgingCallouts.Remove(callout);

            if (m_AcknowledgingCallouts.Count == 0)
            {
                if (m_CalloutAckCallback != null)
                    m_CalloutAckCallback(m_CalloutAckCallbackArg);

                if (CalloutAcknowledgementNotificationCompleted != null)
                    CalloutAcknowledgementNotificationCompleted();
            }
        }

      // The recorded child index is put back and its entry removed, which keeps the two pending
      // collections the same size for the postcondition.
      RestoreZOrder( box );
      box.EndAcknowledgment();
      SetCalloutModesBasedOnPlayerAndAckState();

      Postcondition.Check( m_AcknowledgingCallouts.Count == m_AcknowledgingCalloutsZIndex.Count,
        "Lists of Acknowledgeable callouts are out of sync" );
    }

 

    #endregion Delegate declarations for event handling

    /// <summary>
    /// Updates the callout position based on the new transfromation for the node.
    /// This needs to be called when the node is moved.
    /// Called when HierarchyNodeMoved event occurs.
    /// </summary>
    /// <param name="sender">Object which initiated this event.</param>
    /// <param name="nodeMovedArguments">HierarchyNodeMoved arguments</param>
    private void UpdateCalloutPositions( object sender, HierarchyNodeMoved.Arguments nodeMovedArguments )
    {
      // Only callouts listed on the moved node are repositioned; the rest stay where they are.
      HierarchyNodeMoved.Arguments.Values movedValues = nodeMovedArguments.ValueObject;
      HierarchyNodeBase node = movedValues.Node;
      Precondition.Check( node != null, "Invalid node" );
      foreach( ICallout callout in node.Details.Callouts )
      {
        callout.UpdateCalloutPosition();
      }
    }

    /// <summary>
    /// Updates the combined matrix for all of the callouts.
    /// Called when the 'CameraTransformChanged' event occurs.
    /// </summary>
    /// <param name="sender">Object which initiated this event.</param>
    /// <param name="cameraMovedArguments">Extra arguements for camera transformed event.</param>
    private void UpdateCalloutViewPosition( object sender, CameraTransformChanged.Arguments cameraMovedArguments )
    {
      CameraTransformChanged.Arguments.Values cameraTransform = cameraMovedArguments.ValueObject;

      ICamera camera = cameraTransform.Camera;
      // Only moves of the primary viewport's active camera reposition callouts; other cameras are
      // ignored.
      if( camera == m_Context.PrimaryViewport.ActiveCamera )
      {
        Precondition.Check( camera != null, "Invalid camera" );
        foreach( Callout callout in m_Callouts )
        {
          callout.UpdateCalloutViewPosition( camera, cameraTransform.NewTransformation );
        }
      }
    }

    /// <summary>
    /// Looks the hub up through EventHubKey on every access and fails the postcondition when no hub
    /// is registered under that key.
    /// </summary>
    private RallaLia.PKM.Events.EventHub EventHub
    {
      get
      {
        RallaLia.PKM.Events.EventHub eventHub = RallaLia.PKM.Events.EventHubController.Instance[EventHubKey];
        Postcondition.ObjectNotNull( eventHub, "eventHub" );

        return eventHub;
      }
    }

    /// <summary>
    /// True unless the manager was built with read-only callout data.
    /// </summary>
    private bool AllowCalloutEditing
    {
        get { return !m_IsCalloutDataReadOnly; }
    }

    /// <summary>
    /// Update all the callouts when the viewport is resized.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="viewportResizedArguments">The event arguments.</param>
    private void ViewportResized( object sender, ViewportResized.Arguments viewportResizedArguments )
    {
      // Resizes of any viewport other than the primary one are ignored.
      if( viewportResizedArguments.ValueObject.Viewport != m_Context.PrimaryViewport )
        return;

      //Disabling the display for Callouts while the Callouts re-init themselves internally
      //            prevent updating operations taking place on the Viewport while this happens.

      ViewportResized.Arguments.Values viewportResized = viewportResizedArguments.ValueObject;

      // Locked around the resize of every callout and unlocked in the finally block.
      EventHub.Events[typeof( LockDisplay )].Invoke( this, null );
      try
      {
        foreach( Callout newCallout in m_Callouts )
        {
          // Update each callout with the size changes.
          newCallout.ViewportResized( viewportResized.Viewport, viewportResized.NewSize );
        }
      }
      finally
      {
        EventHub.Events[typeof( UnlockDisplay )].Invoke( this, null );
      }
    }

    /// <summary>
    /// Change the visibilities of the callouts.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="visibilityChangeArguments">The Event arguments.</param>
    private void ChangeCalloutVisibility( object sender, ChangeCalloutVisibility.Arguments visibilityChangeArguments )
    {
      // Applies the requested visibility to each listed callout. With HideAllOthers set, every
      // live callout that is not listed is hidden as well.
      ChangeCalloutVisibility.Arguments.Values visibilityValues = visibilityChangeArguments.ValueObject;

      Precondition.Check( visibilityValues.CalloutAndVisibiility != null, "Invalid callout" );
      Dictionary<ICallout, bool> calloutToBeChanged = visibilityValues.CalloutAndVisibiility;
      try
      {
        EventHub.Events[typeof( LockDisplay )].Invoke( this, null );
        try
        {
          // The first live callout's control has its layout suspended for the whole update; with
          // no callouts there is nothing to suspend.
          Control callCalloutParentCtrl = null;
          if( m_Callouts.Count > 0 )
          {
              callCalloutParentCtrl = m_Callouts[0].Control;
              callCalloutParentCtrl.SuspendLayout();
          }
          try
          {
            if( visibilityValues.HideAllOthers )
            {
              //When more then 20 callout queries are initiated, we have too many callout boxes. 
              //When system exceeds 438 callout boxes, then an error occurs. This piece of code attempts to hide 
              //these callout boxes while trying to show the current callout
              foreach( ICallout callout in m_Callouts )
              {
                if( calloutToBeChanged.ContainsKey( callout ) )
                  callout.IsVisible = visibilityValues.CalloutAndVisibiility[callout];
                else
                  callout.IsVisible = false;
              }
            }
            else
            {
              foreach( ICallout showHideCallout in calloutToBeChanged.Keys )
              {
                showHideCallout.IsVisible = visibilityValues.CalloutAndVisibiility[showHideCallout];
              }
            }
          }
          finally
          {
              // Layout is resumed only when it was suspended above.
              if (callCalloutParentCtrl != null) //this check needed incase no callout else it throws exception
                  callCalloutParentCtrl.ResumeLayout();
          }
        }
        finally
        {
          EventHub.Events[typeof( UnlockDisplay )].Invoke( this, null );
        }
      }
      catch( System.ComponentModel.Win32Exception )
      {
        // When showing boxes throws a Win32Exception, every callout is hidden and the user sees
        // the resource message.
        SetAllCalloutsVisibility( false );
        MessageBox.Show( FrameworkResourceManager.GetString( TooManyCalloutsShownMessageKey ), Application.ProductName, MessageBoxButtons.OK,
                         MessageBoxIcon.Error );
      }

    }

    /// <summary>
    /// Hide all the callouts.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="hideCalloutsArguments">The event arguments.</param>
    private void HideAllCallouts( object sender, HideAllCallouts.Arguments hideCalloutsArguments )
    {
      // Hides every live callout.
      SetAllCalloutsVisibility( false );
    }

    /// <summary>
    /// Delete a callout from the list of callouts.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="deleteCalloutArguments">The Event arguments.</param>
    private void DeleteCalloutHandler( object sender, DeleteCallout.Arguments deleteCalloutArguments )
    {
      // While deletion is blocked, the request only shows the stored message.
      if( m_BlockCalloutDeletion )
      {
        MessageBox.Show( m_CalloutDeletionMessage, Application.ProductName, MessageBoxButtons.OK,
                         MessageBoxIcon.Error );
      }
      else
      {
        // Removes with events, so a clone goes to the deleted set and CalloutDeleted,
        // ContextModified and InvalidateRegion follow.
        RemoveCallout( deleteCalloutArguments.ValueObject.CalloutId, true );
      }
    }

    /// <summary>
    /// Applies the requested visibility to every callout of each selected node; each is cast to
    /// Callout by the loop.
    /// </summary>
    private void ShowPartCallouts( object sender, ShowPartCallouts.Arguments showCalloutsArguments )
    {
      foreach( HierarchyNodeBase node in showCalloutsArguments.ValueObject.SelectedParts )
      {
        foreach( Callout newCallout in node.Details.Callouts )
        {
          bool trueBool = showCalloutsArguments.ValueObject.Visibility;
          newCallout.IsVisible = trueBool;
        }
      }
    }

    private void HighlightCallout( object sender, HighlightCallout.Arguments highlightCalloutsArguments )
    {
      ICallout highlightedCallout = highlightCalloutsArguments.ValueObject.Callout;
      foreach( ICallout newCallout in m_Callouts )
      {
        // Exactly the callouts equal to the requested one are highlighted, and every other live
        // callout loses its highlight.
        newCallout.Highlight = newCallout.Equals( highlightedCallout );
      }
    }

    /// <summary>
    /// A click on the viewport clears every highlight.
    /// </summary>
    private void ViewportClicked( object sender, ViewportClicked.Arguments viewportClickedArguments )
    {
      foreach( ICallout newCallout in m_Callouts )
      {
        newCallout.Highlight = false;
      }
    }

    private void CalloutTextChanged( object sender, CalloutTextChanged.Arguments arguments )
    {
      // Text changes of callouts owned by other managers on the same hub are ignored.
      if( Callouts.Contains( arguments.ValueObject.Callout.ID ) )
        FireContextModified();
    }

    private void CalloutImageChanged( object sender, CalloutImageChanged.Arguments arguments )
    {
      if( Callouts.Contains( arguments.ValueObject.Callout.ID ) )
        FireContextModified();
    }

    /// <summary>
    /// A hidden part hides its callouts through the ChangeCalloutVisibility hub event. A hidden
    /// branch hides its own callouts directly, but only when its descendant nodes are locked.
    /// </summary>
    private void NodeVisibilityChanged( object sender, NodeVisibilityChanged.Arguments arguments )
    {
      if( arguments.ValueObject.Node != null && arguments.ValueObject.Node is HierarchyPartNode )
      {
        HierarchyPartNode partNode = (HierarchyPartNode)arguments.ValueObject.Node;
        if( !partNode.Visible )
        {
          foreach( ICallout detailCallout in partNode.Details.Callouts )
          {
            // One event per callout, each mapping that callout to hidden. A disposed callout gets
            // an empty map, so its event changes nothing.
            Dictionary<ICallout, bool> calloutAndVisibility = new Dictionary<ICallout, bool>();
            if( !detailCallout.IsDisposed )
              calloutAndVisibility.Add( detailCallout, false );
            ChangeCalloutVisibility.Arguments.Values values = new ChangeCalloutVisibility.Arguments.Values( calloutAndVisibility );
            ChangeCalloutVisibility.Arguments visibilityArguments = new ChangeCalloutVisibility.Arguments( values );
            EventHub.Events[typeof( ChangeCalloutVisibility )].Invoke( this, visibilityArguments );

          }
        }
      }
      else if( arguments.ValueObject.Node != null && arguments.ValueObject.Node is HierarchyBranchNode )
      {
        HierarchyBranchNode branchNode = arguments.ValueObject.Node as HierarchyBranchNode;
        if( branchNode.DescendantNodesLocked )
        {
          if( !branchNode.Visible )
          {
            foreach( ICallout detailCallout in branchNode.Details.Callouts )
            {
              detailCallout.IsVisible = false;
            }
          }
        }
      }
    }

    /// <summary>
    /// Only the DisableCallouts event for this manager's context disables its callouts.
    /// </summary>
    private void DisableCallouts( object sender, DisableCallouts.Arguments arguments )
    {
      if( arguments.ValueObject.Context == m_Context )
      {
        DisableCallouts();
      }
    }

    /// <summary>
    /// Marks this context as modified.
    /// </summary>
    private void FireContextModified()
    {
      EventHub.Events[typeof( ContextModified )].Invoke( this, new ContextModified.Arguments( new ContextModified.Arguments.Values( m_Context, true ) ) );
    }
    
    /// <summary>
    /// Asks listeners to refresh the callout explorer for this context.
    /// </summary>
    private void UpdateCalloutExplorer()
    {
      EventHub.Events[typeof(UpdateCalloutExplorer)].Invoke(this, new UpdateCalloutExplorer.Arguments(new UpdateCalloutExplorer.Arguments.Values(m_Context)));      
    }
    
    /// <summary>
    /// Removes a live callout and keeps a clone for later restoration; an ID that is not live is
    /// ignored.
    /// </summary>
    private void RemoveCallout( string calloutId, bool fireEvents )
    {
      Precondition.Check( m_Callouts != null, "Invalid Callout dictionary." );
      Precondition.Check( m_DeletedCallouts != null, "Invalid callout dictionary." );

      if( m_Callouts.Contains( calloutId ) )
      {
        ICallout callToBeRemoved = m_Callouts.Get( calloutId );
        // The area is measured before Delete, so the region that gets invalidated is the one the
        // callout covered.
        IRect2D calloutArea = callToBeRemoved.CalculateEntireCalloutArea();

        // A clone with the same ID already in the deleted set fails this check.
        Precondition.Check( !m_DeletedCallouts.Contains( calloutId ), "Invalid callout id" );
        m_DeletedCallouts.Add( callToBeRemoved.Clone() );

        IHierarchyNode hierarchyNode = callToBeRemoved.Node;
        // Unlike DeleteCalloutWithoutRemovingFromNode, the callout is also taken off its node and
        // out of every task.
        hierarchyNode.Details.Callouts.Remove( calloutId );

        RemoveCalloutFromTasks( calloutId );
        m_Callouts.Remove( calloutId );
        callToBeRemoved.Delete();

        if( fireEvents )
        {
          // Notify the scene has been modified.
          FireContextModified();

          EventHub.Events[typeof( CalloutDeleted )].Invoke( this, new CalloutDeleted.Arguments( new CalloutDeleted.Arguments.Values( calloutId, hierarchyNode ) ) );
          EventHub.Events[typeof( InvalidateRegion )].Invoke( this, new InvalidateRegion.Arguments( calloutArea ) );
        }
      }
    }

    /// <summary>
    /// Strips the callout ID from every ShowCalloutAction in the active configuration's tasks.
    /// </summary>
    private void RemoveCalloutFromTasks( string calloutId )
    {
      VisitAndReplaceTaskAction<ShowCalloutAction> showCalloutActionVisitor = null;

      foreach( ITask task in m_Context.ActiveConfiguration.TaskDataManager.Tasks.Values )
      {
        if( showCalloutActionVisitor == null )
        {
          // The visitor is built on the first task and reused for the rest; the closure captures
          // calloutId.
          showCalloutActionVisitor = new VisitAndReplaceTaskAction<ShowCalloutAction>( delegate( ShowCalloutAction showCalloutAction )
                                                                                             {
                                                                                               showCalloutAction.CalloutIDs.Remove( calloutId );
                                                                                               // An action that still lists other IDs is returned
                                                                                               // and kept, with only this ID gone.
                                                                                               if( showCalloutAction.CalloutIDs.Count == 0 )
                                                                                                 //This ShowCalloutAction now has no CalloutIDs to play back in VCE.  Remove it.
                                                                                                 return null;
                                                                                               else
                                                                                                 return showCalloutAction;
                                                                                             } );
        }


        task.AcceptAndReplace( showCalloutActionVisitor );
      }
    }

    /// <summary>
    /// Restores an Callout
    /// Pre-condition:
    /// callout id with name: calloutId must exist in the list of deleted callouts.
    /// if pre-conidtion fails, this postcondition will fail.
    /// Post condition:
    /// Callout with orginal settings must now exist in the list of Callouts.
    /// </summary>
    /// <param name="calloutId">Valid Callout ID</param>
    private void RestoreCallout( string calloutId )
    {
      Precondition.Check( m_Callouts != null, "Invalid callout dictionary." );
      Precondition.Check( m_DeletedCallouts != null, "Invalid callout dictionary." );

      if( !m_Callouts.Contains( calloutId ) )
      {
        Precondition.Check( m_DeletedCallouts.Contains( calloutId ),
                                "Invalid callout ID.  Callout never existed." );

        ICallout oldCallout = m_DeletedCallouts.Get( calloutId );

        // Rebuilt from the clone through the offset overload, which also raises CalloutCreated.
        CreateNewCallout( oldCallout.Control,
                          oldCallout.Node,
                          oldCallout.TargetVoxel,
                          oldCallout.CalloutBoxSize,
                          oldCallout.CalloutBoxCentreOffset,
                          calloutId, oldCallout.Name
                          , oldCallout.Part );

        // Copy the RTF over to the new callout.
        m_Callouts.Get( calloutId ).RtfText = oldCallout.RtfText;
        // The restored callout starts hidden.
        m_Callouts.Get( calloutId ).IsVisible=false;

        // NOTE: There is no postcondition for the part details to contain callout.
        // This will only be true if the parts have not been created for
        // component nodes.  In this case the callout must exist in the dictionary.

        m_DeletedCallouts.Remove( calloutId );

        Postcondition.Check( m_Callouts.Contains( calloutId ),
                                  "Restoration of the callout not done." );

        
        UpdateCalloutExplorer();
      }
    }

    /// <summary>
    /// Deleted parts move their callouts into the deleted set but keep them listed on the node,
    /// which is what lets OnPartsInserted restore them.
    /// </summary>
    private void OnPartsDeleted( object sender, PartsDeleted.Arguments arguments )
    {
      foreach( HierarchyPartNode node in arguments.ValueObject.DeletedNodes.Values )
      {
        foreach( Callout calloutToBeDeleted in node.Details.Callouts )
        {
          DeleteCalloutWithoutRemovingFromNode( node, calloutToBeDeleted );
        }
      }
    }

    private void OnPartsInserted( object sender, PartsInserted.Arguments arguments )
    {
      foreach( HierarchyPartNode node in arguments.ValueObject.InsertedNodes.Keys )
      {
        // IDs are copied first because the loop below removes entries from the node's callout
        // collection, which cannot change while it is being enumerated.
        ArrayList calloutIDs = new ArrayList( node.Details.Callouts.Count );
        foreach( Callout callout in node.Details.Callouts )
        {
          calloutIDs.Add( callout.ID );
        }

        foreach( string calloutID in calloutIDs )
        {
          // We remove all the callouts and re-insert them because we could be undoing a delete.
          node.Details.Callouts.Remove( calloutID );
          // Rebuilding through CreateNewCallout attaches a new callout to the node, replacing the
          // entry just removed.
          RestoreCallout( calloutID );
        }
      }
    }

    /// <summary>
    /// Moves a live callout to the deleted set and raises the deletion events, while the node and
    /// any task actions keep referring to it.
    /// </summary>
    private void DeleteCalloutWithoutRemovingFromNode( HierarchyNodeBase nodeHoldingCallout, Callout calloutToBeDeleted )
    {
      // Measured before Delete, as in RemoveCallout.
      IRect2D calloutArea = m_Callouts.Get( calloutToBeDeleted.ID ).CalculateEntireCalloutArea();

      Precondition.Check( !m_DeletedCallouts.Contains( calloutToBeDeleted.ID ), "Invalid callout id" );
      m_DeletedCallouts.Add( m_Callouts.Get( calloutToBeDeleted.ID ).Clone() );

      m_Callouts.Get( calloutToBeDeleted.ID ).Delete();
      m_Callouts.Remove( calloutToBeDeleted.ID );

      FireContextModified();
      UpdateCalloutExplorer();
      EventHub.Events[typeof( CalloutDeleted )].Invoke( this, new CalloutDeleted.Arguments( new CalloutDeleted.Arguments.Values( calloutToBeDeleted.ID, nodeHoldingCallout ) ) );
      EventHub.Events[typeof( InvalidateRegion )].Invoke( this, new InvalidateRegion.Arguments( calloutArea ) );
    }

    /// <summary>
    /// Refocuses the frontmost pending box after each scene update, unless a mouse button is down
    /// over one of the pending callouts.
    /// </summary>
    private void OnSceneUpdated( object sender, IEventArgument notUsed )
    {
      if( !CanChangeCalloutFocus )
        return;

      if( m_AcknowledgingCallouts.Count > 0 )
      {
        // Both pending collections must hold the same callouts, since focus is chosen from the
        // index map.
        Invariant.Check( m_AcknowledgingCallouts.Count == m_AcknowledgingCalloutsZIndex.Count,
          "Acknowledging callout lists out of sync" );

        IList<ICalloutBox> orderedBoxes = GetZOrderedListOfCalloutBoxes( m_AcknowledgingCalloutsZIndex.Keys );
        orderedBoxes[0].FocusForAcknowledgement();
      }
    }

    /// <summary>
    /// False only while a mouse button is pressed with the cursor inside a pending callout's
    /// control; with no button pressed it is always true.
    /// </summary>
    private bool CanChangeCalloutFocus
    {
      get
      {
        if( Control.MouseButtons == MouseButtons.None )
          return true;

        foreach( ICallout callout in m_AcknowledgingCallouts )
        {
          Control calloutControl = callout.Control;
          if ( calloutControl!= null 
            && calloutControl.ClientRectangle.Contains( calloutControl.PointToClient( Control.MousePosition ) ) )
            return false;
        }

        return true;
      }
    }

    private void PlayerStateChangedHandler( object sender, PlayerStateChanged.Arguments arguments )
    {
        SetCalloutModesBasedOnPlayerAndAckState();
    }

    /// <summary>
    /// Puts every live, undisposed callout box into the mode derived from the player state and the
    /// pending acknowledgements. It does nothing when the context, configuration, animation manager
    /// or player is missing.
    /// </summary>
    private void SetCalloutModesBasedOnPlayerAndAckState()
    {
        if (m_Context == null || m_Context.ActiveConfiguration == null ||
            m_Context.ActiveConfiguration.AnimationManager == null ||
            m_Context.ActiveConfiguration.AnimationManager.Player == null)
        {
            return;
        }

        PlayerState state = m_Context.ActiveConfiguration.AnimationManager.Player.CurrentState;
        CalloutMode newState = GetCalloutModeBasedOnPlayerAndAckState(state);

        foreach (Callout callout in m_Callouts)
        {
            if (!callout.IsDisposed)
                callout.CalloutBox.CurrentMode = newState;
        }
    }

    /// <summary>
    /// Editable, pending, Recording gives Editable; editable, pending, another state gives Issued.
    /// Editable, nothing pending, DynamicSceneRecording gives HotspotCreationAndVisibility.
    /// Read-only, pending gives ReadOnlyAcknowledging; read-only, nothing pending,
    /// DynamicSceneRecording gives HotspotCreationAndVisibility.
    /// </summary>
    private CalloutMode GetCalloutModeBasedOnPlayerAndAckState(PlayerState state)
    {
        if (AllowCalloutEditing)
        {
            if (m_AcknowledgingCallouts.Count > 0)
            {
                // With callouts pending, DynamicSceneRecording also gives Editable rather than
                // HotspotCreationAndVisibility.
                if (state == PlayerState.DynamicSceneRecording || state == PlayerState.Recording)
                {
                    return CalloutMode.Editable;
                }
                else
                {
                    return CalloutMode.Issued;
                }
            }
            else
            {
                switch (state)
                {
                    case PlayerState.DynamicSceneRecording:
                        return CalloutMode.HotspotCreationAndVisibility;
                    case PlayerState.Recording:
                        return CalloutMode.Editable;
                    default:
                        return CalloutMode.Issued;
                }
            }
        }
        else
        {
            if (m_AcknowledgingCallouts.Count > 0)
            {
                return CalloutMode.ReadOnlyAcknowledging;
            }
            else
            {
                if (state != PlayerState.DynamicSceneRecording)
                {
                    return CalloutMode.ReadOnlyAcknowledging;
                }
                else
                {
                    return CalloutMode.HotspotCreationAndVisibility;
                }
            }
        }
    }

    /// <summary>
    /// Handler attached to each pending box; it routes the box's parent callout to
    /// AcknowledgeCallout.
    /// </summary>
    private void OnCalloutAcknowledged( object sender, EventArgs unused )
    {
      ICalloutBox box = sender as ICalloutBox;
      Invariant.ObjectNotNull( box, "callout box" );

      AcknowledgeCallout( box.ParentCallout );
    }

    /// <summary>
    /// Detaches both acknowledgement handlers from a box and its callout, so a later acknowledge or
    /// hide no longer reaches this manager.
    /// </summary>
    private void UnSubscribeAckCalloutHandlers( ICalloutBox box )
    {
      box.Acknowledged -= OnCalloutAcknowledged;
      box.ParentCallout.IsVisibleChanged -= OnCalloutIsVisibleChanged;
    }

    /// <summary>
    /// Puts a box back at its recorded child index when it still has a control, and drops its entry
    /// either way. A box with no recorded entry makes the indexer throw.
    /// </summary>
    private void RestoreZOrder( ICalloutBox box )
    {
      if( box.Control != null )
      {
        RenderCanvas canvas = m_Context.PrimaryCanvas as RenderCanvas;
        Invariant.ObjectNotNull( canvas, "canvas" );

        canvas.Controls.SetChildIndex( box.Control, m_AcknowledgingCalloutsZIndex[box] );
      }
      m_AcknowledgingCalloutsZIndex.Remove( box );
    }

    /// <summary>
    /// Cancels acknowledgement for a pending callout that becomes hidden.
    /// </summary>
    private void OnCalloutIsVisibleChanged( object sender, EventArgs<bool> e )
    {
      // Becoming visible is ignored; only hiding ends acknowledgement.
      if( e.Value )
        return;

      ICallout callout = sender as ICallout;
      Invariant.ObjectNotNull( callout, "callout" );

      ICalloutBox box = callout.CalloutBox;
      Invariant.ObjectNotNull( box, "callout box" );

      Invariant.Check( callout.IsAcknowledgeable, "callout not acknowledgeable" );
      // The acknowledgeable check above runs before this test, so any acknowledgeable callout must
      // pass it even when not pending.
      if( !m_AcknowledgingCallouts.Contains( callout ) )
        return;

      UnSubscribeAckCalloutHandlers( box );
        // When hiding removes the last pending callout, the cancelled event is raised and the
        // stored callback is not invoked.
        lock (m_AcknowledgingCallouts)
        {
            m_AcknowledgingCallouts.Remove(callout);

            if (m_AcknowledgingCallouts.Count == 0)
            {
                if (CalloutAcknowledgementNotificationCancelled != null)
                    CalloutAcknowledgementNotificationCancelled();
            }
        }

      RestoreZOrder( box );
      box.CancelAcknowledgment();
      SetCalloutModesBasedOnPlayerAndAckState();

      Postcondition.Check( m_AcknowledgingCallouts.Count == m_AcknowledgingCalloutsZIndex.Count,
        "Lists of Acknowledgeable callouts are out of sync" );
    }

    /// <summary>
    /// Returns a sorted copy, frontmost box first; the map's key collection is left unchanged.
    /// </summary>
    private IList<ICalloutBox> GetZOrderedListOfCalloutBoxes( IEnumerable<ICalloutBox> boxes )
    {
      Precondition.ArgumentNotNull( boxes, "boxes" );

      List<ICalloutBox> orderedBoxes = new List<ICalloutBox>( boxes );
      orderedBoxes.Sort( new ZOrderComparer() );

      return orderedBoxes;
    }

    /// <summary>
    /// Orders boxes by their child index in their parent's controls, ascending, so lower indexes,
    /// which are nearer the front in Windows Forms, come first.
    /// </summary>
    private class ZOrderComparer : IComparer<ICalloutBox>
    {
      #region IComparer<ICalloutBox> Members

      /// <summary>
      /// Both boxes need a parent holding their controls, since the index is read from that parent.
      /// </summary>
      int IComparer<ICalloutBox>.Compare( ICalloutBox x, ICalloutBox y )
      {
        int xZ = x.Parent.Controls.GetChildIndex( x.Control );
        int yZ = y.Parent.Controls.GetChildIndex( y.Control );

        return xZ.CompareTo( yZ );
      }

      #endregion
    }

    /// <summary>
    /// Mode given to callouts created here: ReadOnlyAcknowledging for read-only data, otherwise
    /// Issued.
    /// </summary>
    private CalloutMode DefaultCalloutMode
    {
        get
        {
            if (!AllowCalloutEditing)
            {
                return CalloutMode.ReadOnlyAcknowledging;
            }
            return CalloutMode.Issued;
        }
    }

    /// <summary>
    /// Collects each callout's display text in enumeration order; an empty sequence gives an empty
    /// list.
    /// </summary>
    private List<string> RetrieveCalloutDisplayText( IEnumerable<ICallout> callouts )
    {
        List<string> result = new List<string>();
        foreach( ICallout callout in callouts )
        {
            result.Add( callout.DisplayText );
        }
        return result;
    }
  }
}
