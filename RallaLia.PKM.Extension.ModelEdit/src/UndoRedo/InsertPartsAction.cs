/*
 * Undoes and redoes a part insertion as the inverse of DeletePartsAction. It wraps a delete action
 * built in the committed state and swaps its operations: Commit restores the parts by rolling the
 * delete back, and Rollback removes them by committing it.
 */
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.Attachments;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.ModelManagement;

namespace RallaLia.PKM.Extension.ModelEdit.UndoRedo
{
    internal class InsertPartsAction : IAtomicAction 
    {
        #region Constructor

        /// <summary>
        /// The wrapped action starts committed, so right after construction CanCommit is true and
        /// CanRollback is false.
        /// </summary>
        public InsertPartsAction(IKnowledgeObjectContext context, IDictionary<IHierarchyPartNode, IHierarchyPartNode> insertingPartsAndReference, IList<IAttachRelationship> insertAttachRelationships) 
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.Check(insertingPartsAndReference != null && insertingPartsAndReference.Count > 0, "insertingParts is invalid");

            m_DeletePartsAction = new DeletePartsAction(context, insertingPartsAndReference, insertAttachRelationships);

            m_KnowledgeObjectContext = context;
        }
        #endregion

        #region IAtomicAction
        public void Commit() 
        {
            m_DeletePartsAction.Rollback();
        }
        
        public void Rollback() 
        {
            m_DeletePartsAction.Commit();
        }
        
        /// <summary>
        /// Both flags mirror the wrapped action's opposite flag, so the two actions always agree on
        /// which step is allowed next.
        /// </summary>
        public bool CanRollback
        {
            get { return m_DeletePartsAction.CanCommit; }
        }

        public bool CanCommit
        {
            get { return m_DeletePartsAction.CanRollback; }
        }

        public string Description  
        {
            get { return ItemDescription; }
        }
        #endregion

        #region Data Members
        private IKnowledgeObjectContext m_KnowledgeObjectContext;
        
        private DeletePartsAction	    m_DeletePartsAction;
        private static readonly string	ItemDescription = "Insert Geometry";
        #endregion
    }
}
