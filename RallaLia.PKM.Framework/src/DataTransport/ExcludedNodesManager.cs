/*
 * Keeps a map from node id to an exclusion type and a display name, fills it from XML and writes
 * it back to XML in the same shape. Load clears the map and reads every "Node" element in the
 * excludedNodes namespace, taking the id, type and name attributes with no namespace. Save builds
 * a document whose root holds a metadata element with the current data version, followed by one
 * Node element per entry written with those same attribute names, so a saved stream can be loaded
 * again. Dispose clears the map and sets it to null, after which the lookups fail their invariant
 * checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.DataTransport
{
  public class ExcludedNodesManager : IExcludedNodesManager
  {
    #region Serialization constants definitions

    /// <summary>
    /// Element and attribute names shared by Load and PrepareDocument; changing one changes both
    /// the read and the write format.
    /// </summary>
    private static readonly string ExcludedNodesRoot = "ExcludedNodes";
    private static readonly string NodeElement = "Node";
    private static readonly string IdAttribute = "id";
    private static readonly string TypeAttribute = "type";
    private static readonly string NameAttribute = "name";

    private static readonly string NamespacePrefix = "excludedNodes";
    private static readonly string NamespaceUri = "urn:rallalia:pkm:excludedNodes";
    private static readonly string SchemaLocation = "RallaLia.PKM.Framework.Resources.Schemas.ExcludedNodes.excludedNodes.xsd";
    private static readonly string MetadataElement = "metadata";
    private static readonly string VersionAttribute = "version";

    #endregion


    #region Private nested classes

    /// <summary>
    /// Immutable pair stored as the map's value; the constructor rejects a null name, but a
    /// default-constructed value still has a null Name.
    /// </summary>
    protected struct ExcludedNodeData
    {
      #region Properties

      public ExcludedNodeType Type
      {
        get { return m_Type; }
      }

      public string Name
      {
        get { return m_Name; }
      }

      #endregion

      #region Construction

      public ExcludedNodeData( ExcludedNodeType type, string name )
      {
        Precondition.ArgumentNotNull( name, "name" );
        this.m_Type = type;
        this.m_Name = name;
      }

      #endregion


      #region Dynamic data members
      private readonly ExcludedNodeType m_Type;
      private readonly string m_Name;
      #endregion

    };

    #endregion


    #region Construction

    #endregion


    #region IExcludedNodesManager Members

    /// <summary>
    /// The ids come straight from the dictionary's key collection, so they are only valid until the
    /// map is cleared or disposed.
    /// </summary>
    public IEnumerable<string> ExcludedNodesIds
    {
      get
      {
        Invariant.ObjectNotNull( m_ExcludedNodes, "m_ExcludedNodes" );
        return m_ExcludedNodes.Keys;
      }
    }


    #endregion


    #region IDisposable Members

    /// <summary>
    /// Can be called more than once, because the null check skips the clear after the first call.
    /// </summary>
    public void Dispose()
    {
      if( this.m_ExcludedNodes != null )
      {
        m_ExcludedNodes.Clear();
        m_ExcludedNodes = null;
      }
    }

    #endregion

    #region IExcludedNodesManager Members

    public bool IsNodeExcluded( string nodeId )
    {
      Precondition.ArgumentNotNull( nodeId, "nodeId" );
      Precondition.ArgumentNotEmpty( nodeId, "nodeId" );

      Invariant.ObjectNotNull( m_ExcludedNodes, "m_ExcludedNodes" );
      return m_ExcludedNodes.ContainsKey( nodeId );
    }


    /// <summary>
    /// Callers should test IsNodeExcluded first, because an unknown id fails the precondition
    /// rather than returning a default type.
    /// </summary>
    public ExcludedNodeType GetExcludedNodeType( string nodeId )
    {
      Precondition.ArgumentNotNull( nodeId, "nodeId" );
      Precondition.ArgumentNotEmpty( nodeId, "nodeId" );

      Invariant.ObjectNotNull( m_ExcludedNodes, "m_ExcludedNodes" );
      Precondition.Argument( m_ExcludedNodes.ContainsKey( nodeId ),
        "Node ID does not exist" );

      return m_ExcludedNodes[nodeId].Type;
    }


    public string GetExcludedNodeName( string nodeId )
    {
      Precondition.ArgumentNotNull( nodeId, "nodeId" );
      Precondition.ArgumentNotEmpty( nodeId, "nodeId" );

      Invariant.ObjectNotNull( m_ExcludedNodes, "m_ExcludedNodes" );
      Precondition.Argument( m_ExcludedNodes.ContainsKey( nodeId ),
        "Node ID does not exist" );

      return m_ExcludedNodes[nodeId].Name;
    }


    public virtual void Load( Stream inputStream )
    {
      Precondition.ArgumentNotNull( inputStream, "inputStream" );

      // Maps the enum names as strings to their values, so only the type attribute values "Hidden"
      // and "Selectable" are recognised while reading.
      IDictionary<string, ExcludedNodeType> typeMap =
        new Dictionary<string, ExcludedNodeType>();
      typeMap.Add( ExcludedNodeType.Hidden.ToString(), ExcludedNodeType.Hidden );
      typeMap.Add( ExcludedNodeType.Selectable.ToString(), ExcludedNodeType.Selectable );

      // Old entries are dropped before reading, so a load replaces the set rather than merging
      // into it.
      m_ExcludedNodes.Clear();
      try
      {
        using( XmlReader reader = XmlReader.Create( inputStream ) )
        {
          // Skips everything up to the first Node element in the namespace; a stream with no such
          // element leaves the map empty.
          if( ( reader != null ) && ( reader.ReadToDescendant( ExcludedNodesManager.NodeElement,
            ExcludedNodesManager.NamespaceUri ) ) )
          {
            do
            {
              // Dictionary.Add throws ArgumentException when the same id appears twice, and the
              // type lookup throws KeyNotFoundException for an unknown type name; neither is an
              // XmlException, so neither is caught below.
              m_ExcludedNodes.Add( reader.GetAttribute( ExcludedNodesManager.IdAttribute, string.Empty ),
                new ExcludedNodesManager.ExcludedNodeData( typeMap[reader.GetAttribute( ExcludedNodesManager.TypeAttribute, string.Empty )],
                  reader.GetAttribute( ExcludedNodesManager.NameAttribute, string.Empty ) ) );

            } while( reader.ReadToNextSibling( ExcludedNodesManager.NodeElement,
              ExcludedNodesManager.NamespaceUri ) );
          }
        }
      }
      catch( XmlException )
      {
        // Malformed XML discards any nodes already read, leaving an empty set rather than a
        // partial one.
        m_ExcludedNodes.Clear();
      }
    }


    public virtual void Save( Stream outputStream )
    {
      Precondition.ArgumentNotNull( outputStream, "outputStream" );

      XmlDocument savedDocument = this.PrepareDocument();
      // The document element is serialized as an XmlElement, which writes the root with its
      // metadata and Node children to the stream.
      XmlSerializer savedDocumentSerializer = new XmlSerializer( typeof( XmlElement ) );

      Invariant.ObjectNotNull( savedDocument, "savedDocument" );
      Invariant.ObjectNotNull( savedDocument.DocumentElement, "savedDocument.DocumentElement" );
      savedDocumentSerializer.Serialize( outputStream, savedDocument.DocumentElement );
    }

    #endregion

    /// <summary>
    /// Lets derived classes swap the whole map; a null value is rejected so the other members can
    /// keep relying on a live dictionary.
    /// </summary>
    protected IDictionary<string, ExcludedNodeData> NodesCollection
    {
      get
      {
        return m_ExcludedNodes;
      }
      set
      {
        Precondition.ArgumentNotNull( value, "NodesCollection.value" );
        m_ExcludedNodes = value;
      }
    }

    #region Private methods

    /// <summary>
    /// Reads the excludedNodes schema embedded as a resource in this assembly, passing no
    /// validation callback.
    /// </summary>
    private static XmlSchema GetDefaultSchema()
    {
      Stream xsdStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(
        ExcludedNodesManager.SchemaLocation );

      Invariant.ObjectNotNull( xsdStream, "xsdStream" );
      return XmlSchema.Read( xsdStream, null );
    }


    private static XmlElement CreateMetadataNode( XmlDocument document )
    {
      Precondition.ArgumentNotNull( document, "document" );

      XmlElement newNode = document.CreateElement( ExcludedNodesManager.NamespacePrefix,
        ExcludedNodesManager.MetadataElement, ExcludedNodesManager.NamespaceUri );

      // Records ThreeKOKnowledgeObject.CurrentDataVersion so the saved file carries the version it
      // was written with.
      newNode.SetAttribute( VersionAttribute, ThreeKOKnowledgeObject.CurrentDataVersion );

      return newNode;
    }


    private XmlDocument PrepareDocument()
    {
      XmlDocument savedDocument = new XmlDocument();

      XmlElement root = savedDocument.CreateElement( ExcludedNodesManager.NamespacePrefix,
        ExcludedNodesManager.ExcludedNodesRoot, ExcludedNodesManager.NamespaceUri );

      root.AppendChild( ExcludedNodesManager.CreateMetadataNode( savedDocument ) );

      XmlElement node;

      // Node elements follow the dictionary's enumeration order; each attribute is set with no
      // namespace, which matches the GetAttribute calls in Load.
      foreach( KeyValuePair<string, ExcludedNodesManager.ExcludedNodeData> item in m_ExcludedNodes )
      {
        node = savedDocument.CreateElement( ExcludedNodesManager.NamespacePrefix,
          ExcludedNodesManager.NodeElement, ExcludedNodesManager.NamespaceUri );

        node.SetAttribute( ExcludedNodesManager.IdAttribute, item.Key );
        node.SetAttribute( ExcludedNodesManager.TypeAttribute, item.Value.Type.ToString() );
        node.SetAttribute( ExcludedNodesManager.NameAttribute, item.Value.Name );
        root.AppendChild( node );
      }

      savedDocument.AppendChild( root );

      return savedDocument;
    }

    #endregion

    #region Dynamic data members
    private IDictionary<string, ExcludedNodeData> m_ExcludedNodes = new Dictionary<string, ExcludedNodeData>();
    #endregion

  }
}
