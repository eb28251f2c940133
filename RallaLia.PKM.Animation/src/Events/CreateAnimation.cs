namespace RallaLia.PKM.Animation.Events
{
	/// <summary>
	/// This is the delgate to use when interfacing with the CreateAnimation event.  You can declare a
	/// delegate with this type conveniently with the help of a template.
	/// </summary>
	public class CreateAnimation : RallaLia.PKM.Events.IEvent 
	{
		/// <summary>
		/// Provides a delegate reference type that can perform as a function pointer for
		/// the CreateAnimation event.
		/// </summary>
		public delegate void Delegate(System.Object sender, CreateAnimation.Arguments arguments);

		/// <summary>
		/// This is the place where the information connected to the CreateAnimation event is handled.
		/// </summary>
		///  
		///<remarks>  
		///The CreateAnimation event has been fired by another module
		///or procedure of the calling process/program and therefore the action
		///must be realized in this procedure.  Events are used to call methods when the exact
		///method is not known in the receiving module. 
		///To implement this method use the code in the  sample below.
		///</remarks>
		///
		///<example>
		/// <code>
		/// CreateAnimation.Delegate chartCloseDelegate = new CreateAnimation.Delegate(CreateAnimation);  
		/// this.AddListener(chartCloseEvent, new Event.EventListenerDelegate(chartCloseDelegate)); 
		/// 
		/// private void CreateAnimation(object sender, CreateAnimation.Arguments arguments)
		/// {
		///		string animationName = (System.String) arguments.ValueObject.AnimationName;
		///}
		/// </code>
		///</example>
		public class Arguments : RallaLia.PKM.Events.IEventArgument
		{
			/// <summary>
			/// Set only by the constructor and never replaced afterwards.
			/// </summary>
			private Values m_Values;

			/// <summary>
			/// IEventArgument's ValueObject
			/// </summary>
			object RallaLia.PKM.Events.IEventArgument.ValueObject
			{
				get
				{
					// The same Values instance as the typed property, returned as object.
					return this.ValueObject;
				}
			}

			/// <summary>
			/// Initializes a new instance of the CreateAnimation.Arguments class.
			/// </summary>
			/// <param name="values">The argument's value.</param>
			public Arguments(Values values)
			{
				// Stored without a null check.
				this.m_Values = values;
			}

			/// <summary>
			/// Typed payload accessor for CreateAnimation listeners.
			/// </summary>
			public Values ValueObject
			{
				get
				{
					return m_Values;
				}
			}

			/// <summary>
			/// Carries only the animation name.
			/// </summary>
			public class Values
			{
				/// <summary>
				/// Initializes a new instance of the CreateAnimation.Arguments.Values class.
				/// </summary>
				/// <param name="animationName">String. The animation's name.</param>
				public Values(System.String animationName)
				{
					// Overwrites the String.Empty initializer, so a null name reaches listeners as
					// null.
					this.m_AnimationName = animationName;
				}

				/// <summary>
				/// Animation's name
				/// </summary>
				private System.String m_AnimationName = System.String.Empty;

				/// <summary>
				/// Never changed after construction; there is no setter.
				/// </summary>
				public System.String AnimationName
				{
					get
					{
						return this.m_AnimationName;
					}
				}
			}
		}


		/// <summary>
		/// For linking to the delegates that want to receive CreateAnimation events.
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
				// Calling a null delegate would throw when no listener is registered.
				if(this.m_MethodPointers != null)
				{
					// InvalidCastException for a mismatched Arguments type. A throwing listener
					// stops the later ones.
					this.m_MethodPointers(sender, (CreateAnimation.Arguments) arguments);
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
				// A null delegateObject leaves the list unchanged. A wrong delegate type fails the
				// cast. Duplicate handlers run twice.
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
				// With no listeners the removal and its cast are both skipped.
				if(this.m_MethodPointers != null)
				{
					// Only the last matching registration goes; the field becomes null when the
					// list empties.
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
