/*
 * Reports that a key frame exists at a given time, together with the IKeyFrameDictionary it
 * belongs to. Both values are fixed in Values at construction, wrapped by Arguments, and
 * dispatched by Invoke to the handlers AddListener has chained.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
{
	using System;
	using System.Collections.Generic;
	using RallaLia.PKM.Events;
	using RallaLia.Extensibility.KnowledgeObject.Animations;

	public class KeyFrameCreated : IEvent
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
				#region Time

				TimeSpan m_Time = TimeSpan.MaxValue;
				public TimeSpan Time
				{
					get { return m_Time; }
				}

				#endregion

				#region KeyFrameDictionary

				/// <summary>
				/// Held by reference, so handlers see the dictionary's current contents rather than
				/// a copy.
				/// </summary>
				IKeyFrameDictionary m_KeyFrameDictionary;
				public IKeyFrameDictionary KeyFrameDictionary
				{
					get { return m_KeyFrameDictionary; }
				}

				#endregion

				#region constructor

				/// <summary>
				/// Parameter order is dictionary first, then time.
				/// </summary>
				public Values(IKeyFrameDictionary keyFrames, TimeSpan time)
				{
					m_KeyFrameDictionary = keyFrames;
					m_Time = time;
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

			/// <summary>
			/// Typed access for handlers; the explicit IEventArgument member returns the same
			/// object as object.
			/// </summary>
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
					// A mismatched argument type throws InvalidCastException before any handler
					// runs.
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
					// Delegate.Remove returns null when the removed handler was the only one.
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
