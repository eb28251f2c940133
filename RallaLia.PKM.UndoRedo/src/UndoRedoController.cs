/*
 * Turns undo-related events on an event hub into calls on per-context undo stacks. A before-action
 * event names an action type, which is created by reflection from this namespace. That action's
 * OnBefore, and on the after-action event its OnAfter, may each return an operation that is pushed
 * onto the UndoRedoManager for the action's knowledge object context. One action instance is held
 * in a field between those two events, so each before event is expected to be followed by its
 * after event. Undo and redo requests run the requested number of steps and then raise a user
 * interface refresh, while closing a context or loading a configuration empties both stacks of
 * that context.
 */
using System;

using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.PKM.Framework.Events;

namespace RallaLia.PKM.UndoRedo
{
    public class UndoRedoController : SimpleEventAwareBase
    {
        /// <summary>
        /// Set by OnBeforeAction, reused by the next OnAfterAction, which resets it to null, so it
        /// is null between completed pairs of events.
        /// </summary>
        private BaseAction m_Action;

        public UndoRedoController(object eventHubKey)
        {
            RegisterForEventNotification( eventHubKey ) ;
        }

        protected override void OnRegisterEvents( EventHub eventHub )
        {
            base.OnRegisterEvents( eventHub );
            // Six listeners are attached here and OnUnregisterEvents detaches the same six, so any
            // listener added here needs a matching removal there.
            eventHub.RegisterAsListenerForEvent( typeof (SetUndoBeforeAction),
                                               new SetUndoBeforeAction.Delegate (this.OnBeforeAction) ) ;
            eventHub.RegisterAsListenerForEvent( typeof (SetUndoAfterAction ),
                                               new SetUndoAfterAction.Delegate (this.OnAfterAction) ) ;
            eventHub.RegisterAsListenerForEvent ( typeof (PerformUndo ),
                                               new PerformUndo.Delegate ( this.Undo ) ) ;
            eventHub.RegisterAsListenerForEvent ( typeof (PerformRedo ),
                                               new PerformRedo.Delegate ( this.Redo ) ) ;
            eventHub.RegisterAsListenerForEvent( typeof (ContextClosed), 
                                               new ContextClosed.Delegate( this.ContextClosed_Handler) ) ;
            eventHub.RegisterAsListenerForEvent( typeof (ConfigurationLoaded), 
                                               new ConfigurationLoaded.Delegate( this.ConfigurationLoaded_Handler) ) ;
        }

        protected override void OnUnregisterEvents( EventHub eventHub )
        {
            base.OnUnregisterEvents( eventHub );
            // Removal works with fresh delegate instances because delegates compare equal when
            // they wrap the same method on the same target.
            eventHub.UnRegisterAsListenerForEvent( typeof (SetUndoBeforeAction),
                                               new SetUndoBeforeAction.Delegate (this.OnBeforeAction) ) ;
            eventHub.UnRegisterAsListenerForEvent( typeof (SetUndoAfterAction ),
                                               new SetUndoAfterAction.Delegate (this.OnAfterAction) ) ;
            eventHub.UnRegisterAsListenerForEvent ( typeof (PerformUndo ),
                                               new PerformUndo.Delegate ( this.Undo ) ) ;
            eventHub.UnRegisterAsListenerForEvent ( typeof (PerformRedo ),
                                               new PerformRedo.Delegate ( this.Redo ) ) ;
            eventHub.UnRegisterAsListenerForEvent( typeof (ContextClosed), 
                                               new ContextClosed.Delegate( this.ContextClosed_Handler) ) ;
            eventHub.UnRegisterAsListenerForEvent( typeof (ConfigurationLoaded), 
                                               new ConfigurationLoaded.Delegate( this.ConfigurationLoaded_Handler) ) ;
        }

