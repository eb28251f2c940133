/*
 * Writes the resource files of an AR package and the list that describes them. Each resource's
 * original file is copied once into AR/Resources/, named by its unique ID plus the original
 * extension, and its KnowledgeFilePath is pointed at that copy. Files in that folder that no
 * resource uses are then deleted, and the list is written last so it records the updated paths.
 */
namespace RallaLia.PKM.Extension.ARExporter.ExternalResources {
  using System;
  using System.Collections.Generic;
  using System.IO;
  using ICSharpCode.SharpZipLib.Zip;
  using RallaLia.Extensibility.N3DServices;
  using RallaLia.PKM.Extension.ARExporter.FileStructure;
  public sealed class ResourceSaver : ResourcePersistenceBase {
    public void SaveResources(AkoFile akoFile, IFileFinder fileFinder) {
      SaveResources(akoFile.Resources, ResourcesDirectory, fileFinder);
    }

    /// <summary>
    /// A resource whose copy is not in the package and whose original file no longer exists is
    /// neither copied nor counted as used, and it keeps its old KnowledgeFilePath.
    /// </summary>
    static void SaveResources(IEnumerable<ResourceListData> resourceLists, string path, IFileFinder fileFinder) {
      List<string> usedResourcePaths = new List<string>();
      foreach (ResourceListData resourceList in resourceLists) {
        foreach (IResourceItem resource in resourceList.Items) {
          // For a resource with unique ID g and original file C:\data\valve.png, savePath is
          // AR/Resources/g.png.
          string savePath = path + resource.UniqueId + Path.GetExtension(resource.OriginalFileName);
          if (!fileFinder.FileExists(savePath)) {
            if (File.Exists(resource.OriginalFileName)) {
              using (FileStream resourceStream = File.OpenRead(resource.OriginalFileName)) {
                fileFinder.SaveStream(savePath, resourceStream);
              }
              resource.KnowledgeFilePath = savePath;
              usedResourcePaths.Add(savePath);
            }
          } else {
            // When the copy already exists, the resource's stored KnowledgeFilePath is what counts
            // as used, not savePath.
            usedResourcePaths.Add(resource.KnowledgeFilePath);
          }
        }
      }
      // Unused files are collected first and deleted in a second loop, so the folder does not
      // change while its listing is enumerated. ResourceList.xml is not a resource path, so it is
      // deleted here and written again by the save below.
      List<string> filesToPurge = new List<string>();
      foreach (string resourceFile in fileFinder.Folder.Files(path)) {
        string fullPath = path + resourceFile;
        if (!usedResourcePaths.Contains(fullPath)) {
          filesToPurge.Add(fullPath);
        }
      }
      foreach (string purgableFile in filesToPurge) {
        fileFinder.Folder.Delete(purgableFile);
      }
      MemoryStream ms = new MemoryStream();
      ResourceListWriter writer = new ResourceListWriter();
      writer.Write(resourceLists, ms);
      fileFinder.Folder.SaveFile(path + ResourceListFileName, ms);
    }

    /// <summary>
    /// Adapts a stream to SharpZipLib's IStaticDataSource; the constructor moves the stream to
    /// position 0, so the data is read from its beginning.
    /// </summary>
    public class StreamSaticDataSource : IStaticDataSource {
      readonly Stream m_Stream;
      public Stream GetSource() {
        return m_Stream;
      }
      public StreamSaticDataSource(Stream inputStream) {
        m_Stream = inputStream;
        m_Stream.Position = 0;
      }
    }
  }
}
