#region USING DIRECTIVES

using System;

using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Events;

#endregion


namespace RallaLia.PKM.Framework.Events
{
	#region CLASS : UpdateNodeRegion

	/// <summary>
	/// Raised when the node's region needs to be updated.
	/// </summary>
	public class UpdateNodeRegion : IEvent
	{
		#region IEvent Members
        
		/// <summary>
		/// Invokes the internal event delegates
		/// </summary>
		/// <param name="sender">The object raising the event</param>
		/// <param name="arguments">An event argument of type <see cref="UpdateNodeRegion.Arguments" /></param>
		public void Invoke(object sender, IEventArgument arguments)
		{
			// Only InvalidCastException is named here, and it is rethrown unchanged. Every
			// exception from a listener therefore reaches the raiser.
			try
			{
				if (m_MethodPointers != null)
				{
					m_MethodPointers(sender, (Arguments) arguments);
				}
			}
			catch (InvalidCastException)
			{
				throw;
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
				// Unlike UpdateLeftIcons, a delegate of the wrong type throws back to the caller
				// rather than being ignored.
				m_MethodPointers += (Delegate) delegateObject;
			}
			catch (InvalidCastException)
			{
				throw;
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
				// The guard skips the removal when nothing is attached. Delegate removal from null
				// would also yield null, so the result is the same either way.
				if(m_MethodPointers != null)
				{
					m_MethodPointers -= (Delegate) delegateObject;
				}
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}

		#endregion

		private Delegate m_MethodPointers;

		#region CLASS : Arguments

		/// <summary>
		/// Manage the arguments of the event.
		/// </summary>
		public class Arguments : IEventArgument
		{
			#region IEventArgument Members

			object IEventArgument.ValueObject
			{
				get
				{
					return ValueObject;
				}
			}

			#endregion

			#region CONSTRUCTORS

			/// <summary>
			/// Initializes the update node region event
			/// </summary>
			/// <param name="values">The values are the arguments.</param>
            public Arguments(Values values)
			{
				m_Values = values;
			}

			#endregion

			#region ACCESSORS/MUTATORS

			/// <summary>
			/// Returns the value object for this argument.
			/// </summary>
			public Values ValueObject
			{
				get
				{
					return m_Values;
				}
			}

			#endregion

			#region CLASS : Values

			/// <summary>
			/// Argument values for the update node region event.
			/// </summary>
			public class Values
			{
				
				#region CONSTRUCTORS

				/// <summary>
				/// Constructs an arguments object.
				/// </summary>
				/// <param name="node">The node that has moved in the model.</param>
				/// <param name="newTransform">The new transformation.</param>
				/// <param name="oldTransform">The old transformation.</param>
				public Values(IHierarchyPartNode node, IMatrix4x4 newTransform, IMatrix4x4 oldTransform)
				{
					// Neither the node nor the transforms are checked for null. Listeners must
					// handle a missing old or new transform.
					m_HierarchyPartNode = node;
					m_NewTransformation = newTransform;	
					m_OldTransformation = oldTransform;
				}

				#endregion	// CONSTRUCTORS

				#region PROPERTIES

                /// <summary>
                /// Returns the old transformation.
                /// </summary>
                public IMatrix4x4 OldTransformation
                {
                    // Both transforms can be replaced after construction, so a listener that runs
                    // later sees any change an earlier listener made to the same Values instance.
                    get
                    {
                        return m_OldTransformation;
                    }
                    set
                    {
                        m_OldTransformation = value;
                    }
                }

				/// <summary>
				/// Returns the new transformation.
				/// </summary>
				public IMatrix4x4 NewTransformation
				{
					get
					{
						return m_NewTransformation;
					}
                    set
                    {
                        m_NewTransformation = value;
                    }
				}

                /// <summary>
				/// Returns the node they want to update.
				/// </summary>
				public IHierarchyPartNode Node
				{
					// The node cannot be changed after construction; only the transforms can.
					get
					{
						return m_HierarchyPartNode;
					}
				}

				#endregion	// PROPERTIES

				#region VARIABLES

				private IMatrix4x4 m_NewTransformation;
				private IMatrix4x4 m_OldTransformation;
                private IHierarchyPartNode m_HierarchyPartNode;

				#endregion	// VARIABLES
			}

			#endregion	// CLASS : Values

			#region ATTRIBUTES

			private Values	m_Values;

			#endregion
		}

		#endregion

		/// <summary>
		/// The delegate method footprint for an update node region listener.
		/// </summary>
		/// <param name="sender">The sender of this event.</param>
		/// <param name="arguments">The event arguments.</param>
		public delegate void Delegate(object sender, Arguments arguments);
	}

	#endregion	// CLASS : UpdateNodeRegion
}
