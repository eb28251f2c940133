using System;
using System.Collections.Generic;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility
{
    /// <summary>
    /// Allows for the registering of Event delegates. 
    /// This allows uncoupling of the Event creation with 
    /// the production of the Event.
    /// </summary>
    public class EventRegistrationManager
    {
        #region Private fields
        /// <summary>
        /// Every registration goes to this hub. It is fixed at construction, never null, and never
        /// replaced.
        /// </summary>
        private EventHub m_EventHub;
        /// <summary>
        /// The key is the handler and the value is the event type it was registered for. A delegate
        /// instance can therefore be tracked for one event type only. Delegates compare by target
        /// and method, so two separately created delegates for the same method on the same object
        /// count as one key.
        /// </summary>
        private Dictionary<Delegate, Type> m_EventList;
        #endregion

        #region Events

        /// <summary>
        /// Raised when the PlayerState has Changed.
        /// </summary>
        public event PlayerStateChanged.Delegate AnimationPlayerStateChanged
            {
            add
                {
                // This accessor and PlayerStateChanged below both register for the
                // PlayerStateChanged event type. The same delegate cannot be added through both,
                // because the list is keyed by the delegate.
                AddEvent(typeof(PlayerStateChanged), value);
                }
            remove
                {
                // Removal ignores which event the remove accessor belongs to. It unregisters the
                // handler from the type recorded when it was added, and does nothing if the
                // handler is unknown.
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when an Animation has been selected by client code.
        /// </summary>
        public event SelectAnimation.Delegate SelectAnimation
            {
            add
                {
                // The SelectAnimation and AnimationSelected event types are distinct and
                // registered separately. The same handler cannot be used for both.
                AddEvent(typeof (SelectAnimation), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when an Animation has been selected by UI code.
        /// </summary>
        public event AnimationSelected.Delegate AnimationSelected
            {
            add
                {
                AddEvent(typeof (AnimationSelected), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when an Animation has been deleted from the Hierarchy.
        /// </summary>
        public event Animation.Events.AnimationDeleted.Delegate AnimationDeleted
            {
            add
                {
                // The type comes from Animation.Events, so handlers are tied to that nested event
                // type.
                AddEvent(typeof (Animation.Events.AnimationDeleted), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when the File Load Dialog is Cancelled.
        /// </summary>
        public event CancelFileLoad.Delegate CancelFileLoad
            {
            add
                {
                AddEvent(typeof (CancelFileLoad), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        #region Events related to  IKnowledgeObjectContext

            /// <summary>
            /// Raised when an Object Context has been created.
            /// </summary>
            public event ContextCreated.Delegate ContextCreated
                {
                add
                    {
                    // Each context event must be given its own delegate instance. Adding one
                    // already-registered delegate to a second context event fails the duplicate
                    // check in AddEvent.
                    AddEvent(typeof (ContextCreated), value);
                    }
                remove
                    {
                    RemoveEvent(value);
                    }
                }

            /// <summary>
            /// Raised when an Object Context has been activated.
            /// </summary>
            public event ContextActivated.Delegate ContextActivated
                {
                add
                    {
                    AddEvent(typeof (ContextActivated), value);
                    }
                remove
                    {
                    RemoveEvent(value);
                    }
                }

            /// <summary>
            /// Raised when an Object Context has been Closed.
            /// </summary>
            public event ContextClosed.Delegate ContextClosed
                {
                add
                    {
                    AddEvent(typeof (ContextClosed), value);
                    }
                remove
                    {
                    RemoveEvent(value);
                    }
                }

            /// <summary>
            /// Raised when an Object Contexts state has been changed.
            /// </summary>
            public event ContextStateChanged.Delegate ContextStateChanged
                {
                add
                    {
                    AddEvent(typeof (ContextStateChanged), value);
                    }
                remove
                    {
                    RemoveEvent(value);
                    }
                }

            /// <summary>
            /// Raised when a Configuration has been changed
            /// </summary>
            public event ConfigurationChanged.Delegate ConfigurationChanged
                {
                add
                    {
                    AddEvent(typeof (ConfigurationChanged), value);
                    }
                remove
                    {
                    RemoveEvent(value);
                    }
                }

            /// <summary>
            /// Raised when a Configuration has been loaded
            /// </summary>
            public event ConfigurationLoaded.Delegate ConfigurationLoaded
                {
                add
                    {
                    AddEvent(typeof (ConfigurationLoaded), value);
                    }
                remove
                    {
                    RemoveEvent(value);
                    }
                }

            /// <summary>
            /// Raised when a Configuration has been activated
            /// </summary>
            public event ConfigurationActivated.Delegate ConfigurationActivated
                {
                add
                    {
                    AddEvent(typeof (ConfigurationActivated), value);
                    }
                remove
                    {
                    RemoveEvent(value);
                    }
                }

            /// <summary>
            /// Raised when a context has been modified
            /// </summary>
            public event ContextModified.Delegate ContextModified
                {
                add
                    {
                    // This is the event EventFiringManager.ContextModified raises. A handler added
                    // here receives those raises when both use the same hub.
                    AddEvent(typeof (ContextModified), value);
                    }
                remove
                    {
                    RemoveEvent(value);
                    }
                }

            #endregion

        #region Events related to Callouts

        /// <summary>
        /// A (Part) callout has been created.
        /// </summary>
        public event CalloutCreated.Delegate CalloutCreated
            {
            add
                {
                AddEvent(typeof (CalloutCreated), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when a Part Callout has been deleted.
        /// </summary>
        public event CalloutDeleted.Delegate CalloutDeleted
            {
            add
                {
                AddEvent(typeof(CalloutDeleted), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when a callout has been selected at client level.
        /// </summary>
        public event CalloutSelected.Delegate CalloutSelected
            {
            add
                {
                // Matches the event raised by EventFiringManager.CalloutSelected on the same hub.
                AddEvent(typeof (CalloutSelected), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when the callout visibility is changed.
        /// </summary>
        public event ChangeCalloutVisibility.Delegate ChangeCalloutVisibility
            {
            add
                {
                // Matches EventFiringManager.ChangeCalloutVisibility; the arguments carry the
                // dictionary of callouts and flags exactly as the raiser passed it.
                AddEvent(typeof (ChangeCalloutVisibility), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when all callouts should be hidden.
        /// </summary>
        public event HideAllCallouts.Delegate HideAllCallouts
            {
            add
                {
                AddEvent(typeof (HideAllCallouts), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when a callout has entered edit mode.
        /// </summary>
        public event CalloutEnterEditMode.Delegate CalloutEnterEditMode
            {
            add
                {
                AddEvent(typeof (CalloutEnterEditMode), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when a callout has exited edit mode.
        /// </summary>
        public event CalloutExitEditMode.Delegate CalloutExitEditMode
            {
            add
                {
                AddEvent(typeof (CalloutExitEditMode), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when a callout editor selection has changed.
        /// </summary>
        public event CalloutTextSelectionChanged.Delegate CalloutTextSelectionChanged
            {
            add
                {
                AddEvent(typeof (CalloutTextSelectionChanged), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        #endregion

        /// <summary>
        /// A graphic drawing has been dragged by the client.
        /// </summary>
        public event GraphicDrawingDragged.Delegate GraphicDrawingDragged
            {
            add
                {
                AddEvent(typeof (GraphicDrawingDragged), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when the user interface has finished making selecting nodes,
        /// not intended for 3d selections.
        /// </summary>
        public event NodeSelectionUpdated.Delegate NodeSelectionUpdated
            {
            add
                {
                AddEvent(typeof (NodeSelectionUpdated), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when a hierarchy nodes' visibility has changed.
        /// </summary>
        public event NodeVisibilityChanged.Delegate NodeVisibilityChanged
            {
            add
                {
                AddEvent(typeof (NodeVisibilityChanged), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when parts have been deleted successfully
        /// </summary>
        public event PartsDeleted.Delegate PartsDeleted
            {
            add
                {
                AddEvent(typeof (PartsDeleted), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when the default attachment has been changed.
        /// </summary>
        public event DefaultAttachmentChanged.Delegate DefaultAttachmentChanged
            {
            add
                {
                AddEvent(typeof (DefaultAttachmentChanged), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when the parts have been inserted into a kit.
        /// </summary>
        public event PartsInserted.Delegate PartsInserted
            {
            add
                {
                AddEvent(typeof (PartsInserted), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when a hierarchy nodes' name has been changed.
        /// </summary>
        public event NodeNameChanged.Delegate NodeNameChanged
            {
            add
                {
                AddEvent(typeof(NodeNameChanged), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when a hierarchy nodes' position has been changed.
        /// </summary>
        public event HierarchyNodeMoved.Delegate HierarchyNodeMoved
            {
            add
                {
                AddEvent(typeof (HierarchyNodeMoved), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when a camera's zoom has changed.
        /// </summary>
        public event ZoomChanged.Delegate ZoomChanged
            {
            add
                {
                AddEvent(typeof(ZoomChanged), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when a camera's transform has changed.
        /// </summary>
        public event CameraTransformChanged.Delegate CameraTransformChanged
            {
            add
                {
                AddEvent(typeof (CameraTransformChanged), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when a constraints' properties have changed.
        /// </summary>
        public event ConstraintChanged.Delegate ConstraintChanged
            {
            add
                {
                AddEvent(typeof (ConstraintChanged), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when the PlayerState needs to be changed.
        /// </summary>
        public event ChangePlayerState.Delegate ChangePlayerState
            {
            add
                {
                AddEvent(typeof (ChangePlayerState), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when a key is pressed.
        /// </summary>
        public event KeyDown.Delegate KeyDown
            {
            add
                {
                AddEvent(typeof (KeyDown), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when the PlayerState has Changed.
        /// </summary>
        public event PlayerStateChanged.Delegate PlayerStateChanged
            {
            add
                {
                // This registers the same event type as AnimationPlayerStateChanged. Removing a
                // handler through either accessor unregisters it, because removal looks up the
                // recorded type.
                AddEvent(typeof (PlayerStateChanged), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when the Time of the Player has changed.
        /// </summary>
        public event PlayerTimeChanged.Delegate PlayerTimeChanged
            {
            add
                {
                AddEvent(typeof (PlayerTimeChanged), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when indicating that all controls should be switched on and off.
        /// </summary>
        public event ToggleAllControls.Delegate ToggleAllControls
            {
            add
                {
                AddEvent(typeof(ToggleAllControls), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when the user interface needs to refresh.
        /// </summary>
        public event RefreshUserInterface.Delegate RefreshUserInterface
            {
            add
                {
                AddEvent(typeof (RefreshUserInterface), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when the background colour has been changed
        /// </summary>
        public event BackgroundColorChanged.Delegate BackgroundColorChanged
            {
            add
                {
                AddEvent(typeof (BackgroundColorChanged), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when a request to change the mouse cursor has been made.
        /// </summary>
        public event ChangeMouseCursor.Delegate ChangeMouseCursor
            {
            add
                {
                AddEvent(typeof (ChangeMouseCursor), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when the Left Icons have been updated.
        /// </summary>
        public event UpdateLeftIcons.Delegate UpdateLeftIcons
            {
            add
                {
                AddEvent(typeof (UpdateLeftIcons), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when window event handling should be suspended.
        /// </summary>
        public event SuspendHandling.Delegate SuspendHandling
            {
            add
                {
                // Pairs with the suspend and resume events raised by EventFiringManager, which
                // carry null arguments.
                AddEvent(typeof(SuspendHandling), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when window event handling should be resumed.
        /// </summary>
        public event ResumeHandling.Delegate ResumeHandling
            {
            add
                {
                AddEvent(typeof(ResumeHandling), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }

        /// <summary>
        /// Raised when the viewport has been clicked.
        /// </summary>
        public event ViewportClicked.Delegate ViewportClicked
            {
            add
                {
                AddEvent(typeof (ViewportClicked), value);
                }
            remove
                {
                RemoveEvent(value);
                }
            }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="EventRegistrationManager"/> class.
        /// </summary>
        /// <param name="eventHubKey">Key with which to identify the event hub to register with</param>
        public EventRegistrationManager(object eventHubKey)
            :this(EventHubController.Instance[eventHubKey])
            {
            }

        /// <summary>
        /// Initializes a new instance of the <see cref="EventRegistrationManager"/> class.
        /// </summary>
        /// <param name="eventHub">The event hub.</param>
        public EventRegistrationManager(EventHub eventHub)
            {
            // The key-based constructor looks up the hub before this check runs. An unknown key
            // that yields no hub is reported here as a null eventHub.
            Precondition.ArgumentNotNull(eventHub, "eventHub");

            m_EventHub = eventHub;
            // The list starts empty; only AddEvent adds to it, and only RemoveEvent and
            // ClearAllEvents take entries away.
            m_EventList = new Dictionary<Delegate, Type>();
            }

        #endregion

        #region Private methods

        /// <summary>
        /// Clears all events.
        /// </summary>
        public void ClearAllEvents()
        {
            // The keys are copied first because RemoveEvent removes entries from m_EventList.
            // Enumerating the live key collection while doing that would throw
            // InvalidOperationException.
            List<Delegate> handlers = new List<Delegate>(m_EventList.Keys);
            foreach (Delegate handler in handlers)
                {
                // Each handler is unregistered from the hub using the type recorded for it, not
                // just dropped from the list.
                RemoveEvent(handler);
                }
            // After the loop the list is already empty when every removal succeeded; clearing
            // again leaves it empty in any case.
            m_EventList.Clear();
        }

        /// <summary>
        /// Checks if has been registered in the dictionary.
        /// </summary>
        /// <param name="eventType">Event type</param>
        /// <param name="handler">The Delegate</param>
        /// <returns>
        /// True if has been registered to the dictionary.
        /// </returns>
        public bool IsRegistered(Type eventType, Delegate handler)
        {
            Precondition.ArgumentNotNull(eventType, "eventType");
            Precondition.ArgumentNotNull(handler, "handler");
            // The type must implement IEvent, matching the rule AddEvent enforces, so an unrelated
            // type fails rather than returning false.
            Precondition.Argument(typeof(IEvent).IsAssignableFrom(eventType),
                "eventType is not a valid event");

            // The recorded type must be exactly equal. A handler registered for a base or derived
            // event type is reported as not registered.
            return (m_EventList.ContainsKey(handler) && m_EventList[handler] == eventType);
        }

        /// <summary>
        /// Adds an event to the event list.
        /// </summary>
        /// <param name="eventType">Type of event</param>
        /// <param name="handler">Delegate to apply upon event firing.</param>
        private void AddEvent(Type eventType, Delegate handler)
        {
            Precondition.ArgumentNotNull(eventType, "eventType");
            Precondition.ArgumentNotNull(handler, "handler");
            // Only types implementing IEvent are accepted, so the hub never receives a type it
            // could not treat as an event.
            Precondition.Argument(typeof(IEvent).IsAssignableFrom(eventType),
                "eventType is not a valid event");
            // A delegate already in the list is rejected even if it is being added for a different
            // event type. This keeps one type per key, which RemoveEvent relies on.
            Precondition.Argument(!m_EventList.ContainsKey(handler),
                "The handler is already in the event list");

            // The entry is recorded before hub registration. If the hub call throws, the handler
            // stays listed, and a later remove or ClearAllEvents will try to unregister it.
            m_EventList.Add(handler, eventType);
            m_EventHub.RegisterAsListenerForEvent(eventType, handler);
        }

        /// <summary>
        /// Removes an event to the event list.
        /// </summary>
        /// <param name="handler">The handler.</param>
        private void RemoveEvent(Delegate handler)
        {
            Precondition.ArgumentNotNull(handler, "handler");
            // An unknown handler, or one removed twice, is ignored. This matches the usual event
            // remove semantics of doing nothing on no match.
            if (m_EventList.ContainsKey(handler))
                {
                Type eventType = m_EventList[handler];
                // The entry is dropped before the hub call. If unregistering throws, the handler
                // is no longer tracked here.
                m_EventList.Remove(handler);
                m_EventHub.UnRegisterAsListenerForEvent(eventType, handler);
                }
        }
        #endregion
    }
}
