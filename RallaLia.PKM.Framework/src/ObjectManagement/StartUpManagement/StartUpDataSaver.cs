using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Xml;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.DataTransport;
using RallaLia.PKM.Framework.ObjectManagement.ClippingManagement;
using RallaLia.PKM.Framework.ObjectManagement.FlowManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.XML;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Flows.StateReferences;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;

namespace RallaLia.PKM.Framework.ObjectManagement.StartUpManagement
{
    /// <summary>
    /// Writes start up data to a stream
    /// </summary>
    public class StartUpDataSaver : BaseDataSaver
    {
        #region Constants

        /// <summary>
        /// Constant which holds the PNG file extensions.
        /// </summary>
        public static readonly string PngFileExtension=".png";
        /// <summary>
        /// Constant which holds the JPG file extensions.
        /// </summary>
        public static readonly string JpgFileExtension=".jpg";
        /// <summary>
        /// Constant which holds the "\" string.
        /// </summary>
        private static readonly string Slash="\\";
        /// <summary>
        /// Constant which holds the VisibleCallouts element name.
        /// </summary>
        private static readonly string VisbibleCalloutsElmentName="VisibleCallouts";
        /// <summary>
        /// Constant which holds the CalloutBox element name.
        /// </summary>
        private static readonly string CalloutBoxElmentName="CalloutBox";
        /// <summary>
        /// Constant which holds the Id string.
        /// </summary>
        private static readonly string ID="ID";
        /// <summary>
        /// Constant which holds the CollapsedNodes element name.
        /// </summary>
        private static readonly string CollapsedNodesElmentName="CollapsedNodes";
        /// <summary>
        /// Constant which holds the CollapsedNode element name.
        /// </summary>
        private static readonly string CollapsedNodeChildElmentName="CollapsedNode";
        /// <summary>
        /// Constant which holds the EnabledConstraints element name.
        /// </summary>
        private static readonly string EnabledConstraintsElementName="EnabledConstraints";
        /// <summary>
        /// Constant which holds the Constraint element name.
        /// </summary>
        private static readonly string ConstraintElementName="Constraint";
        /// <summary>
        /// Constant which holds the name attribute for constraints.
        /// </summary>
        private static readonly string ConstraintNameAttribute="name";
        /// <summary>
        /// Constant which holds the currentTime attribute for constraints.
        /// </summary>
        private static readonly string ConstraintCurrentTimeAttribute="currentTime";

        /// <summary>
        /// The name of the element that contains the information about the <see cref="T:LineDrawingDetail"/> setting.
        /// </summary>
        private static readonly string LineDrawingName="LineDrawing";

        /// <summary>
        /// The name of the attribute on the element that contains the information about the <see cref="T:LineDrawingDetail"/> setting.
        /// </summary>
        private static readonly string LineDrawingDetailValue="detail";

        /// <summary>
        /// This is a format for an image name.
        /// </summary>
        private static readonly string ImageNameFormat="{0}{1}";

        /// <summary>
        /// The prefix for the Scene State namespace.
        /// </summary>
        private const string SCENESTATE_NAMESPACE_PREFIX="sceneState";

        /// <summary>
        /// The URI for the Scene State namespace.
        /// </summary>
        private const string SCENESTATE_NAMESPACE_URI="urn:rallalia:pkm:sceneState";
        #endregion Constants

        #region CTORS
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="eventHubKey"></param>
        /// <param name="context"></param>
        public StartUpDataSaver(object eventHubKey, KnowledgeObjectContext context)
            : base(eventHubKey, context)
        {
        }
        #endregion CTORS
       
        #region PUBLIC_FUNCTIONS
        /// <summary>
        /// Saves all available data into a stream
        /// </summary>
        /// <param name="fileStream">The stream to which to save information</param>
        /// <param name="fileFinder">The fileFinder to gain access to required files</param>
        public void SaveData(Stream fileStream, FileFinder fileFinder)
        {
            // Every element in this document is created with the same prefix and URI, so they all
            // serialise in the one sceneState namespace.
            XmlDocument startUpDocument=new XmlDocument();
            XmlElement documentRoot=startUpDocument.CreateElement(
                SCENESTATE_NAMESPACE_PREFIX,
                "SceneState",
                SCENESTATE_NAMESPACE_URI);

            // Must run first. It puts metadata as the root's first child and attaches the root to
            // the document before anything else is added.
            BuildMetadata(startUpDocument, documentRoot);

            IKnowledgeObjectConfiguration activeConfiguration=m_KnowledgeObjectContext.ActiveConfiguration;
            // Both casts require the concrete manager and state types. Any other implementation
            // throws InvalidCastException here.
            StartUpDataManager loadManager=(StartUpDataManager)activeConfiguration.StartUpDataManager;
            StartUpState startUpState=(StartUpState)loadManager.StartUpState;

            // The order of these calls sets the order of the root's children: metadata, visible
            // callouts, enabled constraints, then the start-up parts in BuildStartUp's order.
            BuildVisibleCallouts(startUpDocument, startUpState, documentRoot);
            BuildEnabledConstraints(startUpDocument, startUpState, documentRoot);
            BuildStartUp(startUpDocument, startUpState, documentRoot);

            // The image file is rewritten before the XML is saved, so the background file on disk
            // already matches by the time the document is written.
            if(startUpState.BackgroundImageModified)
            {
                ResaveBackgroundImage(startUpState, fileFinder);
            }

            // Save everything to XML
            startUpDocument.Save(fileStream);
        }

