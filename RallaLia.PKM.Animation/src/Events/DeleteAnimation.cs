namespace RallaLia.PKM.Animation.Events
{
	/// <summary>
	/// This is the delegate to use when interfacing with the DeleteAnimation event.  You can declare a
	/// delegate with this type conveniently with the help of a template.
	/// </summary>
	public class DeleteAnimation: RallaLia.PKM.Events.IEvent 
	{
		/// <summary>
		/// Provides a delegate reference type that can perform as a function pointer for
		/// the DeleteAnimation event.
		/// </summary>
		public delegate void Delegate(System.Object sender, DeleteAnimation.Arguments arguments);
		
		/// <summary>
		/// This is the place where the information connected to the DeleteAnimation event is handled.
		/// </summary>
		///  
		///<remarks>  
		///The DeleteAnimation event has been fired by another module
		///or procedure of the calling process/program and therefore the action
		///must be realized in this procedure.  Events are used to call methods when the exact
		///method is not known in the receiving module. 
		///To implement this method use the code in the  sample below.
		///</remarks>
		///
		///<example>
		/// <code>
		/// DeleteAnimation.Delegate chartVersionUpdatedDelegate = new DeleteAnimation.Delegate(ModuleOne.Notify.DeleteAnimation);  
		/// this.AddListener(chartVersionUpdatedEvent, new Event.EventListenerDelegate(chartVersionUpdatedDelegate )); 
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
					// Returns the typed Values as object, not a copy.
					return this.ValueObject;
				}
			}

			/// <summary>
			/// Initializes a new instance of DeleteAnimation.Arguments class.
			/// </summary>
			/// <param name="values">The value of the argument.</param>
			public Arguments(Values values)
			{
				// No null check on values.
				this.m_Values = values;
			}

			/// <summary>
			/// Type-specific value holder for this event's related data.
			/// </summary>
			private Values m_Values;

			public Values ValueObject
			{
				get
				{
					// Typed payload accessor for DeleteAnimation listeners.
					return this.m_Values;
				}
			}

			/// <summary>
			/// Contains all parameters that go with the DeleteAnimation event.
			/// </summary>
			public class Values
			{
				/// <summary>
				/// Gets the deleted animation ID.
				/// </summary>
				public System.String AnimationID
				{
					get
					{
						// Can be null, since the constructor writes its argument over the empty
						// default.
						return m_CurrentAnimationID;
					}
				}

				/// <summary>
				/// The animation ID.
				/// </summary>
				private System.String m_CurrentAnimationID = System.String.Empty;

				/// <summary>
				/// Initializes a new instance of the DeleteAnimation.Arguments.Values class.
				/// </summary>
				/// <param name="animationID">The animation ID.</param>
				public Values(System.String animationID)
				{
					// Replaces the String.Empty initializer in every case, including with null.
					this.m_CurrentAnimationID = animationID;
				}
			}
		}

		/// <summary>
		/// For linking to the delegates that want to receive DeleteAnimation events.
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
				// Avoids calling a null delegate when no one is registered.
				if(this.m_MethodPointers != null)
				{
					// InvalidCastException if arguments belongs to another event. A listener's
					// exception stops the remaining calls.
					this.m_MethodPointers(sender, (DeleteAnimation.Arguments) arguments);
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
				// A null delegateObject has no effect. A delegate that is not
				// DeleteAnimation.Delegate fails the cast. Duplicates run each time.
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
				// Skipped when empty, including the cast.
				if(this.m_MethodPointers != null)
				{
					// Only the last occurrence is removed; the result is null when empty.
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
