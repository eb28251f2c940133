/*
 * Keeps the element and attribute names of the resource list XML in one base class, so every
 * subclass uses the same spelling of each name. The parser's ResourceList path repeats the
 * Resources and ResourceList names as a literal, so changing those constants alone does not change
 * what it selects.
 */
namespace RallaLia.PKM.Extension.ARExporter.ExternalResources {
/// <summary>
  /// Defines the element and attribute names for the ResourceList Configuration section.
  /// </summary>
  public abstract class ResourceListPersistenceBase {
    protected const string ResourcesElementName = "Resources";
    protected const string ResourceDataElementName = "ResourceData";
    protected const string ResourceListDataElementName = "ResourceList";
    protected const string TitleAtrributeName = "title";
    protected const string IdAttributeName = "uniqueId";
    protected const string OriginalPathAttributeName = "originalPathName";
    protected const string KnowledgePathAttributeName = "knowledgePathName";
    protected const string TypeAttributeName = "type";
    protected const string OrderAttributeName = "order";
    protected const string ResourceListAttributeName = "name";
  }
}