        /// <summary>
        /// This allow the removal of invalid constraints. This is done via a simple name convention for constraints.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="sourceDocument">The source document.</param>
        /// <param name="constraintsToRemove">The constraints to remove.</param>
        internal static void RemoveInvalidConstraintsFromXml(IKnowledgeObjectContext context, XmlDocument sourceDocument, ICollection<IConstraint> constraintsToRemove)
        {
            Precondition.ArgumentNotNull(sourceDocument, "sourceDocument");
            Precondition.ArgumentNotNull(constraintsToRemove, "constraintsToRemove");

            // The arguments are checked here, then the work is handed to the two-argument
            // overload.
            RemoveInvalidConstraintsFromXml(sourceDocument, constraintsToRemove);
        }

        #endregion

        #region IMPLEMENTATION    
        /// <summary>
        /// Gets the transformation information.
        /// </summary>
        /// <param name="version">The version.</param>
        /// <param name="dataReferenceType">Type of the data reference.</param>
        /// <param name="schemaLocations">The schema locations.</param>
        /// <param name="transforms">The transforms.</param>
        protected override void GetTransformationInformation(Version version, out string dataReferenceType, out StringCollection schemaLocations, out ArrayList transforms)
        {
            // The data reference type matches the local name of the root element written by
            // SaveData.
            dataReferenceType="SceneState";
            schemaLocations=new StringCollection {StartUpDataManager.SchemaLocation};

            // The transforms depend on the version passed in; this method only forwards it to the
            // manager.
            transforms = StartUpDataManager.PrepareTransformCollections(version);
        }
        
        /// <summary>
        /// Re-saves the background image as an image with an unique name.
		/// </summary>
        /// <param name="receivedStartUpState">The received start up state.</param>
        /// <param name="fileFinder">The file finder.</param>
        private void ResaveBackgroundImage(StartUpState receivedStartUpState, FileFinder fileFinder)
        {
            Precondition.ArgumentNotNull(receivedStartUpState, "receivedStartUpState");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            // With no image, nothing is written or deleted, and BackgroundImageModified stays
            // true.
            if(receivedStartUpState.BackgroundImage != null)
            {
                // We need to determine the format already on creation or there will be some format transparency loss (bmp is translated to png).
                using(Stream imageStream=new MemoryStream())
                {
                    IEmbeddedImage image=receivedStartUpState.BackgroundImage;
                    Image currentImage=image.Image;
                    ImageFormat imageFormat=currentImage.RawFormat;
                    // A BMP is re-encoded as PNG, so transparency survives and the file gets the
                    // .png extension.
                    if(imageFormat.Equals(ImageFormat.Bmp))
                    {
                        imageFormat=ImageFormat.Png;
                    }

                    // Save image to memory (Must be done becasue a stream cannot be seeked when saving an image.)
                    currentImage.Save(imageStream, imageFormat);

                    // Only PNG output (a converted BMP included) gets .png. Every other format is
                    // named .jpg, whatever RawFormat it was actually saved in.
                    string fileExtension=imageFormat.Equals(ImageFormat.Png) ? PngFileExtension : JpgFileExtension;

                    // Get file path for image name.
                    string configName=ConfigurationsManager.GetConfigurationFolderPath(fileFinder,
                                                                                        new Guid(
                                                                                            m_KnowledgeObjectContext.
                                                                                                ActiveConfiguration.
                                                                                                ID))+Slash;

                    string imageName=image.ImageGuid+fileExtension;
                    // The result is the configuration folder, a trailing backslash, the image GUID
                    // and the extension. The GUID comes from the embedded image, so re-saving the
                    // same image reuses the same file name.
                    string imagePath=string.Format(ImageNameFormat, configName, imageName);

                    // Delete existing image
                    foreach(string imageCandidate in fileFinder.Folder.Files(configName))
                    {
                        string pathExtension=Path.GetExtension(imageCandidate).ToLower();
                        if(pathExtension==PngFileExtension || pathExtension==JpgFileExtension)
                        {
                            fileFinder.Folder.Delete(configName+imageCandidate);
                        }
                    }

                    // Save image again.
                    imageStream.Position=0;
                    fileFinder.SaveStream(imagePath, imageStream);
                    // The flag is cleared only after the stream has been saved. If anything above
                    // throws, it stays set and the next SaveData tries again.
                    receivedStartUpState.BackgroundImageModified=false;
                }
            }
        }

