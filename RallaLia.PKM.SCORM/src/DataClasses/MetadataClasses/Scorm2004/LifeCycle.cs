/*
 * Life-cycle section with a version text and a status vocabulary pair; both start as new objects
 * and their setters require non-null values, so both elements are always present.
 */
using System;
using System.Xml.Serialization;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.SCORM.DataClasses.MetadataClasses.Scorm2004 {

  public class LifeCycle {
    private ComplexStringWrapper m_Version = new ComplexStringWrapper();
    /// <summary>
    /// Its source and value strings stay null until set.
    /// </summary>
    private VocabularyWrapper m_Status = new VocabularyWrapper();

    [XmlElement(ElementName = "version")]
    public ComplexStringWrapper Version {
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
