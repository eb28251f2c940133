/*
 * Extends the preview request with the ID of the task to start from, and is visible only inside
 * this assembly. Its Arguments and Values derive from those of PreviewConfiguration, so the
 * configuration name and filename are read through the inherited members, while this event's
 * handlers can also read StartingTaskID. Listeners are combined into one multicast field and
 * called by Invoke in the order they were added.
 */
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.JulietApplication.Events
{
    internal class PreviewTask : IEvent
    {
		public delegate void Delegate(object sender, Arguments arguments);
		private Delegate m_MethodPointers;

        #region Arguments Class
        public class Arguments : Events.PreviewConfiguration.Arguments
        {
            #region Values Class
            /// <summary>
            /// The new modifier hides the base Values name, so inside this Arguments "Values" means
            /// the extended record.
            /// </summary>
            new public class Values : PreviewConfiguration.Arguments.Values
            {
                #region m_StartingTaskID
                private string m_StartingTaskID;       // The ID of the starting task
                public string StartingTaskID
                {
                    get { return m_StartingTaskID; }
                }
                #endregion

                public Values
                    ( string configurationName
					, string knowledgeObjectFilename
                    , string startingTaskID
                    ) : base(configurationName, knowledgeObjectFilename)
                {
                    // Only the starting task ID is validated here; the inherited name and filename
                    // go to the base constructor unchecked.
                    Precondition.ArgumentNotNull(startingTaskID, "startingTaskID");
                    Precondition.ArgumentNotEmpty(startingTaskID, "startingTaskID");

                    m_StartingTaskID = startingTaskID;
                }
            }
            #endregion

            #region ValueObject
            /// <summary>
            /// Holds the same object the base class stored, typed as the derived Values so
            /// StartingTaskID is reachable without a cast.
            /// </summary>
            private Values m_Values;
            /// <summary>
            /// Hides the base property; code holding a PreviewConfiguration.Arguments reference
            /// still gets this object, but typed as the base Values.
            /// </summary>
            public new Values ValueObject
            {
                get
                {
                    return m_Values;
                }
            }
            #endregion

            #region Constructors
            public Arguments
                ( Arguments.Values values
                ) : base(values)
            {
                m_Values = values;
            }
            #endregion
        }
        #endregion

        #region IEvent Members

        public void Invoke (object sender, IEventArgument arguments)
        {
            if (m_MethodPointers != null)
            {
                // The argument must be this nested Arguments; a plain
                // PreviewConfiguration.Arguments fails the cast and throws InvalidCastException.
                m_MethodPointers (sender, (Arguments) (object) arguments);
            }
        }

        public void AddListener (System.Delegate delegateObject)
        {
            m_MethodPointers += (Delegate) delegateObject;
        }

        public void RemoveListener (System.Delegate delegateObject)
        {
            if (m_MethodPointers != null)
            {
                m_MethodPointers -= (Delegate) delegateObject;
            }
        }
        #endregion
    }
}
