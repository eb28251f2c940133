/*
 * Event object that announces a keyframe together with its time and the identifiers of the
 * animation and configuration it belongs to. Listeners are combined into one multicast delegate of
 * the nested Delegate type. Invoke casts its argument to the nested Arguments before calling each
 * listener in registration order. Values stores all five fields from a single constructor and
 * exposes them read-only.
 */
namespace RallaLia.PKM.Animation.Events
{
    using System;
    using RallaLia.PKM.Events;
    using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;

    public class LoadingKeyFrame : IEvent
    {
        #region Delegate
        public delegate void Delegate(Object sender, Arguments arguments);
        #endregion

        #region Member Variables
        Delegate m_MethodPointers;
        #endregion

        #region IEvent Members
        public void Invoke(object sender, IEventArgument arguments)
        {
            try
            {
                if (null != m_MethodPointers)
                {
                    // A null field means no listeners were ever added, or all were removed; in
                    // that case the call is skipped.
                    m_MethodPointers(sender, (Arguments)arguments);
                }
            }
            catch (InvalidCastException)
            {
                throw;
            }
        }

        public void AddListener(System.Delegate delegateObject)
        {
            try
            {
                // Combining onto a null field just yields the added delegate, so the first
                // AddListener needs no special case.
                m_MethodPointers += (Delegate)delegateObject;
            }
            catch (InvalidCastException)
            {
                throw;
            }
        }

        public void RemoveListener(System.Delegate delegateObject)
        {
            try
            {
                if (null != m_MethodPointers)
                {
                    // If the removed delegate was the only one, the field returns to null.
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
            public Arguments(Values values)
            {
                // Values is stored unchecked; a null reaches listeners as ValueObject.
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
                private KeyFrame m_KeyFrameBeingLoaded;
                /// <summary>
                /// The time is a separate field, stored as given and not derived from the KeyFrame.
                /// </summary>
                private TimeSpan m_KeyFrameTime;

                /// <summary>
                /// The three strings are stored as given; none is checked for null or empty.
                /// </summary>
                private string m_AnimationID;
                private string m_AnimationName;
                private string m_ConfigurationID;
                #endregion

                #region Properties
                public KeyFrame KeyFrameBeingLoaded
                {
                    get { return m_KeyFrameBeingLoaded; }
                }

                public TimeSpan KeyFrameTime
                {
                    get { return m_KeyFrameTime; }
                }

                public string AnimationID
                {
                    get { return m_AnimationID; }
                }

                public string AnimationName
                {
                    get { return m_AnimationName; }
                }

                public string ConfigurationID
                {
                    get { return m_ConfigurationID; }
                }
                #endregion

                #region Public Methods
                /// <summary>
                /// Three string parameters follow each other, animationID, then animationName, then
                /// configurationID, so a swapped pair at a call site still compiles.
                /// </summary>
                public Values(KeyFrame keyFrameBeingLoaded, TimeSpan keyFrameTime, string animationID, string animationName, string configurationID)
                {
                    // Every field is set only here and the class has no setters, so a Values never
                    // changes after it is built.
                    this.m_KeyFrameBeingLoaded = keyFrameBeingLoaded;
                    m_KeyFrameTime = keyFrameTime;

                    m_AnimationID = animationID;
                    m_AnimationName = animationName;
                    m_ConfigurationID = configurationID;
                }
                #endregion
            }
            #endregion
        }
        #endregion
    }
}
