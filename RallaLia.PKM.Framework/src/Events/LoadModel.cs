using System;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// Summary description for LoadModel.
	/// </summary>
	public class LoadModel : IEvent
	{
		private LoadModel.Delegate m_methodpointer;

		public class Arguments : IEventArgument
		{
			public class Values
			{
				private string m_FileName; 
				private string m_ConfigurationName;

				/// <summary>
				/// Neither argument is checked, so handlers must accept null or empty file and
				/// configuration names.
				/// </summary>
				public Values(string fileName, string configurationName)
				{
					m_ConfigurationName = configurationName;
					m_FileName = fileName;
				}

				public string FileName
				{
					get {return m_FileName;}
				}

				public string Configuration
				{
					get	{return  m_ConfigurationName;}
				}
			}

			private Values m_Values;
			public Arguments(Values values)
			{ m_Values = values; }

			object IEventArgument.ValueObject
			{ get { return this.ValueObject; }}

			public Values ValueObject
			{ get { return m_Values; }}

		}

		public delegate void Delegate(object sender, Arguments arguments);

		/// <summary>
		/// IEvent interface member used to invoke the event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="LoadModelEventArgs">The arguments.</param>
		public void Invoke(object sender, IEventArgument LoadModelEventArgs)
		{
			try
			{
				if (m_methodpointer != null)
				{
					// A wrong argument type is caught below and dropped silently, and no listener
					// is called.
					m_methodpointer(sender, (Arguments)LoadModelEventArgs);
				}
			}
			catch (InvalidCastException)
			{ }
		}

		/// <summary>
		/// IEvent interface member used to add a handler.
		/// </summary>
		/// <param name="delegateObject">The delegate object.</param>
		public void AddListener(System.Delegate delegateObject)
		{
			try
			{ m_methodpointer += (Delegate)delegateObject; }
			catch (System.InvalidCastException)
			{ }
		}

		/// <summary>
		/// IEvent interface member used to remove a listener.
		/// </summary>
		/// <param name="delegateObject">The delegate object.</param>
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				if (m_methodpointer != null)
				{
					// Removing a delegate that is absent, or of the wrong type, has no effect.
					m_methodpointer -= (Delegate)delegateObject;
				}
			}
			catch (System.InvalidCastException)
			{ }
		}
	}
}