        /// <summary>
        /// This function builds up an XML representation of the received start up
        /// data into the specified XML document
        /// </summary>
        /// <param name="startUpDocument">The XML document to build the XML up in</param>
        /// <param name="startUpState">The start up data</param>
        /// <param name="parentNode">The parent XML node of the XML start up node</param>
        private void BuildStartUp(XmlDocument startUpDocument, StartUpState startUpState, XmlElement parentNode)
        {
            Precondition.Check(startUpDocument!=null, "StartUpDataSaver: startUpDocument cannot be null.");
            Precondition.Check(startUpState!=null, "StartUpDataSaver: startUpNodes cannot be null.");
            Precondition.Check(parentNode!=null, "StartUpDataSaver: parentNode cannot be null.");

            BuildHierarchyStartUpState(startUpDocument, startUpState, parentNode);
            BuildCollapsedNodes(startUpDocument, startUpState, parentNode);
            BuildBackgroundStartUpState(startUpDocument, startUpState, parentNode);
            BuildViewStateStartUp(startUpDocument, startUpState, parentNode);
            BuildClippingStartUp(startUpDocument, startUpState, parentNode);
            BuildCameraStartUp(startUpDocument, startUpState, parentNode);
            BuildFlowStateReferences(startUpDocument, startUpState, parentNode);
           }

        /// <summary>
        /// Occues the start Up state for the camera
        /// </summary>
        /// <param name="startUpDocument">The start Up Document</param>
        /// <param name="startUpState">The start Up State</param>
        /// <param name="parentNode">The parent Node</param>
        private void BuildCameraStartUp(XmlDocument startUpDocument, StartUpState startUpState, XmlElement parentNode)
        {
            XmlElement cameraElement=startUpDocument.CreateElement(
                SCENESTATE_NAMESPACE_PREFIX,
                "Camera",
                SCENESTATE_NAMESPACE_URI);

            XmlElement activeViewElement=startUpDocument.CreateElement(
                SCENESTATE_NAMESPACE_PREFIX,
                "ActiveView",
                SCENESTATE_NAMESPACE_URI);

            // ActiveView always holds exactly one ViewNode.
            BuildViewNode(activeViewElement, startUpState.ActiveView, startUpDocument);
            cameraElement.AppendChild(activeViewElement);

            XmlElement viewsElement=startUpDocument.CreateElement(
                SCENESTATE_NAMESPACE_PREFIX,
                "CurrentViews",
                SCENESTATE_NAMESPACE_URI);

            // Each current view becomes a ViewNode under CurrentViews. An empty list still writes
            // an empty CurrentViews element.
            foreach(ViewReference currentView in startUpState.CurrentViews)
            {
                BuildViewNode(viewsElement, currentView, startUpDocument);
            }
            cameraElement.AppendChild(viewsElement);

            parentNode.AppendChild(cameraElement);
        }

        /// <summary>
        /// Creates the defintion of a single view.
        /// </summary>
        /// <param name="parentNode">The Parent Node</param>
        /// <param name="view">The view</param>
        /// <param name="startUpDocument">The start Up Document</param>
        private void BuildViewNode(
            XmlElement parentNode,
            IViewReference view,
            XmlDocument startUpDocument)
        {
            XmlElement viewNode = startUpDocument.CreateElement(
                SCENESTATE_NAMESPACE_PREFIX,
                "ViewNode",
                SCENESTATE_NAMESPACE_URI);

            XmlAttribute longitudeAttribute = startUpDocument.CreateAttribute(string.Empty, "Longitude", string.Empty);
            // View values are written with the invariant culture, so their text does not depend
            // on the current culture's number format.
            longitudeAttribute.Value = view.Longitude.ToString(CultureInfo.InvariantCulture);
            viewNode.Attributes.Append(longitudeAttribute);

            XmlAttribute latitudeAttribute = startUpDocument.CreateAttribute(string.Empty, "Latitude", string.Empty);
            latitudeAttribute.Value = view.Latitude.ToString(CultureInfo.InvariantCulture);
            viewNode.Attributes.Append(latitudeAttribute);

            XmlAttribute rotationAttribute = startUpDocument.CreateAttribute(string.Empty, "Rotation", string.Empty);
            rotationAttribute.Value = view.Rotation.ToString(CultureInfo.InvariantCulture);
            viewNode.Attributes.Append(rotationAttribute);

            XmlAttribute zoomAttribute = startUpDocument.CreateAttribute(string.Empty, "Zoom", string.Empty);
            zoomAttribute.Value = view.Zoom.ToString(CultureInfo.InvariantCulture);
            viewNode.Attributes.Append(zoomAttribute);

            XmlAttribute targetXAttribute = startUpDocument.CreateAttribute(string.Empty, "TargetX", string.Empty);
            targetXAttribute.Value=view.Target.X.ToString(CultureInfo.InvariantCulture);
            viewNode.Attributes.Append(targetXAttribute);

            XmlAttribute targetYAttribute = startUpDocument.CreateAttribute(string.Empty, "TargetY", string.Empty);
            targetYAttribute.Value = view.Target.Y.ToString(CultureInfo.InvariantCulture);
            viewNode.Attributes.Append(targetYAttribute);

            XmlAttribute targetZAttribute = startUpDocument.CreateAttribute(string.Empty, "TargetZ", string.Empty);
            targetZAttribute.Value = view.Target.Z.ToString(CultureInfo.InvariantCulture);
            viewNode.Attributes.Append(targetZAttribute);

            parentNode.AppendChild(viewNode);
        }

