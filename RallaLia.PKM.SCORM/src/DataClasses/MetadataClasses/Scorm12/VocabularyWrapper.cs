/*
 * Source and value pair for a vocabulary term, each a LangStringWrapper. Both start as default
 * wrappers (lang en, empty text) and the setters require non-null values, so both child elements
 * are always written.
 */
using System.Xml.Serialization;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.SCORM.DataClasses.MetadataClasses.Scorm12 {
  public class VocabularyWrapper{
    private LangStringWrapper m_Source = new LangStringWrapper();
    private LangStringWrapper m_Value = new LangStringWrapper();

    [XmlElement(ElementName = "source")]
    public LangStringWrapper Source {
      get { return m_Source; }
      set {
        Precondition.Check(!(value == null), "SCORM.DataClasses.MetadataClasses.Vocabulary.Source: The source cannot be null.");
        m_Source = value;
      }
    }
    [XmlElement(ElementName = "value")]
    public LangStringWrapper Value {
      get { return m_Value; }
      set {
        Precondition.Check(!(value == null), "SCORM.DataClasses.MetadataClasses.Vocabulary.Value: The value cannot be null.");
        m_Value = value;
      }
    }
  }
}
