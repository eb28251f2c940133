/*
 * Requests that the selected key frames be shifted by an offset. It names the times in an
 * ArrayList and flags whether a user asked for the move. Values holds these fixed and Arguments
 * wraps it. Invoke passes it to the handlers chained by AddListener, and RemoveListener takes them
 * back out.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
{
	using System;
	using System.Collections.Generic;
	using RallaLia.PKM.Events;
	using System.Collections;

	/// <summary>
	/// This event is an request for moving selected KeyFrames.
	/// </summary>
	public class MoveKeyFrame : IEvent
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
				#region SelectedTimeSpans

				/// <summary>
				/// An untyped list kept by reference; handlers cast its entries themselves, and
				/// their edits are seen by the sender.
				/// </summary>
				ArrayList m_SelectedTimeSpans = new ArrayList();
				public ArrayList SelectedTimeSpans
				{
					get { return m_SelectedTimeSpans; }
				}

				#endregion

				#region Offset

				double m_Offset;
				public double Offset
				{
					get { return m_Offset; }
				}

				#endregion

				#region IsUserAction

				/// <summary>
				/// Set only by the constructor and passed to handlers unchanged.
				/// </summary>
				bool m_IsUserAction;
				public bool IsUserAction
				{
					get { return m_IsUserAction; }
				}

				#endregion

				#region constructor

				/// <summary>
				/// Offset comes first here, unlike KeyFramesMoved's Values, so the two constructors
				/// are not interchangeable by position.
				/// </summary>
				public Values(double offset, ArrayList selectedTimeSpans,
					bool isUserAction)
				{
					m_SelectedTimeSpans = selectedTimeSpans;
					m_Offset = offset;
					m_IsUserAction = isUserAction;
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
					// Handlers run in registration order; an exception in one skips the rest.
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
				// With an empty chain, Combine returns the listener itself, and the cast rejects
				// other delegate types.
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
					// The null guard skips Remove when no handler is registered.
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
