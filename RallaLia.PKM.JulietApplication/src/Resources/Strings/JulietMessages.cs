namespace RallaLia.PKM.JulietApplication.Resources.Strings
{
    /// <summary>
    /// Gives the Producer's error and prompt texts through Juliet.GetString; the key is the property name.
    /// </summary>
    public class JulietMessages
    {
        /// <summary>
        /// Only the static properties are used; the private constructor stops instances.
        /// </summary>
        private JulietMessages(){}

        /// <summary>
        /// Each read looks the text up again by key; the key string must match the property name
        /// and the resource entry, so a rename must change all three.
        /// </summary>
        public static string AnimationToTaskAlreadyRunning
        {
            get { return Juliet.GetString("AnimationToTaskAlreadyRunning"); }
        }

        public static string CannotSaveToCurrentFile
        {
            get { return Juliet.GetString("CannotSaveToCurrentFile"); }
        }

        public static string DeleteLabelPrompt
        {
            get { return Juliet.GetString("DeleteLabelPrompt"); }
        }

        public static string DestinationFileIsHidden
        {
            get { return Juliet.GetString("DestinationFileIsHidden"); }
        }

        public static string DestinationFileIsReadOnly
        {
            get { return Juliet.GetString("DestinationFileIsReadOnly"); }
        }

        public static string FileNameTooLongMessage
        {
            get { return Juliet.GetString("FileNameTooLongMessage"); }
        }

        public static string OutOfMemoryErrorOnSave
        {
            get { return Juliet.GetString("OutOfMemoryErrorOnSave"); }
        }
    }
}
