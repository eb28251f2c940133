namespace RallaLia.PKM.Animation.Resources.Strings
{
	/// <summary>
	/// This class holds publicly-exposed static string variables for the animation GUI Elements.
	/// </summary>
	public class GUIElementKeys
	{
		/// <summary>
		/// Most key values end in "CommandButton" while the property names end in "Button". For
		/// example, CreateReverseAnimationButton returns "CreateReverseAnimationCommandButton". The
		/// value must be matched, not the property name.
		/// </summary>
		private const string CREATE_ANIMATION_BUTTON_KEY = "CreateAnimationCommandButton";
		private const string CREATE_KEYFRAME_BUTTON_KEY = "CreateKeyFrameCommandButton";
		private const string RENAME_BUTTON_KEY = "RenameCommandButton";
		private const string REMOVE_BUTTON_KEY = "RemoveCommandButton";
		private const string LOAD_ANIMATION_BUTTON_KEY = "LoadAnimationCommandButton";
		/// <summary>
		/// This key's value differs from its property name: AnimationPopup returns
		/// "AnimationContextMenu".
		/// </summary>
		private const string ANIMATION_POPUP_KEY= "AnimationContextMenu";
		private const string PASTE_KEYFRAME_BUTTON_KEY = "PasteKeyFrameCommandButton";
		private const string CUT_KEYFRAME_BUTTON_KEY = "CutKeyFrameCommandButton";
		private const string COPY_KEYFRAME_BUTTON_KEY = "CopyKeyFrameCommandButton";
		private const string DELETE_KEYFRAME_BUTTON_KEY = "DeleteKeyFrameCommandButton";
		private const string UPDATE_KEYFRAME_BUTTON_KEY = "UpdateKeyFrameCommandButton";
		private const string UPDATE_VIEWPORT_BUTTON_KEY = "UpdateViewportCommandButton";
		private const string TRACK_SELECT_BUTTON_KEY = "TrackSelectCommandButton";
		/// <summary>
		/// Unlike the menu key above, this value is identical to its property name.
		/// </summary>
		private const string UPDATE_POPUP_KEY = "UpdatePopup";
        private const string CREATE_REVERSE_ANIMATION_BUTTON_KEY = "CreateReverseAnimationCommandButton";
        private const string DUPLICATE_ANIMATION_BUTTON_KEY = "DuplicateAnimationCommandButton";
        private const string ACCEPT_MODEL_CHANGES_BUTTON_KEY = "AcceptModelChangesCommandButton";

		/// <summary>
		/// Describes the key for the CreateAnimationButton.
		/// </summary>
		public static string CreateAnimationButton
		{
			get { return CREATE_ANIMATION_BUTTON_KEY; }
		}

		/// <summary>
		/// Describes the key for the CreateKeyFrameButton.
		/// </summary>
		public static string CreateKeyFrameButton
		{
			get { return CREATE_KEYFRAME_BUTTON_KEY; }
		}

		/// <summary>
		/// Describes the key for the RenameButton.
		/// </summary>
		public static string RenameButton
		{
			get { return RENAME_BUTTON_KEY; }
		}

		/// <summary>
		/// Describes the key for the RemoveButton.
		/// </summary>
		public static string RemoveButton
		{
			get { return REMOVE_BUTTON_KEY; }
		}

		/// <summary>
		/// Describes the key for the LoadAnimationButton.
		/// </summary>
		public static string LoadAnimationButton
		{
			get { return LOAD_ANIMATION_BUTTON_KEY; }
		}

		/// <summary>
		/// Describes the key for the AnimationPopup.
		/// </summary>
		public static string AnimationPopup
		{
			get { return ANIMATION_POPUP_KEY; }
		}

		/// <summary>
		/// Describes the key for the PasteKeyFrameButton
		/// </summary>
		public static string PasteKeyFrameButton
		{
			get { return PASTE_KEYFRAME_BUTTON_KEY; }
		}

		/// <summary>
		/// Describes the key for the CutKeyFrameButton
		/// </summary>
		public static string CutKeyFrameButton
		{
			get { return CUT_KEYFRAME_BUTTON_KEY; }
		}

		/// <summary>
		/// Describes the key for the CopyKeyFrameButton
		/// </summary>
		public static string CopyKeyFrameButton
		{
			get { return COPY_KEYFRAME_BUTTON_KEY; }
		}

		/// <summary>
		/// Describes the keyfor the DeleteKeyFrameButton
		/// </summary>
		public static string DeleteKeyFrameButton
		{
			get { return DELETE_KEYFRAME_BUTTON_KEY; }
		}

		/// <summary>
		/// Describes the key for the UpdateKeyFrameButton
		/// </summary>
		public static string UpdateKeyFrameButton
		{
			get { return UPDATE_KEYFRAME_BUTTON_KEY; }
		}

		/// <summary>
		/// Describes the key for the UpdateViewportButton
		/// </summary>
		public static string UpdateViewportButton
		{
			get { return UPDATE_VIEWPORT_BUTTON_KEY; }
		}

		/// <summary>
		/// Describes the key for the TrackSelectButton
		/// </summary>
		public static string TrackSelectButton
		{
			get { return TRACK_SELECT_BUTTON_KEY; }
		}

		/// <summary>
		/// Describes the key for the UpdatePopup
		/// </summary>
		public static string UpdatePopup
		{
			get { return UPDATE_POPUP_KEY; }
		}

        /// <summary>
        /// Describes the key for the CreateReverseAnimationCommandButton
        /// </summary>
        public static string CreateReverseAnimationButton
        {
            get { return CREATE_REVERSE_ANIMATION_BUTTON_KEY; }
        }

        /// <summary>
        /// Describes the key for the DuplicateAnimationCommandButton
        /// </summary>
        public static string DuplicateAnimationButton
        {
            get { return DUPLICATE_ANIMATION_BUTTON_KEY; }
        }

        /// <summary>
        /// Describes the key for the AcceptModelChangesCommandButton
        /// </summary>
        public static string AcceptModelChangesButton
        {
            get { return ACCEPT_MODEL_CHANGES_BUTTON_KEY; }
        }
	}
}
