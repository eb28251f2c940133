/*
 * Notifies listeners that key-frame dictionaries have been loaded, handing them a string-keyed map
 * of IKeyFrameDictionary instances. A sender wraps the map in Values, wraps that in Arguments, and
 * passes the result to Invoke. Invoke casts it back and calls every registered handler in the
 * order they were added. AddListener and RemoveListener maintain one multicast delegate, and with
 * no listeners Invoke does nothing.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
{
	using System;
	using System.Collections.Generic;
	using RallaLia.PKM.Events;
	using RallaLia.Extensibility.KnowledgeObject.Animations;

	public class AnimationsLoaded : IEvent
	{
		#region members

		/// <summary>
		/// Multicast chain of all registered handlers; null means none are registered.
		/// </summary>
		private Delegate m_MethodPointers;

		#endregion

		#region Arguments

		public class Arguments : IEventArgument
		{
			public class Values
			{
				#region Properties

				Dictionary<string, IKeyFrameDictionary> m_KeyFrameDictionaries =
					new Dictionary<string, IKeyFrameDictionary>();
				public Dictionary<string, IKeyFrameDictionary> KeyFrameDictionaries
				{
					get { return m_KeyFrameDictionaries; }
				}

				#endregion

				#region constructor

				/// <summary>
				/// The map is stored by reference, not copied, so the initial empty dictionary is
				/// discarded, and a null argument makes KeyFrameDictionaries return null.
				/// </summary>
				public Values(Dictionary<string, IKeyFrameDictionary> keyFrameDictionaries)
				{
					m_KeyFrameDictionaries = keyFrameDictionaries;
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
					// An argument built for another event fails the cast with
					// InvalidCastException; a handler that throws stops the handlers after it.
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
				// Delegate here names the nested type, and Combine is System.Delegate's static
				// method reached through it. With an empty chain, Combine returns the listener
				// itself and the cast rejects other delegate types.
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
