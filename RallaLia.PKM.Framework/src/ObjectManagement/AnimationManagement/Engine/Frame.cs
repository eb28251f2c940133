/*
 * Holds an ordered list of commands and two hashtables for hierarchy node transformations and
 * world-transform flags. Invoke runs the commands in list order, between LockDisplay and
 * UnlockDisplay events on the event hub found by the frame's key. Copying registers the frame with
 * the source's hub key and clones its three collections. The public accessors and methods throw
 * ObjectDisposedException once the frame is disposed.
 */
using System;
using System.Collections;
using System.ComponentModel;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Sound;


namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine
{
	public class Frame: SimpleEventAwareBase, IFrame
	{
        /// <summary>
        /// Each entry is cast to Command when invoked, so adding any other type makes Invoke throw
        /// InvalidCastException at that entry.
        /// </summary>
        private ArrayList m_Commands = new ArrayList();
        [Browsable(false)]
        public IList Commands
        {
            get
            {
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                return m_Commands;
            }
        }
        private Hashtable m_HierarchyNodeTransformations = new Hashtable();
        [Browsable(false)]
        public Hashtable HierarchyNodeTransformations
        {
            get
            {
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                return m_HierarchyNodeTransformations;
            }
        }
        private Hashtable m_IsWorldTransformTable = new Hashtable();
        [Browsable(false)]
        public Hashtable IsWorldTransformTable
        {
            get
            {
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(string.Empty);
                }
                return m_IsWorldTransformTable;
            }
        }

        /// <summary>
        /// The collections start empty; the key selects the hub that Invoke later looks up.
        /// </summary>
        public Frame(object eventHubKey) 
		{
            RegisterForEventNotification(eventHubKey);
		}

        /// <summary>
        /// The work is done by CopyFrom, which reads the source's private fields, so the source
        /// must be a Frame.
        /// </summary>
        protected Frame(Frame other)
        {
            Precondition.Check(other != null, "Illegal to call Frame copy constructor with null Frame to copy.");
            CopyFrom(other);
        }

		public virtual void Invoke()
		{
			if(m_IsDisposed)
			{
				throw new ObjectDisposedException(string.Empty);
			}

			// A missing hub is allowed: the commands still run, just without the lock and unlock
			// events.
			EventHub targetEventHub = EventHubController.Instance[EventHubKey];
            // The finally block sends UnlockDisplay even if a command or the lock event throws, so
            // the display is not left locked.
            try
            {
                if (targetEventHub != null)
                {
                    // This event will start lock of display logical for optimal performance during animation
                    targetEventHub.Events[typeof(LockDisplay)].Invoke(this, null);
                }
                Command command = null;
                // Commands run in list order; a command that throws stops the ones after it.
                for (int i = 0; i < Commands.Count; ++i)
                {
                    command = (Command)Commands[i];
                    command.Invoke();
                }
            }
            finally
            {
                if (targetEventHub != null)
                {
                    // This event will end lock of the display
                    targetEventHub.Events[typeof(UnlockDisplay)].Invoke(this, null);
                }
            }
		}

        public virtual void CopyFrom(IFrame iSourceFrame) 
		{
			if(m_IsDisposed)
			{
				throw new ObjectDisposedException(string.Empty);
			}

			Frame sourceFrame = iSourceFrame as Frame;
			if(sourceFrame.IsDisposed)
			{
				throw new ObjectDisposedException("iSourceFrame");
			}

            RegisterForEventNotification(sourceFrame.EventHubKey);
			// Clone is shallow: the lists are independent, but both frames share the same Command
			// objects and table values.
			m_Commands = (ArrayList)sourceFrame.m_Commands.Clone();
			m_HierarchyNodeTransformations = (Hashtable)sourceFrame.m_HierarchyNodeTransformations.Clone();
			m_IsWorldTransformTable = (Hashtable)sourceFrame.m_IsWorldTransformTable.Clone();
		}

        /// <summary>
        /// A second Dispose throws. The commands list is cleared but kept, while the two tables are
        /// set to null, and base disposal runs last.
        /// </summary>
        public override void Dispose()
		{
			if(m_IsDisposed)
			{
				throw new ObjectDisposedException(string.Empty);
			}

            if (m_Commands != null)
            {
                m_Commands.Clear();
            }
            if (m_IsWorldTransformTable != null)
            {
                m_IsWorldTransformTable.Clear();
                m_IsWorldTransformTable = null;
            }
            if (m_HierarchyNodeTransformations != null)
			{
                m_HierarchyNodeTransformations.Clear();
                m_HierarchyNodeTransformations = null;
			}

			base.Dispose();
		}
    }
}
