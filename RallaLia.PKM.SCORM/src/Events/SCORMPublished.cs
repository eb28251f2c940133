using System;
using System.Diagnostics;


namespace RallaLia.PKM.SCORM.Events
{
	/// <summary>
	/// Event raised after a publish attempt ends, whether or not it succeeded; listeners read the
	/// outcome from Arguments.ValueObject.Success.
	/// </summary>
	public class SCORMPublished : RallaLia.PKM.Events.IEvent
	{

		/// <summary>
		/// Listeners run in the order they were added. An argument object of any other
		/// IEventArgument type throws InvalidCastException, which is traced and rethrown to the
		/// caller.
		/// </summary>
		public void Invoke(object sender, RallaLia.PKM.Events.IEventArgument arguments)
		{
			try
			{
				// With no listeners the delegate is null, so raising the event does nothing.
				if (m_MethodPointers != null)
				{
					m_MethodPointers.Invoke(sender, (RallaLia.PKM.SCORM.Events.SCORMPublished.Arguments) arguments);
				}
			}
			catch(InvalidCastException exception)
			{
				Trace.WriteLine("Casting Exception: " + exception.Message);
				throw;
			}

		}


		/// <summary>
		/// Only delegates of type SCORMPublished.Delegate can be added; any other delegate type
		/// fails the cast, is traced and rethrown, and the listener list is left unchanged.
		/// </summary>
		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				m_MethodPointers += (RallaLia.PKM.SCORM.Events.SCORMPublished.Delegate) delegateObject;
			}
			catch(InvalidCastException exception)
			{
				Trace.WriteLine("Casting Exception: " + exception.Message);
				throw;
			}
		}


		/// <summary>
		/// Removing a delegate that was never added, or removing when no listeners exist, leaves
		/// the list unchanged.
		/// </summary>
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					m_MethodPointers -= (RallaLia.PKM.SCORM.Events.SCORMPublished.Delegate) delegateObject;
				}
			}
			catch(InvalidCastException exception)
			{
				Trace.WriteLine("Casting Exception: " + exception.Message);
				throw;
			}
		}

		#region Types of events

		public delegate void Delegate(object sender, Arguments arguments);

		#endregion

		#region Data Members

		private Delegate m_MethodPointers;

		#endregion

		#region Argument Classes

		public class Arguments : RallaLia.PKM.Events.IEventArgument
		{
			#region Public Properties

			public Values ValueObject
			{
				get
				{
					return m_Values;
				}
			}

			/// <summary>
			/// Explicit interface implementation, so code holding only IEventArgument still reaches
			/// the same Values object.
			/// </summary>
			object RallaLia.PKM.Events.IEventArgument.ValueObject 
			{ 
				get
				{
					return ValueObject;
				}
			}

			#endregion

			#region Public Constructor


			/// <summary>
			/// Creates the arguments for the event.
			/// </summary>
			/// <param name="values">
			///		The values describing the published package.
			/// </param>
			public Arguments(Values values)
			{
				m_Values = values;
			}

			#endregion

			#region Data Members

			Values m_Values;

			#endregion

			#region Values Structure for arugment
			/// <summary>
			/// Immutable description of one publish attempt; every value is set once in the
			/// constructor.
			/// </summary>
			public class Values
			{
				private string m_KnowledgeObjectFilePath = string.Empty;

				private string m_ConfigurationName = string.Empty;

				private string m_OutputLocation = string.Empty;

				private PackageVersion m_PackageVersion;

				private bool m_Success;

				/// <summary>
				/// This is the version of SCORM for which the package was published.
				/// </summary>
				public PackageVersion PackageVersion
				{
					get
					{
						return m_PackageVersion;
					}
				}

				/// <summary>
				/// The absolute path on disk to the knowledge object file, that this
				/// publishing event applies to.
				/// For example, 
				///		Event.PublishingSCORM(sender, args).KnowledgeObjectPath --> c:/temp/mko.n3d
				/// </summary>
				public string KnowledgeObjectPath
				{
					get
					{
						return m_KnowledgeObjectFilePath;
					}
				}

				/// <summary>
				/// The configuration name that is being used.
				/// </summary>
				public string ConfigurationName
				{
					get
					{
						return m_ConfigurationName;
					}
				}

				/// <summary>
				/// Where the package will eventually be published.
				/// For example, this might be:  c:\\Test\\test.zip
				/// </summary>
				public string OutputLocation
				{
					get
					{
						return m_OutputLocation;
					}
				}

				/// <summary>
				/// Returns true if the SCORM package was published successfully.
				/// This property should not be used until the SCORMPublished event
				/// has been received.
				/// </summary>
				public bool Success
				{
					get
					{
						return m_Success;
					}
				}


				/// <summary>
				/// The three strings must be non-null and non-empty; each null check runs before
				/// the matching empty check, so Equals is never called on null.
				/// </summary>
				public Values(PackageVersion packageVersion, string knowledgeObjectFilePath, string configurationName, string outputLocation, bool success)
				{
					Diagnostics.Precondition.Check(knowledgeObjectFilePath != null, "PublishingSCORM: The input knowledgeObjectPath is null");
					Diagnostics.Precondition.Check(!knowledgeObjectFilePath.Equals(string.Empty), "PublishingSCORM: The input knowledgeObjectPath is an empty string");

					Diagnostics.Precondition.Check(configurationName != null, "PublishingSCORM: The input configurationName is null");
					Diagnostics.Precondition.Check(!configurationName.Equals(string.Empty), "PublishingSCORM: The input configurationName is an empty string");

					Diagnostics.Precondition.Check(outputLocation != null, "PublishingSCORM: The input outputLocation is null");
					Diagnostics.Precondition.Check(!outputLocation.Equals(string.Empty), "PublishingSCORM: The input outputLocation is an empty string");

					m_PackageVersion = packageVersion;
					m_KnowledgeObjectFilePath = knowledgeObjectFilePath;
					m_ConfigurationName = configurationName;
					m_OutputLocation = outputLocation;
					m_Success = success;
				}
			}

			#endregion
		}

		#endregion

	}

}
