using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.PKM.Licensing.Events;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility
    {
    /// <summary>
    /// This class is used by onject within the UI code 
    /// class to raise UI body events from within userinterface level code
    /// </summary>
    internal class EventFiringManager
        {
        #region Internal members

        /// <summary>
        /// The sender object
        /// </summary>
        private readonly object m_Sender;

        /// <summary>
        /// Event hub
        /// </summary>
        private readonly EventHub m_Hub;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the EventFiringManager class
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="eventHubKey">Key with which to identify the event hub</param>
        public EventFiringManager(object sender, object eventHubKey)
            {
            // Both checks run before the hub lookup, so a null key is reported here rather than by
            // the controller's indexer.
            Precondition.ArgumentNotNull(sender, "sender");
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");

            m_Sender = sender;
            // The hub is resolved once and kept for the life of this object. Every later call
            // raises on this same hub, even if the controller maps the key to another hub
            // afterwards.
            m_Hub = EventHubController.Instance[eventHubKey];

            // If the controller returns no hub for the key, construction fails here. This keeps
            // every raise method free of its own hub null checks.
            Postcondition.ObjectNotNull(m_Hub, "event hub");
            }

        #endregion

        #region Public Members

        /// <summary>
        /// Raise a refresh user interface event
        /// </summary>
        public void RefreshUserInterface()
            {
            m_Hub.Events[typeof (RefreshUserInterface)].Invoke(m_Sender, new RefreshUserInterface.Arguments(new RefreshUserInterface.Arguments.Values()));
            }

        /// <summary>
        /// Lock the display, as in conduct no updates to any display
        /// </summary>
        public void LockDisplay()
            {
            // Lock and unlock raise independent events with null arguments. This class keeps no
            // count, so pairing each lock with an unlock is left to the caller, and handlers must
            // accept null arguments.
            m_Hub.Events[typeof (LockDisplay)].Invoke(m_Sender, null);
            }

        /// <summary>
        /// Unlock the display, as in conduct updates to the display.
        /// </summary>
        public void UnlockDisplay()
            {
            m_Hub.Events[typeof(UnlockDisplay)].Invoke(m_Sender, null);
            }

        /// <summary>
        /// Suspend all windows event handling for updated flags.
        /// </summary>
        public void SuspendHandling()
            {
            // Like the display lock, suspend and resume are separate events with no nesting count
            // here. A caller that suspends must resume itself, including on error paths.
            m_Hub.Events[typeof (SuspendHandling)].Invoke(m_Sender, null);
            }

        /// <summary>
        /// Resume all window  event handling for updated flags.
        /// </summary>
        public void ResumeHandling()
            {
            m_Hub.Events[typeof (ResumeHandling)].Invoke(m_Sender, null);
            }

        /// <summary>
        /// Invalidate a region in the host session therefore forcing a region re-draw.
        /// </summary>
        /// <param name="region">The region.</param>
        public void InvalidateRegion(InvalidateRegion.Arguments region)
            {
            // The caller's arguments object is passed to handlers unchanged. No null check is
            // made, so a null region reaches handlers as null arguments.
            m_Hub.Events[typeof(InvalidateRegion)].Invoke(m_Sender, region);
            }

        /// <summary>
        /// Update all status bars with a message.
        /// </summary>
        /// <param name="message">String to apply the status bar</param>
        public void UpdateStatusBar(string message)
            {
            // Only null is rejected; an empty string is passed through and becomes the status bar
            // text.
            Precondition.ArgumentNotNull(message, "message");
            m_Hub.Events[typeof (UpdateStatusBar)].Invoke(m_Sender, new UpdateStatusBar.Arguments(new UpdateStatusBar.Arguments.Values(message)));
            }

        /// <summary>
        /// Change the cursor to be used by the client
        /// </summary>
        /// <param name="cursor">
        /// The cursor to show.
        /// </param>
        public void ChangeMouseCursor(System.Windows.Forms.Cursor cursor)
            {
            // The cursor is not checked, so a null cursor reaches handlers inside the arguments.
            m_Hub.Events[typeof (ChangeMouseCursor)].Invoke(m_Sender, new ChangeMouseCursor.Arguments(new ChangeMouseCursor.Arguments.Values(cursor)));
            }

        /// <summary>
        /// Update the Property Tab instance with this event
        /// </summary>
        /// <param name="itemToUpdate">
        /// Object to update the property tab with.
        /// </param>
        public void UpdatePropertyExplorer(object itemToUpdate)
            {
            // Here the sender is this manager rather than m_Sender, so handlers that inspect the
            // sender see the manager itself. The target tab type is fixed to the Windows Forms
            // properties tab.
            m_Hub.Events[typeof (UpdatePropertyExplorer)].Invoke(this, new UpdatePropertyExplorer.Arguments(new UpdatePropertyExplorer.Arguments.Values(itemToUpdate, typeof(System.Windows.Forms.PropertyGridInternal.PropertiesTab))));
            }

        /// <summary>
        /// Update the icons in the left area of the UI.
        /// </summary>
        public void UpdateLeftIcons()
            {
            // As with the property explorer, the sender is this manager and not m_Sender.
            m_Hub.Events[typeof (UpdateLeftIcons)].Invoke(this, new UpdateLeftIcons.Arguments(new UpdateLeftIcons.Arguments.Values()));
            }

        /// <summary>
        /// Disables constraints.
        /// </summary>
        /// <param name="constraintsToDisable">The constraints to disable.</param>
        public void DisableConstraints(ICollection<IConstraint> constraintsToDisable)
            {
            // Only the collection reference is checked; an empty collection is raised as is. The
            // sender is this manager, not m_Sender.
            Precondition.ArgumentNotNull(constraintsToDisable, "constraintsToDisable");
            m_Hub.Events[typeof (DisableConstraints)].Invoke(this, new DisableConstraints.Arguments(new DisableConstraints.Arguments.Values(constraintsToDisable)));
            }


        /// <summary>
        /// Raises a set undo before action event
        /// </summary>
        /// <param name="undoActionType">The undo action type</param>
        /// <param name="undoableActionArguments">The undoable action arguments</param>        
        public void SetUndoBeforeAction(UndoRedoType undoActionType, UndoableActionArgs undoableActionArguments)
            {
            // Neither argument is checked here, so null values reach the undo handlers as given.
            m_Hub.Events[typeof (SetUndoBeforeAction)].Invoke(m_Sender, new SetUndoBeforeAction.Arguments(new SetUndoBeforeAction.Arguments.Values(undoActionType, undoableActionArguments)));

            }

        /// <summary>
        /// Raises a set undo before action event
        /// </summary>
        /// <param name="undoData">The undo action data</param>
        public void SetUndoBeforeAction(FrameworkActionData undoData)
            {
            // The parameters are copied into a fresh array of the same length. The event carries a
            // snapshot taken at this moment, unaffected by later changes to undoData.Parameters.
            // An empty collection gives an empty array, and a null undoData throws here.
            object[] parameters = new object[(undoData.Parameters).Count];
            (undoData.Parameters).CopyTo(parameters, 0);
            // The context must be a KnowledgeObjectContext or null. Any other implementation
            // throws InvalidCastException before the event is raised.
            m_Hub.Events[typeof(SetUndoBeforeAction)].Invoke(m_Sender, new SetUndoBeforeAction.Arguments(new SetUndoBeforeAction.Arguments.Values((UndoRedoType)undoData.ActionType, new UndoableActionArgs((KnowledgeObjectContext)undoData.Context, parameters))));

            }
        /// <summary>
        /// Raises a set undo after action event
        /// </summary>
        /// <param name="undoActionType">The undo action type</param>
        /// <param name="undoableActionArguments">The undoable action arguments</param>        
        public void SetUndoAfterAction(UndoRedoType undoActionType, UndoableActionArgs undoableActionArguments)
            {
            // Counterpart of SetUndoBeforeAction; both overloads raise the same event type with
            // the same argument shape.
            m_Hub.Events[typeof(SetUndoAfterAction)].Invoke(m_Sender, new SetUndoAfterAction.Arguments(new SetUndoAfterAction.Arguments.Values(undoActionType, undoableActionArguments)));

            }
        
        /// <summary>
        /// Raises a set undo after action event
        /// </summary>
        /// <param name="undoData">The undo action data</param>
        public void SetUndoAfterAction(FrameworkActionData undoData)
            {
            // Same snapshot copy as the before-action overload, so the after-action event does not
            // share the caller's parameter collection.
            object[] parameters = new object[(undoData.Parameters).Count];
            (undoData.Parameters).CopyTo(parameters, 0);
            // The same cast rule applies: a context of another type throws before anything is
            // raised.
            m_Hub.Events[typeof(SetUndoAfterAction)].Invoke(m_Sender, new SetUndoAfterAction.Arguments(new SetUndoAfterAction.Arguments.Values((UndoRedoType)undoData.ActionType, new UndoableActionArgs((KnowledgeObjectContext)undoData.Context, parameters))));

            }

        /// <summary>
        /// Raises a context modified event
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="modified">The bool value to set to the context</param>        
        public void ContextModified(IKnowledgeObjectContext context, bool modified)
            {
            // A null context is rejected. The modified flag is passed through as given, so both
            // true and false are raised.
            Invariant.ObjectNotNull(context, "context");
            m_Hub.Events[typeof (ContextModified)].Invoke(m_Sender, new ContextModified.Arguments(new ContextModified.Arguments.Values(context, modified)));
            }

        /// <summary>
        /// Raises a graphic indicator changed event
        /// </summary>
        /// <param name="graphicIndicator">The graphic indicator</param>       
        public void ChangeGraphicIndicator(IGraphicIndicator graphicIndicator)
            {
            // A null indicator is rejected before raising.
            Invariant.ObjectNotNull(graphicIndicator, "graphicIndicator");
            m_Hub.Events[typeof(ChangeGraphicIndicator)].Invoke(m_Sender, new ChangeGraphicIndicator.Arguments(new ChangeGraphicIndicator.Arguments.Values(graphicIndicator)));
            }

        /// <summary>
        /// Raises a guide changed event
        /// </summary>
        public void GuideChanged(IGuide guide)
            {
            // The guide is not checked, so null may be raised to handlers.
            m_Hub.Events[typeof(GuideChanged)].Invoke(m_Sender, new GuideChanged.Arguments(new GuideChanged.Arguments.Values(guide)));
            }

        /// <summary>
        /// Raises a Show Part Callout event
        /// </summary>
        public void ShowPartCallouts(System.Collections.ICollection nodes, bool visible)
            {
            // Only null is rejected; an empty collection is raised, and visible applies to every
            // node in it.
            Precondition.ArgumentNotNull(nodes, "nodes");
            m_Hub.Events[typeof(ShowPartCallouts)].Invoke(m_Sender, new ShowPartCallouts.Arguments(new ShowPartCallouts.Arguments.Values(nodes, visible)));
            }

        /// <summary>
        /// Raises a callout visibility changed event
        /// </summary>
        public void ChangeCalloutVisibility(Dictionary<ICallout, bool> calloutAndVisible, bool changedByUser)
            {
            // The reported argument name is "callout". An empty dictionary is raised as is.
            Precondition.ArgumentNotNull(calloutAndVisible, "callout");
            m_Hub.Events[typeof(ChangeCalloutVisibility)].Invoke(m_Sender, new ChangeCalloutVisibility.Arguments(new ChangeCalloutVisibility.Arguments.Values(calloutAndVisible, changedByUser)));
            }

        /// <summary>
        /// Raises a delete callout event
        /// </summary>
        public void DeleteCallout(string calloutId)
            {
            // Null and empty are rejected by separate checks, so each failure reports its own
            // cause.
            Precondition.ArgumentNotNull(calloutId, "calloutId");
            Precondition.ArgumentNotEmpty(calloutId, "calloutId");
            m_Hub.Events[typeof(DeleteCallout)].Invoke(m_Sender, new DeleteCallout.Arguments(new DeleteCallout.Arguments.Values(calloutId)));
            }

        /// <summary> 
        /// Raises a callout selected event
        /// </summary>
        public void CalloutSelected(IEnumerable<ICallout> callouts)
            {
            // Only the reference is checked; the sequence is handed to handlers without being
            // enumerated, so an empty or lazy sequence is passed as is.
            Precondition.ObjectNotNull(callouts, "callouts");
            m_Hub.Events[typeof(CalloutSelected)].Invoke(m_Sender, new CalloutSelected.Arguments(new CalloutSelected.Arguments.Values(callouts)));
            }

        /// <summary>
        /// Raises a background colour changed event
        /// </summary>
        public void BackgroundColorChanged(System.Drawing.Color color)
            {
            // Color is a value type, so there is nothing to null-check. Whatever value is given is
            // raised, including Color.Empty.
            m_Hub.Events[typeof(BackgroundColorChanged)].Invoke(m_Sender, new BackgroundColorChanged.Arguments(new BackgroundColorChanged.Arguments.Values(color)));
            }

        /// <summary>
        /// Raises a background image changed event
        /// </summary>
        public void BackgroundImageChanged()
            {
            // No image travels with this event; handlers must read the current background image
            // themselves.
            m_Hub.Events[typeof(BackgroundImageChanged)].Invoke(m_Sender, new BackgroundImageChanged.Arguments(new BackgroundImageChanged.Arguments.Values()));
            }

        /// <summary>
        /// Raises a change camera zoom event
        /// </summary>
        /// <param name="camera">The camera to operate on</param>
        /// <param name="newZoom">The new zoom to apply</param>
        /// <param name="isRelative">Is the zoom relative?</param>
        /// <param name="centre">The centre point for the zoom</param>
        /// <param name="context">The context</param>
        public void ChangeCameraZoom(ICamera camera, double newZoom, bool isRelative, System.Drawing.Point centre, KnowledgeObjectContext context)
            {
            // The camera and context must be non-null. newZoom is not range-checked here, and
            // isRelative decides how handlers read it.
            Precondition.ArgumentNotNull(camera, "camera");
            Precondition.ArgumentNotNull(context, "context");
            // The public name says camera zoom but the event raised is ChangeZoom. Handlers must
            // subscribe to that type.
            m_Hub.Events[typeof(ChangeZoom)].Invoke(m_Sender, new ChangeZoom.Arguments(new ChangeZoom.Arguments.Values(camera, newZoom, isRelative, centre, context)));
            }

        /// <summary>
        /// Raises a request about screen event
        /// </summary>
        public void RequestAboutScreen()
            {
            // Raised with null arguments, unlike the licensing requests below, which pass empty
            // argument objects.
            m_Hub.Events[typeof(RequestAboutScreen)].Invoke(m_Sender, null);
            }

        /// <summary>
        /// Raises a RequestActivationsManager event.
        /// </summary>
        public void RequestActivationsManager()
            {
            // An empty values object is still built, so handlers receive non-null arguments.
            m_Hub.Events[typeof(RequestActivationsManager)].Invoke(m_Sender, new RequestActivationsManager.Arguments(new RequestActivationsManager.Arguments.Values()));
            }

        /// <summary>
        /// Raises a PerformLicenseVerification event.
        /// </summary>
        public void PerformLicenseVerification()
            {
            // Verification runs in whichever handlers subscribe. If none are registered, nothing
            // is verified.
            m_Hub.Events[typeof (PerformLicenseVerification)].Invoke(m_Sender, new PerformLicenseVerification.Arguments(new PerformLicenseVerification.Arguments.Values()));
            }

        #endregion
        }
    }
