/*
 * Maps property names to display text and to fixed UI key strings. ErrorMessages turns each
 * property read into one Juliet.GetString call with a hard-coded resource key. The exceptions are
 * one literal and two properties read from JulietApplicationStrings. MenuBarKeys, ToolbarKeys,
 * ContextMenuKeys and ChildPaneKeys hold private string constants and return them unchanged
 * through static getters, so each key reads the same every time. None of the classes keep fields
 * beyond constants, and no call order is required. The coupling that matters is textual: each
 * string here must equal the key used wherever the lookup is made.
 */
using System.Text;
using RallaLia.PKM.Extensibility;
using RallaLia.PKM.Flows.Common;
using RallaLia.PKM.JulietApplication.Resources.Strings;

namespace RallaLia.PKM.JulietApplication.Resources.Strings
{
    /// <summary>
    /// Gives error texts through Juliet.GetString. The lookup runs on every read and nothing is
    /// cached here.
    /// </summary>
    public class ErrorMessages
    {
        /// <summary>
        /// The constructor is private, so no instance can be created and all access goes through
        /// the static properties.
        /// </summary>
        private ErrorMessages(){}

        /// <summary>
        /// Property names and resource keys often differ, as in FileReadOnlyMessage here. Renaming
        /// a property leaves its key unchanged, and changing a key string requires a matching
        /// resource entry.
        /// </summary>
        public static string FileIsReadOnly
        {
            get{ return Juliet.GetString( "FileReadOnlyMessage" ); }
        }

        /// <summary>
        /// Property name and key are the same here, so a search for either finds the resource
        /// entry.
        /// </summary>
        public static string FileNameIsInvalid
        {
            get { return Juliet.GetString("FileNameIsInvalid"); }
        }

        /// <summary>
        /// The key is "FilePathInvalid", without the "Is" of the property name. FileOpenPathInvalid
        /// further down asks for its own key, so the two path messages can be worded apart in the
        /// resources.
        /// </summary>
        public static string FilePathIsInvalid
        {
            get { return Juliet.GetString("FilePathInvalid"); }
        }

        public static string FileDoesNotExist
        {
            get { return Juliet.GetString("FileDoesNotExist"); }
        }

        public static string FileHasWrongExtension
        {
            get { return Juliet.GetString("FileHasWrongExtension"); }
        }
        /// <summary>
        /// The key reverses the word order of the property: "OutOfMemoryOpenFileMessage". Searching
        /// the resources for "FileOpenOutOfMemory" finds nothing, so trace this one by its key.
        /// </summary>
        public static string FileOpenOutOfMemory
        {
            get { return Juliet.GetString("OutOfMemoryOpenFileMessage"); }
        }
        public static string FileOpenPotentialCorruptions
        {
            get { return Juliet.GetString("FileOpenPotentialCorruptions"); }
        }
        public static string FileOpenInvalid
        {
            get { return Juliet.GetString("FileOpenInvalid"); }
        }
        public static string FileOpenPathInvalid
        {
            get { return Juliet.GetString("FileOpenPathInvalid"); }
        }
        /// <summary>
        /// The key drops the "Open" part and reads "FilePathNotRooted", so it does not sort with
        /// the other FileOpen keys when resources are listed by name.
        /// </summary>
        public static string FileOpenPathNotRooted
        {
            get { return Juliet.GetString("FilePathNotRooted"); }
        }
        public static string FileOpenCannotBeRead
        {
            get { return Juliet.GetString("FileOpenCannotBeRead"); }
        }

