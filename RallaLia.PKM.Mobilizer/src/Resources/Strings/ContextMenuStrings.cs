/*
 * Exposes context-menu strings through static get-only properties. Three of them are space-free
 * identifiers for the hide button, the show button and the tree-view menu, and two return the
 * display text "Callouts".
 */
namespace RallaLia.PKM.Mobilizer.Resources.Strings
{
    class ContextMenuStrings
    {
        private static readonly string HIDE_BUTTON_KEY = "HideCommandButton";
        private static readonly string SHOW_BUTTON_KEY = "ShowCommandButton";
        private static readonly string TREE_VIEW_CONTEXT_MENU_KEY = "TreeViewContextMenu";
        private static readonly string MODEL_CALLOUTS_TEXT = "Callouts";
        /// <summary>
        /// Static initializers run in textual order, and this copy reads the value above only
        /// because it is declared after MODEL_CALLOUTS_TEXT; as written, both properties return
        /// "Callouts".
        /// </summary>
        private static readonly string VIEWPORT_CALLOUTS_TEXT = MODEL_CALLOUTS_TEXT;

        public static string HideButton
        {
            get { return HIDE_BUTTON_KEY; }
        }

        public static string ShowButton
        {
            get { return SHOW_BUTTON_KEY; }
        }

        public static string TreeViewContextMenu
        {
            get { return TREE_VIEW_CONTEXT_MENU_KEY; }
        }

        public static string ModelCalloutsText
        {
            get { return MODEL_CALLOUTS_TEXT; }
        }

        public static string ViewportCalloutsText
        {
            get { return VIEWPORT_CALLOUTS_TEXT; }
        }
    }
}
