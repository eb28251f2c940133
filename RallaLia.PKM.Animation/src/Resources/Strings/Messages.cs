using System.Resources;

using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Animation.Resources.Strings
{
	/// <summary>
	/// Looks up localized message text by key. Every member is static, and the private constructor
	/// keeps the class from being instantiated.
	/// </summary>
	public class Messages
	{
		#region Static Variables
		/// <summary>
		/// Created lazily on the first lookup and then kept for the lifetime of the process.
		/// </summary>
		static private ResourceManager m_ResourceManager = null;
		#endregion

		#region Constructors
		private Messages()
		{

		}
		#endregion

		#region Messages

		/// <summary>
        /// Gets the text for the AudioFileNotFoundMessage message.
        /// </summary>
        public static string AudioFileNotFoundMessage
        {
            // Each property performs a fresh lookup on every read. A change to the thread's
            // CurrentUICulture therefore shows in the next read, so callers should not cache the
            // text across a culture change.
            get { return GetMessage("AudioFileNotFoundMessage"); }
        }

        /// <summary>
        /// Return the text for the AudioCorruptedErrorMessage message.
        /// </summary>
        public static string AudioCorruptedErrorMessage
        {
            get { return GetMessage("AudioCorruptedErrorMessage"); }
        }

        /// <summary>
        /// Gets the text for the ExportCancelledMessage message.
        /// </summary>
        public static string ExportCancelledMessage
        {
            get { return GetMessage("ExportCancelledMessage"); }
        }

        /// <summary>
        /// Gets the text for the FileNotFoundCaption window caption.
        /// </summary>        
        public static string FileNotFoundCaption
		{
			get { return GetMessage("FileNotFoundCaption"); }
		}

        /// <summary>
        /// Gets the text for the FileCorruptedCaption window caption.
        /// </summary>
        public static string FileCorruptedCaption
		{
			get { return GetMessage("FileCorruptedCaption"); }
		}
		
        /// <summary>
        /// Gets the text for the ExportFailedMessage message.
        /// </summary>
        public static string ExportFailedMessage
		{
			get { return GetMessage("ExportFailedMessage"); }
		}

        /// <summary>
        /// Gets the text for the ExportProgressCancelingMessage message.
        /// </summary>
        public static string ExportProgressCancelingMessage
		{
			get { return GetMessage("ExportProgressCancelingMessage"); }
		}

        /// <summary>
        /// Gets the text for the AVIExportStatusFormatMinutesPlural message.
        /// </summary>
        public static string AVIExportStatusFormatMinutesPlural
		{
			// Singular and plural forms are separate entries. The caller chooses between them; for
			// example, one minute takes the Single entry and two take the Plural entry.
			get { return GetMessage("AVIExportStatusFormatMinutesPlural"); }
		}

        /// <summary>
        /// Gets the text for the AVIExportStatusFormatMinutesSingle message.
        /// </summary>
        public static string AVIExportStatusFormatMinutesSingle
		{
			get { return GetMessage("AVIExportStatusFormatMinutesSingle"); }
		}

        /// <summary>
        /// Gets the text for the AVIExportStatusFormatSecondsPlural message.
        /// </summary>
        public static string AVIExportStatusFormatSecondsPlural
		{
			get { return GetMessage("AVIExportStatusFormatSecondsPlural"); }
		}

        /// <summary>
        /// Gets the text for the AVIExportStatusFormatSecondsSingle message.
        /// </summary>
        public static string AVIExportStatusFormatSecondsSingle
		{
			get { return GetMessage("AVIExportStatusFormatSecondsSingle"); }
		}

        /// <summary>
        /// Gets the text for the AVIExportStatusInitializing message.
        /// </summary>
        public static string AVIExportStatusInitializing
		{
			get { return GetMessage("AVIExportStatusInitializing"); }
		}

        /// <summary>
        /// Gets the text for the AVIExportStatusEstimatedTimeLiteral message.
        /// </summary>        
        public static string AVIExportStatusEstimatedTimeLiteral
		{
			get { return GetMessage("AVIExportStatusEstimatedTimeLiteral"); }
		}

        /// <summary>
        /// Gets the text for the AVIExportInvalidScaleMessage message.
        /// </summary>        
        public static string AVIExportInvalidScaleMessage
		{
			get { return GetMessage("AVIExportInvalidScaleMessage"); }
		}

        /// <summary>
        /// Gets the text for the AVIExportInvalidFrameRateMessage message.
        /// </summary>        
        public static string AVIExportInvalidFrameRateMessage
		{
			get { return GetMessage("AVIExportInvalidFrameRateMessage"); }
		}

        /// <summary>
        /// Gets the text for the AVIExportTargetFileReadonlyMessage message.
        /// </summary>        
        public static string AVIExportTargetFileReadonlyMessage
		{
			get { return GetMessage("AVIExportTargetFileReadonlyMessage"); }
		}

        /// <summary>
        /// Gets the text for the AVIExportTargetFileAccessDeniedMessaged message.
        /// </summary>        
        public static string AVIExportTargetFileAccessDeniedMessaged
		{
			get { return GetMessage("AVIExportTargetFileAccessDeniedMessaged"); }
		}

        /// <summary>
        /// Gets the text for the AVIExportTargetFileExtensionFilter message.
        /// </summary>
        public static string AVIExportTargetFileExtensionFilter
		{
			get { return GetMessage("AVIExportTargetFileExtensionFilter"); }
		}

        /// <summary>
        /// Gets the text for the AVIExportOutOfMemoryMessage message.
        /// </summary>
        public static string AVIExportOutOfMemoryMessage
		{
			get { return GetMessage("AVIExportOutOfMemoryMessage"); }
		}

        /// <summary>
        /// Gets the text for the ExportProgressWindowCaption message.
        /// </summary>
        public static string ExportProgressWindowCaption
		{
			get { return GetMessage("ExportProgressWindowCaption"); }
		}

        /// <summary>
        /// Gets the text for the AVIExportType message.
        /// </summary>
        public static string AVIExportType
		{
			get { return GetMessage("AVIExportType"); }
		}

        /// <summary>
        /// Gets the text for the ExportCancelConfirmMessage message.
        /// </summary>
        public static string ExportCancelConfirmMessage
		{
			get { return GetMessage("ExportCancelConfirmMessage"); }
		}

        /// <summary>
        /// Gets the text for the AVIExportGenericFileErrorMessage message.
        /// </summary>
        public static string AVIExportGenericFileErrorMessage
		{
			get { return GetMessage("AVIExportGenericFileErrorMessage"); }
		}

        /// <summary>
        /// Gets the text for the AVIExportGenericErrorMessage message.
        /// </summary>
        public static string AVIExportGenericErrorMessage
		{
			get { return GetMessage("AVIExportGenericErrorMessage"); }
		}

        /// <summary>
        /// Gets the text for the AVIExportDisplaySettingsChangedMessage message.
        /// </summary>
        public static string AVIExportDisplaySettingsChangedMessage
		{
			get { return GetMessage("AVIExportDisplaySettingsChangedMessage"); }
		}

        /// <summary>
        /// Gets the text for the CannotDeleteFirstKeyFrameMessage message.
        /// </summary>
        public static string CannotDeleteFirstKeyFrameMessage
		{
			get { return GetMessage("CannotDeleteFirstKeyFrameMessage"); }
		}

        /// <summary>
        /// Gets the text for the CannotCutFirstKeyFrameMessage message.
        /// </summary>
        public static string CannotCutFirstKeyFrameMessage
		{
			get { return GetMessage("CannotCutFirstKeyFrameMessage"); }
		}

        /// <summary>
        /// Gets the text for the BlankAnimationNameMessage message.
        /// </summary>
        public static string BlankAnimationNameMessage
		{
			get { return GetMessage("BlankAnimationNameMessage"); }
		}

        /// <summary>
        /// Gets the text for the DeleteAnimationWarningMessage message.
        /// </summary>
        public static string DeleteAnimationWarningMessage
		{
			get { return GetMessage("DeleteAnimationWarningMessage"); }
		}

        /// <summary>
        /// Gets the text for the AVIExportOddDimensionWarningMessage message.
        /// </summary>
        public static string AVIExportOddDimensionWarningMessage
		{
			get { return GetMessage("AVIExportOddDimensionWarningMessage"); }
		}

        /// <summary>
        /// Gets the text for the AudioFilesOverlapMessageFormat message.
        /// </summary>
        public static string AudioFilesOverlapMessageFormat
        {
            // The text is returned as stored. Filling any placeholders in a format entry is left
            // to the caller.
            get { return GetMessage("AudioFilesOverlapMessageFormat"); }
        }
        /// <summary>
        /// Gets the text for the ConfirmDeleteKeyFrameMessage message.
        /// </summary>
        public static string ConfirmDeleteKeyFrameMessage
        {
            get { return GetMessage("ConfirmDeleteKeyFrameMessage"); }
        }

        /// <summary>
        /// Gets the text for the AnimationUsedInTaskMessage message.
        /// </summary>
        public static string AnimationUsedInTaskMessage
		{
			get { return GetMessage("AnimationUsedInTaskMessage"); }
		}

        /// <summary>
        /// Gets the text for the AnimationUsedInPartLinksMessage message.
        /// </summary>
        public static string AnimationUsedInPartLinksMessage
		{
			get { return GetMessage("AnimationUsedInPartLinksMessage"); }
		}

        /// <summary>
        /// Gets the text for the AnimationUsedInHotspotLinksMessage message.
        /// </summary>
        public static string AnimationUsedInHotspotLinksMessage
		{
			get { return GetMessage("AnimationUsedInHotspotLinksMessage"); }
		}

        /// <summary>
        /// Gets the text for the AnimationUsedInConstraints message.
        /// </summary>
        public static string AnimationUsedInConstraints
        {
            get { return GetMessage("AnimationUsedInConstraints"); }
        }
		/// <summary>
		/// Gets the text for the AnimationDeletionOccuranceMessage part of a message.
		/// </summary>
		public static string AnimationDeletionOccuranceMessage
		{
			get { return GetMessage("AnimationDeletionOccuranceMessage");}
		}

        /// <summary>
        /// Gets the text for the NestedAnimatedConstraintsWarningMessage message.
        /// </summary>
        public static string NestedAnimatedConstraintsWarningMessage
        {
            get { return GetMessage("NestedAnimatedConstraintsWarningMessage"); }
        }

        /// <summary>
        /// Gets the text for the NestedAnimatedConstraintsWarningListEnding message.
        /// </summary>
        public static string NestedAnimatedConstraintsWarningListEnding
        {
            get { return GetMessage("NestedAnimatedConstraintsWarningListEnding"); }
        }

        /// <summary>
        /// Gets the text for the NestedAnimatedConstraintsWarningListFormat message.
        /// </summary>
        public static string NestedAnimatedConstraintsWarningListFormat
        {
            get { return GetMessage("NestedAnimatedConstraintsWarningListFormat"); }
        }

        /// <summary>
        /// Gets the text for the NestedAnimatedConstraintsWarningMessageTitle message.
        /// </summary>
        public static string NestedAnimatedConstraintsWarningMessageTitle
        {
            get { return GetMessage("NestedAnimatedConstraintsWarningMessageTitle"); }
        }
		#endregion

		#region Static Methods
		/// <summary>
		/// Gets the message for the key from resources.
		/// </summary>
		/// <param name="key">The key to get the message for.</param>
		/// <returns>The message corresponding to the key</returns>
		static private string GetMessage(string key)
		{
			if (m_ResourceManager == null)
			{
				// The base name comes from the type's full name,
				// "RallaLia.PKM.Animation.Resources.Strings.Messages". The embedded resource file
				// must carry that name, so moving or renaming this class breaks every lookup.
				m_ResourceManager = new ResourceManager(typeof(Messages));
			}
			
			// No culture is passed, so the lookup uses the current thread's CurrentUICulture and
			// falls back to the neutral resources.
			return m_ResourceManager.GetString(key);
		}
		#endregion
	}
}
