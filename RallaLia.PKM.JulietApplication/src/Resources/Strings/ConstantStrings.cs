/*
 * Holds the application's fixed text in one class of static fields: status bar messages,
 * confirmation prompts, file dialog filters and extensions, and the XML namespace prefixes, URIs,
 * element names and XPath fragments used to read scene state, animation, task and link data. Some
 * values are composite format strings with a {0} placeholder to be filled by String.Format. Others
 * are built at type initialization by concatenating earlier fields.
 */
using System;

namespace RallaLia.PKM.JulietApplication.Resources.Strings
{
    class ConstantStrings
    {
        #region Status bar messages
        public static readonly string ReadyStatusBarMessage = "Ready";
        public static readonly string LoadingStatusBarMessage = "Loading...";
        /// <summary>
        /// These are const rather than static readonly, so their values are compiled into every use
        /// site and can serve as switch case labels or attribute arguments.
        /// </summary>
        public const string ImageExtensionBmp = ".bmp";
        public const string ImageExtensionJpeg = ".jpeg";
        public const string ImageExtensionJpg = ".jpg";
        public const string ImageExtensionTiff = ".tiff";
        public const string ImageExtensionPng = ".png";
        /// <summary>
        /// The leading space lets this be appended directly to a name, e.g. "a.3ko" + this gives
        /// "a.3ko loaded."
        /// </summary>
        public static readonly string LoadedStatusBarMessageAppendix = " loaded.";
        public static readonly string SavingStatusBarMessage = "Saving...";
        public static readonly string SavedStatusBarMessageAppendix = " saved.";
        public static readonly string ExportingDKOStatusBarMessage = "Exporting DKO...";
        public static readonly string UpdatingGeometryMessage = "Updating geometry";
        /// <summary>
        /// For example, String.Format with this string and 40 gives "Updating geometry: 40%
        /// complete".
        /// </summary>
        public static readonly string UpdatingGeometryProgressMessage = "Updating geometry: {0}% complete";
        #endregion

        #region Save as image format
        //add a new image format (extension) to this list
        //only these extensions are valid as save as image output format
        public static readonly string SafeAsImageFileFormatFilter = "Windows Bitmap (*.bmp)|*.bmp|" +
            "JPEG File Interchange Format (*.jpeg)|*.jpeg|" +
            "Tag Image File Format (*.tiff)|*.tiff|" +
            "Portable Network Graphics (*.png)|*.png";
        public static readonly string SaveAsImageTitle = "Save as Image";

        #endregion

        #region Save as 3ko
        /// <summary>
        /// A file dialog filter is a '|'-separated list of pairs: display text, then the pattern to
        /// match.
        /// </summary>
        public static readonly string SaveAsFileFilter = "RALLALIA 3D Knowledge Object (*.3ko)|*3ko";
        public static readonly string SaveAsFileExtension = "3ko";
        public static readonly string FileSavedStatusBarMessage = "3KO is saved.";
        #endregion

        /// <summary>
        /// {0} is wrapped in literal quotes, so formatting with Part1 gives: Do you want to save
        /// the changes to "Part1"?
        /// </summary>
        public static readonly string SaveBeforeProceedingWarning = "Do you want to save the changes to \"{0}\"?";
        public static readonly string SaveBeforeExporting = "Changes must be saved before exporting.  Do you want to save the changes to \"{0}\"?";
        public static readonly string OverwriteFilesAtExportLocation = "The selected directory is not empty.  Exporting the DKO to this location will "
            + "overwrite old files.  Do you want to continue?";

        public static readonly string OpenBackgroundImageDefaultExtension = "bmp";
        /// <summary>
        /// The value is the name of a resource entry, not filter text, so it has to be looked up
        /// through a ResourceManager.
        /// </summary>
        public static readonly string BackgroundImageFileFilterResourceKey = "SaveBackgroundImageFilter";
        public static readonly string OpenBackgroundImageDialogTitle = "Select Background Image";

        public static readonly string ConfigSwitchedStatusBarMessage = "Switched configuration to {0}.";

        public static readonly string DeleteConfigurationMessage = "Deleting configuration: {0}";
        public static readonly string ModifyConfigurationMessage = "Modifying configuration: {0}";
        /// <summary>
        /// This prefix only resolves in an XPath query once it has been bound to the URI on the
        /// next line.
        /// </summary>
        public static readonly string ScenestateNamespacePrefix = "sceneState";
        public static readonly string ScenestateNamespaceUri = "urn:rallalia:pkm:sceneState";
        public static readonly string Node = "Node";
        public static readonly string Visible = "visible";
        public static readonly string Selected = "selected";
        public static readonly string NamespaceUri = string.Empty;

        // animation xml format
        public static readonly string AnimationXmlName = "animations";
        public static readonly string TaskXmlName = "task";
        /// <summary>
        /// Ends after the prefix and colon so that a local name can be appended, e.g. +
        /// AnimationXmlName gives "descendant::animationData:animations".
        /// </summary>
        public static readonly string AnimationXPathDescendantString = "descendant::animationData:";
        public static readonly string TaskXPathDescendantString = "descendant::tasks:";
        public static readonly string AnimationNamespacePrefix = "animationData";
        public static readonly string TaskNamespacePrefix = "tasks";
        public static readonly string LinkXmlName = "link";
        public static readonly string LinkNamespacePrefix = "links";
        public static readonly string LinkNodeId = "Link";
        public static readonly string LinkNamespaceUri = "urn:rallalia:pkm:links";
        /// <summary>
        /// Static field initializers run in textual order, so LinkNamespacePrefix must stay above
        /// this line. Otherwise it would still be null here and the result would be
        /// "descendant:::". As written, + LinkXmlName gives "descendant::links:link".
        /// </summary>
        public static readonly string LinkXPathDescendantString = "descendant::" + LinkNamespacePrefix + ":";
        /// <summary>
        /// Evaluates to "child::links:Type", selecting the Type child of the current link node.
        /// </summary>
        public static readonly string LinkTypePath = "child::"+ LinkNamespacePrefix + ":Type";
        public static readonly string LinkValueAttribute = "value";
        public static readonly string LinkAnimationType = "Animation";
        public static readonly string LinkXPathChildValueNode = "child::" + LinkNamespacePrefix + ":Value";
        public static readonly string LinkXPathChildFileNameNode = "child::" + LinkNamespacePrefix + ":FileName";
        public static readonly string AnimationNamespaceUri = "urn:rallalia:pkm:extension:animation";
        public static readonly string TaskNamespaceUri = "urn:rallalia:pkm:tasks";
        public static readonly string Metadata = "metadata";
        public static readonly string AnimationId = "id";
        public static readonly string TaskAnimationId = "AnimationID";

        public static readonly string TempFileName = "tempcopy.3KO~";

        public static readonly string FontFamilyNameAttribute = "Name";

        public static readonly string WorkspaceName = "Workspace";
        public static readonly string MainMenuName = "Main Menu";

        /// <summary>
        /// The value is the name of a resource entry, not an extension.
        /// </summary>
        public static readonly string FileExtension3koResourceKey = "ThreeKOFileExtension";
        public static readonly string ThreeKOFileExtension = "ThreeKOFileExtension";

        public static readonly string StartUpZoomScale = "1";
        public static readonly string PercentSign = "%";
    }
}
