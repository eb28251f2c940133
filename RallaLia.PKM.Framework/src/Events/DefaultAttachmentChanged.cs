/*
 * Tells listeners which parent each workspace object should now take as its default attachment.
 * Listeners are combined into one multicast delegate, and Invoke casts the payload to Arguments
 * and calls them in the order they were added.
 */
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using System.Collections.Generic;


namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// This event is raised when the default attachments for workspace objects loaded
    /// from Workspace file need to be changed.
    /// </summary>
    public class DefaultAttachmentChanged : IEvent
    {
        public delegate void Delegate(object sender, Arguments args);

        private Delegate m_MethodPointers;

        /// <summary>
        /// No exception is caught here: a payload of another type throws InvalidCastException to
        /// the publisher before any listener runs.
        /// </summary>
        public void Invoke(object sender, IEventArgument arguments)
        {
            if (m_MethodPointers != null)
                m_MethodPointers(sender, (Arguments)arguments);
        }

        /// <summary>
        /// A delegate of the wrong type throws InvalidCastException to the caller rather than being
        /// ignored.
        /// </summary>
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
        /// Provides the arguments to the event. The new default attachment for the parent.
        /// </summary>
        public class Arguments : IEventArgument
        {
            private Values m_Values;
            public Arguments(Values values)
            {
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

            public class Values
            {
                /// <summary>
                /// Keyed by child and valued by its new default parent; each child maps to one
                /// parent, while one parent may appear for many children.
                /// </summary>
                IDictionary<IWorkspaceObject, IWorkspaceObject> m_ChildToParent;

                public Values(IDictionary<IWorkspaceObject, IWorkspaceObject> childToParent)
                {
                    // The dictionary must be non-null; it is stored by reference, so later changes
                    // the publisher makes to it are visible to listeners.
                    Precondition.ArgumentNotNull(childToParent, "childToParent");
                    
                    m_ChildToParent = childToParent;
                }

                public IDictionary<IWorkspaceObject, IWorkspaceObject> ChildToParent
                {
                    get { return m_ChildToParent; }
                }
            }
        }
    }
}