        /// <summary>
        /// The four FileSave properties each ask for a key spelled exactly like the property, so
        /// the group can be traced by the shared "FileSave" prefix on both sides.
        /// </summary>
        public static string FileSaveError
        {
            get { return Juliet.GetString("FileSaveError"); }
        }
        public static string FileSaveNoDirectoryPermission
        {
            get { return Juliet.GetString("FileSaveNoDirectoryPermission"); }
        }
        public static string FileSaveNoPermission
        {
            get { return Juliet.GetString("FileSaveNoPermission"); }
        }
        public static string FileSaveCritical
        {
            get { return Juliet.GetString("FileSaveCritical"); }
        }
        /// <summary>
        /// This key uses a different naming style from its neighbours. It must match the resource
        /// entry exactly.
        /// </summary>
        public static string CannotSaveToReadOnlyFile
        {
            get { return Juliet.GetString( "ERROR_SAVE_TO_READ_ONLY_FILE" ); }
        }
        /// <summary>
        /// FileIsReadOnly, CannotSaveToReadOnlyFile and this property read three distinct keys.
        /// Each read-only case can carry its own wording, and picking another property changes only
        /// the text shown, since these getters supply text and perform no check.
        /// </summary>
        public static string FileForConfigurationReadOnly
        {
            get { return Juliet.GetString( "FileForConfigurationReadOnly" ); }
        }
        /// <summary>
        /// This key and FileVersionNotMatch further down are separate entries. Each getter calls
        /// GetString with only its own key, so neither falls back to the other's text.
        /// </summary>
        public static string FileVersionNotSupported
        {
            get { return Juliet.GetString("FileVersionNotSupported"); }
        }
        public static string NGWFileConversionUnsuccessful
        {
            get { return Juliet.GetString("NGWFileConversionUnsuccessful"); }
        }

        /// <summary>
        /// Keys from here down to ExportToPreviousVersionFailed match their property names one for
        /// one.
        /// </summary>
        public static string PartsDeletionCommitError
        {
            get { return Juliet.GetString("PartsDeletionCommitError"); }
        }

        public static string ModelAtMinimumResolution
        {
            get { return Juliet.GetString("ModelAtMinimumResolution"); }
        }

        public static string ExportToPreviousVersionFailed
        {
            get { return Juliet.GetString("ExportToPreviousVersionFailed"); }
        }

        /// <summary>
        /// The first Publish properties use shortened keys without "File": this one reads
        /// "PublishWrongExtension", and the next four read "PublishInvalidName",
        /// "PublishInvalidPath", "PublishNoPermission" and "PublishBlankFileName". From
        /// PublishInvalidMobilizerHeight on, property names and keys match again.
        /// </summary>
        public static string PublishFileHasWrongExtension
        {
            get { return Juliet.GetString("PublishWrongExtension"); }
        }

        public static string PublishFileInvalidName
        {
            get { return Juliet.GetString("PublishInvalidName"); }
        }

        public static string PublishFileInvalidPath
        {
            get { return Juliet.GetString("PublishInvalidPath"); }
        }

        /// <summary>
        /// The property says "Permissions" but the key is singular, "PublishNoPermission". A key
        /// typed with the plural is a different string and would not reach this entry.
        /// </summary>
        public static string PublishFileNoPermissions
        {
            get { return Juliet.GetString("PublishNoPermission"); }
        }

        public static string PublishFileNameBlank
        {
            get { return Juliet.GetString("PublishBlankFileName"); }
        }

        public static string PublishInvalidMobilizerHeight
        {
            get { return Juliet.GetString("PublishInvalidMobilizerHeight"); }
        }

        public static string PublishInvalidMobilizerWidth
        {
            get { return Juliet.GetString("PublishInvalidMobilizerWidth"); }
        }

        public static string PublishSourceFileMissing
        {
            get { return Juliet.GetString("PublishSourceFileMissing"); }
        }

        public static string PublishFilePathTooLong
        {
            get { return Juliet.GetString("PublishFilePathTooLong"); }
        }

        public static string PublishUnsuccessful
        {
            get { return Juliet.GetString("PublishUnsuccessful"); }
        }

        public static string PublishErrorPreviewConfiguration
        {
            get { return Juliet.GetString("PublishErrorPreviewConfiguration"); }
        }

        public static string PublishErrorBlankFields
        {
            get { return Juliet.GetString("PublishErrorBlankFields"); }
        }

        /// <summary>
        /// The three AboutScreen keys match their property names, so each resource entry can be
        /// found by the property name alone.
        /// </summary>
        public static string AboutScreenGenericError
        {
            get { return Juliet.GetString("AboutScreenGenericError"); }
        }

