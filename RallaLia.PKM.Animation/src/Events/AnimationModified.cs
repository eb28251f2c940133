namespace RallaLia.PKM.Animation.Events
{
	/// <summary>
	/// This is the delegate to use when interfacing with the AnimationModified event.  
	/// You can declare a delegate to this type conveniently with the template code AddEventHandler.
	/// </summary>
	public class AnimationModified: RallaLia.PKM.Events.IEvent 
	{
		/// <summary>
		/// Initializes a new instance of the AnimationModified class.
		/// </summary>
		public AnimationModified() 
		{
		}

		/// <summary>
		/// Provides a delegate reference type that can perform as a function pointer for
		/// the AnimationModified event.
		/// </summary>
		public delegate void Delegate(System.Object sender, AnimationModified.Arguments arguments);


		/// <summary>
		/// This is the place where the information connected to the AnimationModified event is handled.
		/// </summary>
		/// <remarks>
		/// The AnimationModified event has been fired by another module
		/// or procedure of the calling process/program 
		/// and therefore the action must be realized in this procedure.
		/// To implement this method use the code in the  sample below.
		/// </remarks>	
		///
		///<example>
		/// <code>
		/// AnimationModified.Delegate animationModifiedDelegate = new AnimationModified.Delegate(GlobalVariableTree.Notify.AnimationModified);  
		/// this.AddListener(animationModifiedEvent, new Event.EventListenerDelegate(animationModifiedDelegate)); 		
		/// 
		/// public void AnimationModified(object sender, AnimationModified.Arguments arguments)
		/// {
		///		System.String animationID = (string) arguments.ValueObject.AnimationID;
		///}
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
					// Returns the typed Values as object for code working through IEventArgument.
					return this.ValueObject;
				}
			}

			/// <summary>
			/// Initializes a new instance of AnimationModified.Arguments class
			/// </summary>
			/// <param name="values">The values of animation modified event.</param>
			public Arguments(Values values)
			{
				// The reference is kept as passed; null is not rejected.
				this.m_Values = values;
			}

			/// <summary>
			/// Type-specific value holder for this event's related data.
			/// </summary>
			private Values m_Values;

			/// <summary>
			/// Typed accessor that listeners use instead of casting ValueObject.
			/// </summary>
			public Values ValueObject
			{
				get
				{
					return this.m_Values;
				}
			}

			/// <summary>
			/// Contains all parameters that go with the AnimationModified event.
			/// </summary>
			public class Values
			{
				/// <summary>
				/// Gets the modified animation ID.
				/// </summary>
				public System.String AnimationID
				{
					get
					{
						// Can be null, since the constructor assigns its argument over the empty
						// default.
						return m_ModifiedAnimationID;
					}
				}

				/// <summary>
				/// The modified animation ID.
				/// Default is string.Empty.
				/// </summary>
				private System.String m_ModifiedAnimationID = System.String.Empty;

				/// <summary>
				/// Initializes a new instance of the AnimationModified.Arguments.Values class.
				/// </summary>
				/// <param name="animationID">Animation ID which was modified occurred in.</param>
				public Values(System.String animationID)
				{
					// Overwrites the String.Empty initializer in every case, including with null.
					this.m_ModifiedAnimationID = animationID;
				}
			}
		}


		/// <summary>
		/// For linking to the delegate that want to receive AnimationModified events.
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
				// No listeners means a null delegate; the check keeps Invoke from throwing
				// NullReferenceException.
				if(this.m_MethodPointers != null)
				{
					// InvalidCastException if arguments belongs to another event. Listeners are
					// called in registration order, and a throwing listener stops the ones after
					// it.
					this.m_MethodPointers(sender, (AnimationModified.Arguments) arguments);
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
				// Combine with null returns the current list, so null input changes nothing. A
				// delegate of another type fails the cast. Duplicate registrations each fire.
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
				// Skipping when empty also skips the type cast below.
				if(this.m_MethodPointers != null)
				{
					// Only the last occurrence is removed. An unknown delegate leaves the list
					// intact, and the list turns null once empty.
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
