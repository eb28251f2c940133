using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.IO.Compression;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Windows.Forms;
using Mvp.Xml.Common.XPath;
using Quaranor.Exceptions;

using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Sound;
using RallaLia.PKM.AssemblyManagement;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.ClippingManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.DataTransport;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.Framework.FileManagement;

using RallaLia.PKM.ErrorManagement;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.Framework.ObjectManagement.StartUpManagement
{


    /// <summary>
    /// Manages the loading of start-up data.
    /// </summary>
    public class StartUpDataLoader : BaseDataLoader
    {
        private const string SCENESTATE_NAMESPACE_PREFIX = "sceneState";
        private const string SCENESTATE_NAMESPACE_URI = "urn:rallalia:pkm:sceneState";

        private const string XPATH_DESCENDANT_STRING = @"descendant::sceneState:";
        private const string XPATH_CHILD_STRING = @"child::sceneState:";

        private const string XML_TAG_ACTIVE_VIEW = @"ActiveView";
        private const string XML_TAG_VIEW_NODE = @"ViewNode";
        private const string XML_TAG_CURRENT_VIEWS = @"CurrentViews";
        private const string XML_TAG_NODE = @"Node";
        private const string XML_TAG_MATERIAL_INFORMATION = @"MaterialInformation";
        private const string XML_TAG_BACKGROUND = @"Background";
        private const string XML_TAG_DIFFUSE_K = @"DiffuseK";
        private const string XML_TAG_SPECULAR_K = @"SpecularK";
        private const string XML_TAG_SPECULAR_N = @"SpecularN";
        private const string XML_TAG_METADATA = @"metadata";

        private const string XML_ATTRIBUTE_IS_IMAGE_BACKGROUND = @"IsImageBackground";
        private const string XML_ATTRIBUTE_ALPHA = @"alpha";
        private const string XML_ATTRIBUTE_RED = @"red";
        private const string XML_ATTRIBUTE_GREEN = @"green";
        private const string XML_ATTRIBUTE_BLUE = @"blue";
        private const string XML_ATTRIBUTE_X = @"x";
        private const string XML_ATTRIBUTE_Y = @"y";
        private const string XML_ATTRIBUTE_Z = @"z";
        private const string XML_ATTRIBUTE_W = @"w";
        private const string XML_ATTRIBUTE_D_VALUE = @"DValue";
        private const string XML_ATTRIBUTE_ISFORSELECTEDPARTSONLY = @"IsForSelectedPartsOnly";
        private const string XML_ATTRIBUTE_LONGITUDE = @"Longitude";
        private const string XML_ATTRIBUTE_LATITUDE = @"Latitude";
        private const string XML_ATTRIBUTE_ROTATION = @"Rotation";
        private const string XML_ATTRIBUTE_ZOOM = @"Zoom";
        private const string XML_ATTRIBUTE_TARGET_X = @"TargetX";
        private const string XML_ATTRIBUTE_TARGET_Y = @"TargetY";
        private const string XML_ATTRIBUTE_TARGET_Z = @"TargetZ";
        private const string XML_ATTRIBUTE_STATE = @"State";
        private const string XML_ATTRIBUTE_NODE_ID = @"hierarchyNodeId";
        private const string XML_ATTRIBUTE_VISIBLE = @"visible";
        private const string XML_ATTRIBUTE_SELECTED = @"selected";
        private const string XML_ATTRIBUTE_VALUE = @"value";
        private const string XML_ATTRIBUTE_VERSION = @"version";

        private const string VERSION_WITH_ONLY_PART_TRANSFORMS = "1.1";
        private const int NUMBER_OF_INTERESTED_VERSION_FIELDS = 2;

        private const string FileCorruptedError = "This file is corrupted and will look different than you expect.";

        private static readonly string LocalNameClipSet = @"ClipSet";
        private static readonly string LocalNameClip = @"Clip";

        private static readonly string Slash = @"\";
        private static readonly string ID = @"ID";
        private static readonly string ConstraintElementName = @"Constraint";
        private static readonly string ConstraintNameAttribute = @"name";
        private static readonly string ConstraintCurrentTimeAttribute = @"currentTime";

        private static readonly string LineDrawingDetailValue = @"detail";

        private const string EnabledConstraintsElementName = @"EnabledConstraints";

        private const string LineDrawingName = @"LineDrawing";

        private static readonly Version Version4_0 = new Version(@"4.0");
        private static readonly string ConfigurationExceptionDataKey = @"[StartUpDataLoader] Configuration";
        private static readonly string ChildSearchString = @"child::*[local-name()='{0}']";

        private static readonly IList<string> OldBackgroundImageNames =
            new List<string>() { @"backgroundImage", @"sceneState" };


        #region Fields

        private StartUpState m_StartUpState;
        private Version m_CurrentLoadedVersion = new Version(ThreeKOKnowledgeObject.CurrentDataVersion);

        #endregion

        #region Public Methods

        /// <summary>
        /// The StartUpState that was loaded by the StartUpDataLoader.
        /// </summary>
        public StartUpState LoadedStartupState
        {
            get
            {
                return m_StartUpState;
            }
        }

        /// <summary>
        /// Loads the scene start-up data into the specified collection.
        /// </summary>
        /// <param name="metadataStream">A stream to the metadata for the configuration.</param>
        /// <param name="configuration">The associated configuration.</param>
        /// <param name="configurationProperties">The corresponding configuration properties.</param>
        /// <param name="dataReferencePath">The path to the data reference for state customizations.</param>
        /// <param name="delayBackgroundImageLoad">
        /// True to not load the background image, false otherwise.  Defer the background image
        /// loading if it is just being populated to display the thumbnail picture.  Load the image
        /// when going back to 3D view to not waste resources.
        /// </param>
        /// <param name="delayHierarchyLoad">
        /// True to not load the hierarchy, false otherwise.  When deferred, call the
        /// PopulateHierarchy method later to complete the hierarchy of the parts.
        /// </param>
        /// <param name="fileFinder">Represents a file locator.</param>
        public void LoadData(Stream metadataStream, IKnowledgeObjectConfiguration configuration, ConfigurationProperties configurationProperties,
            string dataReferencePath, bool delayBackgroundImageLoad, bool delayHierarchyLoad, FileFinder fileFinder)
        {
            Precondition.ArgumentNotNull(metadataStream, @"metadataStream");
            Precondition.ArgumentNotNull(configuration, @"configuration");
            Precondition.ArgumentNotNull(configurationProperties, @"configurationProperties");

            try
            {
                m_CurrentConfiguration = configuration;

                StringCollection XSDList = new StringCollection();
                XSDList.Add(StartUpDataManager.SchemaLocation);

                XPathDocument hierarchyNodeDocument = MetadataTranslator.RetrieveReadOnlyMetadata(
                    metadataStream,
                    @"SceneState",
                    configurationProperties.Version,
                    (Assembly)null,
                    XSDList,
                    StartUpDataManager.PrepareTransformCollections(configurationProperties.Version),
                    (ArrayList)null);

                // A null document means nothing is loaded: the start-up state keeps its earlier
                // value and no load event is raised.
                if (hierarchyNodeDocument != null)
                {
                    LoadData(hierarchyNodeDocument, dataReferencePath, delayBackgroundImageLoad, delayHierarchyLoad, fileFinder);
                }
            }
            catch (Exception ex)
            {
                // Attach the knowledge object ID to the exception data.
                ex.Data.Add(ConfigurationExceptionDataKey, configuration.ID);

                // Rethrow.  Something is wrong.
                throw;
            }
        }


        /// <summary>
        /// Calculates the world space transformations for all parts that are
        /// attached to container nodes.
        /// </summary>
        public void PopulateHierarchy()
        {
            Precondition.ObjectNotNull(m_CurrentConfiguration, @"m_CurrentConfiguration");
            Precondition.ObjectNotNull(m_StartUpState, @"m_StartUpState");

            // Apply transformations to parts that are attached to container nodes.
            if (m_CurrentLoadedVersion < StartUpDataLoader.Version4_0)
            {
                IHierarchyNodeCollection collection =
                    m_CurrentConfiguration.HierarchyDataManager.HierarchyRoot.Collect(
                    NodeCollector.Selector.PartNodes & NodeCollector.Selector.LockedNodes);

                // Get all the nodes sorted by their depth in the attachment hierarchy.
                ICollection<IPart> orderedParts = HierarchyDataManager.SortPartsUsingAttachments(collection);
                // Parts are visited in attachment-depth order so that a snap-to node's transform
                // is already final before any part attached to it reads it.
                foreach (IPart part in orderedParts)
                {
                    if (part.GetSnapToNode() != null && part.GetSnapToNode().IsDescendantOf(part.AssociatedHierarchyNode.LockedAssemblyRoot))
                    {
                        // Get the part transformation relative to their home location.
                        IMatrix4x4 transform = part.RelativeHomeLocation.Clone();
                        // Both lookups index by ID, so a snap-to node or part with no loaded
                        // reference makes this throw.
                        transform.AddTransform(m_StartUpState.HierarchyReferences[part.GetSnapToNode().ID].Transformation);
                        // The part's world transform is its home-relative offset followed by the
                        // snap-to node's transform.
                        m_StartUpState.HierarchyReferences[part.ID].Transformation = transform;
                    }
                }
            }
        }

        /// <summary>
        /// Populates the currently loaded start-up state with the background image.
        /// </summary>
        /// <param name="fileFinder">The file locator.</param>
        /// <param name="start">The start-up state to be populated with the background image.</param>
        public static void PopulateBackgroundImage(FileFinder fileFinder, StartUpState start)
        {
            Precondition.ObjectNotNull(fileFinder, @"fileFinder");
            Precondition.ObjectNotNull(start, @"start");
            Precondition.ObjectNotNull(start.BackgroundImagePath, @"start.BackgroundImagePath");

            if (fileFinder.FileExists(start.BackgroundImagePath))
            {
                int fileSize = 0;
                using (Stream backgroundImageStream = fileFinder.GetStream(
                    start.BackgroundImagePath,
                    ref fileSize))
                {
                    if (backgroundImageStream != null)
                    {
                        // The previous image is released before being replaced, so repeated calls
                        // do not hold several images.
                        if (start.BackgroundImage != null)
                        {
                            start.BackgroundImage.Dispose();
                            start.BackgroundImage = null;
                        }

                        string imagePath = Path.GetFileNameWithoutExtension(start.BackgroundImagePath);

                        Guid embeddedImageId;
                        string storedFileName;

                        // Files named with one of the old fixed names get a new GUID name and are
                        // flagged modified so the next save writes them under that name; any other
                        // name must parse as a GUID or the Guid constructor throws.
                        if (!OldBackgroundImageNames.Contains(imagePath))
                        {
                            embeddedImageId = new Guid(imagePath);
                            storedFileName = start.BackgroundImagePath;
                        }
                        else
                        {
                            embeddedImageId = Guid.NewGuid();

                            storedFileName = embeddedImageId + Path.GetExtension(start.BackgroundImagePath);

                            // Mark as modified, so that the file gets saved
                            // with the new name
                            start.BackgroundImageModified = true;
                        }

                        // The image keeps reading its source stream, so it is given an in-memory
                        // copy that outlives the file stream.
                        MemoryStream imageData = new MemoryStream();
                        backgroundImageStream.CopyTo(imageData);
                        imageData.Position = 0;

                        start.BackgroundImage =
                            new EmbeddedImage(Image.FromStream(imageData), storedFileName, embeddedImageId);
                    }
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the StartUpDataLoader class with the 
        /// object model supplied.
        /// </summary>
        /// <param name="eventHubKey">The owner for the event hub.</param>
        /// <param name="context">The context which owns this object.</param>
        public StartUpDataLoader(object eventHubKey, IKnowledgeObjectContext context)
            : base(eventHubKey, context, SCENESTATE_NAMESPACE_PREFIX,
            SCENESTATE_NAMESPACE_URI)
        {
        }

        #endregion

        #region Private/Internal Methods

        /// <summary>
        /// This is the initial method in the process to load data into a knowledge
        /// object from an XML document.
        /// </summary>
        private void LoadData(XPathDocument startUpDataDocument, string dataReferencePath,
            bool delayBackgroundImageLoad, bool delayHierarchyLoad, FileFinder fileFinder)
        {
            Precondition.ArgumentNotNull(startUpDataDocument, @"startupDataDocument");
            Precondition.ArgumentNotNull(fileFinder, @"fileFinder");

            // A fresh state is made for each load, so nothing carries over from an earlier call.
            m_StartUpState = new StartUpState();
            XPathNavigator documentNavigator = startUpDataDocument.CreateNavigator();
            // The version must be captured before the child elements are read, because the
            // hierarchy step can call PopulateHierarchy, which branches on it.
            CaptureCurrentlyLoadedVersion(documentNavigator);

            // The first move enters the root element, the second reaches its first child; the loop
            // then walks the siblings. Unknown element names are ignored.
            if (documentNavigator.MoveToFirstChild() &&
                documentNavigator.MoveToFirstChild())
            {
                do
                {
                    switch (documentNavigator.LocalName)
                    {
                        case "Nodes":
                            PopulateStartUpHierarchy(documentNavigator, m_StartUpState, delayHierarchyLoad);
                            break;
                        case "CollapsedNodes":
                            PopulateCollapsedNodes(documentNavigator, m_StartUpState);
                            break;
                        case XML_TAG_BACKGROUND:
                            PopulateStartUpBackground(documentNavigator, m_StartUpState, dataReferencePath, delayBackgroundImageLoad, fileFinder);
                            break;
                        case "ViewState":
                            PopulateStartUpViewState(documentNavigator, m_StartUpState);
                            break;
                        case LineDrawingName:
                            PopulateLineDrawingDetail(documentNavigator, m_StartUpState);
                            break;
                        case "Clips":
                            PopulateClipping(documentNavigator, m_StartUpState);
                            break;
                        case "Camera":
                            PopulateCameraStartUp(documentNavigator, m_StartUpState);
                            break;
                        case "VisibleCallouts":
                            LoadVisibleCallouts(documentNavigator);
                            break;
                        case EnabledConstraintsElementName:
                            LoadEnabledConstraints(documentNavigator);
                            break;
                        case "FlowStateReferences":
                            LoadFlowStateReferences(documentNavigator);
                            break;
                    }
                } while (documentNavigator.MoveToNext());
            }

            EventHub hub = EventHubController.Instance[EventHubKey];
            // Is the event hub is null, then it means that nobody will listen to data load event, this could happen
            // when only loading the thumbnail image.  In this case, just skip the event raising.
            if (null != hub)
            {
                // Listeners receive the same StartUpState instance this loader keeps, not a copy.
                DataReferenceLoaded.Arguments.Values values = new DataReferenceLoaded.Arguments.Values(@"SceneState", m_StartUpState, dataReferencePath, m_KnowledgeObjectContext);
                DataReferenceLoaded.Arguments args = new DataReferenceLoaded.Arguments(values);
                hub.Events[typeof(DataReferenceLoaded)].Invoke(this, args);
            }
        }

        /// <summary>
        /// Populates the start-up background data into the start-up model.
        /// </summary>
        /// <param name="backgroundNavigator">The start-up background XPath navigator.</param>
        /// <param name="startUpState">The model to be populated with the background data.</param>
        /// <param name="viewportDataFilePath">The viewport data item path.</param>
        /// <param name="delayBackgroundImageLoad">True to not load the background 
        /// image data but to store the data file name.</param>
        /// <param name="fileFinder">Represents a file locator.</param>
        private void PopulateStartUpBackground(
            XPathNavigator backgroundNavigator,
            StartUpState startUpState,
            string viewportDataFilePath,
            bool delayBackgroundImageLoad,
            FileFinder fileFinder)
        {
            #region  Load Background Image Data
            // The IsImageBackground attribute is required; if it is missing, bool.Parse throws on
            // the empty string.
            bool isImageBackground = bool.Parse(backgroundNavigator.GetAttribute(XML_ATTRIBUTE_IS_IMAGE_BACKGROUND, ""));

            if (isImageBackground)
            {
                string viewportDataFolder = Path.GetDirectoryName(viewportDataFilePath);

                string backgroundImageFilePath = string.Empty;

                // The first PNG or JPG file found in the data folder is taken as the background
                // image; any others are ignored.
                foreach (string filePath in fileFinder.Folder.Files(viewportDataFolder))
                {
                    string fileExtension = Path.GetExtension(filePath);

                    if ((fileExtension == StartUpDataSaver.PngFileExtension) ||
                        (fileExtension == StartUpDataSaver.JpgFileExtension))
                    {
                        backgroundImageFilePath = viewportDataFolder + StartUpDataLoader.Slash + filePath;
                        break;
                    }
                }

                // With a deferred load, or when no image file is found, only the path is recorded
                // (possibly empty) and any image is cleared; PopulateBackgroundImage can load it
                // later.
                if ((!delayBackgroundImageLoad) &&
                    (backgroundImageFilePath != string.Empty))
                {
                    startUpState.BackgroundImagePath = backgroundImageFilePath;
                    PopulateBackgroundImage(fileFinder, startUpState);
                }
                else
                {
                    startUpState.BackgroundImage = null;
                    startUpState.BackgroundImagePath = backgroundImageFilePath;
                }
            }
            #endregion

            // All four colour channels are required integers; Color.FromArgb throws for values
            // outside 0 to 255.
            startUpState.BackgroundColor =
                Color.FromArgb(int.Parse(backgroundNavigator.GetAttribute(XML_ATTRIBUTE_ALPHA, "")),
                int.Parse(backgroundNavigator.GetAttribute(XML_ATTRIBUTE_RED, "")),
                int.Parse(backgroundNavigator.GetAttribute(XML_ATTRIBUTE_GREEN, "")),
                int.Parse(backgroundNavigator.GetAttribute(XML_ATTRIBUTE_BLUE, "")));
        }

        /// <summary>
        /// Populates the collection of clips with a start-up state collection.
        /// </summary>
        /// <param name="clipsNavigator">The clips XPath navigator.</param>
        /// <param name="startUpState">The start-up state to be populated.</param>
        private void PopulateClipping(XPathNavigator clipsNavigator, StartUpState startUpState)
        {
            ArrayList clipPlaneSets = new ArrayList();

            XPathNodeIterator clipSetNodes =
                        clipsNavigator.Select(string.Format(ChildSearchString, LocalNameClipSet));
            while (clipSetNodes.MoveNext())
            {
                ClipPlaneSet clipPlaneSet = new ClipPlaneSet();
                clipPlaneSet.EnvironmentData = AnimationXmlDataLoader.ReadClipEnvironment(
                        clipSetNodes.Current.SelectSingleNode(
                                string.Format(ChildSearchString, AnimationDataSaver.LocalNameClipEnvironment)));

                XPathNodeIterator clipNodes = clipSetNodes.Current.Select(string.Format(ChildSearchString, LocalNameClip));
                while (clipNodes.MoveNext())
                {
                    double x = Double.Parse(clipNodes.Current.GetAttribute(XML_ATTRIBUTE_X, string.Empty), CultureInfo.InvariantCulture);
                    double y = Double.Parse(clipNodes.Current.GetAttribute(XML_ATTRIBUTE_Y, string.Empty), CultureInfo.InvariantCulture);
                    double z = Double.Parse(clipNodes.Current.GetAttribute(XML_ATTRIBUTE_Z, string.Empty), CultureInfo.InvariantCulture);
                    float dV = float.Parse(clipNodes.Current.GetAttribute(XML_ATTRIBUTE_D_VALUE, string.Empty), CultureInfo.InvariantCulture);
                    string orientation = clipNodes.Current.GetAttribute(
                            AnimationDataSaver.AttributeOrientation,
                            string.Empty);

                    // A missing orientation attribute means Normal; any present value is cast from
                    // its integer form without a range check.
                    RallaLia.Extensibility.KnowledgeObject.Clipping.ClippingOrientation planeOrientation = string.IsNullOrEmpty(orientation) ?
                            RallaLia.Extensibility.KnowledgeObject.Clipping.ClippingOrientation.Normal :
                            (RallaLia.Extensibility.KnowledgeObject.Clipping.ClippingOrientation)XmlConvert.ToInt32(orientation);

                    ClipPlane clipPlane = new ClipPlane(x, y, z, dV, planeOrientation);
                    clipPlaneSet.Add(clipPlane);
                }
                clipPlaneSets.Add(clipPlaneSet);
            }
            startUpState.ClipPlaneSets = clipPlaneSets;
        }

        /// <summary>
        /// This function parses a viewNode from view xml and returns a viewReferenceObject
        /// </summary>
        /// <param name="viewNodeNavigator">The View node.</param>
        private ViewReference ParseViewNode(XPathNavigator viewNodeNavigator)
        {
            ViewReference viewRef = new ViewReference();
            // A null navigator yields a ViewReference with default values instead of failing.
            if (viewNodeNavigator != null)
            {
                viewRef.Longitude = Double.Parse(viewNodeNavigator.GetAttribute(XML_ATTRIBUTE_LONGITUDE, ""), CultureInfo.InvariantCulture);
                viewRef.Latitude = Double.Parse(viewNodeNavigator.GetAttribute(XML_ATTRIBUTE_LATITUDE, ""), CultureInfo.InvariantCulture);
                viewRef.Rotation = Double.Parse(viewNodeNavigator.GetAttribute(XML_ATTRIBUTE_ROTATION, ""), CultureInfo.InvariantCulture);
                viewRef.Zoom = Double.Parse(viewNodeNavigator.GetAttribute(XML_ATTRIBUTE_ZOOM, ""), CultureInfo.InvariantCulture);
                viewRef.Target = N3DFactory.PrimitivesFactory.CreatePoint3D(
                    Double.Parse(viewNodeNavigator.GetAttribute(XML_ATTRIBUTE_TARGET_X, ""), CultureInfo.InvariantCulture),
                    Double.Parse(viewNodeNavigator.GetAttribute(XML_ATTRIBUTE_TARGET_Y, ""), CultureInfo.InvariantCulture),
                    Double.Parse(viewNodeNavigator.GetAttribute(XML_ATTRIBUTE_TARGET_Z, ""), CultureInfo.InvariantCulture));
            }
            return viewRef;
        }

        /// <summary>
        /// This function retrieves the collapsed nodes from scenestate.xml and returns a 
        /// CollapsedNodeIds list.
        /// </summary>
        /// <param name="sceneStateNavigator">The Entire Hierarchy node.</param>
        /// <param name="startUpState">The collapsed state of the node.</param>
        private void PopulateCollapsedNodes(XPathNavigator sceneStateNavigator, StartUpState startUpState)
        {
            Precondition.ArgumentNotNull(sceneStateNavigator, @"sceneStateNavigator");
            Precondition.ArgumentNotNull(startUpState, @"startUpState");
            string xpathQuery = @"descendant::*[local-name()='CollapsedNode']";

            // We use the Select method since our node count can be considerable and
            // this is faster than SelectFirst and then SelectNeighbors.
            XPathNodeIterator collapsedNodes = XPathCache.Select(xpathQuery, sceneStateNavigator);

            List<string> collapsedNodeIds = new List<string>();
            foreach (XPathNavigator node in collapsedNodes)
            {
                string id = node.GetAttribute(XML_ATTRIBUTE_NODE_ID, string.Empty);

                // Every collapsed node must carry a non-empty hierarchy node ID.
                Invariant.Check(!string.IsNullOrEmpty(id), @"The node id is invalid.");

                collapsedNodeIds.Add(id);
            }

            startUpState.SetCollapsedNodeIds(collapsedNodeIds);
        }

        /// <summary>
        /// This function parses the camera values from Scenestate.xml and returns
        /// a start up object
        /// </summary>
        /// <param name="cameraNavigator">Current node containing the Camera information.</param>
        /// <param name="startUpState">The start-up state to be populated.</param>
        private void PopulateCameraStartUp(XPathNavigator cameraNavigator, StartUpState startUpState)
        {
            if (cameraNavigator != null)
            {
                XPathNodeIterator viewNodeIter =
                    XPathCache.Select(XPATH_CHILD_STRING + XML_TAG_ACTIVE_VIEW +
                    @"/" + XPATH_CHILD_STRING + XML_TAG_VIEW_NODE,
                    cameraNavigator, NamespaceManager);
                // Only the first ActiveView view node is used; every CurrentViews view node is
                // appended, so repeated loads into one state would add duplicates.
                if (viewNodeIter.MoveNext())
                {
                    startUpState.ActiveView = ParseViewNode(viewNodeIter.Current);
                }
                viewNodeIter = XPathCache.Select(XPATH_CHILD_STRING + XML_TAG_CURRENT_VIEWS +
                    @"/" + XPATH_CHILD_STRING + XML_TAG_VIEW_NODE,
                    cameraNavigator, NamespaceManager);
                while (viewNodeIter.MoveNext())
                {
                    startUpState.CurrentViews.Add(ParseViewNode(viewNodeIter.Current));
                }
            }
        }

        /// <summary>
        /// The function takes the viewStateNavigator which contains "ViewState"XML
        /// and returns a a string holding the name of the viewState.
        /// </summary>
        /// <param name="viewStateNavigator">The view state node containing the image name.</param>
        /// <param name="startUpState">The start-up state to be populated.</param>
        private void PopulateStartUpViewState(XPathNavigator viewStateNavigator, StartUpState startUpState)
        {
            startUpState.ViewState = (StartUpDataManager.ViewStates)
                Enum.Parse(typeof(StartUpDataManager.ViewStates), viewStateNavigator.GetAttribute(XML_ATTRIBUTE_STATE, ""));
        }

        /// <summary>
        /// The function takes the viewStateNavigator which contains "LineDrawing"XML
        /// and returns a a string holding the name of the LineDrawingState.
        /// </summary>
        /// <param name="viewStateNavigator">The view state node containing the image name.</param>
        /// <param name="startUpState">The start-up state to be populated.</param>
        private void PopulateLineDrawingDetail(XPathNavigator viewStateNavigator, StartUpState startUpState)
        {
            Precondition.ObjectNotNull(viewStateNavigator, @"viewStateNavigator");
            Precondition.ObjectNotNull(startUpState, @"startUpState");

            startUpState.LineDrawingDetailLevel =
                Convert.ToSingle(viewStateNavigator.GetAttribute(LineDrawingDetailValue, string.Empty));
        }

        /// <summary>
        /// This function parses the hierarchy node references of the scene state
        /// and stores them in the start-up state.
        /// </summary>
        /// <param name="nodesNavigator">The element holding the node references.</param>
        /// <param name="startUpState">The start-up state to be populated.</param>
        /// <param name="delayHierarchyLoad">Defer the hierarchy load if need.</param>
        private void PopulateStartUpHierarchy(XPathNavigator nodesNavigator, StartUpState startUpState, bool delayHierarchyLoad)
        {
            Precondition.Check(startUpState != null, "StartUpDataLoader: StartUpNodes cannot be null");
            Precondition.Check(startUpState.HierarchyReferences != null, "StartUpDataLoader: HierarchyReferences cannot be null");

            XPathNodeIterator referenceSequenceNodes =
                XPathCache.Select(XPATH_CHILD_STRING + XML_TAG_NODE,
                nodesNavigator, NamespaceManager);

            while (referenceSequenceNodes.MoveNext())
            {
                try
                {
                    #region build individual nodes into collection
                    HierarchyReference reference = new HierarchyReference(
                        referenceSequenceNodes.Current.GetAttribute(XML_ATTRIBUTE_NODE_ID, ""));
                    reference.Visible = System.Convert.ToBoolean(referenceSequenceNodes.Current.GetAttribute(XML_ATTRIBUTE_VISIBLE, ""));
                    reference.Selected = System.Convert.ToBoolean(referenceSequenceNodes.Current.GetAttribute(XML_ATTRIBUTE_SELECTED, ""));

                    reference.Transformation =
                        ConstructTransformationData(referenceSequenceNodes.Current, @"TransformationMatrix");

                    // A duplicate node ID makes Add throw ArgumentException, which is reported as
                    // a corrupted file and skips that node; the remaining nodes still load.
                    startUpState.HierarchyReferences.Add(reference.ID, reference);
                    #endregion
                }
                catch (NullReferenceException nullRef)
                {
                    DisplayError(@"PopulateStartUpCollection: " + nullRef.Message);
                }
                catch (ArgumentException)
                {
                    DisplayError(FileCorruptedError);
                }
                catch (Quaranor.Exceptions.Base xmlErr)
                {
                    DisplayError(@"PopulateStartUpCollection: " + xmlErr.Message);
                }
            }

            // When deferred, the caller must call PopulateHierarchy once the hierarchy is ready.
            if (!delayHierarchyLoad)
            {
                PopulateHierarchy();
            }
        }

        /// <summary>
        /// Parses the scenestate.xml to return a Matrix4x4 Object containing a transforming
        /// matrix.
        /// </summary>
        /// <param name="nodeNavigator">The node to parse for transformation data.</param>
        /// <param name="nodeName">The name of the node to parse for transformation data.</param>
        private IMatrix4x4 ConstructTransformationData(XPathNavigator nodeNavigator, string nodeName)
        {
            IMatrix4x4 mat4x4 = N3DFactory.PrimitivesFactory.CreateMatrix4x4();

            // Starts as the identity matrix, so a node without a matrix element gets no
            // transformation.
            for (int index = 0; index < 4; ++index)
            {
                for (int index1 = 0; index1 < 4; ++index1)
                {
                    mat4x4.Set(index, index1, index == index1 ? 1 : 0);
                }
            }

            try
            {
                XPathNodeIterator nodeMatrix;
                nodeMatrix = XPathCache.Select(XPATH_CHILD_STRING + nodeName,
                    nodeNavigator, NamespaceManager);
                if (nodeMatrix.MoveNext())
                {
                    // The identity is replaced with a new matrix before the stored rows are
                    // written, so the stored rows fill it completely.
                    mat4x4 = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                    // Each child of the matrix element is read as one row of x, y, z and w.
                    // Exactly four rows are read in order, and the rows are not checked against
                    // their element names.
                    nodeMatrix.Current.MoveToFirstChild();
                    for (int index = 0; index < 4; ++index)
                    {
                        IVector4 rowVector =
                            N3DFactory.PrimitivesFactory.CreateVector4(System.Convert.ToDouble(nodeMatrix.Current.GetAttribute(XML_ATTRIBUTE_X, ""), CultureInfo.InvariantCulture),
                             System.Convert.ToDouble(nodeMatrix.Current.GetAttribute(XML_ATTRIBUTE_Y, ""), CultureInfo.InvariantCulture),
                             System.Convert.ToDouble(nodeMatrix.Current.GetAttribute(XML_ATTRIBUTE_Z, ""), CultureInfo.InvariantCulture),
                             System.Convert.ToDouble(nodeMatrix.Current.GetAttribute(XML_ATTRIBUTE_W, ""), CultureInfo.InvariantCulture));
                        for (int x = 0; x < 4; x++)
                        {
                            mat4x4.Set(index, x, rowVector.Get(x));
                        }
                        nodeMatrix.Current.MoveToNext();
                    }
                }
            }
            catch (NullReferenceException nullError)
            {
                System.Windows.Forms.MessageBox.Show(@"ConstructTransformationData: " + nullError.Message);
            }
            catch (Quaranor.Exceptions.Base xmlError)
            {
                System.Windows.Forms.MessageBox.Show(@"ConstructTransformationData: " + xmlError.Message);
            }

            return mat4x4;
        }

        /// <summary>
        /// NOTE: Call when the start up assuming the data stored in the start up is forced to the current version
        ///  the currently loaded version is needed to do selective data developermental fixups.
        /// </summary>
        /// <param name="hierarchyNavigator">The header node of the start-up data.</param>
        private void CaptureCurrentlyLoadedVersion(XPathNavigator hierarchyNavigator)
        {
            Precondition.ArgumentNotNull(hierarchyNavigator, @"hierarchyNavigator");

            XPathNodeIterator iter = hierarchyNavigator.SelectDescendants(XML_TAG_METADATA, StartUpDataLoader.SCENESTATE_NAMESPACE_URI, false);
            if (iter.MoveNext())
            {
                // A missing or badly formed version attribute makes the Version constructor throw;
                // with no metadata element the current data version is kept.
                m_CurrentLoadedVersion = new Version(iter.Current.GetAttribute(XML_ATTRIBUTE_VERSION, string.Empty));
            }
        }

        private void LoadVisibleCallouts(XPathNavigator hierarchyNavigator)
        {
            Precondition.ArgumentNotNull(hierarchyNavigator, @"hierarchyNavigator");

            EventHub hub = EventHubController.Instance[EventHubKey];

            XPathNodeIterator visibleCalloutsIterator = hierarchyNavigator.Select(@"descendant::*[local-name()='CalloutBox']");
            List<string> calloutIds = new List<string>();

            while (visibleCalloutsIterator.MoveNext())
            {
                calloutIds.Add(visibleCalloutsIterator.Current.GetAttribute(ID, string.Empty));
            }

            m_StartUpState.VisibleCalloutIds = calloutIds;
        }

        private void LoadEnabledConstraints(XPathNavigator enabledConstraintElement)
        {
            // Both collections are cleared first so a second EnabledConstraints element replaces
            // rather than merges.
            m_StartUpState.EnabledConstraints.Clear();
            m_StartUpState.AnimatedConstraints.Clear();

            XPathNodeIterator constraintIterator = enabledConstraintElement.SelectChildren(ConstraintElementName,
                SCENESTATE_NAMESPACE_URI);

            while (constraintIterator.MoveNext())
            {
                string constraintName = constraintIterator.Current.GetAttribute(ConstraintNameAttribute, string.Empty);
                m_StartUpState.EnabledConstraints.Add(constraintName);

                string currentTime = constraintIterator.Current.GetAttribute(ConstraintCurrentTimeAttribute,
                    string.Empty);
                // Only constraints carrying a currentTime count as animated; the value uses the
                // XML duration format, for example "PT1.5S" for 1.5 seconds.
                if (!String.IsNullOrEmpty(currentTime))
                {
                    m_StartUpState.AnimatedConstraints.Add(constraintName, XmlConvert.ToTimeSpan(currentTime));
                }
            }
        }

        private void LoadFlowStateReferences(XPathNavigator flowStateReferencesElementNavigator)
        {
            FlowManagement.FlowStateReferencesLoader loader = new FlowManagement.FlowStateReferencesLoader();

            RallaLia.Extensibility.KnowledgeObject.Flows.StateReferences.IFlowStateReferences flowStateReferences =
                loader.LoadFromFlowStateReferencesElement(flowStateReferencesElementNavigator);

            m_StartUpState.FlowStateReferences = flowStateReferences;
        }

        #endregion
    }
}
