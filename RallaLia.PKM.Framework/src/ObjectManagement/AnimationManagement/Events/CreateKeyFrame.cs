/*
 * Requests a key frame at a given time and carries a GenerateEvents flag that handlers can read,
 * since this class does nothing with it. The request is built as Values, wrapped by Arguments, and
 * handed to Invoke, which dispatches it to every handler chained by AddListener.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
{
	using System;
	using System.Collections.Generic;
	using RallaLia.PKM.Events;
	using RallaLia.Extensibility.KnowledgeObject.Animations;

	public class CreateKeyFrame : IEvent
	{
		#region members

		private Delegate m_MethodPointers;

		#endregion

		#region Arguments

		public class Arguments : IEventArgument
		{
			#region Values

			public class Values
			{
				TimeSpan m_Time;
				/// <summary>
				/// Time to create a keyframe
				/// </summary>
				public TimeSpan Time
				{
					get { return m_Time; }
				}
				/// <summary>
				/// Defaults to true, so the one-argument constructor yields a request with the flag
				/// set.
				/// </summary>
				bool m_GenerateEvents=true;

				public bool GenerateEvents
				{
					get { return m_GenerateEvents; }
				}

				#region Constructor

				public Values(TimeSpan time)
				{
					m_Time = time;
				}

				/// <summary>
				/// Chains to the one-argument constructor to set the time, then overwrites the
				/// default. For example, Values(TimeSpan.FromSeconds(3), false) gives Time 00:00:03
				/// and GenerateEvents false.
				/// </summary>
				public Values(TimeSpan time,bool generateEvents):this(time)
				{
					this.m_GenerateEvents = generateEvents;
				}

				#endregion
			}

			#endregion
			/// <summary>
			/// Set once; ValueObject returns this same instance to every handler.
			/// </summary>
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
					// An InvalidCastException from a mismatched argument is rethrown unchanged to
					// the caller.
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
					// Remove deletes only the last occurrence of a handler added more than once.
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
