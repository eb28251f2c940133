using System.Xml.Serialization;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.SCORM.DataClasses.MetadataClasses.Scorm2004 {
  public class Rights {
    private VocabularyWrapper m_Cost = new VocabularyWrapper();
    private VocabularyWrapper m_CopyrightAndOtherRestrictions = new VocabularyWrapper();

    /// <summary>
    /// Named UsePaymentRequired in code but written as cost; the XmlElement name sets the element.
    /// </summary>
    [XmlElement(ElementName = "cost")]
    public VocabularyWrapper UsePaymentRequired {
      get { return m_Cost; }
      set { 
        Precondition.Check(!(value == null), "SCORM.DataClasses.MetadataClasses.Rights.UsePaymentRequired: The UsePaymentRequired cannot be null.");
        m_Cost = value;
      }
    }
    [XmlElement(ElementName = "copyrightAndOtherRestrictions")]
    public VocabularyWrapper CopyrightAndOtherRestrictions {
      get { return m_CopyrightAndOtherRestrictions; }
      set { 
        Precondition.Check(!(value == null), "SCORM.DataClasses.MetadataClasses.Rights.CopyrightAndOtherRestrictions: The CopyrightAndOtherRestrictions cannot be null.");
        m_CopyrightAndOtherRestrictions = value;
      }
    }
  }
}
