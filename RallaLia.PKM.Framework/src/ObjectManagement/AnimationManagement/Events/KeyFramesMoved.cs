/*
 * Reports that key frames were moved. It carries the IKeyFrameDictionary that changed, the times
 * involved as an untyped ArrayList, the offset applied, and whether a user caused the move. Values
 * fixes these at construction and Arguments wraps it; Invoke casts the argument back and runs each
 * registered handler in order. The MoveKeyFrame request carries the same times, offset and flag,
 * without the dictionary.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
{
	using System;
	using System.Collections.Generic;
	using RallaLia.PKM.Events;
	using System.Collections;
	using RallaLia.Extensibility.KnowledgeObject.Animations;

	public class KeyFramesMoved : IEvent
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
				#region MovedTimeSpans

				/// <summary>
				/// ArrayList enforces no element type, so handlers cast each entry themselves; the
				/// constructor replaces this initial empty list.
				/// </summary>
				ArrayList m_MovedTimeSpans = new ArrayList();
				public ArrayList MovedTimeSpans
				{
					get { return m_MovedTimeSpans; }
				}

				#endregion

				#region ModifiedKeyFrameDictionary

				IKeyFrameDictionary m_ModifiedKeyFrameDictionary;
				public IKeyFrameDictionary ModifiedKeyFrameDictionary
				{
					get { return m_ModifiedKeyFrameDictionary; }
				}

				#endregion

				#region Offset

				/// <summary>
				/// A plain double with no unit fixed here, so sender and handlers must agree on its
				/// meaning.
				/// </summary>
				double m_Offset;
				public double Offset
				{
					get { return m_Offset; }
				}

				#endregion

				#region IsUserAction

				bool m_IsUserAction;
				public bool IsUserAction
				{
					get { return m_IsUserAction; }
				}

				#endregion

				#region constructor

				/// <summary>
				/// Parameter order is dictionary, times, offset, flag; this differs from
				/// MoveKeyFrame's Values, which puts the offset first.
				/// </summary>
				public Values(IKeyFrameDictionary modifiedKeyFrameDictionary, ArrayList movedTimeSpans,
					double offset, bool isUserAction)
				{
					m_ModifiedKeyFrameDictionary = modifiedKeyFrameDictionary;
					m_MovedTimeSpans = movedTimeSpans;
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
					// A mismatched argument throws InvalidCastException before any handler runs.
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
					// Removes the last occurrence of the given handler only.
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
