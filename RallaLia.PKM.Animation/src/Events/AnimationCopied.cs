namespace RallaLia.PKM.Animation.Events
{
	/// <summary>
	/// This is the type of delegate to use when interfacing with the AnimationCopied event.  
	/// You can declare a delegate to this type conveniently with
	/// the template code AddEventHandler.
	/// </summary>
	public class AnimationCopied: RallaLia.PKM.Events.IEvent
	{
		/// <summary>
		/// Provides a delegate reference type that can perform as a function pointer for
		/// the AnimationCopied event.
		/// </summary>
		public delegate void Delegate(System.Object sender, AnimationCopied.Arguments arguments);

		/// <summary>
		/// This is the place where the information connected to the AnimationCopied event is handled.
		/// </summary>
		/// The AnimationCopied event has been fired by another module
		/// or procedure of the calling process/program 
		/// and therefore the action must be realized in this procedure.  
		/// Events are used to call methods when the exact method is not known in the receiving module.
		public class Arguments: RallaLia.PKM.Events.IEventArgument
		{
			/// <summary>
			/// IEventArgument's ValueObject
			/// </summary>
			object RallaLia.PKM.Events.IEventArgument.ValueObject
			{
				// Returns the same typed Values instance, so code holding only IEventArgument
				// reads the data as an object.
				get
				{
					return this.ValueObject;
				}
			}
			/// <summary>
			/// The values reference is stored as given, with no null check, so ValueObject may be
			/// null.
			/// </summary>
			public Arguments(Values values)
			{
				this.m_Values = values;
			}

			/// <summary>
			/// Type-specific value holder for this event's related data.
			/// </summary>
			private Values m_Values;

			/// <summary>
			/// Typed view of the payload. Listeners read it directly without casting from
			/// IEventArgument.ValueObject.
			/// </summary>
			public Values ValueObject
			{
				get
				{
					return this.m_Values;
				}
			}

			/// <summary>
			/// Arguments
			/// </summary>
			public class Values
			{
				/// <summary>
				/// Gets copied animation ID.
				/// </summary>
				public System.String CopiedAnimationID
				{
					get
					{
						return this.m_CopiedAnimationID;
					}
				}

				/// <summary>
				/// Gets copied animation name.
				/// </summary>
				public System.String CopiedAnimationName
				{
					get
					{
						return this.m_CopiedAnimationName;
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

				private System.String m_CopiedAnimationID;
				private System.String m_CopiedAnimationName;
				private System.String m_ConfigurationID;

				/// <summary>
				/// Initializes a new instance of the Values class.
				/// </summary>
				/// <param name="copiedAnimationID">Animation's ID.</param>
				/// <param name="copiedAnimationName">Animation's name.</param>
				/// <param name="configurationID">Configuration which the animation is copied in ID.</param>
				public Values(System.String copiedAnimationID, System.String copiedAnimationName, System.String configurationID)
				{
					// The three strings are stored unchecked; null or empty IDs reach listeners
					// unchanged.
					this.m_CopiedAnimationID = copiedAnimationID;
					this.m_CopiedAnimationName = copiedAnimationName;
					this.m_ConfigurationID = configurationID;
				}
			}
		}

		/// <summary>
		/// For linking to the delegates that want to receive AnimationCopied events.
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
				// Invoking a null delegate throws NullReferenceException, so with no listeners the
				// call does nothing.
				if(this.m_MethodPointers != null)
				{
					// The cast throws InvalidCastException when arguments is another event's
					// Arguments type. A null argument passes the cast and reaches listeners as
					// null. Listeners run in registration order, and an exception in one stops the
					// rest.
					this.m_MethodPointers(sender, (AnimationCopied.Arguments) arguments);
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
				// Combine with a null side returns the other side, so a null delegateObject leaves
				// the list unchanged. A delegate of a different type fails the cast even if its
				// signature matches. Adding the same delegate twice makes it run twice per Invoke.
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
				// With no listeners the cast below is skipped, so a wrongly typed delegate is not
				// reported here.
				if(this.m_MethodPointers != null)
				{
					// Remove drops the last matching entry only, ignores a delegate that is not
					// registered, and returns null once the final listener is gone.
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
