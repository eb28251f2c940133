/*
 * Holds a label's visibility and display order and round-trips them through XML attributes.
 * SaveToNode writes both values as XmlConvert strings. ParseFromNode reads them back from either
 * an element or an XPath navigator, so the attribute names must match between saving and parsing.
 */
using System.Xml;
using System.Xml.XPath;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.LabelManagement
{
    internal class LabelProperties : ILabelProperties
    {
        /// <summary>
        /// A new label is visible until an assigned or parsed value changes it.
        /// </summary>
        private bool m_Visible = true;
        private int m_Order;

        public bool Visible
        {
            get
            {
                return m_Visible;
            }
            set
            {
                m_Visible = value;
            }
        }

        public int Order
        {
            get
            {
                return m_Order;
            }
            set
            {
                m_Order = value;
            }
        }

        private static readonly string VisibleAttribute = "visible";
        private static readonly string OrderAttribute = "order";

        public void SaveToNode(XmlElement targetNode)
        {
            Precondition.ArgumentNotNull(targetNode, "targetNode");

            // XmlConvert gives culture-independent text that ToBoolean and ToInt32 accept back.
            // For example, true becomes "true" and 42 becomes "42".
            targetNode.SetAttribute(VisibleAttribute, XmlConvert.ToString(m_Visible));
            targetNode.SetAttribute(OrderAttribute, XmlConvert.ToString(m_Order));
        }

        public void ParseFromNode(XmlElement sourceNode)
        {
            Precondition.ArgumentNotNull(sourceNode, "sourceNode");

            // Hands off to the navigator overload, so both entry points share the same parsing.
            ParseFromNode(sourceNode.CreateNavigator());
        }

        public void ParseFromNode(XPathNavigator sourceNode)
        {
            Precondition.ArgumentNotNull(sourceNode, "sourceNode");

            // GetAttribute returns an empty string for a missing attribute, and XmlConvert throws
            // on an empty string. Both attributes are therefore required when parsing.
            m_Visible = XmlConvert.ToBoolean(sourceNode.GetAttribute(VisibleAttribute, string.Empty));
            m_Order = XmlConvert.ToInt32(sourceNode.GetAttribute(OrderAttribute, string.Empty));
        }
    }
}