        /// <summary>
        /// This function expects a valid XML document and builds the XML elements for
        /// the specified clipping planes.
        /// </summary>
        /// <param name="startUpDocument">The XML document to build the XML for.</param>
        /// <param name="startUpState">The start up data containing the clipping information</param>
        /// <param name="parentNode">The XML parent node </param>
        private void BuildClippingStartUp(XmlDocument startUpDocument, StartUpState startUpState, XmlElement parentNode)
        {
            // Create clippings root node
            XmlElement clipsSetElement=startUpDocument.CreateElement(SCENESTATE_NAMESPACE_PREFIX,
                                                                     "Clips",
                                                                     SCENESTATE_NAMESPACE_URI);

            ArrayList clips=startUpState.ClipPlaneSets;
            foreach(ClipPlaneSet clipSet in clips)
            {
                // Empty clip plane sets produce no ClipSet element. The Clips element itself is
                // always written, even when it has no children.
                if(clipSet.Count==0)
                {
                    continue;
                }

                // Create a clipset
                XmlElement clipSetElement=startUpDocument.CreateElement(SCENESTATE_NAMESPACE_PREFIX,
                                                                         "ClipSet", 
                                                                         SCENESTATE_NAMESPACE_URI);

                // The environment element is added before any Clip children, so when present it is
                // the first child of the ClipSet.
                if(clipSet.EnvironmentData!=null)
                {
                    AnimationDataSaver.AddClipEnvironmentElement(
                        clipSet.EnvironmentData, 
                        ref clipSetElement,
                        ref startUpDocument,
                        SCENESTATE_NAMESPACE_PREFIX,
                        SCENESTATE_NAMESPACE_URI);
                }

                // Add clips to clipset
                foreach(ClipPlane clip in clipSet.ClipPlanes)
                {
                    // Create a clip XML node
                    XmlElement clipElement=startUpDocument.CreateElement(SCENESTATE_NAMESPACE_PREFIX,
                                                                         "Clip", 
                                                                         SCENESTATE_NAMESPACE_URI);

                    XmlAttribute xAttribute=startUpDocument.CreateAttribute(String.Empty, "x", String.Empty);
                    // The plane normal and D value are written with the invariant culture, so their
                    // text does not depend on the current culture's number format.
                    xAttribute.Value=clip.NormalVector.X.ToString(CultureInfo.InvariantCulture);
                    clipElement.Attributes.Append(xAttribute);

                    XmlAttribute yAttribute=startUpDocument.CreateAttribute(String.Empty, "y", String.Empty);
                    yAttribute.Value=clip.NormalVector.Y.ToString(CultureInfo.InvariantCulture);
                    clipElement.Attributes.Append(yAttribute);

                    XmlAttribute zAttribute=startUpDocument.CreateAttribute(String.Empty, "z", String.Empty);
                    zAttribute.Value=clip.NormalVector.Z.ToString(CultureInfo.InvariantCulture);
                    clipElement.Attributes.Append(zAttribute);

                    XmlAttribute dAttribute = startUpDocument.CreateAttribute(String.Empty, "DValue", String.Empty);
                    dAttribute.Value = clip.DValue.ToString(CultureInfo.InvariantCulture);
                    clipElement.Attributes.Append(dAttribute);

                    // The orientation is stored as the integer value of the enum, not its name.
                    XmlDataTransportHelper.AddAttributeToElement(
                        ref clipElement,
                        AnimationDataSaver.AttributeOrientation,
                        XmlConvert.ToString((int)clip.Orientation),
                        ref startUpDocument);

                    // Add clip to clipset
                    clipSetElement.AppendChild(clipElement);
                }

                // Add it to start up document
                clipsSetElement.AppendChild(clipSetElement);
            }

            // Add the clippings node
            parentNode.AppendChild(clipsSetElement);
        }

