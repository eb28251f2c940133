/*
 * Life-cycle section holding a version text and a status vocabulary pair; both start as default
 * objects and their setters require non-null values, so both elements are always written.
 */
using System;
using System.Xml.Serialization;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.SCORM.DataClasses.MetadataClasses.Scorm12 {

  public class LifeCycle {
    private LangStringWrapper m_Version = new LangStringWrapper();
    /// <summary>
    /// Starts with source and value wrappers whose text is empty.
    /// </summary>
    private VocabularyWrapper m_Status = new VocabularyWrapper();

    [XmlElement(ElementName = "version")]
    public LangStringWrapper Version {
      get { return m_Version; }
      set { 
        Precondition.Check(!(value == null), "SCORM.DataClasses.MetadataClasses.LifeCycle.Version: The version cannot be null.");
        m_Version = value;
      }
    }
    [XmlElement(ElementName = "status")]
    public VocabularyWrapper Status {
      get { return m_Status; }
      set { 
        Precondition.Check(!(value == null), "SCORM.DataClasses.MetadataClasses.LifeCycle.Status: The status cannot be null.");
        m_Status = value;
      }
    }
  }
}
