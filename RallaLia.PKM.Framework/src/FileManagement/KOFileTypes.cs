namespace RallaLia.PKM.Framework.FileManagement
{
  /// <summary>
  /// This enum is used to determine the file type that is being referenced. It is
  /// important that we know whether or not we are dealing with an expanded KOU file
  /// or the actual archive that is an expanded KOU file
  /// </summary>
  public enum KOFileTypes
  {
    /// <summary>
    /// Invalid is last, so the default value 0 is ZipArchive, not Invalid.
    /// </summary>
    ZipArchive,
    ExpandedForDL,
    ArchiveTempFile,
    Invalid,
    m_3KOSINGLEFILE,
    m_SNAPSHOT,
    m_3KO = ZipArchive
  }
}
