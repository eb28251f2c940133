/*
 * Collects the English messages shown to users: prompts, balloon tips, and zoom-limit, file,
 * configuration, memory and download errors. They are held as private constants or static readonly
 * fields behind static get-only properties. Most texts are complete sentences ready to display,
 * but FileNotFound and HttpDownloadError carry a {0} placeholder and need formatting with one
 * argument first. Property names do not always echo the field they read, so check which field
 * backs a property before editing its text.
 */
namespace RallaLia.PKM.Mobilizer.Resources.Strings
{
    class UserMessages
    {
        private const string SELECT_TASK =
            "Select a task to perform.";
        private const string SELECT_ANIMATION =
            "Select an animation to play.";
        private const string MAX_ZOOM_REACHED =
            "You cannot zoom in on the model any further.";
        private const string MIN_ZOOM_REACHED =
            "You cannot zoom out on the model any further.";
        private const string INVALID_FILE =
            "The file you are attempting to open is invalid.";
        /// <summary>
        /// Format this before display: string.Format(FileNotFound, "part.3ko") gives "The specified
        /// file part.3ko cannot be found.", while showing it unformatted displays the literal {0}.
        /// </summary>
        private const string FILE_NOT_FOUND =
            "The specified file {0} cannot be found.";
        /// <summary>
        /// The embedded \n characters split this message over three lines, and two spaces follow
        /// the first sentence.
        /// </summary>
        private const string CONFIGURATION_NOT_FOUND =
            "The specified configuration cannot be found in the 3KO file.  Please\nmake sure the configuration name does not contain special characters\nor spaces.";
        private const string ILLEGAL_RENDER_MODE =
            "Illegal render mode!";
        private const string NO_COMPOUND_SELECTION_DURING_TASK =
            "You cannot select multiple parts while you are performing a task.";
        private const string NON_STANDARD_ENVIRONMENT =
            "RALLALIA Viewer is running in a non-standard environment, which could prevent the 3KO file from loading. Specifying an absolute path to the 3KO file may correct the issue.";
        private const string TASK_OUT_OF_MEMORY =
            "This task is stopping because you do not have enough memory left. Close other applications you are running before starting the task again.";
        private const string CLICK_TASK_BALLOON_TIP =
            "Click a task to begin.";
        private const string DETACH_STEP_BALLOON_TIP =
            "Drag parts into the Parts Bin to detach them.";
        private const string ATTACH_STEP_BALLOON_TIP =
            "Click labels and drag parts to their locations on the model to attach them.";
        private const string UNSUPPORTED_CONFIGURATION_VERSION =
            "The version of the file that you are attempting to open is not supported by this version of RALLALIA\u00A0Viewer. To open this file, download the latest version of RALLALIA\u00A0Viewer from www.rallalia.com.";
        /// <summary>
        /// Takes one format argument, placed inside the parentheses, so
        /// string.Format(HttpDownloadError, x) puts x between them.
        /// </summary>
        private const string HTTP_DOWNLOAD_ERROR =
            "An error occurred while downloading the 3KO file ({0}) from the server.";
        /// <summary>
        /// HttpCopyPermissionError returns this constant, and its text is about copying the 3KO
        /// file to a temporary directory rather than about the download itself.
        /// </summary>
        private const string DOWLOAD_SAVE_PERMISSION_ERROR =
            "You do not have permission to copy the 3KO file to a temporary directory.";
        /// <summary>
        /// This message is static readonly rather than const, and its text ends with a trailing
        /// space that is returned along with it.
        /// </summary>
        private static readonly string CannotLaunchModelLinkInTask = "Links to other 3KOs are unavailable during a task. The link will be available after you complete the task or stop it. ";
        /// <summary>
        /// Read by CannotLoadConfigurationWithNoPartsInfo; the Info suffix on this property and the
        /// previous one keeps the property names apart from the field names they return.
        /// </summary>
        private const string CannotLoadConfigurationWithNoParts ="This configuration cannot be opened because it does not contain any parts.";
        public static string PleaseSelectTask
        {
            get { return Strings.UserMessages.SELECT_TASK; }
        }
        public static string PleaseSelectAnimation
        {
            get { return Strings.UserMessages.SELECT_ANIMATION; }
        }
        public static string MaxZoomReached
        {
            get { return Strings.UserMessages.MAX_ZOOM_REACHED; }
        }
        public static string MinZoomReached
        {
            get { return Strings.UserMessages.MIN_ZOOM_REACHED; }
        }
        public static string InvalidFile
        {
            get { return Strings.UserMessages.INVALID_FILE; }
        }
        public static string FileNotFound
        {
            get { return Strings.UserMessages.FILE_NOT_FOUND; }
        }
        public static string ConfigurationNotFound
        {
            get { return Strings.UserMessages.CONFIGURATION_NOT_FOUND; }
        }
        public static string IllegalRenderMode
        {
            get { return Strings.UserMessages.ILLEGAL_RENDER_MODE; }
        }
        public static string NoCompoundSelectionDuringTask
        {
            get { return Strings.UserMessages.NO_COMPOUND_SELECTION_DURING_TASK; }
        }
        public static string NonStandardEnvironment
        {
            get { return Strings.UserMessages.NON_STANDARD_ENVIRONMENT; }
        }
        public static string TaskOutOfMemory
        {
            get { return Strings.UserMessages.TASK_OUT_OF_MEMORY; }
        }
        public static string ClickTaskBalloonTip
        {
            get { return Strings.UserMessages.CLICK_TASK_BALLOON_TIP; }
        }
        public static string DetachStepBalloonTip
        {
            get { return Strings.UserMessages.DETACH_STEP_BALLOON_TIP; }
        }
        public static string AttachStepBalloonTip
        {
            get { return Strings.UserMessages.ATTACH_STEP_BALLOON_TIP; }
        }
        public static string UnsupportedConfigurationVersion
        {
            get { return Strings.UserMessages.UNSUPPORTED_CONFIGURATION_VERSION; }
        }
        public static string HttpDownloadError
        {
            get { return Strings.UserMessages.HTTP_DOWNLOAD_ERROR; }
        }
        public static string HttpCopyPermissionError
        {
            get { return Strings.UserMessages.DOWLOAD_SAVE_PERMISSION_ERROR; }
        }

        public static string CannotLaunchModelLinkInTaskInfo
        {
            get { return CannotLaunchModelLinkInTask; }
        }

        public static string CannotLoadConfigurationWithNoPartsInfo
        {
            get { return CannotLoadConfigurationWithNoParts; }
        }
    }
}
