/*
 * Asks listeners to move the player to a given time, passed as a single TimeSpan in Values and
 * wrapped by Arguments. Invoke casts the argument back and runs each registered handler in
 * registration order, and AddListener and RemoveListener edit the one multicast field.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
{
	using System;
	using System.Collections.Generic;
	using RallaLia.PKM.Events;
	using RallaLia.Extensibility.KnowledgeObject.Animations;

	public class ChangePlayerTime : IEvent
	{
		#region members

		private Delegate m_MethodPointers;

		#endregion

		#region Arguments

		public class Arguments : IEventArgument
		{
			public class Values
			{
				/// <summary>
				/// Has no setter, so every handler sees the time the sender chose.
				/// </summary>
				TimeSpan m_Time;

				public TimeSpan Time
				{
					get { return m_Time; }
				}

				#region constructor

				public Values(TimeSpan newTime)
				{
					m_Time = newTime;
				}

				#endregion
			}

			Values m_Values;
			public Arguments(Values values)
			{
				m_Values = values;
			}

			#region IEventArgument Members

			object IEventArgument.ValueObject
			{
				get { return ValueObject; }
			}

			public Values ValueObject
			{
				get { return m_Values; }
			}

			#endregion
		}

		#endregion

		public delegate void Delegate(object sender, Arguments arguments);

		#region IEvent Members

		public void Invoke(object sender, IEventArgument arguments)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// A null argument passes the cast, and handlers then receive null as
					// arguments.
					m_MethodPointers(sender, (Arguments) arguments);
				}
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}

		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				m_MethodPointers = (Delegate) Delegate.Combine(m_MethodPointers, delegateObject);
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}

		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// Delegate.Remove returns null once the final handler is gone, which is the
					// state Invoke's null check tests.
					m_MethodPointers = (Delegate) Delegate.Remove(m_MethodPointers, delegateObject);
				}
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}

		#endregion
	}
}
