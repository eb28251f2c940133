/*
 * General section of the metadata. Title and Description start as default wrappers and their
 * setters require non-null values, so both elements are always written; Keyword and the catalog
 * entry start null and appear only once assigned.
 */
using System.Xml.Serialization;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.SCORM.DataClasses.MetadataClasses.Scorm12 {
  public class General {
    private LangStringWrapper m_Title = new LangStringWrapper();
    private LangStringWrapper m_Description = new LangStringWrapper();

    [XmlElement(ElementName = "title")]
    public LangStringWrapper Title {
      get { return m_Title; }
      set {
        Precondition.Check(!(value == null), "SCORM.DataClasses.MetadataClasses.General.Title: The title cannot be null.");
        m_Title = value;
      }
    }

    [XmlElement(ElementName = "description")]
    public LangStringWrapper Description {
      get { return m_Description; }
      set {
        Precondition.Check(!(value == null), "SCORM.DataClasses.MetadataClasses.General.Description: The description cannot be null.");
        m_Description = value;
      }
    }

    [XmlElement(ElementName = "keyword", IsNullable = false)]
    public LangStringWrapper Keyword { get; set; }

    /// <summary>
    /// The property name differs from its XML name, catalogentry; the element name decides the
    /// output.
    /// </summary>
    [XmlElement(ElementName = "catalogentry", IsNullable = false)]
    public CatalogEntry GeneralCatalogEntry { get; set; }

    public General() {
      GeneralCatalogEntry = null;
      Keyword = null;
    }
  }
}
