/*
 * Presents an ITask to a property grid as a set of attributed properties, each forwarding to the
 * wrapped task held in m_Task. Properties only some users may change (step order, redo, completion
 * rule, steps to display) are read-only here and carry a "Producer Pro Only" tag in their
 * description; ProOnlyTask hides them with settable versions that use the same names and Order
 * values. GetProperties then filters the grid's property list from current task values, so some
 * entries appear only when another option is on. ProOnlyTask's setters call TypeDescriptor.Refresh
 * so the grid asks for the list again after such a change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;            

using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.UserInterface.PropertyGrid;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.HierarchyTaskLinking.Task.TypeConverters;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.PropertiesObject
{

    public class Task : GlobalizedPropertyObject
    {
        /// <summary>
        /// These display strings are protected so ProOnlyTask can put the same names, descriptions
        /// and category on its hiding properties, making the two versions show up as one entry.
        /// </summary>
        protected const string TaskCategoryName = "Task";
        protected const string CompleteStepsInAnyOrderName = "Complete steps in any order";

        protected const string CompleteStepsInAnyOrderDescription = "Allow users to complete the task steps in any order.";
        protected const string AllowRedoStepsName = "Allow users to redo steps";
        protected const string AllowRedoStepsDescription = "Allow users to redo steps which have already been passed or failed.";
        protected const string StepCompletetionRequiredName = "Finish task when user completes";
        protected const string StepCompletetionRequiredDescription = "The steps required for the task to be completed.";
        protected const string RandomizeStepOrderName = "Randomize the displayed step order";
        protected const string RandomizeStepOrderDescription = "Randomize the displayed order of steps.";
        protected const string NumberOfStepsToDisplayName = "Display only (steps)";
        protected const string NumberOfStepsToDisplayDescription = "The number of steps to display.";

        private const string TaskNameName = "Name";
        private const string TaskNameDescription = "The name of the task.";
        private const string TaskDescriptionName = "Description";
        private const string TaskDescriptionDescription = "A description of the task.";
        private const string StepCountName = "Number of steps";
        private const string StepCountDescription = "The total number of steps in the task.";
        private const string TaskIDName = "ID";
        private const string TaskIDDescription = "A unique identifier for the task, which can be used in the Viewer API to manage the task.";
        private const string TaskScreenTipsVisibleName = "Workspace ScreenTips visible";
        private const string ScreenTipsVisibleDescription = "Whether ScreenTips will be visible in the Workspace when the task is performed.";
        private const string TaskPartsBinScreenTipsVisibleName = "Parts Bin ScreenTips visible";
        private const string PartsBinScreenTipsVisibleDescription = "Whether ScreenTips will be visible in the Parts Bin when the task is performed.";

        /// <summary>
        /// GetProperties compares descriptor names against these strings, so each must match its
        /// property's name exactly; if a property is renamed and its constant is not, the filter
        /// stops finding it and that entry is never hidden.
        /// </summary>
        private const string CompleteStepsInAnyOrderPropertyName = "CompleteStepsInAnyOrder";
        private const string AllowRedoStepsPropertyName = "AllowUsersToRedoSteps";
        private const string StepCompletetionRequiredPropertyName = "FinishTaskWhenLastListedStepCompleted";
        private const string RandomizeStepOrderPropertyName = "RandomizeStepOrder";

        private const string InitialPartsBinWidthName = "Initial Parts Bin width (px)";
        private const string InitialPartsBinWidthDescription = "The width of the Parts Bin (in number of pixels) when the task is started in RALLALIA Viewer.";
        private const string InvalidPartsBinWidthMessageTitle = "Set Parts Bin Width";

        /// <summary>
        /// The name of the number of steps to display property.
        /// </summary>
        private const string NumberOfStepsToDisplayPropertyName = "NumberOfStepsToDisplay";
        private const string AllowAutomaticPartAttachmentName = "Allow automatic part attachment";
        private const string AllowAutomaticPartAttachmentDescription = "Whether the Attach command will be available on the shortcut menu when the task is performed.";
        private const string ProducerProOnlyDescriptionTag = " (Producer\u00A0Pro Only)";

        /// <summary>
        /// Store the task to make it accessible in derived classes.
        /// </summary>
        protected readonly ITask m_Task;


        /// <summary>
        /// m_Task is set only here and is readonly, so every property of one instance reads and
        /// writes the same task for the object's whole life.
        /// </summary>
        public Task(ITask task)
        {
            Invariant.ObjectNotNull(task, "task");
            m_Task = task;
        }


        /// <summary>
        /// Get the task's name.
        /// Set the task's name, while providing the end-users
        /// with feedback when the name is empty (in case they do not notice this behaviour).
        /// </summary>
        [GlobalizedDescription(TaskNameDescription)]
        [GlobalizedCategory(TaskCategoryName)]
        [GlobalizedDisplayName(TaskNameName)]
        [Order(0)]
        public string Name
        {
            get
            {
                return m_Task.Name;
            }
            set
            {
                // Blank or whitespace-only input shows a message and returns early, so the old
                // name is kept; value must not be null, since Trim is called on it.
                if (value.Trim().Equals(String.Empty))
                {
                    MessageBox.Show(Resources.Strings.String.EmptyTaskNameErrorMessage, Application.ProductName, MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation);
                    return;
                }

                // Surrounding whitespace is dropped before storing, e.g. "  Front panel " becomes
                // "Front panel".
                m_Task.Name = value.Trim();
            }
        }


        /// <summary>
        /// Get the task's description.
        /// </summary>
        [GlobalizedDescription(TaskDescriptionDescription)]
        [GlobalizedCategory(TaskCategoryName)]
        [GlobalizedDisplayName(TaskDescriptionName)]
        [Order(1)]       
        public string Description
        {
            get
            {
                return m_Task.Description;
            }
            set
            {
                // Unlike Name, the description is stored as given, without trimming, and an empty
                // string is accepted.
                Precondition.ArgumentNotNull(value, "value");
                m_Task.Description = value;
            }
        }

        /// <summary>
        /// Get the Workspace screen tips visible on task.
        /// </summary>
        [GlobalizedDescription(ScreenTipsVisibleDescription)]
        [GlobalizedCategory(TaskCategoryName)]
        [GlobalizedDisplayName(TaskScreenTipsVisibleName)]
        [Order(5)]
        public bool ScreenTipsVisible
        {
            get { return m_Task.ScreenTipsVisible; }
            set { m_Task.ScreenTipsVisible = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the parts bin screen tips on task.
        /// </summary>
        /// <value><c>true</c> if [parts bin screen tips visible]; otherwise, <c>false</c>.</value>
        [GlobalizedDescription(PartsBinScreenTipsVisibleDescription)]
        [GlobalizedCategory(TaskCategoryName)]
        [GlobalizedDisplayName(TaskPartsBinScreenTipsVisibleName)]
        [Order(6)]
        public bool PartsBinScreenTipsVisible
        {
            get { return m_Task.PartsBinScreenTipsVisible; }
            set { m_Task.PartsBinScreenTipsVisible = value; }
        }

        /// <summary>
        /// Get whether the attach action is allowed.
        /// </summary>
        [GlobalizedDescription(AllowAutomaticPartAttachmentDescription)]
        [GlobalizedCategory(TaskCategoryName)]
        [GlobalizedDisplayName(AllowAutomaticPartAttachmentName)]
        [Order(4)]
        public bool IsAutomaticPartAttachmentAllowed
        {
            get { return m_Task.IsAutomaticPartAttachmentAllowed; }
            set { m_Task.IsAutomaticPartAttachmentAllowed = value; }
        }

        /// <summary>
        /// Gets the total number of steps in the task.
        /// </summary>
        [GlobalizedDescription(StepCountDescription)]
        [GlobalizedCategory(TaskCategoryName)]
        [GlobalizedDisplayName(StepCountName)]
        [Order(2)]
        public int StepCount
        {
            get
            {
                // Counted from the task's live step list on each read, and there is no setter, so
                // the grid shows this as read-only.
                return m_Task.StepList.Count;
            }
        }

        /// <summary>
        /// Gets the unique identifier for the task.
        /// </summary>
        [GlobalizedDescription(TaskIDDescription)]
        [GlobalizedCategory(TaskCategoryName)]
        [GlobalizedDisplayName(TaskIDName)]
        [Order(3)]
        public string TaskID
        {
            get
            {
                return m_Task.ID;
            }
        }

        /// <summary>
        /// This option is available only when Producer Pro is installed.
        /// </summary>
        [GlobalizedDescription(RandomizeStepOrderDescription + ProducerProOnlyDescriptionTag)]
        [GlobalizedCategory(TaskCategoryName)]
        [GlobalizedDisplayName(RandomizeStepOrderName)]
        [Order(11)]      
        public bool RandomizeStepOrder
        {
            // There is no setter here, so the grid shows this as read-only; ProOnlyTask declares a
            // settable version with the same name.
            get { return m_Task.RandomizeStepOrder; }            
        }

        /// <summary>
        /// Get the number of task steps to display when the task is performed in RALLALIA Viewer. An empty string means 
        /// that every step is to be displayed.
        /// </summary>
        [GlobalizedDescription(NumberOfStepsToDisplayDescription + ProducerProOnlyDescriptionTag)]
        [GlobalizedCategory(TaskCategoryName)]
        [GlobalizedDisplayName(NumberOfStepsToDisplayName)]
        [Order(12)]        
        public string NumberOfStepsToDisplay
        {
            get
            {
                // The task stores -1 to mean "show every step", and that is shown as an empty
                // string; any other value is formatted with the invariant culture, e.g. 5 becomes
                // "5".
                if (m_Task.NumberOfStepsToDisplay != -1)
                {
                    return m_Task.NumberOfStepsToDisplay.ToString(CultureInfo.InvariantCulture);
                }

                return String.Empty;
            }            
        }

        /// <summary>
        /// Get the task into performance mode, which allows steps to be completed in any order. This option 
        /// is available only when Producer Pro is installed.
        /// </summary>
        [GlobalizedDescription(CompleteStepsInAnyOrderDescription + ProducerProOnlyDescriptionTag)]
        [GlobalizedCategory(TaskCategoryName)]
        [Order(8)]
        [GlobalizedDisplayName(CompleteStepsInAnyOrderName)]       
        public bool CompleteStepsInAnyOrder
        {
            get { return m_Task.CompleteStepsInAnyOrder; }            
        }

        /// <summary>
        /// Gets whether users can redo a step which has already been passed or failed.
        /// </summary>
        [GlobalizedDescription(AllowRedoStepsDescription+ProducerProOnlyDescriptionTag)]
        [Order(9)]
        [GlobalizedDisplayName(AllowRedoStepsName)]
        [GlobalizedCategory(TaskCategoryName)]       
        public bool AllowUsersToRedoSteps
        {
            get { return m_Task.AllowUsersToRedoSteps; }            
        }

        /// <summary>
        /// Gets the completeion requirement for the task step.
        /// </summary>
        [GlobalizedDisplayName(StepCompletetionRequiredName)]
        [GlobalizedDescription(StepCompletetionRequiredDescription + ProducerProOnlyDescriptionTag)]
        [Order(10)]
        [GlobalizedCategory(TaskCategoryName)]
        [TypeConverter(typeof(TaskStepCompletionRequiredConverter))]
        public TaskStepCompletionRequiredOption FinishTaskWhenLastListedStepCompleted
        {
            get { return m_Task.FinishTaskWhenLastListedStepCompleted; }           
        }

        /// <summary>
        /// Get the initial width (in pixels) of the parts bin when the task is performed in RALLALIA Viewer. An empty string means 
        /// that a default width is used.
        /// </summary>
        [GlobalizedDescription(InitialPartsBinWidthDescription)]
        [GlobalizedCategory(TaskCategoryName)]
        [GlobalizedDisplayName(InitialPartsBinWidthName)]
        [Order(7)]
        public string InitialPartsBinWidth 
        { 
            get
            {
                // Same -1 convention as NumberOfStepsToDisplay: -1 is shown as an empty string,
                // which stands for the default width.
                if (m_Task.InitialPartsBinWidth != -1)
                {
                    return m_Task.InitialPartsBinWidth.ToString(CultureInfo.InvariantCulture);
                }

                return String.Empty;
            }

            set
            {
                Invariant.ObjectNotNull(this.m_Task, "m_Task");
                // Blank input clears the width back to -1; value must not be null, since Trim is
                // called on it.
                if (value.Trim() == String.Empty)
                {
                    m_Task.InitialPartsBinWidth = -1;
                }
                else
                {
                    int intValue;
                    // Any parsed integer is stored without a range check, so typing "-1" has the
                    // same effect as leaving the field blank.
                    if (Int32.TryParse(value.Trim(), out intValue))
                    {
                        m_Task.InitialPartsBinWidth = intValue;
                    }
                    else
                    {
                        // On text that does not parse, only a message is shown and the stored
                        // width is left unchanged.
                        MessageBox.Show(Resources.Strings.String.InvalidPartsBinWidthMessage, InvalidPartsBinWidthMessageTitle, MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the ITask object from which this task is derived.
        /// </summary>
        /// <value>ITask object which contains the actual information about the task.</value>
        internal ITask SourceTask
        {
            get
            {
                // Gives editors in this assembly the wrapped task; TaskActionEditor uses it to
                // open the task properties dialog.
                return m_Task;
            }
        }

        /// <summary>
        /// Starts from the base list of property descriptors, reads two flag values and finds one
        /// descriptor, then builds a new collection without the entries those flags turn off.
        /// </summary>
        protected override PropertyDescriptorCollection GetProperties(Attribute[] attributes, bool noCustomeTypeDesc)
        {
            var properties = base.GetProperties(attributes, noCustomeTypeDesc);

            PropertyDescriptor can_create = null;
            string randomizeValue = String.Empty;
            string completeInAnyOrder = String.Empty;

            // One pass over the descriptors reads the current CompleteStepsInAnyOrder and
            // RandomizeStepOrder values as text and keeps the NumberOfStepsToDisplay descriptor;
            // if a name is not found, its variable keeps its default.
            foreach (PropertyDescriptor descriptor in properties)
            {
                switch (descriptor.Name)
                {
                    case Task.CompleteStepsInAnyOrderPropertyName:
                        // A bool's ToString gives "True" or "False", which bool.TryParse below
                        // reads back without regard to case.
                        completeInAnyOrder = descriptor.GetValue(this).ToString();
                        break;
                    case Task.RandomizeStepOrderPropertyName:
                        randomizeValue = descriptor.GetValue(this).ToString();
                        break;
                    case Task.NumberOfStepsToDisplayPropertyName:
                        can_create = descriptor;
                        break;
                }
            }

            // If the randomize property was not found, or its text does not parse, the flag stays
            // false and NumberOfStepsToDisplay is hidden.
            bool randomizeStepOrder = false;

            if (!String.IsNullOrEmpty(randomizeValue))
            {
                bool.TryParse(randomizeValue, out randomizeStepOrder);
            }

            bool canCreateTask = false;            

            if (!String.IsNullOrEmpty(completeInAnyOrder))
            {

                // Despite its name, canCreateTask holds the CompleteStepsInAnyOrder flag; when the
                // name is missing or its text does not parse, it stays false.
                bool.TryParse(completeInAnyOrder, out canCreateTask);
            }

            List<PropertyDescriptor> filterProperties = new List<PropertyDescriptor>(properties.Count);
            foreach (PropertyDescriptor descriptor in properties)
            {
                // When steps must be done in order, the redo option and the completion rule are
                // left out; e.g. CompleteStepsInAnyOrder = false removes AllowUsersToRedoSteps and
                // FinishTaskWhenLastListedStepCompleted, and every other entry goes on to the next
                // check.
                if (!(canCreateTask == false && 
                                (descriptor.Name == Task.AllowRedoStepsPropertyName || 
                                 descriptor.Name == Task.StepCompletetionRequiredPropertyName)))
                {
                    // With randomizing off, the steps-to-display entry is skipped; e.g.
                    // CompleteStepsInAnyOrder = true and RandomizeStepOrder = false shows redo and
                    // the completion rule but not NumberOfStepsToDisplay.
                    if (!randomizeStepOrder && descriptor == can_create)
                    {
                        continue;
                    }

                    filterProperties.Add(descriptor);
                }
            }

            // Descriptors keep their base-list order; only the hidden ones are missing.
            return new PropertyDescriptorCollection(filterProperties.ToArray());
        }
    }
}