        private void OnBeforeAction( object         sender,
                        SetUndoBeforeAction.Arguments arguments ) {
            // For example, a type named UngroupBranchAction resolves to
            // RallaLia.PKM.UndoRedo.UngroupBranchAction.
            string fullActionName = this.GetType( ).Namespace + "."
                                    + arguments.ValueObject.UndoActionType.ToString( ) ;
            
            // Type.GetType with a name that carries no assembly searches only the calling assembly
            // and the core library, so the action class must be in this assembly; if no type
            // matches, null reaches CreateInstance, which throws, and the cast requires a
            // BaseAction. Any pending m_Action is replaced.
            m_Action = ( BaseAction ) Activator.CreateInstance( Type.GetType( fullActionName ) ) ;
            IUndoRedoOperation undoRedoCommand = m_Action.OnBefore( sender,
                                                                   arguments
                                                                    .ValueObject
                                                                    .UndoableActionArguments ) ;
            // A null result from OnBefore means nothing is recorded for this step; the stack is
            // picked by the context ID, so each context keeps its own history.
            if( undoRedoCommand != null ) {
                UndoRedoManager.Instance(
                    arguments.ValueObject.UndoableActionArguments.
                        CurrentKnowledgeObjectContext.ID).Push(undoRedoCommand);
            }
        }

        private void OnAfterAction( object         sender,
                                   SetUndoAfterAction.Arguments arguments ) {
            string fullActionName = this.GetType( ).Namespace + "."
                                    + arguments.ValueObject.UndoActionType.ToString( ) ;
            
            // Reuses the instance left by OnBeforeAction, even if this after event names another
            // action type; a new instance is made only when no before event is pending.
            if( m_Action == null ) {
                m_Action = ( BaseAction ) Activator.CreateInstance( Type.GetType( fullActionName ) ) ;
            }
            IUndoRedoOperation undoRedoCommand = m_Action.OnAfter( sender,
                                                                  arguments
                                                                   .ValueObject
                                                                   .UndoableActionArguments ) ;
            if( undoRedoCommand != null ) {
                UndoRedoManager.Instance(
                    arguments.ValueObject.UndoableActionArguments.
                        CurrentKnowledgeObjectContext.ID).Push(undoRedoCommand);
            }
            // Clearing makes the next OnBeforeAction or unpaired OnAfterAction start from a fresh
            // instance.
            m_Action = null;
        }

        private void Undo( object sender, PerformUndo.Arguments arguments )
        {
            // UndoRedoManager.Instance creates an empty manager if none exists yet for this
            // context ID.
            UndoRedoManager.Instance(arguments.ValueObject.KOContextID).Undo(arguments.ValueObject.NumOfSteps);
            // The hub is looked up again by key rather than cached; when it is no longer present
            // the refresh is skipped.
            EventHub eventHub = EventHubController.Instance[ EventHubKey ] ;
            if( eventHub != null ) {
                eventHub.Events[typeof (RefreshUserInterface)]
                    .Invoke(this, new RefreshUserInterface.Arguments(new RefreshUserInterface.Arguments.Values( )));
            }
        }

        private void Redo( object sender, PerformRedo.Arguments arguments )
        {
            UndoRedoManager.Instance(arguments.ValueObject.KOContextID).Redo(arguments.ValueObject.NumOfSteps);
            EventHub eventHub = EventHubController.Instance[ EventHubKey ] ;
            if( eventHub != null ) {
                eventHub.Events[typeof (RefreshUserInterface)]
                    .Invoke(this, new RefreshUserInterface.Arguments(new RefreshUserInterface.Arguments.Values( )));
            }
        }

        private void ContextClosed_Handler( object sender, ContextClosed.Arguments argument ) {
            // After this, neither undo nor redo can replay operations recorded for the closed
            // context; an ID never seen before gets an empty manager created just to be cleared.
            UndoRedoManager.Instance(argument.ValueObject.ContextID).ClearUndo();
            UndoRedoManager.Instance(argument.ValueObject.ContextID).ClearRedo();
        }

        private void ConfigurationLoaded_Handler( object sender, ConfigurationLoaded.Arguments argument ) {
            // Same clearing as on context close, keyed by the ID of the context carried in the
            // configuration arguments.
            UndoRedoManager.Instance(argument.ValueObject.Context.ID).ClearUndo();
            UndoRedoManager.Instance(argument.ValueObject.Context.ID).ClearRedo();
        }

        public void Register(string stackID,EventHandler handler)
        {
            // Forwards through UndoRedoEvent to the stack's GUIEvent, creating the manager on
            // first use; UnRegister needs the same stackID to remove the handler.
            UndoRedoManager.Instance(stackID).UndoRedoEvent += handler;
        }

        public void UnRegister(string stackID,EventHandler handler)
        {
            UndoRedoManager.Instance(stackID).UndoRedoEvent -= handler;
        }
        
    }
}
