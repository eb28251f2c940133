namespace RallaLia.PKM.Animation.Events
{
    using System;
    using RallaLia.PKM.Events;

    #region LoadAnimation
    /// <summary>
    /// This event is generated from ExplorerConfigurationController. The intent is to load all the animations associated with that particular configuration
    /// that is identified by the second parameter configurationID. Following actions are performed -
    /// 1. AnimationManager receives this event in HandlerLoadAnimation and calls the load function of AnimationManager to load all the animations for the 
    /// particular configuration.
    /// 2. AnimationManager returns the system and other animations.
    /// 3. AnimationManager creates system animations in environment editor and returns the reference of the default(AvailableAnimation).
    /// 4. Activate the propertygrid container
    /// 5. Add system animation to the viewport
    /// </summary>
    public class LoadAnimation : IEvent
    {
        #region Delegate
        /// <summary>
        /// Listeners must use exactly this signature, because AddListener casts to it.
        /// </summary>
        public delegate void Delegate(Object sender, Arguments arguments);
        #endregion

        #region Member Variables
        Delegate m_MethodPointers;
        #endregion

        #region IEvent Members
        /// <summary>
        /// Does nothing with no listeners. Wrongly typed arguments throw InvalidCastException
        /// before any handler runs.
        /// </summary>
        public void Invoke(object sender, IEventArgument arguments)
        {
            try
            {
                // The delegate is null whenever no listener is registered.
                if (null != m_MethodPointers)
                {
                    m_MethodPointers(sender, (Arguments)arguments);
                }
            }
            catch (InvalidCastException)
            {
                throw;
            }
        }

        /// <summary>
        /// A delegate of another type throws InvalidCastException. A duplicate registration is
        /// invoked once for each time it was added.
        /// </summary>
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

        /// <summary>
        /// Removing a delegate that was never added has no effect.
        /// </summary>
        public void RemoveListener(System.Delegate delegateObject)
        {
            try
            {
                if (null != m_MethodPointers)
                {
                    m_MethodPointers -= (Delegate)delegateObject;
                }
            }
            catch (InvalidCastException)
            {
                throw;
            }
        }
        #endregion

        #region Arguments
        public class Arguments : IEventArgument
        {
            #region Member Variables
            private Values m_Values;
            #endregion

            #region Constructor
            /// <summary>
            /// There is no null check, so ValueObject can be null for listeners.
            /// </summary>
            public Arguments(Values values)
            {
                m_Values = values;
            }
            #endregion

            #region IEventArgument Members
            object IEventArgument.ValueObject
            {
                get { return ValueObject; }
            }
            #endregion

            #region Value Object
            public Values ValueObject
            {
                get { return m_Values; }
            }
            #endregion

            #region Values
            public class Values
            {
                #region Member Variables
                private String m_AnimationID;
                private String m_ConfigurationID;
                #endregion

                #region Properties
                public String AnimationID
                {
                    get { return m_AnimationID; }
                }

                // This configuration's animations have to be loaded in the viewport
                public String ConfigurationID
                {
                    get { return m_ConfigurationID; }
                }
                #endregion

                #region Public Methods
                /// <summary>
                /// Neither ID is validated, so null or empty strings pass through unchanged.
                /// </summary>
                public Values(String animationID, String configurationID)
                {
                    m_AnimationID = animationID;
                    m_ConfigurationID = configurationID;
                }
                #endregion
            }
            #endregion
        }
        #endregion
    }
    #endregion
}
