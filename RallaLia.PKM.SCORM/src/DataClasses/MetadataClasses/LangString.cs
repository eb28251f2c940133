/*
 * Holds one piece of text with a language tag: Lang becomes an xml:lang attribute and Text the
 * element's content. Lang starts as en and Text as empty, and both setters require non-null,
 * non-empty values, so empty text only comes from never setting it.
 */
using System.Xml.Serialization;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.SCORM.DataClasses.MetadataClasses {
  public class LangString {
    private string m_Lang = "en";
    private string m_Text = string.Empty;
    [XmlAttribute(AttributeName = "xml:lang")]
    public string Lang {
      get { return m_Lang; }
      set {
        Precondition.Check(!(value == null), "SCORM.DataClasses.MetadataClasses.LangString.Lang: The lang cannot be null.");
        Precondition.Check(value.Length > 0,"SCORM.DataClasses.MetadataClasses.LangString.Lang: The lang cannot be empty.");
        m_Lang = value;
    }
    }

    [XmlText()]
    public string Text {
      get {
        return m_Text;
      }
      set {
        Precondition.Check(!(value == null), "SCORM.DataClasses.MetadataClasses.LangString.Text: The text cannot be null.");
        Precondition.Check(value.Length > 0, "SCORM.DataClasses.MetadataClasses.LangString.Text: The text cannot be empty.");
        m_Text = value;
      }
    }
  }
}
