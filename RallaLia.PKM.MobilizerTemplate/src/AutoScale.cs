using System.Xml.Serialization;

namespace RallaLia.PKM.MobilizerTemplate
{
    /// <summary>
    /// Group of elements used to specify the auto scale behaviour of the root decomposition tree.
    /// </summary>

    [XmlType(Namespace = "urn:rallalia:pkm:mobilizerTemplate")]
    public class AutoScale
    {
        /// <summary>
        /// Defaults to false, so auto scale stays off when the Enabled attribute is missing from
        /// the XML.
        /// </summary>
        private bool m_Enabled;

        public AutoScale()
        {
        }

        /// <summary>
        /// Enables or disables auto scale functionality.
        /// </summary>
        [XmlAttribute]
        public bool Enabled
        {
            get
            {
                return m_Enabled;
            }
            set
            {
                m_Enabled = value;
            }
        }
    }
}