        public static string AboutScreenSystemPathNotFound
        {
            get { return Juliet.GetString("AboutScreenSystemPathNotFound"); }
        }

        public static string AboutScreenCannotAccessSystemPath
        {
            get { return Juliet.GetString("AboutScreenCannotAccessSystemPath"); }
        }

        /// <summary>
        /// The two zoom-limit keys keep the Camera prefix of their property names, unlike the
        /// view-name keys that follow.
        /// </summary>
        public static string CameraCannotZoomInFurther
        {
            get{ return Juliet.GetString( "CameraCannotZoomInFurther" ); }
        }

        public static string CameraCannotZoomOutFurther
        {
            get{ return Juliet.GetString( "CameraCannotZoomOutFurther" ); }
        }

        public static string PositiveNumberNeededForZoom
        {
            get { return Juliet.GetString("PositiveNumberNeededForZoom"); }
        }

        /// <summary>
        /// From here the three view-name properties drop the Camera prefix in their keys:
        /// "DuplicateUserDefinedView", "PresetViewNameConflict" and "EmptyViewNameError". The last
        /// of these also gains an "Error" suffix.
        /// </summary>
        public static string CameraDuplicateUserDefinedView
        {
            get{ return Juliet.GetString( "DuplicateUserDefinedView" ); }
        }

        public static string CameraPresetViewNameConflict
        {
            get{ return Juliet.GetString( "PresetViewNameConflict" ); }
        }

        public static string CameraEmptyViewName
        {
            get{ return Juliet.GetString( "EmptyViewNameError" ); }
        }

        /// <summary>
        /// The CameraPalette properties use the longer getter layout but work like the one-line
        /// getters above. Each read makes one GetString call with a key equal to the property name.
        /// </summary>
        public static string CameraPaletteInvalidRotation
        {
            get
            {
                return Juliet.GetString("CameraPaletteInvalidRotation");
            }
        }

        public static string CameraPaletteInvalidLatitude
        {
            get
            {
                return Juliet.GetString("CameraPaletteInvalidLatitude");
            }
        }

        public static string CameraPaletteInvalidLongitude
        {
            get
            {
                return Juliet.GetString("CameraPaletteInvalidLongitude");
            }
        }

        public static string CameraPaletteWrongTargetX
        {
            get
            {
                return Juliet.GetString("CameraPaletteWrongTargetX");
            }
        }

        public static string CameraPaletteWrongTargetY
        {
            get
            {
                return Juliet.GetString("CameraPaletteWrongTargetY");
            }
        }

        public static string CameraPaletteWrongTargetZ
        {
            get
            {
                return Juliet.GetString("CameraPaletteWrongTargetZ");
            }
        }

        public static string GuideInvalidLatitude
        {
            get
            {
                return Juliet.GetString("GuideInvalidLatitude");
            }
        }

        public static string GuideInvalidLongitude
        {
            get
            {
                return Juliet.GetString("GuideInvalidLongitude");
            }
        }

        public static string GuideInvalidDirectionComponent
        {
            get
            {
                return Juliet.GetString("GuideInvalidDirectionComponent");
            }
        }

        /// <summary>
        /// The key reorders the words to "GuideDisplacementInvalidValue", and GuideInvalidRotation
        /// below does the same with "GuideRotationInvalidValue". Every other Guide key matches its
        /// property name.
        /// </summary>
        public static string GuideInvalidDisplacement
        {
            get
            {
                return Juliet.GetString("GuideDisplacementInvalidValue");
            }
        }

        public static string GuideInvalidRotation
        {
            get
            {
                return Juliet.GetString("GuideRotationInvalidValue");
            }
        }

        /// <summary>
        /// GuideTargetOutOfRange and the per-axis GuideInvalidXTarget, GuideInvalidYTarget and
        /// GuideInvalidZTarget read separate keys. The general message and each axis message can
        /// therefore be worded separately.
        /// </summary>
        public static string GuideTargetOutOfRange
        {
            get
            {
                return Juliet.GetString("GuideTargetOutOfRange");
            }
        }

        public static string GuideInvalidXTarget
        {
            get
            {
                return Juliet.GetString("GuideInvalidXTarget");
            }
        }

