using System;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.PropertiesObject
{
    /// <summary>
    /// Allows tagging task step actions with a metadata attribute that specifies which page
    /// to show an action on within the dialog window.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    internal class TaskStepActionEditorPageAttribute : Attribute
    {
        /// <summary>
        /// Set once by the constructor and never changed, so each tagged property maps to exactly
        /// one page.
        /// </summary>
        private StepActionEditorPageType m_PageToShow;

        /// <summary>
        /// The page this task action should be displayed with.
        /// </summary>
        public StepActionEditorPageType TargetPage
        {
            get { return m_PageToShow; }
        }

        /// <summary>
        /// Initializes the attribute with the target page for this action.
        /// </summary>
        /// <param name="pageToShow"></param>
        public TaskStepActionEditorPageAttribute(StepActionEditorPageType pageToShow)
        {
            // AllowMultiple is false, so a property can name only one page through this attribute.
            m_PageToShow = pageToShow;
        }
    }
}
