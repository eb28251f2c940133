/*
 * Passes a configuration name and a knowledge object filename to subscribed handlers, using the
 * same listener mechanics as the other events here. AddListener and RemoveListener combine
 * handlers of the nested Delegate type into one multicast field, and Invoke casts the generic
 * argument to this class's Arguments and calls them in turn. Values validates each string with a
 * single combined check and exposes both under names that begin with Publishing. Arguments stores
 * its Values without a null check.
 */
using System;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.JulietApplication.Events
{
    public class PublishingHtml : IEvent
    {
        public delegate void Delegate(object sender, Arguments arguments);
        private Delegate m_MethodPointers;

        #region IEvent Members

        public void Invoke(object sender, IEventArgument arguments)
        {
            if (m_MethodPointers != null)
            {
                // The cast needs this class's own Arguments; PublishingScorm.Arguments has the
                // same shape but is a different type, so it throws InvalidCastException.
                m_MethodPointers(sender, (Arguments)(object)arguments);
            }
        }

        public void AddListener(System.Delegate delegateObject)
        {
            // Only this class's Delegate type is accepted; combining the same handler twice makes
            // it run twice.
            m_MethodPointers += (Delegate)delegateObject;
        }

        public void RemoveListener(System.Delegate delegateObject)
        {
            if (m_MethodPointers != null)
            {
                // -= drops the last matching registration; a handler that was never added leaves
                // the list as it is.
                m_MethodPointers -= (Delegate)delegateObject;
            }
        }
        #endregion

        #region Arguments Class
        /// <summary>
        /// Arguments class for PublishingHtml event objects. 
        /// </summary>
        public class Arguments : IEventArgument
        {
            #region Values Class
            public class Values
            {
                #region Attributes
                #region m_ConfigurationName
                private string m_ConfigurationName;
                #endregion

                #region m_KnowledgeObjectFilename
                private string m_KnowledgeObjectFilename;
                #endregion
                #endregion

                #region Constructor
                public Values(string configurationName, string knowledgeObjectFilename)
                {
                    // One condition covers both cases: null fails the left operand and the empty
                    // string fails the right one.
                    Precondition.Check((configurationName != null) && (configurationName != string.Empty), "Configuration name cannot be an exmpty string or null.");
                    Precondition.Check((knowledgeObjectFilename != null) && (knowledgeObjectFilename != string.Empty), "Knowledge Object filename cannot be an exmpty string or null.");
                    m_ConfigurationName = configurationName;
                    m_KnowledgeObjectFilename = knowledgeObjectFilename;
                }
                #endregion

                #region Public Properties
                /// <summary>
                /// Exposes the configuration name under a Publishing-prefixed name, not as
                /// ConfigurationName like the other publishing events.
                /// </summary>
                public string PublishingConfigurationName
                {
                    get
                    {
                        return m_ConfigurationName;
                    }
                }

                public string PublishingKnowledgeObjectFilename
                {
                    get
                    {
                        return m_KnowledgeObjectFilename;
                    }
                }
                #endregion
            }
            #endregion

            #region Attributes
            private Values m_Values;
            #endregion

            #region Constructors
            /// <summary>
            /// No null check on values, so ValueObject can return null.
            /// </summary>
            public Arguments(Values values)
            {
                m_Values = values;
            }
            #endregion

            #region IEventArguments Members
            object IEventArgument.ValueObject
            {
                get
                {
                    return ValueObject;
                }
            }

            public Values ValueObject
            {
                get
                {
                    return m_Values;
                }
            }
            #endregion
        }
        #endregion
    }
}
