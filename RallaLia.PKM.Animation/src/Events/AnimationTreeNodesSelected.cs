namespace RallaLia.PKM.Animation.Events
{
	using System;
	using System.Collections;
	using RallaLia.PKM.Events;

	/// <summary>
	/// This is the delegate to use when interfacing with node selection event. You can declare a
	/// delegate with this type conveniently with the help of a template.
	/// </summary>
	public class AnimationTreeNodesSelected : IEvent 
	{
		/// <summary>
		/// Provides a delegate reference type that can perform as a function pointer for
		/// the AnimationTreeNodesSelected event.
		/// </summary>
		public delegate void Delegate(Object sender, AnimationTreeNodesSelected.Arguments arguments);

		/// <summary>
		/// This is the place where the information connected to the AnimationTreeNodesSelected event is handled.
		/// </summary>
		///  
		///<remarks>  
		///The AnimationTreeNodesSelected event has been fired by another module
		///or procedure of the calling process/program and therefore the action
		///must be realized in this procedure.  Events are used to call methods when the exact
		///method is not known in the receiving module. 
		///To implement this method use the code in the  sample below.
		///</remarks>
		///
		///<example>
		/// <code>
		/// AnimationTreeNodesSelected.Delegate nodeSelectedDelegate = new Event.EventListenerDelegate(AnimationTreeNodesSelected);  
		/// this.AddListener(animationTreeNodeSelectedEvent, nodeSelectedDelegate );   
		/// 
		/// private void AnimationTreeNodesSelected(object sender, AnimationTreeNodesSelected.Arguments arguments)
		/// {
		///		System.Collections.ArrayList selectedTimeList = arguments.ValueObject.TimeOfSelectedKeyFrames;
		///}
		/// </code>
		///</example>
		public class Arguments: IEventArgument
		{
			/// <summary>
			/// Initializes a new instance of the AnimationTreeNodesSelected.Arguments class.
			/// </summary>
			/// <param name="values">The event values of timing.</param>
			public Arguments(Values values)
			{
				// Stored without a null check.
				m_Values = values;
			}

			/// <summary>
			/// IEventArgument's ValueObject
			/// </summary>
			object IEventArgument.ValueObject
			{
				get
				{
					// Same instance as the typed ValueObject, returned as object.
					return this.ValueObject;
				}
			}

			/// <summary>
			/// The value object, a type-specific value holder for this event's related data.
			/// </summary>
			private Values m_Values;

			/// <summary>
			/// IEventArgument's ValueObject.
			/// </summary>
			public Values ValueObject
			{
				get
				{
					// Typed access to the selection payload.
					return this.m_Values;
				}
			}

			/// <summary>
			/// Contains all parameters that go with the AnimationTreeNodesSelected event.
			/// </summary>
			public class Values
			{
				/// <summary>
				/// The time of selected key frames.
				/// </summary>
				private ArrayList m_SelectedKeyFramesTime;

				/// <summary>
				/// Gets the time of selected key frames.
				/// </summary>
				/// <value>The time of selected key frames.</value>
				public ArrayList TimeOfSelectedKeyFrames
				{
					get
					{
						// The ArrayList is shared with the sender, so listeners see later changes
						// and their own changes affect the sender. Element types are not enforced
						// by ArrayList.
						return this.m_SelectedKeyFramesTime;
					}
				}

				/// <summary>
				/// Initializes a new instance of the AnimationTreeNodesSelected.Arguments.Values class.
				/// </summary>
				/// <param name="timeOfSelectedKeyFrames">The time of selected key frames.</param>
				public Values(ArrayList timeOfSelectedKeyFrames)
				{
					// Stores the caller's list by reference; null and empty lists are both
					// accepted.
					this.m_SelectedKeyFramesTime = timeOfSelectedKeyFrames;
				}
			}
		}

		
		/// <summary>
		/// Delegate list
		/// </summary>
		private Delegate m_MethodPointers;

		/// <summary>
		/// Calls the listeners of this event.
		/// </summary>
		/// <param name="arguments">The event argument.</param>
		/// <param name="sender">The object who raised this event.</param>
		public void Invoke(System.Object sender, RallaLia.PKM.Events.IEventArgument arguments)
		{
			try
			{
				// The null check avoids calling a null delegate when no one is registered.
				if(this.m_MethodPointers != null)
				{
					// InvalidCastException for a wrong Arguments type. Listeners run in
					// registration order, and an exception stops the rest.
					this.m_MethodPointers(sender, (AnimationTreeNodesSelected.Arguments) arguments);
				}
			}
			catch (InvalidCastException)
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
		/// <param name="delegateObject">The delegate note which the event invoke when sensing.</param>
		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				// Null delegateObject makes no change. Only AnimationTreeNodesSelected.Delegate
				// passes the cast. Duplicates are invoked once each.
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
				// When empty, no removal and no cast check take place.
				if(this.m_MethodPointers != null)
				{
					// The last matching registration is dropped; the list becomes null when
					// nothing is left.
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
