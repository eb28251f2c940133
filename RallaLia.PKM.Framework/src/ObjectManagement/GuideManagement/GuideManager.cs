using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms; // For MessageBox.
using System.Xml.XPath;

using Mvp.Xml.Common.XPath;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Configuration;

using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement;

namespace RallaLia.PKM.Framework.ObjectManagement.GuideManagement
{
    /// <summary>
    /// GuideManager manages the <see cref="Guide"/> objects within a PKM <see cref="IKnowledgeObjectContext"/>.
    /// </summary>
    public class GuideManager : BaseDataManager, IGuideManager, IDisposable
    {
        // ===================
        //  Class Constants
        // ===================
        // ------------------------------------------------
        // MAX_DEFAULT_NAME. The maximum number of defaults
        // for naming a guide.
        // ------------------------------------------------
        private const int MAX_DEFAULT_NAME = 99;
        
        // ==========================================================
        //  Provides a data reference string describing the type
        //  of data being referenced for event handing.
        // ==========================================================
        /// <summary>
        /// Provides a data reference string describing the type
        /// of data reference being handled for event handing.
        /// </summary>
        public const string DataReferenceType = "guide";

        /// Node Config Name
        public const string GUIDE_XML_NAME  = "guides";

        /// <summary>
        /// This is the cutoff for PrepareTransformCollections: any version below 4.0 gets the
        /// stylesheet applied.
        /// </summary>
        private static readonly Version Version4_0 = new Version("4.0");
        private const string GuideTransformStylesheet = "RallaLia.PKM.Framework.Resources.Schemas.Guide.guides.xslt";
        /// <summary>
        /// The schema definition source.
        /// </summary>
        public static readonly string SchemaLocation = "RallaLia.PKM.Framework.Resources.Schemas.Guide.guides.xsd";

        // ===================
        //  Private Fields
        // ===================
        // --------------------------------------------------------
        // m_Guides. Hastable where the Key is
        // the guide ID, and the value is the actual Guide object.
        // --------------------------------------------------------
        private Hashtable m_Guides;

        
        #region Constructor
        // ==========================================================
        //  GuideManager (ctor)
        // ==========================================================
        /// <summary>
        /// Initializes a new instance of the <see cref="GuideManager"/> class.
        /// </summary>
        /// <param name="eventHubKey">A key used to retrieve the correct event hub for this object.</param>
        /// <param name="context">The knowledge object context this manager belongs to.</param>
        public GuideManager(object eventHubKey, IKnowledgeObjectContext context) 
            : base(eventHubKey, context)
        {
            // The loader can replace this table wholesale in SaveLoadedData, so callers must not
            // hold on to a reference from Guides.
            m_Guides = new Hashtable();
        }
        // ==========================================================
        //  GuideManager (ctor)  ( END )
        // ==========================================================
        #endregion Constructor
        



        #region IGuideManager Members
        
        // ==========================================================
        //  AddGuide
        // ==========================================================
        /// <summary>
        /// Adds a guide to this instance of a context.
        /// </summary>
        /// <param name="guide">The guide you want to add to this context.</param>
        /// <returns>
        /// True if the guide was successfully added.
        /// </returns>
        public bool AddGuide(IGuide guide)
        {
            bool success = false;

            // The duplicate check ignores case, so "Guide 1" and "guide 1" cannot both be added. A
            // null guide throws here.
            if (!Contains(guide.ID))
            {
                m_Guides.Add(guide.ID, guide);                
                success = true;
                // The change event is raised only when a context is set. The guide is added either
                // way.
                if (m_KnowledgeObjectContext != null)
                {
                    ContextModified();
                }
            }
            return success;
        }
        // ==========================================================
        //  AddGuide  ( END )
        // ==========================================================

        
        
        // ==========================================================
        //  GuideModified
        // ==========================================================
        /// <summary>
        /// Notifies the context manager that a guide has been modified.
        /// </summary>
        public void GuideModified()
        {
            if (m_KnowledgeObjectContext != null)
            {
                ContextModified();
            }
        }
        // ==========================================================
        //  GuideModified  ( END )
        // ==========================================================

        
        
