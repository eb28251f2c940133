using System;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Framework.UndoRedo
{
    /// <summary>
    /// Arguments of an undoable action: the context the action works on and the values it records
    /// (read back by the action's OnBefore/OnAfter to build its undo operation).
    /// </summary>
    public class UndoableActionArgs : EventArgs
    {
        private readonly IKnowledgeObjectContext m_Context;
        private readonly object[] m_Param;

        public UndoableActionArgs(IKnowledgeObjectContext context, params object[] param)
        {
            m_Context = context;
            m_Param = param;
        }

        /// <summary>
        /// The knowledge object context the action works on.
        /// </summary>
        public IKnowledgeObjectContext CurrentKnowledgeObjectContext
        {
            get { return m_Context; }
        }

        /// <summary>
        /// The values the action records, in the order the caller passed them.
        /// </summary>
        public object[] Param
        {
            get { return m_Param; }
        }
    }
}
