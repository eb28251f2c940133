namespace RallaLia.PKM.Animation.Events
{
	/// <summary>
	/// This is the delegate to use when interfacing with the Save event.  
	/// You can declare a delegate to this type conveniently with the template code AddEventHandler.
	/// </summary>
	public class AnimationSaved: RallaLia.PKM.Events.IEvent 
	{
		/// <summary>
		/// Initializes a new instance of the AnimationSaved class.
		/// </summary>
		public AnimationSaved() 
		{
		}

		/// <summary>
		/// Provides a delegate reference type that can perform as a function pointer for
		/// the AnimationSaved event.
		/// </summary>
		public delegate void Delegate(System.Object sender, AnimationSaved.Arguments arguments);

		/// <summary>
		/// This is the place where the information connected to the AnimationSaved event is handled.
		/// </summary>
		///  
		///<remarks>  
		///The AnimationSaved event has been fired by another module
		///or procedure of the calling process/program and therefore the action
		///must be realized in this procedure.  Events are used to call methods when the exact
		///method is not known in the receiving module. 
		///To implement this method use the code in the  sample below.
		///</remarks>
		///
		///<example>
		/// <code>
		/// AnimationSaved.Delegate animationSavedDelegate = new AnimationSaved.Delegate(AnimationSaved);  
		/// this.AddListener(animationSavedEvent, new Event.EventListenerDelegate(animationSavedDelegate)); 
		///
		///private void AnimationSaved(object sender, AnimationSaved.Arguments arguments)
		///{
		///  System.String AnimationKey = (System.String) arguments.ValueObject.SavedAnimationID;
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
					// Returns the typed Values instance as object, not a copy.
					return this.ValueObject;
				}
			}

			/// <summary>
			/// Initializes a new instance of the AnimationSaved.Arguments class.
			/// </summary>
			/// <param name="values">The new animation value.</param>
			public Arguments(Values values)
			{
				// Stored unchecked; null values yields a null ValueObject for listeners.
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
					// Typed payload accessor for AnimationSaved listeners.
					return this.m_Values;
				}
			}

			/// <summary>
			/// Contains all parameters that go with the Save event.
			/// </summary>
			public class Values
			{
				/// <summary>
				/// Gets saved animation ID.
				/// </summary>
				public System.String SavedAnimationID
				{
					get
					{
						// Whatever the constructor received, possibly null or empty.
						return this.m_SavedAnimationID;
					}
				}

				/// <summary>
				/// Gets saved animation name.
				/// </summary>
				public System.String SavedAnimationName
				{
					get
					{
						return this.m_SavedAnimationName;
					}
				}

				/// <summary>
				/// Gets configuration which this animation is added in ID.
				/// </summary>
				public System.String ConfigurationID
				{
					get
					{
						return this.m_ConfigurationID;
					}
				}

				/// <summary>
				/// The three fields are set only in the constructor and have no setters, so they
				/// stay fixed after construction.
				/// </summary>
				private System.String m_SavedAnimationID;
				private System.String m_SavedAnimationName;
				private System.String m_ConfigurationID;

				/// <summary>
				/// Initializes a new instance of the AnimationSaved.Arguments.Values class.
				/// </summary>
				/// <param name="savedAnimationID">Animation's ID.</param>
				/// <param name="savedAnimationName">Animation's name.</param>
				/// <param name="configurationID">Configuration which the animation is saved in ID.</param>
				public Values(System.String savedAnimationID, System.String savedAnimationName, System.String configurationID)
				{
					// ID, name and configuration ID are all strings; swapping arguments at a call
					// site compiles without error, so keep the order as declared.
					this.m_SavedAnimationID = savedAnimationID;
					this.m_SavedAnimationName = savedAnimationName;
					this.m_ConfigurationID = configurationID;
				}
			}
		}

		/// <summary>
		/// For linking to the delegates that want to receive AnimationSaved events.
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
				// Invoking an empty list would throw on the null delegate.
				if(this.m_MethodPointers != null)
				{
					// The cast fails with InvalidCastException for a mismatched Arguments type. A
					// listener's exception prevents later listeners from running.
					this.m_MethodPointers(sender, (AnimationSaved.Arguments) arguments);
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
				// A null delegateObject is ignored by Combine. A wrong delegate type fails the
				// cast. The same handler added twice is called twice.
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
				// Nothing to remove when empty; the cast is skipped as well.
				if(this.m_MethodPointers != null)
				{
					// Removes the last matching entry only; becomes null after the final removal.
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
