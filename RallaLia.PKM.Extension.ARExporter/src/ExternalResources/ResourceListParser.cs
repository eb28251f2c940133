/*
 * Reads a resource list XML stream into ResourceListData objects. Each ResourceList element under
 * the Resources root becomes one list named by its name attribute, and each ResourceData child of
 * it becomes one Resource. DTDs are prohibited and no external resolver is used during the read.
 */
namespace RallaLia.PKM.Extension.ARExporter.ExternalResources {
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Xml;
  using System.Xml.XPath;
  using Utilities;
  using RallaLia.PKM.Diagnostics;
  public sealed class ResourceListParser : ResourceListPersistenceBase {
    const string ResourceListXPath = "Resources/ResourceList";
    const string ResourceXPath = "ResourceData";

    /// <summary>
    /// The whole stream is read and a filled list is returned, so the caller may close the stream
    /// as soon as Parse returns.
    /// </summary>
    public IEnumerable<ResourceListData> Parse(Stream stream) {
      Precondition.ArgumentNotNull(stream, "stream");
      List<ResourceListData> retval = new List<ResourceListData>();
      XmlReaderSettings settings = new XmlReaderSettings() { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
      XPathDocument document = new XPathDocument(XmlReader.Create(stream, settings));
      XPathNavigator docNav = document.CreateNavigator();
      // The path is relative to the document root, so ResourceList elements anywhere else in the
      // document are ignored.
      foreach (XPathNavigator resourceListNavigator in docNav.Select(ResourceListXPath)) {
        retval.Add(ParseResourceList(document, resourceListNavigator));
      }
      return retval;
    }

    static ResourceListData ParseResourceList(XPathDocument document, XPathNavigator navigator) {
      ResourceListData retval = new ResourceListData() {
        Name = navigator.GetAttribute(ResourceListAttributeName, string.Empty)
      };
      foreach (XPathNavigator resourceNode in navigator.Select(ResourceXPath)) {
        retval.Add(ParseResource(resourceNode));
      }
      return retval;
    }
    
    /// <summary>
    /// A missing attribute comes back as an empty string. Text fields accept that, but the Guid
    /// constructor and XmlConvert.ToInt32 throw on it, so uniqueId and order must be present and
    /// well formed.
    /// </summary>
    static IResourceItem ParseResource(XPathNavigator navigator) {
      return new Resource() {
        Title = navigator.GetAttribute(TitleAtrributeName, string.Empty),
        UniqueId = new Guid(navigator.GetAttribute(IdAttributeName, string.Empty)),
        KnowledgeFilePath = navigator.GetAttribute(KnowledgePathAttributeName, string.Empty),
        OriginalFileName = navigator.GetAttribute(OriginalPathAttributeName, string.Empty),
        ResourceType = navigator.GetAttribute(TypeAttributeName, string.Empty),
        Order = System.Xml.XmlConvert.ToInt32(navigator.GetAttribute(OrderAttributeName, string.Empty))
      };
    }
  }
}
