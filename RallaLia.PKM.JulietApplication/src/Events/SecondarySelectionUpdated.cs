/*
 * Tells subscribed handlers that a secondary selection of hierarchy nodes has changed, and passes
 * the selected nodes. Listener handling matches ActivateProduct: a failed cast in Invoke,
 * AddListener or RemoveListener is written to Trace and then rethrown. Values keeps whatever Clone
 * returns for the collection it is given, not the caller's own reference.
 */
using System;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.JulietApplication.Events
{
	public class SecondarySelectionUpdated : IEvent
	{
		#region Delegate
		public delegate void Delegate(object sender, SecondarySelectionUpdated.Arguments arguments);
		private Delegate m_MethodPointers;
		#endregion

		#region IEvent Members

		public void Invoke(object sender, IEventArgument arguments)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// Because the catch wraps the whole call, an InvalidCastException thrown
					// inside a listener is also traced and rethrown, and later listeners are
					// skipped.
					m_MethodPointers(sender, (SecondarySelectionUpdated.Arguments)(object)arguments);
				}
			}
			catch (System.InvalidCastException error)
			{
				System.Diagnostics.Trace.WriteLine("Casting Exception: " + error.Message);
				throw;
			}
		}

		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				// A delegate of another type is traced and rethrown; adding a handler twice makes
				// it run twice.
				m_MethodPointers += (Delegate)delegateObject;
			}
			catch (System.InvalidCastException error)
			{
				System.Diagnostics.Trace.WriteLine("Casting Exception: " + error.Message);
				throw;
			}
		}

		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// Removing a handler that was never added leaves the list unchanged.
					m_MethodPointers -= (Delegate)delegateObject;
				}
			}
			catch (System.InvalidCastException error)
			{
				System.Diagnostics.Trace.WriteLine("Casting Exception: " + error.Message);
				throw;
			}
		}
		#endregion

		#region Arguments Class

        public class Arguments : IEventArgument
        {
			#region Values Class
            public class Values
			{
				#region SelectedNodes
				public IHierarchyNodeCollection SelectedNodes
				{
					get
					{
						return m_SelectedNodes;
					}
				}
                /// <summary>
                /// The collection created by this initializer is replaced in the constructor, so
                /// SelectedNodes never returns it.
                /// </summary>
                private IHierarchyNodeCollection m_SelectedNodes = new HierarchyNodeCollection();
				#endregion

				#region Constructor
                public Values(IHierarchyNodeCollection nodesToSelect)
				{
					// The cast to object makes this a plain reference comparison with null.
					Precondition.Check((object)nodesToSelect != null, "NodeSelectionUpdated: selectedNodes object not valid.");
					// Stores what Clone returns, not nodesToSelect itself.
					m_SelectedNodes = nodesToSelect.Clone();
				}
				#endregion
			}
			#endregion

			#region Attributes
			private Values m_Values;
			#endregion

            #region Constructors
            /// <summary>
            /// values is stored without a null check.
            /// </summary>
            public Arguments(Values values)
			{
				m_Values = values;
			}
			#endregion

            #region IEventArgument Members
            object IEventArgument.ValueObject
            {
                get
                {
                    return ValueObject;
                }
            }

			public Values ValueObject
			{
				get
				{
					return m_Values;
				}
			}
			#endregion
		}
        #endregion
	}
}
