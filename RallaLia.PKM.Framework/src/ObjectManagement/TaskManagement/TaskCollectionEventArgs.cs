using System;

using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.TaskManagement {
    
    /// <summary>
    /// Provides data for the
    /// <see cref="TaskCollection.CollectionChanged"/>.
    /// </summary>
    internal class TaskCollectionEventArgs : EventArgs {
        #region Data
        // members
        private CollectionAction m_CollectionAction;
        private ITask m_AffectedTask;
        #endregion

        #region Construction
        /// <summary>
        /// Initializes new instance of <see cref="TaskCollectionEventArgs"/>.
        /// </summary>
        /// <param name="affectedTask">
        /// <para>The task that was affected by the collection operation.</para>
        /// </param>
        /// <param name="collectionAction">
        /// <para>The action that caused the event.</para>
        /// </param>
        public TaskCollectionEventArgs(ITask affectedTask,
            CollectionAction collectionAction) {
            // A task is required for every action except Cleared, which affects the whole
            // collection. For Cleared the task may be null.
            if (collectionAction != CollectionAction.Cleared )
                 Precondition.ArgumentNotNull(affectedTask, "affectedTask");
            
            this.m_AffectedTask = affectedTask;
            this.m_CollectionAction = collectionAction;
        }
        #endregion Construction

        #region Properties

        /// <summary>
        /// Null for a Cleared action. For Added and Removed it is the task the action applied to.
        /// </summary>
        public ITask AffectedTask {
            get {
                return m_AffectedTask;
            }
        }

        public CollectionAction CollectionAction {
            get {
                return m_CollectionAction;
            }
        }
        #endregion Properties
    }
}
