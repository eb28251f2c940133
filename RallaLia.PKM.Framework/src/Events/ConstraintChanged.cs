#region Directives

using System;
using System.Collections.Generic;

using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
#endregion

namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// Event indicating that the constraint of a knowledge object has been
    /// changed.
    /// </summary>
    /// <remarks>
    /// <p>The <see cref="ConstraintChanged"/> event carries the event arguments 
    /// of <see cref="ConstraintChanged.Arguments"/> type.
    /// </p>
    /// </remarks>
    [Serializable]
    public class ConstraintChanged : IEvent
    {
        #region Invoke
        /// <summary>
        /// Unlike ConfigurationsAvailable, a wrong argument type is rethrown to the caller instead
        /// of being ignored.
        /// </summary>
        public void Invoke(object sender, IEventArgument arguments)
        {
            try
            {
                if (m_MethodPointers != null)
                {
                    m_MethodPointers(sender, (Arguments)arguments);
                }
            }
            catch (System.InvalidCastException)
            {
                throw;
            }
        }
        #endregion

        #region AddListener
        /// <summary>
        /// Passing a delegate of the wrong type throws InvalidCastException, so subscription
        /// mistakes show up immediately.
        /// </summary>
        public void AddListener(System.Delegate delegateObject)
        {
            try
            {
                m_MethodPointers += (Delegate)delegateObject;
            }
            catch (System.InvalidCastException)
            {
                throw;
            }
        }
        #endregion

        #region RemoveListener
        /// <summary>
        /// The null guard stops an empty list from being subtracted from. A delegate of the wrong
        /// type still throws.
        /// </summary>
        public void RemoveListener(System.Delegate delegateObject)
        {
            try
            {
                if (m_MethodPointers != null)
                {
                    m_MethodPointers -= (Delegate)(delegateObject);
                }
            }
            catch (System.InvalidCastException)
            {
                throw;
            }
        }
        #endregion

        #region Delegate and Arguments
        #region Delegate
        /// <summary>
        /// See <see cref="Framework.Events.ConstraintChanged"/>
        /// </summary>
        public delegate void Delegate(Object sender, Arguments arguments);

        #endregion

        #region Arguments

        /// <summary>
        /// Argument for <see cref="ConstraintChanged" type="Delegate" /> events
        /// </summary>
        public class Arguments : IEventArgument
        {
            #region Constructors
            /// <summary>
            /// Class Constructor
            /// </summary>
            /// <param name="values"></param>
            public Arguments(Values values)
            {
                m_Values = values;
            }
            #endregion

            #region Interface Implementation

            #region Get Event Values

            object IEventArgument.ValueObject { get { return ValueObject; } }

            public Values ValueObject { get { return m_Values; } }

            #endregion
            #endregion

            #region Values

            /// <summary>
            /// Class Values for ConstraintChanged 
            /// </summary>
            public class Values
            {
                #region References

                #region Action
                /// <summary>
                /// This tells whether the listed constraints were added, removed or changed.
                /// </summary>
                public Action Action
                {
                    get { return m_Action; }
                }
                #endregion

                #region Constraints
                /// <summary>
                /// <see cref="IConstraint"/>
                /// </summary>
                public IEnumerable<IConstraint> Constraints
                {
                    // This is an iterator, so each foreach walks the private list again. Callers
                    // get no handle for changing the list itself.
                    get
                    {
                        foreach (IConstraint c in m_Constraints)
                        {
                            yield return c;
                        }
                        // This stray semicolon is an empty statement and has no effect.
                        ;
                    }
                }
                #endregion

                #endregion

                #region Constructors
                /// <summary>
                /// Class Constructor
                /// </summary>
                /// <param name="action">What action is taken that caused this event</param>
                /// <param name="constraints">Constraint objects affected by <paramref name="action" />
                /// </param>
                public Values(Action action, IEnumerable<IConstraint> constraints)
                {
                    // The constraints are copied into a new list, so later changes to the caller's
                    // sequence are not seen. A null sequence throws ArgumentNullException from the
                    // List constructor.
                    m_Action = action;
                    m_Constraints = new List<IConstraint>(constraints);
                }
                #endregion


                #region Private Fields

                private Action m_Action = default(Action);
                private List<IConstraint> m_Constraints = default(List<IConstraint>);

                #endregion
            }

            #endregion

            #region Private Fields

            Values m_Values = null;

            #endregion
        }
        #endregion

        #region Action
        /// <summary>
        /// Indicates an action being taken on a constraint object that affects another constraint object.
        /// </summary>
        public enum Action
        {
            /// <summary>
            /// A constraint has been added to the knowledge object.
            /// </summary>
            Added,
            /// <summary>
            /// A constraint has been removed from the knowledge object.
            /// </summary>
            Removed,
            /// <summary>
            /// A constraint has been modified.
            /// </summary>
            Changed,
        }
        #endregion
        #endregion

        #region Private Fields
        Delegate m_MethodPointers = null;
        #endregion
    }
}
