namespace RallaLia.PKM.Animation.Events
{
	/// <summary>
	/// This is the delgate to use when interfacing with the CopyAnimation event.  You can declare a
	/// delegate with this type conveniently with the help of a template.
	/// </summary>
	public class CopyAnimation: RallaLia.PKM.Events.IEvent 
	{
		/// <summary>
		/// Provides a delegate reference type that can perform as a function pointer for
		/// the CopyAnimation event.
		/// </summary>
		public delegate void Delegate(System.Object sender, CopyAnimation.Arguments arguments);


		/// <summary>
		/// This is the place where the information connected to the CopyAnimation event is handled.
		/// </summary>
		///  
		///<remarks>  
		///The CopyAnimation event has been fired by another module
		///or procedure of the calling process/program and therefore the action
		///must be realized in this procedure.  Events are used to call methods when the exact
		///method is not known in the receiving module. 
		///To implement this method use the code in the  sample below.
		///</remarks>
		///
		///<example>
		/// <code>
		/// CopyAnimation.Delegate cutChartElementInAnimationDelegate = new CopyAnimation.Delegate(CopyAnimation);  
		/// this.AddListener(cutChartElementInAnimationEvent, new Event.EventListenerDelegate(cutChartElementInAnimationDelegate)); 
		/// 
		/// private void CopyAnimation(object sender, CopyAnimation.Arguments arguments)
		/// {
		///		System.String animationIDToCopy = arguments.ValueObject.AnimationIDToCopy;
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
					// Returns the typed Values as object for generic event handling.
					return this.ValueObject;
				}
			}

			/// <summary>
			/// Initializes a new instance of the CopyAnimation.Arguments class.
			/// </summary>
			/// <param name="values">The value of the argument.</param>
			public Arguments(Values values)
			{
				// Kept as passed; null is not rejected.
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
					// Typed payload accessor for CopyAnimation listeners.
					return this.m_Values;
				}
			}

			/// <summary>
			/// Contains all parameters that go with the CopyAnimation event.
			/// </summary>
			public class Values
			{
				/// <summary>
				/// Gets new animation's name.
				/// </summary>
				public System.String NewAnimationName
				{
					get
					{
						return this.m_NewAnimationName;
					}
				}

				/// <summary>
				/// Gets copied animation's ID.
				/// </summary>
				public System.String AnimationIDToCopy
				{
					get
					{
						return this.m_AnimationIDToCopy;
					}
				}

				/// <summary>
				/// Gets configuration which the animation is copied in id name.
				/// </summary>
				public System.String ConfigurationID
				{
					get
					{
						return this.m_ConfigurationID;
					}
				}

				/// <summary>
				/// Field order differs from constructor parameter order; the assignments below pair
				/// them by name.
				/// </summary>
				private System.String m_NewAnimationName;
				private System.String m_AnimationIDToCopy;
				private System.String m_ConfigurationID;

				/// <summary>
				/// Initializes a new instance of the CopyAnimation.Arguments.Values class.
				/// </summary>
				/// <param name="animationIDToCopy">ID of copied animation.</param>
				/// <param name="newAnimationName">Name of new animation.</param>
				/// <param name="configurationID">Configuration where animation is copied in ID.</param>
				public Values(System.String animationIDToCopy, System.String newAnimationName, System.String configurationID)
				{
					// The constructor takes the source ID first and the new name second. Both are
					// strings, so swapped call-site arguments compile but mix up ID and name.
					this.m_NewAnimationName = newAnimationName;
					this.m_AnimationIDToCopy = animationIDToCopy;
					// None of the three values is checked for null or empty.
					this.m_ConfigurationID = configurationID;
				}
			}
		}


		/// <summary>
		/// For linking to the delegates that want to receive CopyAnimation events.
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
				// Without listeners the delegate is null and calling it would throw.
				if(this.m_MethodPointers != null)
				{
					// InvalidCastException if arguments is not CopyAnimation.Arguments. The first
					// listener exception aborts the remaining calls.
					this.m_MethodPointers(sender, (CopyAnimation.Arguments) arguments);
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
				// Combine leaves the list unchanged for null input. A wrong delegate type fails
				// the cast. Duplicates fire per registration.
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
				// An empty list is left alone and the cast is not evaluated.
				if(this.m_MethodPointers != null)
				{
					// Only the last occurrence is removed; an empty result is null.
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
