namespace RallaLia.PKM.Animation.Events
{
	using System;
	using RallaLia.PKM.Diagnostics;
	using RallaLia.PKM.Events;

	/// <summary>
	/// This is the delegate to use when interfacing with the animation's ExportRequested event. You can declare a
	/// delegate with this type conveniently with the help of a template.
	/// </summary>
	public class AnimationExportRequested : IEvent 
	{
		/// <summary>
		/// Provides a delegate reference type that can perform as a function pointer for
		/// the AnimationExportRequested event.
		/// </summary>
		public delegate void Delegate(Object sender, AnimationExportRequested.Arguments arguments);

		/// <summary>
		/// This is the place where the information connected to the AnimationExportRequested event is handled.
		/// </summary>
		///  
		///<remarks>  
		///The AnimationExportRequested event has been fired by another module
		///or procedure of the calling process/program and therefore the action
		///must be realized in this procedure.  Events are used to call methods when the exact
		///method is not known in the receiving module. 
		///To implement this method use the code in the  sample below.
		///</remarks>
		///
		///<example>
		/// <code>
		/// AnimationExportRequested.Delegate animationRequestedDelegate = new Event.EventListenerDelegate(AnimationExportRequested);  
		/// this.AddListener(animationRequestedEvent, animationRequestedDelegate );   
		/// 
		/// private void AnimationExportRequested(object sender, AnimationExportRequested.Arguments arguments)
		/// {
		///		System.Type exporterType = (System.Type) arguments.ValueObject.ExporterType; 
		///}
		/// </code>
		///</example>
		public class Arguments: IEventArgument
		{
			/// <summary>
			/// Type-specific value holder for this event's related data.
			/// </summary>
			private Values m_Values;

			/// <summary>
			/// Type specific value holder of the object flow event arguments
			/// </summary>
			System.Object IEventArgument.ValueObject
			{
				// Exposes the same Values instance as the typed property.
				get
				{
					return this.ValueObject;
				}
			}

			/// <summary>
			/// Initializes a new instance of the AnimationExportRequested.Argument class with the value parameter.
			/// </summary>
			/// <param name="values">The values of animation export requested event.</param>
			public Arguments(Values values)
			{
				// Stored as given, with no null check on values itself.
				this.m_Values = values;
			}

			/// <summary>
			/// Duplicated for IEventArgument
			/// </summary>
			public Values ValueObject
			{
				get
				{
					// Typed payload; its ExporterType passed the null check in the Values
					// constructor.
					return m_Values;
				}
			}

			/// <summary>
			/// Contains all info about animation export requested
			/// </summary>
			public class Values
			{
				/// <summary>
				/// The exported animation type
				/// </summary>
				private Type m_ExporterType;

				/// <summary>
				/// Gets the exported animation type
				/// </summary>
				public Type ExporterType
				{
					get
					{
						return this.m_ExporterType;
					}
				}

				/// <summary>
				/// Initializes a new instance of the AnimationExportRequested.Arguments.Values class with
				/// the specified exporter type.
				/// </summary>
				/// <param name="exporterType">The type of the exported animation.</param>
				public Values(Type exporterType)
				{
					// [Contrant] - Precondition
					Precondition.ArgumentNotNull(exporterType, "exporterType");

					// Stores the Type reference; the shown code never changes it after
					// construction.
					this.m_ExporterType = exporterType;
				}
			}
		}

		/// <summary>
		/// The delegate list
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
				// Invoking with no listeners would dereference a null delegate.
				if(this.m_MethodPointers != null)
				{
					// A mismatched Arguments type throws InvalidCastException before any listener
					// runs. An exception from one listener skips the listeners registered after
					// it.
					this.m_MethodPointers(sender, (AnimationExportRequested.Arguments) arguments);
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
		/// <param name="delegateObject">The delegate note which the event invoke when sensing.</param>
		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				// Combine ignores a null delegateObject. Only AnimationExportRequested.Delegate
				// instances pass the cast. Duplicates run once per registration.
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
				// With an empty list nothing is removed and the cast is not evaluated.
				if(this.m_MethodPointers != null)
				{
					// Removes the last matching registration only; null results when no listeners
					// remain.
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
