/*
 * Reads the package's properties file into a name-to-value dictionary, taking each Property
 * element's name attribute as the key and its text as the value.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.XPath;
using RallaLia.Extensibility.N3DServices;
using System.Xml;

namespace RallaLia.PKM.Extension.ARExporter.General
{
    public sealed class PropertiesLoader : PropertiesPersistenceBase
    {
        public static IDictionary<string, string> Load(IFileFinder fileFinder)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>();

            if (fileFinder.Folder.IsFile(PropertiesFilePath))
            {
                using (Stream stream = fileFinder.Folder.OpenFile(PropertiesFilePath))
                {
                    XPathDocument document = new XPathDocument(XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));
                    XPathNavigator navigator = document.CreateNavigator();
                    foreach (XPathNavigator thumb in navigator.Select(PropertiesXPath))
                    {
                        // A missing file yields an empty dictionary. A repeated name makes Add
                        // throw ArgumentException, and an element without a name attribute gets
                        // the empty-string key.
                        properties.Add(thumb.GetAttribute(NameAttributeName, string.Empty), thumb.Value);
                    }
                }
            }

            return properties;
        }
    }
}
