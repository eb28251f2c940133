/*
 * Holds the Help and About button labels as constants and returns them through static get-only
 * properties.
 */
namespace RallaLia.PKM.Mobilizer.Resources.Strings
{
    class HelpTools
    {
        private const string HELP_BUTTON = "Help";
        private const string ABOUT_BUTTON = "About";

        public static string HelpButton
        {
            get { return HELP_BUTTON; }
        }
        public static string AboutButton
        {
            get { return ABOUT_BUTTON; }
        }
    }
}
