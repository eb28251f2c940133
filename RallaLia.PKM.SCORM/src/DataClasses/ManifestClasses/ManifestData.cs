using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.SCORM.DataClasses.ManifestClasses {
  /// <summary>
  /// The data from the single manifest creation UI that is passed to the SCORM module
  /// </summary>
  public class ManifestData {
    /// <summary>
    /// Both fields start empty and the setters reject null, so readers never get null; empty
    /// strings are accepted.
    /// </summary>
    private string m_Organization = string.Empty;
    private string m_OrganizationItem = string.Empty;
    public ManifestData() {
    }
    public string Organization {
      get { return m_Organization; }
      set { 
        Precondition.Check(!(value == null), "ManifestData.Organization: The organization field cannot be be null.");
        m_Organization = value;
      }
    }
    public string OrganizationItem {
      get { return m_OrganizationItem; }
      set { 
        Precondition.Check(!(value == null), "ManifestData.OrganizationItem: The organization item field cannot be be null.");
        m_OrganizationItem = value;
      }
    }
  }
}
