using System.Xml.Serialization;

namespace RallaLia.PKM.MobilizerTemplate
{
    /// <summary>
    /// Defines the mode in which the Mobilizer window will be launched.
    /// </summary>
    [XmlType(Namespace = "urn:rallalia:pkm:mobilizerTemplate")]
    public class ActiveMode
    {
        /// <summary>
        /// Stays null until set; when the XML omits the ModeName attribute, deserialization leaves
        /// it null rather than an empty string.
        /// </summary>
        private string m_ActiveModeName;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ActiveMode()
        {
        }

        /// <summary>
        /// Defines the name of the mode to be activated when the Mobilizer is launched.
        /// </summary>
        [XmlAttribute]
        public string ModeName
        {
            get
            {
                return m_ActiveModeName;
            }
            set
            {
                m_ActiveModeName = value;
            }
        }

    }
}
