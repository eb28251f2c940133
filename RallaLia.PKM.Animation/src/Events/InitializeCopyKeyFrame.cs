namespace RallaLia.PKM.Animation.Events
{
	/// <summary>
	/// This is the delgate to use when interfacing with the InitializeCopyKeyFrame event.  You can declare a
	/// delegate with this type conveniently with the help of a template.
	/// </summary>
	public class InitializeCopyKeyFrame: RallaLia.PKM.Events.IEvent 
	{
		/// <summary>
		/// Provides a delegate reference type that can perform as a function pointer for
		/// the InitializeCopyKeyFrame event.
		/// </summary>
		public delegate void Delegate(System.Object sender, InitializeCopyKeyFrame.Arguments arguments);

		/// <summary>
		/// This is the place where the information connected to the InitializeCopyKeyFrame event is handled.
		/// </summary>
		///  
		///<remarks>  
		///The InitializeCopyKeyFrame event has been fired by another module
		///or procedure of the calling process/program and therefore the action
		///must be realized in this procedure.  Events are used to call methods when the exact
		///method is not known in the receiving module. 
		///To implement this method use the code in the  sample below.
		///</remarks>
		///
		///<example>
		/// <code>
		/// InitializeCopyKeyFrame.Delegate cutChartElementInAnimationDelegate = new InitializeCopyKeyFrame.Delegate(InitializeCopyKeyFrame);  
		/// this.AddListener(cutChartElementInAnimationEvent, new Event.EventListenerDelegate(cutChartElementInAnimationDelegate)); 
		/// 
		/// private void InitializeCopyKeyFrame(object sender, InitializeCopyKeyFrame.Arguments arguments)
		/// {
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
			/// Initializes a new instance of the InitializeCopyKeyFrame.Arguments class.
			/// </summary>
			/// <param name="values">Value of arguments.</param>
			public Arguments(Values values)
			{
				// Values has no fields, so a null values loses no data.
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
					// Empty payload; listeners react to the event alone.
					return this.m_Values;
				}
			}

			/// <summary>
			/// Contains all parameters that go with the InitializeCopyKeyFrame event.
			/// </summary>
			public class Values
			{
			}
		}


		/// <summary>
		/// For linking to the delegates that want to receive InitializeCopyKeyFrame events.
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
				// With no listeners the delegate is null, so the call is skipped.
				if(this.m_MethodPointers != null)
				{
					// A wrong Arguments type throws InvalidCastException. A throwing listener
					// stops those registered after it.
					this.m_MethodPointers(sender, (InitializeCopyKeyFrame.Arguments) arguments);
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
				// Combine with null leaves the list unchanged. A wrong delegate type fails the
				// cast. Duplicate registrations each run.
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
				// Skipped on an empty list, which also skips the type cast.
				if(this.m_MethodPointers != null)
				{
					// Removes the last matching registration; the list becomes null once empty.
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
