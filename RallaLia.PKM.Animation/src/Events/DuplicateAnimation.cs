namespace RallaLia.PKM.Animation.Events
{
	using RallaLia.PKM.Diagnostics;

	/// <summary>
	/// This is the delgate to use when interfacing with the DuplicateAnimation event.  You can declare a
	/// delegate with this type conveniently with the help of a template.
	/// </summary>
	public class DuplicateAnimation: RallaLia.PKM.Events.IEvent 
	{
		/// <summary>
		/// Provides a delegate reference type that can perform as a function pointer for
		/// the DuplicateAnimation event.
		/// </summary>
		public delegate void Delegate(object sender, DuplicateAnimation.Arguments arguments);

		/// <summary>
		/// This is the place where the information connected to the DuplicateAnimation event is handled.
		/// </summary>
		///  
		///<remarks>  
		///The DuplicateAnimation event has been fired by another module
		///or procedure of the calling process/program and therefore the action
		///must be realized in this procedure.  Events are used to call methods when the exact
		///method is not known in the receiving module. 
		///To implement this method use the code in the  sample below.
		///</remarks>
		///
		///<example>
		/// <code>
		/// DuplicateAnimation.Delegate cutChartElementInAnimationDelegate = new DuplicateAnimation.Delegate(DuplicateAnimation);  
		/// this.AddListener(cutChartElementInAnimationEvent, new Event.EventListenerDelegate(cutChartElementInAnimationDelegate)); 
		/// 
		/// private void DuplicateAnimation(object sender, DuplicateAnimation.Arguments arguments)
		/// {
		///		string AnimationID = (string) arguments.ValueObject.KeyFrameDictionaryID;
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
					// Returns the typed Values as object.
					return this.ValueObject;
				}
			}

			/// <summary>
			/// Initializes a new instance of the DuplicateAnimation.Arguments class.
			/// </summary>
			/// <param name="values">The value of the argument.</param>
			public Arguments(Values values)
			{
				// The values reference is not validated here.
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
			/// Holds the ID of the animation to duplicate, exposed as KeyFrameDictionaryID.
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
						// Not null after construction, but it may be empty.
						return m_DictionaryID;
					}
				}

				/// <summary>
				/// Default is string.Empty.
				/// </summary>
				private System.String m_DictionaryID = System.String.Empty;

				/// <summary>
				/// Initialize a new instance of the DuplicateAnimation.Arguments.Values class.
				/// </summary>
				/// <param name="animationID">The animation ID.</param>
				public Values(System.String animationID)
				{
					// Only null is rejected; an empty string passes. The check runs before the
					// field is set.
					Precondition.Check(!(animationID == null), "Null animation ID.");

					// The animation ID is stored under the dictionary ID name, so listeners read
					// the same string.
					this.m_DictionaryID = animationID;
				}
			}
		}

		
		/// <summary>
		/// For linking to the delegates that want to receive DuplicateAnimation events.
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
				// An empty listener list is a null delegate; the check prevents a
				// NullReferenceException.
				if(this.m_MethodPointers != null)
				{
					// A wrong Arguments type throws InvalidCastException. The first listener
					// exception aborts the rest.
					this.m_MethodPointers(sender, (DuplicateAnimation.Arguments) arguments);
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
				// Null input is ignored by Combine. A wrong delegate type fails the cast.
				// Duplicates are called per registration.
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
				// An empty list skips both the removal and its cast.
				if(this.m_MethodPointers != null)
				{
					// The last matching entry is removed; null once none remain.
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
