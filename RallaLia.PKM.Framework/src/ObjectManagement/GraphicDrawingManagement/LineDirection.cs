using System.Xml.Serialization;

namespace RallaLia.PKM.Framework.ObjectManagement.GraphicDrawingManagement
{
  /// <summary>
  /// The Line Direction (NE, SW, NW, or SE) determines which 
  /// component connector is used to render the line and at which
  /// direction (E.g., if NE, then the NE connector of the flyout
  /// component is used, and the line goes from northeast to
  /// southwest).
  /// </summary>
  public enum LineDirection
  {
    /// <summary>
    /// The XmlEnum names keep the serialized text equal to the member names, so renaming a member
    /// does not change the XML.
    /// </summary>
    [XmlEnum("NE")]NE = 0,
    [XmlEnum("SW")]SW = 1,
    [XmlEnum("NW")]NW = 2,
    [XmlEnum("SE")]SE = 3,
    [XmlEnum("None")]None = 4
  };
}
