using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;

using System.Windows.Forms; // For MessageBox.
using System.Xml;
using System.Xml.XPath;

using Mvp.Xml.Common.XPath;

using RallaLia.Extensibility.KnowledgeObject;

using RallaLia.PKM.Diagnostics; // For Precondition.
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.N3DServices;


namespace RallaLia.PKM.Framework.ObjectManagement.GuideManagement
{
    /// <summary>
    /// Loads Guide Data from XML Data Source to Guide objects.
    /// </summary>
    public class GuideDataLoader : BaseDataLoader
    {
        // ================
        //  Class Constants
        // ================
        // --------------------------------------
        //  Guide Namespaces
        // --------------------------------------
        private const string GUIDE_NAMESPACE_PREFIX = "guides";
        /// <summary>
        /// The prefix and URI are passed to the base loader. Every XPath below depends on this
        /// prefix being bound to this URI.
        /// </summary>
        private const string GUIDE_NAMESPACE_URI    = "urn:rallalia:pkm:guides";
        
        // --------------------------------------
        //  Specific Guide XPath key-stone strings
        // --------------------------------------
        private const string XPATH_DESCENDANT_STRING = "descendant::" + GUIDE_NAMESPACE_PREFIX + ":";
        private const string XPATH_CHILD_STRING      = "child::"      + GUIDE_NAMESPACE_PREFIX + ":";

        // --------------------------------------
        //  Guide Xml Tags
        // --------------------------------------
        private const string XML_TAG_GUIDES = "Guides";
        private const string XML_TAG_GUIDE  = "Guide";

        // -------------------------------------
        //  Guide Data attribute names.
        // -------------------------------------
        private const string XML_ATTRIBUTE_ID = "ID";
        private const string XML_ATTRIBUTE_TARGET_X = "TargetX";
        private const string XML_ATTRIBUTE_TARGET_Y = "TargetY";
        private const string XML_ATTRIBUTE_TARGET_Z = "TargetZ";

        private const string DirectionXAttribute = "DirectionX";
        private const string DirectionYAttribute = "DirectionY";
        private const string DirectionZAttribute = "DirectionZ";

        
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="GuideDataLoader"/> class.
        /// </summary>
        /// <param name="tag">A key used to retrieve 
        /// the correct event hub for this object.</param>
        /// <param name="context">The knowledge object context this loader belongs to.</param>
        public GuideDataLoader(object                   tag, 
                               IKnowledgeObjectContext context) 
            : base(tag, context, 
            GUIDE_NAMESPACE_PREFIX, GUIDE_NAMESPACE_URI)
        {
        }

        #endregion Constructor
        

        #region Public Overridden Methods
        
        // ==========================================================
        //  LoadData
        // ==========================================================
        /// <summary>
        /// Loads Guide data from the data document and stores it into a hash table.
        /// The hashtable is stored and shared through the Hashtable object via the
        /// <see cref="DataReferenceLoaded"/> data object.
        /// </summary>
        /// <param name="metadataStream">
        /// The stream containing the guide data that can be transformed as an XPathDocument.
        /// </param>
        /// <param name="configuration">
        /// The configuration to used to configure this guide data.
        /// </param>
        /// <param name="configurationProperties">The configuration properties.</param>
        /// <param name="dataReferencePath">
        /// The data reference when retrieved from the context, that loaded this guide data.
        /// </param>
        public void LoadData(Stream                      metadataStream, 
                             KnowledgeObjectConfiguration configuration,
                             ConfigurationProperties     configurationProperties,
                             string                      dataReferencePath) 
        {
            // The configuration is checked and stored, but the guide data itself does not depend
            // on it.
            Precondition.ArgumentNotNull(metadataStream,           "metadataStream");
            Precondition.ArgumentNotNull(configuration,            "configuration");
            Precondition.ArgumentNotNull(configurationProperties,  "configurationProperties");

            // The stored configuration is available to the base loader.
            m_CurrentConfiguration = configuration;
            
            // Documents older than 4.0 are first run through the guide stylesheet (see
            // PrepareTransformCollections) and then validated against the embedded guide schema.
            StringCollection schemaLocations = new StringCollection();
            schemaLocations.Add(GuideManager.SchemaLocation);
            XPathDocument documentToBeLoaded = 
                MetadataTranslator.RetrieveReadOnlyMetadata(
                    metadataStream, 
                    GuideManager.DataReferenceType, 
                    configurationProperties.Version, 
                    null, 
                    schemaLocations,
                    GuideManager.PrepareTransformCollections(configurationProperties.Version),
                    null);

            // If translation yields no document, no DataReferenceLoaded event is raised and the
            // manager keeps its current guides.
            if (documentToBeLoaded != null)
            {
                LoadData(documentToBeLoaded, dataReferencePath);                
            }
        }
        // ==========================================================
        //  LoadData  ( END )
        // ==========================================================

        #endregion Public Overridden Methods


        #region Private Mehtods

