/*
 * Technical section with a format string and optional location. Format starts empty and its setter
 * requires a non-empty value; Location starts null and is omitted until set.
 */
using System.Xml.Serialization;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.SCORM.DataClasses.MetadataClasses.Scorm12 {
  public class Technical {
    private string m_Format = string.Empty;

    [XmlElement(ElementName = "format")]
    public string Format {
      get { return m_Format; }
      set { 
        Precondition.Check(!(value == null), "SCORM.DataClasses.MetadataClasses.Technical.Format: The format cannot be null.");
        Precondition.Check(value.Length > 0,"SCORM.DataClasses.MetadataClasses.Technical.Format: The format cannot be empty.");
        m_Format = value;
      }
    }
    /// <summary>
    /// Has no null check; a null value just drops the location element.
    /// </summary>
    [XmlElement(ElementName = "location", IsNullable = false)]
    public string Location { get; set; }

    public Technical() {
      Location = null;
    }
  }
}
