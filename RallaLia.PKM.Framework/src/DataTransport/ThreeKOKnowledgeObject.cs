using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using Mvp.Xml.Common.XPath;
using Mvp.Xml.Common;

using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.N3DServices;
using RallaLia.Extensibility.N3DServices;

namespace RallaLia.PKM.Framework.DataTransport
{    
    /// <summary>
    /// Defines a representation of the Knowledge Object.
    /// </summary>
    public class ThreeKOKnowledgeObject : KnowledgeObject
    {
        #region Constants
        /// <summary>
        /// Phong-style lighting defaults passed to CreateVPCMaterial by ApplyDefaultMaterial;
        /// changing them alters every voxel cube that receives the default material.
        /// </summary>
        private const double DefaultAmbient = 0.1;
        private const double DefaultDiffuse = 0.9;
        private const double DefaultSpecular = 0.4;
        private const double DefaultHighlightSize = 50;
        #endregion

        #region Public fields
        /// <summary>
        /// Exposed as a static readonly string rather than a const, so other assemblies read the
        /// current value at run time instead of baking it in at compile time.
        /// </summary>
        public static readonly string CurrentDataVersion = "8.0";
        #endregion

        
        #region Nested types
        /// <summary>
        /// Defines a configuration, i.e. the combination of a name, a description and a visibility context (or flow).
        /// </summary>
        public class KnowledgeObjectConfiguration
        {
            /// <summary>
            /// Creates an instance of the configuration.
            /// </summary>
            /// <param name="id">The id of the configuration.</param>
            /// <param name="name">The configuration's name.</param>
            /// <param name="description">The configuration's description.</param>
            /// <param name="dateLastModified">The last time the configuration was modified</param>
            public KnowledgeObjectConfiguration(Guid id , string name, string description, DateTime dateLastModified)
            {              
                // The configuration is immutable after construction; all four values are fixed
                // here and only exposed through getters.
                m_ID = id;
                m_ConfigurationDateLastModified = dateLastModified;
                m_ConfigurationDescription = description;
                m_ConfigurationName = name;
            }
            /// <summary>
            /// The configuration identifier.
            /// </summary>
            public Guid ID
            {
                get { return m_ID; }
            }
            /// <summary>
            /// The name of the configuration.
            /// </summary>
            public string Name
            {
                get { return m_ConfigurationName; }
            }
            /// <summary>
            /// The description of the configuration.
            /// </summary>
            public string Description
            {
                get { return m_ConfigurationDescription; }
            }
            /// <summary>
            /// The modification date of the configuration
            /// </summary>
            public DateTime DateLastModified
            {
                get { return m_ConfigurationDateLastModified; }
            }
            
