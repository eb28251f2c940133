using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StepProperties;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.Extensibility.Producer;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.PropertiesObject
{
    /// <summary>
    /// Editor that aids with Task Properties objects of type TaskStep.
    /// </summary>
    internal class TaskStepActionEditor : UITypeEditor
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public TaskStepActionEditor()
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
                // Launch a new Task Step Properties dialog when the user clicks the "..." button in the property grid.
                TaskStepActionEditorPageAttribute attribute = context.PropertyDescriptor.Attributes[typeof(TaskStepActionEditorPageAttribute)] as TaskStepActionEditorPageAttribute;
                TaskStep taskStepProperty = context.Instance as TaskStep;
                // These casts assume a concrete KnowledgeObjectContext whose Host is an
                // IProducerHost.
                KnowledgeObjectContext targetKOC = taskStepProperty.Context as KnowledgeObjectContext;
                IProducerHost targetProducerHost = targetKOC.Host as IProducerHost;

                //it should be certain about the type of property here.
                AdvancedPropertiesDialog dialog = new AdvancedPropertiesDialog(taskStepProperty.SourceTaskStep, targetProducerHost, attribute.TargetPage);
                dialog.ShowDialog();
                value = context.PropertyDescriptor.GetValue(context.Instance);
            }

            // The dialog changes the step directly; the step's value is returned, since Mono's grid
            // writes back whatever is returned.
            return value;
        }
    }
}
