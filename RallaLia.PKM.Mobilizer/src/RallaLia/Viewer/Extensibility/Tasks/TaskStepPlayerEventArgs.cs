using System;
using RallaLia.Extensibility.Plugins.Tasks;

namespace RallaLia.Viewer.Extensibility.Tasks
{
    /// <summary>
    /// Read-only message data from a step player. Unlike TaskStepEventArgs, it carries no task or
    /// step and performs no checks.
    /// </summary>
    class TaskStepPlayerEventArgs : ITaskStepPlayerEventArgs
    {
        #region Attributes

        private String m_Message;
        private object m_AdditionalInformation;

        #endregion

        #region Properties

        /// <summary>
        /// Stored as passed. The one-argument constructor does not replace null with String.Empty.
        /// </summary>
        public String Message
        {
            get { return m_Message; }
        }

        public Object AdditionalInformation
        {
            get { return m_AdditionalInformation; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Message that has been set by the step</param>
        public TaskStepPlayerEventArgs(String message)
            : this(message, null)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Message that has been set by the step</param>
        /// <param name="additionalInformation">Data set by the step. This way the step
        /// can add additional information causing the event the message and WITHIN
        /// an object are refering to.</param>
        public TaskStepPlayerEventArgs(String message, object additionalInformation)
        {
            m_Message = message;
            // Null unless supplied by the caller.
            m_AdditionalInformation = additionalInformation;
        }

        #endregion
    }
}