        /// <summary>
        /// This function expects a valid XML document and builds the XML elements for
        /// the specified view state.
        /// </summary>
        /// <param name="startUpDocument">The XML document to build the XML for.</param>
        /// <param name="startUpState">The start up data containing the view state.</param>
        /// <param name="parentNode">The XML parent node.</param>
        private void BuildViewStateStartUp(XmlDocument startUpDocument, StartUpState startUpState, XmlElement parentNode)
        {
            XmlElement viewStateElement=startUpDocument.CreateElement(SCENESTATE_NAMESPACE_PREFIX,
                                                                       "ViewState", 
                                                                       SCENESTATE_NAMESPACE_URI);

            XmlAttribute nameAttribute=startUpDocument.CreateAttribute(String.Empty, "State", String.Empty);
            // The view state is stored by its enum name.
            nameAttribute.Value=startUpState.ViewState.ToString();
            viewStateElement.Attributes.Append(nameAttribute);

            parentNode.AppendChild(viewStateElement);

            // Also save line drawing detail.
            float? lineDetail=startUpState.LineDrawingDetailLevel;
            // The LineDrawing element is written only when a detail level is set. It is a sibling
            // of ViewState under the parent, not a child of it.
            if(lineDetail.HasValue)
            {
                XmlElement lineDetailLevel=startUpDocument.CreateElement(SCENESTATE_NAMESPACE_PREFIX,
                                                                       LineDrawingName,
                                                                       SCENESTATE_NAMESPACE_URI);
                lineDetailLevel.SetAttribute(LineDrawingDetailValue, startUpState.LineDrawingDetailLevel.ToString());
                parentNode.AppendChild(lineDetailLevel);
            }
        }

        /// <summary>
        /// This function expects a valid XML document and builds the XML elements for
        /// the received background color
        /// </summary>
        /// <param name="startUpDocument">The XML document to build the XML start up elements in</param>
        /// <param name="startUpState">The start up data containing a background color to save</param>
        /// <param name="parentNode">The XML parent node</param>
        private void BuildBackgroundStartUpState(XmlDocument startUpDocument, StartUpState startUpState, XmlElement parentNode)
        {
            XmlElement backgroundElement=startUpDocument.CreateElement(SCENESTATE_NAMESPACE_PREFIX,
                                                                       "Background", 
                                                                       SCENESTATE_NAMESPACE_URI);
            
            // IsImageBackground is true exactly when an image is present. imageGuid and imageName
            // are written only in that case.
            bool isBackGroundImage=startUpState.BackgroundImage!=null;

            // Element for the node list
            XmlAttribute useBackdropAttribute=startUpDocument.CreateAttribute(String.Empty, "IsImageBackground", String.Empty);
            useBackdropAttribute.Value=XmlConvert.ToString(isBackGroundImage);
            backgroundElement.Attributes.Append(useBackdropAttribute);         
            if(isBackGroundImage)   
            {
                // Element for the graphical item ID.
                backgroundElement.SetAttribute("imageGuid", startUpState.BackgroundImage.ImageGuid.ToString());
                backgroundElement.SetAttribute("imageName", startUpState.BackgroundImage.ImageName);
            }

            // Element for the Alpha RenderStates.Color.
            XmlAttribute aColorAttribute=startUpDocument.CreateAttribute(String.Empty, "alpha", String.Empty);
            // The colour components are always written, even when an image is used. Each is a byte
            // written as a decimal from 0 to 255.
            aColorAttribute.Value=startUpState.BackgroundColor.A.ToString();
            backgroundElement.Attributes.Append(aColorAttribute);
            
            // Element for the Red RenderStates.Color.
            XmlAttribute rColorAttribute=startUpDocument.CreateAttribute(String.Empty, "red", String.Empty);
            rColorAttribute.Value=startUpState.BackgroundColor.R.ToString();
            backgroundElement.Attributes.Append(rColorAttribute);
            
            // Element for the Green RenderStates.Color.
            XmlAttribute gColorAttribute=startUpDocument.CreateAttribute(String.Empty, "green", String.Empty);
            gColorAttribute.Value=startUpState.BackgroundColor.G.ToString();
            backgroundElement.Attributes.Append(gColorAttribute);
            
            // Element for the Blue RenderStates.Color.
            XmlAttribute bColorAttribute=startUpDocument.CreateAttribute(String.Empty, "blue", String.Empty);
            bColorAttribute.Value=startUpState.BackgroundColor.B.ToString();
            backgroundElement.Attributes.Append(bColorAttribute);

            parentNode.AppendChild(backgroundElement);
        }

