/*
 * Delivers the location of a saved source model, its knowledge object context and the file finder
 * to every subscribed handler. Listeners are kept in one multicast delegate that AddListener and
 * RemoveListener adjust, and Invoke calls it with the argument cast to Arguments. Unlike the
 * events that rethrow, all three methods catch InvalidCastException and return quietly. A
 * wrong-typed delegate is therefore never added or removed, and a wrong-typed argument is never
 * delivered, with no sign to the caller. Values runs Precondition checks on its three inputs
 * before storing them.
 */
#region Directives

using System;

using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.FileManagement;

#endregion

namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// This Event identifies the <see cref="ConfigurationFile"/> saved to the disk.
    /// </summary>
    /// <remarks>
    /// The <see cref="ConfigurationSaved"/> event carries the {Context, SourceModel, FileFinder} information 
    /// to the listeners.
    /// </remarks>
    [Serializable]
    public class ConfigurationSaved : IEvent
    {
        #region IEvent Implementation

        #region Invoke
        public void Invoke(object sender, IEventArgument configurationSavedEventArgs)
        {
            try
            {
                if (m_methodpointer != null)
                {
                    m_methodpointer(sender, (Arguments)configurationSavedEventArgs);
                }
            }
            catch (System.InvalidCastException)
            {
                // Returning here also swallows an InvalidCastException thrown from inside a
                // handler, and any handlers after it in the invocation list then do not run.
                return;
            }

        }
        #endregion

        #region AddListener
        public void AddListener(System.Delegate delegateObject)
        {
            try
            {
                m_methodpointer += (Delegate)delegateObject;
            }
            catch (System.InvalidCastException)
            {
                // A delegate of the wrong type is dropped here without error, so a mistyped
                // subscription simply never receives the event.
                return;
            }
        }
        #endregion

        #region RemoveListener
        public void RemoveListener(System.Delegate delegateObject)
        {
            try
            {
                if (m_methodpointer != null)
                {
                    // Subtraction takes out only the last matching occurrence, so a handler added
                    // twice needs two removals. A handler that is not registered leaves the list
                    // unchanged.
                    m_methodpointer -= (Delegate)(delegateObject);
                }
            }
            catch (System.InvalidCastException)
            {
                return;
            }
        }
        #endregion

        #endregion

        #region Delegate & Arguments

        #region Delegate

        public delegate void Delegate(object sender, Arguments arguments);

        #endregion

        #region Arguments

        public class Arguments : IEventArgument
        {
            #region Constructors

            public Arguments(Values values)
            {
                m_Values = values;
            }

            #endregion

            #region Public Interfaces

            #region Get Event Values

            object IEventArgument.ValueObject { get { return ValueObject; } }

            /// <summary>
            /// Handlers use this typed access. The explicit IEventArgument member returns this same
            /// reference typed as object, for code that only knows the interface.
            /// </summary>
            public Values ValueObject { get { return m_Values; } }

            #endregion

            #endregion

            #region Values

            public class Values
            {
                #region References

                /// <summary>
                /// Gets the source model location.
                /// </summary>
                /// <value>Returns the source model location.</value>
                public String SourceModelLocation
                {
                    get { return m_SourceModelLocation; }
                }

                /// <summary>
                /// Gets the knowledge object context.
                /// </summary>
                public KnowledgeObjectContext Context
                {
                    get { return m_KOContext; }
                }

                /// <summary>
                /// Gets the file finder object.
                /// </summary>
                public FileFinder FileFinder
                {
                    get { return m_FileFinder; }
                }

                #endregion

                #region Constructors
                /// <summary>
                /// Class Constructor.
                /// </summary>
                /// <param name="sourceModelLocation"><see cref="SourceModelLocation"/></param>
                /// <param name="context"><see cref="KnowledgeObjectContext"/></param>
                /// <param name="fileFinder"><see cref="FileFinder"/></param>
                public Values(String sourceModelLocation, KnowledgeObjectContext context, FileFinder fileFinder)
                {

                    // The location must be non-null and non-empty, though a string of spaces still
                    // passes. The context and file finder are then checked for null, and all three
                    // checks run before any field is assigned.
                    Precondition.Check(((sourceModelLocation != null) && (sourceModelLocation != String.Empty)), "ConfigurationSaved: sourceModelLocation string not valid.");
                    Precondition.ArgumentNotNull(context, "context");
                    Precondition.ArgumentNotNull(fileFinder, "fileFinder");

                    m_SourceModelLocation = sourceModelLocation;
                    m_KOContext = context;
                    m_FileFinder = fileFinder;
                }

                #endregion

                #region Private Fields

                /// <summary>
                /// The constructor replaces these initial values whenever it completes, so they
                /// only hold during field initialisation.
                /// </summary>
                private String m_SourceModelLocation = String.Empty;
                private KnowledgeObjectContext m_KOContext = null;
                private FileFinder m_FileFinder = null;

                #endregion 
            }

            #endregion

            #region Private Fields

            Values m_Values = null;

            #endregion
        }

        #endregion

        #endregion

        #region Private Fields

        Delegate m_methodpointer = null;
        #endregion
    }
}
