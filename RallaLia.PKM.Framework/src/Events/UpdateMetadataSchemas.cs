#region USING DIRECTIVES
using System;
using System.IO;

using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
#endregion USING DIRECTIVES

namespace RallaLia.PKM.Framework.Events
{

	/// <summary>
	/// The event that will be raised to update or check the metadata schemas
	/// of a N3D file.
	/// </summary>
	public class UpdateMetadataSchemas : IEvent
	{
		#region IEvent Members

		/// <summary>
		/// Invokes the internal event delegates
		/// </summary>
		/// <param name="sender">The object raising the event</param>
		/// <param name="eventArgs">An event argument of type <see cref="UpdateMetadataSchemas.Arguments" /></param>
		public void Invoke(object sender, IEventArgument eventArgs)
		{
			// As with the other swallowing events, an ApplicationException from one listener stops
			// the remaining listeners, and the caller sees the call as having succeeded.
			try
			{
				if (m_MethodPointers != null)
				{
					m_MethodPointers(sender, (Arguments)eventArgs);
				}
			}
			catch (ApplicationException)
			{
				// DO NOTHING IF A DELEGATE RAISES AN EXCEPTION. THIS ASSUMES THAT THE DELEGATES
				// HANDLE ALL EXCEPTIONAL CASES.
			}
		}

		/// <summary>
		/// Adds an event listener for the event.
		/// </summary>
		/// <param name="delegateObject">The delegate activity</param>
		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				// A delegate of the wrong type is dropped silently instead of being reported.
				m_MethodPointers += (Delegate) delegateObject;
			}
			catch (InvalidCastException)
			{
			}
		}

		/// <summary>
		/// Removes an event listener from the event.
		/// If the event handler is not hooked into the event, there should be no impact.
		/// </summary>
		/// <param name="delegateObject">The delegate activity to remove.</param>
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				// Removing from a null or non-matching list has no effect, and a wrongly typed
				// delegate is ignored.
				m_MethodPointers -= (Delegate) delegateObject;
			}
			catch (InvalidCastException)
			{
			}
		}

		#endregion IEvent Members

		private Delegate m_MethodPointers;

		/// <summary>
		/// Manages the event arguments.
		/// </summary>
		public class Arguments : IEventArgument
		{
			private Values m_Values;

			object IEventArgument.ValueObject
			{
				get
				{
					return ValueObject;
				}
			}

			/// <summary>
			/// Constructs the event argument.
			/// </summary>
			/// <param name="values">The argument values</param>
			public Arguments(Values values)
			{
				m_Values = values;
			}

			/// <summary>
			/// Retrieves the value objects
			/// </summary>
			public Values ValueObject
			{
				get
				{
					return m_Values;
				}
			}

			/// <summary>
			/// A class of argument values.
			/// </summary>
			public class Values
			{
				private string m_ThreeKOFileLocation;

				/// <summary>
				/// Initializes the update metadata schemas event arguments.
				/// </summary>
				/// <param name="threeKOFileLocation">The location of the file to update.</param>
				public Values(string threeKOFileLocation)
				{
					// The checks run in this order so that File.Exists is never asked about a null
					// path.
					Precondition.ArgumentNotNull(threeKOFileLocation, "threeKOFileLocation");
					// The file must exist at the moment the arguments are built. It may still be
					// removed before a listener opens it, so listeners cannot rely on it being
					// there.
					Precondition.Check(File.Exists(threeKOFileLocation), "UpdateMetadataSchemas : file to update does not exist.");

					m_ThreeKOFileLocation = threeKOFileLocation;
				}

				public string ThreeKOFileLocation
				{
					get
					{
						return m_ThreeKOFileLocation;
					}
				}
			}
		}

		/// <summary>
		/// The delegate method footprint for an <see cref="UpdateMetadataSchemas" /> listener.
		/// </summary>
		/// <param name="Sender">The sender of this event.</param>
		/// <param name="args"><see cref="UpdateMetadataSchemas" />The event arguments</param>
		public delegate void Delegate(object Sender, Arguments args);
	}
}
