using System;
using System.ComponentModel;
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.UserInterface.PropertyGrid;
using RallaLia.PKM.HierarchyTaskLinking.Task.TypeConverters;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.PropertiesObject
{
    /// <summary>
    /// Editable version of the Pro-only task options. Each setter that changes which options are
    /// visible calls TypeDescriptor.Refresh so the grid re-runs GetProperties.
    /// </summary>
    internal class ProOnlyTask : Task
    {
        /// <summary>
        /// Minimum number of steps to display.
        /// </summary>
        private const int MinNumberOfSteps = 1;
        /// <summary>
        /// Maximum number of steps to display.
        /// </summary>
        private const int MaxNumberOfSteps = 99;

        /// <summary>
        /// The message that is shown when invalid value is entered for the number of steps to display
        /// </summary>
        private const string NumberOfStepsToDisplayMessage = "You must enter an integer for the number of steps.";

        /// <summary>
        /// The title of the message dialog that is shown when displaying the above message.
        /// </summary>
        private const string NumberOfStepsToDisplayMessageTitle = "Set Number of Steps to Display";

        /// <summary>
        /// Create a new instance of the ProOnlyTask class
        /// </summary>
        /// <param name="task">The task object to create this property from.</param>
        public ProOnlyTask(ITask task) : base(task)
        { }


        /// <summary>
        /// Whether randomize steps order is on for the task.
        /// </summary>
        [Order(11)]
        [GlobalizedDisplayName(RandomizeStepOrderName)]
        [GlobalizedDescription(RandomizeStepOrderDescription)]
        [GlobalizedCategory(TaskCategoryName)]       
        public new bool RandomizeStepOrder
        {
            get { return m_Task.RandomizeStepOrder; }
            set 
            { 
                m_Task.RandomizeStepOrder = value;
                // Refresh makes the grid show or hide NumberOfStepsToDisplay straight away after
                // the toggle.
                TypeDescriptor.Refresh(this);
            }
        }

        /// <summary>
        /// Get the number of task steps to display when the task is performed in RALLALIA Viewer. An empty string means 
        /// that every step is to be displayed.
        /// </summary>
        [GlobalizedDescription(NumberOfStepsToDisplayDescription)]
        [GlobalizedCategory(TaskCategoryName)]
        [GlobalizedDisplayName(NumberOfStepsToDisplayName)]
        [Order(12)]        
        public new string NumberOfStepsToDisplay
        {
            get
            {
                return base.NumberOfStepsToDisplay;
            }

            set
            {
                // Empty input maps to -1, meaning every step is displayed. A null value throws on
                // Trim.
                if (value.Trim() == String.Empty)
                {
                    m_Task.NumberOfStepsToDisplay = -1;
                }
                else
                {
                    // Set the number of steps to display if we can convert the value into an integer.
                    int intValue;
                    // Integers are clamped to 1..99 rather than rejected. For example, "0" becomes
                    // 1 and "150" becomes 99.
                    if (Int32.TryParse(value.Trim(), out intValue))
                    {
                        // Force it to remain within the range (MinNumberOfSteps, MaxNumberOfSteps).
                        if (intValue < MinNumberOfSteps)
                        {
                            m_Task.NumberOfStepsToDisplay = MinNumberOfSteps;
                        }
                        else if (intValue > MaxNumberOfSteps)
                        {
                            m_Task.NumberOfStepsToDisplay = MaxNumberOfSteps;
                        }
                        else
                        {
                            m_Task.NumberOfStepsToDisplay = intValue;
                        }
                    }
                    else
                    {
                        // On text that does not parse, the previous value is kept.
                        MessageBox.Show(NumberOfStepsToDisplayMessage, NumberOfStepsToDisplayMessageTitle, MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk);
                    }
                }
            }
        }


        /// <summary>
        ///  Task completion setting.
        /// </summary>
        [GlobalizedCategory(TaskCategoryName)]
        [GlobalizedDisplayName(CompleteStepsInAnyOrderName)]
        [Order(8)]
        [GlobalizedDescription(CompleteStepsInAnyOrderDescription)]
        public new bool CompleteStepsInAnyOrder
        {
            get { return m_Task.CompleteStepsInAnyOrder; }
            set
            {
                m_Task.CompleteStepsInAnyOrder = value;
                // Refresh shows or hides the redo and finish-requirement rows, which depend on
                // this flag.
                TypeDescriptor.Refresh(this);
            }
        }

        /// <summary>
        /// Gets or sets AllowUsersToRedoSteps.
        /// </summary>
        [Order(9)]
        [GlobalizedDescription(AllowRedoStepsDescription)]
        [GlobalizedDisplayName(AllowRedoStepsName)]
        [GlobalizedCategory(TaskCategoryName)]      
        public new bool AllowUsersToRedoSteps
        {
            get { return m_Task.AllowUsersToRedoSteps; }
            set
            {
                m_Task.AllowUsersToRedoSteps = value;
            }
        }

        /// <summary>
        /// Gets or sets the completion requirement for the task.
        /// </summary>
        [GlobalizedDescription(StepCompletetionRequiredDescription)]
        [GlobalizedDisplayName(StepCompletetionRequiredName)]
        [Order(10)]
        [TypeConverter(typeof(TaskStepCompletionRequiredConverter))]
        [GlobalizedCategory(TaskCategoryName)]
        public new TaskStepCompletionRequiredOption FinishTaskWhenLastListedStepCompleted
        {
            get { return m_Task.FinishTaskWhenLastListedStepCompleted; }
            set
            {
                m_Task.FinishTaskWhenLastListedStepCompleted = value;
            }
        }
    }
}
