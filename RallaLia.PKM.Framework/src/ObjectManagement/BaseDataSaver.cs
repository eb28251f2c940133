/*
 * Keeps a knowledge object's stored configuration data in step with its current data. It rewrites
 * `data_reference` entries in the active configuration's XML and writes the document back into the
 * knowledge object's zip file. It strips constraint elements by ID. It also upgrades every other
 * configuration's metadata by asking subclasses for per-version transformation details and handing
 * them to `MetadataTranslator`. Progress goes to the status bar through the event hub looked up by
 * the stored key. The constructor requires a non-null key and context, and `Dispose` nulls both,
 * so no other member may run afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.FileManagement;

namespace RallaLia.PKM.Framework.ObjectManagement
{
  public abstract class BaseDataSaver : IDisposable
  {
    #region constants
    private const string DATA_REFERENCE_STRING = "data_reference";

    private const string CONFIGURATION_NAMESPACE_PREFIX = "configuration";
    private const string CONFIGURATION_NAMESPACE_URI = "urn:rallalia:pkm:configuration";

    private const string XPATH_DESCENDANT_STRING = "descendant::configuration:";
    private static readonly string Type = "type";
    private static readonly string Path = "path";
    private static readonly string ZmdExtension = ".zmd";
    private static readonly string ConstraintElementName = "Constraint";
    private static readonly string ConstraintNameAttribute = "name";
    private static readonly string LocalNameMatchString = "//*[local-name()='{0}']";
    #endregion

    #region static stuff
    /// <summary>
    /// Shared by all instances; used to write a configuration document's root element into a
    /// stream.
    /// </summary>
    private static readonly XmlSerializer s_ElementSerializer = new XmlSerializer(typeof(XmlElement));
    #endregion

    #region fields
    protected KnowledgeObjectContext m_KnowledgeObjectContext;
    protected object m_EventHubKey;
    #endregion
    
    #region methods
    public BaseDataSaver(object eventHubKey, KnowledgeObjectContext context)
    {
      Precondition.ArgumentNotNull(eventHubKey, "event hub key");
      Precondition.ArgumentNotNull(context, "context");
      m_KnowledgeObjectContext = context;
      m_EventHubKey = eventHubKey;
    }

    public virtual void Dispose()
    {
      m_EventHubKey = null;
      m_KnowledgeObjectContext = null;
    }
    #region xml transformation stuff
    /// <summary>
    /// Loads the active configuration's document and its path inside the zip, then points every
    /// `data_reference` whose type equals `dataReferenceValue` at `dataLocation`. A missing entry
    /// is appended. The document is written back only when a path changed or a node was added. For
    /// example, an existing path equal to `dataLocation` causes no write, so the version update
    /// below is not saved.
    /// </summary>
    protected void AddDataReference(string dataReferenceValue, string dataLocation)
    {
      XmlDocument configurationDoc = ConfigurationsManager.GetConfigurationData(m_KnowledgeObjectContext.KnowledgeObject.KnowledgeObjectFilePath, new Guid(m_KnowledgeObjectContext.ActiveConfiguration.ID));
      string configurationFilePath = ConfigurationsManager.GetConfigurationFilePath(m_KnowledgeObjectContext.KnowledgeObject.KnowledgeObjectFilePath, new Guid(m_KnowledgeObjectContext.ActiveConfiguration.ID));
      // Matches on the qualified name, so only elements written with the "configuration" prefix
      // are found.
      XmlNodeList dataReferenceNodes = configurationDoc.GetElementsByTagName(CONFIGURATION_NAMESPACE_PREFIX + ":" + DATA_REFERENCE_STRING);
      bool found = false;
      bool mustWrite = false;
      foreach (XmlNode node in dataReferenceNodes)
      {
        // Each `data_reference` element needs both type and path attributes, otherwise this
        // dereference throws.
        if (node.Attributes[Type].Value.Equals(dataReferenceValue))
        {
          found = true;
          if (node.Attributes[Path].Value != dataLocation)
          {
            node.Attributes[Path].Value = dataLocation;
            mustWrite = true;
          }
        }
      }

      // and update the conf version
      configurationDoc.DocumentElement.Attributes["version"].Value = ThreeKOKnowledgeObject.CurrentDataVersion;

      // The element goes in the configuration namespace, but its type and path attributes are
      // unqualified, as the lookups above expect.
      if (!found)
      {
        // make a new data reference node from scratch.  This should only happen for info created prior to CSI 1.8 SP1 and turds.
        XmlNode newNode = configurationDoc.CreateElement(CONFIGURATION_NAMESPACE_PREFIX, DATA_REFERENCE_STRING, CONFIGURATION_NAMESPACE_URI);
        XmlAttribute typeAttribute = configurationDoc.CreateAttribute(string.Empty, Type, string.Empty);
        typeAttribute.Value = dataReferenceValue;
        newNode.Attributes.Append(typeAttribute);
        XmlAttribute pathAttribute = configurationDoc.CreateAttribute(string.Empty, Path, string.Empty);
        pathAttribute.Value = dataLocation;
        newNode.Attributes.Append(pathAttribute);
        configurationDoc.DocumentElement.AppendChild(newNode);
      }

      // write the xml back out 
      if (mustWrite || !found)
      {
        // The final argument is true only when the configuration file inside the zip has the .zmd
        // extension.
        using (MemoryStream memoryStream = new MemoryStream())
        {
          s_ElementSerializer.Serialize(memoryStream, configurationDoc.DocumentElement);

          DataProviderFactory.EditZipFileData(
            m_KnowledgeObjectContext.KnowledgeObject.KnowledgeObjectFilePath,
            configurationFilePath,   // now relative zip path
            memoryStream,
            false,
            System.IO.Path.GetExtension(configurationFilePath).Equals(ZmdExtension));
        }
      }
    }
    /// <summary>
    /// For each constraint, selects all Constraint elements again and removes those whose name
    /// attribute equals the constraint's ID. An empty collection leaves the document unchanged.
    /// </summary>
    protected static void RemoveInvalidConstraintsFromXml(XmlDocument sourceDocument, ICollection<IConstraint> constraintsToRemove)
    {
      Precondition.ArgumentNotNull(sourceDocument, "sourceDocument");
      Precondition.ArgumentNotNull(constraintsToRemove, "constraintsToRemove");
      // The 'true' DTD has the constraint element as two different options: one as part of a rules element
      // and the other standalone.  The code always writes the rules one, so we can cheat with 'descendant' here. If the '3ko' changes,
      // then we'll need to go through the XPATH (which we don't support in .2 anyway) rules to find a match.
      String xPath = String.Format(CultureInfo.CurrentCulture, LocalNameMatchString, ConstraintElementName);

      foreach (IConstraint constraintToRemove in constraintsToRemove)
      {
        XmlNodeList constraintNodes = sourceDocument.DocumentElement.SelectNodes(xPath);
        foreach (XmlNode constraintNode in constraintNodes)
        {
          if (ConstraintNodeMatchesID(constraintNode, constraintToRemove.ID))
            constraintNode.ParentNode.RemoveChild(constraintNode);

        }
      }
    }

    #endregion

    #region build transform stuff
    /// <summary>
    /// Subclasses supply, for a configuration's stored version, the data reference type, schema
    /// locations and transforms used to upgrade it.
    /// </summary>
    protected abstract void GetTransformationInformation(
      Version version,
      out string dataReferenceType,
      out StringCollection schemaLocations,
      out ArrayList transforms);

    /// <summary>
    /// Default that passes no XSL arguments. Subclasses override this when their transforms need
    /// them.
    /// </summary>
    protected virtual void GetTransformationInformation(
  Version version,
  out string dataReferenceType,
  out StringCollection schemaLocations,
  out ArrayList transforms, out ArrayList xslArguments)
    {
      xslArguments = null;
      GetTransformationInformation(version,
        out dataReferenceType,
        out schemaLocations, out transforms);
    }
    /// <summary>
    /// {0} is the configuration name, {1} the data reference type.
    /// </summary>
    protected string UpdatingMessage = "Updating configuration : {0} - {1}";
    #endregion
    /// <summary>
    /// Upgrades every configuration except the active one. Keys must be strings, and values must be
    /// `ConfigurationProperties` or the invariant check fails. Each configuration is upgraded to
    /// `ThreeKOKnowledgeObject.CurrentDataVersion`, with a status message sent before its
    /// translation starts.
    /// </summary>
    public virtual void UpdateMetadataSchemas(
      Hashtable configurations,
      FileFinder fileFinder)
    {
      foreach (string configurationID in configurations.Keys)
      {
        // Compared as strings, so the active configuration is skipped only when its ID text
        // matches the key exactly.
        if (m_KnowledgeObjectContext.ActiveConfiguration.ID != configurationID)
        {
          ConfigurationProperties properties = configurations[configurationID] as ConfigurationProperties;
          Invariant.ObjectNotNull(properties, "config properties");
          Version version = properties.Version;
          string dataReferenceType;
          StringCollection schemaLocations; ArrayList transforms; ArrayList xslArguments;
          GetTransformationInformation(version, out dataReferenceType, out schemaLocations, out transforms, out xslArguments);
          FireUpdateStatusBarEvent(string.Format(UpdatingMessage, properties.Name, dataReferenceType));
          MetadataTranslator.UpdateMetadata(properties, dataReferenceType, schemaLocations,
            transforms, xslArguments, ThreeKOKnowledgeObject.CurrentDataVersion, fileFinder);
        }
      }
    }
    /// <summary>
    /// When no hub is registered under the key, for example after `Dispose`, the message is dropped
    /// without error.
    /// </summary>
    protected void FireUpdateStatusBarEvent(string message)
    {
      EventHub hub = EventHubController.Instance[m_EventHubKey];
      if (hub != null)
      {
        hub.Events[typeof(UpdateStatusBar)].Invoke(this, new UpdateStatusBar.Arguments(
          new UpdateStatusBar.Arguments.Values(message)));
      }
    }
    #endregion
    
    /// <summary>
    /// Returns false for a null node or one without attributes. Otherwise it needs a name attribute
    /// whose value equals the ID exactly, by ordinal, case-sensitive string comparison.
    /// </summary>
    private static bool ConstraintNodeMatchesID(XmlNode node, string constraintID)
    {
      if (node == null || node.Attributes == null || node.Attributes.Count == 0)
        return false;

      XmlAttribute nameAttribute = node.Attributes[ConstraintNameAttribute];

      return nameAttribute != null && nameAttribute.Value == constraintID;
    }

  }
}
