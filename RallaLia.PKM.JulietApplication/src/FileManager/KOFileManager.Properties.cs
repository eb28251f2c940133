namespace RallaLia.PKM.JulietApplication.FileManager
{
	using System.Windows.Forms;
	
	internal partial class SessionManager
	{
        /// <summary>
        /// Gets the CalloutStyleManager for this workspace.
        /// </summary>		
        public UserInterface.Utility.CalloutStyles.CalloutStyleManager CalloutStyleManager
        {
            get { return m_CalloutStyleManager; }
        }

		/// <summary>
		/// Gets the current color dialog inside the workspace.
		/// </summary>
		public ColorDialog CurrentColorDialog
		{
			get
			{
				return this.m_ColorDialog;
			}
		}

		/// <summary>
		/// Gets or sets a boolean value whether or not the file opened is an evaluation producer.
		/// </summary>
		public bool IsEvaulationProducer
		{
			get
			{
				return this.m_IsEvalutionProducer;
			}
			set
			{
				this.m_IsEvalutionProducer = value;
			}
		}


        /// <summary>
        /// Access the scene object.
        /// </summary>
        internal UserInterface.Components.Workspace Workspace
        {
            get { return this.m_Workspace; }
        }


        /// <summary>
        /// Sets MobilizerSettings.
        /// </summary>
        internal UserInterface.Components.MobilizerSettings MobilizerSettings
        {
            set
            {
                // Only a non-null value is accepted; OpenFile and SwitchConfiguration pass this
                // object to the file manager.
                Diagnostics.Precondition.ArgumentNotNull(value, "mobilizer settings");
                this.m_MobilizerSettings = value;
            }
        }

        /// <summary>
        /// Created once in the constructor and never replaced, unlike the undo stack wrapper, which
        /// is rebuilt for each opened file.
        /// </summary>
        internal RallaLia.PKM.UndoRedo.UndoRedoController UndoRedoController
        {
            get { return this.m_UndoRedoController; }
        }
		
		
		/// <summary>
		/// Gets the UndoController instance associated with this context.
		/// </summary>
		internal UserInterface.Utility.Undo.UndoStackWrapper UndoRedoStack
		{
			// Null until a file opens; it is disposed on each new open and set to null when the
			// workspace closes.
			get { return this.m_UndoRedoStack; }
		}

        /// <summary>
        /// Gets the original path of the file for the workspace.
        /// </summary>
        internal string OriginalFilePath
        {
            // Reads through to the file manager, so it throws a NullReferenceException before a
            // file is opened and after the workspace closes.
            get { return this.m_FileManager.OriginalFilePath; }
        }

        /// <summary>
        /// Gets the file manager object for this workspace
        /// </summary>
        internal ProducerFileManager FileManager
        {
            get { return m_FileManager; }
        }

    } // SessionManager
}
