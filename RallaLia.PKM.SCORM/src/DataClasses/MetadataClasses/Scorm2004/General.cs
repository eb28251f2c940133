/*
 * General section whose Title and Description are string-element wrappers that always exist, since
 * they start as new objects and their setters require non-null values. Keyword and the catalog
 * entry start null and appear only once assigned.
 */
using System.Xml.Serialization;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.SCORM.DataClasses.MetadataClasses.Scorm2004 {
  public class General {
    private ComplexStringWrapper m_Title = new ComplexStringWrapper();
    private ComplexStringWrapper m_Description = new ComplexStringWrapper();

    [XmlElement(ElementName = "title")]
    public ComplexStringWrapper Title {
      get { return m_Title; }
      set {
        Precondition.Check(!(value == null), "SCORM.DataClasses.MetadataClasses.General.Title: The title cannot be null.");
        m_Title = value;
      }
    }
    [XmlElement(ElementName = "description")]
    public ComplexStringWrapper Description {
      get { return m_Description; }
      set {
        Precondition.Check(!(value == null), "SCORM.DataClasses.MetadataClasses.General.Description: The description cannot be null.");
        m_Description = value;
      }
    }
    [XmlElement(ElementName = "keyword", IsNullable = false)]
    public ComplexStringWrapper Keyword { get; set; }

    /// <summary>
    /// The catalog entry is written as an identifier element, not catalogentry.
    /// </summary>
    [XmlElement(ElementName = "identifier", IsNullable = false)]
    public CatalogEntry GeneralCatalogEntry { get; set; }

    public General() {
      GeneralCatalogEntry = null;
      Keyword = null;
    }
  }
}
