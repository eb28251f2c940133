using System;
using System.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.SCORM.Events
{
    /// <summary>
    /// Action which occurs when SCORM 2004 publish function is called.
    /// </summary>
    public class PublishSCORM : IEvent
    {
        #region Fields
        /// <summary>
        /// Delegate of this event type.
        /// </summary>
        public delegate void Delegate(object sender, Arguments arguments);

        #region m_MethodPointers
        /// <summary>
        /// Registers all the methods listening for event.
        /// </summary>
        private Delegate m_MethodPointers;
        #endregion

        #endregion

        #region Overridden Methods - IEvent Members

        /// <summary>
        /// Invokes this event, executing each listening methods with the specified arguments.
        /// </summary>
        /// <param name="sender">The method call requester.</param>
        /// <param name="arguments">The arguments type and values.</param>
        public void Invoke(object sender, IEventArgument arguments)
        {
            // A wrong argument type, or an InvalidCastException thrown inside a listener, is
            // logged to Trace and rethrown.
            try
            {
                if (m_MethodPointers != null)
                {
                    // The cast requires PublishSCORM.Arguments; passing PublishingSCORM.Arguments
                    // throws.
                    m_MethodPointers(sender, (Arguments)arguments);
                }
            }
            catch (InvalidCastException e)
            {
                Trace.WriteLine("Casting Exception: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Registers a method to listen for this event.
        /// </summary>
        /// <param name="delegateObject">The method delegate to add as a listener.</param>
        public void AddListener(System.Delegate delegateObject)
        {
            try
            {
                // Only this class's Delegate type is accepted. Adding the same delegate twice
                // makes it run twice on each Invoke.
                m_MethodPointers += (Delegate)delegateObject;
            }
            catch (InvalidCastException e)
            {
                Trace.WriteLine("Casting Exception: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Unregisters a method from listening to this event.
        /// </summary>
        /// <param name="delegateObject">The method delegate to remove as a listener.</param>
        public void RemoveListener(System.Delegate delegateObject)
        {
            try
            {
                // Removing from an empty list does nothing, and a delegate that was never added
                // leaves the list unchanged.
                if (m_MethodPointers != null)
                {
                    m_MethodPointers -= (Delegate)delegateObject;
                }
            }
            catch (InvalidCastException e)
            {
                Trace.WriteLine("Casting Exception: " + e.Message);
                throw;
            }
        }
        #endregion

        #region Arguments Class
        /// <summary>
        /// Defines the arguments which this event will pass.
        /// </summary>
        public class Arguments : IEventArgument
        {
            private Values m_Values;

            /// <summary>
            /// Initializes an instance of the Arguments class.
            /// </summary>
            /// <param name="values">Arguments to pass with the event.</param>
            public Arguments(Values values)
            {
                // Null values are accepted as given.
                m_Values = values;
            }

            /// <summary>
            /// Gets the Arguments object given this instance.
            /// </summary>
            object IEventArgument.ValueObject
            {
                get { return ValueObject; }
            }

            /// <summary>
            /// Gets the Arguments object given this instance.
            /// </summary>
            public Values ValueObject
            {
                get { return m_Values; }
            }

            #region Values Class
            /// <summary>
            /// Defines an argument with the values to pass with the specified event objects.
            /// </summary>
            public class Values
            {
                #region Fields
                /// <summary>
                /// Gets the PackageVersion of the SCORM object.
                /// </summary>
                private PackageVersion m_PackageVersion;
				/// <summary>
				/// Gets the PackageVersion of the SCORM object.
				/// </summary>
				public PackageVersion PackageVersion
				{
					get { return m_PackageVersion; }
				}
                /// <summary>
                /// Gets the KnowledgeObjectPath of the SCORM object.
                /// </summary>
                private string m_KnowledgeObjectFilePath = string.Empty;
				/// <summary>
				/// Gets the KnowledgeObjectPath of the SCORM object.
				/// </summary>
				public string KnowledgeObjectPath
				{
					get { return m_KnowledgeObjectFilePath; }
				}

                /// <summary>
                /// Gets the ConfigurationName of the SCORM object.
                /// </summary>
                private string m_ConfigurationName = string.Empty;

				/// <summary>
				/// Gets the ConfigurationName of the SCORM object.
				/// </summary>
				public string ConfigurationName
				{
					get { return m_ConfigurationName; }
				}
				#endregion

                #region Methods
                /// <summary>
                /// Initializes an instance of the Values class.
                /// </summary>
                /// <param name="packageVersion">The packaged version of this object.</param>
                /// <param name="knowledgeObjectFilePath">The file path of this knowledge object.</param>
                /// <param name="configurationName">The name of the configuration being run as a SCORM object.</param>
                public Values(PackageVersion packageVersion, string knowledgeObjectFilePath, string configurationName)
                {
                    // These messages name PublishingSCORM although they come from PublishSCORM. A
                    // null path must stop at the first check, before Equals is called on it.
                    Precondition.Check(knowledgeObjectFilePath != null, "PublishingSCORM: The input knowledgeObjectPath is null");
                    Precondition.Check(knowledgeObjectFilePath.Equals(string.Empty) != true, "PublishingSCORM: The input knowledgeObjectPath is an empty string");
                    Precondition.Check(configurationName != null, "PublishingSCORM: The input configurationName is null");
                    Precondition.Check(configurationName.Equals(string.Empty) != true, "PublishingSCORM: The input configurationName is an empty string");

                    m_PackageVersion = packageVersion;
                    m_KnowledgeObjectFilePath = knowledgeObjectFilePath;
                    m_ConfigurationName = configurationName;
                }
                #endregion
            }
            #endregion
        }
        #endregion
    }
}
