/*
 * Keeps one undo/redo stack per stack ID in a static table, building each lazily through Instance,
 * and forwards pushes, clears and multi-step undo or redo to it. The stack capacity comes from the
 * application settings when a manager is constructed. Multi-step undo and redo are bracketed by
 * two static events shared by all stacks, and the step count of the latest call is kept in a
 * static field that IsSingleStep reads.
 */
using System;
using System.Configuration;
using System.Collections;
using System.Collections.Generic;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.UndoRedo;

namespace RallaLia.PKM.UndoRedo
{
	public class UndoRedoManager
	{
        /// <summary>
        /// Used when the UndoStackMaxSize setting is absent, unparsable or below UndoStackMinSize.
        /// </summary>
        private static readonly int DefaultUndoStackMaxSize = 20;
        private static readonly int UndoStackMinSize = 1;
        private static readonly string UndoStackMaxSize_Key = "UndoStackMaxSize";
        /// <summary>
        /// Maps each stack ID to its manager; an entry set to null by Dispose counts as missing, so
        /// Instance builds a new manager for that ID.
        /// </summary>
        private static     Hashtable  m_InstanceTable = new Hashtable();
        private UndoRedoStack m_UndoRedoStack;
        private int           m_UndoStackMaxSize = DefaultUndoStackMaxSize;
        /// <summary>
        /// Static, so it holds the step count of the last Undo or Redo on any stack, not only this
        /// one.
        /// </summary>
        private static int m_Step = 0;

        private string m_StackID = string.Empty;
        /// <summary>
        /// Shared by all managers and raised around every Undo and Redo of every stack.
        /// </summary>
        private static EventHandler m_BlockingEvent;
        private static EventHandler m_ReleasingEvent;

        public int StackSize
        {
            get
            {
                return m_UndoRedoStack.Size;
            }
        }

        public event EventHandler UndoRedoEvent 
        {
            add 
            {
                m_UndoRedoStack.GUIEvent += value;
            }
            remove 
            {
                m_UndoRedoStack.GUIEvent -= value;
            }
        }

        public static event EventHandler BlockingEvent
        {
            add
            {
                m_BlockingEvent += value;
            }
            remove
            {
                m_BlockingEvent -= value;
            }
        }

        public static event EventHandler ReleasingEvent
        {
            add
            {
                m_ReleasingEvent += value;
            }
            remove
            {
                m_ReleasingEvent -= value;
            }
        }

        private UndoRedoManager( string stackID )
		{
            // Must run before the stack is built, because the stack receives m_UndoStackMaxSize at
            // construction; each new manager reads the setting again.
            LoadConfiguration();

            m_StackID = stackID;
            m_UndoRedoStack = new UndoRedoStack(stackID, m_UndoStackMaxSize) ;
		}

        public static UndoRedoManager Instance( string stackID )
        {
            if( m_InstanceTable[ stackID ] == null ) {
                m_InstanceTable[ stackID ] = new UndoRedoManager( stackID ) ;
            }
            return ( UndoRedoManager ) m_InstanceTable[ stackID ] ;
        }

        public void Dispose()
        {
            ClearUndo();
            ClearRedo();
            m_UndoRedoStack.Dispose();
            // Only the table slot is cleared; a reference a caller already holds still points to
            // this disposed manager.
            m_InstanceTable[m_StackID] = null;
        }

        public void Undo()
        {
            Undo(1);
        }

        public void Undo(int step)
        {
            // Set before the blocking event so its handlers can already read IsSingleStep; a step
            // of 0 or less makes no stack call but still raises both events.
            m_Step = step;

            if (m_BlockingEvent != null)
            {
                m_BlockingEvent(this, EventArgs.Empty) ;
            }

            for( int i = 0; i < step; i++ )
            {
                // One stack call per step; if a call throws, the releasing event is not raised.
                m_UndoRedoStack.Undo() ;
            }

            if (m_ReleasingEvent != null)
            {
                m_ReleasingEvent(this, EventArgs.Empty) ;
            }

        }

        public void Redo()
        {
            Redo(1);
        }

        public void Redo(int step)
        {
            m_Step = step;

            if (m_BlockingEvent != null)
            {
                m_BlockingEvent( this, EventArgs.Empty ) ;
            }

            for(int i = 0; i < step; i++)
            {
                m_UndoRedoStack.Redo() ;
            }

            if (m_ReleasingEvent != null)
            {
                m_ReleasingEvent( this, EventArgs.Empty ) ;
            }
        }

        public void PopUndoStackWithoutActing()
        {
            // Popping an empty undo stack is rejected here before the stack is touched.
            Invariant.Check( m_UndoRedoStack.GetUndoStack().Count > 0 ,"The undo stack has no element") ;
            m_UndoRedoStack.PopUndoStackWithoutActing() ;
        }

        public void ClearUndo()
        {
            m_UndoRedoStack.ClearUndoStack() ;
        }

        public void ClearRedo()
        {
            m_UndoRedoStack.ClearRedoStack();
        }

        public void Push(IUndoRedoOperation operation)
        {
            m_UndoRedoStack.Push(operation);
        }

        public IList<IUndoRedoOperation> GetUndoStack()
        {
            return m_UndoRedoStack.GetUndoStack() ;
        }

        public IList<IUndoRedoOperation> GetRedoStack()
        {
            return m_UndoRedoStack.GetRedoStack() ;
        }

        public static bool IsSingleStep
        {
            get
            {
                return m_Step == 1;
            }
        }

        public void BeginMarkedMode()
        {
            m_UndoRedoStack.BeginMarkedMode();
        }

        public void EndMarkedMode()
        {
            m_UndoRedoStack.EndMarkedMode();
        }

        private void LoadConfiguration( )
        {
            string undoStackMaxSizeString = ConfigurationManager.AppSettings[ UndoStackMaxSize_Key ] ;
            if( undoStackMaxSizeString != null ) {
                int intValueTmp ;
                // A failed parse leaves intValueTmp at 0, below the minimum, so the default
                // applies: "abc" or "0" give 20, while " 35 " gives 35.
                Int32.TryParse( undoStackMaxSizeString.Trim(), out intValueTmp ) ;

                m_UndoStackMaxSize = ( intValueTmp >= UndoStackMinSize ) ? 
                                     intValueTmp : DefaultUndoStackMaxSize ;
            }
        }
	}
}
