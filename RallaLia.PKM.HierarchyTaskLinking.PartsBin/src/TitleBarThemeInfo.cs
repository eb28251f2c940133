using System.Drawing;

namespace RallaLia.PKM.HierarchyTaskLinking.PartsBin.GUI {
    /// <summary>
    /// A structure that holds theme info for custom title bar drawing
    /// </summary>
    internal struct TitleBarThemeInfo {
        /// <summary>
        /// Top color of the theme
        /// </summary>
        private Color m_TopColor;
        /// <summary>
        /// Bottom color of the theme
        /// </summary>
        private Color m_BottomColor;
        /// <summary>
        /// To be used as ForeColor for label to display against the color
        /// from this theme
        /// </summary>
        private Color m_TextLabelForeColor;

        /// <summary>
        /// Top color of the theme
        /// </summary>
        public Color TopColor {
            // The struct has no setters, so a theme's colours cannot change after it is built; a
            // different look needs a new instance.
            get { return this.m_TopColor; }
        }

        /// <summary>
        /// Bottom color of the theme
        /// </summary>
        public Color BottomColor {
            get { return this.m_BottomColor; }
        }

        /// <summary>
        /// To be used as ForeColor for label to display against the color
        /// from this theme
        /// </summary>
        public Color TextLabelForeColor {
            // This colour is meant to be readable against the top and bottom colours, so changing
            // one of those may call for changing this too.
            get { return this.m_TextLabelForeColor; }
        }

        /// <summary>
        /// Creates a theme
        /// </summary>
        /// <param name="topColor">top color of the theme</param>
        /// <param name="bottomColor">bottom color of the theme</param>
        /// <param name="textLabelForeColor">text color to display against that kind of theme</param>
        public TitleBarThemeInfo(Color topColor, Color bottomColor, Color textLabelForeColor) {
            // A struct cannot be partly assigned in its constructor, so all three fields must be
            // set here. A default instance leaves every colour as Color.Empty.
            this.m_TopColor = topColor;
            this.m_BottomColor = bottomColor;
            this.m_TextLabelForeColor = textLabelForeColor;
        }
    }
}
