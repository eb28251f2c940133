/*
 * Broadcasts a show-or-hide request for a set of hierarchy nodes to registered listeners held in
 * one multicast delegate. Invoke casts the argument to the nested Arguments type and runs each
 * listener in registration order. Values carries the node collection and the target visibility
 * flag.
 */
using System;


using RallaLia.PKM.Events;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Framework.Events
{
    public class ChangeNodesVisibility : IEvent
    {
        public void Invoke(object sender, IEventArgument arguments)
        {
            try
            {
                // If a listener throws, the listeners registered after it do not run, because a
                // multicast delegate stops at the first exception, and that exception propagates
                // to the caller.
                if (m_MethodPointers != null) m_MethodPointers(sender, (ChangeNodesVisibility.Arguments)arguments);
            }
            catch (System.InvalidCastException) { throw; }
        }

        #region RegisterMethod

        public void AddListener(System.Delegate delegateObject)
        {
            try { m_MethodPointers = (ChangeNodesVisibility.Delegate)System.Delegate.Combine(m_MethodPointers, delegateObject); }
            catch (System.InvalidCastException) { throw; }
        }

        public void RemoveListener(System.Delegate delegateObject)
        {
            // The null test skips Delegate.Remove when nothing is registered. Removing a listener
            // that is not in the list leaves the list unchanged.
            try { if (m_MethodPointers != null) m_MethodPointers = (ChangeNodesVisibility.Delegate)System.Delegate.Remove(m_MethodPointers, delegateObject); }
            catch (System.InvalidCastException) { throw; }
        }

        #endregion

        //Need something to hold the multiple delegates
        public delegate void Delegate(object sender, Arguments arguments);
        private ChangeNodesVisibility.Delegate m_MethodPointers;

        //need a class to hold values
        public class Arguments : IEventArgument
        {
            //Constructor
            public Arguments(Values values) { m_Values = values; }

            object IEventArgument.ValueObject { get { return ValueObject; } }

            public Values ValueObject { get { return m_Values; } }

            private Values m_Values;

            public class Values
            {
                public Values(IHierarchyNodeCollection nodes, bool visibility)
	            {
                    // The node collection is not checked, so a null collection is stored and
                    // handed to listeners as given.
                    m_Nodes = nodes;
                    m_Visibility = visibility;
	            }

                private bool m_Visibility;
                public bool Visibility
                {
                    get { return m_Visibility; }
                }

                private IHierarchyNodeCollection m_Nodes;
                public IHierarchyNodeCollection Nodes
                {
                    get { return m_Nodes; }
                }
            }
        }
    }
}
