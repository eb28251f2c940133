using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Permissions;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine
{

  /// <summary>
  /// Collection of <see cref="KeyFrameDictionaryMetadata"/> objects.
  /// </summary>
  /// <remarks>
  ///   As the <see cref="AnimationLibrary"/> class has become outdated, we have decided to 
  ///   go to single-animation files, stored in a master tar ball (.anc.) As certain logging 
  ///   functionality is needed to be in place to go to .anc, we have to track meta-data about
  ///   the animations in an individual file. 
  ///   <p/>
  ///   This is a list of <see cref="KeyFrameDictionaryMetadata"/> objects, the collection is serialized 
  ///   and written as meta-data in .anc files.
  ///   <p/>
  ///   <b>This class is for internal PKM use.</b>
  /// </remarks>
  [Serializable]
  internal class KeyFrameDictionaryMetadataCollection : List< KeyFrameDictionaryMetadata >, ISerializable, IDeserializationCallback
  {

    /// <summary>
    /// Serialization key for the version; it must stay identical between writing and reading or
    /// older archives cannot be read back.
    /// </summary>
    private static readonly string MetadataVersionKey = "MetadataVersion";
    private Version m_MetadataVersion;
    #region Public properties

    /// <summary>
    /// Gets the version of metadata this set represents.
    /// </summary>
    public Version MetadataVersion
    {
      get { return m_MetadataVersion; }
    }

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="KeyFrameDictionaryMetadataCollection"/> class.
    /// </summary>
    /// <param name="version">The version of metadata this set represents.</param>
    public KeyFrameDictionaryMetadataCollection(Version version)
    {
      // The version is only stored here and is written out by GetObjectData, so a null version
      // makes serialization throw.
      m_MetadataVersion = version;
    }

    /// <summary>
    /// Gets the metadata array.
    /// </summary>
    /// <returns></returns>
    private KeyFrameDictionaryMetadata[] GetMetadataArray()
    {
      // Each element is copied before it is handed to the serializer, so the serialized array
      // holds copies rather than the list's own items.
      var workingArray = new KeyFrameDictionaryMetadata[Count];
      for (int index = 0; index < Count; index++)
      {
        workingArray[index] = new KeyFrameDictionaryMetadata(this[index]);
      }
      return workingArray;
    }

    #region ISerializable Members

    /// <summary>
    /// Populates a <see cref="T:System.Runtime.Serialization.SerializationInfo"/> with the data needed to serialize the target object.
    /// </summary>
    /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> to populate with data.</param>
    /// <param name="context">The destination (see <see cref="T:System.Runtime.Serialization.StreamingContext"/>) for this serialization.</param>
    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {

      // Store Version into a byte array.
      using (var binaryWriter = new BinaryWriter(new MemoryStream()))
      {
        // The version is written as its string form, so "1.2.3" round-trips through the
        // Version(string) constructor on read.
        binaryWriter.Write(m_MetadataVersion.ToString());
        binaryWriter.Flush();
        // The stream is flushed before ToArray so every written byte is included in the stored
        // value.
        info.AddValue(MetadataVersionKey, ((MemoryStream)binaryWriter.BaseStream).ToArray(), typeof(byte[]));
      }

      // This key must match the one read in OnDeserialization, or the items are lost on load.
      info.AddValue(MetadataSetKey, GetMetadataArray(), typeof(KeyFrameDictionaryMetadata[]));
    }

    #endregion

    #region IDeserializationCallback Members

    private static readonly string MetadataSetKey = "MetadataSet";
    private SerializationInfo m_SerializedInfo;

    /// <summary>
    /// Initializes a new instance of the <see cref="KeyFrameDictionaryMetadataCollection"/> class.
    /// </summary>
    /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> to populate with data.</param>
    /// <param name="context">The destination (see <see cref="T:System.Runtime.Serialization.StreamingContext"/>) for this serialization.</param>
    protected KeyFrameDictionaryMetadataCollection(SerializationInfo info, StreamingContext context)
    {
      // Deserialize the version of the collection first.
      var versionData = info.GetValue(MetadataVersionKey, typeof(byte[])) as byte[];
      // The bytes hold the length-prefixed string written by BinaryWriter.Write(string), so
      // ReadString is the matching call.
      using (var binaryReader = new BinaryReader(new MemoryStream(versionData)))
      {
        m_MetadataVersion = new Version(binaryReader.ReadString());
      }
      // We need the serialization information for OnDeserialization.
      m_SerializedInfo = info;
    }

    /// <summary>
    /// The items are added here rather than in the constructor because the array elements may not
    /// be fully deserialized until the whole object graph is complete.
    /// </summary>
    void IDeserializationCallback.OnDeserialization(Object sender)
    {

      // Fails if this instance was not built by the deserialization constructor, since only that
      // constructor keeps the info.
      Invariant.ObjectNotNull(m_SerializedInfo, "m_SerializedInfo");
      var workingArray = m_SerializedInfo.GetValue(MetadataSetKey, typeof(KeyFrameDictionaryMetadata[])) as KeyFrameDictionaryMetadata[];

      // A missing or wrongly typed value makes the "as" cast yield null, and the loop then throws.
      foreach (var item in workingArray)
      {
        Add(item);
      }

      // Don't need the serialization info anymore, it's already deserialized. It might get rebuilt on
      // a subequents serialization operation.
      m_SerializedInfo = null;
    }

    #endregion

  }



}
