/*
 * Exposes each user-visible string as a static property that looks its value up by a fixed key
 * through one shared ResourceManager, which is created on first use. Every read goes back to the
 * ResourceManager, which returns the entry for the current UI culture or falls back to the neutral
 * resources. A key with no entry gives null. No formatting happens here: properties named
 * ...Format return the stored text as it is.
 */
using System.Resources;

namespace RallaLia.PKM.Framework.Resources.Strings
{
    /// <summary>
    /// The Framework's user-visible strings, read from StringsResources.resx.
    /// </summary>
    internal static class StringsResources
    {
        /// <summary>
        /// Stays null until the ResourceManager property is first read; after that the same
        /// instance serves every lookup.
        /// </summary>
        private static ResourceManager s_ResourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // Because the manager is built on demand, nothing is loaded until a string is
                // first asked for.
                if (s_ResourceManager == null)
                {
                    // The base name must equal the embedded resource's full name without the
                    // .resources suffix. If it does not, lookups throw
                    // MissingManifestResourceException instead of returning null.
                    s_ResourceManager = new ResourceManager(
                        "RallaLia.PKM.Framework.Resources.Strings.StringsResources", typeof(StringsResources).Assembly);
                }
                return s_ResourceManager;
            }
        }


        /// <summary>
        /// Each key is a literal equal to the property name. Renaming the entry in the .resx
        /// without changing this literal makes the property return null.
        /// </summary>
        internal static string AnimationAndKeyFrameFormat
        {
            get { return ResourceManager.GetString("AnimationAndKeyFrameFormat"); }
        }

        internal static string AnimationInUseTaskStepFormat
        {
            get { return ResourceManager.GetString("AnimationInUseTaskStepFormat"); }
        }

        internal static string AudioFilesMissingFormat
        {
            get { return ResourceManager.GetString("AudioFilesMissingFormat"); }
        }

        internal static string AudioFilesMissingGeneral
        {
            get { return ResourceManager.GetString("AudioFilesMissingGeneral"); }
        }

        /// <summary>
        /// Getters read afresh on every access, so a change of CurrentUICulture between two reads
        /// returns the other culture's text.
        /// </summary>
        internal static string CameraRotationControlMaxZoomReached
        {
            get { return ResourceManager.GetString("CameraRotationControlMaxZoomReached"); }
        }

        internal static string CameraRotationControlMinZoomReached
        {
            get { return ResourceManager.GetString("CameraRotationControlMinZoomReached"); }
        }

        internal static string CameraRotationControlTitle
        {
            get { return ResourceManager.GetString("CameraRotationControlTitle"); }
        }

        /// <summary>
        /// Title and message keys come in pairs here and below, and each is looked up on its own.
        /// One can be found while its partner returns null.
        /// </summary>
        internal static string CannotMovePartInAnimatedConstraintToolTipMessage
        {
            get { return ResourceManager.GetString("CannotMovePartInAnimatedConstraintToolTipMessage"); }
        }

        internal static string CannotMovePartInAnimatedConstraintToolTipTitle
        {
            get { return ResourceManager.GetString("CannotMovePartInAnimatedConstraintToolTipTitle"); }
        }

        internal static string CannotMoveStaticPartInAnimatedConstraintToolTipMessage
        {
            get { return ResourceManager.GetString("CannotMoveStaticPartInAnimatedConstraintToolTipMessage"); }
        }

        internal static string CannotMoveStaticPartInAnimatedConstraintToolTipTitle
        {
            get { return ResourceManager.GetString("CannotMoveStaticPartInAnimatedConstraintToolTipTitle"); }
        }

        /// <summary>
        /// The step-verb keys here and below are separate entries, each looked up only by its own
        /// literal.
        /// </summary>
        internal static string ConstraintStepVerb
        {
            get { return ResourceManager.GetString("ConstraintStepVerb"); }
        }

        internal static string CrossSectionPaletteClearAllPlanes
        {
            get { return ResourceManager.GetString("CrossSectionPaletteClearAllPlanes"); }
        }

        internal static string ErrorCannotDeleteConstraintInUse
        {
            get { return ResourceManager.GetString("ErrorCannotDeleteConstraintInUse"); }
        }

        internal static string ExternalConstraintsErrorString
        {
            get { return ResourceManager.GetString("ExternalConstraintsErrorString"); }
        }

        internal static string LoadPluginFailedMessageFormat
        {
            get { return ResourceManager.GetString("LoadPluginFailedMessageFormat"); }
        }

        internal static string MissingAnimationInStepsMessage
        {
            get { return ResourceManager.GetString("MissingAnimationInStepsMessage"); }
        }

        internal static string MissingDataFileWarningMessageFormat
        {
            get { return ResourceManager.GetString("MissingDataFileWarningMessageFormat"); }
        }

        internal static string QuestionStepVerb
        {
            get { return ResourceManager.GetString("QuestionStepVerb"); }
        }

        internal static string SelectStepVerb
        {
            get { return ResourceManager.GetString("SelectStepVerb"); }
        }

        internal static string TimeFormat
        {
            get { return ResourceManager.GetString("TimeFormat"); }
        }

        internal static string UnknownStepVerb
        {
            get { return ResourceManager.GetString("UnknownStepVerb"); }
        }

        internal static string WarningMessageTitle
        {
            get { return ResourceManager.GetString("WarningMessageTitle"); }
        }

        /// <summary>
        /// As with every key above, a missing entry reaches the caller as null; this class does no
        /// check.
        /// </summary>
        internal static string ZoomInLimitWarning
        {
            get { return ResourceManager.GetString("ZoomInLimitWarning"); }
        }

        internal static string ZoomOutLimitWarning
        {
            get { return ResourceManager.GetString("ZoomOutLimitWarning"); }
        }
    }
}
