/*
 * Announces a newly created configuration to registered listeners by name, file name and ID.
 * Unlike most sibling events, cast failures are discarded here rather than rethrown. A wrong
 * argument type makes Invoke return without calling anyone, and a listener that fails the cast is
 * not added. The Values constructor checks the name, file name and ID through Precondition.Check
 * before storing them.
 */
using System;

using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Events
{
    public class ConfigurationCreated : IEvent
    {
        public void Invoke(object sender, IEventArgument ConfigurationCreatedEventArgs)
        {
            try
            {
                // The cast happens before any listener runs, so an argument of the wrong type
                // makes Invoke return silently with no listener called.
                if (m_methodpointer != null) m_methodpointer(sender, (ConfigurationCreated.Arguments)ConfigurationCreatedEventArgs);
            }
            catch (System.InvalidCastException) { }
        }

        #region RegisterMethod

        public void AddListener(System.Delegate delegateObject)
        {
            // A delegate of another type fails the cast only while the list is empty. With
            // listeners present, Delegate.Combine itself throws ArgumentException, which this
            // catch does not handle.
            try { m_methodpointer = (ConfigurationCreated.Delegate)System.Delegate.Combine(m_methodpointer, delegateObject); }
            catch (System.InvalidCastException) { }
        }

        public void RemoveListener(System.Delegate delegateObject)
        {
            // A failed cast skips the assignment, so the listener list stays as it was.
            try { if (m_methodpointer != null) m_methodpointer = (ConfigurationCreated.Delegate)System.Delegate.Remove(m_methodpointer, delegateObject); }
            catch (System.InvalidCastException) { }
        }

        #endregion

        //Need something to hold the multiple delegates
        public delegate void Delegate(object sender, Arguments arguments);
        private ConfigurationCreated.Delegate m_methodpointer;

        //need a class to hold values
        public class Arguments : IEventArgument
        {
            //Constructor
            public Arguments(Values values) { m_Values = values; }

            object IEventArgument.ValueObject { get { return ValueObject; } }

            public Values ValueObject { get { return m_Values; } }

            private Values m_Values;

            public class Values
            {
                // the filename of the newly created configuration
                public System.String FileName { get { return m_FilePath; } }
                // the name for the new config
                public System.String NewConfigurationName { get { return m_NewConfigurationName; } }
                // the ID for the new config
                public System.Guid NewConfigurationID { get { return m_NewConfigurationID; } }

                // store these values in member variables
                private System.String m_NewConfigurationName = System.String.Empty;
                private System.String m_FilePath = System.String.Empty;
                /// <summary>
                /// The constructor replaces these initial values every time.
                /// </summary>
                private System.Guid m_NewConfigurationID = System.Guid.Empty;

                public Values(System.String newConfigurationName, System.String filename, System.Guid newConfigurationID)
                {
                    // The null test comes first, so a null name makes the condition false instead
                    // of throwing at Length, because && stops at the first false operand. A name
                    // such as "Plan" has Length 4 and passes.
                    Precondition.Check(newConfigurationName != null && newConfigurationName.Length > 0, "ConfigurationCreated: Configuration name cannot be null or empty.");
                    // The file name follows the same rule as the name: it must be non-null and
                    // have a Length above 0.
                    Precondition.Check(filename != null && filename.Length > 0, "ConfigurationCreated: file name cannot be null or empty.");
                    Precondition.Check(!newConfigurationID.Equals(System.Guid.Empty), "ConfigurationCreated: ID cannot be empty.");

                    m_NewConfigurationName = newConfigurationName;
                    m_FilePath = filename;
                    m_NewConfigurationID = newConfigurationID;
                }

            }
        }
    }
}
