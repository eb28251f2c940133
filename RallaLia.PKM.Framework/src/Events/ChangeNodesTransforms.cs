/*
 * Broadcasts a change of hierarchy node transforms to registered listeners held in one multicast
 * delegate, using the same add, remove and invoke pattern as the sibling events. The payload is a
 * Values object built from two hashtables and a collection of locked assembly names. Each of the
 * three is passed to Precondition.ArgumentNotNull before it is stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
    public class ChangeNodesTransforms : IEvent
    {
        public void Invoke(object sender, IEventArgument arguments)
        {
            try
            {
                if (m_MethodPointers != null) m_MethodPointers(sender, (ChangeNodesTransforms.Arguments)arguments);
            }
            catch (System.InvalidCastException) { throw; }
        }

        #region RegisterMethod

        public void AddListener(System.Delegate delegateObject)
        {
            // With an empty list, Delegate.Combine returns the given delegate itself, so a first
            // listener of another delegate type fails the cast and the InvalidCastException is
            // rethrown. Registering one listener twice makes it run twice on each Invoke.
            try { m_MethodPointers = (ChangeNodesTransforms.Delegate)System.Delegate.Combine(m_MethodPointers, delegateObject); }
            catch (System.InvalidCastException) { throw; }
        }

        public void RemoveListener(System.Delegate delegateObject)
        {
            // Delegate.Remove drops the last occurrence of the listener and leaves the list
            // unchanged if the listener is absent. Once the last listener is removed, the list
            // becomes null.
            try { if (m_MethodPointers != null) m_MethodPointers = (ChangeNodesTransforms.Delegate)System.Delegate.Remove(m_MethodPointers, delegateObject); }
            catch (System.InvalidCastException) { throw; }
        }

        #endregion

        //Need something to hold the multiple delegates
        public delegate void Delegate(object sender, Arguments arguments);
        private ChangeNodesTransforms.Delegate m_MethodPointers;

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
                public Values(
                    Hashtable hierarchyNodeTransforms, 
                    Hashtable isWorldTransformTable, 
                    ICollection<String> lockedAssemblies)
	            {
                    Precondition.ArgumentNotNull(hierarchyNodeTransforms, "hierarchyNodeTransforms");
                    // The hashtable is kept by reference, so later changes the caller makes to it
                    // are seen by listeners that read HierarchyNodeTransforms.
                    m_HierarchyTransforms = hierarchyNodeTransforms;

                    Precondition.ArgumentNotNull(isWorldTransformTable, "isWorldTransformTable");
                    m_IsWorldTransformTable = isWorldTransformTable;

                    Precondition.ArgumentNotNull(lockedAssemblies, "lockedAssemblies");
                    // Unlike the hashtables, the assembly names are copied into a new list, so
                    // later changes to the caller's collection do not reach listeners. The getter
                    // hands this one list to every listener.
                    m_LockedAssemblies = new List<String>(lockedAssemblies);
	            }

                private System.Collections.Hashtable m_HierarchyTransforms;
                public System.Collections.Hashtable HierarchyNodeTransforms
                {
                    get { return m_HierarchyTransforms; }
                }

                private Hashtable m_IsWorldTransformTable;
                public Hashtable IsWorldTransformTable
                {
                    get { return m_IsWorldTransformTable; }
                }

                private System.Collections.Generic.ICollection<String> m_LockedAssemblies;
                public ICollection<String> LockedAssemblies
                {
                    get { return m_LockedAssemblies; }
                }
            }
        }
    }
}
