/*
 * Reports that the user selected key-frame nodes, identified by a list of times in Values wrapped
 * by Arguments. Its shape matches KeyFrameIndicatorsSelected, but as a separate IEvent it keeps
 * its own handler chain, so listeners of one event never receive the other.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
{
	using System;
	using System.Collections.Generic;
	using RallaLia.PKM.Events;

	/// <summary>
	/// User has selected keyframeNodes
	/// </summary>
	public class KeyFrameNodesSelected : IEvent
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
				#region SelectedTimes

				/// <summary>
				/// Same list object the sender passed; edits by a handler are visible to the sender
				/// and to handlers that run later.
				/// </summary>
				List<TimeSpan> m_SelectedTimeList;

				public List<TimeSpan> SelectedTimes
				{
					get { return m_SelectedTimeList; }
				}

				#endregion

				#region Constructor

				public Values(List<TimeSpan> selectedTimes)
				{
					m_SelectedTimeList = selectedTimes;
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
					// A cast failure propagates as InvalidCastException to the caller of Invoke.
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
				// Adding the same handler twice makes it run twice per Invoke.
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