        /// <summary>
        /// This function expects a valid XML document and builds the XML elements for
        /// the received start up
        /// </summary>
        /// <param name="startUpDocument">The XML document to build the XML start up elements in</param>
        /// <param name="startUpState">The start up data containing the information to save</param>
        /// <param name="parentNode">The XML parent node.</param>
        private void BuildHierarchyStartUpState(XmlDocument startUpDocument, StartUpState startUpState, XmlElement parentNode)
        {
            Precondition.Check(startUpDocument!=null, "StartUpDataSaver: startUpDocument cannot be null.");
            // Only the hierarchy references are checked; startUpState itself is dereferenced here
            // first, so a null state throws NullReferenceException.
            Precondition.Check(startUpState.HierarchyReferences!=null, "StartUpDataSaver: StartUpNodes cannot be null.");
            Precondition.Check(parentNode!=null, "StartUpDataSaver: parentNode cannot be null.");

            // An XmlException or NullReferenceException raised while building the nodes only shows
            // a message box and is swallowed. The Nodes element is then never appended, so the
            // saved document has no Nodes element at all, and SaveData carries on and writes the
            // rest.
            try
            {
                // Element for the node list
                XmlElement nodesElement=startUpDocument.CreateElement(SCENESTATE_NAMESPACE_PREFIX, 
                                                                           "Nodes",
                                                                           SCENESTATE_NAMESPACE_URI); 

                // For all nodes: save transformation matrix
                foreach(HierarchyReference currentNode in startUpState.HierarchyReferences.Values)
                {
                    XmlElement nodeElement=startUpDocument.CreateElement(SCENESTATE_NAMESPACE_PREFIX, 
                                                                          "Node", 
                                                                          SCENESTATE_NAMESPACE_URI);

                    // Element for the node ID
                    XmlAttribute nodeIdAttribute=startUpDocument.CreateAttribute(String.Empty, "hierarchyNodeId", String.Empty);
                    nodeIdAttribute.Value=currentNode.ID;
                    nodeElement.Attributes.Append(nodeIdAttribute);  

                    // Visible attribute output. Special case is the scope, it has to be visible.
                    XmlAttribute visibleAttribute=startUpDocument.CreateAttribute(String.Empty, "visible", String.Empty);
                    // The hierarchy is collected again for every node in the loop. The result
                    // depends on the live scene, not on the stored start-up state.
                    IHierarchyNodeCollection allParts=m_KnowledgeObjectContext.HierarchyRoot.Collect(Framework.ObjectManagement.HierarchyManagement.NodeCollector.Selector.PartNodes&Framework.ObjectManagement.HierarchyManagement.NodeCollector.Selector.VisibleNodes);
                    // In the Context view state, a node that is currently a visible part in the
                    // live hierarchy is always written as visible="true", whatever its stored
                    // Visible flag says. In any other view state the stored flag is written
                    // unchanged.
                    if(startUpState.ViewState.Equals(StartUpDataManager.ViewStates.Context) &&allParts!=null && allParts.Contains(currentNode.ID))
                    {
                        visibleAttribute.Value="true";
                    }
                    else
                    {
                        // bool.ToString gives "True" or "False". Lowering it yields the "true" and
                        // "false" form that XML booleans use.
                        visibleAttribute.Value=currentNode.Visible.ToString().ToLower();
                    }
                    nodeElement.Attributes.Append(visibleAttribute);                    

                    // Element for the selected attribute
                    XmlAttribute selectedAttribute=startUpDocument.CreateAttribute(String.Empty, "selected", String.Empty);
                    selectedAttribute.Value=currentNode.Selected.ToString().ToLower();
                    nodeElement.Attributes.Append(selectedAttribute);

                    // Element for the transformation matrix of any transformation that
                    // is not the identity matrix
                    nodeElement.AppendChild(ExtractTransformationMatrix(currentNode.Transformation,
                                                                        startUpDocument, 
                                                                        "TransformationMatrix"));

                    // Add curren node to XML node list
                    nodesElement.AppendChild(nodeElement);

                }

                // add the start up state node to the parent node
                parentNode.AppendChild(nodesElement);
            }
            catch(XmlException x)
            {
                // The message names BuildStartUp, although the failure happened while building the
                // hierarchy nodes.
                System.Windows.Forms.MessageBox.Show("StartUpDataSaver.BuildStartUp: "+x.Message);
            }
            catch(NullReferenceException nex)
            {
                System.Windows.Forms.MessageBox.Show("StartUpDataSaver.BuildStartUp: "+nex.Message);
            }
        }

