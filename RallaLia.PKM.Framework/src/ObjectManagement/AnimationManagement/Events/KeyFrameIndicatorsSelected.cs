/*
 * Reports the times of the key frames the user has selected, as a list carried in Values and
 * wrapped by Arguments. Invoke casts the incoming argument to this Arguments type and calls the
 * chained handlers in order. AddListener and RemoveListener manage that chain.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
{
	using System;
	using System.Collections.Generic;
	using RallaLia.PKM.Events;
	using RallaLia.Extensibility.KnowledgeObject.Animations;

	/// <summary>
	/// User has selected keyframes.
	/// </summary>
	public class KeyFrameIndicatorsSelected : IEvent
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
				#region TimeOfSelectedKeyFrames

				/// <summary>
				/// Stored by reference; an empty list or null passes through as is.
				/// </summary>
				List<TimeSpan> m_SelectedKeyFramesTime;
				/// <summary>
				/// The property name differs from the field and constructor parameter, but it
				/// returns the same list.
				/// </summary>
				public List<TimeSpan> SelectedTime
				{
					get { return m_SelectedKeyFramesTime; }
				}

				#endregion

				#region Constructor

				public Values(List<TimeSpan> timeOfSelectedKeyFrames)
				{
					m_SelectedKeyFramesTime = timeOfSelectedKeyFrames;
				}

				#endregion
			}

			#endregion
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
					// With no listeners, the event is dropped silently.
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
					// An unregistered handler leaves the chain unchanged.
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
