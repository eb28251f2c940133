/*
 * Turns the active configuration's tasks into a namespaced XML document, writes it to a stream,
 * and saves question images next to the configuration file. SaveData creates the root element.
 * BuildMetadata puts a metadata child on that root and attaches the root to the document.
 * BuildTasksDocument then passes each task to ProcessTaskNode, which writes every step through
 * ProcessStepNode, including its actions, parts bin states, key frames and locked assemblies.
 * Questions that have images are collected in a shared list during this walk and written to disk
 * only after all tasks are done. A separate static pass prunes constraint steps from a finished
 * document before the base saver removes the constraints, and the override supplies the schema and
 * transform chain used for task data.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Collections.Specialized;

using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Configuration;

using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks.Constraints;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.Extensibility.N3D;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;


namespace RallaLia.PKM.Framework.ObjectManagement.TaskManagement
{
    /// <summary>
    /// Handles saving task data to XML
    /// </summary>
    public class TaskDataSaver : BaseDataSaver
    {
        #region static members

        /// <summary>
        /// Every element this class creates uses this prefix and URI. The XPath templates below
        /// therefore match on local-name() rather than on a prefixed name.
        /// </summary>
        private static readonly string TaskNamespacePrefix = "tasks";
        private static readonly string TaskNamespaceUri = "urn:rallalia:pkm:tasks";

        /// <summary>
        /// Element and attribute names shared with other task code so that reading and writing
        /// agree on the same XML layout.
        /// </summary>
        internal static readonly string TaskElementName = "Task";
        internal static readonly string StepListName = "StepList";
        internal static readonly string TaskStepElementName = "Step";
        internal static readonly string TaskStepName = "Name";

        internal static readonly string SuccessActionName = "SuccessAction";
        internal static readonly string FailureActionsName = "FailureActions";
        internal static readonly string StartActionName = "StartAction";
        internal static readonly string InstructionsName = "Instruction";

        internal static readonly string StepName = "name";
        internal static readonly string StepTypeAttributeName = "stepType";


        internal static readonly string ActionName = "Action";
        internal static readonly string ActionTypeAttributeName = "actionType";

        internal static readonly string IDAttributeName = "id";
        internal static readonly string OrderAttributeName = "order";
        internal static readonly string DescriptionAttributeName = "description";
        internal static readonly string TaskNameAttributeName = "name";

        /// <summary>
        /// StartPartsBinState and PartsBinState hold a step's start and end bin states.
        /// InitialPartsBinState holds the task-level one. All three are written by
        /// SavePartsBinState under these names.
        /// </summary>
        internal static readonly string PartsBinStateName = "PartsBinState";
        internal static readonly string StartPartsBinStateName = "StartPartsBinState";
        internal static readonly string InitialPartsBinStateName = "InitialPartsBinState";
        /// <summary>
        /// Has the same value as IDAttributeName, so parts, bin parts and tasks all carry their
        /// identifier in an attribute of the same name.
        /// </summary>
        internal static readonly string PartIDAttributeName = "id";
        internal static readonly string PartTransformName = "Transform";
        internal static readonly string TransformVectorName = "Vector";
        internal static readonly string VectorXId = "x";
        internal static readonly string VectorYId = "y";
        internal static readonly string VectorZId = "z";
        internal static readonly string VectorWId = "w";
        internal static readonly string PartName = "Part";
        internal static readonly string BinPartName = "BinPart";
        internal static readonly string BinName = "Bin";
        internal static readonly string BinAttributeName = "name";
        internal static readonly string PartsList = "Parts";
        internal static readonly string CameraTransformName = "CameraTransform";

        /// <summary>
        /// Column indices that SaveTransform passes to IMatrix4x4.Get. Each matrix row becomes one
        /// Vector element, with x, y, z and w read from columns 0, 1, 2 and 3.
        /// </summary>
        internal static readonly int VectorXIndex = 0;
        internal static readonly int VectorYIndex = 1;
        internal static readonly int VectorZIndex = 2;
        internal static readonly int VectorWIndex = 3;
        private static readonly string ConstraintNameAttribute = "name";
        /// <summary>
        /// XPath template filled with an element local name, an attribute name and a value. For
        /// example, Step, stepType and the constraint step type select every constraint step
        /// anywhere in the document, whatever prefix it uses.
        /// </summary>
        private static readonly string LocalNameAndAttributeMatchString = "//*[local-name()='{0}' and @{1}='{2}']";
        /// <summary>
        /// Relative XPath template that finds descendants of the context element with a given local
        /// name. SelectSingleNode takes the first one in document order.
        /// </summary>
        private static readonly string DescendantLocalNameMatchString = "descendant::*[local-name()='{0}']";
        #endregion

        #region constructor

        /// <summary>
        /// Constructs a new instance from a tag of the data file and the context
        /// of the knowledge object whose tasks are saved
        /// </summary>
        /// <param name="tag">the storage tag of data that the loader can use to load information</param>
        /// <param name="context">the context of the KO to be loaded</param>
        public TaskDataSaver(object tag, KnowledgeObjectContext context)
            : base(tag, context)
        {
        }

        #endregion

        #region public methods

        /// <summary>
        /// Saves the task data to the provided stream.
        /// </summary>
        /// <param name="dataStream">Provides the stream used for saving the tasks.</param>
        /// <param name="fileFinder">The file finder for task path.</param>
        /// <exception cref="ArgumentNullException">Thrown if either <see cref="Stream"/>
        /// or FileFinder are null.</exception>
        public void SaveData(Stream dataStream, FileFinder fileFinder)
        {
            // Both arguments are checked before anything is built, so a null argument fails before
            // any XML is created or any image is saved.
            Precondition.ArgumentNotNull(dataStream, "dataStream");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            XmlDocument tasksDocument = new XmlDocument();
            // The root is created but not attached here. BuildMetadata appends the metadata child
            // to it and then adds it to the document.
            XmlElement tasksRoot = tasksDocument.CreateElement(TaskDataSaver.TaskNamespacePrefix,
                                                               "Tasks",
                                                               TaskDataSaver.TaskNamespaceUri);
            // Must run before BuildTasksDocument, so that metadata is the root's first child and
            // the root is already in the document when the task list is appended.
            BuildMetadata(tasksDocument, tasksRoot);


            // Also writes step images through the file finder, so the images reach disk before the
            // XML is written to the stream.
            BuildTasksDocument(tasksDocument, tasksRoot, fileFinder);

            // Writes the document only once every task, step and metadata element is in place.
            tasksDocument.Save(dataStream);
        }



        /// <summary>
        /// Saves the provided parts bin state information using the given
        /// element name.
        /// </summary>
        /// <param name="binState">Provides the bin state information to be saved.</param>
        /// <param name="document">Provides the XML document used for creating elements.</param>
        /// <param name="elementName">Provides the name of the root element.</param>
        public static XmlElement SavePartsBinState(ICollection<ITaskPartsBinData> binState,
                                                   XmlDocument document, string elementName)
        {
            // All three arguments are required. A null bin state collection is not allowed here,
            // so callers must skip optional states themselves.
            Precondition.ArgumentNotNull(binState, "binState");
            Precondition.ArgumentNotNull(document, "document");
            Precondition.ArgumentNotNull(elementName, "elementName");

            // The outer element takes the caller's name, so one layout serves the initial, start
            // and end bin states.
            XmlElement binStateElement = document.CreateElement(
                TaskDataSaver.TaskNamespacePrefix, elementName,
                TaskDataSaver.TaskNamespaceUri);

            // Each bin becomes one Bin element named by data.Name, in the collection's enumeration
            // order. An empty collection gives an empty outer element.
            foreach (ITaskPartsBinData data in binState)
            {
                XmlElement binElement = document.CreateElement(
                    TaskDataSaver.TaskNamespacePrefix, TaskDataSaver.BinName,
                    TaskDataSaver.TaskNamespaceUri);

                binElement.SetAttribute(BinAttributeName, data.Name);
                // The camera transform is optional and is written only when present, before any
                // part elements.
                if(data.CameraTransform != null)
                {
                    XmlElement transformElement = document.CreateElement(
                    TaskDataSaver.TaskNamespacePrefix, TaskDataSaver.CameraTransformName,
                    TaskDataSaver.TaskNamespaceUri);
                    TaskDataSaver.SaveTransform(document, transformElement, data.CameraTransform);
                    binElement.AppendChild(transformElement);
                }
                // A null Parts collection sets both ignore flags to true and writes no parts. An
                // empty but non-null collection instead writes false and no BinPart children, so a
                // reader can tell the two cases apart.
                if (data.Parts == null)
                {
                    binElement.SetAttribute(TaskXmlConstants.IgnorePartsAttribute, XmlConvert.ToString(true));
                    binElement.SetAttribute(TaskXmlConstants.IgnorePartsVisibilityAttribute, XmlConvert.ToString(true));
                }
                else
                {
                    binElement.SetAttribute(TaskXmlConstants.IgnorePartsAttribute, XmlConvert.ToString(false));
                    // The visibility ignore flag is true only when PartsVisibility is null.
                    // Otherwise each BinPart carries its own visibility attribute further below.
                    binElement.SetAttribute(TaskXmlConstants.IgnorePartsVisibilityAttribute, XmlConvert.ToString(data.PartsVisibility == null));
                    // Each entry becomes a BinPart with the key as its id and a Transform child
                    // holding four Vector rows from the matrix value.
                    foreach (KeyValuePair<string, IMatrix4x4> kvp in data.Parts)
                    {
                        XmlElement partElement = document.CreateElement(
                            TaskDataSaver.TaskNamespacePrefix, TaskDataSaver.BinPartName,
                            TaskDataSaver.TaskNamespaceUri);
                        partElement.SetAttribute(TaskDataSaver.PartIDAttributeName, kvp.Key);

                        XmlElement partTransformElement = document.CreateElement(
                            TaskDataSaver.TaskNamespacePrefix, TaskDataSaver.PartTransformName,
                            TaskDataSaver.TaskNamespaceUri);

                        // write out the transform information
                        IMatrix4x4 matrix = kvp.Value;
                        TaskDataSaver.SaveTransform(document, partTransformElement, matrix);

                        // add the tranforms to the part information
                        partElement.AppendChild(partTransformElement);
                        if (data.PartsVisibility != null)
                        {
                            // PartsVisibility is indexed with the same keys as Parts, so it must
                            // have an entry for every part ID written here.
                            partElement.SetAttribute(TaskXmlConstants.PartsBinPartVisibilityAttribute, XmlConvert.ToString(data.PartsVisibility[kvp.Key]));
                        }
                        binElement.AppendChild(partElement);
                    }
                }

                binStateElement.AppendChild(binElement);
            }


            // Returned unattached. Callers append it to the step or task element themselves.
            return binStateElement;
        }

        #region from BaseDataSaver

        /// <summary>
        /// Task-specific cleanup used when constraints are being deleted. It prunes constraint
        /// steps, then hands the same document and set to the base saver.
        /// </summary>
        internal static void RemoveInvalidConstraintsFromXml(IKnowledgeObjectContext context, XmlDocument sourceDocument,
                                                             ICollection<IConstraint> constraintsToRemove)
        {
            Precondition.ArgumentNotNull(sourceDocument, "sourceDocument");
            Precondition.ArgumentNotNull(constraintsToRemove, "constraintsToRemove");

            // This is order dependent, so be careful
            TaskDataSaver.RemoveInvalidConstraintSteps(context, sourceDocument, constraintsToRemove);
            BaseDataSaver.RemoveInvalidConstraintsFromXml(sourceDocument, constraintsToRemove);
        }


        #endregion

        #endregion

        #region protected methods

        /// <summary>
        /// Returns the element name for the root data element and the array
        /// of datatransformers that are appropriate for the task 
        /// version.
        /// </summary>
        /// <param name="version">Provides the current input data version.</param>
        /// <param name="dataReferenceType">Returns the element name of the root data element.</param>
        /// <param name="schemaLocations">Outputs the schema locations for this element type.</param>
        /// <param name="transforms">Returns the transformation chain for this document type.</param>
        protected override void GetTransformationInformation(Version version,
                                                             out string dataReferenceType,
                                                             out StringCollection schemaLocations, out ArrayList transforms)
        {
            // The reference type and both schema locations are fixed for task data. Only the
            // transform chain varies with the input version, as chosen by TaskDataManager.
            dataReferenceType = "task";
            schemaLocations = new StringCollection();
            schemaLocations.Add(TaskDataManager.SchemaLocation);
            schemaLocations.Add(TaskDataManager.SnapshotCacheSchema);

            transforms = TaskDataManager.PrepareTransformCollections(version);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Reads tasks from the shared knowledge object context, so the output reflects whichever
        /// configuration is active when SaveData runs.
        /// </summary>
        private void BuildTasksDocument(XmlDocument taskDocument,
                                        XmlElement taskRoot,
                                        FileFinder fileFinder)
        {
            ITaskCollection tasks = this.m_KnowledgeObjectContext.ActiveConfiguration.TaskDataManager.Tasks;
            // Filled by ProcessTaskNode with every question that has an image, across all tasks,
            // and used once after the loop.
            IList<IHasImage> stepsWithImages = new List<IHasImage>();
            // The TaskList element is written only when there is at least one task. With no tasks,
            // the root holds just the metadata element.
            if (tasks.Count > 0)
            {
                XmlElement taskListElement = taskDocument.CreateElement(TaskNamespacePrefix,
                                                                        "TaskList",
                                                                        TaskNamespaceUri);

                taskRoot.AppendChild(taskListElement);
                foreach (ITask task in tasks)
                {
                    ProcessTaskNode(task, taskListElement, taskDocument, stepsWithImages);
                }
            }


            // Images go under a tasks folder beside the configuration file. For a configuration at
            // data/ko.xml, this starts from data/tasks before TaskXmlPathToImageDirectory maps it
            // to the image directory.
            string taskDirectory = Path.GetDirectoryName(fileFinder.ConfigurationPath);
            string taskImagesPath = Path.Combine(taskDirectory, "tasks");
            // Called even when there are no tasks, in which case the image list is empty.
            ImageIO.SaveImages(stepsWithImages, TaskDataManager.TaskXmlPathToImageDirectory(taskImagesPath), fileFinder);
        }


        /// <summary>
        /// Only the node's ID is stored as a Part element. The rest of the hierarchy node's data is
        /// not written into the step.
        /// </summary>
        private void ProcessPartNode(IHierarchyNode part, XmlElement partsList,
                                     XmlDocument taskDocument)
        {
            XmlElement partElement = taskDocument.CreateElement(TaskNamespacePrefix,
                                                                "Part",
                                                                TaskNamespaceUri);
            partElement.SetAttribute(PartIDAttributeName, part.ID);

            partsList.AppendChild(partElement);
        }

        /// <summary>
        /// Writes the XML data for a step to a given XML element.  
        /// </summary>
        /// <param name="taskStep">The step to serialize to XML.</param>
        /// <param name="taskNode" >A task node to append the step to in the output XML file.</param>
        /// <param name="taskDocument">A document to append the data to after creating
        /// an XmlElemennt for it.</param>
        private void ProcessStepNode(ITaskStep taskStep,
                                     XmlElement taskNode,
                                     XmlDocument taskDocument)
        {
            // Besides the arguments, the context and its active configuration must exist, because
            // the step savers are looked up through them at the end.
            Precondition.ArgumentNotNull(taskStep, "taskStep");
            Precondition.ArgumentNotNull(taskNode, "taskNode");
            Precondition.ArgumentNotNull(taskDocument, "taskDocument");
            Precondition.ObjectNotNull(this.m_KnowledgeObjectContext, "m_KnowledgeObjectContext");
            Precondition.ObjectNotNull(this.m_KnowledgeObjectContext.ActiveConfiguration, "ActiveConfiguration");

            // create the step element
            XmlElement stepNode = taskDocument.CreateElement(TaskNamespacePrefix, TaskStepElementName, TaskNamespaceUri);
            // The step type is written as an attribute and is also the key that selects an extra
            // step saver at the end of this method.
            stepNode.SetAttribute(StepName, taskStep.Name);
            stepNode.SetAttribute(StepTypeAttributeName, taskStep.StepType);

            // create instruction element
            XmlElement instructionsElement = taskDocument.CreateElement(TaskNamespacePrefix, InstructionsName,
                                                                        TaskNamespaceUri);
            instructionsElement.InnerText = taskStep.Instruction;
            stepNode.AppendChild(instructionsElement);

            // Locked assemblies are optional. When null, no element is written; an empty but
            // non-null list writes an empty element.
            if(taskStep.LockedAssemblies != null)
            {
                XmlElement lockedAssembliesElement = this.SaveLockedAssemblies(taskDocument, taskStep.LockedAssemblies);
                stepNode.AppendChild(lockedAssembliesElement);
            }

            // create part list element
            XmlElement partsListElement = taskDocument.CreateElement(TaskNamespacePrefix, PartsList, TaskNamespaceUri);
            // The Parts element is always written, even for a step with no parts.
            stepNode.AppendChild(partsListElement);

            // write the parts of this step
            foreach (IHierarchyNode node in taskStep.Parts.Values)
            {
                // Parts are written in the enumeration order of the step's Parts values. Only
                // their IDs are kept.
                this.ProcessPartNode(node, partsListElement, taskDocument);
            }

            // write all actions
            if(taskStep.StartAction != null)
            {
                // Start, success and failure actions are each written only when the step has them.
                // Inside the step they appear in that order: start, success, then failures.
                XmlElement StartActionElement = this.SaveAction(taskStep.StartAction, StartActionName, taskDocument);
                if (StartActionElement != null)
                {
                    stepNode.AppendChild(StartActionElement);
                }
            }
            if (taskStep.SuccessAction != null)
            {
                XmlElement successActionElement = this.SaveAction(taskStep.SuccessAction, SuccessActionName, taskDocument);
                if (successActionElement != null)
                {
                    stepNode.AppendChild(successActionElement);
                }
            }
            if (taskStep.FailureActions != null)
            {
                // The wrapper holds any number of Action elements. A non-null but empty list
                // writes an empty wrapper.
                XmlElement failureActionsElement = taskDocument.CreateElement(TaskNamespacePrefix, FailureActionsName, TaskNamespaceUri);
                // A null entry in the list is still written by SaveAction as an Action element
                // marked with the null action type, so its position is kept.
                foreach( ITaskAction failureAction in taskStep.FailureActions)
                {
                    XmlElement actionElement = this.SaveAction(failureAction, ActionName, taskDocument);
                    if (actionElement != null)
                    {
                        failureActionsElement.AppendChild(actionElement);
                    }
                }
                stepNode.AppendChild(failureActionsElement);
            }
            //// BinState
            if(taskStep.StartPartsBinState != null)
            {
                // Start and end bin states reuse SavePartsBinState with different element names,
                // and each is omitted when null.
                XmlElement startPartsBinStateElement = TaskDataSaver.SavePartsBinState(taskStep.StartPartsBinState, taskDocument, StartPartsBinStateName);
                if(startPartsBinStateElement != null)
                {
                    stepNode.AppendChild(startPartsBinStateElement);
                }
            }
            if(taskStep.EndPartsBinState != null)
            {
                XmlElement partsBinStateElement = TaskDataSaver.SavePartsBinState(taskStep.EndPartsBinState, taskDocument, PartsBinStateName);
                if(partsBinStateElement != null)
                {
                    stepNode.AppendChild(partsBinStateElement);
                }
            }

            //// StartState
            XmlElement startStateElement = taskDocument.CreateElement(TaskNamespacePrefix, TaskXmlConstants.StartStateTagName, TaskNamespaceUri);
            // StartState is always written, but SaveKeyFrame leaves it empty when the step has no
            // start key frame.
            SaveKeyFrame(taskStep.StartState, startStateElement, taskDocument);
            stepNode.AppendChild(startStateElement);

            //// EndState
            XmlElement endStateElement = taskDocument.CreateElement(TaskNamespacePrefix, TaskXmlConstants.EndStateTagName, TaskNamespaceUri);
            // EndState follows the same rule: the element is always present and is empty when the
            // step has no end key frame.
            SaveKeyFrame(taskStep.EndState, endStateElement, taskDocument);
            stepNode.AppendChild(endStateElement);

            // <AutomaticAnimationDuration />
            XmlElement durationElement = taskDocument.CreateElement(TaskNamespacePrefix, TaskXmlConstants.AutomaticAnimationDurationName, TaskNamespaceUri);
            // Formatted with the invariant culture, so the decimal separator does not depend on
            // the machine's locale.
            durationElement.InnerText = taskStep.AutomaticAnimationDuration.ToString(System.Globalization.CultureInfo.InvariantCulture);
            stepNode.AppendChild(durationElement);

            // save any additional data
            ITaskDataManager tdm = this.m_KnowledgeObjectContext.ActiveConfiguration.TaskDataManager;
            Invariant.ObjectNotNull(tdm, "taskManager");
            // Step types without a registered saver get only the common data above. A registered
            // saver can add type-specific children to the step element before it is attached.
            if (tdm.StepSavers.ContainsKey(taskStep.StepType))
            {
                ITaskStepSaver saver = tdm.StepSavers[taskStep.StepType];
                saver.Save(taskStep, stepNode, taskDocument);
            }

            // The step is attached to the StepList only after all of its children are in place.
            taskNode.AppendChild(stepNode);
        }

        private void ProcessTaskNode(ITask task,
                                       XmlElement taskList,
                                       XmlDocument taskDocument, IList<IHasImage> stepsWithImages)
        {
            // The task data manager obtained below must exist. If it does not, the invariant check
            // stops the save before any element for this task is created.
            Precondition.ArgumentNotNull(task, "task");
            Precondition.ArgumentNotNull(taskList, "taskList");
            Precondition.ArgumentNotNull(taskDocument, "taskDocument");
            Precondition.ObjectNotNull(this.m_KnowledgeObjectContext, "m_KnowledgeObjectContext");

            ITaskDataManager taskManager = this.m_KnowledgeObjectContext.ActiveConfiguration.TaskDataManager;
            PKM.Diagnostics.Invariant.ObjectNotNull(taskManager, "taskManager");

            XmlElement taskNode = taskDocument.CreateElement(TaskDataSaver.TaskNamespacePrefix, TaskDataSaver.TaskElementName,
                                                             TaskNamespaceUri);
            // Task-level settings are stored as attributes. Values passed through XmlConvert
            // appear in XML form, such as lowercase true or false for booleans.
            taskNode.SetAttribute(IDAttributeName, task.ID);
            taskNode.SetAttribute(TaskNameAttributeName, task.Name);
            taskNode.SetAttribute(OrderAttributeName, task.Order.ToString());
            taskNode.SetAttribute(DescriptionAttributeName, task.Description);
            taskNode.SetAttribute(TaskXmlConstants.ScreenTipsVisibility, XmlConvert.ToString(task.ScreenTipsVisible));
            taskNode.SetAttribute(TaskXmlConstants.PartsBinScreenTipsVisibility, XmlConvert.ToString(task.PartsBinScreenTipsVisible));
            taskNode.SetAttribute(TaskXmlConstants.AutomaticPartAttachmentAttributeName,
                                  XmlConvert.ToString(task.IsAutomaticPartAttachmentAllowed));
            taskNode.SetAttribute(TaskXmlConstants.CompleteStepsInAnyOrder, XmlConvert.ToString(task.CompleteStepsInAnyOrder));
            taskNode.SetAttribute(TaskXmlConstants.FinishTaskWhenLastListedStepCompleted, task.FinishTaskWhenLastListedStepCompleted.ToString());
            taskNode.SetAttribute(TaskXmlConstants.AllowUsersToRedoSteps, XmlConvert.ToString(task.AllowUsersToRedoSteps));
            taskNode.SetAttribute(TaskXmlConstants.RandomizeStepOrderAttributeName, XmlConvert.ToString(task.RandomizeStepOrder));
            taskNode.SetAttribute(TaskXmlConstants.NumberOfStepsToDisplay, XmlConvert.ToString(task.NumberOfStepsToDisplay));
            // A width of -1 means none was set, so the attribute is left out. Any other value,
            // including 0, is written.
            if (task.InitialPartsBinWidth != -1)
            {
                taskNode.SetAttribute(TaskXmlConstants.InitialPartsBinWidth, XmlConvert.ToString(task.InitialPartsBinWidth));
            }

            // StepList is always written, even for a task with no steps. Steps appear in the
            // task's StepList order.
            XmlElement steps = taskDocument.CreateElement(TaskDataSaver.TaskNamespacePrefix, TaskDataSaver.StepListName,
                                                          TaskDataSaver.TaskNamespaceUri);
            foreach (ITaskStep step in task.StepList)
            {
                this.ProcessStepNode(step, steps, taskDocument);
                // Only multiple choice question steps whose question has an image are queued. The
                // question object, not the step, goes into the list that ImageIO saves.
                if(step is MultipleChoiceQuestionStep && (step as MultipleChoiceQuestionStep).Question.Image != null)
                {
                    stepsWithImages.Add((step as MultipleChoiceQuestionStep).Question);
                }
            }
            taskNode.AppendChild(steps);


            // Unlike the per-step bin states, the initial bin state is always written.
            // SavePartsBinState rejects a null collection, so a task must always have one.
            XmlElement initialPartsBinState = SavePartsBinState(task.InitialPartsBinState, taskDocument, InitialPartsBinStateName);
            taskNode.AppendChild(initialPartsBinState);

            // The task's initial locked assemblies are optional and written only when non-null.
            if(task.InitialLockedAssemblies != null)
            {
                XmlElement lockedAssembliesElement = this.SaveLockedAssemblies(taskDocument, task.InitialLockedAssemblies);
                taskNode.AppendChild(lockedAssembliesElement);
            }

            // The task's StartState element is always written and stays empty when the task has no
            // start key frame.
            XmlElement startStateElement = taskDocument.CreateElement(TaskNamespacePrefix, TaskXmlConstants.StartStateTagName, TaskNamespaceUri);
            SaveKeyFrame(task.StartState, startStateElement, taskDocument);
            taskNode.AppendChild(startStateElement);

            if (taskNode != null)
            {
                taskList.AppendChild(taskNode);
            }
        }

        /// <summary>
        /// Writes the XML data for an action with the specified element name
        /// to the given parent node.  
        /// </summary>
        /// <param name="action">The action to serialize to XML.</param>
        /// <param name="elementName">Name to give the XML element for this <see cref="ITaskAction"/>.</param>
        /// <param name="document">A document to append the data to after creating
        /// an XmlElemennt for it.</param>
        private XmlElement SaveAction(ITaskAction action, string elementName, XmlDocument document)
        {
            // A null action is allowed. Only the element name, document and context are required.
            Precondition.ArgumentNotNull(elementName, "elementName");
            Precondition.ArgumentNotEmpty(elementName, "elementName");
            Precondition.ArgumentNotNull(document, "document");
            Precondition.ObjectNotNull(this.m_KnowledgeObjectContext, "Context");
            Precondition.ObjectNotNull(this.m_KnowledgeObjectContext.ActiveConfiguration, "ActiveConfiguration");

            ITaskDataManager taskManager = this.m_KnowledgeObjectContext.ActiveConfiguration.TaskDataManager;
            Invariant.ObjectNotNull(taskManager, "taskManager");

            // create the element
            XmlElement actionElement = document.CreateElement(TaskDataSaver.TaskNamespacePrefix, // prefix
                                                              elementName, // element name
                                                              TaskDataSaver.TaskNamespaceUri);

            // if the action is not null, save it
            if (action != null)
            {
                // The saver is chosen by the action's type from the manager's ActionSavers. If
                // that lookup gives null, the element is returned without a type attribute or
                // content.
                ITaskActionSaver saver = taskManager.ActionSavers[action.ActionType];
                if (saver != null)
                {
                    // the saver should handle everything
                    actionElement.SetAttribute(TaskXmlConstants.ActionTypeAttribute, action.ActionType);
                    // The saver receives this class's prefix and URI, so the children it writes
                    // are in the same namespace as the action element.
                    saver.Save(action, actionElement, document, TaskNamespacePrefix, TaskNamespaceUri);
                }
            }
                // otherwise, mark it as a null action so we get 
                // it back later when loading
            else 
            {
                actionElement.SetAttribute(ActionTypeAttributeName, TaskXmlConstants.NullActionTypeName);
            }


            // Always returns a new unattached element, including for a null action. The caller
            // decides where it goes.
            return actionElement;
        }

        /// <summary>
        /// Save the specified nodes in the part list by ID.
        /// </summary>
        /// <param name="nodes">Nodes to save</param>
        /// <param name="xmlPartList">XML Element to store them in.  Should be a PartsList element.</param>
        /// <param name="taskDocument">XML document that represents the task</param>
        private void SavePartList(IList<IHierarchyNode> nodes, XmlElement xmlPartList, XmlDocument taskDocument)
        {
            // Requires the context's active configuration as well as the arguments, because nodes
            // are checked against the context's hierarchy.
            Precondition.ArgumentNotNull(nodes, "nodes");
            Precondition.ArgumentNotNull(xmlPartList, "xmlPartList");
            Precondition.ArgumentNotNull(taskDocument, "taskDocument");
            Precondition.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");
            Precondition.ObjectNotNull(m_KnowledgeObjectContext.ActiveConfiguration, "ActiveConfiguration");

            // Collects the hierarchy from the root once, so each node in the list can be looked up
            // by ID in the loop.
            IHierarchyNodeCollection activeSelection = m_KnowledgeObjectContext.HierarchyRoot.Collect(NodeCollector.Selector.Root);

            foreach (IHierarchyNode node in nodes)
            {
                XmlElement partElement = taskDocument.CreateElement(TaskNamespacePrefix, PartName, TaskNamespaceUri);
                // If the lookup gives null, the branch-node test below is false, and the node's ID
                // is still written.
                IHierarchyNode indexedNode = activeSelection.GetByKey(node.ID);

                // only allowed to add parts that conform to the following criteria:
                // 1. not HierarchyBranchNodes
                // 2. HierarchyBranchNodes that are locked
                if (indexedNode is HierarchyBranchNode == false ||
                    (indexedNode as HierarchyBranchNode).IsLocked)
                {
                    // A Part element is created for every node but appended only when it passes
                    // the test. Unlocked branch nodes are therefore dropped without error.
                    partElement.SetAttribute(PartIDAttributeName, node.ID);
                    xmlPartList.AppendChild(partElement);
                }
            }
        }

        private void BuildMetadata(XmlDocument sourceDocument, XmlElement documentRoot)
        {
            Precondition.ArgumentNotNull(sourceDocument, "sourceDocument");
            Precondition.ArgumentNotNull(documentRoot, "documentRoot");

            // The metadata element is created in the task namespace. It carries only the version
            // attribute set below.
            XmlElement metadataNode = sourceDocument.CreateElement(TaskNamespacePrefix, "metadata", TaskNamespaceUri);

            metadataNode.SetAttribute("version", ThreeKOKnowledgeObject.CurrentDataVersion);

            documentRoot.AppendChild(metadataNode);
            // Attaching the root here, after its metadata child, makes it the document element.
            // SaveData relies on this call to put the root in the document at all.
            sourceDocument.AppendChild(documentRoot);
        }


        private void SaveKeyFrame(IKeyFrame keyFrame, XmlElement element, XmlDocument document)
        {
            Precondition.ArgumentNotNull(element, "element");
            Precondition.ArgumentNotNull(document, "document");
            Precondition.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");
            Precondition.ObjectNotNull(m_KnowledgeObjectContext.ActiveConfiguration, "ActiveConfiguration");

            // A null key frame writes nothing, leaving the passed element empty.
            if (keyFrame != null)
            {
                // The single key frame is placed at time zero in a new dictionary built with the
                // context's event hub key. That dictionary is passed to the animation saver
                // together with the key frame.
                IKeyFrameDictionary keyFrames = new KeyFrameDictionary(m_KnowledgeObjectContext.EventHubKey);
                keyFrames.Add(TimeSpan.Zero, keyFrame);

                // Reuses the animation saver's key frame writer. It uses the key frame namespace
                // instead of the task namespace and the whole hierarchy from the root as the node
                // set.
                RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.DataTransport.AnimationDataSaver.CreateKeyFrameElement(
                    element,
                    keyFrame,
                    null,
                    m_KnowledgeObjectContext.HierarchyRoot.Collect(NodeCollector.Selector.Root),
                    keyFrames,
                    document,
                    TaskXmlConstants.KeyFrameNamespacePrefix,
                    TaskXmlConstants.KeyFrameNamespaceUri);
            }
        }

        /// <summary>
        /// We have to append constraint information for step end conditions after the constraints themselves are written.
        /// This is unfortunate, but was discovered too late to rearrange the schema.  This must be run before the 
        /// BaseDataSaver.RemoveInvalidConstraintsFromXml.
        /// </summary>
        /// <param name="context">The context we're saving our task from.</param>
        /// <param name="sourceDocument">The XML document we're writing into.</param>
        /// <param name="constraintsToRemove">The constraints that are about to get removed</param>
        private static void RemoveInvalidConstraintSteps(IKnowledgeObjectContext context, XmlDocument sourceDocument,
                                                         ICollection<IConstraint> constraintsToRemove)
        {
            Precondition.ArgumentNotNull(sourceDocument, "sourceDocument");
            Precondition.ArgumentNotNull(constraintsToRemove, "constraintsToRemove");

            string selectString = String.Format(LocalNameAndAttributeMatchString, TaskStepElementName, StepTypeAttributeName,
                                                ConstraintStep.ConstraintStepType);
            XmlNodeList constraintSteps = sourceDocument.DocumentElement.SelectNodes(selectString);
            List<XmlElement> constraintStepElements = new List<XmlElement>();
            // The matches are copied into a list first, so that removing steps in the next loop
            // does not disturb the iteration.
            foreach (XmlElement selectedStep in constraintSteps)
            {
                constraintStepElements.Add(selectedStep);
            }

            foreach (XmlElement step in constraintStepElements)
            {
                // Finds the step's involved-constraints list by local name at any depth beneath
                // the step.
                XmlNode constraintList = step.SelectSingleNode(String.Format(DescendantLocalNameMatchString,
                                                                              TaskXmlConstants.InvolvedConstraintsTagName));

                // A step starts as removable and is kept as soon as one listed constraint still
                // exists and is not in the removal set. A step whose list is empty is therefore
                // removed.
                bool shouldBeRemoved = true;

                // step is only removable if all constraints are no longer active
                foreach (XmlElement constraintID in constraintList.ChildNodes)
                {
                    // Each child holds a constraint ID in its name attribute. An ID the constraint
                    // manager no longer knows counts as gone. Example: if a step lists A and B, A
                    // is being removed and B does not exist, the step is removed; if B existed and
                    // was not being removed, the step would stay.
                    IConstraint constraint = context.ConstraintManager.GetConstraintByID(constraintID.GetAttribute(ConstraintNameAttribute));
                    if (constraint != null && !constraintsToRemove.Contains(constraint))
                    {
                        shouldBeRemoved = false;
                        break;
                    }
                }

                if (shouldBeRemoved)
                {
                    // Detaches the whole step element, with all its children, from its parent
                    // list.
                    step.ParentNode.RemoveChild(step);
                }
            }
        }

        /// <summary>
        /// Writes four Vector elements, one per matrix row i, each with x, y, z and w from columns
        /// 0 to 3 in invariant-culture text. For an identity matrix, the first row is written as
        /// x=1, y=0, z=0, w=0.
        /// </summary>
        private static void SaveTransform(XmlDocument document, XmlElement parentNode, IMatrix4x4 transform)
        {
            Precondition.ArgumentNotNull(document, "document");
            Precondition.ArgumentNotNull(parentNode, "parentNode");
            Precondition.ArgumentNotNull(transform, "transform");

            for (int i = 0; i < 4; i++)
            {
                XmlElement vectorElement = document.CreateElement(TaskDataSaver.TaskNamespacePrefix, TaskDataSaver.TransformVectorName,
                                                                  TaskDataSaver.TaskNamespaceUri);
                vectorElement.SetAttribute(TaskDataSaver.VectorXId, transform.Get(i, TaskDataSaver.VectorXIndex).ToString(System.Globalization.CultureInfo.InvariantCulture));
                vectorElement.SetAttribute(TaskDataSaver.VectorYId, transform.Get(i, TaskDataSaver.VectorYIndex).ToString(System.Globalization.CultureInfo.InvariantCulture));
                vectorElement.SetAttribute(TaskDataSaver.VectorZId, transform.Get(i, TaskDataSaver.VectorZIndex).ToString(System.Globalization.CultureInfo.InvariantCulture));
                vectorElement.SetAttribute(TaskDataSaver.VectorWId, transform.Get(i, TaskDataSaver.VectorWIndex).ToString(System.Globalization.CultureInfo.InvariantCulture));

                parentNode.AppendChild(vectorElement);
            }
        }

        /// <summary>
        /// Writes one child per string, holding the string as text, in enumeration order. An empty
        /// sequence gives an empty element. Names, prefix and URI come from TaskXmlConstants rather
        /// than this class's fields.
        /// </summary>
        private XmlElement SaveLockedAssemblies(XmlDocument document, IEnumerable<string> lockedAssemblies)
        {
            Precondition.ArgumentNotNull(document, "document");
            Precondition.ArgumentNotNull(lockedAssemblies, "lockedAssemblies");

            XmlElement element = document.CreateElement(TaskXmlConstants.TaskNamespacePrefix, TaskXmlConstants.LockedAssembliesElement, TaskXmlConstants.TaskNamespaceUri);

            foreach (string assembly in lockedAssemblies)
            {
                XmlElement lockedAssemblyElement = document.CreateElement(TaskXmlConstants.TaskNamespacePrefix, TaskXmlConstants.LockedAssemblyElement, TaskXmlConstants.TaskNamespaceUri);
                lockedAssemblyElement.InnerText = assembly;
                element.AppendChild(lockedAssemblyElement);
            }
            
            // Returned unattached. Both the step and the task callers append it right after
            // building it.
            return element;
        }

        #endregion
    }
}