        // ==========================================================
        //  RemoveGuide
        // ==========================================================
        /// <summary>
        /// Removes the specified guide from this instance of a context.
        /// </summary>
        /// <param name="guide">The guide you want to remove from this context.</param>
        /// <returns>
        /// True if the guide to be removed existed and did so successfully.
        /// </returns>
        public bool RemoveGuide(IGuide guide)
        {
            return RemoveGuide(guide.ID);
        }
        // ==========================================================
        //  RemoveGuide  ( END )
        // ==========================================================
        
        
        
        // ==========================================================
        //  RemoveGuide
        // ==========================================================
        /// <summary>
        /// Removes the specified guide from this instance of a context.
        /// </summary>
        /// <param name="guideID">
        /// The guide ID identifying the guide you want to remove from this context.
        /// </param>
        /// <returns>
        /// True if the guide to be removed existed and did so successfully.
        /// </returns>
        public bool RemoveGuide(string guideID)
        {
            bool success = false;

            // Contains ignores case but Hashtable.Remove does not, so the stored key is looked up
            // case-insensitively before removing.
            if (Contains(guideID))
            {
                string storedKey = guideID;
                foreach (string key in m_Guides.Keys)
                {
                    if (String.Compare(key, guideID, true) == 0)
                    {
                        storedKey = key;
                        break;
                    }
                }
                m_Guides.Remove(storedKey);
                success = true;
                if (m_KnowledgeObjectContext != null)
                {
                    ContextModified();
                }
            }
            return success;
        }
        // ==========================================================
        //  RemoveGuide  ( END )
        // ==========================================================
        
        
        
        // ==========================================================
        //  GetDefaultID
        // ==========================================================
        /// <summary>
        /// Gets the default name for the next guide created in the system.
        /// </summary>
        /// <returns>
        /// A string value representing the default guide name.
        /// </returns>
        public string GetDefaultID()
        {
            string defaultID = string.Empty;
            // Tries "Guide 1" through "Guide 99" and returns the first free one. If all 99 are
            // taken, the result is an empty string.
            for (int i = 0; i < MAX_DEFAULT_NAME; i++)
            {
                string tempID = String.Format("Guide {0}", i + 1);
                if (!Contains(tempID))
                {
                    defaultID = tempID;
                    break;
                }
            }
            return defaultID;
        }
        // ==========================================================
        //  GetDefaultID  ( END )
        // ==========================================================
        
        
        
        // ==========================================================
        //  Contains
        // ==========================================================
        /// <summary>
        /// Determines if the specified guide id exists in the context.
        /// </summary>
        /// <param name="id">The id to search on within the current context.</param>
        /// <returns>
        /// True if the guide ID passed exists within the context.
        /// </returns>
        public bool Contains(string id)
        {
            bool exists = false;
            // This is a linear scan that compares keys case-insensitively, rather than the
            // hashtable's own case-sensitive lookup.
            foreach (string key in m_Guides.Keys)
            {
                if (String.Compare(key, id, true) == 0)
                {
                    exists = true;
                    break;
                }
            }
            return exists;
        }
        // ==========================================================
        //  Contains  ( END )
        // ==========================================================
        
        
        
        // ==========================================================
        //  Guides
        // ==========================================================
        /// <summary>
        /// Returns the guide objects managed by this manager.
        /// </summary>
        public Hashtable Guides
        {
            get { return m_Guides; }
        }
        // ==========================================================
        //  Guides  ( END )
        // ==========================================================
        
        #endregion IGuideManager Members



        #region Public Interface Implementation

        // ==========================================================
        //  Dispose
        // ==========================================================
        /// <summary>
        /// Supports the .NET Garbage Collector and resource releasing mechanism.
        /// </summary>
        public override void Dispose()
        {
            // Guides returns null after disposal, and the other members throw.
            if (m_Guides != null)
            {
                m_Guides.Clear();
                m_Guides = null;
            }

            base.Dispose();
        }
        // ==========================================================
        //  Dispose  ( END )
        // ==========================================================

