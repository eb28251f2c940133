/*
 * Catalog and entry strings, both null until set and then omitted; written as the identifier
 * element.
 */
using System.Xml.Serialization;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.SCORM.DataClasses.MetadataClasses.Scorm2004 {
  public class CatalogEntry {
    [XmlElement(ElementName = "catalog", IsNullable = false)]
    public string Catalog { get; set; }
    [XmlElement(ElementName = "entry", IsNullable = false)]
    public string Entry { get; set; }

    public CatalogEntry() {
      Catalog = null;
    }
  }
}
