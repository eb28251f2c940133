/*
 * Optional classification block whose description and keyword use string-element wrappers; all
 * three properties start null, have no checks and are omitted while null.
 */
using System.Xml.Serialization;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.SCORM.DataClasses.MetadataClasses.Scorm2004 {
  public class Classification {
    [XmlElement(ElementName = "purpose", IsNullable = false)]
    public VocabularyWrapper Purpose { get; set; }

    [XmlElement(ElementName = "description", IsNullable = false)]
    public ComplexStringWrapper Description { get; set; }

    [XmlElement(ElementName = "keyword", IsNullable = false)]
    public ComplexStringWrapper Keyword { get; set; }

    public Classification() {
      Keyword = null;
      Description = null;
      Purpose = null;
    }
  }
}
