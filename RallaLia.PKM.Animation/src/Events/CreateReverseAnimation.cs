namespace RallaLia.PKM.Animation.Events
{
	using RallaLia.PKM.Diagnostics;

	/// <summary>
	/// Create a reverse-time animation event.
	/// </summary>
	public class CreateReverseAnimation : RallaLia.PKM.Events.IEvent 
	{
		/// <summary>
		/// Provides a delegate reference type that can perform as a function pointer for
		/// the CreateReverseAnimation event.
		/// </summary>
		public delegate void Delegate(object sender, CreateReverseAnimation.Arguments arguments);

		/// <summary>
		/// This is the place where the information connected to the CreateReverseAnimation event is handled.
		/// </summary>
		///  
		///<remarks>  
		///The CreateReverseAnimation event has been fired by another module
		///or procedure of the calling process/program and therefore the action
		///must be realized in this procedure.  Events are used to call methods when the exact
		///method is not known in the receiving module. 
		///To implement this method use the code in the  sample below.
		///</remarks>
		///
		///<example>
		/// <code>
		/// CreateReverseAnimation.Delegate chartInElementCreateDelegate = new CreateReverseAnimation.Delegate(CreateReverseAnimation);  
		/// this.AddListener(chartInElementCreateEvent, new Event.EventListenerDelegate(chartInElementCreateDelegate)); 
		/// 
		/// private void CreateReverseAnimation(object sender, CreateReverseAnimation.Arguments arguments)
		/// {
		///		string AnimationID = (string) arguments.ValueObject.KeyFrameDictionaryID;
		///}
		/// </code>
		///</example>
		public class Arguments : RallaLia.PKM.Events.IEventArgument
		{
			/// <summary>
			/// IEventArgument's ValueObject
			/// </summary>
			object RallaLia.PKM.Events.IEventArgument.ValueObject
			{
				get
				{
					// Returns the typed Values as object.
					return this.ValueObject;
				}
			}

			/// <summary>
			/// Initializes a new instance of the CreateReverseAnimation.Arguments class.
			/// </summary>
			/// <param name="values">The values of argument.</param>
			public Arguments(Values values)
			{
				// The values reference itself is not checked here.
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
					// Typed payload; its ID passed the null check in the Values constructor.
					return m_Values;
				}
			}

			/// <summary>
			/// Holds the ID of the animation to be reversed, exposed under the name
			/// KeyFrameDictionaryID.
			/// </summary>
			public class Values
			{
				/// <summary>
				/// Gets the key frame dictionary ID.
				/// </summary>
				public System.String KeyFrameDictionaryID
				{
					get
					{
						// The constructor rejects null before assigning, but an empty string can
						// still come through.
						return m_DictionaryID;
					}
				}

				/// <summary>
				/// Default is string.Empty.
				/// </summary>
				private System.String m_DictionaryID = System.String.Empty;

				/// <summary>
				/// Initialize a new instance of the CreateReverseAnimation.Arguments.Values class.
				/// </summary>
				/// <param name="animationID">The animation ID.</param>
				public Values(System.String animationID)
				{
					// Only null is checked; an empty ID is accepted. The check runs before the
					// field is assigned.
					Precondition.Check(!(animationID == null), "Null animation ID.");

					// The animation ID is exposed as KeyFrameDictionaryID, so listeners read the
					// same string under a different name.
					this.m_DictionaryID = animationID;
				}
			}
		}


		/// <summary>
		/// For linking to the delegates that want to receive CreateReverseAnimation events.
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
				// The null check keeps Invoke from failing when no listeners exist.
				if(this.m_MethodPointers != null)
				{
					// A wrong Arguments type throws InvalidCastException. A listener exception
					// skips the rest.
					this.m_MethodPointers(sender, (CreateReverseAnimation.Arguments) arguments);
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
				// Null input changes nothing. Only CreateReverseAnimation.Delegate passes the
				// cast. Duplicates run per registration.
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
				// When empty, both the removal and the cast are skipped.
				if(this.m_MethodPointers != null)
				{
					// Removes the last occurrence only; null once nothing is left.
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
