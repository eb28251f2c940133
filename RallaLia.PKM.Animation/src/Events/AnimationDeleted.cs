namespace RallaLia.PKM.Animation.Events
{
	/// <summary>
	/// This is the delgate to use when interfacing with the AnimationDeleted event.  You can declare a
	/// delegate with this type conveniently with the help of a template.
	/// </summary>
	public class AnimationDeleted: RallaLia.PKM.Events.IEvent
	{
		/// <summary>
		/// Initializes a new instance of the AnimationDeleted class.
		/// </summary>
		public AnimationDeleted()
		{
		}

		/// <summary>
		/// Provides a delegate reference type that can perform as a function pointer for
		/// the AnimationDeleted event.
		/// </summary>
		public delegate void Delegate(System.Object sender, AnimationDeleted.Arguments arguments);

		/// <summary>
		/// Describes the event and the arguments that come with it.
		/// </summary>
		///  
		///<remarks>  
		///The AnimationDeleted event has been fired by another module
		///or procedure of the calling process/program and therefore the action
		///must be realized in this procedure.  Events are used to call methods when the exact
		///method is not known in the receiving module. 
		///To implement this method use the code in the  sample below.
		///</remarks>
		///
		///<example>
		/// <code>
		/// AnimationDeleted.Delegate animationDeletedDelegate = new AnimationDeleted.Delegate(ModuleOne.Notify.AnimationDeleted);  
		/// this.AddListener(animationDeletedEvent, new Event.EventListenerDelegate(animationDeletedDelegate )); 
		/// </code>
		///</example>
		public class Arguments: RallaLia.PKM.Events.IEventArgument
		{
			/// <summary>
			/// IEventArgument's ValueObject
			/// </summary>
			object RallaLia.PKM.Events.IEventArgument.ValueObject
			{
				get
				{
					// Returns the typed Values as object so generic event code can pass it on.
					return this.ValueObject;
				}
			}

			/// <summary>
			/// Initializes a new instance of the AnimationDeleted.Arguments class.
			/// </summary>
			/// <param name="values">The value of the argument.</param>
			public Arguments(Values values)
			{
				// No validation; a null values gives listeners a null ValueObject.
				this.m_Values = values;
			}

			/// <summary>
			/// Type-specific value holder for this event's related data.
			/// </summary>
			private Values m_Values;

			/// <summary>
			/// Typed payload accessor used by listeners of this event.
			/// </summary>
			public Values ValueObject
			{
				get
				{
					return this.m_Values;
				}
			}

			/// <summary>
			/// Contains all parameters that go with the AnimationDeleted event.
			/// </summary>
			public class Values
			{
				/// <summary>
				/// Gets the animation ID that was deleted.
				/// </summary>
				public System.String AnimationID
				{
					get
					{
						// May return null, because the constructor overwrites the empty default
						// with whatever it is given.
						return m_DeletedAnimationID;
					}
				}

				/// <summary>
				/// The deleted animation ID.
				/// Default is string.Empty.
				/// </summary>
				private System.String m_DeletedAnimationID = System.String.Empty;

				/// <summary>
				/// Initializes a new instance of the AnimationDeleted.Arguments.Values class.
				/// </summary>
				/// <param name="animationID">The animation ID of the deleted animation.</param>
				public Values(System.String animationID)
				{
					// Replaces the String.Empty initializer unconditionally, so the empty default
					// is never observable after construction.
					this.m_DeletedAnimationID = animationID;
				}
			}
		}

		/// <summary>
		/// For linking to the delegate that want to receive AnimationDeleted events.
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
				// No registered listener means a null delegate; invoking it would throw.
				if(this.m_MethodPointers != null)
				{
					// InvalidCastException if arguments is not AnimationDeleted.Arguments.
					// Listeners run in the order they were added, and the first exception aborts
					// the remaining ones.
					this.m_MethodPointers(sender, (AnimationDeleted.Arguments) arguments);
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
		/// <param name="delegateObject">The delegate note which the event invokes.</param>
		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				// Null delegateObject leaves the list as it is. A different delegate type fails
				// the cast. Registering twice means two calls per Invoke.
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
				// Skipped when empty, so no cast check happens in that case.
				if(this.m_MethodPointers != null)
				{
					// Unregistered delegates are ignored. Removing the only listener sets the list
					// back to null.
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
