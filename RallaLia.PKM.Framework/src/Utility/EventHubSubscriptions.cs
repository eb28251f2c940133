using System;
using System.Collections.Generic;
using System.Reflection;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Utility {
    /// <summary>
    /// Keeps track of a group of subscriptions to <see cref="EventHub"/>s.  This
    /// class carefully utilizes weak references to minimize the risk of creating
    /// memory leaks in clients.
    /// </summary>
    public class EventHubSubscriptions {

        /// <summary>
        /// Subscribes to an event on an event hub.
        /// </summary>
        /// <param name="eventHub">The event hub.</param>
        /// <param name="delegateObjects">A collection of delegate objects identifying the methods to be called when the given events are raised.  The method's declaring type must implement <see cref="IEvent"/>.</param>
        /// <exception cref="ArgumentNullException"><paramref name="eventHub"/> or <paramref name="delegateObjects"/> is <c>null</c>.</exception>
        public void Subscribe( EventHub eventHub, params Delegate[] delegateObjects ) {
            // Each delegate becomes its own subscription; a null entry in the array fails only
            // when reached, leaving earlier ones subscribed.
            Precondition.ArgumentNotNull( eventHub, "eventHub" );
            Precondition.ArgumentNotNull( delegateObjects, "delegateObjects" );

            foreach( Delegate delegateObject in delegateObjects ) {

                Subscribe( eventHub, delegateObject );
            }
        }

        /// <summary>
        /// Subscribes to an event on an event hub.
        /// </summary>
        /// <param name="eventHub">The event hub.</param>
        /// <param name="delegateObject">A delegate object identifying the method to be called when the given event is raised.  The method's declaring type must implement <see cref="IEvent"/>.</param>
        /// <exception cref="ArgumentNullException"><paramref name="eventHub"/> or <paramref name="delegateObject"/> is <c>null</c>.</exception>
        public void Subscribe( EventHub eventHub, Delegate delegateObject ) {
            Precondition.ArgumentNotNull( eventHub, "eventHub" );
            Precondition.ArgumentNotNull( delegateObject, "delegateObject" );

            lock( m_LockObject ) {
                m_Subscriptions.Add( new Subscription( eventHub, delegateObject ) );
            }
        }

        /// <summary>
        /// Unsubscribes all subscriptions that have been set.
        /// </summary>
        public void UnsubscribeAll() {
            // Every subscription is removed from its hub, then the list is emptied so a second
            // call does nothing.
            lock( m_LockObject ) {
                foreach( Subscription subscription in m_Subscriptions ) {
                    subscription.Unsubscribe();
                }

                m_Subscriptions.Clear();
            }
        }

        #region NestedClasses
        private class Subscription {
            public Subscription( EventHub eventHub, Delegate delegateObject ) {
                Precondition.ArgumentNotNull( eventHub, "eventHub" );
                Precondition.ArgumentNotNull( delegateObject, "delegateObject" );

                // A strong reference to the target, kept until Unsubscribe.
                m_Target = delegateObject.Target;
                m_SubscriptionInfo = new SubscriptionInfo( eventHub, delegateObject );
            }

            public void Unsubscribe() {
                lock( m_LockObject ) {
                    if( m_SubscriptionInfo != null ) {
                        m_SubscriptionInfo.Unsubscribe();
                        m_SubscriptionInfo = null;
                    }

                    m_Target = null;
                }
            }

            // This object allows us to still detect target disposal in VERY 
            // unusual cases where a client might be holding on to a reference
            // to a delegate, in which case the target won't get GCed right away.
            private object m_Target;
            private SubscriptionInfo m_SubscriptionInfo;
            private readonly object m_LockObject = new object();

            private class SubscriptionInfo {
                public SubscriptionInfo( EventHub eventHub, Delegate delegateObject ) {
                    Precondition.ArgumentNotNull( eventHub, "eventHub" );
                    Precondition.ArgumentNotNull( delegateObject, "delegateObject" );

                    // The hub is held weakly so subscriptions never keep it alive.
                    m_EventHubWeakReference = new WeakReference( eventHub );
                    m_EventType = GetEventType( delegateObject );
                    // Weakened before registering so the hub only ever holds the wrapper and not
                    // the real target.
                    m_DelegateObject = WeakenDelegate( delegateObject, this );

                    eventHub.RegisterAsListenerForEvent( m_EventType, m_DelegateObject );
                }

                /// <summary>
                /// The event type is the delegate type's declaring type, which must implement
                /// IEvent. The signature must be (object, IEventArgument or a subtype declared in
                /// the same event type).
                /// </summary>
                private static Type GetEventType( Delegate delegateObject ) {
                    Precondition.ArgumentNotNull( delegateObject, "delegateObject" );

                    Type declaringType = delegateObject.GetType().DeclaringType;

                    Precondition.Check( typeof( IEvent ).IsAssignableFrom( declaringType ),
                        "delegateObject's declaring type must implement IEvent." );

                    ParameterInfo[] parameters = delegateObject.Method.GetParameters();
                    Precondition.Check( parameters.Length == 2, "delegateObject must accept two parameters." );

                    Type parameterOne = parameters[ 0 ].ParameterType;
                    Precondition.Check( parameterOne == typeof( object ),
                        "delegateObject's first parameter must be of type Object." );

                    Type parameterTwo = parameters[ 1 ].ParameterType;
                    Precondition.Check( typeof( IEventArgument ).IsAssignableFrom( parameterTwo ),
                        "delegateObject's second parameter must implement IEventArgument." );
                    // A plain IEventArgument parameter gives no argument type to check against.
                    if( parameterTwo == typeof( IEventArgument ) )
                        return declaringType;  // Cannot be more specific

                    // Do arguments share the same type?
                    Type eventType = parameterTwo.DeclaringType;
                    Precondition.Check( declaringType == eventType,
                        "delegateObject's declaring type must match that detected for the arguments." );

                    return declaringType;
                }

                private static Delegate WeakenDelegate( Delegate delegateObject, SubscriptionInfo subscriptionInfo ) {
                    Precondition.ArgumentNotNull( delegateObject, "delegateObject" );

                    MethodInfo method = delegateObject.Method;

                    // Static methods have no target to keep alive, so the delegate is used
                    // unchanged.
                    if( method.IsStatic ) {
                        return delegateObject;
                    }

                    WeakReference weakTarget = new WeakReference( delegateObject.Target );

                    // The wrapper captures only the weak reference and the method; capturing the
                    // target itself would keep it alive through the hub.
                    EventHubDelegate weakenedDelegate = delegate( object sender, IEventArgument arguments ) {
                        // Get target now to unsure that its lifetime is retained
                        object target = weakTarget.Target;
                        
                        if( target == null ) {
                            // Target has been collected; unsubscribe and return
                            subscriptionInfo.Unsubscribe();
                            return; 
                        }

                        // Reflection invoke wraps exceptions from the handler in
                        // TargetInvocationException.
                        method.Invoke( target, new object[] { sender, arguments } );
                    };

                    // Rebuilt as the original delegate type so the hub receives the same type it
                    // was registered for.
                    return Delegate.CreateDelegate( delegateObject.GetType(), weakenedDelegate.Target, weakenedDelegate.Method );
                }

                public void Unsubscribe() {
                    lock( m_LockObject ) {
                        // A null delegate marks this as already unsubscribed, making repeated
                        // calls harmless.
                        if( m_DelegateObject == null ) {
                            return;
                        }

                        // If the hub was collected there is nothing to unregister from.
                        EventHub eventHub = m_EventHubWeakReference.Target as EventHub;
                        if( eventHub != null ) {
                            eventHub.UnRegisterAsListenerForEvent( m_EventType, m_DelegateObject );
                        }

                        m_EventHubWeakReference = null;
                        m_EventType = null;
                        m_DelegateObject = null;
                    }
                }


                private delegate void EventHubDelegate( object sender, IEventArgument arguments );

                private WeakReference m_EventHubWeakReference;
                private Type m_EventType;
                private Delegate m_DelegateObject;

                private readonly object m_LockObject = new object();
            }
        }
        #endregion

        private readonly object m_LockObject = new object();
        private readonly List<Subscription> m_Subscriptions = new List<Subscription>();
    }
}
