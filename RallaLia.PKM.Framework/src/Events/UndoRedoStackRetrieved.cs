using System;
using System.Windows.Forms ;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// Fires when the undo/redo stack has been retrieved.
    /// </summary>
    public class UndoRedoStackRetrieved : IEvent
    {
        #region Nested Classes

        /// <summary>
        /// Encloses event values.
        /// </summary>
        public class Arguments : IEventArgument
        {
            // constructor
            #region Constructors

            /// <summary>
            /// Constructs a structure transporting event values.
            /// </summary>
            /// <param name="values">The retrieved undo/redo stack.</param>
            public Arguments(Values values)
            {
                // Values is stored unchecked and may be null.
                m_Values = values;
            }

            #endregion
            #region IEventArgument Members
            /// <summary>
            /// Retrieves the values of this object in their primitive form.
            /// </summary>
            object IEventArgument.ValueObject
            {
                get
                {
                    return this.ValueObject;
                }
            }

            /// <summary>
            /// Retrieves the values of this object.
            /// </summary>
            public Values ValueObject
            {
                get
                {
                    return m_Values;
                }
            }
            #endregion

            #region Nested Types

            /// <summary>
            /// Encapsulates the event values.
            /// </summary>
            public class Values
            {
                #region Fields

                /// <summary>
                /// The retrieved undo/redo stack
                /// </summary>
                private ListBox.ObjectCollection m_Stack;

                #endregion Fields

                #region Properties
                /// <summary>
                /// Obtains the retrieved undo/redo stack
                /// </summary>
                public ListBox.ObjectCollection UndoRedoStack
                {
                    get
                    {
                        return m_Stack;
                    }
                }

                #endregion Properties

                #region Constructors

                /// <summary>
                /// Constructs an object containing all event values.
                /// </summary>
                /// <param name="undoRedoStack">The retrieved undo/redo stack.</param>
                public Values(ListBox.ObjectCollection undoRedoStack)
                {
                    // The ListBox collection is kept by reference, so it reflects later changes to
                    // that list box's items.
                    m_Stack = undoRedoStack;
                }

                #endregion
            }
            #endregion

            #region Nested Types

            #region Class member variables

            /// <summary>
            /// Holds event values.
            /// </summary>
            private Values m_Values;

            #endregion
            #endregion
        }

        /// <summary>
        /// The method signature for event delegation.
        /// </summary>
        public delegate void Delegate(object sender, Arguments arguments) ;

        #endregion Nested Types

        #region IEvent Members
        /// <summary>
        /// Invokes the registered events.
        /// </summary>
        public void Invoke(object sender, IEventArgument arguments)
        {
            // The catch rethrows, so a wrong argument type still surfaces as InvalidCastException.
            try
            {
                if (m_methodpointers != null)
                {
                    //invoke the registered handlers
                    m_methodpointers(sender, ((Arguments)arguments));
                }
            }
            catch (System.InvalidCastException)
            {
                throw;
            }
        }

        /// <summary>
        /// Adds to the events invocation list.
        /// </summary>
        /// <param name="delegateObject">The event handler.</param>
        public void AddListener(System.Delegate delegateObject)
        {
            try
            {
                // A mistyped delegate throws, and the catch passes the exception on.
                m_methodpointers += ((Delegate)delegateObject);
            }
            catch (System.InvalidCastException)
            {
                throw;
            }
        }

        /// <summary>
        /// Removes from the events invocation list.
        /// </summary>
        /// <param name="delegateObject">The event handler.</param>
        public void RemoveListener(System.Delegate delegateObject)
        {
            try
            {
                // Removing from an empty list is skipped.
                if (m_methodpointers != null)
                {
                    m_methodpointers -= ((Delegate)delegateObject);
                }
            }
            catch (System.InvalidCastException)
            {
                throw;
            }
        }

        #endregion IEvent Members

        #region Class member variables

        /// <summary>
        /// Method pointers.
        /// </summary>
        private Delegate m_methodpointers = null;

        #endregion
    }
}
