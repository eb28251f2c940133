/*
 * Passes the details of a published configuration to subscribed handlers. AddListener and
 * RemoveListener combine handlers of the nested Delegate type into one multicast field, and Invoke
 * calls them all with the sender and a typed Arguments object. Arguments wraps a Values record
 * fixed at construction: configuration name, knowledge object filename, output format, destination
 * and a preview flag. Unlike ActivateProduct, nothing is traced here, so a wrong delegate or
 * argument type throws straight to the caller.
 */
using System;
using RallaLia.PKM.JulietApplication.Publishing;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.JulietApplication.Events
{
	/// <summary>
	/// Defines a publishing event. This event is posted after an the contents of a project 
	/// have been published to a disk file.
	/// </summary>
	public class ConfigurationPublished : IEvent
	{
		public delegate void Delegate(object sender, Arguments arguments);
		private Delegate m_MethodPointers;

		#region IEvent Members

		public void Invoke(object sender, IEventArgument arguments)
		{
			if (m_MethodPointers != null)
			{
				// Casting through object lets any IEventArgument reach the delegate's typed
				// parameter; an argument of another event's type throws InvalidCastException
				// before any listener runs.
				m_MethodPointers(sender, (Arguments)(object)arguments);
			}
		}

		public void AddListener(System.Delegate delegateObject)
		{
			// Only this class's Delegate type is accepted; adding a handler twice makes it run
			// twice per Invoke.
			m_MethodPointers += (Delegate)delegateObject;
		}

		public void RemoveListener(System.Delegate delegateObject)
		{
			// The null test skips removal when nothing is subscribed; removing a handler that was
			// never added leaves the list as it is.
			if (m_MethodPointers != null)
			{
				m_MethodPointers -= (Delegate)delegateObject;
			}
		}
		#endregion

		#region Arguments Class
		/// <summary>
		/// Arguments class for ConfigurationPublished event objects. 
		/// </summary>
        public class Arguments : IEventArgument
		{
			#region Values Class
            public class Values
			{
				#region Attributes

				#region m_Preview
				private bool m_Preview;
                #endregion

                #region m_ConfigurationName
                private string m_ConfigurationName;
				#endregion

				#region m_KnowledgeObjectFilename
				private string m_KnowledgeObjectFilename;
				#endregion

				#region m_OutputFormat
                private OutputFormat m_OutputFormat;
				#endregion

				#region m_Destination
				/// <summary>
				/// The empty-string initializer is replaced in the constructor, which requires a
				/// non-null, non-empty destination.
				/// </summary>
				private string m_Destination = string.Empty;
				#endregion
				#endregion

				#region Constructor

				/// <summary>
				/// The three strings must each be non-null and non-empty, checked in parameter
				/// order through Precondition.Check; the output format and preview flag are stored
				/// without any check.
				/// </summary>
				public Values(string configurationName, string knowledgeObjectFilename, OutputFormat outputFormat, string destination, bool previewConfiguration)
				{
					Precondition.Check(configurationName != null, "configurationName can't be null.");
					Precondition.Check(configurationName != string.Empty, "configurationName can't be empty.");
					Precondition.Check(knowledgeObjectFilename != null, "knowledgeObjectFilename can't be null.");
					Precondition.Check(knowledgeObjectFilename != string.Empty, "knowledgeObjectFilename can't be empty.");
					Precondition.Check(destination != null, "Output destination can't be null.");
					Precondition.Check(destination != string.Empty, "Output destination cannot be empty.");
					m_ConfigurationName = configurationName;
					m_KnowledgeObjectFilename = knowledgeObjectFilename;
					m_OutputFormat = outputFormat;
					m_Destination = destination;
					m_Preview = previewConfiguration;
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

                public OutputFormat OutputFormat
				{
					get
					{
						return m_OutputFormat;
					}
				}
				
				/// <summary>
				/// Returns the destination constructor argument; the property name differs from the
				/// parameter name.
				/// </summary>
				public string DestinationFile
				{
					get
					{
						return m_Destination;
					}
				}
				
				public bool PreviewConfiguration
				{
					get
					{
						return m_Preview;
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
			/// values is stored without a null check, so ValueObject may return null.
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
