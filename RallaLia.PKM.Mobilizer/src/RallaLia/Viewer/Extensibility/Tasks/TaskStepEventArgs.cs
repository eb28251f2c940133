using System;

using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.Viewer.Extensibility.Tasks
{
    /// <summary>
    /// Read-only event data raised for a task step. Task and step are required; message and
    /// additional information are optional.
    /// </summary>
    class TaskStepEventArgs : ITaskStepEventArgs
    {
        #region Attributes

        private ITask m_Task;
        private ITaskStep m_Step;
        private String m_Message;
        private object m_AdditionalInformation;

        #endregion

        #region Properties

        public ITask Task
        {
            get { return m_Task; }
        }

        public ITaskStep Step
        {
            get { return m_Step; }
        }

        /// <summary>
        /// String.Empty when the two-argument constructor is used. It can still be null if null is
        /// passed explicitly.
        /// </summary>
        public String Message
        {
            get { return m_Message; }
        }

        /// <summary>
        /// Null unless the four-argument constructor supplies a value.
        /// </summary>
        public Object AdditionalInformation
        {
            get { return m_AdditionalInformation; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="task">The task the message comes from</param>
        /// <param name="step">The step the message comes from</param>
        public TaskStepEventArgs(ITask task, ITaskStep step)
            : this(task, step, String.Empty)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="task">The task the message comes from</param>
        /// <param name="step">The step the message comes from</param>
        /// <param name="message">Message that has been set by the step</param>
        public TaskStepEventArgs(ITask task, ITaskStep step, String message)
            : this(task, step, message, null)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="task">The task the message comes from</param>
        /// <param name="step">The step the message comes from</param>
        /// <param name="message">Message that has been set by the step</param>
        /// <param name="additionalInformation">Data set by the step. This way the step
        /// can add additional information causing the event the message and WITHIN
        /// an object are refering to.</param>
        public TaskStepEventArgs(ITask task, ITaskStep step, String message, object additionalInformation)
        {
            // Only task and step are checked. Message and additional information are stored as
            // given.
            Precondition.ArgumentNotNull(task, "task");
            Precondition.ArgumentNotNull(step, "step");
            m_Task = task;
            m_Step = step;
            m_Message = message;
            m_AdditionalInformation = additionalInformation;
        }
        #endregion
    }
}
