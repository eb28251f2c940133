/*
 * Holds a single visibility setting for a button, which defaults to Show.
 */
namespace RallaLia.PKM.JulietApplication.UserInterface.PropertiesObject
{
	///////////////////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Properties class for the button
	/// </summary>
	///////////////////////////////////////////////////////////////////////////////////////////
	public class ButtonPropertiesObject
	{
        /// <summary>
        /// The explicit values make an int cast give 1 for Show and 0 for Hide.
        /// </summary>
        public enum ShowOrHideBoolean
        {
            Show = 1,
            Hide = 0
        }

        public ShowOrHideBoolean Visibility
        {
            get {return m_Visibility;}
            set {m_Visibility = value;}
        }

        /// <summary>
        /// New objects start visible until Visibility is set.
        /// </summary>
        private ShowOrHideBoolean m_Visibility = ShowOrHideBoolean.Show;
    }
}
