/*
 * Fixes where AR resources live inside a package; ResourceListPath resolves to
 * AR/Resources/ResourceList.xml, a folder ExportController also copies.
 */
namespace RallaLia.PKM.Extension.ARExporter.ExternalResources {
  public abstract class ResourcePersistenceBase {
    protected const string ARDirectory = "AR/";
    protected const string ResourcesDirectory = "AR/Resources/";
    protected const string ResourceListFileName = "ResourceList.xml";
    protected const string ResourceListPath = ResourcesDirectory + ResourceListFileName;
  }
}
