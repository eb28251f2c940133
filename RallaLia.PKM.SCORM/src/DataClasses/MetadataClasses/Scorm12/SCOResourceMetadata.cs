/*
 * Root of the metadata document, serialized as a lom element in the namespace given by XmlRoot.
 * General, LifeCycle, MetaMetadata, Technical and Rights start as new objects and their setters
 * require non-null values, so each is always written. Classification starts null, has no check and
 * is left out until assigned. SchemaLocation adds a fixed xsi:schemaLocation attribute, and
 * deriving from BaseResourceMetadata lets this type and the Scorm2004 one sit in the same array.
 */
using System;
using System.Xml.Serialization;
using System.Collections;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.SCORM.DataClasses.MetadataClasses.Scorm12 {
  [XmlRoot(ElementName = "lom", Namespace = "http://www.imsglobal.org/xsd/imsmd_rootv1p2p1")]
  public class SCOResourceMetadata : BaseResourceMetadata {
    private const string SCHEMA_LOCATION = "http://www.imsglobal.org/xsd/imsmd_rootv1p2p1 imsmd_rootv1p2p1.xsd";

    private General m_General = new General();
    private LifeCycle m_LifeCycle = new LifeCycle();
    private Technical m_Technical = new Technical();
    /// <summary>
    /// Items are written as metadatascheme elements inside metametadata; only string is declared as
    /// an item type for serialization.
    /// </summary>
    private ArrayList m_MetaMetadata = new ArrayList();
    private Rights m_Rights = new Rights();
    private Classification m_Classification;

    [XmlElement(ElementName = "general")]
    public General General {
      get { return m_General; }
      set {
        Precondition.Check(!(value == null), "SCORM.DataClasses.SCOResourceMetadata.General: The General data object cannot be null.");
        m_General = value;
      }
    }

    [XmlElement(ElementName = "lifecycle")]
    public LifeCycle LifeCycle {
      get { return m_LifeCycle; }
      set {
        Precondition.Check(!(value == null), "SCORM.DataClasses.SCOResourceMetadata.LifeCycle: The LifeCycle data object cannot be null.");
        m_LifeCycle = value;
      }
    }

    [XmlArray(ElementName = "metametadata"), XmlArrayItem(ElementName = "metadatascheme", Type = typeof(string))]
    public ArrayList MetaMetadata {
      get { return m_MetaMetadata; }
      set {
        Precondition.Check(!(value == null), "SCORM.DataClasses.SCOResourceMetadata.MetaMetadata: The MetaMetadata data object cannot be null.");
        m_MetaMetadata = value;
      }
    }

    [XmlElement(ElementName = "technical")]
    public Technical Technical {
      get { return m_Technical; }
      set { 
        Precondition.Check(!(value == null), "SCORM.DataClasses.SCOResourceMetadata.Technical: The Technical data object cannot be null.");
        m_Technical = value;
      }
    }
    [XmlElement(ElementName = "rights")]
    public Rights Rights {
      get { return m_Rights; }
      set { 
        Precondition.Check(!(value == null), "SCORM.DataClasses.SCOResourceMetadata.Rights: The Rights data object cannot be null.");
        m_Rights = value;
      }
    }

    [XmlElement(ElementName = "classification", IsNullable = false)]
    public Classification Classification {
      get { return m_Classification; }
      set {
        m_Classification = value;
      }
    }

    /// <summary>
    /// The empty setter exists because XmlSerializer only handles public read-write properties; any
    /// value read back is discarded and the constant is always returned.
    /// </summary>
    [XmlAttribute(AttributeName = "schemaLocation", Namespace = "http://www.w3.org/2001/XMLSchema-instance")]
    public string SchemaLocation {
      get { return SCHEMA_LOCATION; }
      set { }
    }
  }
}
