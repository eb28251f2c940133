using System;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
	// Event Code Implementation
	public class PerformRedo:IEvent
	{
		#region IEvent Members

		// Invoke method pointers
		public void Invoke(object sender, IEventArgument arguments)
		{
			try
			{
				// With no listeners nothing runs. A wrong argument type, or a listener exception,
				// reaches the raiser.
				if(m_methodpointers != null) m_methodpointers(sender, (Arguments) arguments);
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}

		// Subscribe a new delegate
		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				// Only PerformRedo.Delegate can be added; other types throw InvalidCastException.
				m_methodpointers += (Delegate) delegateObject;
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}

		// Remove a delegate
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				if(m_methodpointers != null) m_methodpointers -= (Delegate) delegateObject;
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}
	
		
		#endregion
	
		// Method pointers to delegates to be called
		
		public delegate void Delegate(object sender, Arguments arguments);
				 
		/// <summary>
		/// Declared after its uses; the order of members does not matter in C#.
		/// </summary>
		private event Delegate m_methodpointers;
	
		// Helper class for common arguments
		public class Arguments : IEventArgument
		{


			public class Values
			{
				private string m_KOContextID;
				public string KOContextID { get {return m_KOContextID;} }

				private int m_NumSteps;
				public int NumOfSteps  { get {return m_NumSteps;} }


				public Values(string contextID, int numSteps)
				{
					// The context ID must be non-empty, and the step count must be at least 1.
					// Zero or negative counts are rejected.
					Precondition.Check(contextID != null && contextID != string.Empty, "PerformRedo: contextID not valid.");
					Precondition.Check(numSteps > 0, "PerformRedo: contextID not valid.");

					m_KOContextID = contextID;
					// NumOfSteps is how many redo steps to apply to the context named by
					// KOContextID.
					m_NumSteps = numSteps;
				}

			}
			
			private Values m_Values; //values member variable storing global arg info
	
			// Constructor for storing the event's values member variable
			public Arguments(Values values)
			{
				this.m_Values = values;
			}
	
			// Method that must be supported for implementing IEventArgument
			object IEventArgument.ValueObject
			{
				get {return this.ValueObject;}
			}
	
			// Return and cast our object back to the values structure
			public Values ValueObject
			{
				get {return this.m_Values;}
			}
		}
	}
}
