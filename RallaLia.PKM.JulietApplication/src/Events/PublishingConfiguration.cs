/*
 * Passes a configuration name and a knowledge object filename to subscribed handlers. AddListener
 * and RemoveListener combine handlers of the nested Delegate type into one multicast field, and
 * Invoke casts the generic argument to Arguments before calling each of them. Both the Values
 * record and the Arguments wrapper check their inputs when they are built, and nothing changes
 * them afterwards.
 */
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.JulietApplication.Events
{
	public class PublishingConfiguration : IEvent
	{
		public delegate void Delegate(object sender, Arguments arguments);
		private Delegate m_MethodPointers;

		#region IEvent Members

		public void Invoke(object sender, IEventArgument arguments)
		{
			if (m_MethodPointers != null)
			{
				// An argument of another event's type throws InvalidCastException before any
				// listener runs; an exception from one listener stops the rest.
				m_MethodPointers(sender, (Arguments)(object)arguments);
			}
		}

		public void AddListener(System.Delegate delegateObject)
		{
			// Adding the same handler twice makes Invoke call it twice.
			m_MethodPointers += (Delegate)delegateObject;
		}

		public void RemoveListener(System.Delegate delegateObject)
		{
			// Removing a handler that was never added leaves the list unchanged; removing the last
			// one sets the field back to null.
			if (m_MethodPointers != null)
			{
				m_MethodPointers -= (Delegate)delegateObject;
			}
		}
		#endregion

        #region Arguments Class
        /// <summary>
        /// Arguments class for PublishingConfiguration event objects. 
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

                /// <summary>
                /// Both strings must be non-null and non-empty. A null string fails the first check
                /// of its pair, and an empty one fails the second.
                /// </summary>
                public Values(string configurationName, string knowledgeObjectFilename)
                {
                    Precondition.Check(configurationName != null, "configurationName can't be null.");
                    Precondition.Check(configurationName != string.Empty, "configurationName can't be empty.");
                    Precondition.Check(knowledgeObjectFilename != null, "knowledgeObjectFilename can't be null.");
                    Precondition.Check(knowledgeObjectFilename != string.Empty, "knowledgeObjectFilename can't be empty.");


                    m_ConfigurationName = configurationName;
                    m_KnowledgeObjectFilename = knowledgeObjectFilename;
                }
                #endregion

                #region Public Properties
                public string ConfigurationName
                {
                    get
                    {
                        return m_ConfigurationName;
                    }
                }

                public string KnowledgeObjectFilename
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
            private Values m_Values;                // The values object
            #endregion

            #region Constructors
            public Arguments(Values values)
            {
                // A null Values is checked for through Precondition.Check before it is stored.
                Precondition.Check(values != null, "values can't be null.");
                m_Values = values;
            }
            #endregion

            #region IEventArguments Members

            /// <summary>
            /// Returns the same object as ValueObject, typed as object for generic event code.
            /// </summary>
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
