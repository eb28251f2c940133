using System;
using System.ComponentModel;
using System.Drawing.Design;

using RallaLia.PKM.HierarchyTaskLinking.Task.GUI;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.PropertiesObject
{
    /// <summary>
    /// Opens the full Task Properties dialog from the grid's "..." button.
    /// </summary>
    internal class TaskActionEditor : UITypeEditor
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public TaskActionEditor()
        { }

        /// <summary>
        /// Gets the edit feel for the editor.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
        /// <returns>An UITypeEditorEditStyle enum value. If the Editor does not support GUI elements like drop down or 
        /// modal dialog then it cannot override this method and will have default value.</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Edits the specified object's value using the editor style indicated by the GetEditStyle method.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
        /// <param name="provider">An IServiceProvider that this editor can use to obtain services.</param>
        /// <param name="value">The object to edit.</param>
        /// <returns>An object of the same type as the value parameter for the modified object.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without a grid context or service provider, it falls back to the base behaviour.
            if (context == null || context.Instance == null || provider == null)
            {
                value = base.EditValue(context, provider, value);
            }
            else
            {
                // Launch a new Task Properties dialog when the user clicks the "..." button in the property grid.
                Task targetTask = context.Instance as Task;
                TaskPropertiesDialog dialog = new TaskPropertiesDialog(targetTask.SourceTask);
                dialog.ShowDialog();
            }

            // The original value is returned unchanged. The dialog edits the underlying task
            // directly.
            return value;
        }
    }
}
