namespace RallaLia.PKM.Animation.Events
{
	/// <summary>
	/// This is the delgate to use when interfacing with the CopyKeyFrame event.  You can declare a
	/// delegate with this type conveniently with the help of a template.
	/// </summary>
	public class CopyKeyFrame: RallaLia.PKM.Events.IEvent 
	{
		/// <summary>
		/// Provides a delegate reference type that can perform as a function pointer for
		/// the CopyKeyFrame event.
		/// </summary>
		public delegate void Delegate(System.Object sender, CopyKeyFrame.Arguments arguments);


		/// <summary>
		/// This is the place where the information connected to the CopyKeyFrame event is handled.
		/// </summary>
		///  
		///<remarks>  
		///The CopyKeyFrame event has been fired by another module
		///or procedure of the calling process/program and therefore the action
		///must be realized in this procedure.  Events are used to call methods when the exact
		///method is not known in the receiving module. 
		///To implement this method use the code in the  sample below.
		///</remarks>
		///
		///<example>
		/// <code>
		/// CopyKeyFrame.Delegate cutChartElementInAnimationDelegate = new CopyKeyFrame.Delegate(CopyKeyFrame);  
		/// this.AddListener(cutChartElementInAnimationEvent, new Event.EventListenerDelegate(cutChartElementInAnimationDelegate)); 
		/// 
		/// private void CopyKeyFrame(object sender, CopyKeyFrame.Arguments arguments)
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
			/// Initializes a new instance of the CopyKeyFrame.Arguments class.
			/// </summary>
			/// <param name="values">The value of the argument.</param>
			public Arguments(Values values)
			{
				// Values holds no data, so even a null values loses nothing for listeners.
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
					// Listeners receive no data here; the event alone is the signal.
					return this.m_Values;
				}
			}

			/// <summary>
			/// Contains all parameters that go with the CopyKeyFrame event.
			/// </summary>
			public class Values
			{
			}
		}


		/// <summary>
		/// For linking to the delegates that want to receive CopyKeyFrame events.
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
				// An empty listener list is a null delegate; the check avoids
				// NullReferenceException.
				if(this.m_MethodPointers != null)
				{
					// A wrong Arguments type throws InvalidCastException. Listeners run in order,
					// and one that throws stops the rest.
					this.m_MethodPointers(sender, (CopyKeyFrame.Arguments) arguments);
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
				// Null input is a no-op through Combine. A delegate that is not
				// CopyKeyFrame.Delegate fails the cast. Duplicates each run.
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
				// Skipped when nothing is registered, which also skips the type cast.
				if(this.m_MethodPointers != null)
				{
					// Removes the last matching entry; null once the list is empty.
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
