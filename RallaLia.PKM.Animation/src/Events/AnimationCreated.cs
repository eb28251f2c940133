namespace RallaLia.PKM.Animation.Events
{
	using RallaLia.Extensibility.KnowledgeObject.Animations;
	using RallaLia.PKM.Events;

	/// <summary>
	/// This is the type of delegate to use when interfacing with the AnimationCreated event.  
	/// You can declare a delegate to this type conveniently with
	/// the template code AddEventHandler.
	/// </summary>
	public class AnimationCreated: IEvent
	{
		/// <summary>
		/// Provides a delegate reference type that can perform as a function pointer for
		/// the AnimationCreated event.
		/// </summary>
		public delegate void Delegate(System.Object sender, AnimationCreated.Arguments arguments);

		/// <summary>
		/// This is the place where the information connected to the AnimationCreated event is handled.
		/// </summary>
		/// The AnimationCreated event has been fired by another module
		/// or procedure of the calling process/program 
		/// and therefore the action must be realized in this procedure.  
		/// Events are used to call methods when the exact method is not known in the receiving module.
		public class Arguments: IEventArgument
		{
			/// <summary>
			/// IEventArgument's ValueObject
			/// </summary>
			object IEventArgument.ValueObject
			{
				get
				{
					// Hands out the same Values object as the typed property, not a copy.
					return this.ValueObject;
				}
			}

			/// <summary>
			/// Initializes a new instance of the Arguments class.
			/// </summary>
			/// <param name="values">The value of the argument.</param>
			public Arguments(Values values)
			{
				// Stored as given; a null values makes ValueObject null for every listener.
				this.m_Values = values;
			}

			/// <summary>
			/// Type-specific value holder for this event's related data.
			/// </summary>
			private Values m_Values;

			/// <summary>
			/// Typed access to the payload; listeners need no cast.
			/// </summary>
			public Values ValueObject
			{
				get
				{
					return this.m_Values;
				}
			}

			/// <summary>
			/// Holds the animation arguments.
			/// </summary>
			public class Values
			{
				/// <summary>
				/// The key frame dictionary holds the new animation.
				/// </summary>
				private IKeyFrameDictionary m_NewKeyFrameDictionary;

				/// <summary>
				/// Gets the animation key frame dictionary.
				/// </summary>
				/// <value>The new key frame dictionary. Could be null.</value>
				public IKeyFrameDictionary NewKeyFrameDictionary
				{
					get
					{
						return this.m_NewKeyFrameDictionary;
					}
				}

				/// <summary>
				/// Initializes a new instance of the AnimationCreated.Arguments.Values class.
				/// </summary>
				/// <param name="newKeyFrameDictionary">The key frame dictionary
				/// holds the new annimation.</param>
				public Values(IKeyFrameDictionary newKeyFrameDictionary)
				{
					// The dictionary reference is shared, not copied, so listeners see and can
					// change the caller's instance. Null is accepted, as the property remarks
					// state.
					this.m_NewKeyFrameDictionary = newKeyFrameDictionary;
				}
			}
		}

		/// <summary>
		/// For linking to the delegates that want to receive AnimationCreated events.
		/// </summary>
		private Delegate m_MethodPointers;

		/// <summary>
		/// Calls the listeners of this event.
		/// </summary>
		/// <param name="sender">The object who raised this event.</param>
		/// <param name="arguments">The event argument.</param>
		public void Invoke(System.Object sender, RallaLia.PKM.Events.IEventArgument arguments)
		{
			try
			{
				// Skipping the call when nothing is registered avoids a NullReferenceException on
				// a null delegate.
				if(this.m_MethodPointers != null)
				{
					// A wrong Arguments type raises InvalidCastException before any listener runs.
					// Once listeners start, a throwing listener prevents later ones from running.
					this.m_MethodPointers(sender, (AnimationCreated.Arguments) arguments);
				}
			}
			catch (System.InvalidCastException)
			{
				// Cast failed - so let the user know.
				throw;
			}
		}	

		/// <summary>
		/// To register a member of delegate to this event.
		/// </summary>
		/// <remarks>
		/// If the argument is null, it won't cause exception or do anything.
		/// </remarks>
		/// <param name="delegateObject">The delegate note which the event invoke when monitoring.</param>
		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				// A null delegateObject is a no-op through Combine. A delegate not of type
				// AnimationCreated.Delegate throws InvalidCastException. Duplicates are kept and
				// each copy is invoked.
				this.m_MethodPointers = (Delegate) System.Delegate.Combine(this.m_MethodPointers, (Delegate) delegateObject);
			}
			catch (System.InvalidCastException)
			{
				// Cast failed - so let the user know.
				throw;
			}
		}

		/// <summary>
		/// To unregister a member of delegate to this event.
		/// </summary>
		/// <param name="delegateObject">The delegate note which you want to unregister.</param>
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				// Guard against removing from an empty list; it also means the cast is never
				// checked while no listener is registered.
				if(this.m_MethodPointers != null)
				{
					// Only the last occurrence of a duplicated delegate is removed; the result
					// becomes null when the list empties.
					this.m_MethodPointers = (Delegate) System.Delegate.Remove(this.m_MethodPointers, (Delegate) delegateObject);
				}
			}
			catch (System.InvalidCastException)
			{
				// Cast failed - so let the user know.
				throw;
			}
		}
	}

}