            private Guid m_ID;
            private string m_ConfigurationName = string.Empty;
            private string m_ConfigurationDescription = string.Empty;
            private DateTime m_ConfigurationDateLastModified;
        }
        /// <summary>
        /// Defines a comparer object for comparing <c>KnowledgeObjectConfiguration</c> objects, 
        /// based on their modification dates/times.
        /// </summary>        
        public class ConfigurationModifiedDateTimeComparer : IComparer
        {
            /// <summary>
            /// Performs a comparison of the configuration modification dates/times of two 
            /// <c>KnowledgeObjectConfiguration</c> objects and returns a value indicating whether one is 
            /// less than, equal to, or greater than the other.
            /// </summary>
            /// <param name="lhs">The <c>KnowledgeObjectConfiguration</c> object.</param>
            /// <param name="rhs">The other <c>KnowledgeObjectConfiguration</c> object.</param>
            /// <returns>
            /// Value Condition 
            /// Less than zero <c>lhs</c> is earlier than <c>rhs</c>.
            /// Zero <c>lhs</c> equals <c>rhs</c>.
            /// Greater than zero <c>lhs</c> is later than <c>rhs</c>.
            /// </returns>
            public int Compare(object lhs, object rhs)
            {
                // Both operands must be non-null KnowledgeObjectConfiguration instances; the
                // checks run before the casts so a wrong type fails with a clear message instead
                // of an InvalidCastException.
                Precondition.Check(lhs != null, "Configuration Comparer: LHS cannot be null.");
                Precondition.Check(lhs is KnowledgeObjectConfiguration, "Configuration Comparer: wrong LHS type.");
                Precondition.Check(rhs != null, "Configuration Comparer: RHS cannot be null.");
                Precondition.Check(rhs is KnowledgeObjectConfiguration, "Configuration Comparer: wrong RHS type.");

                // Orders by DateLastModified only, so two configurations with the same timestamp
                // compare as equal regardless of name or id.
                return ((KnowledgeObjectConfiguration)lhs).DateLastModified.CompareTo(((KnowledgeObjectConfiguration)rhs).DateLastModified);
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Builds the part collection and loads the configuration list immediately, so a missing or
        /// unreadable configuration list fails the constructor rather than a later read.
        /// </summary>
        public ThreeKOKnowledgeObject(FileFinder fileFinder, string knowledgeObjectFilePath, Object eventHubKey)
            : base (knowledgeObjectFilePath, eventHubKey)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            // The path must be neither null nor empty; a null or empty path is rejected here.
            Precondition.Check(knowledgeObjectFilePath != null && knowledgeObjectFilePath != string.Empty, 
                                "ThreeKOKnowledgeObject: knowledgeObjectFilePath is not valid.");

            m_AvailableParts = new HierarchyNodeCollection();
            m_FileFinder = fileFinder;

            // The field initializer already creates a Hashtable; RefreshConfigurationCache
            // replaces it again, so this instance never survives the constructor.
            m_KnowledgeObjectConfigurations = new Hashtable();
            // Must run after m_FileFinder is assigned, because the refresh reads the configuration
            // list through it.
            RefreshConfigurationCache();
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Removes each given part from the available parts; the collection itself must not be
        /// null, and an empty collection changes nothing.
        /// </summary>
        public void DeleteParts(ICollection<IHierarchyPartNode> partsToBeDeleted)
        {
            Precondition.Check(partsToBeDeleted != null, "ThreeKOKnowledgeObject.DeleteParts: parts collection cannot be null.");

            foreach (IHierarchyPartNode part in partsToBeDeleted)
            {
                m_AvailableParts.Remove(part);
            }
        }

        /// <summary>
        /// Adds every part in the collection; adding a part that is already present fails the
        /// invariant, and parts added earlier in the same loop stay added.
        /// </summary>
        public void AddParts(IHierarchyNodeCollection partsToBeAdded)
        {
            Precondition.Check(partsToBeAdded != null, "ThreeKOKnowledgeObject.AddParts: parts collection cannot be null.");

            // Each value is cast to HierarchyPartNode, so a collection holding any other node type
            // throws during enumeration.
            foreach (HierarchyPartNode part in partsToBeAdded.Values)
			{
				Invariant.Check(!m_AvailableParts.Contains(part), "The part is already in the Knowledge Object.");
				m_AvailableParts.Add(part);
			}
        }

        /// <summary>
        /// Replaces whatever material the cube had with a new default material built from the
        /// lighting constants above; vpc must not be null.
        /// </summary>
        public static void ApplyDefaultMaterial(IVPixelCube vpc)
        {
            vpc.Material = N3DFactory.PrimitivesFactory.CreateVPCMaterial(DefaultAmbient, DefaultDiffuse, DefaultSpecular, DefaultHighlightSize);
        }
        /// <summary>
        /// The configurations in the ThreeK KO.
        /// </summary>
        public Hashtable KnowledgeObjectConfigurations
        {
            // Every read reloads the configuration list from disk and returns a new Hashtable, so
            // a reference kept from an earlier read does not see later changes.
            get 
            { 
                RefreshConfigurationCache();
                return m_KnowledgeObjectConfigurations; 
            }
        }
        #endregion

        
        #region Private methods
        /// <summary>
        /// Refreshes the cache of configurations in the ThreeK KO.
        /// </summary>
        private void RefreshConfigurationCache()
        {           
            // Starts from an empty table each time, so configurations removed from the file also
            // disappear from the cache.
            m_KnowledgeObjectConfigurations = new Hashtable();
            XPathDocument document;

            // Retrieve the configurations data document.
            using (Stream asset = m_FileFinder.GetStream(KOFiles.ConfigurationList))
            {
                document = ConfigurationsListDataLoader.GetConfigurationListDataXPathDocument(asset);
            }

            // A null document leaves the cache empty instead of failing.
            if (document != null)
            {                
                // Create a name table/cache to hold the unique strings of the XML document.
                NameTable nameTable = new NameTable();

                // Create a namespace manager based on the namespace of the configuration list xml.
                XmlNamespaceManager nameSpaceManager = new XmlNamespaceManager(nameTable);
                // The XPath below uses the configurationsList prefix, so it must be bound to the
                // namespace URI here or the query cannot resolve the prefix.
                nameSpaceManager.AddNamespace(ConfigurationListNamespacePrefix, ConfigurationListNamespaceURI);

                // Selects configuration elements under the configurations element directly below
                // the document root; XPathCache keeps the compiled expression between calls.
                XPathNodeIterator configurationsNodes = 
                    Mvp.Xml.Common.XPath.XPathCache.Select("child::configurationsList:configurations/configurationsList:configuration", document.CreateNavigator(), nameSpaceManager);

                while (configurationsNodes.MoveNext())
                {
                    DateTime modified;

                    // A missing or unparsable modified attribute gives the configuration the
                    // current time instead of dropping it, so such entries sort as most recent.
                    try
                    {
                        modified = DateTime.Parse(configurationsNodes.Current.GetAttribute(m_XmlAttributeModified, ""));
                    }
                    catch (FormatException)
                    {
                        modified = DateTime.Now; //If an error has occured while parsing the string, provide a the configuration with a current modification timestamp
                    }
                    catch (ArgumentNullException)
                    {
                        modified = DateTime.Now; //If an error has occured while parsing the string, provide a the configuration with a current modification timestamp
                    }
                    
                    // The id attribute must be a valid Guid; a missing or malformed id throws and
                    // aborts the whole refresh.
                    KnowledgeObjectConfiguration configuration = new KnowledgeObjectConfiguration(new Guid(configurationsNodes.Current.GetAttribute(m_XmlAttributeID, "")), 
                                                                                                    configurationsNodes.Current.GetAttribute(m_XmlAttributeName, ""), 
                                                                                                    configurationsNodes.Current.GetAttribute(m_XmlAttributeDescription, ""),
                                                                                                    modified);

                    // Keyed by id; two configurations with the same id make Hashtable.Add throw.
                    m_KnowledgeObjectConfigurations.Add(configuration.ID, configuration);
                }
            }
        }
        #endregion

        #region Private fields
        private Hashtable m_KnowledgeObjectConfigurations = new Hashtable();
        private FileFinder m_FileFinder;

        private const string m_ConfigurationListXmlName = "configurationsList.xml";
        private const string m_XmlElementSeparator = "/";                  
        private const string m_XmlPrefixSeparator = ":";
        public const string ConfigurationListNamespacePrefix = "configurationsList";
        public const string ConfigurationListNamespaceURI = "urn:rallalia:pkm:configurationsList";
        private const string m_XmlTagConfigurations = "configurations";
        private const string m_XmlTagConfiguration = "configuration";
        private const string m_XmlAttributeID = "id";
        private const string m_XmlAttributeName = "name";
        private const string m_XmlAttributeDescription = "description";
        private const string m_XmlAttributeModified = "modified";
        public const string XPATH_DESCENDANT_STRING = "descendant::" + ConfigurationListNamespacePrefix + ":";
        public const string XPATH_CHILD_STRING = "child::" + ConfigurationListNamespacePrefix + ":";
        #endregion
    }

