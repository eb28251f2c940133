using System.Xml.Serialization;

namespace RallaLia.PKM.MobilizerTemplate
{
    /// <summary>
	/// Group of elements used to specify the display settings of the Mobilizer window, such as the width
    /// of the right column.
	/// </summary>

	[XmlType(Namespace="urn:rallalia:pkm:mobilizerTemplate")]
	public class DisplaySettings
    {
        /// <summary>
        /// -1 means "not set"; the getter then returns 230, so saving an unset object writes
        /// RightColumnWidth="230" to the XML.
        /// </summary>
        private int m_RightColumnWidth = -1;

        // Default values for the various display settings
        private static readonly int DefaultRightColumnWidth = 230;

        /// <summary>
        /// Defines the width in pixels of the right column of the Mobilizer window.
        /// </summary>
        [XmlAttribute]
        public int RightColumnWidth
        {
            get
            {
                // Only -1 is replaced; zero and other negative widths are returned as stored.
                if (m_RightColumnWidth != -1)
                {
                    return this.m_RightColumnWidth;
                }
                else
                {
                    return DefaultRightColumnWidth;
                }
            }
            set
            {
                m_RightColumnWidth = value;
            }
        }
    }
}
