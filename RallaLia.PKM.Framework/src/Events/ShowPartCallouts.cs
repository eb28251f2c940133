using System;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// Summary description for ShowPartCallouts.
	/// </summary>
	public class ShowPartCallouts : IEvent
	{
		public class Arguments : IEventArgument
		{
			public class Values
			{
				private bool m_Visibility;
				private System.Collections.ICollection m_SelectedParts;

				public bool Visibility { get { return m_Visibility; } }

				public System.Collections.ICollection SelectedParts { get { return m_SelectedParts; } }

				/// <param name="selectedParts">
				/// A collection of KnowledgeObject nodes
				/// </param>
				public Values(System.Collections.ICollection selectedParts, bool visibility)
				{
					// Stored by reference without a null check, so subscribers must handle a null
					// or empty collection.
					m_SelectedParts = selectedParts;
					m_Visibility = visibility;
				}	
			}
			private Values m_Values;

			public Arguments(Values values)
			{
				// Not null-checked, so ValueObject may be null.
				m_Values = values;
			}
			object IEventArgument.ValueObject { get{ return ValueObject; } }
			public Values ValueObject { get{ return m_Values; } }
		}

		public delegate void Delegate(object sender, Arguments arguments);

		private Delegate m_MethodPointers;

        #region public methods
		public void Invoke(object sender, IEventArgument arguments)
		{
			try
			{
				// Raising the event with no listeners does nothing.
				if (m_MethodPointers != null)
				{
					m_MethodPointers(sender, (Arguments) arguments);
				}
			}
			catch (System.InvalidCastException)
			{
				// The rethrow keeps the stack trace, and it also covers cast failures inside
				// subscribers.
				throw;//throwing the exception to show the corresponding technical error reporting window.
			}
		}

		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				// The cast fails for any other delegate type, and the chain is then unchanged.
				m_MethodPointers += (ShowPartCallouts.Delegate) delegateObject;
			}
			catch (System.InvalidCastException)
			{
				throw;//throwing the exception to show the corresponding technical error reporting window.
			}
		}
        
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// Removing a delegate that was never added leaves the chain unchanged.
					m_MethodPointers -= (ShowPartCallouts.Delegate) delegateObject;
				}
			}
			catch (System.InvalidCastException)
			{
				throw;//throwing the exception to show the corresponding technical error reporting window.
			}
		}
        #endregion
    }
}
