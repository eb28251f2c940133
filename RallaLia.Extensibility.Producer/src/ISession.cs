using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.Extensibility.Plugins.Tasks;

namespace RallaLia.Extensibility.Producer
{
    /// <summary>
    /// Created when a user opens a file or creates a new file. The main plugin is passed in.
    /// This class is also passed to services as specific as as possible to hide non-pertinent data.
    /// </summary>
    /// <remarks>
    /// This manages the KOContext. It also disposes of its resources when it is closed 
    /// and makes the data stream appropraite events happen when it is disposed.
    /// </remarks>
    public interface ISession
    {
        /// <summary>
        /// Expose a common colorDialog so that they all remember the custom color settings
        /// </summary>
        ColorDialog CurrentColorDialog { get; }

        /// <summary>
        /// Holds the current data.
        /// Will be null if no document is opened.  In the future, this may be something
        /// other than just a KO context.
        /// </summary>
        IKnowledgeObjectContext Context { get; }

        /// <summary>
        /// The undo manager.
        /// </summary>
        IUndoStack UndoRedoStack { get; }

        /// <summary>
        /// The part bins which are hosted as a plugin
        /// </summary>
        /// <remarks>
        /// This should have a lifetime which is at least a slight longer than the KOContext. 
        /// That is, it should never be constructed twice.
        /// </remarks>
        ICollection<ITaskPartsBin> PartBins { get; }

        /// <summary>
        /// A stand-in for the ID of the active KOContext
        /// </summary>
        string ActivePartBin { get; }

        /// <summary>
        /// Fired when the Knowledge Object Context has been activated.
        /// You can use the Context property of this ISession.
        /// </summary>
        event EventHandler ContextActivated;

        /// <summary>
        /// Fired before the knowledge object context has been disposed.
        /// </summary>
        event EventHandler ContextDisposed;

        /// <summary>
        /// Fired before the context is saved.
        /// </summary>
        event EventHandler FileSaving;

        /// <summary>
        /// Fired after the context is saved.
        /// </summary>
        event EventHandler FileSaved;

        /// <summary>
        /// Fired before the context is opened.
        /// </summary>
        event EventHandler FileOpening;

        /// <summary>
        /// Fired after the context is opened.
        /// </summary>
        event EventHandler FileOpened;

        /// <summary>
        /// Fires a file open dialog box and lets the user open the file.
        /// It also switches the context to the one associated with the file, 
        /// if it exists.
        /// </summary>
        /// <param name="fileName">The file to open.</param>
        /// <returns>Whether a file was succesfully opened.</returns>
        bool OpenFile(string fileName);

        /// <summary>
        /// Opens a file saving dialog and lets the user save a copy of their file 
        /// in a different location.
        /// </summary>
        /// <param name="context">The context to save.</param>
        bool SaveFile(IKnowledgeObjectContext context);

        /// <summary>
        /// Saves the file to the specified location
        /// </summary>
        /// <param name="destinationFileName">The destination location.</param>
        /// <param name="context">The context to save.</param>
        /// <returns>Whether it succeeded.</returns>
        bool SaveAsFile(string destinationFileName, IKnowledgeObjectContext context);

        /// <summary>
        /// Switches the context.
        /// </summary>
        /// <param name="context">The context to use.</param>
        /// <param name="newConfigurationID">
        /// The configuration Id to load.
        /// </param>
        void SwitchConfiguration(IKnowledgeObjectContext context, Guid newConfigurationID);

        /// <summary>
        /// Hides the task parts bins associated with the context.
        /// </summary>
        void HideTaskPartsBins();

        /// <summary>
        /// Shows the task parts bins associated with the context.
        /// </summary>
        void ShowTaskPartsBins();
    }

}
