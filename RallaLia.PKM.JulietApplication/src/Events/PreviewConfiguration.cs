/*
 * Asks subscribed handlers to preview a named configuration of a knowledge object file.
 * AddListener and RemoveListener combine handlers of the nested Delegate type into one multicast
 * field, and Invoke casts the generic argument to Arguments and calls every handler. Arguments
 * carries a Values pair of configuration name and knowledge object filename. PreviewTask derives
 * from both nested classes to add a starting task ID.
 */
using System;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.JulietApplication.Events
{
	public class PreviewConfiguration : IEvent
	{
		public delegate void Delegate(object sender, Arguments arguments);
		private Delegate m_MethodPointers;

		#region IEvent Members

		public void Invoke(object sender, IEventArgument arguments)
		{
			if (m_MethodPointers != null)
			{
				// An argument of any other type throws InvalidCastException here, before any
				// handler runs.
				m_MethodPointers(sender, (Arguments)(object)arguments);
			}
		}

		public void AddListener(System.Delegate delegateObject)
		{
			m_MethodPointers += (Delegate)delegateObject;
		}

		public void RemoveListener(System.Delegate delegateObject)
		{
			if (m_MethodPointers != null)
			{
				m_MethodPointers -= (Delegate)delegateObject;
			}
		}
		#endregion

		#region Arguments Class
		/// <summary>
		/// Arguments class for PreviewConfiguration event objects. 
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
				/// Neither value is checked, so null or empty strings pass through; PreviewTask's
				/// Values uses this as its base constructor.
				/// </summary>
				public Values(string configurationName, string knowledgeObjectFilename)
				{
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
			private Values m_Values;
			#endregion

			#region Constructors
			/// <summary>
			/// Also the base constructor for PreviewTask.Arguments, which passes its own Values
			/// here so both typed views hold the same object.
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
