/*
 * Broadcasts a request to change the mouse cursor to any number of listeners. AddListener folds
 * each listener into one multicast delegate, and Invoke casts the generic argument to the nested
 * Arguments type. It then calls every registered listener in the order they were added, and each
 * one reads the Cursor carried in Arguments.Values.
 */
using System;
using System.Windows.Forms;

using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
    public class ChangeMouseCursor : IEvent
    {
        public void Invoke(object sender, IEventArgument arguments)
        {
            try
            {
                // The cast is evaluated only when at least one listener exists, so with no
                // listeners a wrong argument type goes unnoticed. A null argument passes the cast
                // and reaches listeners as null.
                if (m_MethodPointers != null) m_MethodPointers(sender, (ChangeMouseCursor.Arguments)arguments);
            }
            catch (System.InvalidCastException) { throw; }
        }

        #region RegisterMethod

        public void AddListener(System.Delegate delegateObject)
        {
            try { m_MethodPointers = (ChangeMouseCursor.Delegate)System.Delegate.Combine(m_MethodPointers, delegateObject); }
            catch (System.InvalidCastException) { throw; }
        }

        public void RemoveListener(System.Delegate delegateObject)
        {
            try
            {
                if (m_MethodPointers != null) m_MethodPointers = (ChangeMouseCursor.Delegate)System.Delegate.Remove(m_MethodPointers, delegateObject);
            }
            catch (System.InvalidCastException) { throw; }
        }

        #endregion

        //Need something to hold the multiple delegates
        public delegate void Delegate(object sender, Arguments arguments);
        private ChangeMouseCursor.Delegate m_MethodPointers;

        //need a class to hold values
        public class Arguments : IEventArgument
        {
            //Constructor
            public Arguments(Values values) { m_Values = values; }

            object IEventArgument.ValueObject { get { return ValueObject; } }

            public Values ValueObject { get { return m_Values; } }

            private Values m_Values;

            public class Values
            {
                public Values(Cursor cursor)
                {
                    // The constructor runs after the field initializer and always overwrites
                    // Cursors.Default, so passing a null cursor makes MouseCursor return null, not
                    // the default cursor.
                    m_CurrentMouseCursor = cursor;
                }

                private System.Windows.Forms.Cursor m_CurrentMouseCursor = System.Windows.Forms.Cursors.Default;

                public System.Windows.Forms.Cursor MouseCursor
                {
                    get { return m_CurrentMouseCursor; }
                }
            }
        }
    }
}
