using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using System;


namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// Fired when a Node in the hierarchy is clicked. The event is fired
    /// only for cricks that are not on the expand/collpase icons and are clicks
    /// on the node itself.
    /// </summary>
    public class HierarchyNodeClicked : IEvent
    {
        /// <summary>
        /// Listeners must be exactly this delegate type; AddListener throws InvalidCastException
        /// otherwise.
        /// </summary>
        public delegate void Delegate(object sender, Arguments arguments);
        private Delegate m_MethodPointers;


        /// <summary>
        /// A wrong argument type throws InvalidCastException only when at least one listener is
        /// subscribed.
        /// </summary>
        public void Invoke(object sender, IEventArgument arguments)
        {
            try
            {
                //Invoke all the methods registered with the delegator
                if (m_MethodPointers != null)
                    m_MethodPointers(sender, (Arguments)arguments);
            }
            catch (InvalidCastException)
            {
                //Generate the invalid cast exception and allow the invoker to
                //catch the exception and clean up as required.
                throw;
            }
        }

        public void AddListener(System.Delegate delegateObject)
        {
            try
            {
                m_MethodPointers += (Delegate)delegateObject;
            }
            catch (InvalidCastException)
            {
                throw;
            }
        }

        #region IEvent Members

        /// <summary>
        /// Removing a handler that was not added has no effect; removing the last one sets the
        /// field to null.
        /// </summary>
        public void RemoveListener(System.Delegate delegateObject)
        {
            try
            {
                if (m_MethodPointers != null)
                    m_MethodPointers -= (Delegate)delegateObject;
            }
            catch (InvalidCastException)
            {
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Argument for the event. This wrapper provides the Values object that embeds data
        /// that the event needs to communicate to the subscribers.
        /// </summary>
        public class Arguments : IEventArgument
        {
            private readonly Values m_Values;
            public Arguments(Values values)
            {
                // Values is not null-checked here, although Values itself rejects a null node.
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
            /// The Values object for NodeClicked events.
            /// </summary>
            public class Values
            {
                private readonly IHierarchyNode m_Node;
                public IHierarchyNode Node
                {
                    get
                    {
                        return m_Node;
                    }
                }

                public Values(IHierarchyNode node)
                {
                    // A null node is rejected, so Node is never null for listeners.
                    Precondition.Check(node != null, "Node");
                    m_Node = node;
                }
            }
        }
    }
}
