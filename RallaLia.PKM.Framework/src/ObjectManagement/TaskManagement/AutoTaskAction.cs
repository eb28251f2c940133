/*
 * Carries the settings of an automatic-play action: a message format, a prompt format, and whether
 * the callout floats. The constructor rejects null format strings through Precondition, and the
 * two format setters reject null through Invariant. As a result, both strings stay non-null for
 * the life of the object. Clone builds a separate instance from the current three values.
 */
using RallaLia.PKM.Events;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.Plugins;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.AssemblyManagement;

namespace RallaLia.PKM.Framework.ObjectManagement.TaskManagement
{
    /// <summary>
    /// 自动播放动作
    /// </summary>
    public class AutoTaskAction : IAutoTaskAction
	{
        private string m_MessageFormat;
        /// <summary>
        /// 氢气球上显示的消息
        /// </summary>
        /// <value>The text format.</value>
        public string MessageFormat
        {
            get { return m_MessageFormat; }
            set
            {
                // The null check in the setter keeps the rule the constructor sets up:
                // MessageFormat is never null.
                Invariant.ObjectNotNull(value, "value");
                m_MessageFormat = value;
            }
        }

        private string m_PromptFormat;
        public string PromptFormat
        {
            get { return m_PromptFormat; }
            set
            {
                // This uses the same non-null rule as MessageFormat, so a null prompt is refused
                // here as well as in the constructor.
                Invariant.ObjectNotNull(value, "value");
                m_PromptFormat = value;
            }
        }

        private bool m_IsCalloutFloating;
        public bool IsCalloutFloating
        {
            get { return m_IsCalloutFloating; }
            set { m_IsCalloutFloating = value; }
        }

        public AutoTaskAction(string messageFormat, string promptFormat, bool isCalloutFloating)
        {
            Precondition.ArgumentNotNull(messageFormat, "messageFormat");
            Precondition.ArgumentNotNull(promptFormat, "promptFormat");

            m_MessageFormat = messageFormat;
            m_PromptFormat = promptFormat;
            m_IsCalloutFloating = isCalloutFloating;
        }

        #region IAutoTaskAction 成员

        /// <summary>
        /// Clone passes the current values back through the constructor, so the copy passes the
        /// same null checks. Strings are immutable, so sharing them between the copy and the source
        /// is harmless.
        /// </summary>
        public IAutoTaskAction Clone()
        {
            return new AutoTaskAction(m_MessageFormat, m_PromptFormat, m_IsCalloutFloating);
        }

        #endregion
    }

}