        #endregion Public Interface Implementation




        #region Non Public Methods and Functions

        // ==========================================================
        // PrepareTransformCollections
        // ==========================================================
        internal static ArrayList PrepareTransformCollections(Version versionToBeLoaded)
        {
            // Stylesheet and schema names are manifest resources of this assembly, so renaming or
            // moving those files breaks loading.
            Assembly  assembly  = Assembly.GetExecutingAssembly();
            ArrayList transform = new ArrayList();

            // Data older than version 4.0 needs to be transformed.
            if (versionToBeLoaded < Version4_0)
            {
                XPathDocument apply1
                    = new XPathDocument(assembly.GetManifestResourceStream(GuideTransformStylesheet));
                transform.Add(apply1);
            }

            return transform;
        }
        // ==========================================================
        //  PrepareTransformCollections ( END )
        // ==========================================================



        #endregion Non Public Methods and Functions



        #region Protected Methods
        
        /// <summary>
        /// Saves the guides data loaded into this guide manager and stores them in a hash table.
        /// </summary>
        /// <param name="sender">The source object.</param>
        /// <param name="dataReferenceLoadedArgs">
        /// The individual parameters that make up this event.
        /// </param>
        protected override void SaveLoadedData(
            object                       sender, 
            DataReferenceLoaded.Arguments dataReferenceLoadedArgs)
        {
            // Events are shared per hub key, so only data for this context and of the "guide" type
            // is accepted.
            if (m_KnowledgeObjectContext == dataReferenceLoadedArgs.ValueObject.Context &&
                dataReferenceLoadedArgs.ValueObject.DataReferenceType == DataReferenceType)
            {
                try
                {
                    // This replaces the table outright; guides added earlier are lost and no
                    // ContextModified event is sent.
                    m_Guides = (Hashtable)dataReferenceLoadedArgs.ValueObject.LoadedData;
                    m_CurrentDataLocation = dataReferenceLoadedArgs.ValueObject.DataReferencePath;
                }
                catch (InvalidCastException icEx)
                {
                    MessageBox.Show("CalloutDataManager.SaveLoadedData: " + icEx.Message);
                }
            }
        }
        

        #endregion Protected Methods

        #region Private Methods

        // ==========================================================
        //  ContextModified
        // ==========================================================
        /// <summary>
        /// Sends an event notification that the context has been modified.
        /// </summary>
        private void ContextModified()
        {                        
            EventHub eventHub = 
                EventHubController.Instance[EventHubKey];
            
            if (eventHub != null)
            {                
                // The values pass true as a modified flag, so listeners treat the context as
                // changed.
                eventHub.Events[typeof(ContextModified)].Invoke(
                    this, 
                    new ContextModified.Arguments(
                    new ContextModified.Arguments.Values(m_KnowledgeObjectContext, 
                    true)));
            }
        }
        // ==========================================================
        //  ContextModified  ( END )
        // ==========================================================


        // ==========================================================
        //  CurrentDataLocationChangedHandler
        // ==========================================================
        /// <summary>
        /// Handles updating the current data location.
        /// </summary>
        /// <param name="sender">The source object.</param>
        /// <param name="currentDataLocationChangedArgs">
        /// The individual parameters that make up this event.
        /// </param>
        protected override void CurrentDataLocationChangedHandler(
            object                              sender, 
            CurrentDataLocationChanged.Arguments currentDataLocationChangedArgs)
        {
            // Only update if the context and data reference type are for this manager.
            if (m_KnowledgeObjectContext == currentDataLocationChangedArgs.ValueObject.Context &&
                currentDataLocationChangedArgs.ValueObject.DataReferenceType == DataReferenceType)
            {
                m_CurrentDataLocation = 
                    currentDataLocationChangedArgs.ValueObject.CurrentDataLocation;
            }
        }
        // ==========================================================
        //  CurrentDataLocationChangedHandler  ( END )
        // ==========================================================


        #endregion Private Methods
    }
}
