using System;
using System.Collections;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
   /// <summary>
   /// Fires when snap to node value changes on hirarchy nodes
   /// </summary>
    public class SnapToNodeChanged : IEvent
    {
       #region Nested Class

       /// <summary>
       /// Argument for the SnapToNodeChanged.Delegate
       /// </summary>
        public class Arguments : IEventArgument
        {
            #region Public Members

            #region Construction/Finalization
            /// <summary>
            /// Constructs and initializes the object.
            /// </summary>
            /// <param name="values">SnapToNodeChanged event value.</param>
            public Arguments(Values values)
            {
                // Postconditions:
                m_Values = values;
            }
            #endregion

            #region Properties
            /// <summary>
            /// Obtains the event value as object.
            /// </summary>
            object IEventArgument.ValueObject
            {
                get
                {
                    // The explicit interface getter forwards to the typed ValueObject so callers
                    // holding only IEventArgument see the same Values instance.
                    return this.ValueObject;
                }
            }

            /// <summary>
            /// Obtains the list of hierarchy base where snap to node
            /// pointer is to change, and the collection of corresponding old node
            /// </summary>
            public Values ValueObject
            {
                get
                {
                    return m_Values;
                }
            }
            #endregion
            #endregion

            #region Private Members

            #region Fields
            /// <summary>
            /// List of hierarchy base where snap to node
            /// pointer is to change, and the collection of corresponding old node
            /// </summary>
            private Values m_Values;
            #endregion
            #endregion

            #region Nested Class

            /// <summary>
            /// Values for the SnapToNodeChanged.Arguments
            /// </summary>
            public class Values
            {
                #region Construction/Finalization
                /// <summary>
                /// Constructs and initializes the object.
                /// </summary>
                /// <param name="partsAffectedToOldSnapToNodes">Collection of hierarchy base where snap to node
                ///pointer is to change as the parts and their corresponding old snap to nodes.</param>
                /// <param name="eventCause">The reason behind the snap to node change.</param>
                /// <param name="isToUpdateImpactedStatus">Whether the impacted status needs to be updated.</param>
                public Values(Hashtable partsAffectedToOldSnapToNodes, EventCause eventCause, bool isToUpdateImpactedStatus)
                {
                    // Preconditions:
                    Precondition.Check(partsAffectedToOldSnapToNodes != null,
                        "SnapToNodeChanged: affected parts collection cannot be null.");
                    // Every key is checked before the table is stored; one non-node key is enough
                    // to fail the precondition.
                    bool keysAreHierarchyNodes = true;
                    foreach (object key in partsAffectedToOldSnapToNodes.Keys)
                    {
                        // A null key cannot occur here because Hashtable rejects null keys when
                        // they are added.
                        if (!(key is HierarchyNodeBase))
                        {
                            keysAreHierarchyNodes = false;
                            break;
                        }
                    }
                    // The check runs after the whole loop, so an empty table passes both this and
                    // the value check.
                    Precondition.Check(keysAreHierarchyNodes,
                        "SnapToNodeChanged: keys in the hashtable must all be hierarchy nodes");

                    // Values may be null, meaning a part had no previous snap to node; only
                    // non-null values must be hierarchy nodes.
                    bool valuesAreHierarchyNodes = true;
                    foreach (object value in partsAffectedToOldSnapToNodes.Values)
                    {
                        // The null test comes first because "is" on null is false and would
                        // otherwise reject an absent old node.
                        if (value != null && !(value is HierarchyNodeBase))
                        {
                            valuesAreHierarchyNodes = false;
                            break;
                        }
                    }
                    Precondition.Check(valuesAreHierarchyNodes, 
                                       "SnapToNodeChanged: values in the hashtable must all be hierarchy nodes");

                    // Postconditions:
                    m_PartsAffectedToOldSnapToNodes = partsAffectedToOldSnapToNodes;
                    m_EventCause = eventCause;
                    // Listeners read this flag to decide whether to refresh impacted status; the
                    // event itself does nothing with it.
                    m_IsToUpdateImpactedStatus = isToUpdateImpactedStatus;
                }
                #endregion

                #region Properties
                /// <summary>
                /// Obtains the affected nodes and their old snaptonodes
                /// </summary>
                public Hashtable AffectedNodesToOldSnapToNodes
                {
                    get
                    {
                        return m_PartsAffectedToOldSnapToNodes;
                    }
                }

                /// <summary>
                /// Obtains the event cause
                /// </summary>
                public EventCause EventCause
                {
                    get
                    {
                        return m_EventCause;
                    }
                }
				
                /// <summary>
                /// Obtains a value indicating whether the impacted status needs to be updated for the affected nodes
                /// </summary>
                public bool IsToUpdateImpactedStatus
                {
                    get
                    {
                        return m_IsToUpdateImpactedStatus;
                    }
                }
                #endregion

                #region Private Members

                #region Fields
                /// <summary>
                /// contains the affected parts and their corresponding old snap to nodes
                /// </summary>
                private Hashtable m_PartsAffectedToOldSnapToNodes;

                /// <summary>
                /// Contains the reason behind snap to node change
                /// </summary>
                private EventCause m_EventCause;

                /// <summary>
                /// Indicating that if the impacted status of the objects needs to be updated
                /// </summary>
                private bool m_IsToUpdateImpactedStatus;
                #endregion
                #endregion
            }
            #endregion
        }

        /// <summary>
        /// The delegate for the SnapToNodeChanged event
        /// </summary>
        public delegate void Delegate(object sender, Arguments arguments);

        #endregion

        #region Public Members

        #region Enums

        /// <summary>
        /// The reason behind snap to node change
        /// </summary>
        public enum EventCause
        {
            /// <summary>
            /// (re)parenting happened
            /// </summary>
            HierarchyChange,

            /// <summary>
            /// change of anchor node happened
            /// </summary>
            AnchorNodeChange
        }
        #endregion

        #region Methods
        /// <inheritdoc />
        public void Invoke(object sender, IEventArgument arguments)
        {
            // With no listeners the delegate is null, so invoking without this test would throw
            // NullReferenceException.
            if (null != m_MethodPointers)
            {
                // The cast throws InvalidCastException if the argument is not
                // SnapToNodeChanged.Arguments, and that exception is not caught here.
                m_MethodPointers(sender, (Arguments)arguments);
            }
        }

        /// <inheritdoc />
        public void AddListener(System.Delegate delegateObject)
        {
            // A delegate of another type makes the cast throw; adding the same handler twice makes
            // it run twice per Invoke.
            m_MethodPointers += (Delegate)delegateObject;
        }


        /// <inheritdoc />
        public void RemoveListener(System.Delegate delegateObject)
        {
            // Removing from null already yields null, so the test only skips a needless cast and
            // assignment.
            if (m_MethodPointers != null)
            {
                // Removing a handler that was never added leaves the list unchanged.
                m_MethodPointers -= (Delegate)delegateObject;
            }
        }

        #endregion
        #endregion

        #region Private Members

        #region Fields
        /// <summary>
        /// The methodpointer
        /// </summary>
        private Delegate m_MethodPointers;
        #endregion
        #endregion

    }
}
