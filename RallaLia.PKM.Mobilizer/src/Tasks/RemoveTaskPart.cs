namespace RallaLia.PKM.Mobilizer.Tasks
{
	using RallaLia.PKM.Events;
	using RallaLia.PKM.Mobilizer.Parts;

	/// <summary>
	/// This class represents the event that is raised when a task part is removed.
	/// </summary>
	internal class RemoveTaskPart : RallaLia.PKM.Events.IEvent
	{
		#region Field
		/// <summary>
		/// Holds every subscribed listener as one combined delegate. It is null while nobody
		/// listens.
		/// </summary>
		private Delegate m_MethodPointers;
		#endregion

		/// <summary>
		/// Invokes the method.
		/// </summary>
		/// <param name="sender">The sender of the request.</param>
		/// <param name="arguments">The RemoveTaskPart event arguments.</param>
		public void Invoke(object sender, RallaLia.PKM.Events.IEventArgument arguments)
		{
			try
			{
				// Listeners run only when at least one is registered. An argument that is not an
				// Arguments instance throws InvalidCastException before any listener runs.
				if (this.m_MethodPointers != null)
					this.m_MethodPointers(sender, (Arguments) arguments);
			}
			catch (System.InvalidCastException)
			{
				throw;
			}
		}

		/// <summary>
		/// Adds the listen for the event.
		/// </summary>
		/// <param name="delegateObject">The method to use to listen for the event.</param>
		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				// A delegate of any other signature fails the cast with InvalidCastException and
				// leaves the listener list unchanged.
				this.m_MethodPointers += (Delegate) delegateObject;
			}
			catch (System.InvalidCastException)
			{
				throw;
			}
		}

		/// <summary>
		/// Removes the listen for the event.
		/// </summary>
		/// <param name="delegateObject">The method to stop listening for the event.</param>
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				// Removing a delegate that was never added changes nothing. Removing the last
				// listener sets the field back to null.
				if (this.m_MethodPointers != null)
					this.m_MethodPointers -= (Delegate) delegateObject;
			}
			catch (System.InvalidCastException)
			{
				throw;
			}
		}

		#region Nested Types

		public delegate void Delegate(object sender, Arguments arguments);

		/// <summary>
		/// This class represents the RemoveTaskPart event arguments.
		/// </summary>
		public class Arguments : RallaLia.PKM.Events.IEventArgument
		{
			#region Field
			private Values m_Values;
			#endregion

			/// <summary>Gets the event arguments value object.</summary>
			object IEventArgument.ValueObject
			{
				get { return this.ValueObject; }
			}

			/// <summary>Gets the event arguments value object.</summary>
			public Values ValueObject
			{
				get { return this.m_Values; }
			}

			#region Constructors
			public Arguments(Values values)
			{
				this.m_Values = values;
			}
			#endregion

			/// <summary>
			/// Provides values for the Arguments class
			/// </summary>
			public class Values
			{
				private Part m_Part;
				private string m_BinName;

				public Part Part
				{
					get { return this.m_Part; }
				}

				public string BinName
				{
					get { return this.m_BinName; }
				}

				#region Constructors
				public Values(Part part, string binName)
				{
					this.m_Part = part;
					this.m_BinName = binName;
				}

				/// <summary>
				/// For a part removed without naming a bin, BinName is string.Empty.
				/// </summary>
				public Values(Part part) : this(part, string.Empty) {}
				#endregion
			}
		}

		#endregion
	} // end class
} // end namespace