        public static string GuideInvalidYTarget
        {
            get
            {
                return Juliet.GetString("GuideInvalidYTarget");
            }
        }

        public static string GuideInvalidZTarget
        {
            get
            {
                return Juliet.GetString("GuideInvalidZTarget");
            }
        }

        public static string GuideErrorNoneDirection
        {
            get
            {
                return Juliet.GetString("GuideErrorNoneDirection");
            }
        }

        public static string LabelCannotDeleteDescription
        {
            get { return Juliet.GetString("LabelCannotDeleteDescription"); }
        }

        public static string LabelCannotModifyDescription
        {
            get { return Juliet.GetString("LabelCannotModifyDescription"); }
        }

        public static string LabelCannotUseDescription
        {
            get { return Juliet.GetString("LabelCannotUseDescription"); }
        }

        public static string LabelCannotUseName
        {
            get { return Juliet.GetString("LabelCannotUseName"); }
        }

        /// <summary>
        /// LabelNameConflict and LabelDuplicateNameFound below read distinct keys. Callers pick one
        /// by property, and rewording one resource entry leaves the other as it was.
        /// </summary>
        public static string LabelNameConflict
        {
            get { return Juliet.GetString("LabelNameConflict"); }
        }

        public static string LabelCannotBeBlank
        {
            get { return Juliet.GetString("LabelCannotBeBlank"); }
        }

        public static string LabelCannotStartWithNumber
        {
            get { return Juliet.GetString("LabelCannotStartWithNumber"); }
        }

        public static string LabelContainsInvalidCharacters
        {
            get { return Juliet.GetString("LabelContainsInvalidCharacters"); }
        }

        public static string LabelDuplicateNameFound
        {
            get { return Juliet.GetString("LabelDuplicateNameFound"); }
        }

        /// <summary>
        /// Each Specify property asks for a key equal to its own name, so a renamed property needs
        /// no resource change but a changed key string does.
        /// </summary>
        public static string Specify3KOError
        {
            get { return Juliet.GetString("Specify3KOError"); }
        }

        public static string SpecifyConfigurationError
        {
            get { return Juliet.GetString("SpecifyConfigurationError"); }
        }

        public static string SpecifyEmailError
        {
            get { return Juliet.GetString("SpecifyEmailError"); }
        }

        public static string SpecifySubjectError
        {
            get { return Juliet.GetString("SpecifySubjectError"); }
        }

        public static string SpecifyMessageError
        {
            get { return Juliet.GetString("SpecifyMessageError"); }
        }

        public static string SpecifyWebpageError
        {
            get { return Juliet.GetString("SpecifyWebpageError"); }
        }

        public static string SpecifyFileError
        {
            get { return Juliet.GetString("SpecifyFileError"); }
        }

        /// <summary>
        /// The Link keys are spelled exactly like their property names, so either spelling traces
        /// the resource entry.
        /// </summary>
        public static string LinkNameAlreadyExist
        {
            get { return Juliet.GetString("LinkNameAlreadyExist"); }
        }

        public static string LinkOrderNeedsToChange
        {
            get{ return Juliet.GetString( "LinkOrderNeedsToChange"); }
        }

        public static string LinkNameBlankError
        {
            get { return Juliet.GetString("LinkNameBlankError"); }
        }

