/*
 * Loads the resource lists stored in a package file and returns an empty list when the package has
 * no AR/Resources/ResourceList.xml.
 */
namespace RallaLia.PKM.Extension.ARExporter.ExternalResources {
  using System.Collections.Generic;
  using RallaLia.PKM.Extension.ARExporter.FileStructure;
  using RallaLia.PKM.Extension.ARExporter.Utilities;
  public class ResourceLoader : ResourcePersistenceBase {
    public IEnumerable<ResourceListData> Parse(string packagePath) {
      System.IO.Stream stream = StreamUtils.OpenFileStream(packagePath, ResourceListPath);
      if (stream == null) {
        return new List<ResourceListData>();
      }
      ResourceListParser parser = new ResourceListParser();
      // Disposing the stream here is fine, because Parse has built the full list before it
      // returns.
      using (stream) {
        return parser.Parse(stream);
      }
    }
  }
}
