using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using System;
using System.Collections.Generic;


namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// Fired by a UIC. Raised when a user wishes to enable a previously disabled
    /// constraint. This will often follow the EnableConstraints event if the user
    /// disables and then enables constraints in quick succession.
    /// </summary>
    internal class EnableConstraints : IEvent
    {
        /// <summary>
        /// This class is internal, so only this assembly can subscribe or raise it. AddListener
        /// requires exactly this delegate type.
        /// </summary>
        public delegate void Delegate(object sender, Arguments arguments);
        private Delegate m_MethodPointers;


        /// <summary>
        /// The cast to Arguments happens only when listeners exist; otherwise any argument, even
        /// null, is silently ignored.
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
                // Rejecting null here guarantees that ValueObject is never null for listeners.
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
                /// <summary>
                /// Unlike DisableConstraints, constraints are keyed by string, each with a bool
                /// flag; the dictionary stores each key once.
                /// </summary>
                private IDictionary<string, bool> m_Constraints;
                public IDictionary<string,bool> ConstraintsToEnable
                {
                    get
                    {
                        // Because the constructor already rejects null, this check documents the
                        // invariant rather than catching new cases.
                        Invariant.ObjectNotNull(m_Constraints, "m_Constraints");
                        return m_Constraints;
                    }
                }

                public Values(IDictionary<string, bool> constraintsToEnable)
                {
                    Precondition.ArgumentNotNull(constraintsToEnable, "constraintsToEnable");
                    // Stored by reference; an empty dictionary is accepted.
                    m_Constraints = constraintsToEnable;
                }
            }
        }
    }
}
