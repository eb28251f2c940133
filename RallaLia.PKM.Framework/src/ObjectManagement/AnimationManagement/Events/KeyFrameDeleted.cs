/*
 * Reports deleted key frames: the times they were removed from and the IKeyFrame objects
 * themselves. Values checks both inputs with Precondition.ArgumentNotNull, copies the key frames
 * into a read-only list, and keeps the time list as given. Arguments wraps it, and Invoke
 * dispatches it to all registered handlers.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
{
	using System;
	using System.Collections.Generic;
	using RallaLia.PKM.Diagnostics;
	using RallaLia.PKM.Events;
	using RallaLia.Extensibility.KnowledgeObject.Animations;

	public class KeyFrameDeleted : IEvent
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
				#region DeletedKeyFrames

				IList<IKeyFrame> m_DeletedKeyFrames;
				List<TimeSpan> m_DeletedTimeSpans;
				/// <summary>
				/// Nothing ties this list to DeletedKeyFrames; the counts and order of both are
				/// whatever the sender passed.
				/// </summary>
				public List<TimeSpan> DeletedTimeSpans
				{
					get { return m_DeletedTimeSpans; }
				}
				public IList<IKeyFrame> DeletedKeyFrames
				{
					get { return m_DeletedKeyFrames; }
				}

				#endregion

				#region constructor

				public Values(List<TimeSpan> timeSpansOfDeletedKeyFrames,
					IEnumerable<IKeyFrame> deletedKeyFrames)
				{
					// Both checks run before any field is assigned.
					Precondition.ArgumentNotNull(deletedKeyFrames, "deletedKeyFrames");
					Precondition.ArgumentNotNull(timeSpansOfDeletedKeyFrames, "time spans of deleted keyframes");

					// The sequence is enumerated once into a new list and wrapped by AsReadOnly.
					// Later changes to the caller's collection do not appear here, and Add or
					// Remove through the IList throws NotSupportedException.
					m_DeletedKeyFrames = new List<IKeyFrame>(deletedKeyFrames).AsReadOnly();
					// Unlike the key frames, the time list is kept by reference and stays
					// writable.
					m_DeletedTimeSpans = timeSpansOfDeletedKeyFrames;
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
					// Handlers receive the same Values instance in registration order.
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
				// With an empty chain, the cast rejects listeners of other delegate types.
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
