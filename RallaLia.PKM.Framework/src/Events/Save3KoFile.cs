using System;
using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// Event used to save a 3KO file.
	/// </summary>
	public class Save3KOFile : IEvent
	{
		/// <summary>
		/// Arguments class for <see cref="Delegate">Save3KOFile delegate</see>.
		/// </summary>
		public class Arguments : IEventArgument
		{
			/// <summary>
			/// Values class for reference in <see cref="IEventArgument.ValueObject"/> class.
			/// </summary>
			public class Values
			{
				private KnowledgeObjectContext m_KOContext;

				/// <summary>
				/// Starts empty, but the constructor always replaces it with a non-empty string.
				/// </summary>
				private string	m_3KOFileLocation			=	string.Empty;
		        
				/// <summary>
				/// Property that provides the 
				/// <see cref="KnowledgeObjectContext">knowledge object context</see>.
				/// </summary>
				public KnowledgeObjectContext KnowledgeObjectContext
				{
					get{ return m_KOContext; }
				}

				/// <summary>
				/// Property that provides the desired 3KO file location. If provided, "Save 3KO File"
				/// will not start a file browser dialog to obtain the save location. 
				/// </summary>
				public string Desired3KOFileLocation
				{
					get{ return m_3KOFileLocation; }
				}

				/// <summary>
				/// Initializes a new instance of this class.
				/// </summary>
				/// 
				/// <param name="fileLocation">file location, when provided, no save file dialog 
				/// will be shown to the user.</param>
				/// <param name="context">the underlying model which will be saved
				/// as part of a document.</param>
				/// 
				/// <exception cref="System.ArgumentException">
				/// Invalid fileLocation string.<br></br>
				/// Invalid context object.
				/// </exception>
				public Values(string fileLocation, KnowledgeObjectContext context)
				{
					// Both null and empty are rejected, so every Values instance carries an actual
					// path and a context.
					Precondition.Check(fileLocation != null && fileLocation != string.Empty, "Save3KOFile: fileLocation string not valid.");
					Precondition.Check(context != null, "Save3KOFile: context object not valid.");

					// The path is stored as given, with no normalization or existence check.
					m_3KOFileLocation	=	fileLocation;
					m_KOContext			=	context;
				}
			}

			private Values m_Values;

			/// <summary>
			/// Initializes a new instance of <see cref="Arguments"/> class.
			/// </summary>
			/// <param name="values">Values container of this Arguments object.</param>
			public Arguments(Values values)
			{
				// Values is not checked here, so ValueObject can be null when null is passed.
				m_Values = values;
			}

			object IEventArgument.ValueObject {
				get{ return ValueObject; }
			}
			
			/// <summary>
			/// Values object containing data for Save3KOFile.
			/// </summary>
			public Values ValueObject
			{
				get{ return m_Values;}
			}
		}

		///<summary>
		///Method pointer delegate to current event.
		///</summary>
		///
		///<param name="sender">Object that raised the event</param>
		///<param name="arguments">Arguments for event.</param>
		///
		///<seealso cref="Save3KOFile.Arguments"/>
		public delegate void Delegate(object sender, Arguments arguments);

		/// <summary>
		/// Null until the first listener is added, and null again after the last one is removed.
		/// </summary>
		private Delegate m_methodpointers;

		/// <summary>
		/// Method to raise this event.
		/// </summary>
		///
		/// <param name="sender">The object raising this event.</param>
		/// <param name="arguments">Arguments for this event, should be an instance of 
		/// <see cref="Arguments"/>.</param>
		public void Invoke(object sender, IEventArgument arguments)
		{
			try
			{
				// Raising the event with no listeners does nothing.
				if (m_methodpointers != null)
				{
					// Subscribers run in the order they were added, and an exception in one skips
					// the rest. A non-Arguments argument fails this cast.
					m_methodpointers(sender, (Arguments) arguments);
				}
			}
			catch (System.InvalidCastException)
			{
				// The rethrow keeps the stack trace, and it also covers cast failures raised
				// inside a subscriber.
				throw;//throwing the exception to show the corresponding technical error reporting window.
			}
		}
		/// <summary>
		/// Add a delegate to be called when this event is raised.
		/// </summary>
		///
		/// <param name="delegateObject">Delegate should be of type Save3KoFile.Delegate.</param>
		///
		/// <exception cref="InvalidCastException">
		/// <paramref name="delegateObject"/> is not Save3KOFile.Delegate type.
		/// </exception>
		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				// The cast fails for any other delegate type. A null delegate leaves the chain
				// unchanged.
				m_methodpointers+=(Save3KOFile.Delegate)delegateObject;
			}
			catch (System.InvalidCastException)
			{
				throw;//throwing the exception to show the corresponding technical error reporting window.
			}
		}
        
        /// <summary>
		/// Remove a delegate from being called when this event is raised.
		/// </summary>
		///
		/// <param name="delegateObject">Delegate should be of type Save3KoFile.Delegate</param>
		///
		/// <exception cref="InvalidCastException">
		/// <paramref name="delegateObject"/> is not Save3KOFile.Delegate type.
		/// </exception>
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				if(m_methodpointers != null)
				{
					// Removes the last matching instance, so a delegate added twice must be
					// removed twice.
					m_methodpointers-=(Save3KOFile.Delegate) delegateObject;
				}
			}
			catch (System.InvalidCastException)
			{
				throw;//throwing the exception to show the corresponding technical error reporting window.
			}                   
		}
	}
}
