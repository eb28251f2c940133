/*
 * Bundles what a SCORM module needs to build a package: the metadata objects, the manifest data
 * and a custom content directory, given to CreatePackage as one argument. All three are fixed at
 * construction and exposed read-only; the metadata array is kept as passed, so later changes to
 * its elements by the caller show through.
 */
using RallaLia.PKM.SCORM.DataClasses.MetadataClasses;
using RallaLia.PKM.SCORM.DataClasses.ManifestClasses;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.SCORM.DataClasses {
  // internal class so everything related to its content can be refactored without breaking the public API
  internal class PackageData {
    private BaseResourceMetadata[] m_Metadata;
    private ManifestData m_ManifestData;
    private string m_CustomContentDirectory = string.Empty;

    public string CustomContentDirectory {
      get { return m_CustomContentDirectory; }
    }
    public BaseResourceMetadata[] Metadata {
      get { return m_Metadata; }
    }
    public ManifestData ManifestData {
      get { return m_ManifestData; }
    }

    /// <summary>
    /// metadata and manifestData must be non-null; customContentDirectory is not checked and
    /// replaces the empty-string default even when null.
    /// </summary>
    public PackageData(BaseResourceMetadata[] metadata, ManifestData manifestData, string customContentDirectory) {
      Precondition.ObjectNotNull(metadata,"metadata");
      Precondition.ObjectNotNull(manifestData, "manifestData");
      m_Metadata = metadata;
      m_ManifestData = manifestData;
      m_CustomContentDirectory = customContentDirectory;
    }
  }
}
