/*
 * Broadcasts a single on-or-off flag for screen tips to every registered listener. AddListener
 * combines listeners into one multicast delegate and RemoveListener takes them out. Invoke passes
 * the sender and the cast Arguments to each listener in the order they were added.
 */
using System;

using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
    public class ChangeScreenTipsVisibility : IEvent
    {
        public void Invoke(object sender, IEventArgument arguments)
        {
            try
            {
                // An argument of any type other than ChangeScreenTipsVisibility.Arguments raises
                // InvalidCastException here, and the catch rethrows it unchanged to the caller of
                // Invoke.
                if (m_MethodPointers != null) m_MethodPointers(sender, (ChangeScreenTipsVisibility.Arguments)arguments);
            }
            catch (System.InvalidCastException) { throw; }
        }

        #region RegisterMethod

        public void AddListener(System.Delegate delegateObject)
        {
            try { m_MethodPointers = (ChangeScreenTipsVisibility.Delegate)System.Delegate.Combine(m_MethodPointers, delegateObject); }
            catch (System.InvalidCastException) { throw; }
        }

        public void RemoveListener(System.Delegate delegateObject)
        {
            try { if (m_MethodPointers != null) m_MethodPointers = (ChangeScreenTipsVisibility.Delegate)System.Delegate.Remove(m_MethodPointers, delegateObject); }
            catch (System.InvalidCastException) { throw; }
        }

        #endregion

        //Need something to hold the multiple delegates
        public delegate void Delegate(object sender, Arguments arguments);
        private ChangeScreenTipsVisibility.Delegate m_MethodPointers;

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
                public Values(bool visibility)
	            {
                    // The flag is fixed at construction. Values exposes no setter, so every change
                    // of visibility needs a new Arguments object.
                    m_Visibility = visibility;
	            }

                private bool m_Visibility;
                public bool Visibility
                {
                    get { return m_Visibility; }
                }
            }
        }
    }
}
