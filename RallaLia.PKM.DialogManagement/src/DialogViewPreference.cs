using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.DialogManagement
{
    /// <summary>
    /// Instances of this class have information about whether or not a dialog box should appear.
    /// </summary>
    public class DialogViewPreference
    {
        /// <summary>
        /// Stays empty only when the parameterless constructor is used.
        /// </summary>
        private string m_ID = string.Empty;

        
        #region Constructor

        /// <summary>
        /// DialogViewPreference constructor.
        /// </summary>
        public DialogViewPreference(string id)
        {
            // Null is rejected because the ID is the Hashtable key in DialogManager.
            Precondition.Check(id != null, "id can not be null");
            m_ID = id;
        }

        /// <summary>
        /// Parameterless constructor.
        /// </summary>
        public DialogViewPreference()
        {}
        #endregion
        
        /// <summary>
        /// Gets the id of the dialog box.
        /// </summary>
        /// <returns>Unique id of dialog box.</returns>
        public string ID
        {
            get {return m_ID;}
        }
    }
}
