using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.XPath;

using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks.Constraints;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.Resources.Strings;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.N3DServices;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.Framework.ObjectManagement.TaskManagement
{
	/// <summary>
	/// Class for initial extracting and loading of the task data.
	/// </summary>
	public class TaskDataLoader : BaseDataLoader
	{
		#region Class Data
		private static readonly string ConfigurationExceptionDataKey = "[TaskDataLoader] Configuration";

		// Version constants.
		private static readonly System.Version Version4_0 = new System.Version("4.0");
		private static readonly System.Version Version5_0 = new System.Version("5.0");
		private static readonly System.Version Version7_0 = new System.Version("7.0");
		private static readonly string TabIndent = "        ";
		private static readonly string LegacyResetOnFailAttributeName = "ResetOnFail";
		#endregion Class Data


		#region Member Data
		/// <summary>
		/// Stores configuration properties.
		/// </summary>
		private ConfigurationProperties m_ConfigurationProperties;
		#endregion Member Data


		public bool ShowAnimationMissingWarning
		{
			get
			{
				return m_ShowAnimationMissingWarning;
			}
			set
			{
				m_ShowAnimationMissingWarning = value;
			}
		}
		/// <summary>
		/// Flag to control whether or not the animation missing warning is to be displayed.
		/// </summary>
		private bool m_ShowAnimationMissingWarning;


		/// <summary>
		/// Keep track of which actions are missing animations and the steps they are in for error display.
		/// </summary>
		private SortedDictionary<string, List<int>> m_AnimationMissingSteps = new SortedDictionary<string, List<int>>();



		#region Constructors
		public TaskDataLoader(object tag, IKnowledgeObjectContext context)
			: base(tag, context, TaskXmlConstants.TaskNamespacePrefix, TaskXmlConstants.TaskNamespaceUri)
		{
		}
		#endregion Constructors


		#region IDataLoader Methods
		public void LoadData(Stream metadataStream, IKnowledgeObjectConfiguration configuration,
			ConfigurationProperties configurationProperties, string dataReferencePath, FileFinder fileFinder)
		{
			Precondition.ArgumentNotNull(metadataStream, "metadataStream");
			Precondition.ArgumentNotNull(configuration, "configuration");
			Precondition.ArgumentNotNull(configurationProperties, "configurationProperties");
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");
			
			try
			{
				m_CurrentConfiguration = configuration;
				m_ConfigurationProperties = configurationProperties;

				// Read data from the metadata stream into an anaonymous XML root
				// element.
				StringCollection schemaLocation = new StringCollection();
				schemaLocation.Add(TaskDataManager.SchemaLocation);
				schemaLocation.Add(TaskDataManager.SnapshotCacheSchema);

				XPathDocument taskDocument = MetadataTranslator.RetrieveReadOnlyMetadata(metadataStream,
					"task", configurationProperties.Version, (Assembly) null,
					schemaLocation, TaskManagement.TaskDataManager.PrepareTransformCollections(configurationProperties.Version), (System.Collections.ArrayList) null);

				// Load task data.
				if (taskDocument != null)
				{
					LoadData(taskDocument, dataReferencePath, fileFinder);
				}
			}
			catch (Exception ex)
			{
				// The configuration id is attached to the exception data and the original
				// exception is rethrown. Adding the same key twice to one exception's Data would
				// throw.
				ex.Data.Add(ConfigurationExceptionDataKey, configuration.ID);
				throw;
			}
		}
		#endregion IDataLoader Methods
		

		private void LoadData(XPathDocument taskDataDocument, string dataReferencePath, FileFinder fileFinder)
		{
			Precondition.ObjectNotNull(taskDataDocument, "taskDataDocument");

			// Create tasks; connect to relevant objects.
			TaskCollection tasks = ExtractTaskData(taskDataDocument, fileFinder);

			// Nothing is published when no event hub is registered under this key. The tasks are
			// built either way.
			EventHub eventHub = EventHubController.Instance[EventHubKey];
			if (eventHub != null)
			{
				DataReferenceLoaded.Arguments.Values arguments = new DataReferenceLoaded.Arguments.Values("task", tasks, dataReferencePath, m_KnowledgeObjectContext);
				DataReferenceLoaded.Arguments dataReferenceLoackedEventArgs = new DataReferenceLoaded.Arguments(arguments);
				eventHub.Events[typeof(DataReferenceLoaded)].Invoke(this, dataReferenceLoackedEventArgs);
			}
		}


		/// <summary>
		/// Extracts whole tasks from the task data document including initialisation of the steps.
		/// </summary>
		/// <param name="taskDataDocument">The task data XML document.</param>
		private TaskCollection ExtractTaskData(XPathDocument taskDataDocument, FileFinder fileFinder)
		{
			if (taskDataDocument == null)
			{
				throw new ArgumentNullException("taskDataDocument");
			}

			Invariant.ObjectNotNull(m_AnimationMissingSteps, "m_AnimationMissingSteps");
			// Missing animation entries are cleared on each load, so a second load does not report
			// the first load's steps again.
			m_AnimationMissingSteps.Clear();

			TaskCollection taskCollection = new TaskCollection();
			XPathNavigator navigator = taskDataDocument.CreateNavigator();

			XPathNodeIterator taskNodes = navigator.Select(string.Format(System.Globalization.CultureInfo.InvariantCulture, TaskXmlConstants.DescendantNodesNameBasedSearchString, TaskXmlConstants.TaskTagName));
			while (taskNodes.MoveNext())
			{
				XPathNavigator taskNode = taskNodes.Current;
				Task task = ParseTaskNode(taskNode);
				
				XPathNodeIterator stepNodes = taskNode.Select(string.Format(System.Globalization.CultureInfo.InvariantCulture, TaskXmlConstants.DescendantNodesNameBasedSearchString, TaskXmlConstants.StepTagName));
				ITaskStep previousStep = null;
				while (stepNodes.MoveNext())
				{
					XPathNavigator stepNode = stepNodes.Current;
					ITaskStep step = ParseStepNode(task, previousStep, stepNode, fileFinder);
					if (step != null) // invalid step types can be dropped
					{
						task.AddStep(step);
						previousStep = step;
					}
				}

				// Post 4.0 the bins only contain parts.
				if (m_ConfigurationProperties.Version <= Version4_0)
				{
					UpdateTaskPartsBinsProperties(task);
				}

				taskCollection.Add(task);
			}


			// Display warning if animation does not exist but missing animation support here.
			if (m_ShowAnimationMissingWarning && m_AnimationMissingSteps.Count > 0)
			{
				// Format the tasks/steps list.
				List<string> errMsg = new List<string>();
				foreach (KeyValuePair<string, List<int>> taskEntry in m_AnimationMissingSteps)
				{
					foreach (int stepIndex in taskEntry.Value)
					{
						errMsg.Add(string.Format(StringsResources.AnimationInUseTaskStepFormat, taskEntry.Key, stepIndex));
					}
				}
				DisplayError(string.Format(StringsResources.MissingAnimationInStepsMessage, TabIndent + string.Join(Environment.NewLine + TabIndent, errMsg.ToArray())));
			}

			return taskCollection;
		}


		/// <summary>
		/// Parses a task element and its child element, converting element data into task object.
		/// </summary>
		/// <param name="taskNode">The task XML node.</param>
		/// <returns>A new task object with all the data.</returns>
		private Task ParseTaskNode(XPathNavigator taskNode)
		{
			Precondition.ArgumentNotNull(taskNode, "taskNode");

			Task task = new Task(m_KnowledgeObjectContext);

			// Set the task name.
			string taskName = taskNode.GetAttribute(TaskXmlConstants.TaskNameAttribute, string.Empty);
			Precondition.ArgumentNotEmpty(taskName, "task name");
			task.Name = taskName;

			// Set the task ID.
			string taskID = taskNode.GetAttribute(TaskXmlConstants.TaskIdAttribute, string.Empty);
			Precondition.ArgumentNotEmpty(taskID, "task id");
			task.ID = taskID;

			// Set the description.
			task.Description = taskNode.GetAttribute(TaskXmlConstants.DescriptionAttribute, string.Empty);

			// Set the Order Position
			task.Order = XmlConvert.ToUInt32(taskNode.GetAttribute(TaskXmlConstants.TaskOrderAttribute, string.Empty));

			// Set parts bin state.
			List<ITaskPartsBinData> partsBinState = ParsePartsBinState(taskNode, TaskDataSaver.InitialPartsBinStateName);
			task.InitialPartsBinState = partsBinState;

			
			// Set the ScreenTipsVisible property.
			string screenTipsVisible = taskNode.GetAttribute(TaskXmlConstants.ScreenTipsVisibility, string.Empty);
			if (screenTipsVisible != string.Empty)
			{
				task.ScreenTipsVisible = XmlConvert.ToBoolean(screenTipsVisible);
			}
			else
			{
				// While not saved, the setting default for screen tips visible was true.
				task.ScreenTipsVisible = true;
			}

			
			// Set the PartsBinScreenTipsVisible property.
			string partsBinScreenTipsVisible = taskNode.GetAttribute(TaskXmlConstants.PartsBinScreenTipsVisibility, string.Empty);
			if (partsBinScreenTipsVisible != string.Empty)
			{
				task.PartsBinScreenTipsVisible = XmlConvert.ToBoolean(partsBinScreenTipsVisible);
			}
			// Else leave as default true.

			// Legacy whole-task retry.  Restart anywhere setting implies multiple retries.
			string legacyRestartAnywhere = taskNode.GetAttribute(TaskXmlConstants.RestartAnywhereLegacy, string.Empty);
			if (!legacyRestartAnywhere.Equals(string.Empty))
			{
				task.CompleteStepsInAnyOrder = XmlConvert.ToBoolean(legacyRestartAnywhere);
				task.AllowUsersToRedoSteps = true;
				// In the old versions, t was not possible to finish a task without retry not completing the last step (all steps restarted).
				task.FinishTaskWhenLastListedStepCompleted = TaskStepCompletionRequiredOption.Disabled;
			}

			// Set the Complete steps in any order property.
			string restartAnywhere = taskNode.GetAttribute(TaskXmlConstants.CompleteStepsInAnyOrder, string.Empty);
			if (!restartAnywhere.Equals(string.Empty))
			{
				task.CompleteStepsInAnyOrder = XmlConvert.ToBoolean(restartAnywhere);
			}

			// Set the Restart steps property.
			string allowRedoSteps = taskNode.GetAttribute(TaskXmlConstants.AllowUsersToRedoSteps, string.Empty);
			if (!allowRedoSteps.Equals(string.Empty))
			{
				task.AllowUsersToRedoSteps = XmlConvert.ToBoolean(allowRedoSteps);
			}

			// Set the Whole-task retry property.
			string finishTaskLastStep = taskNode.GetAttribute(TaskXmlConstants.FinishTaskWhenLastListedStepCompleted, string.Empty);
			if (!finishTaskLastStep.Equals(string.Empty))
			{
				// This parse ignores case. An unknown name throws rather than falling back to a
				// default.
				task.FinishTaskWhenLastListedStepCompleted = (TaskStepCompletionRequiredOption) Enum.Parse(typeof(TaskStepCompletionRequiredOption), finishTaskLastStep, true);
			}

			// Set the Randomise Steps setting.
			string randomizeStepOrder = taskNode.GetAttribute(TaskXmlConstants.RandomizeStepOrderAttributeName, string.Empty);
			if (!randomizeStepOrder.Equals(string.Empty))
			{
				task.RandomizeStepOrder = XmlConvert.ToBoolean(randomizeStepOrder);
			}

			// Set the number of steps to display setting.
			string numberOfStepsToDisplay = taskNode.GetAttribute(TaskXmlConstants.NumberOfStepsToDisplay, string.Empty);
			if (!numberOfStepsToDisplay.Equals(string.Empty))
			{
				task.NumberOfStepsToDisplay = XmlConvert.ToInt32(numberOfStepsToDisplay);
			}

			// Set the Initial Part Bin Width.
			string initialPartsBinWidth = taskNode.GetAttribute(TaskXmlConstants.InitialPartsBinWidth, string.Empty);
			if (!initialPartsBinWidth.Equals(string.Empty))
			{
				task.InitialPartsBinWidth = XmlConvert.ToInt32(initialPartsBinWidth);
			}

			// Set the IsAutomaticPartAttachmentAllowed.
			string automaticPartAttachment = taskNode.GetAttribute(TaskXmlConstants.AutomaticPartAttachmentAttributeName, string.Empty);
			if (automaticPartAttachment != string.Empty)
			{
				task.IsAutomaticPartAttachmentAllowed = XmlConvert.ToBoolean(automaticPartAttachment);
			}

			// Initial locked assemblies
			task.InitialLockedAssemblies = ParseLockedAssemblies(taskNode);

			// Set the start state.
			XPathNavigator startStateNode = taskNode.SelectSingleNode(string.Format(System.Globalization.CultureInfo.InvariantCulture, TaskXmlConstants.ChildNodeNameBasedSearchString, TaskXmlConstants.StartStateTagName));
			// A start state element is required. If it is missing, ParseKeyFrame fails its
			// not-null precondition.
			task.StartState = ParseKeyFrame(startStateNode);

			return task;
		}


		private ITaskStep ParseStepNode(Task parentTask, ITaskStep previousStep, XPathNavigator stepNode, FileFinder fileFinder)
		{
			Precondition.ArgumentNotNull(stepNode, "stepNode");

			ITaskStep step = null;
			string stepTypeAttrib = stepNode.GetAttribute(TaskXmlConstants.StepTypeAttribute, string.Empty);
			Precondition.ArgumentNotEmpty(stepTypeAttrib, "step type");
			
			// Find the loader for the step type and load the step.
			if (m_CurrentConfiguration.TaskDataManager.StepLoaders.ContainsKey(stepTypeAttrib))
			{
				ITaskStepLoader loader = m_CurrentConfiguration.TaskDataManager.StepLoaders[stepTypeAttrib];

				// Question steps saved before version 7.0 use a separate legacy parser. This
				// relies on the registered loader for this type being the multiple choice loader.
				if (stepTypeAttrib == "MultipleChoiceQuestion" && m_ConfigurationProperties.Version < Version7_0)
				{
					Invariant.Check(loader is MultipleChoiceQuestionStepLoader, "Wrong loader being used");
					step = (loader as MultipleChoiceQuestionStepLoader).LoadPreVersion7(stepNode);
				}
				else
				{
					step = loader.Load(stepNode);
				}

				// A loader may reject a step by returning null. The caller drops it, and it does
				// not become the previous step for the next one.
				if (step == null)
				{
					return null;
				}

				// Fetch the question image from a separate file.
				if (step is MultipleChoiceQuestionStep && m_ConfigurationProperties.Version >= Version7_0)
				{
					MultipleChoiceQuestionStep mcStep = step as MultipleChoiceQuestionStep;
					Invariant.ObjectNotNull(mcStep.Question, "mcStep.Question");

					// Only if there is an image attached.
					if (mcStep.Question.ImageGuid != Guid.Empty)
					{
						string taskDataDirectory = Path.Combine(Path.GetDirectoryName(fileFinder.ConfigurationPath), "tasks");

						mcStep.Question.Image = ImageIO.LoadImage(
						mcStep.Question.ImageName,
						mcStep.Question.ImageGuid,
						TaskDataManager.TaskXmlPathToImageDirectory(taskDataDirectory),
						fileFinder);
					}
				}

				step.Name = stepNode.GetAttribute(TaskXmlConstants.StepNameAttribute, string.Empty);
				XPathNavigator instructionNode = stepNode.SelectSingleNode(string.Format(System.Globalization.CultureInfo.InvariantCulture, TaskXmlConstants.ChildNodeNameBasedSearchString, TaskXmlConstants.StepInstructionTagName));
				Precondition.ArgumentNotNull(instructionNode, "instructionNode");
				step.Instruction = instructionNode.Value;

				// Step state is not valid for input questions.
				// Start of step state should be the parent task state or the previous step's end state.
				LoadStepState(parentTask, step, previousStep != null ? previousStep.EndState : parentTask.StartState, stepNode, TaskXmlConstants.StartStateTagName);
				// The end state must be loaded here, before this method returns. The next step's
				// call reads previousStep.EndState from it.
				LoadStepState(parentTask, step, previousStep != null ? previousStep.EndState : parentTask.StartState, stepNode, TaskXmlConstants.EndStateTagName);

				// Update the locked assemblies.
				step.LockedAssemblies = ParseLockedAssemblies(parentTask, stepNode);

				XPathNodeIterator specialChildType = stepNode.Select(TaskXmlConstants.PartsInStepSearchString);
				IHierarchyNodeCollection availableNodes = m_CurrentConfiguration.HierarchyDataManager.HierarchyRoot.Collect(NodeCollector.Selector.AllNodes);
				while (specialChildType.MoveNext())
				{
					XPathNavigator node = specialChildType.Current;
					string partID = node.GetAttribute(TaskXmlConstants.PartIdAttribute, string.Empty);
					// Each referenced part must exist in the current hierarchy. An id that is not
					// there fails the invariant instead of being skipped.
					Invariant.Check(availableNodes.Contains(partID), "part does not exist");

					step.Parts.Add(availableNodes.GetByKey(partID));
				}

				// Human-facing step number, 1-based: the first kept step is 1, and otherwise it is
				// the previous step's index plus 2. For example, a previous step at list index 2
				// gives step number 4. Dropped steps are never added, so the numbers count only
				// the steps that loaded.
				int index = (previousStep == null) ? 1 : parentTask.StepList.GetIndexOf(previousStep) + 2;

				// Start actions.
				XPathNavigator startActionNode = stepNode.SelectSingleNode(string.Format(System.Globalization.CultureInfo.InvariantCulture, TaskXmlConstants.ChildNodeNameBasedSearchString, TaskXmlConstants.StartActionTagName));
				if (startActionNode != null)
				{
					string startActionNodeType = startActionNode.GetAttribute(TaskXmlConstants.ActionTypeAttribute, string.Empty);
					if (m_CurrentConfiguration.TaskDataManager.ActionLoaders.ContainsKey(startActionNodeType))
					{
						ITaskActionLoader actionLoader = m_CurrentConfiguration.TaskDataManager.ActionLoaders[startActionNodeType];
						step.StartAction = ActionCollection.WrapInCollectionIfRequired(actionLoader.Load(startActionNode, step));
						FindMissingAnimations(step.StartAction as ActionCollection, index, parentTask.Name);
					}
				}

				// Success action.
				XPathNavigator successActionNode = stepNode.SelectSingleNode(string.Format(System.Globalization.CultureInfo.InvariantCulture, TaskXmlConstants.ChildNodeNameBasedSearchString, TaskXmlConstants.SuccessActionTagName));
				if (successActionNode != null)
				{
					string successActionNodeType = successActionNode.GetAttribute(TaskXmlConstants.ActionTypeAttribute, string.Empty);
					if (m_CurrentConfiguration.TaskDataManager.ActionLoaders.ContainsKey(successActionNodeType))
					{
						ITaskActionLoader actionLoader = m_CurrentConfiguration.TaskDataManager.ActionLoaders[successActionNodeType];
						step.SuccessAction = ActionCollection.WrapInCollectionIfRequired(actionLoader.Load(successActionNode, step));
						FindMissingAnimations(step.SuccessAction as ActionCollection, index, parentTask.Name);
					}
				}

				// Failure actions.
				XPathNavigator failureActionNodes = stepNode.SelectSingleNode(string.Format(System.Globalization.CultureInfo.InvariantCulture, TaskXmlConstants.ChildNodeNameBasedSearchString, TaskXmlConstants.FailureActionsTagName));

				// There must be at least one failure action per step.
				if (failureActionNodes != null && failureActionNodes.HasChildren)
				{
					// This moves the navigator itself onto the children, so the MoveToNext loop
					// walks the siblings of the failure actions element's children.
					failureActionNodes.MoveToFirstChild();
					do
					{
						string actionNodeType = failureActionNodes.GetAttribute(TaskXmlConstants.ActionTypeAttribute, string.Empty);;
						if (m_CurrentConfiguration.TaskDataManager.ActionLoaders.ContainsKey(actionNodeType))
						{
							ITaskActionLoader actionNode = m_CurrentConfiguration.TaskDataManager.ActionLoaders[actionNodeType];
							ITaskAction action = ActionCollection.WrapInCollectionIfRequired(actionNode.Load(failureActionNodes, step));
							FindMissingAnimations(action as ActionCollection, index, parentTask.Name);

							step.FailureActions.Add(action);
						}
						else
						{
							// An unknown failure action type still takes up a slot as a NoAction.
							// This keeps the count and order of failure actions matching the XML.
							step.FailureActions.Add(ActionCollection.WrapInCollectionIfRequired(new NoAction(step)));
						}
					} while (failureActionNodes.MoveToNext());
				}

				// Legacy support for reset on failure step.
				if (m_ConfigurationProperties.Version < Version7_0)
				{
					string failParentAttrib = stepNode.GetAttribute(TaskDataLoader.LegacyResetOnFailAttributeName, string.Empty);
					// A missing attribute counts as true. Old files that never wrote ResetOnFail
					// therefore reset to the start state on failure by default.
					bool doResetOnFail = string.IsNullOrEmpty(failParentAttrib) || XmlConvert.ToBoolean(failParentAttrib);

					// A step that resets must have at least one failure action to carry the
					// ResetToStartState flag. If it has none, a wrapped NoAction is added here.
					if (doResetOnFail && step.FailureActions.Count == 0)
					{
						step.FailureActions.Add(ActionCollection.WrapInCollectionIfRequired(new NoAction(step)));
					}

					foreach (ITaskAction action in step.FailureActions)
					{
						// Every failure action was built through WrapInCollectionIfRequired or
						// added above as a wrapped NoAction. That is why the cast to
						// ActionCollection is expected to hold here.
						Invariant.Check(action is ActionCollection, "Invalid action type");
						(action as ActionCollection).ResetToStartState = doResetOnFail;
					}
				}

				// The current state of the parts bin after we are done with the step.
				ICollection<ITaskPartsBinData> endPartsBinState = ParsePartsBinState(stepNode, TaskDataSaver.PartsBinStateName);
				step.EndPartsBinState = endPartsBinState;

				// In == < 5 the parts bin state was the same as the task start state for every single step in then step.
				ICollection<ITaskPartsBinData> startPartsBinState = null;
				if (m_ConfigurationProperties.Version <= Version4_0)
				{
					startPartsBinState = new List<ITaskPartsBinData>();

					// The current state of the parts bin for the start of the step.
					foreach (ITaskPartsBinData pb in endPartsBinState)
					{
						ITaskPartsBinData newBin = pb.Clone(true);
						startPartsBinState.Add(newBin);
					}
				}
				else
				{
					startPartsBinState = ParsePartsBinState(stepNode, TaskDataSaver.StartPartsBinStateName);
				}
				step.StartPartsBinState = startPartsBinState;

				// For the automatic animation, for really old versions did not exist (2002 projects).
				XPathNavigator automaticAnimationDurationNode = stepNode.SelectSingleNode(string.Format(System.Globalization.CultureInfo.InvariantCulture, TaskXmlConstants.ChildNodeNameBasedSearchString, TaskXmlConstants.AutomaticAnimationDurationName));
				if (automaticAnimationDurationNode != null)
				{
					// The saver writes the value in the invariant culture.
					step.AutomaticAnimationDuration = Double.Parse(automaticAnimationDurationNode.Value, System.Globalization.CultureInfo.InvariantCulture);
				}
			}

			return step;
		}


		/// <summary>
		/// Extracts a parts bin state from the provided XML node and constructs parts bin data.
		/// </summary>
		/// <param name="taskNode">The parent element that contains the parts bin state.</param>
		/// <param name="elementName">The state we are parsing.</param>
		/// <returns>A parts bin state with bins.</returns>
		private List<ITaskPartsBinData> ParsePartsBinState(XPathNavigator taskNode, string elementName)
		{
			Precondition.ArgumentNotNull(taskNode, "taskNode");
			Precondition.ObjectNotNull(m_CurrentConfiguration, "m_CurrentConfiguration");

			List<ITaskPartsBinData> partsBinState = new List<ITaskPartsBinData>();

			XPathNodeIterator partsState = taskNode.SelectDescendants(elementName, TaskXmlConstants.TaskNamespaceUri, false);
			if (partsState != null && partsState.Count > 0)
			{
				// At most one state element with this name may appear under the given node. An
				// absent element gives an empty bin list.
				Invariant.Check(partsState.Count == 1, "More than one state in the XML");

				partsState.MoveNext();
				XPathNodeIterator binIterator = partsState.Current.SelectDescendants(TaskDataSaver.BinName, TaskXmlConstants.TaskNamespaceUri, false);
				while (binIterator.MoveNext())
				{
					string binID = binIterator.Current.GetAttribute(TaskDataSaver.BinAttributeName, string.Empty);

					// Find the camera transform if saved in the XML.
					XPathNavigator cameraTransformElement = binIterator.Current.SelectSingleNode(string.Format(System.Globalization.CultureInfo.InvariantCulture, TaskXmlConstants.ChildNodeNameBasedSearchString, TaskDataSaver.CameraTransformName));
					IMatrix4x4 cameraTransform = null;
					if (cameraTransformElement != null)
					{
						cameraTransform = LoadTransform(cameraTransformElement);
					}

					XPathNodeIterator partIDIterator = binIterator.Current.SelectDescendants(TaskDataSaver.BinPartName, TaskXmlConstants.TaskNamespaceUri, false);

					// If we are to ignore the parts then don't store any part data.
					bool ignoreParts = false;
					string ignorePartsAttribValue = binIterator.Current.GetAttribute(TaskXmlConstants.IgnorePartsAttribute, string.Empty);
					if (ignorePartsAttribValue.Length > 0)
					{
						ignoreParts = XmlConvert.ToBoolean(ignorePartsAttribValue);
					}

					// Parts data will only exist if we are not asked to ignore it.
					bool ignorePartsVisibility = false;
					string ignorePartsVisibilityAttribValue = binIterator.Current.GetAttribute(TaskXmlConstants.IgnorePartsVisibilityAttribute, string.Empty);
					if (ignorePartsVisibilityAttribValue.Length > 0)
					{
						ignorePartsVisibility = XmlConvert.ToBoolean(ignorePartsVisibilityAttribValue);
					}

					Dictionary<string, IMatrix4x4> parts = null;
					Dictionary<string, bool> partsVisibility = null;
					// If ignoreParts is set, both dictionaries stay null rather than empty. If
					// only visibility is ignored, just the visibility dictionary stays null.
					if (!ignoreParts)
					{
						parts = new Dictionary<string, IMatrix4x4>();
						// Only if visibilty is not to be ingored.
						partsVisibility = ignorePartsVisibility ? null : new Dictionary<string, bool>();

						while (partIDIterator.MoveNext())
						{
							string partID = partIDIterator.Current.GetAttribute(TaskDataSaver.PartIDAttributeName, string.Empty);

							// Check if components have their own independent transforms.
							XPathNavigator componentTransform = partIDIterator.Current.SelectSingleNode(string.Format(System.Globalization.CultureInfo.InvariantCulture, TaskXmlConstants.ChildNodeNameBasedSearchString, TaskXmlConstants.BinPartTransformElement));
							// A part with no transform element keeps the identity matrix.
							IMatrix4x4 transformationMatrix = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
							if (componentTransform != null)
							{
								transformationMatrix = LoadTransform(componentTransform);
							}
							// A duplicate part id within one bin makes Dictionary.Add throw.
							parts.Add(partID, transformationMatrix);

							// Only if visibility to be considered.
							if (!ignorePartsVisibility)
							{
								bool partVisible = true;

								// Visibility optional, if not existing make visible (old versions).
								string attribValue = partIDIterator.Current.GetAttribute(TaskXmlConstants.PartsBinPartVisibilityAttribute, string.Empty);
								if (attribValue.Length > 0)
								{
									partVisible = XmlConvert.ToBoolean(attribValue);
								}

								partsVisibility.Add(partID, partVisible);
							}
						}
					}
					partsBinState.Add(new TaskPartsBinData(binID, parts, partsVisibility, cameraTransform));
				}
			}
			return partsBinState;
		}


		private IKeyFrame ParseKeyFrame(XPathNavigator keyFrameNode)
		{
			Precondition.ArgumentNotNull(keyFrameNode, "keyFrameNode");

			return m_KnowledgeObjectContext.ActiveConfiguration.AnimationManager.ReadKeyFrame(keyFrameNode, TaskXmlConstants.KeyFrameNamespacePrefix, TaskXmlConstants.KeyFrameNamespaceUri, TaskXmlConstants.MetadataVersion);
		}


		private static IMatrix4x4 LoadTransform(XPathNavigator node)
		{
			Precondition.ArgumentNotNull(node, "node");

			XPathNodeIterator vectorNode = node.SelectChildren(TaskDataSaver.TransformVectorName, TaskXmlConstants.TaskNamespaceUri);

			IMatrix4x4 mat = N3DFactory.PrimitivesFactory.CreateMatrix4x4(); // identity
			if (vectorNode != null && vectorNode.Count > 0)
			{
				// A transform needs exactly four vector rows, or none. With no rows it stays the
				// identity matrix.
				Invariant.Check(vectorNode.Count == 4, "Not 4 rows in matix");

				// For each line of the matrix.
				int row = 0;
				while (vectorNode.MoveNext())
				{
					mat.Set(row, TaskDataSaver.VectorXIndex, Convert.ToDouble(vectorNode.Current.GetAttribute(TaskDataSaver.VectorXId, string.Empty), System.Globalization.CultureInfo.InvariantCulture));
					mat.Set(row, TaskDataSaver.VectorYIndex, Convert.ToDouble(vectorNode.Current.GetAttribute(TaskDataSaver.VectorYId, string.Empty), System.Globalization.CultureInfo.InvariantCulture));
					mat.Set(row, TaskDataSaver.VectorZIndex, Convert.ToDouble(vectorNode.Current.GetAttribute(TaskDataSaver.VectorZId, string.Empty), System.Globalization.CultureInfo.InvariantCulture));
					mat.Set(row, TaskDataSaver.VectorWIndex, Convert.ToDouble(vectorNode.Current.GetAttribute(TaskDataSaver.VectorWId, string.Empty), System.Globalization.CultureInfo.InvariantCulture));
					++row;
				}
			}

			return mat;
		}


		/// <summary>
		/// Parses for the locked assemblies given an XML fragment.
		/// </summary>
		private IEnumerable<string> ParseLockedAssemblies(XPathNavigator parentNode)
		{
			Precondition.ArgumentNotNull(parentNode, "parentNode");

			XPathNavigator lockedAssembliesElement = parentNode.SelectSingleNode(string.Format(System.Globalization.CultureInfo.InvariantCulture, TaskXmlConstants.ChildNodeNameBasedSearchString, TaskXmlConstants.LockedAssembliesElement));
			// If we have it then the list contains all locked ids.
			List<string> lockedParts = new List<string>();
			// If the element is present, its children are the complete locked list. If it is
			// absent, the list comes from the hierarchy's current lock flags.
			if (lockedAssembliesElement != null)
			{
				if (lockedAssembliesElement.MoveToFirstChild())
				{
					do
					{
						lockedParts.Add(lockedAssembliesElement.ToString());
					} while (lockedAssembliesElement.MoveToNext());
				}
			}
			else
			{
				// If it does not then the locked parts are any with descendants locked (Post 4.0 system).
				foreach (IHierarchyBranchNode lockedTopper in m_KnowledgeObjectContext.HierarchyRoot.Enumerate(NodeCollector.Selector.NodesWithDescendantsLocked & NodeCollector.Selector.BranchNodes))
				{
					lockedParts.Add(lockedTopper.ID);
				}
			}
			return lockedParts;
		}


		/// <summary>
		/// Parses for the locked assemblies given an XML fragment.  XML fragment depends on the version of the data being parsed.
		/// </summary>
		private IEnumerable<string> ParseLockedAssemblies(ITask parentTask, XPathNavigator parentNode)
		{
			Precondition.ArgumentNotNull(parentTask, "parentTask");
			Precondition.ArgumentNotNull(parentNode, "parentNode");
			Invariant.ObjectNotNull(m_ConfigurationProperties, "m_ConfigurationProperties");

			// At 4.0 and earlier, every step shares the task's initial locked list as the same
			// object, not a copy.
			if (m_ConfigurationProperties.Version <= Version4_0)
			{
				// Task did not support initial vs end locked parts at this version.
				return parentTask.InitialLockedAssemblies;
			}
			else
			{
				return ParseLockedAssemblies(parentNode);
			}
		}


		/// <summary>
		/// Load step state.  Note this is a tricky one as it is used for both start and end state with different semantics.
		/// </summary>
		/// <param name="stateIdentifier">The element name of the XML element that holds the state.</param>
		private void LoadStepState(ITask task, ITaskStep step, IKeyFrame previousEndState, XPathNavigator stepNode, string stateIdentifier)
		{
			Precondition.ArgumentNotNull(task, "task");
			Precondition.ArgumentNotNull(step, "step");
			Precondition.ArgumentNotNull(stepNode, "stepNode");
			Precondition.Check(!string.IsNullOrEmpty(stateIdentifier), "The stateIdentifier cannot be null nor empty.");

			// Input and multiple choice questions have no state data so skip it.
			if (step is InputQuestionStep || step is MultipleChoiceQuestionStep)
			{
				return;
			}

			XPathNavigator keyFrameData = stepNode.SelectSingleNode(string.Format(System.Globalization.CultureInfo.InvariantCulture, TaskXmlConstants.ChildNodeNameBasedSearchString, stateIdentifier));
			// Every other step type must have an element for each state, even one that is empty.
			Invariant.ObjectNotNull(keyFrameData, "keyFrameData");

			if (stateIdentifier == TaskXmlConstants.StartStateTagName)
			{
				// Up to version 5 start states are not used; later an empty start state is skipped as well.
				if (m_ConfigurationProperties.Version <= Version5_0 || !keyFrameData.HasChildren)
				{
					return;
				}
			}

			KeyFrame stepState = ParseKeyFrame(keyFrameData) as KeyFrame;
			Invariant.ObjectNotNull(stepState, "stateKeyFrame");
			
			// In the pre touch file format the constraints would all have the state of the task start, even if they had no action for a given step.
			// In the new format, they may have no entry in the step's constraint dictionary.  So we set them to their current task start state as
			// the inital value.
			if (stateIdentifier == TaskXmlConstants.EndStateTagName && m_ConfigurationProperties.Version <= Version4_0)
			{
				Dictionary<IConstraint, bool> constraintDictionary = new Dictionary<IConstraint, bool>(task.StartState.Constraints);

				// For constraint steps, add any missing constraints to the end constraint state.
				if (step is ConstraintStep)
				{
					foreach (KeyValuePair<IConstraint, IConstraintActionData> entry in (step as ConstraintStep).ConstraintData)
					{
						if (!constraintDictionary.ContainsKey(entry.Key))
						{
							// Initial state is off.
							constraintDictionary.Add(entry.Key, false);
						}
					}
				}

				stepState.Constraints = constraintDictionary;
			}

			if (stateIdentifier == TaskXmlConstants.EndStateTagName)
			{
				step.EndState = stepState;
			}
			else
			{
				step.StartState = stepState;
			}
		}


		// Set the task 'initial' bins.  Be careful not to lose orientation.
		// Yes here we do update all steps.  Reasons are the following:

		// We load the bins from disk
		// They may not have positions correctly set.  For positioning we we want them where they are now so that the
		// initial state of the file does not alter.
		// To do this we set the bins, then update the positions.

		private void UpdateTaskPartsBinsProperties(ITask task)
		{
			Precondition.ArgumentNotNull(task, "task");

			// Set the initial state.
			UpdatePartsBins(task.InitialPartsBinState, task.StartState.NodeStates);

			// Set the end state for each step.
			for (int i = 0; i < task.StepList.Count; ++i)
			{
				ITaskStep step = task.StepList[i];

				// No states for input or multiple choice questions.
				bool noState = (step is InputQuestionStep || step is MultipleChoiceQuestionStep);

				if (!noState)
				{
					UpdatePartsBins(step.EndPartsBinState, step.EndState.NodeStates);
				}
			}
		}


		private void UpdatePartsBins(ICollection<ITaskPartsBinData> bins, INodeStateDictionary sourceStates)
		{
			Precondition.ArgumentNotNull(bins, "bins");
			Precondition.ArgumentNotNull(sourceStates, "sourceStates");

			// Old style did not store the camera state in the file.
			foreach (ITaskPartsBinData bin in bins)
			{
				Dictionary<string, IMatrix4x4> parts = new Dictionary<string, IMatrix4x4>();
				Dictionary<string, bool> partsVisibility = new Dictionary<string, bool>();

				// This can be tuned so its not linear but for the moment its not that important for such a small scale.
				foreach (string part in bin.Parts.Keys)
				{
					// Every part in a bin must have a node state in the source key frame. The
					// indexer is expected to fail when a part is missing.
					INodeState state = sourceStates[part];

					parts.Add(part, state.WorldTransformation);
					partsVisibility.Add(part, state.Visible);
				}
				// The bins' part dictionaries are replaced with new ones. Any earlier references
				// to the old dictionaries keep their stale values.
				bin.Parts = parts;
				bin.PartsVisibility = partsVisibility;
			}
		}


		/// <summary>
		/// Record the missing animations for display at the end of loading.
		/// </summary>
		private void FindMissingAnimations(IEnumerable<ITaskAction> actions, int stepIndex, string parentTaskName)
		{
			// Recording happens only while the warning flag is set. The flag must be set before
			// LoadData for steps to be collected.
			if (m_ShowAnimationMissingWarning && CheckActionsForMissingAnimations(actions))
			{
				if (!m_AnimationMissingSteps.ContainsKey(parentTaskName))
				{
					m_AnimationMissingSteps.Add(parentTaskName, new List<int>());
				}
				if (!m_AnimationMissingSteps[parentTaskName].Contains(stepIndex))
				{
					m_AnimationMissingSteps[parentTaskName].Add(stepIndex);
				}
			}
		} // end FindMissingAnimations()


		/// <summary>
		/// Determine whether collections actions contain actions that play animations
		/// that do not exist.
		/// </summary>
		private bool CheckActionsForMissingAnimations(IEnumerable<ITaskAction> actions)
		{
			if (actions == null)
			{
				return false;
			}

			// A single missing animation id among the actions is enough to flag the step. Actions
			// that are not PlayAnimationAction are ignored.
			List<string> animationList = m_CurrentConfiguration.AnimationManager.ListOfAnimationIDs;

			foreach (ITaskAction action in actions)
			{
				if (action is PlayAnimationAction)
				{
					PlayAnimationAction paa = action as PlayAnimationAction;
					if (!animationList.Contains(paa.AnimationID))
					{
						return true;
					}
				}
			}
			return false;
		} // end CheckActionsForMissingAnimations()
	}
}
