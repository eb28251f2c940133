using System.Xml.Serialization;

namespace RallaLia.PKM.MobilizerTemplate
{
    /// <summary>
    /// Element used to specify the ExcludedNodes setting in the MobilizerTemplate.
    /// </summary>
    [XmlType(Namespace = "urn:rallalia:pkm:mobilizerTemplate")]
    public class ExcludedNodesElement
    {
        /// <summary>
        /// Defaults to false, so the ExcludedNodes setting is off unless the XML sets Enabled to
        /// true.
        /// </summary>
        private bool m_Enabled;

        /// <summary>
        /// Enable ExcludedNodes setting.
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
