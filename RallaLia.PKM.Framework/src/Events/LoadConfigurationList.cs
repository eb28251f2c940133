using System;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// Summary description for LoadConfigurationList.
	/// </summary>
	public class LoadConfigurationList : IEvent
	{
		private LoadConfigurationList.Delegate m_methodpointer;

		public class Arguments : IEventArgument
		{
			public class Values
			{
				/// <summary>
				/// This holds the path to the 3KO file whose configurations are to be listed.
				/// </summary>
				private string m_3KOFilePath = string.Empty;

				public Values(string source3KOFileLocation)
				{
					Precondition.Check(source3KOFileLocation!=null || source3KOFileLocation!=string.Empty, "LoadConfigurationsList: source3KOFileLocaton not valid.");
					m_3KOFilePath = source3KOFileLocation;
				}
				
				public string Source3KOFilePath
				{
					get{return m_3KOFilePath;}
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
		/// <param name="arguments">The arguments.</param>
		public void Invoke(object sender, IEventArgument arguments)
		{
			try
			{
				if (m_methodpointer != null)
				{
					// A wrong argument type is rethrown to the caller, and no handler runs.
					m_methodpointer(sender, (Arguments)arguments);
				}
			}
			catch (InvalidCastException ex)
			{ throw; }
		}

		/// <summary>
		/// IEvent interface member used to add a handler.
		/// </summary>
		/// <param name="delegateObject"></param>
		public void AddListener(System.Delegate delegateObject)
		{
			try
			{ m_methodpointer += (Delegate)delegateObject; }
			catch (System.InvalidCastException ex)
			{ throw; }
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
					// Removing a delegate that was never added leaves the chain unchanged.
					m_methodpointer -= (Delegate)delegateObject;
				}
			}
			catch (System.InvalidCastException ex)
			{ throw; }
		}
	}
}
