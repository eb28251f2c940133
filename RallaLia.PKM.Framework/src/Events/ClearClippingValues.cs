/*
 * Broadcasts a signal to clear clipping values to registered listeners with no data attached. The
 * nested Values type holds nothing, so listeners act on the event and the sender alone.
 * Registration and invocation use one multicast delegate, as in the sibling event classes.
 */
using System;

using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
    public class ClearClippingValues : IEvent
    {
        public void Invoke(object sender, IEventArgument arguments)
        {
            try
            {
                // Callers still have to pass a ClearClippingValues.Arguments, even one that wraps
                // an empty Values or null, because any other type fails this cast whenever
                // listeners exist.
                if (m_MethodPointers != null) m_MethodPointers(sender, (ClearClippingValues.Arguments)arguments);
            }
            catch (System.InvalidCastException) { throw; }
        }

        #region RegisterMethod

        public void AddListener(System.Delegate delegateObject)
        {
            // A null delegateObject leaves the list unchanged, since Delegate.Combine then returns
            // the other operand.
            try { m_MethodPointers = (ClearClippingValues.Delegate)System.Delegate.Combine(m_MethodPointers, delegateObject); }
            catch (System.InvalidCastException) { throw; }
        }

        public void RemoveListener(System.Delegate delegateObject)
        {
            try { if (m_MethodPointers != null) m_MethodPointers = (ClearClippingValues.Delegate)System.Delegate.Remove(m_MethodPointers, delegateObject); }
            catch (System.InvalidCastException) { throw; }
        }

        #endregion

        //Need something to hold the multiple delegates
        public delegate void Delegate(object sender, Arguments arguments);
        private ClearClippingValues.Delegate m_MethodPointers;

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
                public Values()
	            {
	            }
            }
        }
    }
}