        /// <summary>
        /// ConfigurationAlreadyExists and ConfigurationNameAlreadyExists read different keys side
        /// by side. Check which one a caller reads before rewording either entry.
        /// </summary>
        public static string ConfigurationAlreadyExists
        {
            get { return Juliet.GetString("ConfigurationAlreadyExists"); }
        }
        public static string ConfigurationCannotEndWithPeriodOrSpace
        {
            get { return Juliet.GetString("ConfigurationCannotEndWithPeriodOrSpace"); }
        }
        public static string ConfigurationContainsInvalidCharacters
        {
            get { return Juliet.GetString("ConfigurationContainsInvalidCharacters"); }
        }
        public static string ConfigurationNameAlreadyExists
        {
            get { return Juliet.GetString("ConfigurationNameAlreadyExists"); }
        }
        public static string ConfigurationNameCannotBeBlank
        {
            get { return Juliet.GetString("ConfigurationNameCannotBeBlank"); }
        }
        public static string ConfigurationDescriptionCannotBeBlank
        {
            get { return Juliet.GetString("ConfigurationDescriptionCannotBeBlank"); }
        }
        public static string ConfigurationsCannotDeleteAll
        {
            get { return Juliet.GetString("ConfigurationsCannotDeleteAll"); }
        }
        public static string CannotCopyConfigurationDataWithDeletedParts
        {
            get { return Juliet.GetString("CannotCopyConfigurationDataWithDeletedParts"); }
        }
        public static string FileVersionNotMatch
        {
            get { return Juliet.GetString("FileVersionNotMatch"); }
        }
        /// <summary>
        /// The two anchor keys differ only in "Assembly" versus "Part".
        /// HierarchyCannotDeleteLastPart below does not go through GetString at all.
        /// </summary>
        public static string HierarchyCannotDeleteAnchorAssembly
        {
            get { return Juliet.GetString("HierarchyCannotDeleteAnchorAssembly"); }
        }
        public static string HierarchyCannotDeleteAnchorPart
        {
            get { return Juliet.GetString("HierarchyCannotDeleteAnchorPart"); }
        }

        /// <summary>
        /// This text is fixed in code and not looked up, so it ignores any culture the other texts
        /// follow.
        /// </summary>
        public static string HierarchyCannotDeleteLastPart
        {
            get { return "You cannot delete the last part."; }
        }

        /// <summary>
        /// This and the next property take their text from JulietApplicationStrings, not from
        /// Juliet.GetString.
        /// </summary>
        public static string BlankPartNameMessage
        {
            // Unlike the GetString keys, this member name is checked by the compiler. A mistyped
            // name fails the build, rather than compiling with a key string that matches no entry.
            get { return JulietApplicationStrings.BlankPartNameErrorMessage; }
        }

        /// <summary>
        /// The member name on JulietApplicationStrings is used exactly as spelled. Renaming it
        /// there stops this getter from compiling until the name here is changed to match.
        /// </summary>
        public static string BlankAssemblyNameMessage
        {
            get { return JulietApplicationStrings.BlankAssamblytNameErrorMessage; }
        }

        /// <summary>
        /// The key adds an "Error" suffix to the property name:
        /// "InvalidCalloutAcknowledgeTextError".
        /// </summary>
        public static string InvalidCalloutAcknowledgeText
        {
            get { return Juliet.GetString("InvalidCalloutAcknowledgeTextError"); }
        }

        /// <summary>
        /// UnexpectedError and UnexpectedErrorShutDown are separate keys, and the property a caller
        /// reads decides which text appears. These getters only return text and perform no other
        /// action.
        /// </summary>
        public static string UnexpectedError
        {
            get { return Juliet.GetString("UnexpectedError"); }
        }

        public static string UnexpectedErrorShutDown
        {
            get { return Juliet.GetString("UnexpectedErrorShutDown"); }
        }
    }

    /// <summary>
    /// Lookup keys for menu bars. The string values are what get matched, so changing a value
    /// breaks any lookup made with the old one.
    /// </summary>
    public class MenuBarKeys
    {
        // Key for the main menu received from an extension
        private const string MAIN_MENU_KEY = "MainMenu";
        // Key for the File menu
        private const string FILE_MENU_BAR_KEY = "FileCommandBar";
        // Key for the Configuration menu
        private const string CONFIGURATION_MENU_BAR_KEY = "ConfigurationCommandBar";
        // Key for the Edit menu
        private const string EDIT_MENU_BAR_KEY = "EditCommandBar";
        // Key for the Extensions menu
        private const string EXTENSIONS_MENU_BAR_KEY = "ExtensionsCommandBar";
        // Key for the Help menu
        private const string HELP_MENU_BAR_KEY = "HelpCommandBar";
        // Key for the View menu
        private const string VIEW_MENU_BAR_KEY = "ViewCommandBar";