        /// <summary>
        /// This function receives a valid IMatrix4x4 matrix an XML document promise
        /// and returns an XML element with a 4x4 Matrix filled with the data from the
        /// IMatrix4x4.
        /// </summary>
        /// <param name="transformationMatrix">The matrix to extract the values from</param>
        /// <param name="startUpDocument">XML Document to build the XML String in</param>
        /// <param name="nodeName">The name to set for the matrix element</param>
        /// <returns>Returns an XML element with the matrix values</returns>
        private XmlElement ExtractTransformationMatrix(
            IMatrix4x4 transformationMatrix,
            XmlDocument startUpDocument, 
            string nodeName)
        {
            Precondition.Check(transformationMatrix!=null, "StartUpDataSaver: transformationMatrix cannot be null.");
            Precondition.Check(startUpDocument!=null, "StartUpDataSaver: startUpDocument cannot be null.");

            XmlElement matrixElement=startUpDocument.CreateElement(SCENESTATE_NAMESPACE_PREFIX, nodeName, SCENESTATE_NAMESPACE_URI);

            try
            {
                // Create nodes for the matrix elements (row)
                for(int row=0; row<4; row++)
                {
                    // Create the element containing the row information
                    XmlElement rowElement=startUpDocument.CreateElement(SCENESTATE_NAMESPACE_PREFIX, "Vector4", SCENESTATE_NAMESPACE_URI);
                    // Create the element for the column information
                    for(int column=0; column<4; column++)
                    {
                        XmlAttribute colElement=null;
                        // The column only ranges over 0..3 and each case sets colElement, so it is
                        // never null when its value is assigned below.
                        switch(column)
                        {
                            case 0:
                                colElement=startUpDocument.CreateAttribute(String.Empty, "x", String.Empty);
                                break;
                            case 1:
                                colElement=startUpDocument.CreateAttribute(String.Empty, "y", String.Empty);
                                break;
                            case 2:
                                colElement=startUpDocument.CreateAttribute(String.Empty, "z", String.Empty);
                                break;
                            case 3:
                                colElement=startUpDocument.CreateAttribute(String.Empty, "w", String.Empty);
                                break;
                        }

                        // Append the element with matrix value to the current row
                        colElement.Value=transformationMatrix.Get(row, column).ToString(CultureInfo.InvariantCulture);

                        // Add the column element to the row element
                        rowElement.Attributes.Append(colElement);
                    }

                    // Add the current row element to the matrix element
                    matrixElement.AppendChild(rowElement);
                }
            }
            catch(XmlException x)
            {
                System.Windows.Forms.MessageBox.Show("StartUpDataSaver.ExtractTransformationMatrix: "+x.Message);
            }
            catch(NullReferenceException nex)
            {
                System.Windows.Forms.MessageBox.Show("StartUpDataSaver.ExtractTransformationMatrix: "+nex.Message);
            }

            // When one of the caught exceptions occurs, the element returned may hold fewer than
            // four Vector4 rows or fewer than four attributes in the last row.
            return matrixElement;
        }

        /// <summary>
        /// This function builds a meta data node and appends it to the document root.
        /// </summary>
        /// <param name="sourceDocument">The source document to create the elements.</param>
        /// <param name="documentRoot">The root element for the document.</param>
        private void BuildMetadata(XmlDocument sourceDocument, XmlElement documentRoot)
        {
            Precondition.Check(sourceDocument!=null, "LabelDataSaver.BuildMetadata: sourceDocument is null.");
            Precondition.Check(documentRoot!=null, "LabelDataSaver.BuildMetadata: documentRoot is null.");

            XmlElement metaData=sourceDocument.CreateElement(SCENESTATE_NAMESPACE_PREFIX, "metadata", SCENESTATE_NAMESPACE_URI);

            // This attribute is created without a namespace, unlike the elements, which all use
            // the sceneState prefix and URI.
            XmlAttribute metaDataVersion=sourceDocument.CreateAttribute("version");
            metaDataVersion.Value=ThreeKOKnowledgeObject.CurrentDataVersion;
            metaData.Attributes.Append(metaDataVersion);

            documentRoot.AppendChild(metaData);
            // This is the only place the root element is attached to the document. The other
            // builders append to the root, so the order of the calls in SaveData fixes the order
            // of its children.
            sourceDocument.AppendChild(documentRoot);
        }

