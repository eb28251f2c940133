using System.Xml.Serialization;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.SCORM.DataClasses.MetadataClasses.Scorm12 {
  public class Rights {
    private VocabularyWrapper m_Cost = new VocabularyWrapper();
    private VocabularyWrapper m_CopyrightAndOtherRestrictions = new VocabularyWrapper();

    /// <summary>
    /// Named UsePaymentRequired in code but written as cost; the XmlElement name, not the property
    /// name, sets the element, so renaming the property leaves the XML unchanged.
    /// </summary>
    [XmlElement(ElementName = "cost")]
    public VocabularyWrapper UsePaymentRequired {
      get { return m_Cost; }
      set { 
        Precondition.Check(!(value == null), "SCORM.DataClasses.MetadataClasses.Rights.UsePaymentRequired: The UsePaymentRequired cannot be null.");
        m_Cost = value;
      }
    }
    [XmlElement(ElementName = "copyrightandotherrestrictions")]
    public VocabularyWrapper CopyrightAndOtherRestrictions {
      get { return m_CopyrightAndOtherRestrictions; }
      set { 
        Precondition.Check(!(value == null), "SCORM.DataClasses.MetadataClasses.Rights.CopyrightAndOtherRestrictions: The CopyrightAndOtherRestrictions cannot be null.");
        m_CopyrightAndOtherRestrictions = value;
      }
    }
  }
}
