/*
 * Wraps a LangString in a langstring child element; starts with a default LangString, and its
 * setter has no null check.
 */
using System.Xml.Serialization;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.SCORM.DataClasses.MetadataClasses {
  public class LangStringWrapper {
    private LangString m_InnerString = new LangString();

    [XmlElement(ElementName = "langstring")]
    public LangString LangString {
      get { return m_InnerString; }
      set {
        m_InnerString = value;
      }
    }
  }
}
