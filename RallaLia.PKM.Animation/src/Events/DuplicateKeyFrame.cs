namespace RallaLia.PKM.Animation.Events
{
	using System;
	using RallaLia.PKM.Events;
	using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;

	/// <summary>
	/// Duplicate key frame event definition.
	/// </summary>
	public class DuplicateKeyFrame: IEvent 
	{
		/// <summary>
		/// Provides a delegate reference type that can perform as a function pointer for
		/// the DuplicateKeyFrame event.
		/// </summary>
		public delegate void Delegate(Object sender, DuplicateKeyFrame.Arguments arguments);


		/// <summary>
		/// This is the place where the information connected to the DuplicateKeyFrame event is handled.
		/// </summary>
		///  
		///<remarks>  
		///The DuplicateKeyFrame event has been fired by another module
		///or procedure of the calling process/program and therefore the action
		///must be realized in this procedure.  Events are used to call methods when the exact
		///method is not known in the receiving module. 
		///To implement this method use the code in the  sample below.
		///</remarks>
		///
		///<example>
		/// <code>
		/// DuplicateKeyFrame.Delegate cutChartElementInAnimationDelegate = new DuplicateKeyFrame.Delegate(DuplicateKeyFrame);  
		/// this.AddListener(cutChartElementInAnimationEvent, new Event.EventListenerDelegate(cutChartElementInAnimationDelegate)); 
		/// 
		/// private void DuplicateKeyFrame(object sender, DuplicateKeyFrame.Arguments arguments)
		/// {
		///		System.TimeSpan time = arguments.ValueObject.TimeToPlaceDuplicateKeyFrame;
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
			/// Initializes a new instance of the DuplicateKeyFrame.Arguments class.
			/// </summary>
			/// <param name="values">The value of the argument.</param>
			public Arguments(Values values)
			{
				// Stored without a null check.
				this.m_Values = values;
			}

			/// <summary>
			/// Type-specific value holder for this event's related dat.
			/// </summary>
			private Values m_Values;

			public Values ValueObject
			{
				get
				{
					// Typed payload accessor for DuplicateKeyFrame listeners.
					return this.m_Values;
				}
			}

			/// <summary>
			/// Contains all parameters that go with the DuplicateKeyFrame event.
			/// </summary>
			public class Values
			{
				/// <summary>
				/// Gets key frame to duplicate.
				/// </summary>
				public KeyFrame KeyFrameToDuplicate
				{
					get
					{
						// A shared reference to the caller's KeyFrame, not a copy; it may be null,
						// since the constructor does not check it.
						return this.m_KeyFrameToDuplicate;
					}
				}

				/// <summary>
				/// Gets time to place dupliacted key frame.
				/// </summary>
				public TimeSpan TimeToPlaceDuplicateKeyFrame
				{
					get
					{
						// TimeSpan is a value type, so later changes by the caller do not affect
						// this value. Negative or zero times are not rejected.
						return this.m_TimeToPlaceDuplicateKeyFrame;
					}
				}

				/// <summary>
				/// Both fields are set only in the constructor.
				/// </summary>
				private KeyFrame m_KeyFrameToDuplicate;
				private TimeSpan m_TimeToPlaceDuplicateKeyFrame;

				/// <summary>
				/// Initializes a new instance of the DuplicateKeyFrame.Arguments.Values class.
				/// </summary>
				/// <param name="keyFrameToDuplicate">Key frame to duplicate.</param>
				/// <param name="timeToPlaceDuplicateKeyFrame">Time which dupliacted key frame will be placed.</param>
				public Values(KeyFrame keyFrameToDuplicate, TimeSpan timeToPlaceDuplicateKeyFrame)
				{
					// The key frame is stored by reference without a null check.
					this.m_KeyFrameToDuplicate = keyFrameToDuplicate;
					// The time is copied as a value, with no range check.
					this.m_TimeToPlaceDuplicateKeyFrame = timeToPlaceDuplicateKeyFrame;
				}
			}
		}


		/// <summary>
		/// For linking to the delegates that want to receive DuplicateKeyFrame events.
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
				// Calling the delegate with no listeners would throw, so the call is skipped.
				if(this.m_MethodPointers != null)
				{
					// InvalidCastException for a mismatched Arguments type. Listeners run in
					// registration order until one throws.
					this.m_MethodPointers(sender, (DuplicateKeyFrame.Arguments) arguments);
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
				// A null delegateObject is a no-op. Only DuplicateKeyFrame.Delegate passes the
				// cast. Duplicates fire each time.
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
				// When empty, neither the removal nor the cast happens.
				if(this.m_MethodPointers != null)
				{
					// Removes the last occurrence only; null when the list empties.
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
