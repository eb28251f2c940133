/*
 * Reports that the key frames at one or more times were updated. Values copies the times into a
 * private list, from either a single TimeSpan or any sequence, and exposes them only as a
 * read-only collection. Arguments wraps it, and Invoke hands it to every registered handler in
 * order.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
{
	using System;
	using System.Collections.Generic;
	using RallaLia.PKM.Diagnostics;
	using RallaLia.PKM.Events;
	using RallaLia.Extensibility.KnowledgeObject.Animations;

	/// <summary>
	/// An update event for any keyframe.
	/// </summary>
	public class KeyFrameUpdated : IEvent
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
				#region UpdatedKeyFrameTimes

				List<TimeSpan> m_UpdatedKeyFrameTimes;
				/// <summary>
				/// Gets the time of the updated keyframes.
				/// </summary>
				/// <value>The updated frame times.</value>
				public System.Collections.ObjectModel.ReadOnlyCollection<TimeSpan> UpdatedFrameTimes
				{
					// Creates a new ReadOnlyCollection wrapper on each read. The wrapper views the
					// private list, so handlers can read the times but cannot add, remove or
					// replace them.
					get { return m_UpdatedKeyFrameTimes.AsReadOnly(); }
				}

				#endregion

				#region constructors

				/// <summary>
				/// Single-time form; for example, Values(TimeSpan.FromSeconds(1.5)) yields
				/// UpdatedFrameTimes with Count 1 holding 00:00:01.5.
				/// </summary>
				public Values(TimeSpan time)
				{
					m_UpdatedKeyFrameTimes = new List<TimeSpan>();
					m_UpdatedKeyFrameTimes.Add(time);
				}

				public Values(IEnumerable<TimeSpan> updatedTImes)
				{
					Precondition.ArgumentNotNull(updatedTImes, "updatedTImes");
					// Because the times are copied, later edits to the caller's collection do not
					// change the event, and duplicates and order are kept as given.
					m_UpdatedKeyFrameTimes = new List<TimeSpan>(updatedTImes);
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
					// Handlers run synchronously in the order they were added.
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
					// Returns null once the last handler is removed.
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