        /// <summary>
        /// This functions builds the element which contains all visible callouts toi populate the XMLDocument.
        /// </summary>
        /// <param name="sourceDocument">The source document.</param>
        /// <param name="startUpState">State of the start up.</param>
        /// <param name="documentRoot">The document root.</param>
        private void BuildVisibleCallouts(XmlDocument sourceDocument, StartUpState startUpState, XmlElement documentRoot)
        {
            Precondition.Check(sourceDocument!=null, "LabelDataSaver.BuildMetadata: sourceDocument is null.");
            Precondition.Check(documentRoot!=null, "LabelDataSaver.BuildMetadata: documentRoot is null.");

            XmlElement visibleCalloutsElement=sourceDocument.CreateElement(
                SCENESTATE_NAMESPACE_PREFIX,
                VisbibleCalloutsElmentName,
                SCENESTATE_NAMESPACE_URI);

            foreach(string currentCalloutId in startUpState.VisibleCalloutIds)
            {

                // Callout ids the callout manager no longer knows are dropped, so stale ids are
                // not carried into the saved state.
                if(m_KnowledgeObjectContext.CalloutManager.GetCallout(currentCalloutId)==null)
                {
                    continue;
                }

                XmlElement calloutElement=sourceDocument.CreateElement(SCENESTATE_NAMESPACE_PREFIX, CalloutBoxElmentName, SCENESTATE_NAMESPACE_URI);
                calloutElement.SetAttribute(ID, currentCalloutId);
                visibleCalloutsElement.AppendChild(calloutElement);
            }

            documentRoot.AppendChild(visibleCalloutsElement);
        }

        
        /// <summary>
        /// This function builds the collsapsed nodes element in the XmlDocument  
        /// </summary>
        /// <param name="sourceDocument">The source  document</param>
        /// <param name="startUpState">State of the start up.</param>
        /// <param name="documentRoot">The document root.</param>
        private void BuildCollapsedNodes(XmlDocument sourceDocument, StartUpState startUpState, XmlElement documentRoot)
        {
            Precondition.Check(sourceDocument!=null, "LabelDataSaver.BuildMetadata: sourceDocument is null.");
            Precondition.Check(documentRoot!=null, "LabelDataSaver.BuildMetadata: documentRoot is null.");

            XmlElement collapsedNodesElement=sourceDocument.CreateElement(
                SCENESTATE_NAMESPACE_PREFIX,
                CollapsedNodesElmentName,
                SCENESTATE_NAMESPACE_URI);

            foreach(string nodeId in startUpState.CollapsedNodeIds)
            {
                // Collapsed node ids must be non-empty. Unlike callouts and constraints, they are
                // not checked against the hierarchy before being written.
                Invariant.Check(!string.IsNullOrEmpty(nodeId), "nodeId is null or empty,");

                XmlElement collapsedNodeElement=sourceDocument.CreateElement(SCENESTATE_NAMESPACE_PREFIX, CollapsedNodeChildElmentName, SCENESTATE_NAMESPACE_URI);
                collapsedNodeElement.SetAttribute("hierarchyNodeId", nodeId);
                collapsedNodesElement.AppendChild(collapsedNodeElement);
            }

            documentRoot.AppendChild(collapsedNodesElement);
        }

        /// <summary>
        /// Builds the enabled constraints root element.
        /// </summary>
        /// <param name="sourceDocument">The source document.</param>
        /// <param name="startUpState">State of the start up.</param>
        /// <param name="startupRoot">The startup root.</param>
        private void BuildEnabledConstraints(
            XmlDocument sourceDocument,
            StartUpState startUpState,
            XmlElement startupRoot)
        {
            XmlElement constraintsRootElement=sourceDocument.CreateElement(SCENESTATE_NAMESPACE_PREFIX,EnabledConstraintsElementName,SCENESTATE_NAMESPACE_URI);

            foreach(string constraintName in startUpState.EnabledConstraints)
            {
                // Constraint names the constraint manager cannot resolve are skipped, together
                // with any animation time stored for them.
                if(m_KnowledgeObjectContext.ConstraintManager.GetConstraintByID(constraintName)==null)
                {
                    continue;
                }

                XmlElement constraintElement=sourceDocument.CreateElement(SCENESTATE_NAMESPACE_PREFIX,ConstraintElementName,SCENESTATE_NAMESPACE_URI);
                constraintElement.SetAttribute(ConstraintNameAttribute, constraintName);
                // currentTime is written only for animated constraints. XmlConvert gives a
                // culture-invariant text form.
                if(startUpState.AnimatedConstraints.ContainsKey(constraintName))
                {
                    constraintElement.SetAttribute(ConstraintCurrentTimeAttribute,XmlConvert.ToString(startUpState.AnimatedConstraints[constraintName]));
                }

                constraintsRootElement.AppendChild(constraintElement);
            }

            startupRoot.AppendChild(constraintsRootElement);
        }

        /// <summary>
        /// Builds the flow state references.
        /// </summary>
        /// <param name="startUpDocument">The start up document.</param>
        /// <param name="startUpState">Start up state.</param>
        /// <param name="parentNode">The parent node.</param>
        private static void BuildFlowStateReferences(XmlDocument startUpDocument, StartUpState startUpState, XmlElement parentNode)
        {
            // A new saver is created for every call and writes its elements directly under
            // parentNode.
            FlowStateReferencesSaver referencesSaver=new FlowStateReferencesSaver();

            IFlowStateReferences referencesCollection=startUpState.FlowStateReferences;
            referencesSaver.Save(referencesCollection, startUpDocument, parentNode);
        }
        #endregion IMPLEMENTATION
    }
}
