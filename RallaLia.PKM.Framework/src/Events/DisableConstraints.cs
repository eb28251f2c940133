/*
 * Asks listeners to disable a given set of constraints. Listeners share one multicast delegate;
 * the publisher wraps an ICollection of IConstraint in Values and Arguments and calls Invoke,
 * which runs each listener in the order it was added.
 */
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using System.Collections.Generic;


namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// Fired by Family-client. Raised by frmConstraints UIC to disable previously
    /// enabled constraints.
    /// </summary>
    public class DisableConstraints : IEvent
    {
        public delegate void Delegate(object sender, Arguments arguments);
        private Delegate m_MethodPointers;


        /// <summary>
        /// Without a try block, a payload of another type throws InvalidCastException to the
        /// publisher before any listener runs; nothing happens when no listener is registered.
        /// </summary>
        public void Invoke(object sender, IEventArgument arguments)
        {
            if (m_MethodPointers != null)
                m_MethodPointers(sender, (Arguments)arguments);
        }

        public void AddListener(System.Delegate delegateObject)
        {
            m_MethodPointers += (Delegate)delegateObject;
        }

        /// <summary>
        /// Removing a delegate that is not registered leaves the list as it was.
        /// </summary>
        public void RemoveListener(System.Delegate delegateObject)
        {
            if (m_MethodPointers != null)
                m_MethodPointers -= (Delegate)delegateObject;
        }

        /// <summary>
        /// FRM_CONSTRAINTS-client subscribes to this event to perform constraint
        /// management.
        /// </summary>
        public class Arguments : IEventArgument
        {
            private Values m_Values;
            public Arguments(Values values)
            {
                // Both layers are checked: Arguments checks for null Values here and Values checks
                // for a null collection, while an empty collection is not checked.
                Precondition.Check(values != null, "Values cannot be null.");
                m_Values = values;
            }

            #region IEventArgument Members

            object IEventArgument.ValueObject
            {
                get
                {
                    return ValueObject;
                }
            }

            #endregion

            public Values ValueObject
            {
                get
                {
                    return m_Values;
                }
            }

            /// <summary>
            /// DisableConstraints.Argument wrapper for values that the argument passes.
            /// </summary>
            public class Values
            {
                private ICollection<IConstraint> m_Constraints;
                public ICollection<IConstraint> ConstraintsToDisable
                {
                    get { return m_Constraints; }
                }

                /// <summary>
                /// The collection is kept by reference, not copied, so listeners see any later
                /// change the publisher makes to it.
                /// </summary>
                public Values(ICollection<IConstraint> constraints)
                {
                    Precondition.ArgumentNotNull(constraints, "constraints");
                    m_Constraints = constraints;
                }
            }
        }
    }
}
