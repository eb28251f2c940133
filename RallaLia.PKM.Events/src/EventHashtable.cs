using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using RallaLia.PKM.AssemblyManagement;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Events
{
	/// <summary>
	/// This is a collection of events provided by a publisher.
	/// Only one event of each Event Type (Event delegate Type) can be provided by a given publisher.
	/// This particular event publishing approach avoids forcing a
	/// publisher to "hard-code" a dependency to the particular event object that allows
	/// registered listeners to get informed of an event being fired.
	/// <p/>
	/// Basically the class represents a glorified HashTable, for which event objects are 
	/// keyed by an event type 'IEvent'.
	/// <p/>
	/// If a key exists for the type, the item will be returned if not it will be created.
	/// The class uses a special equality operator to get the item out of the 
	/// dictionary relying on the reference for the type instead of the name of the type.
	/// </summary>
	public class EventHashtable
	{
		#region Private Fields
		/// <summary>
		/// This is the actual collection used to house the events.
		/// </summary>
		private readonly IDictionary<Type, IEvent> m_Dictionary = new Dictionary<Type, IEvent>(TypeEqualityComparer.Default);
		#endregion

		/// <summary>
		/// This is a very special Equality Operator which is used to
		/// force the class to compare based on Reference Equality as opposed
		/// to structural equality.
		/// This is required so that as mulitple assemblies and versions are occurring
		/// the events single event type uniqueness is not compromised.
		/// We can assume that if the reference equality works then we have a particular
		/// event type and not just an event type name.  Occasionally, there is the chance
		/// that two assemblies have a like named event which causes trouble for the 
		/// default equals operator.
		/// Essentually two classes with the same FullName Would have different references
		/// but if we use the reference we can determine the one we want.
		/// </summary>
		private class TypeEqualityComparer : IEqualityComparer<Type>
		{
			/// <summary>
			/// Only the static default instance is created.
			/// </summary>
			private TypeEqualityComparer()
			{
			}

			private static readonly TypeEqualityComparer s_Default = new TypeEqualityComparer();

			public static TypeEqualityComparer Default
			{
				get
				{
					return s_Default;
				}
			}

			#region IEqualityComparer<Type> Members
			public bool Equals(Type x, Type y)
			{
				// Two types with the same FullName from different assemblies stay separate keys,
				// because only the same Type instance matches.
				return ReferenceEquals(x, y);
			}

			public int GetHashCode(Type obj)
			{
				// Identity hash that ignores any override, so it agrees with ReferenceEquals
				// above.
				return RuntimeHelpers.GetHashCode(obj);
			}
			#endregion
		}

		#region Public Properties
		/// <summary>
		/// This is the Indexer, specifically looks-up the Events against
		/// the given Type.
		/// If the Event does not exist, it is automatically created which should ideally
		/// hide any event object creation from the user.
		/// </summary>
		public IEvent this[Type key]
		{
			get
			{
				IEvent @event;
				if (!m_Dictionary.TryGetValue(key, out @event))
				{
					// The check only runs the first time a type is looked up. Creating the event
					// also needs a public parameterless constructor; if construction throws,
					// nothing is stored and the next lookup tries again.
					Precondition.Check(typeof(IEvent).IsAssignableFrom(key), "Type must implement IEvent.");
					@event = (IEvent)Activator.CreateInstance(key);
					// Stored once, so every later lookup returns this same instance. Listeners
					// added through one lookup are therefore invoked through another.
					m_Dictionary.Add(key, @event);
				}
				return @event;
			}
		}
		#endregion

		#region Public Constructors
		/// <summary>
		/// Only Public Constructor exposed.
		/// </summary>
		public EventHashtable()
		{
		}
		#endregion
	}
}
