/*
 * Catalog name and entry pair; both start null and are left out of the XML until assigned.
 */
using System.Xml.Serialization;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.SCORM.DataClasses.MetadataClasses.Scorm12 {
  public class CatalogEntry {
    [XmlElement(ElementName = "catalog", IsNullable = false)]
    public string Catalog { get; set; }
    [XmlElement(ElementName = "entry", IsNullable = false)]
    public LangStringWrapper Entry { get; set; }

    public CatalogEntry() {
      Entry = null;
      Catalog = null;
    }
  }
}
