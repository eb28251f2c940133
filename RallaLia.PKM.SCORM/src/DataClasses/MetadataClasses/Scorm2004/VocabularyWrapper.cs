/*
 * Source and value of a vocabulary term as plain strings. Both fields start null, so a new
 * instance writes neither element, yet the setters require non-null values, so a value once set
 * can't be cleared.
 */
using System.Xml.Serialization;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.SCORM.DataClasses.MetadataClasses.Scorm2004 {
  public class VocabularyWrapper{
    private string m_Source;
    private string m_Value;

    [XmlElement(ElementName = "source")]
    public string Source {
      get { return m_Source; }
      set { 
        Precondition.Check(!(value == null), "SCORM.DataClasses.MetadataClasses.Vocabulary.Source: The source cannot be null.");
        m_Source = value;
      }
    }
    [XmlElement(ElementName = "value")]
    public string Value {
      get { return m_Value; }
      set { 
        Precondition.Check(!(value == null), "SCORM.DataClasses.MetadataClasses.Vocabulary.Value: The value cannot be null.");
        m_Value = value;
      }
    }
  }
}