        // ==========================================================
        //  LoadData
        // ==========================================================
        /// <summary>
        /// Loads Guide data from the data document and stores it into a hash table.
        /// The hashtable is stored and shared through the Hashtable object via the
        /// <see cref="DataReferenceLoaded"/> data object.
        /// </summary>
        /// <param name="guideDataDocument">
        /// The XPathDocument containing the guise data to extract from.
        /// </param>
        /// <param name="dataReferencePath">
        /// The data reference when retrieved from the context, that loaded this guide data.
        /// </param>
        private void LoadData(XPathDocument  guideDataDocument, string dataReferencePath)
        {
            // The table is published even when extraction stopped early, so a partial or empty set
            // of guides can still replace the manager's guides.
            Hashtable guideDataCollection = ExtractGuideData(guideDataDocument);
            // When no hub is registered under this key, the extracted guides are dropped silently.
            EventHub  eventHub            = EventHubController.Instance[EventHubKey];
            if (eventHub != null)
            {
                DataReferenceLoaded.Arguments.Values loadedValues 
                    = new DataReferenceLoaded.Arguments.Values(
                        GuideManager.DataReferenceType,
                        guideDataCollection,
                        dataReferencePath,
                        m_KnowledgeObjectContext);
                
                DataReferenceLoaded.Arguments loadedArgs 
                    = new DataReferenceLoaded.Arguments(loadedValues);

                // GuideManager.SaveLoadedData picks this event up only when both the context and
                // the "guide" type match.
                eventHub.Events[typeof(DataReferenceLoaded)].Invoke(this, loadedArgs);
            }
        }
        // ==========================================================
        //  LoadData  ( END )
        // ==========================================================       



        // ==========================================================
        //  ExtractGuideData
        // ==========================================================
        /// <summary>
        /// Extracts guide data from the data document and stores it into a hash table.
        /// </summary>
        /// <param name="guideDataDocument">
        /// The XPathDocument containing the guise data to extract from.
        /// </param>
        /// <returns>
        /// A HashTable containing guide objects keyed by their ID attribute.
        /// </returns>
        private Hashtable ExtractGuideData(XPathDocument guideDataDocument)
        {
            Precondition.Check((guideDataDocument != null), 
                "GuideDataLoader.ExtractGuideData: guide data document is null.");

            Hashtable processedGuideData = new Hashtable();

            try
            {
                XPathNavigator  documentNavigator = guideDataDocument.CreateNavigator();
                // The path matches only Guide elements that are direct children of a top-level
                // Guides element, both in the guide namespace.
                XPathNodeIterator iterator = XPathCache.Select(
                    XPATH_CHILD_STRING + XML_TAG_GUIDES + "/" +
                    GUIDE_NAMESPACE_PREFIX + ":" + XML_TAG_GUIDE, 
                    documentNavigator, NamespaceManager);

                while (iterator.MoveNext())
                {
                    // A Guide element without an ID attribute gets the ID "" (GetAttribute returns
                    // an empty string). A second such element counts as a duplicate.
                    string guideID = iterator.Current.GetAttribute(XML_ATTRIBUTE_ID, String.Empty);

                    // If it is not a dublicate, but a guide, we store the data.
                    if (!processedGuideData.Contains(guideID))
                    {
                        // Duplicate IDs keep the first occurrence. The match here is
                        // case-sensitive, but GuideManager.Contains ignores case.
                        Guide guide = new Guide(
                            guideID,
                            Convert.ToDouble(
                                iterator.Current.GetAttribute(
                                    XML_ATTRIBUTE_TARGET_X, String.Empty), CultureInfo.InvariantCulture),
                            Convert.ToDouble(
                                iterator.Current.GetAttribute(
                                    XML_ATTRIBUTE_TARGET_Y, String.Empty), CultureInfo.InvariantCulture),
                            Convert.ToDouble(
                                iterator.Current.GetAttribute(
                                    XML_ATTRIBUTE_TARGET_Z, String.Empty), CultureInfo.InvariantCulture),
                            N3DFactory.PrimitivesFactory.CreatePoint3D(
                              Convert.ToDouble(
                                iterator.Current.GetAttribute(
                                    DirectionXAttribute, String.Empty), CultureInfo.InvariantCulture),
                            Convert.ToDouble(
                                iterator.Current.GetAttribute(
                                    DirectionYAttribute, String.Empty), CultureInfo.InvariantCulture),
                            Convert.ToDouble(
                                iterator.Current.GetAttribute(
                                    DirectionZAttribute, String.Empty), CultureInfo.InvariantCulture)));

                        // The Guide constructor still checks the ID for the axis names, but the
                        // vector read from the direction attributes always overrides that.
                        processedGuideData.Add(guideID, guide);
                    }
                }
            }
            catch (NullReferenceException nullRef)
            {
                // Can safely ignore and just report it.
                MessageBox.Show("GuideDataLoader.LoadData: " + 
                    nullRef.Message,
                    Application.ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            catch (XmlException xmlEx)
            {
                // Can safely ignore and just report it.
                MessageBox.Show("GuideDataLoader.LoadData: " + 
                    xmlEx.Message,
                    Application.ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            catch (ArgumentException argEx)
            {
                // Can safely ignore and just report it.
                MessageBox.Show("GuideDataLoader.LoadData: " + 
                    argEx.Message,
                    Application.ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }

            // Guides read before a caught exception remain in the returned table.
            return processedGuideData;
        }
        // ==========================================================
        //  ExtractGuideData  ( END )
        // ==========================================================

        #endregion Private Mehtods
    }
}
