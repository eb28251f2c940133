using System;
using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject.Flows.StateReferences;

namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// Defines the definition of the ApplyFlowStateReferences event.
    /// </summary>
    public class ApplyFlowStateReferences : IEvent
    {
        #region Event Arguments Definition
        /// <summary>
        /// Defines the arguments of the ApplyFlowStateReferences event.
        /// </summary>
        /// <remarks>
        /// See RallaLia.PKM.Framework.Events.ApplyFlowStateReferences for details.
        /// </remarks>
        public class Arguments : RallaLia.PKM.Events.IEventArgument
        {
            #region Constructors
            public Arguments(Values values)
            {
                m_Values = values;
            }
            #endregion

            #region IEventArgument Members

            #region ValueObject
            /// <summary>
            /// Explicit definition of the ValueObject declared by the IEventArgument interface.
            /// </summary>
            object IEventArgument.ValueObject
            {
                get { return ValueObject; }
            }

            /// <summary>
            /// Gets the argument's values object.
            /// </summary>
            public Values ValueObject { get { return m_Values; } }
            #endregion

            #endregion

            #region Properties
            #endregion

            #region Private Fields
            private readonly Values m_Values;
            #endregion

            #region Argument values definition
            /// <summary>
            /// Defines the values (if any) of the event's arguments.
            /// </summary>
            public class Values
            {
                /// <summary>
                /// Requested flow state references.
                /// </summary>
                public IFlowStateReferences FlowStateReferences
                {
                    get { return m_FlowStateReferences; }
                }

                #region Constructors
                /// <summary>
                /// Initializes a new instance of the <see cref="Values"/> class.
                /// </summary>
                /// <param name="flowStateReferences"></param>
                public Values(IFlowStateReferences flowStateReferences)
                {
                    Precondition.ArgumentNotNull(flowStateReferences, "flowStateReferences");
                    m_FlowStateReferences = flowStateReferences;
                }
                #endregion

                private readonly IFlowStateReferences m_FlowStateReferences;
            }
            #endregion
        }
        #endregion

        #region Methods

        #region IEvent Members

        /// <summary>
        /// Dispatches the ApplyFlowStateReferences event.
        /// </summary>
        /// <param name="sender">The object that dispatches the event.</param>
        /// <param name="arguments">The arguments of the event.</param>
        public void Invoke(object sender, IEventArgument arguments)
        {
            // Copies the handler into a local so the null check and the call see the same delegate
            // even if it is unsubscribed in between.
            Delegate
                methodPointer = m_CommandHandler;

            // Unlike the broadcast events, this command needs exactly one handler; invoking it
            // without one fails the precondition.
            Precondition.Check(methodPointer != null, "The " + typeof(ApplyFlowStateReferences).Name + " command cannot be invoked without a subscribed command handler.");

            try
            {
                methodPointer(sender, (Arguments)arguments);
            }
            catch (InvalidCastException)
            {
                throw;
            }
        }
        #endregion

        #endregion

        #region Delegate methods
        public delegate void Delegate(object sender, Arguments arguments);
        private Delegate m_CommandHandler;
        #endregion

        #region IEvent Members

        public void AddListener(System.Delegate delegateObject)
        {
            // Only one handler may be subscribed at a time; a second subscription fails instead of
            // replacing the first.
            Precondition.Check(m_CommandHandler == null, "The " + typeof(ApplyFlowStateReferences).Name + " command already has a subscribed command handler.");

            try
            {
                m_CommandHandler = (Delegate)delegateObject;
            }
            catch (InvalidCastException)
            {
                throw;
            }
        }

        public void RemoveListener(System.Delegate delegateObject)
        {
            Precondition.Check(m_CommandHandler != null, "The " + typeof(ApplyFlowStateReferences).Name + " command currently has no subscribed command handler to remove.");
            // Reference equality: only the exact delegate instance that was subscribed can remove
            // itself; an equal but separate delegate is rejected.
            Precondition.Check(Object.ReferenceEquals(m_CommandHandler, delegateObject), "Only the subscribed " + typeof(ApplyFlowStateReferences).Name + " command handler can be unsubscribed.");
            
            m_CommandHandler = null;
        }
        #endregion
    }
}