        /// <summary>
        /// Each getter returns its constant unchanged. MainMenu is the one value here without the
        /// "CommandBar" suffix.
        /// </summary>
        public static string MainMenu { get { return MAIN_MENU_KEY; } }
        public static string FileMenuBar { get { return FILE_MENU_BAR_KEY; } }
        public static string ConfigurationMenuBar { get { return CONFIGURATION_MENU_BAR_KEY; } }
        public static string EditMenuBar { get { return EDIT_MENU_BAR_KEY; } }
        public static string ExtensionsMenuBar { get { return EXTENSIONS_MENU_BAR_KEY; } }
        public static string HelpMenuBar { get { return HELP_MENU_BAR_KEY; } }
        public static string ViewMenuBar { get { return VIEW_MENU_BAR_KEY; } }
        /// <summary>
        /// Unlike the other key classes in this file, this one has an explicit public constructor.
        /// The class can still be instantiated, but all its members are static.
        /// </summary>
        public MenuBarKeys() { }
    }

    /// <summary>
    /// Some values differ from the property names. ToolsToolbar maps to "HandToolsToolStrip" and
    /// GraphicIndicatorsToolbar maps to "DrawingsToolStrip".
    /// </summary>
    public class ToolbarKeys
    {
        /// <summary>
        /// ToolbarKeys declares no constructor, so C# supplies a public parameterless one; the same
        /// holds for ContextMenuKeys and ChildPaneKeys. Every value in this class ends in
        /// "ToolStrip".
        /// </summary>
        private const string EDIT_TOOLBAR_KEY = "EditToolStrip";
        private const string FILE_TOOLBAR_KEY = "FileToolStrip";
        private const string VIEW_TOOLBAR_KEY = "ViewToolStrip";
        private const string HELP_TOOLBAR_KEY = "HelpToolStrip";
        private const string CONFIGURATION_TOOLBAR_KEY = "ConfigurationToolStrip";
        private const string TOOLS_TOOLBAR_KEY = "HandToolsToolStrip";
        private const string GRAPHIC_INDICATORS_TOOLBAR_KEY = "DrawingsToolStrip";

        /// <summary>
        /// The private constants cannot be named outside the class, so callers only see these
        /// getters. A changed value therefore needs no edit in callers that read the property.
        /// </summary>
        public static string EditToolbar { get { return EDIT_TOOLBAR_KEY; } }
        public static string FileToolbar { get { return FILE_TOOLBAR_KEY; } }
        public static string ViewToolbar { get { return VIEW_TOOLBAR_KEY; } }
        public static string HelpToolbar { get { return HELP_TOOLBAR_KEY; } }
        public static string ConfigurationToolbar { get { return CONFIGURATION_TOOLBAR_KEY; } }
        public static string ToolsToolbar { get { return TOOLS_TOOLBAR_KEY; } }
        public static string GraphicIndicatorsToolbar { get { return GRAPHIC_INDICATORS_TOOLBAR_KEY; } }
    }

    /// <summary>
    /// DeletePartButton maps to "DeleteContextMenuButton" and HidePartButton maps to
    /// "HideContextMenuButton", so search by value when tracing uses.
    /// </summary>
    public class ContextMenuKeys
    {
        /// <summary>
        /// The part buttons end in "ContextMenuButton" while the three callout buttons end in
        /// "CommandButton". A search by one suffix alone misses the other group.
        /// </summary>
        private const string ATTACH_CONTEXT_MENU_BUTTON_KEY = "AttachContextMenuButton";
        private const string CONTEXT_VIEW_CONTEXT_MENU_BUTTON_KEY = "ContextViewContextMenuButton";
        private const string HIDE_CONTEXT_MENU_BUTTON_KEY = "HideContextMenuButton";
        private const string DELETE_PART_MENU_BUTTON_KEY = "DeleteContextMenuButton";
        private const string DELETE_CALLOUT_BUTTON = "DeleteCalloutCommandButton";
        private const string HIDE_CALLOUT_BUTTON = "HideCalloutCommandButton";
        private const string SHOW_CALLOUT_BUTTON = "ShowCalloutCommandButton";

