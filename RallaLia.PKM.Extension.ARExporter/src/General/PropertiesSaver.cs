/*
 * Replaces the package's properties file with one built from a dictionary. Any existing file is
 * deleted first, then a Properties root is written with one Property element per key.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using RallaLia.Extensibility.N3DServices;

namespace RallaLia.PKM.Extension.ARExporter.General
{
    public class PropertiesSaver : PropertiesPersistenceBase
    {
        public static void Save(IDictionary<string, string> properties, IFileFinder fileFinder)
        {
            // Remove the existing properties file
            if (fileFinder.FileExists(PropertiesFilePath))
            {
                fileFinder.Folder.Delete(PropertiesFilePath);
            }

            // Write Xml
            XmlDocument document = new XmlDocument();
            XmlElement rootElement = document.CreateElement(PropertiesElementName);
            document.AppendChild(rootElement);

            // An empty dictionary still produces a file, holding only the empty root element.
            foreach (string key in properties.Keys)
            {
                XmlElement element = document.CreateElement(PropertyElementName);
                element.SetAttribute(NameAttributeName, key);
                // InnerText escapes markup characters, so a value containing < or & reads back
                // through PropertiesLoader as the same plain text.
                element.InnerText = properties[key];
                rootElement.AppendChild(element);
            }
            using (MemoryStream stream = new MemoryStream())
            {
                document.Save(stream);

                // Save to file in package

                fileFinder.Folder.SaveFile(PropertiesFilePath, stream);
            }
        }
    }
}
