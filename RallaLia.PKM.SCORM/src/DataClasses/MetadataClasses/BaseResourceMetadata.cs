/*
 * Empty base letting both metadata root types share one array.
 */
namespace RallaLia.PKM.SCORM.DataClasses.MetadataClasses {
  public abstract class BaseResourceMetadata {

    protected BaseResourceMetadata() {
    }
  }
}