    /// <summary>
    /// Encapsulates a collection of voxel cubes.
    /// </summary>
    public class VpcCollection : IEnumerable
    {
        /// <summary>
        /// Adds a voxel cube to the collection.
        /// </summary>
        /// <param name="vpc"></param>
        public void Add(IVPixelCube vpc)
        {
            // Keyed by the cube's own Id; adding a second cube with an existing Id throws
            // ArgumentException.
            m_VPCs.Add(vpc.Id, vpc);
        }

        /// <summary>
        /// Adds a voxel cube and specifies a new id for it, to the collection.
        /// Warning removes the assumption that VPCs are unique
        /// </summary>
        /// <param name="id">The unique id to add the vpc as.</param>
        /// <param name="vpc">The voxel cube to be added.</param>
        public void Add(string id, IVPixelCube vpc)
        {
            // Overwrites the cube's Id before adding, so the object itself keeps the new id even
            // if the add fails on a duplicate key.
            vpc.Id = id;
            this.Add(vpc);
        }

        /// <summary>
        /// Removes a voxel cube from the collection, given an id.
        /// </summary>
        /// <param name="id">The id of the VPC to be removed.</param>
        public void Remove(string id)
        {
            // Removing an id that is not present does nothing.
            m_VPCs.Remove(id);
        }

        /// <summary>
        /// Removes all voxel cubes from the collection...
        /// </summary>
        public void Clear()
        {
            m_VPCs.Clear();
        }

        /// <summary>
        /// Checks if a voxel cube, given its id, is in the collection.
        /// </summary>
        /// <param name="id">The id of the VPC to check for.</param>
        /// <returns>True if found.</returns>
        public bool Contains(string id)
        {
            return m_VPCs.ContainsKey(id);
        }
        
        /// <summary>
        /// Gets a voxel cube, given its id, from the collection.
        /// </summary>
        /// <param name="id">The id of the requested voxel cube.</param>
        /// <returns>The voxel cube or null, if not found.</returns>
        public IVPixelCube Get(string id)
        {
            IVPixelCube vpc;
            // Leaves vpc null when the id is missing, so callers get null instead of an exception.
            m_VPCs.TryGetValue(id, out vpc);
            return vpc;
        }

        /// <summary>
        /// The collection of <c>IVPixelCube</c> objects, wrapped by this object.
        /// </summary>
        private Dictionary<string, IVPixelCube> m_VPCs = new Dictionary<string, IVPixelCube>();

        #region IEnumerable implementation

        /// <summary>
        /// Used to get a generic iteration through the collection of <see cref="RallaLia.Extensibility.N3D.IVPixelCube"/> objects.
        /// </summary>
        /// <returns>An enumerator.</returns>
        public IEnumerator GetEnumerator()
        {
            // Enumerates the cubes only, not their ids; changing the collection while enumerating
            // invalidates the enumerator.
            return m_VPCs.Values.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// The number of vpcs currently in the collection.
        /// </summary>
        public int Count
        {
            get { return m_VPCs.Count; }
        }
    }
}
