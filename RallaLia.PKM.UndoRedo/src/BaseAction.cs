/*
 * Defines the hooks an undoable action exposes: OnBefore runs before the action and OnAfter after
 * it, and each returns an undo/redo operation or null. Both defaults return null, so a subclass
 * produces a command only by overriding them.
 */
using System;
using System.Collections.Specialized;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;

namespace RallaLia.PKM.UndoRedo
{
    public abstract class BaseAction
    {

        /// <summary>
        /// Read once when the static fields are initialised, and shared by every action instance.
        /// </summary>
        protected static I3DFactory m_N3DFactory = KnowledgeObjectContext.N3DFactory;

        protected StringCollection m_BeforeActionIDList;
        protected IKnowledgeObjectContext m_KnowledgeObjectContext;

        public virtual IUndoRedoOperation OnBefore(
            object sender,
            EventArgs e)
        {
            return null;
        }

        public virtual IUndoRedoOperation OnAfter(
            object sender,
            EventArgs e)
        {
            return null;
        }
    }
}
