/*
 * Optional classification block with purpose, description and keyword; all three start null, have
 * no null checks, and each is omitted from the XML while null.
 */
using System.Xml.Serialization;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.SCORM.DataClasses.MetadataClasses.Scorm12 {
  public class Classification {
    [XmlElement(ElementName = "purpose", IsNullable = false)]
    public VocabularyWrapper Purpose { get; set; }

    [XmlElement(ElementName = "description", IsNullable = false)]
    public LangStringWrapper Description { get; set; }

    [XmlElement(ElementName = "keyword", IsNullable = false)]
    public LangStringWrapper Keyword { get; set; }

    public Classification() {
      Keyword = null;
      Description = null;
      Purpose = null;
    }
  }
}
