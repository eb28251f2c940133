/*
 * Holds the top, bottom and label text colors of a title bar theme. The values are set only by the
 * constructor and exposed read-only, so an instance cannot change after creation.
 */
using System.Drawing;

namespace RallaLia.PKM.UserInterface.Docking.Pane
{
    struct TitleBarThemeInfo
    {
        public Color TopColor
        {
            get
            {
                return m_TopColor;
            }
        }

        public Color BottomColor
        {
            get 
            {
                return m_BottomColor;
            }
        }

        public Color TextLabelForeColor
        {
            get
            {
                return m_TextLabelForeColor;
            }
        }

        /// <summary>
        /// The default struct constructor leaves all three colors as Color.Empty.
        /// </summary>
        public TitleBarThemeInfo(Color topColor, Color bottomColor, Color textLabelForeColor)
        {
            m_TopColor = topColor;
            m_BottomColor = bottomColor;
            m_TextLabelForeColor = textLabelForeColor;
        }

        private Color m_TopColor;
        private Color m_BottomColor;
        private Color m_TextLabelForeColor;
    }
}
