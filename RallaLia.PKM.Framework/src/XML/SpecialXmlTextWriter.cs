using System.IO;
using System.Xml;

namespace RallaLia.PKM.Framework.XML
{
  /// <summary>
  /// It seems our default implementation of .Net's XMLTextWriter derivate is
  /// closing output elements using short alternative syntax, for example
  /// &lt;Foo&gt; is closed with ...&gt; rather than &lt;Foo/&gt;.  The ModBus serial
  /// protocol requires XML elements to all end with an end element such as
  /// &lt;/Modbus&gt;.  This derivation of the previous XMLTextWriter overrides
  /// WriteFullEndElement to close elements through WriteEndElement.
  /// </summary>
  public class SpecialXmlTextWriter : XmlTextWriter
  {
    /// <summary>
    /// The encoding is passed through; a null encoding makes the base writer emit UTF-8 without a
    /// declaration.
    /// </summary>
    public SpecialXmlTextWriter(Stream outputStream, System.Text.Encoding encoding)
      : base(outputStream, encoding)
    {
    }

    /// <summary>
    /// Closes the current element through the base class's WriteEndElement.
    /// </summary>
    public override void WriteFullEndElement()
    {
      // Routes to WriteEndElement, so an element with no content is closed with the short form
      // rather than a separate end tag.
      base.WriteEndElement();
    }
  }
}
