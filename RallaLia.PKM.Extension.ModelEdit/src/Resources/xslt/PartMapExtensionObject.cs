using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace RallaLia.PKM.Extension.ModelEdit.Resources.xslt
{
    /// <summary>
    /// XSLT extension object (namespace urn:rallalia:pkm:partMap) through which the stylesheets
    /// read the inserted parts:
    /// &lt;map&gt;&lt;item newNodeId="..." refNodeId="..." worldMatrix="..." relativeMatrix="..."/&gt;&lt;/map&gt;
    /// </summary>
    internal class PartMapExtensionObject
    {
        private readonly List<PartMapItem> m_Items = new List<PartMapItem>();

        public void AddItem(PartMapItem item)
        {
            m_Items.Add(item);
        }

        /// <summary>
        /// Called from the stylesheets as partMap:GetMap(): the map element's item children.
        /// </summary>
        public XPathNodeIterator GetMap()
        {
            XmlDocument document = new XmlDocument();
            XmlElement map = document.CreateElement("map");
            document.AppendChild(map);
            foreach (PartMapItem item in m_Items)
            {
                XmlElement element = document.CreateElement("item");
                element.SetAttribute("newNodeId", item.NewNodeId);
                element.SetAttribute("refNodeId", item.RefNodeId);
                element.SetAttribute("worldMatrix", item.WorldMatrix);
                element.SetAttribute("relativeMatrix", item.RelativeMatrix);
                map.AppendChild(element);
            }
            return document.CreateNavigator().Select("/map/item");
        }
    }
}
