using System;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// Summary description for Open3KOFile.
	/// </summary>
	public class Open3KOFile : IEvent
	{
		private Open3KOFile.Delegate m_methodpointers;

		public class Arguments : IEventArgument
		{
			public class Values
			{
				/// <summary>
				/// This is the file the sender wants opened. Handlers perform the actual open.
				/// </summary>
				private string m_3KOFileLocation = string.Empty;

				public Values(string fileLocation)
				{
					// The location must be non-null and non-empty. Whether the file exists is not
					// checked here.
					Precondition.Check(fileLocation!=null && fileLocation!=string.Empty, "Open3KOFile: fileLocation string not valid.");
					m_3KOFileLocation = fileLocation;
				}

				public string Desired3KOFileLocation
				{
					get{return m_3KOFileLocation;}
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
		/// <param name="sender"></param>
		/// <param name="arguments"></param>
		public void Invoke(object sender, IEventArgument arguments)
		{
			try
			{
				if (m_methodpointers != null)
				{
					// A wrong argument type is rethrown, and no handler runs.
					m_methodpointers(sender, (Arguments)arguments);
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
			{ m_methodpointers += (Delegate)delegateObject; }
			catch (System.InvalidCastException ex)
			{ throw; }
		}

		/// <summary>
		/// IEvent interface member used to remove a listener.
		/// </summary>
		/// <param name="delegateObject"></param>
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				if (m_methodpointers != null)
				{
					// This is skipped while there are no listeners.
					m_methodpointers -= (Delegate)delegateObject;
				}
			}
			catch (System.InvalidCastException ex)
			{ throw; }
		}
	}
}
