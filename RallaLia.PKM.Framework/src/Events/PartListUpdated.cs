using System;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.Events;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// Event signifies the addition or removal of a dependant part from 
	/// a project within the system.
	/// </summary>
	public class PartListUpdated : IEvent
	{
		// Method pointers to delegates to be called
		public delegate void PartListUpdatedDelegate(Object Sender, Arguments args);

		/// <summary>
		/// Listeners run in the order they were added.
		/// </summary>
		private event PartListUpdatedDelegate m_MethodPointers;

		#region IEvent Members

		/// <summary>
		/// Invoke method pointers
		/// </summary>
		/// <param name="sender">Object that sent the event</param>
		/// <param name="eventArgs">Arguments</param>
		public void Invoke(Object sender, IEventArgument eventArgs)
		{
			try
			{
				// An ApplicationException from any listener is swallowed and stops later
				// listeners. Other exceptions, including a bad cast, reach the raiser.
				if(m_MethodPointers != null) m_MethodPointers(sender,(Arguments) eventArgs);
			}
            catch (ApplicationException) { }
		}

		/// <summary>
		/// Subscribe a new delegate
		/// </summary>
		/// <param name="delegateObject">New PartListUpdatedDelegate</param>
		public void AddListener(Delegate delegateObject)
		{
			try
			{
				// A delegate of the wrong type is silently not subscribed.
				m_MethodPointers += (PartListUpdatedDelegate) delegateObject;
			}
            catch (InvalidCastException) { }
		}

		/// <summary>
		/// Remove a delegate
		/// </summary>
		/// <param name="delegateObject">PartListUpdatedDelegate to remove</param>
		public void RemoveListener(Delegate delegateObject)
		{
			try
			{
				// A wrong-typed or unknown delegate is ignored.
				m_MethodPointers -= (PartListUpdatedDelegate) delegateObject;
			}
            catch (InvalidCastException) { }
		}
		#endregion

		/// <summary>
		/// Arguments to the part list updated event.
		/// </summary>
		public class Arguments : IEventArgument
		{
			/// <summary>
			/// Values for part list updated event.
			/// </summary>
			public class Values
			{
				#region Public Properties
				/// <summary>
				/// Gets the task that has been changed.
				/// </summary>
				public ITask Task
				{
					get { return m_Task;}
				}

				/// <summary>
				/// Gets the step that has been changed.
				/// </summary>
				public ITaskStep Step
				{
					get { return m_Step; }
				}

				/// <summary>
				/// Gets whether the part was added (true) or deleted (false).
				/// </summary>
				public bool Added
				{
					get { return m_Added; }
				}

				/// <summary>
				/// Gets the hierarchy node that was added or deleted.
				/// </summary>
				public IHierarchyNode HierarchyNode
				{
					get { return m_HierarchyNode; }
				}
				#endregion

				/// <summary>
				/// Constructs a new set of values.
				/// </summary>
				/// <param name="task">Task that has been changed.</param>
				/// <param name="step">Step that has been changed.</param>
				/// <param name="hierarchyNode">Hierarchy node signifying removal.</param>
				/// <param name="added">Whether node was added (true) or removed (false).</param>
				public Values(ITask task, ITaskStep step, IHierarchyNode hierarchyNode, bool added)
				{
					// None of the four inputs is checked, so the task, step and node may each be
					// null. Listeners read Added to tell an addition (true) from a removal
					// (false).
					m_Task = task;
					m_Step = step;
					m_Added = added;
					m_HierarchyNode = hierarchyNode;
				}

				#region Private Data Members
				/// <summary>
				/// Task that has been changed.
				/// </summary>
				private ITask m_Task;

				/// <summary>
				/// Step that has been changed.
				/// </summary>
				private ITaskStep m_Step;

				/// <summary>
				/// Whether the part was added (true) or removed (false).
				/// </summary>
				private Boolean m_Added;

				/// <summary>
				/// Hierarchy node signifying removal/addition
				/// </summary>
				private IHierarchyNode m_HierarchyNode;
				#endregion
			}

			private Values m_Values; //values member variable storing global arg info
	
			// Constructor for storing the event's values member variable
			public Arguments(Values values)
			{
				this.m_Values = values;
			}
	
			// Method that must be supported for implementing IEventArgument
			object IEventArgument.ValueObject
			{
				get {return this.ValueObject;}
			}
	
			// Return and cast our object back to the values structure
			public Values ValueObject
			{
				get {return this.m_Values;}
			}

		}
	}
}
