using System;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
    /// <summary>
    /// The XML Constants for Task Files
    /// </summary>
    internal class TaskXmlConstants
    {
        #region Constructors

        /// <summary>
        /// Only a private constructor is declared, so this holder of shared names cannot be created
        /// from outside. The search strings match on local-name() only, so they find an element
        /// whatever namespace or prefix it carries. The {0} in the two name-based search strings is
        /// meant for string.Format. For example, formatting ChildNodeNameBasedSearchString with
        /// ToleranceTagName gives "child::*[local-name()='Tolerance']", which equals
        /// ToleranceNodeSearchString. Changing either one without the other makes the two disagree.
        /// PartsInStepSearchString is relative ("./"), so it must be evaluated with a Step element
        /// as the context node. It returns Part elements under that step's Parts child, not deeper
        /// descendants.
        /// </summary>
        private TaskXmlConstants() { }

        #endregion

        #region Constants

        /// <summary>
        /// The Metadata Version
        /// </summary>
        public static readonly Version MetadataVersion = new Version(4, 0);

        /// <summary>
        /// The Task Namespace Prefix
        /// </summary>
        public static readonly string TaskNamespacePrefix = "tasks";

        /// <summary>
        /// The Task Namespace Uri
        /// </summary>
        public static readonly string TaskNamespaceUri = "urn:rallalia:pkm:tasks";

        /// <summary>
        /// The Child Node Name Based Search String
        /// </summary>
        public static readonly string ChildNodeNameBasedSearchString = "child::*[local-name()='{0}']";

        /// <summary>
        /// The Descendant Node Name Based Search String
        /// </summary>
        public static readonly string DescendantNodesNameBasedSearchString = "descendant::*[local-name()='{0}']";

        /// <summary>
        /// The Task Tag Name
        /// </summary>
        public static readonly string TaskTagName = "Task";

        /// <summary>
        /// The Task Name Attribute
        /// </summary>
        public static readonly string TaskNameAttribute = "name";

        /// <summary>
        /// The Task Id Attribute
        /// </summary>
        public static readonly string TaskIdAttribute = "id";

        /// <summary>
        /// The Description Attribute
        /// </summary>
        public static readonly string DescriptionAttribute = "description";

        /// <summary>
        /// The Task Order Attribute
        /// </summary>
        public static readonly string TaskOrderAttribute = "order";


        /// <summary>
        /// The Step Tag Name
        /// </summary>
        public static readonly string StepTagName = "Step";

        /// <summary>
        /// The Step Type Attribute
        /// </summary>
        public static readonly string StepTypeAttribute = "stepType";

        /// <summary>
        /// The Step Name Attribute
        /// </summary>
        public static readonly string StepNameAttribute = "name";

        /// <summary>
        /// The Step Instruction Tag Name
        /// </summary>
        public static readonly string StepInstructionTagName = "Instruction";



        /// <summary>
        /// The Parts Tag Name
        /// </summary>
        public static readonly string PartNodeTagName = "Part";

        /// <summary>
        /// The Parts Id Attribute
        /// </summary>
        public static readonly string PartIdAttribute = "id";



        /// <summary>
        /// The Start Action Tag Name
        /// </summary>
        public static readonly string StartActionTagName = "StartAction";

        /// <summary>
        /// The Success Action Tag Name
        /// </summary>
        public static readonly string SuccessActionTagName = "SuccessAction";

        /// <summary>
        /// The Failure Action Tag Name
        /// </summary>
        public static readonly string FailureActionsTagName = "FailureActions";

        /// <summary>
        /// The Action Tag Name
        /// </summary>
        public static readonly string ActionTagName = "Action";

        /// <summary>
        /// The Action Type Attribute
        /// </summary>
        public static readonly string ActionTypeAttribute = "actionType";

        /// <summary>
        /// The Action Name Attribute
        /// </summary>
        public static readonly string ActionNameAttribute = "name";

        /// <summary>
        /// Null Action Type Name
        /// </summary>
        public static readonly string NullActionTypeName = "None";



        /// <summary>
        /// The Parts Bin Tag Name
        /// </summary>
        public static readonly string PartsBinTagName = "Bin";

        /// <summary>
        /// The Parts Bin Name Attribute
        /// </summary>
        public static readonly string PartsBinNameAttribute = "name";

        /// <summary>
        /// The Part Visibility Attribute
        /// </summary>
        public static readonly string PartsBinPartVisibilityAttribute = "visible";

        /// <summary>
        /// The Parts Bin Transform Element
        /// </summary>
        public static readonly string BinPartTransformElement = "Transform";




        /// <summary>
        /// Locked Assemblies Element Name
        /// </summary>
        public static readonly string LockedAssembliesElement = "LockedAssemblies";

        /// <summary>
        /// Locked Assembly Element Name
        /// </summary>
        public static readonly string LockedAssemblyElement = "LockedAssembly";

        /// <summary>
        /// The Ignore Parts Attribute
        /// </summary>
        public static readonly string IgnorePartsAttribute = "ignoreParts";

        /// <summary>
        /// The Ignore Parts Visibility Attribute
        /// </summary>
        public static readonly string IgnorePartsVisibilityAttribute = "ignorePartsVisibility";




        /// <summary>
        /// The Start State Tag Name
        /// </summary>
        public static readonly string StartStateTagName = "StartState";

        /// <summary>
        /// The End State Tag Name
        /// </summary>
        public static readonly string EndStateTagName = "EndState";





        /// <summary>
        /// The Key Frame Namespace Prefix
        /// </summary>
        public static readonly string KeyFrameNamespacePrefix = "snapshotCache";

        /// <summary>
        /// The Key Frame Namespace Uri
        /// </summary>
        public static readonly string KeyFrameNamespaceUri = "urn:rallalia:pkm:snapshotCache";




        /// <summary>
        /// The Involved Constraints Tag Name
        /// </summary>
        public static readonly string InvolvedConstraintsTagName = "InvovledConstraints";

        /// <summary>
        /// The Constraint Tag Name
        /// </summary>
        public static readonly string ConstraintTagName = "Constraint";

        /// <summary>
        /// The Constraint Name Attribute
        /// </summary>
        public static readonly string ConstraintNameAttribute = "name";

        /// <summary>
        /// The Start Distance Attribute
        /// </summary>
        public static readonly string StartDistanceAttribute = "startDistance";

        /// <summary>
        /// The End Distance Attribute
        /// </summary>
        public static readonly string EndDistanceAttribute = "endDistance";

        /// <summary>
        /// The Start Angle Attribute
        /// </summary>
        public static readonly string StartAngleAttribute = "startAngle";

        /// <summary>
        /// The End Angle Attribute
        /// </summary>
        public static readonly string EndAngleAttribute = "endAngle";

        /// <summary>
        /// The Start Distance Tolerance Attribute
        /// </summary>
        public static readonly string StartToleranceDistanceAttribute = "startToleranceDistance";

        /// <summary>
        /// The End Distance Tolerance Attribute
        /// </summary>
        public static readonly string EndToleranceDistanceAttribute = "endToleranceDistance";

        /// <summary>
        /// The Start Angle Tolerance Attribute
        /// </summary>
        public static readonly string StartToleranceAngleAttribute = "startToleranceAngle";

        /// <summary>
        /// The End Angle Tolerance Attribute
        /// </summary>
        public static readonly string EndToleranceAngleAttribute = "endToleranceAngle";

        /// <summary>
        /// The Tolerance Tag Name
        /// </summary>
        public static readonly string ToleranceTagName = "Tolerance";

        /// <summary>
        /// The Tolerance Node Search String
        /// </summary>
        public static readonly string ToleranceNodeSearchString = "child::*[local-name()='Tolerance']";

        /// <summary>
        /// The Start Movement Time Attribute
        /// </summary>
        public static readonly string StartTimeAttribute = "startTime";

        /// <summary>
        /// The End Movement Time Attribute
        /// </summary>
        public static readonly string EndTimeAttribute = "endTime";

        /// <summary>
        /// The Start Time Tolerance Attribute
        /// </summary>
        public static readonly string StartTimeTolearanceAttribute = "startTimeTolerance";

        /// <summary>
        /// The End Time Tolerance Attribute
        /// </summary>
        public static readonly string EndTimeTolearanceAttribute = "endTimeTolerance";

        /// <summary>
        /// Parts In Step Search String
        /// </summary>
        public static readonly string PartsInStepSearchString = "./*[local-name()='Parts']/*[local-name()='Part']";

        /// <summary>
        /// Screen Tips Visibilty
        /// </summary>
        public static readonly string ScreenTipsVisibility = "ScreenTipsVisibility";

        /// <summary>
        /// Parts Bin Screen Tips Visibility
        /// </summary>
        public static readonly string PartsBinScreenTipsVisibility = "PartsBinScreenTipsVisibility";

        /// <summary>
        /// Restart Anywhere
        /// </summary>
        public static readonly string RestartAnywhereLegacy = "RestartAnywhere";

        /// <summary>
        /// Complete Steps In Any Order
        /// </summary>
        public static readonly string CompleteStepsInAnyOrder = "CompleteStepsInAnyOrder";

        /// <summary>
        /// Allow Users To Redo Steps
        /// </summary>
        public static readonly string AllowUsersToRedoSteps = "AllowUsersToRedoSteps";

        /// <summary>
        /// Finish Task When Last Listed Step Completed
        /// </summary>
        public static readonly string FinishTaskWhenLastListedStepCompleted = "FinishTaskWhenLastListedStepCompleted";

        /// <summary>
        /// Initial Parts Bin Width
        /// </summary>
        public static readonly string InitialPartsBinWidth = "InitialPartsBinWidth";

        /// <summary>
        /// Randomize Step Order
        /// </summary>
        public static readonly string RandomizeStepOrderAttributeName = "RandomizeStepOrder";

        /// <summary>
        /// Number Of Steps To Display
        /// </summary>
        public static readonly string NumberOfStepsToDisplay = "NumberOfStepsToDisplay";

        /// <summary>
        /// Automatic Animation Duration
        /// </summary>
        public static readonly string AutomaticAnimationDurationName = "AutomaticAnimationDuration";

        /// <summary>
        /// Automatic Fail Action Message Format
        /// </summary>
        public static readonly string AutoFailActionMessageFormat = "messageFormat";

        /// <summary>
        /// Automatic Fail Action Prompt Format
        /// </summary>
        public static readonly string AutoFailActionPromptFormat = "promptFormat";

        /// <summary>
        /// Automatic Callout Floating
        /// </summary>
        public static readonly string AutoFailActionIsCalloutFloating = "isCalloutFloating";

        /// <summary>
        /// Automatic Part Attachment Attribute Name
        /// </summary>
        public static readonly string AutomaticPartAttachmentAttributeName = "isAutomaticPartAttachmentAllowed";

        #endregion
    }
}
