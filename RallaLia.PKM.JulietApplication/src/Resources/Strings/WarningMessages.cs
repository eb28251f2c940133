/*
 * Exposes warning texts as static read-only properties, each of which is one call to
 * Juliet.GetString with a fixed key.
 */
namespace RallaLia.PKM.JulietApplication.Resources.Strings
{
    /// <summary>
    /// Gives the Producer's warning texts through Juliet.GetString; the key is the property name.
    /// </summary>
    public class WarningMessages
    {
        /// <summary>
        /// The private constructor stops the class from being instantiated, so every member is read
        /// through the type itself.
        /// </summary>
        private WarningMessages(){}

        /// <summary>
        /// No value is kept in this class, so every read of any of these properties calls
        /// Juliet.GetString again.
        /// </summary>
        public static string ForceSaveBeforeExportToLowerResolution
        {
            get { return Juliet.GetString("ForceSaveBeforeExportToLowerResolution"); }
        }

        public static string MustSaveToCreateDKO
        {
            get { return Juliet.GetString("MustSaveToCreateDKO"); }
        }

        public static string PartNameChangeMessage
        {
            get { return Juliet.GetString("PartNameChangeMessage"); }
        }

        public static string PublishOverwriteDKO
        {
            get { return Juliet.GetString("PublishOverwriteDKO"); }
        }

        public static string PublishOverwriteHtml
        {
            get { return Juliet.GetString("PublishOverwriteHtml"); }
        }

        public static string PublishOverwriteThreeKO
        {
            get { return Juliet.GetString("PublishOverwriteThreeKO"); }
        }

        public static string SaveBeforeCopyConfiguration
        {
            get { return Juliet.GetString("SaveBeforeCopyConfiguration"); }
        }

        public static string SaveBeforeExport
        {
            get { return Juliet.GetString("SaveBeforeExport"); }
        }

        public static string SaveBeforePreview
        {
            get { return Juliet.GetString("SaveBeforePreview"); }
        }

        public static string SaveBeforePublishing
        {
            get { return Juliet.GetString("SaveBeforePublishing"); }
        }
    }
}
