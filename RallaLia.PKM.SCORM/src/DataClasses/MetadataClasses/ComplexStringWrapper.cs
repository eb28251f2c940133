/*
 * Puts a single text value in a child element named string; null until set.
 */
using System.Xml.Serialization;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.SCORM.DataClasses.MetadataClasses {
  public class ComplexStringWrapper {
    [XmlElement(ElementName = "string")]
    public string Text {
      get;
      set;
    }
    public ComplexStringWrapper() {}
  }
}