        /// <summary>
        /// Properties are declared in a different order from the constants, so pair each getter
        /// with its constant by name rather than by position.
        /// </summary>
        public static string ContextViewContextMenuButton { get { return CONTEXT_VIEW_CONTEXT_MENU_BUTTON_KEY; } }
        public static string AttachContextMenuButton { get { return ATTACH_CONTEXT_MENU_BUTTON_KEY; } }
        public static string HidePartButton { get { return HIDE_CONTEXT_MENU_BUTTON_KEY; } }
        public static string DeletePartButton { get { return DELETE_PART_MENU_BUTTON_KEY; } }
        public static string DeleteCalloutButton { get { return DELETE_CALLOUT_BUTTON; } }
        public static string HideCalloutButton { get { return HIDE_CALLOUT_BUTTON; } }
        public static string ShowCalloutButton { get { return SHOW_CALLOUT_BUTTON; } }
    }

    /// <summary>
    /// Keys for docked panes and palettes. Some values differ from the property names, such as
    /// PropertyExplorer mapping to "PropertiesExplorer" and PartManager mapping to "PartsManager".
    /// </summary>
    public class ChildPaneKeys
    {
        /// <summary>
        /// These five values match their constant names word for word. Several explorer keys below
        /// use a plural form instead.
        /// </summary>
        private const string MOBILIZER_TEMPLATE_KEY = "MobilizerTemplate";
        private const string CROSS_SECTION_PALETTE_KEY = "CrossSectionPalette";
        private const string CAMERA_PALETTE_KEY = "CameraPalette";
        private const string GUIDE_PALETTE_KEY = "GuidePalette";
        private const string CALLOUT_PALETTE_KEY = "CalloutPalette";
        
		private const string PROPERTY_EXPLORER_KEY = "PropertiesExplorer";
        /// <summary>
        /// The value is plural, "TasksExplorer", while SnapshotExplorer, CalloutExplorer and
        /// ViewerTreeExplorer keep the singular.
        /// </summary>
        private const string TASK_EXPLORER_KEY = "TasksExplorer";
        private const string SNAPSHOT_EXPLORER_KEY = "SnapshotExplorer";
        private const string PART_MANAGER_KEY = "PartsManager";
        /// <summary>
        /// This is the one constant in the class with a mixed-case name. It feeds the
        /// ViewerTreeExplorer getter, and its value equals that property name.
        /// </summary>
        private const string ViewerTreeExplorerKey = "ViewerTreeExplorer";
        private const string MOBILIZER_SETTINGS_KEY = "MobilizerSettings";
        private const string CALLOUT_EXPLORER_KEY = "CalloutExplorer";
		private const string DISPLAY_FRAME_PALETTE_KEY = "DisplayFramePalette";

		/// <summary>
		/// Getters appear in a different order from the constants. Each returns its own constant
		/// unchanged, and all thirteen values are distinct, so no two properties share a key.
		/// </summary>
		public static string CalloutExplorer { get { return CALLOUT_EXPLORER_KEY; } }
        public static string MobilizerSettings { get { return MOBILIZER_SETTINGS_KEY; } }
        public static string CalloutPalette { get { return CALLOUT_PALETTE_KEY; } }
        public static string PartManager { get { return PART_MANAGER_KEY; } }
        public static string ViewerTreeExplorer { get { return ViewerTreeExplorerKey; } }
        public static string TaskExplorer { get { return TASK_EXPLORER_KEY; } }
        public static string SnapshotExplorer { get { return SNAPSHOT_EXPLORER_KEY; } }
        public static string MobilizerTemplate { get { return MOBILIZER_TEMPLATE_KEY; } }
        public static string CrossSectionPalette { get { return CROSS_SECTION_PALETTE_KEY; } }
        public static string PropertyExplorer { get { return PROPERTY_EXPLORER_KEY; } }
        public static string CameraPalette { get { return CAMERA_PALETTE_KEY; } }
        public static string GuidePalette { get { return GUIDE_PALETTE_KEY; } }
		public static string DisplayFramePalette { get { return DISPLAY_FRAME_PALETTE_KEY; } }
	}
}
