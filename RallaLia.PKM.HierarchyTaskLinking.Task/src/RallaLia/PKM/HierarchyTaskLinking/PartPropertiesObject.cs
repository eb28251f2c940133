/*
 * Holds four text values on a Component and does nothing beyond storing and returning them; the
 * Category attributes group DoubleClick and OrderPart under "Part Link" and SerialNumber and Cost
 * under "Part Label" when the object is shown in a property grid or designer.
 */
using System.ComponentModel;

namespace RallaLia.PKM.HierarchyTaskLinking
{
    public class PartPropertiesObject : Component
    {
        /// <summary>
        /// Each backing field starts as an empty string, so a getter returns empty rather than null
        /// until a value is set.
        /// </summary>
        private string m_DoubleClick = string.Empty;
        private string m_OrderPart = string.Empty;
        private string m_SerialNumber = string.Empty;
        private string m_Cost = string.Empty;

        #region Public Properties

        public PartPropertiesObject()
        {
        }

        [Category("Part Link")]
        public string DoubleClick
        {
            get
            {
                return m_DoubleClick;
            }
            set
            {
                // Setters store the value as given with no checks, so null or any text, including
                // a non-numeric Cost, is accepted.
                m_DoubleClick = value;
            }
        }

        [Category("Part Link")]
        public string OrderPart
        {
            get
            {
                return m_OrderPart;
            }

            set
            {
                m_OrderPart = value;
            }
        }

        [Category("Part Label")]
        public string SerialNumber
        {
            get
            {
                return m_SerialNumber;
            }

            set
            {
                m_SerialNumber = value;
            }
        }

        [Category("Part Label")]
        public string Cost
        {
            get
            {
                return m_Cost;
            }

            set
            {
                m_Cost = value;
            }
        }

        #endregion
    }
}
