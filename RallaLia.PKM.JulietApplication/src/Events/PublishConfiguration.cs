/*
 * Requests that a configuration of a knowledge object file be published in a given output format
 * and size, and hands the request to every subscribed handler. AddListener and RemoveListener
 * merge handlers of the nested Delegate type into a single multicast field, and Invoke casts the
 * generic argument to Arguments and calls them in the order they were added. Arguments checks for
 * a null Values, and Values checks its name, filename and size when it is built. Nothing can
 * change those values afterwards.
 */
using System;
using System.Drawing;

using RallaLia.PKM.JulietApplication.Publishing;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.JulietApplication.Events
{
	public class PublishConfiguration : IEvent
	{
		public delegate void Delegate(object sender, Arguments arguments);
		private Delegate m_MethodPointers;

		#region IEvent Members

		public void Invoke(object sender, IEventArgument arguments)
		{
			if (m_MethodPointers != null)
			{
				// If a listener throws, the exception propagates and the remaining listeners are
				// not called.
				m_MethodPointers(sender, (Arguments)(object)arguments);
			}
		}

		public void AddListener(System.Delegate delegateObject)
		{
			// Only this class's Delegate type passes the cast; a mismatched delegate throws
			// InvalidCastException.
			m_MethodPointers += (Delegate)delegateObject;
		}

		public void RemoveListener(System.Delegate delegateObject)
		{
			if (m_MethodPointers != null)
			{
				m_MethodPointers -= (Delegate)delegateObject;
			}
		}
		#endregion

        #region Arguments Class
        /// <summary>
        /// Arguments class for PublishConfiguration event objects. 
        /// </summary>
        public class Arguments : IEventArgument
        {
            #region Values Class
            public class Values
            {
                #region Attributes

                #region m_ConfigurationName
                private string m_ConfigurationName;
                #endregion

                #region m_KnowledgeObjectFilename
                private string m_KnowledgeObjectFilename;
                #endregion

                #region m_OutputFormat
                private OutputFormat m_OutputFormat;
                #endregion


                #region m_PreferredSize

                /// <summary>
                /// The Size.Empty initializer is replaced in the constructor, which requires both
                /// dimensions to be positive.
                /// </summary>
                private Size m_PreferredSize = Size.Empty;

                #endregion

                #endregion

                #region Constructor

                /// <summary>
                /// For example, 800 by 600 passes the size check, while Size.Empty (0 by 0) or 800
                /// by 0 fails it. The output format is not checked.
                /// </summary>
                public Values(string configurationName, string knowledgeObjectFilename, OutputFormat outputFormat, Size preferredSize)
                {
                    Precondition.Check(configurationName != null, "configurationName can't be null.");
                    Precondition.Check(configurationName != string.Empty, "configurationName can't be empty.");
                    Precondition.Check(knowledgeObjectFilename != null, "knowledgeObjectFilename can't be null.");
                    Precondition.Check(knowledgeObjectFilename != string.Empty, "knowledgeObjectFilename can't be empty.");
                    Precondition.Check(preferredSize.Width > 0 && preferredSize.Height > 0, "Invalid publish size");

                    m_ConfigurationName = configurationName;
                    m_KnowledgeObjectFilename = knowledgeObjectFilename;
                    m_OutputFormat = outputFormat;
                    m_PreferredSize = preferredSize;
                }
                #endregion

                #region Public Properties
                public string ConfigurationName
                {
                    get
                    {
                        return m_ConfigurationName;
                    }
                }

                public string KnowledgeObjectFilename
                {
                    get
                    {
                        return m_KnowledgeObjectFilename;
                    }
                }

                public OutputFormat OutputFormat
                {
                    get
                    {
                        return m_OutputFormat;
                    }
                }

                public Size PreferredSize
                {
                    get
                    {
                        return m_PreferredSize;
                    }
                }
                #endregion
            }
            #endregion

            #region Attributes
            private Values m_Values;                // The values object
            #endregion

            #region Constructors
            public Arguments(Values values)
            {
                // Unlike most argument classes in these events, this one checks that values is not
                // null before storing it.
                Precondition.Check(values != null, "values can't be null.");
                m_Values = values;
            }
            #endregion

            #region IEventArguments Members

            /// <summary>
            /// Gives generic event code the same Values object as the typed property below.
            /// </summary>
            object IEventArgument.ValueObject
            {
                get
                {
                    return ValueObject;
                }
            }

            public Values ValueObject
            {
                get
                {
                    return m_Values;
                }
            }
            #endregion
        }
        #endregion
	}
}
