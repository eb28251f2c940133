using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject.Tasks;

namespace RallaLia.Extensibility.Producer.Tasks
{
    /// <summary>
    /// Represents a tree-based view for a set of tasks.
    /// A single object found in the hierarchy could contain one 
    /// or more KO objects.
    /// </summary>
    public interface ITaskExplorer
    {
        /// <summary>
        /// Subscribe to this to find out if options on the menu 
        /// should be updated.
        /// </summary>
        event EventHandler TreeSelectionChanged;

        /// <summary>
        /// Currently selected task, will be null if 
        /// nothing is selected.
        /// </summary>
        ITask SelectedTask { get; }

        /// <summary>
        /// Currently selected task steps, will contain null entries if 
        /// nothing is selected.
        /// </summary>
        IList<ITaskStep> SelectedTaskSteps { get; }

        /// <summary>
        /// The Context Menu associated with the task explorer
        /// </summary>
        ContextMenu ContextMenu { get; }

        /// <summary>
        /// Must be true to perform any other action with the 
        /// task explorer.
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Insert a task into the hierarchy.
        /// </summary>
        /// <param name="task">The task to add to the hierarchy.</param>
        /// <param name="selectTask">Whether the task should be selected.</param>
        void AddTask(ITask task, bool selectTask);

        /// <summary>
        /// Set the focus to the control, so tooltips display right.
        /// </summary>
        bool Focus();

        /// <summary>
        /// Hide the tree
        /// </summary>
        void Hide();

        /// <summary>
        /// Fired when the enabled state of the task explorer changes.
        /// </summary>
        event EventHandler EnabledChanged;
    }
}
