using System;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Sound.Events {
    /// <summary>
    /// Invoked when deleting a sound.
    /// </summary>
    public class DeleteSound : IEvent {
        /// <summary>
        /// Supports passing arguments to the event handler.
        /// </summary>
        public class Arguments : IEventArgument {
            #region IEventArgument Members

            /// <summary>
            /// Explicit implementation, so untyped callers get the same Values object as the typed
            /// property.
            /// </summary>
            object IEventArgument.ValueObject {
                get { return ValueObject; }
            }

            #endregion


            private Values m_Values;
            /// <summary>
            /// Returns the strongly typed Value Object.
            /// </summary>
            public Values ValueObject {
                get {
                    return m_Values;
                }
            }

            /// <summary>
            /// Constructor.
            /// </summary>
            public Arguments(Values values) {
                m_Values = values;
            }

            /// <summary>
            /// Provides a strongly typed Value Object for the DeleteSound.Arguments event arguments.
            /// </summary>
            public class Values {
                /// <summary>
                /// The start time is the key that identifies which sound is deleted.
                /// </summary>
                private TimeSpan m_StartTime;
                /// <summary>
                /// Gets the start time.
                /// </summary>
                public TimeSpan StartTime {
                    get {
                        return m_StartTime;
                    }
                }


                /// <summary>
                /// Constructor.
                /// </summary>
                public Values(TimeSpan startTime) {
                    m_StartTime = startTime;
                }
            }
        }

        /// <summary>
        /// Represents the delegate invoked to pass an event to the event handler.
        /// </summary>
        public delegate void Delegate(object sender, Arguments arguments);

        /// <summary>
        /// Multicast chain of listeners. It is null until the first AddListener call.
        /// </summary>
        private Delegate m_MethodPointers;

        /// <summary>
        /// Invokes the event handler.
        /// </summary>
        public void Invoke(object sender, IEventArgument arguments) {
            try {
                if (m_MethodPointers != null) {
                    m_MethodPointers(sender, (Arguments)arguments);
                }
            }
            catch (InvalidCastException) {
                throw;
            }
        }

        /// <summary>
        /// Add a delegate to the list of delagates that are attached
        /// to this event.
        /// </summary>
        public void AddListener(System.Delegate delegateObject) {
            try {
                m_MethodPointers += (Delegate)delegateObject;

            } catch (InvalidCastException) {
                throw;
            }
        }
        /// <summary>
        /// Remove a delegate from the list of delegates that are attached
        /// to this event.
        /// </summary>
        public void RemoveListener(System.Delegate delegateObject) {
            try {
                if(m_MethodPointers != null) {
                    m_MethodPointers -= (Delegate)delegateObject;
                }
            } catch (InvalidCastException ) {
                throw;
            }
        }
    }
}
