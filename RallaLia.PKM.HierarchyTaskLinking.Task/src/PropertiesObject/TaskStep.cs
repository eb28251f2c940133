/*
 * Presents one ITaskStep and the IKnowledgeObjectContext it belongs to as grid properties that
 * read and write the step directly. Name and comment text are trimmed before they are stored, and
 * a blank name is refused with a message. The start, success and failure action properties use
 * TaskStepActionEditor, which reads their TaskStepActionEditorPage attribute to pick the dialog
 * page. It also reads SourceTaskStep and Context, both hidden from the grid, to build that dialog.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.UserInterface.PropertyGrid;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject.Tasks;


namespace RallaLia.PKM.HierarchyTaskLinking.Task.PropertiesObject
{
    internal class TaskStep : GlobalizedPropertyObject
    {
        private const string TaskStepTypeName = "Step type";
        private const string StepTypeDescription = "The type of interaction required by the user to complete the step.";
        private const string InstructionName = "Comment";
        private const string InstructionDescription = "Enter any comments that can be used to prompt the RALLALIA Viewer "+
        "user about how to complete the task step.";
        private const string TaskStepNameName = "Name";
        private const string TaskStepNameDescription = "The name of the task step.";
        private const string PartsName = "Parts";
        private const string PartsDescription = " The names of the parts involved in the task step.";
        private const string SuccessActionName = "Success action";
        private const string SuccessActionDescription = "The operation performed after the user has correctly completed the step.";
        private const string FailureActionsName = "Failure actions";
        private const string FailureActionsDescription = "A collection of actions that are enacted when " +
            "the user fails to perform the step correctly.";
        private const string TaskStepCategoryName = "Task step";
        private const string SourceTaskStepName = "Associated task step";
        private const string SourceTaskStepDescription = "The task step that is represented by these properties.";
        private const string StartActionName = "Start action";
        private const string StartActionDescription = "The operation performed at the start of a task step " +
            "before user interaction begins.";
        private const string ContextName = "Associated context";
        private const string ContextDescription = "The context that is associated with the task step.";

        private readonly ITaskStep m_TaskStep;
        private readonly IKnowledgeObjectContext m_Context;


        /// <summary>
        /// Both arguments are checked before either field is set, and both fields are readonly, so
        /// the editor can count on SourceTaskStep and Context for as long as the object lives.
        /// </summary>
        public TaskStep(ITaskStep taskStep, IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(taskStep, "taskStep");
            Precondition.ArgumentNotNull(context, "context");

            m_TaskStep = taskStep;
            m_Context = context;
        }

        /// <summary>
        /// Gets the type of the task step (e.g. 2D Position, Translation etc.)
        /// </summary>
        [Order(2)]
        [GlobalizedCategory(TaskStepCategoryName)]
        [GlobalizedDisplayName(TaskStepTypeName)]
        [GlobalizedDescription(StepTypeDescription)]
        public string StepType
        {
            get { return m_TaskStep.StepType; }
        }
       
        /// <summary>
        /// Gets or sets the action performed once the user has met the necessary 
        /// completion requirements. 
        /// </summary>
        [Order(6)]
        [GlobalizedCategory(TaskStepCategoryName)]
        [GlobalizedDisplayName(SuccessActionName)]
        [GlobalizedDescription(SuccessActionDescription)]
        [TypeConverter(typeof(TaskStepActionsPropertiesConverter))]
        [Editor(typeof(TaskStepActionEditor), typeof(UITypeEditor))]
        [TaskStepActionEditorPage(StepActionEditorPageType.SuccessAction)]
        public ITaskAction SuccessAction
        {
            // Writes go straight to the step; TaskStepActionEditor edits through a dialog and then
            // reads the value back through this getter.
            get { return m_TaskStep.SuccessAction; }
            set { m_TaskStep.SuccessAction = value; }
        }

        /// <summary>
        /// Gets or sets the action performed at the beginning of 
        /// the task step before user interaction starts.
        /// </summary>
        [Order(5)]
        [GlobalizedCategory(TaskStepCategoryName)]
        [GlobalizedDisplayName(StartActionName)]
        [GlobalizedDescription(StartActionDescription)]
        [TypeConverter(typeof(TaskStepActionsPropertiesConverter))]
        [Editor(typeof(TaskStepActionEditor), typeof(UITypeEditor))]
        [TaskStepActionEditorPage(StepActionEditorPageType.StartAction)]
        public ITaskAction StartAction
        {
            get { return m_TaskStep.StartAction; }
            set { m_TaskStep.StartAction = value; }
        }

        /// <summary>
        /// Gets or sets a user-defined comment.
        /// </summary>
        [Order(3)]
        [GlobalizedCategory(TaskStepCategoryName)]
        [GlobalizedDisplayName(InstructionName)]
        [GlobalizedDescription(InstructionDescription)]
        public string Instruction
        {
            get { return m_TaskStep.Instruction; }
            // The comment is trimmed but may be empty, unlike Name; e.g. "  Turn the key " is
            // stored as "Turn the key". A null value is not allowed, since Trim is called on it.
            set { m_TaskStep.Instruction = value.Trim(); }
        }


        /// <summary>
        /// Gets the part names that are involved in this task step.
        /// </summary>
        [Order(8)]
        [GlobalizedCategory(TaskStepCategoryName)]
        [GlobalizedDisplayName(PartsName)]
        [GlobalizedDescription(PartsDescription)]
        public string[] Parts
        {
            get 
            {
                // A new array sized to the part count is filled in the order Values enumerates, so
                // changing the returned array does not change the step; with no parts it is empty.
                string[] names = new string[m_TaskStep.Parts.Count];
                int index = 0;

                foreach (IHierarchyNode part in m_TaskStep.Parts.Values)
                {
                    names[index] = part.Name;
                    index++;
                }

                return names;
            }
        }

        /// <summary>
        /// Gets or sets the name of the task step.
        /// </summary>
        [Order(1)]
        [GlobalizedCategory(TaskStepCategoryName)]
        [GlobalizedDisplayName(TaskStepNameName)]
        [GlobalizedDescription(TaskStepNameDescription)]
        public string Name
        {
            get { return m_TaskStep.Name; }
            set
            {
                // Whitespace-only input shows a message and returns early, so the step keeps its
                // old name; value must not be null, since Trim is called on it.
                if (value.Trim().Equals(string.Empty))
                {
                    MessageBox.Show("The name of the task step cannot be left blank.", 
                        Application.ProductName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation);
                    return;
                }

                // Stored trimmed, e.g. " Step 1 " becomes "Step 1".
                m_TaskStep.Name = value.Trim();
            }
        }

        /// <summary>
        /// Gets or sets the actions that are enacted when the user
        /// fails to perform the step correctly.
        /// </summary>
        [Order(7)]
        [GlobalizedCategory(TaskStepCategoryName)]
        [GlobalizedDisplayName(FailureActionsName)]
        [GlobalizedDescription(FailureActionsDescription)]
        [TypeConverter(typeof(TaskStepFailureAttemptsPropertiesConverter))]
        [Editor(typeof(TaskStepActionEditor), typeof(UITypeEditor))]
        [TaskStepActionEditorPage(StepActionEditorPageType.FailureActions)]
        public List<ITaskAction> FailureActions
        {
            // The getter hands back whatever list the step returns, without making a copy here.
            get { return m_TaskStep.FailureActions; }
            set
            {
                // A null list is not accepted; an empty list is passed on to the step.
                Precondition.ArgumentNotNull(value, "value");
                m_TaskStep.FailureActions = value;
            }
        }

        /// <summary>
        /// Gets the underlying task step that is represented by the properties.
        /// </summary>
        [Browsable(false)]
        [Order(1)]
        [GlobalizedCategory(TaskStepCategoryName)]
        [GlobalizedDisplayName(SourceTaskStepName)]
        [GlobalizedDescription(SourceTaskStepDescription)]
        public ITaskStep SourceTaskStep
        {
            get
            {
                // Browsable(false) hides this from the grid; it exists for TaskStepActionEditor,
                // which passes it to the dialog it opens.
                return m_TaskStep;
            }
        }


        /// <summary>
        /// Gets the context associated with this Task Step.
        /// </summary>
        [Browsable(false)]
        [Order(1)]
        [GlobalizedCategory(TaskStepCategoryName)]
        [GlobalizedDisplayName(ContextName)]
        [GlobalizedDescription(ContextDescription)]
        public IKnowledgeObjectContext Context
        {
            // Also hidden from the grid; TaskStepActionEditor casts it to KnowledgeObjectContext
            // to reach the host it passes to its dialog.
            get { return m_Context; }
        }        
    }
}
