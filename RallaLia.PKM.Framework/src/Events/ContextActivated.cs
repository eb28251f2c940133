#region Directives
using System;
using RallaLia.PKM.Events;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
#endregion

namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// Event indicating that the knowledge object context is activated.
    /// </summary>
    /// <remarks>
    /// <p>The <see cref="ContextActivated"/> event carries the event arguments 
    /// of <see cref="ContextActivated.Arguments"/> type.
    /// </p>
    /// </remarks>
    [Serializable]
    public class ContextActivated : IEvent
    {
        #region IEvent Implementation

        #region Invoke

        /// <summary>
        /// A wrong argument type is rethrown. With no listeners the call does nothing, even for
        /// arguments of the wrong type, because the cast is never reached.
        /// </summary>
        public void Invoke(object sender, IEventArgument arguments)
        {
            try
            {
                if (m_MethodPointers != null)
                    m_MethodPointers(sender, (Arguments)arguments);
            }
            catch (System.InvalidCastException)
            {
                throw;
            }
        }

        #endregion
        
        #region AddListener
        
        /// <summary>
        /// Delegates of another type throw instead of being dropped.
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
        /// Removing a delegate that is absent is a no-op.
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
        #endregion

        #region Delegate and Arguments
        #region Delegate
        /// <summary>
        /// See <see cref="Framework.Events.ContextActivated"/>
        /// </summary>
        public delegate void Delegate(Object sender, Arguments arguments);
        
        #endregion
        
        #region Arguments
        
        /// <summary>
        /// Class <see cref="IEventArgument"/>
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
                // The values reference is stored without a null check.
                m_Values = values;
            }
            #endregion
            
            #region Interface Implementation
            
            #region Get Event Values
            
            /// <summary>
            /// Workaround for Explicit interface implementation.
            /// </summary>
            object IEventArgument.ValueObject { get { return ValueObject; } }
            
            public Values ValueObject { get { return m_Values; } }
            #endregion
            #endregion
            
            #region Values
            
            /// <summary>
            /// This carries both sides of the switch, so a listener can undo anything tied to the
            /// old context before setting up the new one.
            /// </summary>
            public class Values
            {
                
                #region References
                
                /// <summary>
                /// Gets a reference to the knowledge object context that is newly activated.
                /// </summary>
                public IKnowledgeObjectContext NewContext
                {
                    get { return m_NewContext; }
                }
                
                /// <summary>
                /// Gets a reference to the knowledge object context that is deactivated.
                /// </summary>
                public IKnowledgeObjectContext OldContext
                {
                    get { return m_OldContext; }
                }
                #endregion
                
                #region Constructors
                /// <summary>
                /// Class Constructor
                /// </summary>
                /// <param name="newContext">
                /// <see cref="IKnowledgeObjectContext"/> that has been activated.
                /// </param>
                /// <param name="oldContext">
                /// <see cref="IKnowledgeObjectContext"/> that has been deactivated.
                /// </param>
                public Values(IKnowledgeObjectContext newContext, IKnowledgeObjectContext oldContext)
                {
                    // Neither context is checked, so either one may be null. For example,
                    // OldContext can be null on the first activation if the raiser passes none.
                    // Listeners should test both before use.
                    m_NewContext = newContext;
                    m_OldContext = oldContext;
                }
                #endregion
                
                #region Private Fields
                private IKnowledgeObjectContext m_NewContext = default(IKnowledgeObjectContext);
                private IKnowledgeObjectContext m_OldContext = default(IKnowledgeObjectContext);
                #endregion
            }

            #endregion

            #region Private Fields

            Values m_Values = null;

            #endregion
        }
        #endregion
        #endregion

        #region Private Fields
        Delegate m_MethodPointers = null;
        #endregion
    }
}
