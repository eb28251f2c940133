/*
 * Carries the knowledge object context to be saved and the file finder for a save event; the
 * constructor rejects null for either, so both are set for the object's whole life.
 */
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.FileManagement;
using System;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.JulietApplication.FileManager
{
    /// <summary>
    /// 文件保存事件的事件参数。
    /// </summary>
    public class FileSaveEventArgs : EventArgs
    {
        private FileFinder m_FileFinder; // 文件查找器。
        private IKnowledgeObjectContext m_Context; // 对象上下文。

        #region 公共属性

        /// <summary>
        /// 获取需要保存的对象上下文。
        /// </summary>
        public IKnowledgeObjectContext Context
        {
            get
            {
                // The field is only assigned by the constructor after its null check, so this
                // check passes for every constructed instance.
                Precondition.ObjectNotNull(m_Context, "m_Context");
                return m_Context;
            }
        }

        /// <summary>
        /// 获取文件查找器。
        /// </summary>
        public FileFinder FileFinder
        {
            get { return m_FileFinder; }
        }

        #endregion

        #region 构造函数

        /// <summary>
        /// 初始化 FileSaveEventArgs 类的新实例。
        /// </summary>
        /// <param name="context">要保存的对象上下文。</param>
        /// <param name="fileFinder">文件查找器。</param>
        public FileSaveEventArgs(IKnowledgeObjectContext context, FileFinder fileFinder)
        {
            // Both arguments are checked before either field is assigned, so a failed check ends
            // construction before any state is stored.
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            m_Context = context;
            m_FileFinder = fileFinder;
        }

        #endregion
    }
}
