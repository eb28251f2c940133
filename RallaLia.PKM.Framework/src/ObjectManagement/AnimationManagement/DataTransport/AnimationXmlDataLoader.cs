/*
 * Loads animation data from XML into key frame dictionaries, one per animationData element. Each
 * stream is parsed, then upgraded by XSLT stylesheets and checked against the schema through
 * MetadataTranslator; if any of that throws, an empty animations document is used instead.
 * GetAnimationFromXML reads one animation's metadata, and PopulateKeyFramesFromXML calls
 * ReadKeyFrame for each keyFrameData element in document order, passing the previous frame so
 * missing transforms and identical node states can come from it. Instance fields hold the loaded
 * version, the world-transform mode, a per-node cache, the current animation name and collected
 * audio warnings across frames and animations. The warnings reach KeyFramesLoaded subscribers
 * after GetKeyFrameDictionaries finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;

using Mvp.Xml.Common.XPath;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.Extensibility.KnowledgeObject.Clipping;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events;
using RallaLia.PKM.Framework.ObjectManagement.ClippingManagement;
using RallaLia.PKM.Framework.ObjectManagement.FlowManagement;
using RallaLia.PKM.Framework.ObjectManagement.GraphicDrawingManagement;
using RallaLia.PKM.Framework.ObjectManagement.GraphicIndicatorManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.Resources.Strings;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.Framework.XML;
using RallaLia.PKM.N3DServices;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using ICamera = RallaLia.Extensibility.KnowledgeObject.Camera.ICamera;

namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.DataTransport
{
    /// <summary>
    /// Content loader for the animations extension.
    /// </summary>
    public class AnimationXmlDataLoader : BaseDataLoader
    {
        #region KeyFramesLoadedDelegate

        /// <summary>
        /// This Delegate is provided to indicate that the key frames have been loaded.
        /// </summary>
        /// <param name="audioWarnings">Dictionary containing animation name and keyframe timestamp as the key, the audio path as value. </param>
        public delegate void KeyFramesLoadedDelegate(System.Collections.Generic.Dictionary<string, string> audioWarnings);

        #endregion

        #region Fields

        /// <summary>
        /// 4.0 Version number that represents PKM 4.0
        /// </summary>
        public static readonly Version Version4_0 = new Version("4.0");

        #region XML Tags and Attributes

        /// <summary>
        /// Element and attribute names used in XPath queries below. Element names are joined to a
        /// namespace prefix in child:: paths, while attributes are always read with an empty
        /// namespace URI through GetAttribute, which returns an empty string when the attribute is
        /// absent.
        /// </summary>
        private static readonly string XML_TAG_ANIMATIONS = "animations";
        private static readonly string XML_TAG_ANIMATION_DATA = "animationData";
        private static readonly string XML_TAG_METADATA = "metadata";
        private static readonly string XML_TAG_DESCRIPTION = "description";
        private static readonly string XML_TAG_KEYFRAMES = "keyFrames";
        private static readonly string XML_TAG_KEYFRAME_DATA = "keyFrameData";
        private static readonly string XML_TAG_COMMANDS = "commands";
        private static readonly string XML_TAG_SET_CAMERA_PROPERTIES = "setCameraProperties";
        private static readonly string XML_TAG_PROPERTIES = "properties";
        private static readonly string XML_TAG_TARGET = "target";
        private static readonly string XML_TAG_SET_NODE_TRANSFORM = "setNodeTransform";
        private static readonly string XML_TAG_TRANSFORMATION = "transformation";
        private static readonly string XML_TAG_VECTOR4 = "Vector4";
        private static readonly string XML_TAG_SET_NODE_HIGHLIGHT = "setNodeHighlight";
        private static readonly string XML_TAG_MATERIALS = "materials";
        private static readonly string XML_TAG_HIGHLIGHT_SIZE = "highlightSize";
        private static readonly string XML_TAG_DIFFUSE = "diffuse";
        private static readonly string XML_TAG_SPECULAR = "specular";
        private static readonly string XML_TAG_AMBIENT = "ambient";
        private static readonly string XML_TAG_SELECTED_NODES = "selectedNodes";
        private static readonly string XML_TAG_NODE = "node";
        private static readonly string XML_TAG_HIDE_NODE = "hideNode";
        private static readonly string XML_TAG_CALLOUT_TEXT = "calloutText";
        /// <summary>
        /// The same "name" attribute identifies both Constraint elements in ReadKeyFrame and
        /// AnimatedConstraint elements in LoadAnimatedConstraints.
        /// </summary>
        private static readonly string ConstraintName = "name";
        private static readonly string ConstraintActiveStatus = "active";
        private static readonly string XML_TAG_SHOW_GRAPHIC_INDICATOR = "showGraphicIndicator";
        private static readonly string XML_TAG_CLIPPING_DATA = "clippingData";
        private static readonly string XML_TAG_CLIPPING_SET = "clippingSet";
        private static readonly string XML_TAG_CLIP = "clip";
        /// <summary>
        /// relativeTransform holds a node's matrix rows relative to its snap-to node. The
        /// transformation element holds world matrix rows and is read when relative rows are absent
        /// or when IsWorldTransformNeeded says so.
        /// </summary>
        private static readonly string XmlTagRelativeTransform = "relativeTransform";
        private static readonly string XML_ATTRIBUTE_CONTEXT_STATE = "knowledgeObjectContextState";
        private static readonly string XML_ATTRIBUTE_TIME = "time";
        private static readonly string XML_ATTRIBUTE_ANIMATION_NAME = "name";
        private static readonly string XML_ATTRIBUTE_ANIMATION_ID = "id";
        private static readonly string XML_ATTRIBUTE_AUDIO_PATH = "audio";
        private static readonly string OrderAttributeName = "order";
        private static readonly string XML_ATTRIBUTE_METADATA_VERSION = "version";
        private static readonly string XML_ATTRIBUTE_CAMERA_ID = "cameraID";
        private static readonly string XML_ATTRIBUTE_LONGITUDE = "longitude";
        private static readonly string XML_ATTRIBUTE_LATITUDE = "latitude";
        private static readonly string XML_ATTRIBUTE_ZOOM = "zoom";
        private static readonly string XML_ATTRIBUTE_ROTATION = "rotation";
        private static readonly string XML_ATTRIBUTE_X = "x";
        private static readonly string XML_ATTRIBUTE_Y = "y";
        private static readonly string XML_ATTRIBUTE_Z = "z";
        private static readonly string XML_ATTRIBUTE_W = "w";
        private static readonly string XML_ATTRIBUTE_DVALUE = "dValue";
        private static readonly string XML_ATTRIBUTE_NODE_ID = "hierarchyNodeId";
        private static readonly string XML_ATTRIBUTE_VALUE = "value";
        private static readonly string NAMESPACE_URI = string.Empty;
        /// <summary>
        /// These local-name() searches use the descendant axis, so they match elements at any depth
        /// below the navigator whatever their prefix, unlike the prefixed child:: paths built from
        /// XPathChildFormat.
        /// </summary>
        private static readonly string ShowCalloutSearchString = "descendant::*[local-name()='showCallout']";
        private static readonly string GraphicDrawingSearchString = "descendant::*[local-name()='GraphicDrawing']";
        private static readonly string XML_ATTRIBUTE_POTENTIALLY_AFFECTED = "potentiallyAffected";
        private const string AttributeAuthor = "author";

        #endregion

        /// <summary>
        /// Stamped onto the Version property of every KeyFrameDictionary built in
        /// GetAnimationFromXML, whatever version the file itself declares.
        /// </summary>
        private static readonly int METADATA_VERSION = 0;
        private static readonly string ANIMATION_XML_NAME = XML_TAG_ANIMATIONS;
        /// <summary>
        /// Represents the manifest resource name of the animation schema.
        /// </summary>
        public static readonly string SchemaLocation = @"RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Resources.Schemas.Animation.xsd";
        /// <summary>
        /// XPATH_CHILD_STRING has the animationData prefix fixed. XPathChildFormat takes the prefix
        /// as {0}, so ReadKeyFrame can honour the prefix its caller passes:
        /// string.Format(XPathChildFormat, "animationData") + "commands" gives
        /// "child::animationData:commands".
        /// </summary>
        private static readonly string XPATH_CHILD_STRING = "child::animationData:";
        private static readonly string XPathChildFormat = "child::{0}:";

        /// <summary>
        /// The namespace prefix for the animation extension -  This must match the namespace in the Animation.xml
        /// </summary>
		private static readonly string ANIMATION_NAMESPACE_PREFIX = "animationData";

        /// <summary>
        /// The uri for the animation extension namespace -this must match the namespace in the Animation.xml
        /// </summary>
        private static readonly string ANIMATION_NAMESPACE_URI = "urn:rallalia:pkm:extension:animation";

        /// <summary>
        /// Optional boolean on setNodeHighlight. When present it decides selection directly; when
        /// absent the four material values must be present and are compared with the standard
        /// highlight material.
        /// </summary>
        private static readonly string XmlAttributeIsSet = "isSet";

        /// <summary>
        /// Files at or below 1.1 get the 1.1 stylesheet in PrepareTransformCollections (strictly
        /// below), and their locked parts have world transforms rebuilt from the home location in
        /// SetNodeTransforms (at or below).
        /// </summary>
        private static readonly Version Version1_1 = new Version("1.1");

        /// <summary>
        /// Manifest resource names of the upgrade stylesheets. PrepareTransformCollections adds the
        /// 1.1 sheet before the 4.0 sheet, so an old file passes through both in that order.
        /// </summary>
        private static readonly string TransformStylesheet1_1 = @"RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Resources.Schemas.Animation.xslt";
        private static readonly string TransformStylesheet4_0 = @"RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Resources.Schemas.Animation4_0.xslt";
        /// <summary>
        /// A well-formed document whose only element is an empty animations root in the animation
        /// namespace. LoadAnimationXml returns it when loading fails, so callers find zero
        /// animationData elements rather than an exception.
        /// </summary>
        private static readonly string EmptyAnimationString = "<?xml version=\"1.0\"?><" + ANIMATION_NAMESPACE_PREFIX + ":" + XML_TAG_ANIMATIONS + " xmlns:" + ANIMATION_NAMESPACE_PREFIX + "=\"" + ANIMATION_NAMESPACE_URI + "\" />";
        private static readonly Version ThreeZeroStaticVersionNumber = new Version("3.0");
        /// <summary>
        /// Constraint, AnimatedConstraint and LockedAssembly elements are matched anywhere under
        /// the keyFrameData element, not only under commands.
        /// </summary>
        private static readonly string ConstraintSearchString = "descendant::*[local-name()='Constraint']";
        private static readonly string AnimatedConstraintSearchString = "descendant::*[local-name()='AnimatedConstraint']";
        /// <summary>
        /// Read by LoadAnimatedConstraints as a number of milliseconds, so "1500" becomes a
        /// TimeSpan of 1.5 seconds.
        /// </summary>
        private static readonly string AnimatedConstraintTimeAttribute = "currentTime";
        private static readonly string LockedAssemblySearchString = "descendant::*[local-name()='LockedAssembly']";
        private static readonly string LockedAssemblyIdAttribute = "id";
        /// <summary>
        /// Takes a local name as {0}: string.Format(ChildSearchString, "clip") gives
        /// "child::*[local-name()='clip']", which matches direct children in any namespace.
        /// </summary>
        private static readonly string ChildSearchString = "child::*[local-name()='{0}']";

        #region Line Drawing name

        /// <summary>
        /// Attribute on keyFrameData. An absent or empty value leaves the frame's line drawing
        /// detail level null; "0.5" becomes 0.5f.
        /// </summary>
        private static readonly string LineDrawingName = "lineDrawingDetails";

        #endregion  

        /// <summary>
        /// Backing field for KeyFramesLoaded. The event accessors replace it with compare-exchange
        /// loops, and OnKeyFramesLoaded invokes it.
        /// </summary>
        private KeyFramesLoadedDelegate ds;

        /// <summary>
        /// Represents the version that the data that has been loaded is
        /// </summary>
        protected Version m_CurrentLoadedVersion;

        /// <summary>
        /// Caches IsWorldTransformNeeded answers per part node, filled lazily. Only Dispose clears
        /// it, so an answer computed for the first frame is reused for every later frame and
        /// animation this loader reads.
        /// </summary>
        private IDictionary<IHierarchyPartNode, bool> m_NeedWorldTransform = new Dictionary<IHierarchyPartNode, bool>();
        /// <summary>
        /// Keys are an animation name plus a formatted key frame time, values are the audio paths
        /// as written in the file. Dictionary.Add throws if the same formatted key is produced
        /// twice.
        /// </summary>
        private Dictionary<string, string> m_AudioWarnings = new Dictionary<string, string>();
        /// <summary>
        /// Used to build audio warning keys. GetAnimationFromXML sets it from the metadata before
        /// any frame of that animation is read.
        /// </summary>
        private string m_CurrentAnimationName = string.Empty;
        private bool m_DisplayAudioWarnings;
        /// <summary>
        /// Set to true the first time a setNodeTransform element has no relativeTransform rows.
        /// Nothing in this class sets it back to false, so every later node, frame and animation
        /// read by this loader uses world transforms.
        /// </summary>
        protected bool m_IsAllWorldTransform;
        #endregion //Fields

        #region Constructor

        /// <summary>
        /// AnimationXmlDataLoader constructor.
        /// </summary>
        /// <param name="eventHubKey">An event hub key.</param>
        /// <param name="context">The document context.</param>
        public AnimationXmlDataLoader(
            object eventHubKey,
            IKnowledgeObjectContext context
            ) : base(
                eventHubKey,
                context,
                ANIMATION_NAMESPACE_PREFIX,
                ANIMATION_NAMESPACE_URI)
        { }

        #endregion //Constructor

        #region Events

        /// <summary>
        /// Event that's raised when the key frames are fully loaded.
        /// </summary>
        public event KeyFramesLoadedDelegate KeyFramesLoaded
        {
            // Retries until CompareExchange finds ds unchanged since it was read, so two threads
            // subscribing at once cannot overwrite each other's combined delegate.
            add
            {
                KeyFramesLoadedDelegate initialValue;
                KeyFramesLoadedDelegate computedValue;
                do
                {
                    initialValue = ds;
                    computedValue = (KeyFramesLoadedDelegate)System.Delegate.Combine(initialValue, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref ds, computedValue, initialValue) != initialValue);
            }
            // Same retry loop as add. Delegate.Remove returns the list unchanged when the handler
            // is not in it.
            remove
            {
                KeyFramesLoadedDelegate initialValue;
                KeyFramesLoadedDelegate computedValue;
                do
                {
                    initialValue = ds;
                    computedValue = (KeyFramesLoadedDelegate)System.Delegate.Remove(initialValue, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref ds, computedValue, initialValue) != initialValue);
            }
        }

        #endregion //Events

        #region Public Properties

        /// <summary>
        /// Gets or sets a bool that indicates whether the audio warning
        /// message box should be shown after the animation is loaded.
        /// </summary>
        public bool DisplayAudioWarnings
        {
            get { return m_DisplayAudioWarnings; }
            set 
            {
                // Returning early when the value is unchanged keeps ShowAudioWarnings from being
                // subscribed twice, which would show the message box twice after each load.
                if (value == m_DisplayAudioWarnings)
                {
                    return;
                }

                if (value)
                {
                    KeyFramesLoaded += new KeyFramesLoadedDelegate(ShowAudioWarnings);
                }
                else
                {
                    // Removing a newly created delegate works because delegate equality compares
                    // the target method, and ShowAudioWarnings is static.
                    KeyFramesLoaded -= new KeyFramesLoadedDelegate(ShowAudioWarnings);
                }

                m_DisplayAudioWarnings = value;
            }
        }

        #region Specialized properities. 

        internal XmlDocument AnimationXML
        {
            get
            {
                // Returns null unless a context, knowledge object and active configuration all
                // exist. Otherwise it resolves where the animation data lives for the active
                // configuration and reads that reference through MetadataTranslator.
                if (this.m_KnowledgeObjectContext != null && this.m_KnowledgeObjectContext.KnowledgeObject != null && this.m_KnowledgeObjectContext.ActiveConfiguration != null)
                {
                    DataReferenceProperties properties = RetrieveDataProperties();
                    // new Guid throws FormatException when the configuration ID is not a GUID
                    // string.
                    string animationFilePath = ConfigurationsManager.GetDataReferencePath(m_KnowledgeObjectContext.KnowledgeObject.KnowledgeObjectFilePath, new Guid(m_KnowledgeObjectContext.ActiveConfiguration.ID), properties);

                    return MetadataTranslator.ReadDataReference(m_KnowledgeObjectContext.KnowledgeObject.KnowledgeObjectFilePath, animationFilePath, properties);
                }

                return null;
            }
        }
        #endregion

        #endregion //Public Properities

        #region Public Methods

        /// <summary>
        /// Static helper that lists animations without upgrade or schema checks. It uses its own
        /// namespace manager rather than the instance one, and fails the precondition when an
        /// animationData element has no metadata.
        /// </summary>
        internal static IDictionary<string, string> GetAnimationNamesAndIds(Stream animationStream)
        {
            Precondition.ArgumentNotNull(animationStream, "animationStream");

            Dictionary<string, string> animations = new Dictionary<string, string>();

            XmlReaderSettings readerSettings = new XmlReaderSettings();
            // DTDs are ignored and no resolver is set, so parsing never fetches external
            // resources.
            readerSettings.DtdProcessing = DtdProcessing.Ignore;
            readerSettings.XmlResolver = null;
            XPathDocument animationXmlDoc = new XPathDocument(XmlReader.Create(animationStream, readerSettings));

            NameTable nameTable = new NameTable();
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(nameTable);
            namespaceManager.AddNamespace(ANIMATION_NAMESPACE_PREFIX, ANIMATION_NAMESPACE_URI);

            // Evaluated from the document root:
            // "child::animationData:animations/animationData:animationData".
            string animationsPath = XPATH_CHILD_STRING +     XML_TAG_ANIMATIONS + @"/"
                                                           + ANIMATION_NAMESPACE_PREFIX + @":" + XML_TAG_ANIMATION_DATA;

            XPathNodeIterator animationIter = XPathCache.Select(animationsPath, animationXmlDoc.CreateNavigator(), namespaceManager);
            while (animationIter.MoveNext())
            {
                XPathNodeIterator metadataIterator = XPathCache.Select(XPATH_CHILD_STRING + XML_TAG_METADATA, animationIter.Current, namespaceManager);
                bool found = metadataIterator.MoveNext();
                Precondition.Check(found, "animationData.metadata is missing.");
                XPathNavigator metadataNavigator = metadataIterator.Current;

                // Keyed by id with the name as value. Dictionary.Add throws on a repeated id, and
                // a missing id attribute yields an empty-string key.
                animations.Add(metadataNavigator.GetAttribute(XML_ATTRIBUTE_ANIMATION_ID, string.Empty),
                               metadataNavigator.GetAttribute(XML_ATTRIBUTE_ANIMATION_NAME, string.Empty));
            }
            return animations;
        }

        /// <summary>
        /// Reads a key frame data from the XPathNavigator, create a key
        /// frame out of it and provided all the parameters.
        /// </summary>
        /// <param name="keyFrameData">The key frame data extracted using XPath.</param>
        /// <param name="nodes">The currently loaded nodes.</param>
        /// <param name="previousKeyFrame">The previous key frame.</param>
        /// <param name="keyFrames">The KeyFrameDictionary containing all the key frames in the animation.</param>
        /// <param name="namespacePrefix">The namespace prefix for the animation extension -  This must match the namespace in the Animation.xml</param>
        /// <param name="namespaceUri">The uri for the animation extension namespace -this must match the namespace in the Animation.xml</param>
        /// <param name="metaDataVersion">Represents the version that the data that has been loaded is</param>
        /// <returns>A IKeyFrame object.</returns>
        public IKeyFrame ReadKeyFrame(XPathNavigator keyFrameData,
                                     IHierarchyNodeCollection nodes,
                                     IKeyFrame previousKeyFrame,
                                     IKeyFrameDictionary keyFrames,
                                     string namespacePrefix,
                                     string namespaceUri,
                                     Version metaDataVersion)
        {
            // The loader's own version is saved and metaDataVersion installed for the duration of
            // this call, because the selection rule and SetNodeTransforms read
            // m_CurrentLoadedVersion. It is restored just before returning; an exception part way
            // through leaves metaDataVersion in place.
            Version tempCurrentVersion = (m_CurrentLoadedVersion != null) ? m_CurrentLoadedVersion.Clone() as Version : null;
            //init args
            m_CurrentLoadedVersion = metaDataVersion;
            string time_str = keyFrameData.GetAttribute(XML_ATTRIBUTE_TIME, string.Empty);
            // TimeSpan.Parse needs a value such as "00:01:02.5". A missing time attribute gives an
            // empty string, which throws FormatException.
            TimeSpan time = System.TimeSpan.Parse(time_str);
            string audio_str = keyFrameData.GetAttribute(XML_ATTRIBUTE_AUDIO_PATH, string.Empty);
            // When the frame names an audio file, it is resolved to a local path. An empty result
            // means the file could not be found, and the frame then keeps an empty audio path.
            if (!string.IsNullOrEmpty(audio_str))
            {
                Invariant.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");
                string origPath = audio_str;
                audio_str = AnimationXmlDataLoader.GetAudioLocalPath(audio_str, m_KnowledgeObjectContext.KnowledgeObject, m_KnowledgeObjectContext.EventHubKey);
                bool audioFound = !String.IsNullOrEmpty(audio_str);
                if (!audioFound)
                {                    
                    // For animation "Intro" at 1 minute 2.5 seconds, TimeSpanToString supplies
                    // minutes 1, seconds 2 and tenths 5 to the time format. The original path from
                    // the file is stored as the warning value.
                    string lookupString = string.Format(StringsResources.AnimationAndKeyFrameFormat, m_CurrentAnimationName, TimeSpanToString(time));
                    m_AudioWarnings.Add(lookupString, origPath);                    
                }
            }

            // Only constraints that the context's ConstraintManager knows by name are recorded;
            // unknown names are skipped. A missing active attribute records false, and the same
            // name twice throws on Dictionary.Add.
            XPathNodeIterator constraintsInfo = XPathCache.Select(ConstraintSearchString, keyFrameData);
            Dictionary<string, bool> constrainsInfoDictionary = new Dictionary<string, bool>();
            while (constraintsInfo.MoveNext())
            {
                string constraintID = constraintsInfo.Current.GetAttribute(ConstraintName, string.Empty);
                Invariant.Check(!constraintID.Equals(string.Empty), "constraint name is empty.");

                if (m_KnowledgeObjectContext.ConstraintManager.GetConstraintByID(constraintID) == null)
                {
                    continue;
                }

                string isActive = constraintsInfo.Current.GetAttribute(ConstraintActiveStatus, string.Empty);
                if (!isActive.Equals(string.Empty))
                {
                    // XmlConvert.ToBoolean accepts "true", "false", "1" and "0" and throws on
                    // anything else.
                    constrainsInfoDictionary.Add(constraintID, XmlConvert.ToBoolean(isActive));
                }
                else
                {
                    constrainsInfoDictionary.Add(constraintID, false);
                }
            }
            //actual keyframe
            KeyFrame keyFrame = new KeyFrame(m_KnowledgeObjectContext, EventHubKey, true, audio_str, constrainsInfoDictionary);
            // The attribute is required: GetAttribute returns an empty string when it is absent,
            // and Convert.ToInt16 throws FormatException on that. The number is then cast to the
            // flags enum.
            int contextState = System.Convert.ToInt16(keyFrameData.GetAttribute(XML_ATTRIBUTE_CONTEXT_STATE, string.Empty));

            keyFrame.CurrentState = (KnowledgeObjectContextState)contextState;
            // Registers the caller's prefix on the shared NamespaceManager the first time it is
            // seen, so every prefixed path below resolves.
            if (!NamespaceManager.HasNamespace(namespacePrefix))
            {
                NamespaceManager.AddNamespace(namespacePrefix, namespaceUri);
            }
            // Starts node states, drawings and camera properties empty so they reflect only this
            // keyFrameData element.
            keyFrame.NodeStates.Clear();
            keyFrame.GraphicDrawingsInZorder.Clear();
            ((CameraPropertiesDictionary)keyFrame.CameraProperties).Clear();

            // Load all nodes so that we can set them all to visible before reading in all of their transforms
            foreach (IHierarchyNode node in nodes.Values)
            {
                // Every collected node starts visible. Only hideNode commands below turn parts
                // invisible, so any node the file does not mention stays visible in this frame.
                NodeStateDictionary.NodeState currentNodeState = new NodeStateDictionary.NodeState(node.ID);
                currentNodeState.HierarchyNode = node;
                currentNodeState.Visible = true;
                keyFrame.NodeStates.Add(currentNodeState.ID, currentNodeState);
            }

            keyFrame.Time = time;
            //camera data
            XPathNodeIterator setCamaraPropertiesIter = XPathCache.Select(
                string.Format(XPathChildFormat, namespacePrefix) + XML_TAG_COMMANDS + @"/" + namespacePrefix + @":" + XML_TAG_SET_CAMERA_PROPERTIES, keyFrameData, NamespaceManager);
            // Only the first setCameraProperties entry per camera ID is kept, and only while the
            // active viewport has a camera. Both the properties and target children are required;
            // if either is missing, nothing is recorded for that ID.
            while (setCamaraPropertiesIter.MoveNext())
            {
                string cameraID = setCamaraPropertiesIter.Current.GetAttribute(XML_ATTRIBUTE_CAMERA_ID, string.Empty);
                ICamera camera = m_KnowledgeObjectContext.ActiveViewport.ActiveCamera;
                CameraViewProperties cp = new CameraViewProperties();
                if (!keyFrame.CameraProperties.Contains(cameraID) && camera != null)
                {
                    XPathNodeIterator propertiesIter = XPathCache.Select(string.Format(XPathChildFormat, namespacePrefix) + XML_TAG_PROPERTIES, setCamaraPropertiesIter.Current, NamespaceManager);
                    if (propertiesIter.MoveNext())
                    {
                        XPathNodeIterator targetIter = XPathCache.Select(string.Format(XPathChildFormat, namespacePrefix) + XML_TAG_TARGET, propertiesIter.Current, NamespaceManager);
                        if (targetIter.MoveNext())
                        {
                            cp.longitude = Convert.ToDouble(propertiesIter.Current.GetAttribute(XML_ATTRIBUTE_LONGITUDE, string.Empty));
                            cp.latitude = Convert.ToDouble(propertiesIter.Current.GetAttribute(XML_ATTRIBUTE_LATITUDE, string.Empty));
                            cp.zoom = Convert.ToDouble(propertiesIter.Current.GetAttribute(XML_ATTRIBUTE_ZOOM, string.Empty));
                            cp.rotation = Convert.ToDouble(propertiesIter.Current.GetAttribute(XML_ATTRIBUTE_ROTATION, string.Empty));
                            cp.target = N3DFactory.PrimitivesFactory.CreatePoint3D(
                                Convert.ToDouble(targetIter.Current.GetAttribute(XML_ATTRIBUTE_X, string.Empty)),
                                Convert.ToDouble(targetIter.Current.GetAttribute(XML_ATTRIBUTE_Y, string.Empty)),
                                Convert.ToDouble(targetIter.Current.GetAttribute(XML_ATTRIBUTE_Z, string.Empty)));
                            keyFrame.CameraProperties.Add(cameraID, cp);
                        }
                    }
                }
            }

            //highlight
            XPathNodeIterator setNodeHighlightIter = XPathCache.Select(
                string.Format(XPathChildFormat, namespacePrefix) + XML_TAG_COMMANDS + @"/" + namespacePrefix + @":" + XML_TAG_SET_NODE_HIGHLIGHT, keyFrameData, NamespaceManager);
            while (setNodeHighlightIter.MoveNext())
            {
                string nodeID = setNodeHighlightIter.Current.GetAttribute(XML_ATTRIBUTE_NODE_ID, string.Empty);
                IVPCMaterial material = N3DFactory.PrimitivesFactory.CreateVPCMaterial();
                // Commands whose node ID is not among the collected nodes are skipped; this relies
                // on the node state lookup returning null for unknown IDs.
                if (keyFrame.NodeStates[nodeID] != null)
                {
                    bool isSet = false;
                    string xmlAttributeIsSetValue = setNodeHighlightIter.Current.GetAttribute(XmlAttributeIsSet, string.Empty);
                    if (!xmlAttributeIsSetValue.Equals(string.Empty))
                    {
                        isSet = XmlConvert.ToBoolean(xmlAttributeIsSetValue);
                    }
                    else
                    {
                        // Without isSet, all four material children must exist. Their values fill
                        // a new material, and the node counts as highlighted only if that material
                        // equals BaseVoxelObject.HighlightMaterial.
                        XPathNodeIterator materialsIter = XPathCache.Select(
                            string.Format(XPathChildFormat, namespacePrefix) + XML_TAG_MATERIALS, setNodeHighlightIter.Current, NamespaceManager);
                        bool found = materialsIter.MoveNext();
                        Precondition.Check(found, "keyFrameData.commands.setNodeHighlight.materials is missing.");
                        XPathNodeIterator conIter = XPathCache.Select(
                            string.Format(XPathChildFormat, namespacePrefix) + XML_TAG_HIGHLIGHT_SIZE, materialsIter.Current, NamespaceManager);
                        found = conIter.MoveNext();
                        Precondition.Check(found, "keyFrameData.commands.setNodeHighlight.materials.highlightSize is missing.");
                        material.HighlightSize = Convert.ToDouble(conIter.Current.GetAttribute(XML_ATTRIBUTE_VALUE, string.Empty));
                        conIter = XPathCache.Select(
                            string.Format(XPathChildFormat, namespacePrefix) + XML_TAG_DIFFUSE, materialsIter.Current, NamespaceManager);
                        found = conIter.MoveNext();
                        Precondition.Check(found, "keyFrameData.commands.setNodeHighlight.materials.diffuse is missing.");
                        material.Diffuse = Convert.ToDouble(conIter.Current.GetAttribute(XML_ATTRIBUTE_VALUE, string.Empty));
                        conIter = XPathCache.Select(
                            string.Format(XPathChildFormat, namespacePrefix) + XML_TAG_SPECULAR, materialsIter.Current, NamespaceManager);
                        found = conIter.MoveNext();
                        Precondition.Check(found, "keyFrameData.commands.setNodeHighlight.materials.specular is missing.");
                        material.Specular = Convert.ToDouble(conIter.Current.GetAttribute(XML_ATTRIBUTE_VALUE, string.Empty));
                        conIter = XPathCache.Select(
                            string.Format(XPathChildFormat, namespacePrefix) + XML_TAG_AMBIENT, materialsIter.Current, NamespaceManager);
                        found = conIter.MoveNext();
                        Precondition.Check(found, "keyFrameData.commands.setNodeHighlight.materials.ambient is missing.");
                        material.Ambient = Convert.ToDouble(conIter.Current.GetAttribute(XML_ATTRIBUTE_VALUE, string.Empty));

                        isSet = (material).Equals(BaseVoxelObject.HighlightMaterial);
                    }
                    IHierarchyNode theNode = keyFrame.NodeStates[nodeID].HierarchyNode;
                    // Highlighting selects part nodes only; a highlighted branch node is ignored.
                    if (isSet && IsPart(theNode) && !keyFrame.SelectedHierarchyParts.Contains(nodeID))
                    {
                        keyFrame.SelectedHierarchyParts.Add(theNode);
                    }
                }
            }
            //selected node
            
            if (m_CurrentLoadedVersion >= Version4_0 || (keyFrame.CurrentState & KnowledgeObjectContextState.UsesOrganizerNodes) == KnowledgeObjectContextState.UsesOrganizerNodes)
            {
                XPathNodeIterator selectedNodeIter = XPathCache.Select(
                string.Format(XPathChildFormat, namespacePrefix) + XML_TAG_COMMANDS + @"/" + namespacePrefix + @":" + XML_TAG_SELECTED_NODES + @"/" + namespacePrefix + @":" + XML_TAG_NODE, keyFrameData, NamespaceManager);
                while (selectedNodeIter.MoveNext())
                {
                    string nodeID = selectedNodeIter.Current.GetAttribute(XML_ATTRIBUTE_NODE_ID, string.Empty);
                    if (keyFrame.NodeStates[nodeID] != null)
                    {
                        if (!keyFrame.SelectedHierarchyParts.Contains(nodeID))
                        {
                            IHierarchyNode theNode = keyFrame.NodeStates[nodeID].HierarchyNode;
                            keyFrame.SelectedHierarchyParts.Add(theNode);
                        }
                    }
                }
            }

            //hide node
            XPathNodeIterator hideNodeIter = XPathCache.Select(
                string.Format(XPathChildFormat, namespacePrefix) + XML_TAG_COMMANDS + @"/" + namespacePrefix + @":" + XML_TAG_HIDE_NODE, keyFrameData, NamespaceManager);
            // Only part nodes can be hidden; hideNode on a branch node leaves it visible.
            while (hideNodeIter.MoveNext())
            {
                string nodeID = hideNodeIter.Current.GetAttribute(XML_ATTRIBUTE_NODE_ID, string.Empty);
                if (keyFrame.NodeStates[nodeID] != null && IsPart(keyFrame.NodeStates[nodeID].HierarchyNode))
                {
                    keyFrame.NodeStates[nodeID].Visible = false;
                }
            }

            // Data Drawings
            XPathNodeIterator graphicDrawingKeyFrameRoots = XPathCache.Select(GraphicDrawingSearchString, keyFrameData);
            // Document order of GraphicDrawing elements becomes the drawing z-order. Drawings that
            // deserialize to null, or that the list already contains, are skipped.
            while (graphicDrawingKeyFrameRoots.MoveNext())
            {
                IGraphicDrawing dataDrawing = GraphicDrawingManagement.Serializer.Deserialize(graphicDrawingKeyFrameRoots.Current, m_KnowledgeObjectContext);

                if (dataDrawing != null && !keyFrame.GraphicDrawingsInZorder.Contains(dataDrawing))
                {
                    keyFrame.GraphicDrawingsInZorder.Add(dataDrawing);
                }
            }

            //graphic indicator
            XPathNodeIterator showGraphicIndicatorIter = XPathCache.Select(
                string.Format(XPathChildFormat, namespacePrefix) + XML_TAG_COMMANDS + @"/" + namespacePrefix + @":" + XML_TAG_SHOW_GRAPHIC_INDICATOR, keyFrameData, NamespaceManager);
            // Only the first showGraphicIndicator element is used; with none, any indicator is
            // cleared to null.
            if (showGraphicIndicatorIter.MoveNext())
            {
                GraphicIndicator indicator = new GraphicIndicator(showGraphicIndicatorIter.Current);
                keyFrame.GraphicIndicator = indicator;
            }
            else
            {
                keyFrame.GraphicIndicator = null;
            }

            //clipping planes
            ArrayList clippingSets = new ArrayList();
            XPathNodeIterator clippingDataIterator = XPathCache.Select(
                string.Format(XPathChildFormat, namespacePrefix) + XML_TAG_COMMANDS + @"/" + namespacePrefix + @":" + XML_TAG_CLIPPING_DATA, keyFrameData, NamespaceManager);
            while (clippingDataIterator.MoveNext())
            {
                XPathNodeIterator clippingSetIterator = XPathCache.Select(
                    string.Format(XPathChildFormat, namespacePrefix) + XML_TAG_CLIPPING_SET, clippingDataIterator.Current, NamespaceManager);
                while (clippingSetIterator.MoveNext())
                {
                    ClipPlaneSet cs = new ClipPlaneSet();
                    cs.EnvironmentData = ReadClipEnvironment(clippingSetIterator.Current.SelectSingleNode(string.Format(ChildSearchString, AnimationDataSaver.LocalNameClipEnvironment)));
                    XPathNodeIterator itemsIterator = XPathCache.Select(
                        string.Format(XPathChildFormat, namespacePrefix) + XML_TAG_CLIP, clippingSetIterator.Current, NamespaceManager);
                    while (itemsIterator.MoveNext())
                    {
                        // double.Parse and float.Parse use the current culture and throw on empty
                        // values, so every clip must carry all four attributes.
                        double x = double.Parse(itemsIterator.Current.GetAttribute(XML_ATTRIBUTE_X, string.Empty));
                        double y = double.Parse(itemsIterator.Current.GetAttribute(XML_ATTRIBUTE_Y, string.Empty));
                        double z = double.Parse(itemsIterator.Current.GetAttribute(XML_ATTRIBUTE_Z, string.Empty));
                        float d = float.Parse(itemsIterator.Current.GetAttribute(XML_ATTRIBUTE_DVALUE, string.Empty));
                        string orientationString = itemsIterator.Current.GetAttribute(AnimationDataSaver.AttributeOrientation, string.Empty);
                        // A missing orientation attribute defaults to ViewDependendent; otherwise
                        // the integer is cast to ClippingOrientation.
                        ClippingOrientation orientation = string.IsNullOrEmpty(orientationString) ? ClippingOrientation.ViewDependendent : (ClippingOrientation)XmlConvert.ToInt32(orientationString);
                        ClipPlane plane = new ClipPlane(x, y, z, d, orientation);
                        cs.Add(plane);
                    }
                    clippingSets.Add(cs);
                }
            }            
            keyFrame.ClippingSets = clippingSets;

            string lineDrawingDetailLevel = keyFrameData.GetAttribute(LineDrawingName, string.Empty);
            // An empty attribute gives a null detail level; any other value must parse as a
            // number.
            keyFrame.LineDrawingDetailLevel = lineDrawingDetailLevel == string.Empty ? (float?)null : (float)Convert.ToDouble(lineDrawingDetailLevel);

            // Get the relative and world transforms
            XPathNodeIterator setWorldTransform = XPathCache.Select(
                string.Format(XPathChildFormat, namespacePrefix) + XML_TAG_COMMANDS + @"/" + namespacePrefix + @":" + XML_TAG_SET_NODE_TRANSFORM, keyFrameData, NamespaceManager);

            // Maps node ID to the matrix read for this frame. Nodes without a setNodeTransform are
            // absent here, and SetNodeTransforms then falls back to the previous frame or the home
            // location.
            Hashtable transforms = new Hashtable();

            while (setWorldTransform.MoveNext())
            {
                // Get the active nodeID
                string nodeID = setWorldTransform.Current.GetAttribute(XML_ATTRIBUTE_NODE_ID, string.Empty);
                if (keyFrame.NodeStates[nodeID] != null)
                {
                    // The {0} placeholder is filled after concatenation, so with prefix
                    // "animationData" the path becomes
                    // "child::animationData:relativeTransform/animationData:Vector4".
                    string xPathString = XPathChildFormat + XmlTagRelativeTransform + @"/" + namespacePrefix + @":" + XML_TAG_VECTOR4;
                    string tranXPathString1_0 = XPathChildFormat + XML_TAG_TRANSFORMATION + @"/" + namespacePrefix + ":" + XML_TAG_VECTOR4;

                    xPathString = string.Format(xPathString, namespacePrefix);
                    tranXPathString1_0 = string.Format(tranXPathString1_0, namespacePrefix);

                    XPathNodeIterator transorfmationDataIter = null;
                    // See if we have some relative transforms
                    if (m_IsAllWorldTransform == false)
                    {
                        // Count evaluates the whole node set. The first node lacking relative rows
                        // switches this loader into world mode for good, and the world rows are
                        // then read just below.
                        transorfmationDataIter = XPathCache.Select(xPathString, setWorldTransform.Current, NamespaceManager);
                        if (transorfmationDataIter.Count == 0)
                        {
                            m_IsAllWorldTransform = true;
                        }
                    }
                    if (m_IsAllWorldTransform)
                    {
                        // Get the world transformation matrix
                        transorfmationDataIter = XPathCache.Select(tranXPathString1_0, setWorldTransform.Current, NamespaceManager);
                    }

                    if (m_IsAllWorldTransform == false)
                    {
                        // We are using relative transforms but we need to see if any of our nodes are mates
                        // If they are mates, for backwards compatibility, we want to use world transforms
                        // for these parts.
                        IHierarchyPartNode theNode = m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.FindNode(nodeID) as IHierarchyPartNode;
                        if (theNode != null)
                        {
                            bool worldTransformNeeded = IsWorldTransformNeeded(theNode);
                            if (worldTransformNeeded)
                            {
                                transorfmationDataIter = XPathCache.Select(tranXPathString1_0, setWorldTransform.Current, NamespaceManager);
                            }
                        }
                    }

                    // Each Vector4 row fills one matrix row: x, y, z and w go to columns 0 to 3. A
                    // fifth row fails the invariant, and if there are fewer than four rows the
                    // rest keep whatever CreateMatrix4x4 put there.
                    int rowIndex = 0;
                    IMatrix4x4 worldTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                    while (transorfmationDataIter.MoveNext())
                    {
                        Invariant.Check(rowIndex < 4, "Too many rows in transformation matrix.");
                        worldTransform.Set(rowIndex, 0, Convert.ToDouble(transorfmationDataIter.Current.GetAttribute(XML_ATTRIBUTE_X, string.Empty)));
                        worldTransform.Set(rowIndex, 1, Convert.ToDouble(transorfmationDataIter.Current.GetAttribute(XML_ATTRIBUTE_Y, string.Empty)));
                        worldTransform.Set(rowIndex, 2, Convert.ToDouble(transorfmationDataIter.Current.GetAttribute(XML_ATTRIBUTE_Z, string.Empty)));
                        worldTransform.Set(rowIndex, 3, Convert.ToDouble(transorfmationDataIter.Current.GetAttribute(XML_ATTRIBUTE_W, string.Empty)));
                        ++rowIndex;
                    }
                    // Hashtable.Add throws if the same node ID has two setNodeTransform elements
                    // in one frame.
                    transforms.Add(nodeID, worldTransform);
                }
            }

            // The previous frame's node states serve as the fallback source of transforms. The
            // "as" cast gives null for other IKeyFrame implementations, in which case the home
            // location is used.
            NodeStateDictionary prevNodeStates = null;
            if (previousKeyFrame != null)
            {
                prevNodeStates = previousKeyFrame.NodeStates as NodeStateDictionary;
            }

            // Transforms are applied after visibility and selection are set but before the
            // remaining properties are loaded. Parts are processed in attachment order.
            SetHierarchyNodeTransforms(keyFrame, prevNodeStates, transforms);

            Invariant.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");
            // For read-only animation data, node states identical to the previous frame's are
            // shared. This must run after transforms are set so the comparison sees final
            // matrices.
            if (m_KnowledgeObjectContext.IsAnimationDataReadOnly)
            {
                EnableNodeStatePropertySharing(keyFrame, previousKeyFrame);
            }

            // Flow state references, animated constraints and locked assemblies come from the same
            // keyFrameData element and overwrite whatever the frame held for them.
            LoadFlowStateReferences(keyFrameData, keyFrame);

            LoadAnimatedConstraints(keyFrameData, keyFrame);

            LoadLockedAssemblies(keyFrameData, keyFrame);

            // Commands are rebuilt from the state gathered above, so this must come after every
            // property of the frame has been set.
            keyFrame.BuildCommandsFromCurrentState();

            // Puts back the version saved at entry so the caller's reading of the file version is
            // unchanged.
            m_CurrentLoadedVersion = tempCurrentVersion;

            return keyFrame;
        }


        /// <summary>
        /// Puts out any unmanaged resources used by this object.
        /// </summary>
        public override void Dispose()
        {
            // After this the context field is null, so any further ReadKeyFrame or load call on
            // this instance will fail.
            base.Dispose();
            m_KnowledgeObjectContext = null;
            if(m_NeedWorldTransform != null)
            {
                m_NeedWorldTransform.Clear();
                m_NeedWorldTransform = null;
            }
        }

        /// <summary>
        /// Retrieves the local path for an audio file.
        /// </summary>
        /// <param name="audioPath">The audio path of the file to retrieve.</param>
        /// <param name="knowledgeObject">The knowledge object that is being loaded.</param>
        /// <param name="eventHubKey">The event hub key.</param>
        /// <returns>The downloaded path if the audio file was downloaded, otherwise a 
        /// local path of the audio file.</returns>
        public static string GetAudioLocalPath(string audioPath, IKnowledgeObject knowledgeObject, object eventHubKey)
        {
            // For a knowledge object opened from an http, https or ftp location, the audio path is
            // made absolute against that address and downloaded through the RequestDownload event.
            // The result is then checked against the original location's directory. An empty
            // return means the file was not found.
            Precondition.Check(!String.IsNullOrEmpty(audioPath), "Audio path cannot be null nor empty.");
            Precondition.ArgumentNotNull(knowledgeObject, "knowledgeObject");
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");

            if (IsWebPath(knowledgeObject.KnowledgeObjectWebPath))
            {
                audioPath = PathConverter.GetAbsoluteHttpPath(knowledgeObject.KnowledgeObjectWebPath, audioPath);

                EventHub hub = EventHubController.Instance[eventHubKey];
                Invariant.ObjectNotNull(hub, "hub");
                string audioExtension = Path.GetExtension(audioPath);
                string tempFilename = TemporaryFile.CreateTempFile();
                // The temporary file is renamed so it ends with the audio extension; an audio path
                // ending ".mp3" gives a temp file ending ".mp3".
                File.Move(tempFilename, tempFilename + audioExtension);
                tempFilename += audioExtension;
                try
                {
                    hub.Events[typeof(RequestDownload)].Invoke(null,
                        new RequestDownload.Arguments(
                        new RequestDownload.Arguments.Values(audioPath, tempFilename)));
                    // After a download request that did not throw, the temp file path replaces the
                    // web address.
                    audioPath = tempFilename.Trim();
                }
                // Don't care if the file cannot be downloaded.
                catch (Exception)
                {
                }
            }

            // Path.Combine returns its second argument unchanged when that argument is rooted, so
            // a downloaded temp path is checked as is, while a relative path such as
            // "audio\intro.wav" is checked under the original location's directory.
            string animationDirectoryPath = Path.GetDirectoryName(knowledgeObject.KnowledgeObjectOriginalLocation);
            string audioFullNamePath = Path.Combine(animationDirectoryPath, audioPath);

            if (!File.Exists(audioFullNamePath))
            {
                return string.Empty;
            }

            // The relative or temp path is returned, not the combined full path, so callers get
            // what was checked only when it was already absolute.
            return audioPath;
        }

        /// <summary>
        /// Reads clip environment data from the navigator and builds a clip environment
        /// out of it.
        /// </summary>
        /// <param name="clipEnvironmentNavigator">An XmlNavigator positioned at the root
        /// of the clip environment data.</param>
        /// <returns>A clip environment data read from the navigator.</returns>
        public static IClipEnvironment ReadClipEnvironment(XPathNavigator clipEnvironmentNavigator)
        {
            // A missing navigator gives a null environment. The mode attribute is required, since
            // XmlConvert.ToInt32 throws on an empty string. The endPoints child is also required
            // because ReadClipEndPoints rejects a null navigator.
            if (clipEnvironmentNavigator == null)
            {
                return null;
            }

            ClippingMode mode =
                (ClippingMode)XmlConvert.ToInt32(
                clipEnvironmentNavigator.GetAttribute(AnimationDataSaver.AttributeMode, string.Empty));

            IPoint3D cameraUp = XmlDataTransportHelper.ReadPoint3D(
                clipEnvironmentNavigator.SelectSingleNode(
                string.Format(ChildSearchString, AnimationDataSaver.LocalNameCameraUp)));

            IPoint3D cameraRight = XmlDataTransportHelper.ReadPoint3D(
                clipEnvironmentNavigator.SelectSingleNode(
                string.Format(ChildSearchString, AnimationDataSaver.LocalNameCameraRight)));

            IPoint3D cameraDirection = XmlDataTransportHelper.ReadPoint3D(
                clipEnvironmentNavigator.SelectSingleNode(
                string.Format(ChildSearchString, AnimationDataSaver.LocalNameCameraDirection)));

            IMatrix4x4 cameraTransformation = XmlDataTransportHelper.ReadMatrix4x4(
                clipEnvironmentNavigator.SelectSingleNode(
                string.Format(ChildSearchString, AnimationDataSaver.LocalNameCameraTransformation)));

            XPathNavigator explicitPartsNavigator =
                clipEnvironmentNavigator.SelectSingleNode(
                string.Format(ChildSearchString, AnimationDataSaver.LocalNameExplicitParts));

            // An absent explicitParts element yields null rather than an empty list.
            IList<string> explicitParts = explicitPartsNavigator == null
                                              ? null
                                              : XmlDataTransportHelper.ReadStringList(
                                                    explicitPartsNavigator,
                                                    AnimationDataSaver.LocalNameExplicitPartsPart,
                                                    AnimationDataSaver.AttributeExplicitPartsPartId);

            IDictionary<ClippingOrientation, IVector4> endPoints =
                ReadClipEndPoints(
                    clipEnvironmentNavigator.SelectSingleNode(
                        string.Format(ChildSearchString, AnimationDataSaver.LocalNameEndPoints)));


            return new ClipEnvironment(
                mode,
                endPoints,
                cameraUp,
                cameraRight,
                cameraDirection,
                cameraTransformation,
                explicitParts);
        }

        /// <summary>
        /// Displays the audio warnings if any exist.
        /// </summary>
        /// <param name="warnings">Missing audio paths keyed by animation name and key frame time.</param>
        public static void ShowAudioWarnings(Dictionary<string, string> warnings)
        {
            // Builds one message from the general text followed by one formatted line per missing
            // file, key then path. An empty dictionary shows nothing.
            if (warnings.Count > 0)
            {
                string message = StringsResources.AudioFilesMissingGeneral;
                foreach (System.Collections.Generic.KeyValuePair<string, string> kvp in warnings)
                {
                    message += string.Format(StringsResources.AudioFilesMissingFormat, kvp.Key, kvp.Value);
                }

                ShowErrorMessage(message);
            }
        }

        /// <summary>
        /// Load an animation from the metadata stream, with the provided id.
        /// </summary>
        /// <param name="animationStream">Stream in which the animation is.</param>
        /// <param name="loadedVersion">Version of the document.</param>
        /// <param name="animationId">ID of the animation to load.</param>
        /// <returns>Requested animation key frame dictionary.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="animationStream"/> is a null reference (Nothing in Visual Basic).</exception>
        /// <exception cref="ArgumentNullException"><paramref name="animationId"/> is a null reference (Nothing in Visual Basic).</exception>
        /// <exception cref="ArgumentException"><paramref name="animationId"/> is empty.</exception>
        public IKeyFrameDictionary LoadAnimationFromStreamById(Stream animationStream, Version loadedVersion, string animationId)
        {
            Precondition.ArgumentNotNull(animationStream, "animationStream");
            Precondition.ArgumentNotNull(animationId, "animationId");
            Precondition.ArgumentNotEmpty(animationId, "animationId");

            // A stream that fails to load or upgrade comes back as the empty document, so an
            // unknown id and a broken file both return null.
            XPathDocument animationXML = LoadAnimationXml(animationStream, loadedVersion);
            if (animationXML != null)
            {
                ArrayList animationIds = this.GetAnimationIdList(animationXML);
                if (animationIds.Contains(animationId))
                {
                    // Warnings are cleared before reading, but KeyFramesLoaded is not raised here,
                    // so collected warnings stay in the field until the next load.
                    m_AudioWarnings.Clear();
                    // The position of the id in document order, counted from 1, is the order used
                    // when the metadata has no order attribute.
                    return this.GetAnimationFromXML(animationXML, animationId, animationIds.IndexOf(animationId) + 1);
                }
            }
            return null;
        }

        #endregion //Public Methods

        #region Protected Methods

        /// <summary>
        /// Registers events the <see cref="BaseDataLoader"/> subscribes with.
        /// </summary>
        /// <param name="eventHub">The <see cref="EventHub"/> to which to add the event-related delegates.</param>
        protected override void OnRegisterEvents(EventHub eventHub)
        {
            // Only forwards to the base class; this loader subscribes to no extra events.
            base.OnRegisterEvents(eventHub);
        }

        /// <summary>
        /// Unregisters events the <see cref="BaseDataLoader"/> subscribes with.
        /// </summary>
        /// <param name="eventHub"><see cref="EventHub"/> to which contains the events.</param>
        protected override void OnUnregisterEvents(EventHub eventHub)
        {
            // Only forwards to the base class, matching OnRegisterEvents.
            base.OnUnregisterEvents(eventHub);
        }


        /// <summary>
        /// Gets a list of key frame dictionaries.
        /// </summary>
        /// <returns>List of all the key frame dictionaries.</returns>
        protected Dictionary<string, IKeyFrameDictionary> GetKeyFrameDictionaries(Stream animationStream, Version loadedVersion)
        {
            // Reads every animation in the stream into a dictionary keyed by animation ID; a
            // repeated ID throws on Add. Each GetAnimationFromXML call rescans the document from
            // the start, so n animations take n scans.
            Precondition.ArgumentNotNull(animationStream, "animationStream");

            XPathDocument animationXML = LoadAnimationXml(animationStream, loadedVersion);
            Invariant.ObjectNotNull(animationXML, "animationXML");

            Dictionary<string, IKeyFrameDictionary> animations =
                new Dictionary<string, IKeyFrameDictionary>();

            if (animationXML != null)
            {
                ArrayList animationIds = GetAnimationIdList(animationXML);
                // Warnings from all animations accumulate in one dictionary and are handed to
                // subscribers once, after the last animation is read.
                m_AudioWarnings.Clear();
                for (int ii = 0; ii < animationIds.Count; ii++)
                {
                    IKeyFrameDictionary kfDictionary = GetAnimationFromXML(animationXML, animationIds[ii].ToString(), ii + 1);
                    // GetAnimationFromXML has already set the name while reading; this sets it
                    // again from the dictionary it returned.
                    m_CurrentAnimationName = kfDictionary.Name;
                    animations.Add(kfDictionary.ID, kfDictionary);
                }

                OnKeyFramesLoaded(m_AudioWarnings);

                // Only the local reference is cleared; the returned dictionaries do not refer to
                // the document.
                animationXML = null;
            }
            return animations;
        }

        /// <summary>
        /// Invokes the KeyFramesLoaded Delegates.
        /// </summary>
        /// <param name="audioWarnings">Missing audio paths keyed by animation name and key frame time.</param>
        protected void OnKeyFramesLoaded(System.Collections.Generic.Dictionary<string, string> audioWarnings)
        {
            // With no subscribers nothing happens. Handlers run on the calling thread, so
            // ShowAudioWarnings blocks this call until its message box closes.
            if (ds != null)
            {
                ds(audioWarnings);
            }
        }

        /// <summary>
        /// Hours are dropped and milliseconds become tenths by integer division: 1:02.567 gives
        /// minutes 1, seconds 2 and tenths 5.
        /// </summary>
        private string TimeSpanToString(TimeSpan time)
        {
            return string.Format(
                StringsResources.TimeFormat, time.Minutes, time.Seconds, time.Milliseconds / 100);
        }

        /// <summary>
        /// IDs in document order. A metadata element without an id attribute contributes an empty
        /// string.
        /// </summary>
        private ArrayList GetAnimationIdList(XPathDocument animationXML)
        {
            ArrayList animationIds = new ArrayList();
            XPathNodeIterator animationIterator = GetAnimationDataIterator(animationXML);

            while (animationIterator.MoveNext())
            {
                XPathNodeIterator metadataIterator =
                    XPathCache.Select(XPATH_CHILD_STRING + XML_TAG_METADATA, animationIterator.Current, NamespaceManager);
                bool found = metadataIterator.MoveNext();
                Precondition.Check(found, "animationData.metadata is missing.");

                animationIds.Add(metadataIterator.Current.GetAttribute(XML_ATTRIBUTE_ANIMATION_ID, string.Empty));
            }
            return animationIds;
        }

        private XPathNodeIterator GetAnimationDataIterator(XPathDocument animationXML)
        {
            string animationsPath =
                          XPATH_CHILD_STRING +
                          XML_TAG_ANIMATIONS + @"/" +
                          ANIMATION_NAMESPACE_PREFIX + @":" +
                          XML_TAG_ANIMATION_DATA;
            return XPathCache.Select(animationsPath, animationXML.CreateNavigator(), NamespaceManager);
        }

        /// <summary>
        /// Scans animationData elements in order and records each one's version until it reaches
        /// the requested ID, then stops. The animations before the match must share one version or
        /// the invariant fails; later ones are not checked. Returns null when no ID matches.
        /// </summary>
        private IKeyFrameDictionary GetAnimationFromXML(XPathDocument animationXML, string animationID, int potentialOrder)
        {
            KeyFrameDictionary oKeyFrameDict = null;

            // When reading the animation data we need to store the current version
            // so that we know how to translate the data
            m_CurrentLoadedVersion = null;

            XPathNodeIterator animationIterator = GetAnimationDataIterator(animationXML);

            while (animationIterator.MoveNext())
            {
                XPathNodeIterator metadataIterator =
                    XPathCache.Select(XPATH_CHILD_STRING + XML_TAG_METADATA, animationIterator.Current, NamespaceManager);
                bool found = metadataIterator.MoveNext();
                Precondition.Check(found, "animationData.metadata is missing.");
                XPathNavigator metadataNavigator = metadataIterator.Current;

                CaptureCurrentlyLoadedVersion(metadataNavigator);

                if (animationID.Equals(metadataNavigator.GetAttribute(XML_ATTRIBUTE_ANIMATION_ID, string.Empty)))
                {
                    XPathNodeIterator keyFramesIterator =
                        XPathCache.Select(XPATH_CHILD_STRING + XML_TAG_KEYFRAMES, animationIterator.Current, NamespaceManager);
                    found = keyFramesIterator.MoveNext();
                    Precondition.Check(found, "animationData.keyFrames is missing.");

                    m_CurrentAnimationName = metadataNavigator.GetAttribute(XML_ATTRIBUTE_ANIMATION_NAME, string.Empty);
                    // Frames are read between BeginNodeSetup and EndNodeSetup on the hierarchy
                    // root. ReturnToHome is called before EndNodeSetup, after the name, ID, order
                    // and description have been set.
                    m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.HierarchyRoot.BeginNodeSetup();
                    oKeyFrameDict = PopulateKeyFramesFromXML(keyFramesIterator.Current);

                    oKeyFrameDict.Name = metadataNavigator.GetAttribute(XML_ATTRIBUTE_ANIMATION_NAME, string.Empty);
                    oKeyFrameDict.ID = metadataNavigator.GetAttribute(XML_ATTRIBUTE_ANIMATION_ID, string.Empty);

                    string orderAttributeValue = metadataNavigator.GetAttribute(OrderAttributeName, string.Empty);
                    // order="3" gives 3; without the attribute, the second animation in the file
                    // gets 2 from potentialOrder.
                    oKeyFrameDict.Order = (orderAttributeValue != string.Empty) ? XmlConvert.ToInt32(orderAttributeValue) : potentialOrder;
                    oKeyFrameDict.Version = METADATA_VERSION;

                    XPathNodeIterator descriptionIterator = XPathCache.Select(XPATH_CHILD_STRING + XML_TAG_DESCRIPTION, metadataNavigator, NamespaceManager);
                    if (descriptionIterator.MoveNext())
                    {
                        oKeyFrameDict.Description = descriptionIterator.Current.Value;
                    }

                    m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.HierarchyRoot.ReturnToHome();
                    m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.HierarchyRoot.EndNodeSetup();
                    break;
                }
            }

            return oKeyFrameDict;
        }

        /// <summary>
        /// Parses the metadata version attribute. "4.0" gives 4.0, while an empty value or one with
        /// a single component such as "4" throws ArgumentException and becomes 0.0. The first value
        /// seen is kept, and every later one must equal it.
        /// </summary>
        private void CaptureCurrentlyLoadedVersion(XPathNavigator animationNavigator)
        {
            Precondition.ArgumentNotNull(animationNavigator, "animationNavigator");

            string loadedVersionString = animationNavigator.GetAttribute(XML_ATTRIBUTE_METADATA_VERSION, string.Empty);

            Version versionNumber = new Version();
            try
            {
                versionNumber = new Version(loadedVersionString);
            }
            catch (ArgumentException)
            {
                versionNumber = new Version(0,0);
            }

            if (m_CurrentLoadedVersion == null)
            {
                m_CurrentLoadedVersion = versionNumber;
            }
            else
            {
                Invariant.Check(m_CurrentLoadedVersion.Equals(versionNumber), "Version number of animations don't equal.  File is corrupted.");
            }
        }
        
        /// <summary>
        /// The display is locked for the whole read and unlocked in the finally block, even if a
        /// frame throws. Nodes are collected once, excluding the root, and each frame gets the last
        /// frame added so far as its previous frame, or null for the first.
        /// </summary>
        private KeyFrameDictionary PopulateKeyFramesFromXML(XPathNavigator keyFramesNavigator)
        {
            Precondition.ArgumentNotNull(keyFramesNavigator, "keyFramesNavigator");
            // Requires the knowledge object's available parts to be loaded before any frame is
            // read.
            Precondition.Check(m_KnowledgeObjectContext.KnowledgeObject.AvailableParts != null, "Unable to find the nodes in the m_KnowledgeObjectContext.");

            EventHub eventHub = EventHubController.Instance[EventHubKey];
            Invariant.Check(eventHub != null, "Invalid event hub key while loading animations.");

            KeyFrameDictionary keyframeDictionary = new KeyFrameDictionary(EventHubKey);
            keyframeDictionary.LoadingPreference = AnimationLoadingOption.ImmediateLoading;

            eventHub.Events[typeof(LockDisplay)].Invoke(this, null);

            try
            {
                // Get all of the nodes to it will speed up the look up in ReadKeyFrame method for each 
                // hierarchy node choice
                IHierarchyNodeCollection nodes = m_KnowledgeObjectContext.HierarchyRoot.Collect(!NodeCollector.Selector.Root);

                XPathNodeIterator keyFrameDataIterator = XPathCache.Select(
                    string.Format(XPathChildFormat, ANIMATION_NAMESPACE_PREFIX) + XML_TAG_KEYFRAME_DATA, keyFramesNavigator, NamespaceManager);

                while (keyFrameDataIterator.MoveNext())
                {
                    IKeyFrame kf = ReadKeyFrame(
                        keyFrameDataIterator.Current,
                        nodes,
                        keyframeDictionary.Count > 0 ? keyframeDictionary[keyframeDictionary.Count - 1] : null,
                        keyframeDictionary,
                        ANIMATION_NAMESPACE_PREFIX,
                        ANIMATION_NAMESPACE_URI,
                        m_CurrentLoadedVersion);
                    Invariant.ObjectNotNull(kf, "keyFrame");
                    // Frames are keyed by their time.
                    keyframeDictionary.Add(kf.Time, kf);
                }
            }
            finally
            {
                eventHub.Events[typeof(UnlockDisplay)].Invoke(this, null);
            }
            return keyframeDictionary;
        }

        /// <summary>
        /// Only part nodes receive transforms. Sorting by attachments puts snap-to targets first,
        /// so a part's target already has its world transform for this frame when the part reads
        /// it.
        /// </summary>
        private void SetHierarchyNodeTransforms(KeyFrame currentKeyFrame,
                                                NodeStateDictionary previousNodeStates,
                                                Hashtable transforms)
        {
            // We want to sort out the top-level nodes first, 
            // otherwise GetFinalTransformation() will return 
            // the wrong world transform.
            IHierarchyNodeCollection allNodesAsParts = m_KnowledgeObjectContext.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes);
            IEnumerable<IPart> sortedParts = HierarchyDataManager.SortPartsUsingAttachments(allNodesAsParts);
            foreach (IPart part in sortedParts)
            {
                IHierarchyPartNode node = part.AssociatedHierarchyNode;
                SetNodeTransforms(node, previousNodeStates, currentKeyFrame, transforms);
            }
        }

        /// <summary>
        /// A part needs world transforms only when its snap-to node sits under a locked assembly
        /// root that does not also contain the part. A part with no snap-to node never does.
        /// Ancestors of the snap-to node are walked upward, and the first locked root not
        /// containing the part decides true.
        /// </summary>
        private bool IsWorldTransformNeeded(IHierarchyPartNode node)
        {
            if (!m_NeedWorldTransform.ContainsKey(node))
            {
                IHierarchyPartNode snapNode = node.Part.GetSnapToNode();

                if (snapNode == null)
                {
                    m_NeedWorldTransform.Add(node, false);
                    return false;
                }

                for (IHierarchyBranchNode p = snapNode.Parent; p != null; p = p.Parent)
                {
                    if (p.IsRootOfLockedAssembly)
                    {
                        // If our mate is inside this locked assembly but we aren't do we
                        // need to use world transforms?
                        if (!node.IsDescendantOf(p))
                        {
                            // Yep
                            m_NeedWorldTransform.Add(node, true);
                            return true;
                        }
                    }
                }

                m_NeedWorldTransform.Add(node, false);
                return false;
            }
            return m_NeedWorldTransform[node];
        }

        /// <summary>
        /// Parts read in relative mode take a relative matrix and derive the world one; parts in
        /// world mode take a world matrix and derive the relative one. Either way the result is
        /// written through UpdateHierarchyTransform. In relative mode with no matrix in the file
        /// and none in the previous frame, this method leaves the node unchanged.
        /// </summary>
        private void SetNodeTransforms(IHierarchyPartNode node,
                                       NodeStateDictionary previousNodeStates,
                                       KeyFrame currentKeyFrame,
                                       Hashtable transforms)
        {
            NodeStateDictionary currentNodeStates = currentKeyFrame.NodeStates as NodeStateDictionary;

            // This is to support older single mate configuration animations only
            bool lockedAssemblyWithMate = (m_CurrentLoadedVersion < Version4_0) && node.IsLocked && node.Part.GetSnapToNode() != null && node.Part.GetSnapToNode().IsDescendantOf(node.LockedAssemblyRoot);
            IMatrix4x4 relativeHomeLocation = node.Part.RelativeHomeLocation;

            // Don't use relative transforms if this is an old animation
            if (m_IsAllWorldTransform == false && IsWorldTransformNeeded(node) == false)
            {
                // In older animations relative transforms were serialized without any transform 
                // information from the locked assembly parent
                IMatrix4x4 desiredSerializedRelativeTransform = lockedAssemblyWithMate ? relativeHomeLocation : (IMatrix4x4)transforms[node.ID];

                // With no matrix for this node in the file, the previous frame's relative
                // transform carries over unchanged.
                if (desiredSerializedRelativeTransform == null && previousNodeStates != null)
                {
                    if (previousNodeStates[node.ID] != null)
                    {
                        desiredSerializedRelativeTransform = previousNodeStates[node.ID].RelativeTransformation;
                        Invariant.ObjectNotNull(desiredSerializedRelativeTransform, "newRelativeTransform");  
                    }
                }

                if(desiredSerializedRelativeTransform != null)
                {
                    // The world transform is the relative matrix combined with the snap-to node's
                    // world matrix for this frame, which is already set because parts are
                    // processed in attachment order.
                    IMatrix4x4 desiredWorlTransform = desiredSerializedRelativeTransform.Clone();
                    IHierarchyNode snapNode = node.Part.GetSnapToNode();
                    if (snapNode != null)
                    {
                        IMatrix4x4 snapToNodeWorldTransform = currentNodeStates[snapNode.ID].WorldTransformation;
                        Invariant.ObjectNotNull(snapToNodeWorldTransform, "snapToNodeWorldTransform");
                        desiredWorlTransform.AddTransform(snapToNodeWorldTransform);
                    }
                    currentKeyFrame.UpdateHierarchyTransform(node, desiredWorlTransform, desiredSerializedRelativeTransform);
                    return;
                }                
            }
            else
            {
                // We need to use world transforms because this node and all of its
                // mates don't lie entirely within any locked assemblies

                IMatrix4x4 newWorldTransform = (IMatrix4x4)transforms[node.ID];
                IHierarchyPartNode part = node;
                // The fallback order is: the file's world matrix, then the previous frame's world
                // matrix, then the part's world home location for the first frame.
                if (newWorldTransform != null)
                {
                    // Files of version 1.1 or earlier lost a grouped part's world location, so the
                    // stored matrix is combined onto the world home location.
                    if (node.IsLocked && m_CurrentLoadedVersion <= Version1_1)
                    {
                        newWorldTransform = RecalculateTransformForGroupedParts(part.Part.WorldHomeLocation, newWorldTransform);
                    }
                }
                else if (previousNodeStates != null)
                {
                    Precondition.ObjectNotNull(previousNodeStates[node.ID], "previousNodeStates[node.ID]");
                    newWorldTransform = previousNodeStates[node.ID].WorldTransformation;
                    Precondition.ObjectNotNull(newWorldTransform, "newWorldTransform");
                }
                else
                {
                    newWorldTransform = part.Part.WorldHomeLocation;
                }

                IHierarchyNode snapToNode = node.Part.GetSnapToNode();
                IMatrix4x4 newRelativeTransform = newWorldTransform;
                
                if (snapToNode != null)
                {
                    IMatrix4x4 snapToNodeWorldTransform = currentNodeStates[snapToNode.ID].WorldTransformation;
                    // The relative matrix is derived from the snap-to node's current world matrix
                    // and the new world matrix; without a snap-to node the world matrix doubles as
                    // the relative one.
                    IMatrix4x4 testRelativeTransform = MathLibrary.CalculateRelativeTransform(snapToNodeWorldTransform, newWorldTransform);
                    // If we have a relative transform saved from the previous key frame and they are similar
                    // save space by referencing the same IMatrix4x4
                    if (previousNodeStates != null)
                    {
                        IMatrix4x4 previousTransform = previousNodeStates[node.ID].RelativeTransformation;
                        // When the derived matrix is similar to the previous frame's, the previous
                        // matrix object is reused so both frames share one instance.
                        if (MathLibrary.IsMatrixSimilar(previousTransform, testRelativeTransform))
                        {
                            newRelativeTransform = previousTransform;
                        }
                        else
                        {
                            newRelativeTransform = testRelativeTransform;
                        }
                    }
                    else
                    {
                        newRelativeTransform = testRelativeTransform;
                    }
                }

                // If this node has a locked assembly with one mate, then move the difference
                // to the relative home location into the world transform so we can use the relative home location.
                if (lockedAssemblyWithMate && MathLibrary.IsMatrixSimilar(newRelativeTransform, relativeHomeLocation) == false)
                {
                    IMatrix4x4 worldTransformToMove = relativeHomeLocation.Clone();
                    worldTransformToMove.AddTransform(newRelativeTransform.Inverse());
                    newWorldTransform.AddTransform(worldTransformToMove);
                    newRelativeTransform = relativeHomeLocation.Clone();
                }

                currentKeyFrame.UpdateHierarchyTransform(node, newWorldTransform, newRelativeTransform);
            }
        }        

        /// <summary>
        /// Returns a clone of the world home location combined with the stored matrix through
        /// AddTransform; neither argument is modified.
        /// </summary>
        private IMatrix4x4 RecalculateTransformForGroupedParts(IMatrix4x4 worldHomeLocation, IMatrix4x4 previousTransform)
        {
            // During animation creation in v1.1 when an assembly is grouped
            // the world location is lost, so we recalculate it here.
            IMatrix4x4 newTransform = worldHomeLocation.Clone();
            newTransform.AddTransform(previousTransform);
    
            return newTransform;
        }

        /// <summary>
        /// Checks the whole chain from context to hierarchy root before delegating the lookup to
        /// the active configuration's hierarchy manager.
        /// </summary>
        private IHierarchyNode FindNode(string nodeID)
        {
            Precondition.Check(
                this.m_KnowledgeObjectContext != null &&
                this.m_KnowledgeObjectContext.ActiveConfiguration != null &&
                this.m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager != null &&
                this.m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.HierarchyRoot != null,
                "Invalid method value in the context.");
            return m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.FindNode(nodeID);
        }

        /// <summary>
        /// Requires a context with a knowledge object and active configuration. The returned
        /// properties pair the animations element name with the current data version parsed as a
        /// Version.
        /// </summary>
        private DataReferenceProperties RetrieveDataProperties()
        {
            Precondition.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");
            Precondition.ObjectNotNull(m_KnowledgeObjectContext.KnowledgeObject, "m_KnowledgeObjectContext.KnowledgeObject");
            Precondition.ObjectNotNull(m_KnowledgeObjectContext.ActiveConfiguration, "m_KnowledgeObjectContext.ActiveConfiguration");

            Assembly animationAssembly = Assembly.GetExecutingAssembly();
            XmlSchema.Read(animationAssembly.GetManifestResourceStream(SchemaLocation), null);

            return new DataReferenceProperties(ANIMATION_XML_NAME, new Version(ThreeKOKnowledgeObject.CurrentDataVersion));
        }

        /// <summary>
        /// Prepares transforms to upgrade to the most recent Knowledge Object format.
        /// </summary>
        /// <param name="versionToBeLoaded">Version of the Knowledge Object to be loaded.</param>
        /// <returns>Collection of prepared transforms to upgrade to the recent version.</returns>
        public static ArrayList PrepareTransformCollections(Version versionToBeLoaded)
        {
            // A 1.0 file gets both stylesheets, 1.1 up to but below 4.0 gets only the 4.0 sheet,
            // and 4.0 or later gets an empty list, meaning no upgrade is applied.
            Assembly assembly = Assembly.GetExecutingAssembly();
            ArrayList transformCollections = new ArrayList();

            if (versionToBeLoaded < Version1_1)
            {
                transformCollections.Add(new XPathDocument(assembly.GetManifestResourceStream(TransformStylesheet1_1)));
            }
            if (versionToBeLoaded < Version4_0)
            {
                transformCollections.Add(new XPathDocument(assembly.GetManifestResourceStream(TransformStylesheet4_0)));
            }

            return transformCollections;
        }

        /// <summary>
        /// Shows a modal, OK-only message box titled with the application's product name; an empty
        /// message fails the precondition.
        /// </summary>
        private static void ShowErrorMessage(string message)
        {
            Precondition.Check(!String.IsNullOrEmpty(message), "The error message cannot be null nor empty.");

            MessageBox.Show(
                message,
                Application.ProductName,
                MessageBoxButtons.OK,
                MessageBoxIcon.Asterisk
                );
        }

        /// <summary>
        /// True only for absolute http, https or ftp URIs. A local path such as "C:\docs\a.ko"
        /// parses with the file scheme and gives false, and a relative or malformed string throws
        /// inside the try and also gives false.
        /// </summary>
        private static bool IsWebPath(string path)
        {
            bool retVal = false;
            try
            {
                Uri uri = new Uri(path);
                if (uri.Scheme == Uri.UriSchemeHttp ||
                    uri.Scheme == Uri.UriSchemeHttps ||
                    uri.Scheme == Uri.UriSchemeFtp)
                {
                    retVal = true;
                }
            }
            catch (ArgumentException)
            {
                retVal = false;
            }
            catch (UriFormatException)
            {
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// True only for non-null part nodes; branch nodes and null give false.
        /// </summary>
        private static bool IsPart(IHierarchyNode node)
        {
            if (node != null)
            {
                if (node is IHierarchyPartNode)
                {
                    return true;
                }
            }
            return false;
        }

        #region Animation Load Helpers

        /// <summary>
        /// CloseInput is false so the caller's stream stays open. Any exception while parsing,
        /// upgrading or validating yields the empty animations document, so a damaged file loads as
        /// containing no animations.
        /// </summary>
        private XPathDocument LoadAnimationXml(Stream metadataStream, Version loadedVersion)
        {
            Precondition.ArgumentNotNull(metadataStream, "metadataStream");

            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.CloseInput = false;
                XmlReader xmlReader = XmlReader.Create(metadataStream, settings);
                XPathDocument existingMetadata = new XPathDocument(xmlReader);

                // Create the schemas for validation
                StringCollection schemasToValidateAgainst = new StringCollection();
                schemasToValidateAgainst.Add(AnimationXmlDataLoader.SchemaLocation);

                // Create a list of transforms to apply
                ArrayList transforms = PrepareTransformCollections(loadedVersion);

                // Transform and validate the metadata
                return MetadataTranslator.RetrieveReadOnlyMetadata(
                    existingMetadata,
                    "animations",        // We use this extension's root element name for prototype documents
                    loadedVersion,       // The current version we're reading
                    null,                // We don't have any name collisions
                    schemasToValidateAgainst,       // Schemas to validate against
                    transforms,                     // Transforms to apply
                    null);                          // We don't have a list of missing extensions
            }
            catch (Exception)
            {
                return new XPathDocument(new StringReader(EmptyAnimationString));
            }
        }

        /// <summary>
        /// When visibility and both matrices match the previous frame, the whole node state object
        /// is shared. Otherwise each matching matrix alone is shared. A null matrix on either side
        /// never counts as matching. The first frame, with no previous frame, is left as is.
        /// </summary>
        private void EnableNodeStatePropertySharing(IKeyFrame currentKeyFrame, IKeyFrame previousKeyFrame)
        {
            Precondition.ArgumentNotNull(currentKeyFrame, "currentKeyFrame");

            if(previousKeyFrame != null)
            {
                // Enable NodeStateProperty Sharing if it will save memory
                foreach (INodeState currentNodeState in currentKeyFrame.NodeStates.AllValues)
                {
                    if (previousKeyFrame.NodeStates[currentNodeState.ID] != null)
                    {
                        INodeState previousNodeState = previousKeyFrame.NodeStates[currentNodeState.ID];
                        bool sameVisibility = currentNodeState.Visible == previousNodeState.Visible;
                        bool sameWorldTransform = currentNodeState.WorldTransformation != null &&
                                                  previousNodeState.WorldTransformation != null &&
                                                  MathLibrary.IsMatrixSimilar(currentNodeState.WorldTransformation,
                                                                              previousNodeState.WorldTransformation);
                        bool sameRelativeTransform = currentNodeState.RelativeTransformation != null &&
                                                     previousNodeState.RelativeTransformation != null &&
                                                     MathLibrary.IsMatrixSimilar(currentNodeState.RelativeTransformation,
                                                                                 previousNodeState.RelativeTransformation);

                        if (sameVisibility && sameWorldTransform && sameRelativeTransform)
                        {
                            currentKeyFrame.NodeStates[currentNodeState.ID] = previousNodeState;
                        }
                        else
                        {
                            if (sameWorldTransform)
                            {
                                ((NodeStateDictionary.NodeState)currentNodeState).WorldTransformation = previousNodeState.WorldTransformation;
                            }
                            if (sameRelativeTransform)
                            {
                                ((NodeStateDictionary.NodeState)currentNodeState).RelativeTransformation = previousNodeState.RelativeTransformation;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads one vector per point child, keyed by its orientation. The orientation attribute is
        /// required, and a repeated orientation throws on Dictionary.Add.
        /// </summary>
        private static IDictionary<ClippingOrientation, IVector4> ReadClipEndPoints(XPathNavigator dataNavigator)
        {
            Precondition.ArgumentNotNull(dataNavigator, "dataNavigator");

            // Points
            IDictionary<ClippingOrientation, IVector4> endPoints = new Dictionary<ClippingOrientation, IVector4>();
            XPathNodeIterator points = dataNavigator.Select(
                string.Format(ChildSearchString, AnimationDataSaver.LocalNameEndPointsPoint));
            while (points.MoveNext())
            {
                ClippingOrientation orientation =
                    (ClippingOrientation)XmlConvert.ToInt32(
                    points.Current.GetAttribute(AnimationDataSaver.AttributeOrientation, string.Empty));

                IVector4 vec = XmlDataTransportHelper.ReadVector4(
                    points.Current.SelectSingleNode(
                    string.Format(ChildSearchString, AnimationDataSaver.LocalNameEndPointsPointLocation)));

                endPoints.Add(orientation, vec);
            }
            return endPoints;
        }


        /// <summary>
        /// Replaces the frame's flow state references with whatever the loader finds under
        /// keyFrameData.
        /// </summary>
        private static void LoadFlowStateReferences(XPathNavigator keyFrameData, IKeyFrame keyFrame)
        {
            FlowStateReferencesLoader referencesLoader = new FlowStateReferencesLoader();
            keyFrame.FlowStateReferences = referencesLoader.LoadFromFlowStateReferencesElementParent(keyFrameData);
        }

        /// <summary>
        /// Unlike Constraint elements, animated constraints are not checked against the
        /// ConstraintManager. Each name maps to its currentTime in milliseconds, and a repeated
        /// name throws on Add.
        /// </summary>
        private static void LoadAnimatedConstraints(XPathNavigator keyFrameData, IKeyFrame keyFrame)
        {
            Precondition.ArgumentNotNull(keyFrameData, "keyFrameData");
            Precondition.ArgumentNotNull(keyFrame, "keyFrame");

            XPathNodeIterator animatedConstraints = XPathCache.Select(AnimatedConstraintSearchString, keyFrameData);

            Dictionary<string, TimeSpan> timeDictionary = new Dictionary<string, TimeSpan>();
            while (animatedConstraints.MoveNext())
            {
                XPathNavigator nav = animatedConstraints.Current;
                string name = nav.GetAttribute(ConstraintName, string.Empty);
                TimeSpan timeReference = TimeSpan.FromMilliseconds(XmlConvert.ToDouble(nav.GetAttribute(AnimatedConstraintTimeAttribute, string.Empty)));
                timeDictionary.Add(name, timeReference);
            }
            keyFrame.AnimatedConstraints = timeDictionary;
        }

        /// <summary>
        /// Collects every LockedAssembly id under keyFrameData, keeping duplicates and empty ids.
        /// The frame must be the concrete KeyFrame type, since the list is assigned through it.
        /// </summary>
        private static void LoadLockedAssemblies(XPathNavigator keyFrameData, IKeyFrame keyFrame)
        {
            Precondition.ArgumentNotNull(keyFrameData, "keyFrameData");
            Precondition.ArgumentNotNull(keyFrame, "keyFrame");

            XPathNodeIterator animatedConstraints = XPathCache.Select(LockedAssemblySearchString, keyFrameData);

            List<string> lockedAssemblies = new List<string>();
            while (animatedConstraints.MoveNext())
            {
                XPathNavigator nav = animatedConstraints.Current;
                string id = nav.GetAttribute(LockedAssemblyIdAttribute, string.Empty);
                lockedAssemblies.Add(id);
            }
            Invariant.Check(keyFrame is KeyFrame, "keyFrame");
            ((KeyFrame)keyFrame).LockedAssemblies = lockedAssemblies;
        }

        #endregion
    }

    #endregion
}
