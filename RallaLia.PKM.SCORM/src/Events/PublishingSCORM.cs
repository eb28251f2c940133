using System;
using System.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.SCORM.Events
{
    /// <summary>
    /// Action which occurs when SCORM 2004 test function is called.
    /// This will be the only action which occurs if Content creation is enabled in viewable mode.
    /// </summary>
    public class PublishingSCORM : IEvent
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
            // The catch covers the Arguments cast and any InvalidCastException thrown inside a
            // listener. It is logged to Trace and rethrown unchanged.
            try
            {
                // With no listeners the call does nothing, and the argument cast is never tried.
                if (m_MethodPointers != null)
                {
                    // The cast requires a PublishingSCORM.Arguments instance.
                    // PublishSCORM.Arguments is a different type and fails here.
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
                // The cast requires this event's own Delegate type. A delegate with a matching
                // signature but another type throws, and the listener list is left unchanged.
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
                // Removing from an empty list does nothing, and the cast is skipped; removing a
                // delegate that was never added also leaves the list unchanged.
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
        /// Defines the arguments which this Event will pass.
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
                // The values may be null; nothing here checks them.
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

				/// <summary>
				/// Defines the path to save the new SCORM package.
				/// </summary>
				private string m_OutputLocation = string.Empty;

				/// <summary>
				/// Gets the path the new SCORM package is being saved to.
				/// </summary>
				public string OutputLocation
				{
					get { return m_OutputLocation; }
				}
				#endregion

                #region Methods
                /// <summary>
                /// Initializes an instance of the Values class.
                /// </summary>
                /// <param name="packageVersion">The package version of this object.</param>
                /// <param name="knowledgeObjectFilePath">The file path of this knowledge object.</param>
                /// <param name="configurationName">The name of the configuration being run as a SCORM object.</param>
                /// <param name="outputLocation">The path to save out the SCORM package file.</param>
                public Values(PackageVersion packageVersion, string knowledgeObjectFilePath, string configurationName, string outputLocation)
                {
                    // Null and empty are checked separately. With a null path the first check must
                    // stop the constructor, or the Equals call below throws a
                    // NullReferenceException.
                    Precondition.Check(knowledgeObjectFilePath != null, "PublishingSCORM: The input knowledgeObjectPath is null");
                    Precondition.Check(knowledgeObjectFilePath.Equals(string.Empty) != true, "PublishingSCORM: The input knowledgeObjectPath is an empty string");
                    Precondition.Check(configurationName != null, "PublishingSCORM: The input configurationName is null");
                    Precondition.Check(configurationName.Equals(string.Empty) != true, "PublishingSCORM: The input configurationName is an empty string");
					// Unlike PublishSCORM.Values, this event also carries the target package path,
					// which must be non-empty.
					Precondition.Check(outputLocation != null, "PublishingSCORM: The input outputLocation is null");
					Precondition.Check(outputLocation.Equals(string.Empty) != true, "PublishingSCORM: The input outputLocation is an empty string");

                    m_PackageVersion = packageVersion;
                    m_KnowledgeObjectFilePath = knowledgeObjectFilePath;
                    m_ConfigurationName = configurationName;
                    m_OutputLocation = outputLocation;
                }
                #endregion
            }
            #endregion
        }
        #endregion
    }
}
