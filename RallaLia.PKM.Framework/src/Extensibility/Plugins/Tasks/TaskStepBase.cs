using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Xml.Serialization;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
    /// <summary>
    /// Base for task steps. Every member except IsDisposed throws ObjectDisposedException after
    /// Dispose. Setters raise TaskStepUpdated, and action setters also raise TaskStepActionUpdated,
    /// so listeners can track edits.
    /// </summary>
    public abstract class TaskStepBase : ITaskStep
    {
        /// <summary>
        /// The display name associated with this task step.
        /// </summary>
        protected string m_Name              = string.Empty;

        /// <summary>
        /// The instruction(s) associated with this task step.
        /// </summary>
        protected string m_Instruction       = string.Empty;
        
        /// <summary>
        /// The type of task step that this is.
        /// </summary>
        protected string m_StepType          = string.Empty;

        /// <summary>
        /// The parts of the knowledge object that are involved in this task step.
        /// </summary>
        protected IHierarchyNodeCollection m_Parts      = new HierarchyNodeCollection();

        /// <summary>
        /// Entries may be null. CloneProperties keeps null entries in place, so positions in the
        /// clone match positions here.
        /// </summary>
        protected List<ITaskAction> m_FailureActions  = new List<ITaskAction>();

        /// <summary>
        /// Must not be null while the step is alive. The setter rejects null, and only Dispose
        /// clears it.
        /// </summary>
        protected ICollection<ITaskPartsBinData> m_EndPartsBinState = new List<ITaskPartsBinData>();

        protected ICollection<ITaskPartsBinData> m_StartPartsBinState = new List<ITaskPartsBinData>();

        /// <summary>
        /// Held as a private copy. The setter copies the incoming sequence, so later changes to the
        /// caller's collection do not reach this step.
        /// </summary>
        protected List<string> m_LockedAssemblies = new List<string>();

        protected string m_LearnerResponse = string.Empty;

        protected ITaskAction m_SuccessAction;

        protected ITaskAction m_StartAction;

        protected IKeyFrame m_StartState;

        protected IKeyFrame m_EndState;

        protected IKnowledgeObjectContext m_Context;

        /// <summary>
        /// Changes to this value go through the context's event hub, not the step's own events.
        /// </summary>
        private double m_AutoAnimationDuration;

        protected bool m_IsDisposed;

        /// <summary>
        /// The event that occurs when the Name property is set.
        /// </summary>
        public event EventHandler NameChanged;
		
		/// <summary>
        /// The event that occurs when any part of this task step (except the name) is updated.
        /// </summary>
        public event EventHandler TaskStepUpdated;

        /// <summary>
        /// The event that occurs when any task step action is updated or this task step is updated.
        /// </summary>
        public event EventHandler TaskStepActionUpdated;

        /// <summary>
        /// Supplied by each concrete step type.
        /// </summary>
        public abstract string Verb
        {
            get;
        }

        /// <summary>
        /// Implementations are expected to build a new step and fill it through CloneProperties.
        /// </summary>
        public abstract ITaskStep Clone();
        
        /// <summary>
        /// The step type for this task step.
        /// </summary>
        public virtual string StepType
        {
            get
            {
                // Stays empty unless a derived step assigns m_StepType.
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );
                
                return this.m_StepType;
            }
        }

        /// <summary>
        /// The icon to display to the user for this task step.
        /// </summary>
        public virtual Image Icon
        {
            get
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );

                // The base step has no icon. Derived steps can override this, for example with
                // GetEmbeddedImage.
                return null;
            }
        }


        public virtual bool IsUsingPartsBin
        {
            get
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );

                // Derived steps that use the parts bin override this to return true.
                return false;
            }
        }
        
        /// <summary>
        /// Gets a value indicating if this node is disposed.
        /// </summary>
        /// <value>Returns true if the node has been disposed,
        /// otherwise false.</value>
        public bool IsDisposed
        {
            get
            {
                // Does not throw after disposal, so callers can check this before touching any
                // other member.
                return m_IsDisposed;
            }
        }

        public virtual ITaskAction StartAction
        {
            get
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );

                return this.m_StartAction;
            }
            set
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );

                // This is a reference comparison. Assigning the same action again raises no
                // events.
                if( this.m_StartAction != value )
                {
                    this.m_StartAction = value;

                    RaiseStepAndActionUpdatedEvents();
                }
            }
        }
        
        /// <summary>
        /// The action that will take take place when the user meets the recognition
        /// features correctly.
        /// </summary>
        public virtual ITaskAction SuccessAction
        {
            get
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );

                return this.m_SuccessAction;
            }
            set
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );

                if( this.m_SuccessAction != value )
                {
                    this.m_SuccessAction = value;

                    RaiseStepAndActionUpdatedEvents();
                }
            }
        }


        /// <summary>
        /// The action that take place when the user does not meet the success criteria.
        /// </summary>
        public virtual List<ITaskAction> FailureActions
        {
            get
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );

                return this.m_FailureActions;
            }
            set
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );

                // Only a new list counts as a change. Adding to or removing from the current list
                // in place raises no events.
                if( m_FailureActions != value )
                {
                    m_FailureActions = value;
                    RaiseStepAndActionUpdatedEvents();
                }
            }
        }

        /// <summary>
        /// The instruction to provide to the user for this task step.
        /// </summary>
        public virtual string Instruction
        {
            get
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );

                return m_Instruction;
            }
            set
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );

                // Raises TaskStepUpdated on every assignment, even when the text is unchanged.
                m_Instruction = value;
                OnTaskStepUpdated();
            }
        }


        /// <summary>
        /// The name given to this task step.
        /// </summary>
        public virtual string Name
        {
            get
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );

                return m_Name;
            }
            set
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );

                // NameChanged is raised before TaskStepUpdated, and both are raised only when the
                // value actually changes.
                if( m_Name != value )
                {
                    m_Name = value;
                    if( NameChanged != null )
                        NameChanged( this, EventArgs.Empty );
                    OnTaskStepUpdated();
                }
            }
        }


        /// <summary>
        /// The parts involved in this task step.
        /// </summary>
        public virtual IHierarchyNodeCollection Parts
        {
            get
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );

                return this.m_Parts;
            }
            set
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );

                Precondition.ArgumentNotNull( value, @"value" );
                this.m_Parts = value;
                OnTaskStepUpdated();
            }
        }    


        /// <summary>
        /// The state of the parts in this step at the beginning.
        /// </summary>
        public virtual IKeyFrame StartState
        {
            get
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );

                return this.m_StartState;
            }
            set
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );

                // The step owns its key frames. The old frame is disposed before being replaced,
                // so a frame handed to this setter must not also be used by another step.
                if( this.m_StartState != null )
                    this.m_StartState.Dispose();
                this.m_StartState = value;
                OnTaskStepUpdated();
            }
        }

        /// <summary>
        /// The state of the parts in this step when the user has been successful.
        /// </summary>
        public virtual IKeyFrame EndState
        {
            get
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );

                return this.m_EndState;
            }
            set
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );

                // Same ownership rule as StartState: the previous end frame is disposed here.
                if( this.m_EndState != null )
                    this.m_EndState.Dispose();
                
                this.m_EndState = value;

                OnTaskStepUpdated();
            }
        }


        /// <summary>
        /// A collection of the task parts bin datas for the end state.
        /// </summary>
        public virtual ICollection<ITaskPartsBinData> EndPartsBinState
        {
            get
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );
                
                return m_EndPartsBinState;
            }
            set
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );
                
                Precondition.ArgumentNotNull( value, @"value" );

                m_EndPartsBinState = value;
                OnTaskStepUpdated();
            }
        }

        /// <summary>
        /// A collection of the task parts bin datas for the start state.
        /// </summary>
        public virtual ICollection<ITaskPartsBinData> StartPartsBinState
        {
            get
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );
                
                return m_StartPartsBinState;
            }
            set
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );
                
                Precondition.ArgumentNotNull( value, @"value" );

                m_StartPartsBinState = value;
                OnTaskStepUpdated();
            }
        }

        /// <summary>
        /// Gets the final state of the parts in this step after the user is successful
        /// and the success action happens.
        /// </summary>
        public virtual IKeyFrame FinalState
        {
            get
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );

                // The context is needed to find the action player for the success action.
                Precondition.ObjectNotNull( m_Context, @"m_Context" );

                // Prefers the frame the success action's player says it will leave behind. This
                // falls back to EndState when there is no success action, no player is registered
                // for its ActionType, or the player returns null.
                if( m_SuccessAction != null )
                {
                    ITaskDataManager taskDataManager = m_Context.ActiveConfiguration.TaskDataManager;
                    if( taskDataManager.ActionPlayers.ContainsKey( m_SuccessAction.ActionType ) )
                    {
                        ITaskActionPlayer actionPlayer = taskDataManager.ActionPlayers[m_SuccessAction.ActionType];
                        IKeyFrame finalState = actionPlayer.GetFinalState( m_SuccessAction );
                        if( finalState != null )
                            return finalState;
                    }
                }

                return m_EndState;
            }
        }


        /// <summary>
        /// Gets the collection of assembly names that will be loaded and locked into
        /// the AppDomain.
        /// </summary>
        public virtual IEnumerable<string> LockedAssemblies
        {
            get
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );

                // This is an iterator. The disposal check and this invariant run only when
                // enumeration starts, not when the property is read.
                Invariant.ObjectNotNull( m_LockedAssemblies, @"m_LockedAssemblies" );

                foreach( string assemblyName in m_LockedAssemblies )
                    yield return assemblyName;
            }
            set
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );

                Precondition.ArgumentNotNull( value, @"LockedAssemblies collection" );
                // The setter raises no step events, so changing the locked assemblies does not
                // mark the step as updated.
                m_LockedAssemblies = new List<string>( value );
            }
        }

        /// <summary>
        /// Gets or sets the learner response.
        /// </summary>
        public virtual string LearnerResponse
        {
            get
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );
                
                return m_LearnerResponse;
            }
            set
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );
                
                // Raises no events, unlike the other setters.
                this.m_LearnerResponse = value;
            }
        }
         
        /// <summary>
        /// The duration of the animation that will be played automatically
        /// for this task step.
        /// </summary>
        public double AutomaticAnimationDuration
        {
            get
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );

                return m_AutoAnimationDuration;
            }
            set
            {
                if( m_IsDisposed )
                    throw new ObjectDisposedException( string.Empty );

                m_AutoAnimationDuration = value;
                // Needs a live context with an EventHubKey. This also applies to clones, whose
                // context must be set before CloneProperties copies this value.
                SetContextModified();
            }
        }

        /// <summary>
        /// Sets this properties associated context to being modified.
        /// </summary>
        private void SetContextModified()
        {
            Invariant.ObjectNotNull( m_Context, @"m_Context" );
            Invariant.ObjectNotNull( m_Context.EventHubKey, @"m_Context.EventHubKey" );
            
            // The hub is looked up by key on each call, so the hub registered for the context at
            // that moment receives the events.
            EventHub hub = EventHubController.Instance[m_Context.EventHubKey];
            Invariant.ObjectNotNull( hub, @"hub" );

            // The context is marked modified before the UI refresh is requested, so the refresh
            // sees the modified state.
            hub.Events[ typeof( Events.ContextModified ) ].Invoke( this, new Events.ContextModified.Arguments( new Events.ContextModified.Arguments.Values( m_Context, true ) ) );
            
            hub.Events[ typeof( Events.RefreshUserInterface ) ].Invoke( this, new Events.RefreshUserInterface.Arguments( new Events.RefreshUserInterface.Arguments.Values() ) );
        }

        /// <summary>
        /// Returns the name of this task step.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Uses the Name property, so calling ToString on a disposed step throws.
            return this.Name;
        }

        /// <summary>
        /// Accepts <see cref="TaskActionVisitor"/> objects that need to perform passes over
        /// the <see cref="TaskAction"/> objects within this <see cref="TaskStep"/>. The
        /// <see cref="TaskActionVisitor"/> object will then replace the visited <see cref="TaskAction"/>
        /// if the visitor provides a <see cref="TaskAction"/> of a different type.
        /// </summary>
        /// <param name="visitAndReplaceTaskAction">A visitor to pass over this <see cref="TaskAction"/>
        /// and possibly replace it with a new <see cref="TaskAction"/>.</param>
        public void AcceptAndReplace<TTaskAction>( VisitAndReplaceTaskAction<TTaskAction> visitAndReplaceTaskAction ) where TTaskAction : ITaskAction
        {
            // Only actions that are ActionCollection instances are visited. A start, success or
            // failure action of any other type is left as it is.
            Precondition.ArgumentNotNull( visitAndReplaceTaskAction, @"visitAndReplaceTaskAction" );

            ActionCollection startActionCollection = this.StartAction as ActionCollection;
            if( startActionCollection != null )
            {
                startActionCollection.AcceptAndReplace<TTaskAction>( visitAndReplaceTaskAction );
                // A collection the visitor has emptied is cleared through the property setter,
                // which raises both update events.
                if( startActionCollection.Count == 0 )
                    this.StartAction = null;
            }

            ActionCollection successActionCollection = this.SuccessAction as ActionCollection;
            if( successActionCollection != null )
            {
                successActionCollection.AcceptAndReplace<TTaskAction>( visitAndReplaceTaskAction );
                if( successActionCollection.Count == 0 )
                    this.SuccessAction = null;
            }

            // A null or empty failure list ends the walk, after the start and success actions have
            // been handled.
            List<ITaskAction> failureActions = this.FailureActions;
            if( failureActions == null || failureActions.Count == 0 )
                return;

            bool          failureActionsModified = false;
            ActionCollection failureActionCollection;
    
            // Walks backwards so that RemoveAt does not shift the entries that are still to be
            // visited. For example, with 3 entries, removing index 2 leaves indices 0 and 1 where
            // they were.
            for( int Ndx = failureActions.Count - 1; Ndx > -1; Ndx-- )
            {
                failureActionCollection = failureActions[Ndx] as ActionCollection;
                if( failureActionCollection != null )
                {
                    failureActionCollection.AcceptAndReplace<TTaskAction>( visitAndReplaceTaskAction );
                    if( failureActionCollection.Count == 0 )
                    {
                        failureActions.RemoveAt( Ndx );
                        failureActionsModified = true;
                    }
                }
            }

            // Removals are made in place, so the setter never fires. The events are raised here
            // once, however many entries were removed.
            if( failureActionsModified )
                RaiseStepAndActionUpdatedEvents();
        }


        /// <summary>
        /// Returns all of the <see cref="ITaskAction"/> instances of the specified type <typeparamref name="TTaskAction"/>.
        /// </summary>
        /// <typeparam name="TTaskAction">The <see cref="ITaskAction"/> type to retrieve. The concrete type
        /// must be sub-class of <see cref="ITaskAction"/>, not a declared system.
        /// </typeparam>
        /// <returns>A type <typeparamref name="TTaskAction"/> <see cref="IEnumerable{T}"/> where <typeparamref name="TTaskAction"/>
        /// is <see cref="ITaskAction"/>.
        /// <seealso cref="AcceptAndReplace{TTaskAction}"/>
        /// <seealso cref="VisitTaskAction{TTaskAction}"/>
        /// <seealso cref="VisitAndReplaceTaskAction{TTaskAction}"/>
        /// </returns>
        public IEnumerable<TTaskAction> EnumerateTaskActions<TTaskAction>() where TTaskAction : ITaskAction
        {
            // This is a lazy iterator. Nothing is read until enumeration starts. Results come from
            // the start action first, then the success action, then each failure action in list
            // order.
            ActionCollection startActionCollection = this.StartAction as ActionCollection;
            if( startActionCollection != null )
            {
                // Only actions inside an ActionCollection are yielded. A top-level action that is
                // not a collection is never returned, even if it is a TTaskAction.
                foreach( TTaskAction taskAction in startActionCollection.EnumerateTaskActions<TTaskAction>() )
                    yield return taskAction;
            }

            ActionCollection successActionCollection = this.SuccessAction as ActionCollection;
            if( successActionCollection != null )
            {
                foreach( TTaskAction taskAction in successActionCollection.EnumerateTaskActions<TTaskAction>() )
                    yield return taskAction;
            }

            List<ITaskAction> failureActions = this.FailureActions;
            // With no failure actions, only the start and success results are produced.
            if( failureActions == null || failureActions.Count == 0 )
                yield break;

            ActionCollection failureActionCollection;
    
            foreach( ITaskAction failureAction in failureActions )
            {
                failureActionCollection = failureAction as ActionCollection;
                if( failureActionCollection != null )
                {
                    foreach( TTaskAction taskAction in failureActionCollection.EnumerateTaskActions<TTaskAction>() )
                        yield return taskAction;
                }
            }
        }
		
        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        public virtual void Dispose()
        {
            // Calling Dispose a second time throws rather than returning quietly.
            if( m_IsDisposed )
                throw new ObjectDisposedException( string.Empty );

            // Set first, so any property access made during the teardown below already fails as
            // disposed.
            m_IsDisposed = true;

            if( m_FailureActions != null )
            {
                // The failure actions are detached from this step, not disposed.
                m_FailureActions.Clear();
                m_FailureActions = null;
            }

            if( m_StartState != null )
            {
                // Key frames are owned by the step and disposed with it. Parts-bin data and
                // actions are only released.
                m_StartState.Dispose();
                m_StartState = null;
            }

            if( m_EndState != null )
            {
                m_EndState.Dispose();
                m_EndState = null;
            }

            if( m_EndPartsBinState != null )
            {
                m_EndPartsBinState.Clear();
                m_EndPartsBinState = null;
            }

            if( m_StartPartsBinState != null )
            {
                m_StartPartsBinState.Clear();
                m_StartPartsBinState = null;
            }
            if( m_LockedAssemblies != null )
            {
                m_LockedAssemblies.Clear();
                m_LockedAssemblies = null;
            }

            // Only NameChanged and TaskStepUpdated subscribers are dropped here.
            if( NameChanged != null )
                NameChanged = null;
            if( TaskStepUpdated != null )
                TaskStepUpdated = null;
            m_Context = null;
            m_SuccessAction = null;
            m_StartAction = null;
        }

		/// <summary>
        /// Clones all of the properties of this object to the passed in object.
        /// </summary>
        protected void CloneProperties( ITaskStep clone )
        {
            // The clone's setters raise its own update events for each property copied, so
            // listeners on the clone receive a burst of notifications.
            Precondition.ArgumentNotNull( clone, @"clone" );

            // Key frames are deep-cloned because each step disposes its own frames. Sharing a
            // frame would let one step dispose the other's state.
            if( EndState != null )
                clone.EndState = EndState.Clone();
            if( StartState != null )
                clone.StartState = StartState.Clone();
            if( Parts != null )
                clone.Parts = Parts.Clone();
            clone.Name = Name;
            clone.Instruction = Instruction;
            clone.LearnerResponse = LearnerResponse;
            // This assignment needs the clone's context and event hub. It fires ContextModified
            // and RefreshUserInterface on that hub.
            clone.AutomaticAnimationDuration = AutomaticAnimationDuration;
            if( StartAction != null )
                clone.StartAction = StartAction.Clone();

            if( SuccessAction != null )
                clone.SuccessAction = SuccessAction.Clone();

            if( FailureActions != null )
            {
                // A new list is built so that the clone's failure actions are independent of this
                // step's list.
                List<ITaskAction> newFailureActions = new List<ITaskAction>();
                foreach( ITaskAction failureAction in FailureActions )
                {
                    // Null entries are copied as null, which keeps the clone's list the same
                    // length and order.
                    if( failureAction == null )
                        newFailureActions.Add( null );

                    else
                        newFailureActions.Add( failureAction.Clone() );
                }

                clone.FailureActions = newFailureActions;
            }

            if( StartPartsBinState != null )
            {
                List<ITaskPartsBinData> startStates = new List<ITaskPartsBinData>();
                foreach( ITaskPartsBinData startData in StartPartsBinState )
                    startStates.Add( startData.Clone( false ) );
                clone.StartPartsBinState = startStates;
            }
            if( EndPartsBinState != null )
            {
                List<ITaskPartsBinData> endStates = new List<ITaskPartsBinData>();
                foreach( ITaskPartsBinData endData in EndPartsBinState )
                    endStates.Add( endData.Clone( false ) );
                clone.EndPartsBinState = endStates;
            }
            // The getter yields the names lazily, and the setter copies them into a new list, so
            // the clone does not share this step's list.
            clone.LockedAssemblies = LockedAssemblies;
        }

        /// <summary>
        /// Constructor - builds a task step based on the passed in context.
        /// </summary>
        /// <param name="context"></param>
        public TaskStepBase( IKnowledgeObjectContext context )
        {
            // The context is required for FinalState and AutomaticAnimationDuration, so
            // construction fails early without one.
            Precondition.ArgumentNotNull( context, @"context" );

            m_Context = context;
        }

        /// <summary>
        /// Virtual version of the <see cref="TaskStepUpdated"/> event.
        /// </summary>
        protected virtual void OnTaskStepUpdated()
        {
            if( TaskStepUpdated != null )
                TaskStepUpdated( this, EventArgs.Empty );
        }

        /// <summary>
        /// Looks in the assembly that defines TaskStepBase, not in the derived step's assembly.
        /// Returns null when no resource matches resourcePath.
        /// </summary>
        protected Image GetEmbeddedImage( string resourcePath )
        {
            // Open the resource stream and create an image out of it.
            Assembly thisAssembly = Assembly.GetExecutingAssembly();
            // The stream is left open because an image created with Image.FromStream needs its
            // stream for as long as the image is in use.
            System.IO.Stream imageStream = thisAssembly.GetManifestResourceStream( resourcePath );
            
            if( imageStream != null )
                return Image.FromStream( imageStream );

            return null;
        }

        /// <summary>
        /// TaskStepUpdated is raised first, then TaskStepActionUpdated, so step-level listeners run
        /// before action-level ones.
        /// </summary>
        private void RaiseStepAndActionUpdatedEvents()
        {
            OnTaskStepUpdated();
            if( TaskStepActionUpdated != null )
                TaskStepActionUpdated( this, EventArgs.Empty );
        }
    }
}
