/*
 * Holds the resource names that the add-ins pass to the resource manager's GetString or to
 * DisplayError, each as a public static field whose value is the resource name.
 */
using System.Resources;

namespace RallaLia.PKM.InsertExpress
{
    internal class ResourceKeys
    {
        public static string INVALID_3KO_ERROR = "Invalid3koErrorMessage";
        public static string MESSAGE_BOX_TITLE = "MessageBoxTitle";
        public static string FILE_OPEN_TITLE = "FileOpenTitle";
        public static string FILE_SELECT_FILTER = "FileFilter";
        public static string CONFIGURATION_FILENAME = "ConfigurationListFile";
        public static string CONFIG_ATTRIBUTE_NAME = "ConfigurationAttributeName";
        public static string MOBILIZER_CONTROL_ID = "MobilizerID";
        /// <summary>
        /// The add-ins try this control ID first and use MOBILIZER_CONTROL_ID only when that insert
        /// fails.
        /// </summary>
        public static string MOBILIZER_CONTROL_ID_FUTURE = "MobilizerIDFuture";
        public static string CANT_ADD_MOBILIZER = "ErrorAddingMobilizer";
        public static string MOBILIZER_NOT_FOUND_HELP = "MobNotFoundHelp";
        public static string INSERT_MENU_TITLE = "InsertMenuTitle";
        public static string INSERT_3KO = "Insert3KOMenuText";
        /// <summary>
        /// Declared as object rather than string, so callers wrap it in Conversions.ToString before
        /// passing it to DisplayError.
        /// </summary>
        public static object ERROR_EMBED_NOT_SUPPORTED = "EmbeddingNotSupported";
        public static string INSERT_3KO_ICON = "InsertKnowledgeObjectIcon";
        public static string NO_ACTIVE_DOCUMENT = "NoActiveDocument";
        public static string NO_ACTIVE_PRESENTATION = "NoActivePresentation";
        public static string NO_SLIDE_SELECTED = "NoSlideSelected";
        public static string LINK_TOOLTIP = "LinkTooltipText";
        public static string EMBED_TOOLTIP = "EmbedTooltipText";
        public static string ADD_HELP_TOOLTIP = "AddHelpTooltipText";
        public static string HELP_DIRECTORY = "HelpDirectory";
        public static string HELP_FILENAME = "HelpFilename";
        public static string HELP_TEXT = "MobilizerHelpText";
    }

}
