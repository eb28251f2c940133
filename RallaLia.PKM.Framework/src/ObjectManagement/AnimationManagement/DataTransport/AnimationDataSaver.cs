/*
 * Writes animation data to storage. Key frames go one animation at a time through a
 * BinaryFormatter, then the metadata of all animations is written as one binary collection. Static
 * helpers build the XML for a single key frame: its commands element holds drawings, constraints,
 * clipping, camera views, node transforms, visibility, selection, animated constraints and locked
 * assemblies. Both SaveData overloads write key frames before metadata. The instance methods share
 * the knowledge object context inherited from BaseDataSaver. They use it to reach the active
 * configuration's animation manager, and they change which animations keep their key frames
 * loaded.
 */
using System.Xml;
using RallaLia.PKM.N3DServices;
using System;
using RallaLia.PKM.Framework.ObjectManagement.GraphicDrawingManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using System.Collections;
using System.Collections.Specialized;
using RallaLia.PKM.Diagnostics;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using RallaLia.PKM.Framework.ObjectManagement.ClippingManagement;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.KnowledgeObject.Clipping;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.ObjectManagement.FlowManagement;
using RallaLia.Extensibility.KnowledgeObject.Flows.StateReferences;
using System.Runtime.Serialization;
using RallaLia.PKM.Framework.XML;
using Camera = RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.Extensibility.KnowledgeObject.Camera;

namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.DataTransport
{
    /// <summary>
    /// The modul for saving data from the TDS to the otkm file.
    /// </summary>
    public class AnimationDataSaver: BaseDataSaver
    {

		#region Fields

        private const string X = "x";
        /// <summary>
        /// Local names for the clipEnvironment element and its child elements, written by
        /// AddClipEnvironmentElement.
        /// </summary>
        public static readonly string LocalNameClipEnvironment = "clipEnvironment";
        public static readonly string LocalNameCameraUp = "cameraUp";
        public static readonly string LocalNameCameraRight = "cameraRight";
        public static readonly string LocalNameCameraDirection = "cameraDirection";
        public static readonly string LocalNameCameraTransformation = "cameraTransformation";
        public static readonly string LocalNameExplicitParts = "explicitParts";
        public static readonly string LocalNameExplicitPartsPart = "part";
		
        /// <summary>
        /// Names for the endPoints list written by AddClipEndPointsElement: one point element per
        /// clipping orientation, each with a location child holding the vector.
        /// </summary>
        public static readonly string LocalNameEndPoints = "endPoints";
        public static readonly string LocalNameEndPointsPoint = "point";
        public static readonly string LocalNameEndPointsPointLocation = "location";
		

        /// <summary>
        /// AttributeOrientation is shared by the clip elements of CreateKeyFrameElement and the end
        /// point elements, and in both it carries the orientation as its integer value.
        /// </summary>
        public static readonly string AttributeMode = "mode";
        public static readonly string AttributeExplicitPartsPartId = "id";
        public static readonly string AttributeOrientation = "orientation";
		

        /// <summary>
        /// Element and attribute names for the parts of a key frame's commands element that
        /// CreateKeyFrameElement writes.
        /// </summary>
        private static readonly string GraphicDrawingsElmentName = "GraphicDrawings";
        private static readonly string GraphicDrawingElmentName = "GraphicDrawing";
        private static readonly string ConstraintsElmentName = "Constraints";
        private static readonly string ConstraintElementName = "Constraint";
        private static readonly string ConstraintName = "name";
        private static readonly string ConstraintActiveStatus = "active";
        private static readonly string Y = "y";
        private static readonly string Z = "z";
        private static readonly string W = "w";
        private static readonly string TIME = "time";
        private static readonly string TEST = "test";
				
        private static readonly string NODE = "node";
        private static readonly string HIDE_TEXT = "hideText";
        private static readonly string SHOW_TEXT = "showText";
        private static readonly string TEXT_ID = "textID";
        private static readonly string MODE ="mode" ;
        private static readonly string SET_VIEW_MODE = "setViewMode";
        private static readonly string SHOW_GRAPHIC_INDICATOR = "showGraphicIndicator";
        private static readonly string CAMERA_ID = "cameraID";
        private static readonly string SHOW_CAMERA_FILTER = "showCameraFilter";
        private static readonly string NODE_ID = "hierarchyNodeId";
        private static readonly string LIGHT_MODE = "lightMode";
        private static readonly string SHOW_NODE_LIGHTING = "showNodeLighting";
        private static readonly string SELECTED_NODES= "selectedNodes";
        private static readonly string HIDE_NODE = "hideNode";
        private static readonly string TRANSFORMATION = "transformation";
        private static readonly string SET_NODE_TRANSFORM = "setNodeTransform";
        private static readonly string ZOOM = "zoom";
        private static readonly string ROTATION = "rotation";
        private static readonly string LATITUDE = "latitude";
        private static readonly string LONGITUDE= "longitude";
        private static readonly string PROPERTIES = "properties";
        private static readonly string SET_CAMERA_PROPERTIES = "setCameraProperties";
        private static readonly string CLIP = "clip";
        private static readonly string CLIPPING_SET = "clippingSet";
        private static readonly string CLIPPING_DATA = "clippingData";
        private static readonly string COMMANDS = "commands";
        private static readonly string TARGET = "target";
        private static readonly string DVALUE = "dValue";
        private static readonly string KNOWLEDGE_OBJECT_CONTEXT_STATE = "knowledgeObjectContextState";
        private static readonly string VECTOR4 = "Vector4";
        private static readonly string AUDIO = "audio";
        private static readonly string LineDrawingName = "lineDrawingDetails";
		
        /// <summary>
        /// Names for the AnimatedConstraints and LockedAssemblies lists, which are appended last to
        /// the commands element.
        /// </summary>
        private static readonly string AnimatedConstraintsElmentName = "AnimatedConstraints";
        private static readonly string AnimatedConstraintElementName = "AnimatedConstraint";
        private static readonly string AnimatedConstraintTimeAttribute = "currentTime";
        private static readonly string LockedAssembliesElementName = "LockedAssemblies";
        private static readonly string LockedAssemblyElementName = "LockedAssembly";
        private static readonly string LockedAssemblyIdAttribute = "id";
		

		#endregion Fields

		#region Constructors (1)

		/// <summary>
        /// Initializes a new instance of the <see cref="AnimationDataSaver"/> class.
		/// </summary>
        /// <param name="eventHubKey">The event hub key.</param>
        /// <param name="context">The context.</param>
        /// <pre>
        /// eventHubKey != null;
        /// </pre>
        public AnimationDataSaver(object eventHubKey, KnowledgeObjectContext context)
            : base(eventHubKey, context)
        {
		}	

		#endregion Constructors

		#region Methods

		// Public Methods (4) 

        /// <summary>
        /// Saves the data.
        /// </summary>
        /// <param name="fileFinder">The file finder.</param>
        /// <param name="animationsList">The animations list.</param>
        /// <param name="metadataTargetPath">The metadata target path.</param>
        /// <param name="configurationId">The animation configuration id (currently, this should be the same as the KOC id).</param>
        /// <exception cref="ArgumentNullException"><pre>fileFinder != null</pre></exception>
        /// <exception cref="ArgumentNullException"><pre>animationsList != null</pre></exception>
        /// <exception cref="ArgumentNullException"><pre>configurationId != null</pre></exception>
        /// <exception cref="ArgumentException"><pre>metadataTargetPath != string.Empty</pre></exception>
        /// <exception cref="ArgumentException"><pre>configurationId != string.Empty</pre></exception>
        public void SaveData(FileFinder fileFinder, IReadonlyDictionary<string, IKeyFrameDictionary> animationsList, string metadataTargetPath, string configurationId)
        {
            // The path and configuration id must be non-null and non-empty here. The other
            // overload passes string.Empty as the metadata path to select the default metadata
            // location, and this overload does not accept that.
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Precondition.ArgumentNotNull(animationsList, "animationsList");
            Precondition.ArgumentNotNull(metadataTargetPath, "metadataTargetPath");
            Precondition.ArgumentNotEmpty(metadataTargetPath, "metadataTargetPath");
            Precondition.ArgumentNotNull(configurationId, "configurationId");
            Precondition.ArgumentNotEmpty(configurationId, "configurationId");

            // The collection is stamped with CurrentDataVersion parsed into a Version, and the
            // Version constructor throws if that text cannot be parsed.
            KeyFrameDictionaryMetadataCollection animationsMetadata = new KeyFrameDictionaryMetadataCollection(new Version(ThreeKOKnowledgeObject.CurrentDataVersion));
            foreach (IKeyFrameDictionary keyFrameDictionary in animationsList.Values)
            {
                // Each dictionary goes into the metadata collection through an as-cast, in the
                // order Values yields them. The entries are the same objects that are later passed
                // to SaveAnimationsKeyFrames.
                animationsMetadata.Add(keyFrameDictionary as KeyFrameDictionaryMetadata);
            }

            //Save the animation key frames first: otherwise the user might have selected the animation in the meantime.
            SaveAnimationsKeyFrames(fileFinder, animationsList, configurationId);
            // With an explicit path, SaveAnimationsMetadata writes the metadata to that path under
            // the METADATA_XML name.
            SaveAnimationsMetadata(fileFinder, animationsMetadata, metadataTargetPath);
        }

        /// <summary>
        /// Saves the data.
        /// </summary>
        /// <param name="fileFinder">The file finder.</param>
        /// <exception cref="ArgumentNullException"><paramref name="fileFinder"/> is null.</exception>
        public void SaveData(FileFinder fileFinder)
        {
            // Unlike the first overload, the animations, configuration id and metadata set are all
            // taken from the active configuration of the context.
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            // The active configuration's ID is used as the configuration id, so the key frame
            // files belong to the configuration that is currently active.
            SaveAnimationsKeyFrames(fileFinder, m_KnowledgeObjectContext.ActiveConfiguration.AnimationManager.KeyFrameDictionaries,
                m_KnowledgeObjectContext.ActiveConfiguration.ID);
            // string.Empty selects the branch of SaveAnimationsMetadata that saves under
            // METADATA_XML alone, without a target path.
            SaveAnimationsMetadata(fileFinder, GetCurrentAnimationMetadataCollection(), string.Empty);
        }

		/// <summary>
		/// Fills keyFrameDataElement with the key frame's attributes and one commands child. Node
		/// transforms are written as differences: previousKeyFrame supplies the earlier node
		/// states, and a null previousKeyFrame means the first frame. nodes decides which hidden
		/// states are written. The order of the appends below fixes the order of the children
		/// inside commands.
		/// </summary>
		public static void CreateKeyFrameElement(XmlElement keyFrameDataElement, IKeyFrame keyFrame,IKeyFrame previousKeyFrame, IHierarchyNodeCollection nodes, IKeyFrameDictionary animation,
                                          XmlDocument document, string namespacePrefix, string namespaceUri)
        {
            // TimeSpan.ToString gives the constant format, so for example 1.5 seconds is written
            // as 00:00:01.5000000.
            TimeSpan time = keyFrame.Time;
            XmlDataTransportHelper.AddAttributeToElement(ref keyFrameDataElement, TIME, time.ToString(), ref document);
            // The state is written as its number through Convert.ToInt16, so an enum member with
            // value 2 becomes "2". A value outside the Int16 range would throw OverflowException.
            XmlDataTransportHelper.AddAttributeToElement(ref keyFrameDataElement, KNOWLEDGE_OBJECT_CONTEXT_STATE, Convert.ToInt16(keyFrame.CurrentState).ToString(), ref document); 
            XmlDataTransportHelper.AddAttributeToElement(ref keyFrameDataElement, AUDIO, keyFrame.AudioPath, ref document);

            if (LineDrawingName != null) {
                XmlDataTransportHelper.AddAttributeToElement(ref keyFrameDataElement, LineDrawingName, keyFrame.LineDrawingDetailLevel.ToString(), ref document);
            }

            // command container list element
            var commandHolder = document.CreateElement(namespacePrefix, COMMANDS, namespaceUri);
            // The commands element is attached before it is filled. Children appended later still
            // show up under keyFrameDataElement, because the element is the same node.
            keyFrameDataElement.AppendChild(commandHolder);

            // graphic drawings container element
            var graphicDrawingsHolder = document.CreateElement(namespacePrefix, GraphicDrawingsElmentName, namespaceUri);
            // Drawings are visited in z-order, so their order in the XML records how they are
            // stacked.
            foreach (var element in keyFrame.GraphicDrawingsInZorder) {
                var graphicElement = document.CreateElement(namespacePrefix, GraphicDrawingElmentName, namespaceUri);
               
                // Never Serialize Disposed Control
                if (!(element is Control) || !(element as Control).IsDisposed)
                {
                    Serializer.Serialize(element, graphicElement);

                    // A GraphicDrawing element is appended only when it was serialized, so a
                    // skipped disposed control leaves no empty element behind.
                    graphicDrawingsHolder.AppendChild(graphicElement);
                }
            }
            commandHolder.AppendChild(graphicDrawingsHolder);

            // constraint container element
            {
                var constraintsHolder = document.CreateElement(namespacePrefix, ConstraintsElmentName, namespaceUri);
                // One Constraint element per key: its ID as the name, and the mapped state
                // formatted by XmlConvert as invariant text, for example lowercase true or false
                // for a bool.
                foreach (IConstraint contraint in keyFrame.Constraints.Keys)
                {
                    var constraintElement = document.CreateElement(namespacePrefix, ConstraintElementName, namespaceUri);
                    constraintElement.SetAttribute(ConstraintName, contraint.ID);
                    // The value comes from a second lookup of the same key in the Constraints
                    // dictionary.
                    constraintElement.SetAttribute(ConstraintActiveStatus, XmlConvert.ToString(keyFrame.Constraints[contraint]));
                    constraintsHolder.AppendChild(constraintElement);
                }
                commandHolder.AppendChild(constraintsHolder);
            }

            // clipping container element
            var clippingHolder = document.CreateElement(namespacePrefix, CLIPPING_DATA, namespaceUri);
            
            // clipping sets
            ArrayList clippingSets = keyFrame.ClippingSets;
            
            foreach (ClipPlaneSet clippingSet in clippingSets)
            {
                // A clip plane set with no planes is dropped entirely, together with its
                // environment data.
                if (clippingSet.Count != 0)
                {
                    var clippingSetElement = document.CreateElement(namespacePrefix, CLIPPING_SET, namespaceUri);
                    IClipEnvironment clippingEnvironment = clippingSet.EnvironmentData;
                    // The environment is optional for each set. When it is present, it is written
                    // before the set's clip elements.
                    if (clippingEnvironment != null)
                    {
                        AddClipEnvironmentElement(clippingEnvironment, ref clippingSetElement, ref document, namespacePrefix, namespaceUri);
                    }

                    foreach (ClipPlane clippingPlane in clippingSet.ClipPlanes)
                    {
                        // clip definition
                        var clippingElement = document.CreateElement(namespacePrefix, CLIP, namespaceUri);
                        // Each plane is stored as its normal vector x, y, z and its dValue, plus
                        // its orientation as an integer through XmlConvert, so an orientation with
                        // value 1 becomes "1".
                        XmlDataTransportHelper.AddAttributeToElement(ref clippingElement, X, clippingPlane.NormalVector.X.ToString(), ref document);
                        XmlDataTransportHelper.AddAttributeToElement(ref clippingElement, Y, clippingPlane.NormalVector.Y.ToString(), ref document);
                        XmlDataTransportHelper.AddAttributeToElement(ref clippingElement, Z, clippingPlane.NormalVector.Z.ToString(), ref document);
                        XmlDataTransportHelper.AddAttributeToElement(ref clippingElement, DVALUE, clippingPlane.DValue.ToString(), ref document);
                        XmlDataTransportHelper.AddAttributeToElement(ref clippingElement, AttributeOrientation, XmlConvert.ToString((int) clippingPlane.Orientation),
                                                                     ref document);
                        clippingSetElement.AppendChild(clippingElement);
                    }
                    clippingHolder.AppendChild(clippingSetElement);
                }
            }
            commandHolder.AppendChild(clippingHolder);

            // camera properties
            foreach (DictionaryEntry entry in keyFrame.CameraProperties as CameraPropertiesDictionary)
            {
                var cameraPropertiesElement = document.CreateElement(namespacePrefix, SET_CAMERA_PROPERTIES, namespaceUri);
                // The element is attached to commands first and filled afterwards. The nested
                // blocks below only limit variable scope.
                commandHolder.AppendChild(cameraPropertiesElement);
                
                {
                    // set camera ID
                    XmlDataTransportHelper.AddAttributeToElement(ref cameraPropertiesElement, CAMERA_ID, (string)entry.Key, ref document);
                    var cameraPropertyElement = document.CreateElement(namespacePrefix, PROPERTIES, namespaceUri);
                    cameraPropertiesElement.AppendChild(cameraPropertyElement);
                    {
                        // standard properties
                        CameraViewProperties cameraProperties = (CameraViewProperties)entry.Value;
                        XmlDataTransportHelper.AddAttributeToElement(ref cameraPropertyElement, LONGITUDE, cameraProperties.longitude.ToString(), ref document);
                        XmlDataTransportHelper.AddAttributeToElement(ref cameraPropertyElement, LATITUDE, cameraProperties.latitude.ToString(), ref document);
                        XmlDataTransportHelper.AddAttributeToElement(ref cameraPropertyElement, ROTATION, cameraProperties.rotation.ToString(), ref document);
                        { 
                            var target = document.CreateElement(namespacePrefix, TARGET, namespaceUri);
                            cameraPropertyElement.AppendChild(target);
                            XmlDataTransportHelper.AddAttributeToElement(ref target, X, cameraProperties.target.X.ToString(), ref document);
                            XmlDataTransportHelper.AddAttributeToElement(ref target, Y, cameraProperties.target.Y.ToString(), ref document);
                            XmlDataTransportHelper.AddAttributeToElement(ref target, Z, cameraProperties.target.Z.ToString(), ref document);
                        }
                        XmlDataTransportHelper.AddAttributeToElement(ref cameraPropertyElement, ZOOM, cameraProperties.zoom.ToString(), ref document);
                    }
                }
               

            }

            // node states
            for (int statesIndex = 0; statesIndex < keyFrame.NodeStates.Count; statesIndex++)
            {
                // A setNodeTransform is written only when the reader could not infer the
                // transform. Without a previous state, it is written when the part is away from
                // its WorldHomeLocation. With a previous state, it is written when the world
                // transform changed. For example, a part at home in the first frame writes
                // nothing, an unchanged part in the next frame writes nothing, and a moved part
                // writes its matrix.
                INodeState nodeState = keyFrame.NodeStates[statesIndex];

                string nodeId = nodeState.ID;

                INodeState prevSate = null;
                if (previousKeyFrame != null)
                {
                    // The previous frame's state is looked up by the node ID. If the lookup yields
                    // null, the node is handled as in a first frame.
                    prevSate = previousKeyFrame.NodeStates[nodeId];
                }

                bool worldHomeTransform = false;
                // Only part nodes have a home location. For any other node with no previous state,
                // worldHomeTransform stays false and its transform is written.
                IHierarchyPartNode part = nodeState.HierarchyNode as IHierarchyPartNode;
                if (part != null)
                {
                    worldHomeTransform = part.Part.WorldHomeLocation.Equals(nodeState.WorldTransformation);
                }



                if (((prevSate == null) && (worldHomeTransform == false)) ||
                    ((prevSate != null) && !prevSate.WorldTransformation.Equals(nodeState.WorldTransformation)))
                {
                    var setNodeTransformElement = document.CreateElement(namespacePrefix, SET_NODE_TRANSFORM, namespaceUri);
                    XmlDataTransportHelper.AddAttributeToElement(ref setNodeTransformElement, NODE_ID, nodeId, ref document);
                    var transformationElement = document.CreateElement(namespacePrefix, TRANSFORMATION, namespaceUri);
                    setNodeTransformElement.AppendChild(transformationElement);
                    {
                        // matrix entries
                        for (int columnIndex = 0; columnIndex < 4; columnIndex++)
                        {
                            var matrixEntryElement = document.CreateElement(namespacePrefix, VECTOR4, namespaceUri);
                            transformationElement.AppendChild(matrixEntryElement);
                            try
                            {
                                // The inverse is computed only to check the matrix and its result
                                // is not used. Any failure becomes an ArgumentException that
                                // aborts building this key frame element.
                                nodeState.WorldTransformation.Inverse();
                            }
                            catch
                            {
                                throw new ArgumentException("Matrix is invalid.");
                            }
                            XmlDataTransportHelper.AddAttributeToElement(ref matrixEntryElement, "x", nodeState.WorldTransformation.Get(columnIndex, 0).ToString(), ref document);
                            XmlDataTransportHelper.AddAttributeToElement(ref matrixEntryElement, "y", nodeState.WorldTransformation.Get(columnIndex, 1).ToString(), ref document);
                            XmlDataTransportHelper.AddAttributeToElement(ref matrixEntryElement, "z", nodeState.WorldTransformation.Get(columnIndex, 2).ToString(), ref document);
                            XmlDataTransportHelper.AddAttributeToElement(ref matrixEntryElement, "w", nodeState.WorldTransformation.Get(columnIndex, 3).ToString(), ref document);
                        }
                    }
                    commandHolder.AppendChild(setNodeTransformElement);
                }
                
            }
            // This second pass writes visibility. Only hidden states produce a hideNode element,
            // and states whose ID is not found in nodes are skipped even though the pass above may
            // have written their transform.
            for (int statesIndex = 0; statesIndex < keyFrame.NodeStates.Count; statesIndex++)
            {
                IHierarchyNode node = nodes.GetByKey(keyFrame.NodeStates[statesIndex].ID);

                if (node != null)
                {
                    // add show/hide information
                    if (keyFrame.NodeStates[statesIndex].Visible == false)
                    {
                        var nodeElement = document.CreateElement(namespacePrefix, HIDE_NODE, namespaceUri);
                        XmlDataTransportHelper.AddAttributeToElement(ref nodeElement, NODE_ID, keyFrame.NodeStates[statesIndex].ID, ref document);
                        commandHolder.AppendChild(nodeElement);
                    }
                }
            }
            {
                //selected parts
                var nodeSelectionElement = document.CreateElement(namespacePrefix, SELECTED_NODES, namespaceUri);
                // The selection is read through the non-generic IDictionary view, using its
                // Values. An empty selection still writes an empty selectedNodes element.
                foreach (IHierarchyNode node in ((IDictionary) keyFrame.SelectedHierarchyParts).Values) {
                    var nodeElement = document.CreateElement(namespacePrefix, NODE, namespaceUri);
                    XmlDataTransportHelper.AddAttributeToElement(ref nodeElement, NODE_ID, node.ID, ref document);
                    nodeSelectionElement.AppendChild(nodeElement);
                }
                commandHolder.AppendChild(nodeSelectionElement);
            }
            {
            // light mode
                var setLightingForPartElement = document.CreateElement(namespacePrefix, SHOW_NODE_LIGHTING, namespaceUri);
                XmlDataTransportHelper.AddAttributeToElement(ref setLightingForPartElement, LIGHT_MODE, TEST, ref document);
                XmlDataTransportHelper.AddAttributeToElement(ref setLightingForPartElement, NODE_ID, TEST, ref document);
                commandHolder.AppendChild(setLightingForPartElement);
            }
            {
            // camera filtering
                var setCameraFilteringElement = document.CreateElement(namespacePrefix, SHOW_CAMERA_FILTER, namespaceUri);
                XmlDataTransportHelper.AddAttributeToElement(ref setCameraFilteringElement, MODE, TEST, ref document);
                XmlDataTransportHelper.AddAttributeToElement(ref setCameraFilteringElement, CAMERA_ID, TEST, ref document);
                commandHolder.AppendChild(setCameraFilteringElement);
            }

            // graphic indicator
            if (keyFrame.GraphicIndicator != null)
            {
                var setGraphicIndicatorElement = document.CreateElement(namespacePrefix, SHOW_GRAPHIC_INDICATOR, namespaceUri);
                keyFrame.GraphicIndicator.Save(setGraphicIndicatorElement);
                commandHolder.AppendChild(setGraphicIndicatorElement);
            }
            
            {
            // view mode
                var setViewModeElement = document.CreateElement(namespacePrefix, SET_VIEW_MODE, namespaceUri);
                XmlDataTransportHelper.AddAttributeToElement(ref setViewModeElement, MODE, TEST, ref document);
                commandHolder.AppendChild(setViewModeElement);
            }

            {
                var showTextElement = document.CreateElement(namespacePrefix, SHOW_TEXT, namespaceUri);
                XmlDataTransportHelper.AddAttributeToElement(ref showTextElement, TEXT_ID, TEST, ref document);
                commandHolder.AppendChild(showTextElement);
            }

            {
                var hideTextElement = document.CreateElement(namespacePrefix, HIDE_TEXT, namespaceUri);
                commandHolder.AppendChild(hideTextElement);
            
                //Save the flow state references.
                SaveFlowStateReferences(keyFrame, keyFrameDataElement);
                //Save the animated constraints
                SaveAnimatedConstraints(keyFrame, document, commandHolder, namespacePrefix, namespaceUri);
                SaveLockedAssemblies(keyFrame, document, commandHolder, namespacePrefix, namespaceUri);
            }
        }

        /// <pre>
        /// clipEnvironment != null;
        /// parentElement != null;
        /// document != null;
        /// nsPrefix != null;
        /// nsUri != null;
        /// </pre>
		public static void AddClipEnvironmentElement(IClipEnvironment clipEnvironment, ref XmlElement parentElement, ref XmlDocument document,
													 string nsPrefix, string nsUri)
		{
            // Builds one clipEnvironment element: the mode as an integer, the camera up, right and
            // direction points, the camera matrix, an optional explicitParts list and the
            // endPoints list. It is attached to parentElement only after it is complete.
            Precondition.ArgumentNotNull(clipEnvironment, "clipEnvironment");
            Precondition.ArgumentNotNull(parentElement, "parentElement");
            Precondition.ArgumentNotNull(document, "document");
            Precondition.ArgumentNotNull(nsPrefix, "nsPrefix");
            Precondition.ArgumentNotNull(nsUri, "nsUri");

            XmlElement environmentElement = document.CreateElement(nsPrefix, LocalNameClipEnvironment, nsUri);
            XmlDataTransportHelper.AddAttributeToElement(ref environmentElement, AttributeMode, XmlConvert.ToString((int)clipEnvironment.Mode), ref document);

            // The ref parameters are only passed on to the helpers. Neither parentElement nor
            // document is replaced in this method.
            XmlDataTransportHelper.AddPoint3DElement(clipEnvironment.CameraUp, ref environmentElement, ref document, nsPrefix, nsUri, LocalNameCameraUp);
            XmlDataTransportHelper.AddPoint3DElement(clipEnvironment.CameraRight, ref environmentElement, ref document, nsPrefix, nsUri, LocalNameCameraRight);
            XmlDataTransportHelper.AddPoint3DElement(clipEnvironment.CameraDirection, ref environmentElement, ref document, nsPrefix, nsUri, LocalNameCameraDirection);
            XmlDataTransportHelper.AddMaxtrix4x4Element(clipEnvironment.CameraTransformation, ref environmentElement, ref document, nsPrefix, nsUri, LocalNameCameraTransformation);

            // Both a null and an empty part list leave out the explicitParts element, so the
            // written XML does not tell the two apart.
            if (clipEnvironment.ExplicitPartsToClip != null && clipEnvironment.ExplicitPartsToClip.Count != 0)
            {
                XmlDataTransportHelper.AddStringListElement(clipEnvironment.ExplicitPartsToClip, ref environmentElement, ref document, nsPrefix, nsUri, LocalNameExplicitParts, LocalNameExplicitPartsPart, AttributeExplicitPartsPartId);
            }

            // End points are always written. Because AddClipEndPointsElement checks its dictionary
            // for null, SceneAxisEndPoints must not be null here.
            AddClipEndPointsElement(clipEnvironment.SceneAxisEndPoints, ref environmentElement, ref document, nsPrefix, nsUri);

            parentElement.AppendChild(environmentElement);
		}

		/// <summary>
		/// Writes one point element per orientation key, with the orientation as an integer
		/// attribute and the vector as a location child. An empty dictionary still gives an empty
		/// endPoints element.
		/// </summary>
		private static void AddClipEndPointsElement(IDictionary<ClippingOrientation, IVector4> data, ref XmlElement parentElement, ref XmlDocument document,
													 string nsPrefix, string nsUri)
		{
            Precondition.ArgumentNotNull(data, "data");
            Precondition.ArgumentNotNull(parentElement, "parentElement");
            Precondition.ArgumentNotNull(document, "document");
            Precondition.ArgumentNotNull(nsPrefix, "nsPrefix");
            Precondition.ArgumentNotNull(nsUri, "nsUri");

            XmlElement listParent = document.CreateElement(nsPrefix, LocalNameEndPoints, nsUri);

            foreach (ClippingOrientation orientation in data.Keys)
            {
                XmlElement elementParent = document.CreateElement(nsPrefix, LocalNameEndPointsPoint, nsUri);
                XmlDataTransportHelper.AddAttributeToElement(ref elementParent, AttributeOrientation, XmlConvert.ToString((int)orientation), ref document);
                XmlDataTransportHelper.AddVector4Element(data[orientation], ref elementParent, ref document, nsPrefix, nsUri, LocalNameEndPointsPointLocation);
                listParent.AppendChild(elementParent);
            }

            parentElement.AppendChild(listParent);
		}
		

        /// <summary>
        /// Supplies, for the given data version, the animation XML reference name, the loader's
        /// schema location and the loader's transform list, so the saver describes its data with
        /// the same schema and transforms the loader uses.
        /// </summary>
        protected override void GetTransformationInformation(Version version, out string dataReferenceType, out StringCollection schemaLocations, out ArrayList transforms)
        {
            dataReferenceType = AnimationManager.ANIMATION_XML_NAME;
            schemaLocations = new StringCollection { AnimationXmlDataLoader.SchemaLocation };
            transforms = AnimationXmlDataLoader.PrepareTransformCollections(version);
        }

        /// <summary>
        /// Builds the metadata set from the active configuration on each call, with one entry per
        /// key frame dictionary, added through an as-cast to KeyFrameDictionary.
        /// </summary>
        private KeyFrameDictionaryMetadataCollection GetCurrentAnimationMetadataCollection()
        {
            IReadonlyDictionary<string, IKeyFrameDictionary> keyFrameDictionaries = m_KnowledgeObjectContext.ActiveConfiguration.AnimationManager.KeyFrameDictionaries;

            KeyFrameDictionaryMetadataCollection animationsMetadata = new KeyFrameDictionaryMetadataCollection(new Version(ThreeKOKnowledgeObject.CurrentDataVersion));
            foreach (IKeyFrameDictionary keyFrameDictionary in keyFrameDictionaries.Values)
            {
                KeyFrameDictionary keyFrameDictionaryCasted = keyFrameDictionary as KeyFrameDictionary;
                animationsMetadata.Add(keyFrameDictionaryCasted);
            }

            return animationsMetadata;
        }

        private void SaveAnimationsMetadata(FileFinder fileFinder, KeyFrameDictionaryMetadataCollection animationsMetadata, string metadataTargetPath)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Precondition.ArgumentNotNull(animationsMetadata, "animationsMetadata");
            Precondition.ArgumentNotNull(metadataTargetPath, "metadataTargetPath");
            
            // The whole collection is serialized into one stream, and the stream is disposed once
            // the save call returns.
            using (Stream stream = StreamUtil.CreateNewStream())
            {
                // TypesWhenNeeded keeps type information in the binary output to the places where
                // the formatter requires it.
                BinaryFormatter formatter = new BinaryFormatter { TypeFormat = System.Runtime.Serialization.Formatters.FormatterTypeStyle.TypesWhenNeeded };
                formatter.Serialize(stream, animationsMetadata);
                
                // saving in specified file or backup version for autosaving
                if (metadataTargetPath != string.Empty)
                {
                    fileFinder.SaveStream(metadataTargetPath, stream, KOFiles.METADATA_XML);
                }
                else
                {
                    fileFinder.SaveStream(KOFiles.METADATA_XML, stream);
                }
            }
        }

        /// <summary>
        /// Rewrites the key frames of every listed animation under configurationId and then changes
        /// which animations stay in memory. Only the animation that was current and loaded before
        /// the call keeps its key frames afterwards.
        /// </summary>
        private void SaveAnimationsKeyFrames(FileFinder fileFinder, IReadonlyDictionary<string, IKeyFrameDictionary> animationList, string configurationId)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Precondition.ArgumentNotNull(animationList, "animationList");
            Precondition.ArgumentNotNull(configurationId, "configurationId");
            Precondition.ArgumentNotEmpty(configurationId, "configurationId");

            // The streaming context carries an AnimationDataContext built on this knowledge object
            // context, so serialization hooks of the key frame objects can reach it. One formatter
            // is reused for every animation.
            BinaryFormatter formatter = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.All, new AnimationDataContext(m_KnowledgeObjectContext, null)));

            // Remove the key frames of all animations: these are rewritten one at a time.
            fileFinder.ClearAnimationsKeyFrames(configurationId, new List<string>( animationList.Keys));

            // Both values are captured once, before any loading in the loop, so the later unload
            // decision uses the state from before this save began.
            IKeyFrameDictionary currentAnimation = m_KnowledgeObjectContext.ActiveConfiguration.AnimationManager.CurrentKeyFrameDictionary;
            bool isCurrentAnimationLoaded = m_KnowledgeObjectContext.ActiveConfiguration.AnimationManager.Engine.IsCurrentAnimationLoaded;

            //When saving the file, we want:
            // - the current animation to stay loaded the way it was loaded before (eg. if it was empty, it is still empty when the saving stops)
            // - the other animations to be actually empty afterwards in order to reclaim the memory
            foreach (IKeyFrameDictionary animation in animationList.Values)
            {
                // An animation added since the file was last saved has no key frames in it to load.
                if (animation.Count == 0 && fileFinder.FileExists(fileFinder.GetAnimationKeyFramesPath(animation.ID, configurationId)))
                {
                    // An animation whose key frames are not in memory but whose key frame file
                    // exists is loaded first, so the rewrite does not store it empty.
                    m_KnowledgeObjectContext.ActiveConfiguration.AnimationManager.Engine.LoadCurrentAnimationKeyFrames(animation, fileFinder, false);
                }

                KeyFrameDictionary animationCasted = animation as KeyFrameDictionary;
                // The audio status is refreshed before serialization, so the written data carries
                // the current value.
                animationCasted.UpdateHasSavedAudioStatus();
                fileFinder.ClearAnimationsKeyFrames(configurationId, animation.ID);

                using (Stream stream = StreamUtil.CreateNewStream())
                {
                    formatter.TypeFormat = System.Runtime.Serialization.Formatters.FormatterTypeStyle.TypesWhenNeeded;
                    formatter.Serialize(stream, animation);

                    fileFinder.SaveAnimationKeyFramesStream(animation.ID, stream, configurationId);
                    // The dirty flag is cleared only after the stream was handed to
                    // SaveAnimationKeyFramesStream. An exception before that point leaves the
                    // animation marked dirty.
                    animation.IsDirty = false;

                    // Traced cases: the current animation that was loaded stays loaded. The
                    // current animation that was not loaded is unloaded again, back to empty.
                    // Every other animation is unloaded. The postcondition then requires a count
                    // of zero.
                    if ((currentAnimation != animation) || !isCurrentAnimationLoaded)
                    {
                        animation.UnloadKeyFrames();
                        Postcondition.Check(animation.Count == 0, "Animation not cleared.");
                    }
                }
            }            
        }

        /// <summary>
        /// A new saver is created for each key frame and writes into keyFrameDataElement through
        /// that element's own OwnerDocument.
        /// </summary>
        private static void SaveFlowStateReferences(IKeyFrame keyFrame, XmlElement keyFrameDataElement)
        {
            FlowStateReferencesSaver saver = new FlowStateReferencesSaver();
            IFlowStateReferences flowStateReferences = keyFrame.FlowStateReferences;
            saver.Save(flowStateReferences, keyFrameDataElement.OwnerDocument, keyFrameDataElement);
        }

        /// <summary>
        /// Each entry becomes an AnimatedConstraint element, with the key as its name and the time
        /// as TotalMilliseconds through XmlConvert, so 1.5 seconds is written as 1500. The list
        /// element is appended even when it is empty.
        /// </summary>
        private static void SaveAnimatedConstraints(IKeyFrame keyFrame, XmlDocument document, XmlNode commandsElement, string namespacePrefix, string namespaceUri)
        {
            var animatedConstraintsElement = document.CreateElement(namespacePrefix, AnimatedConstraintsElmentName, namespaceUri);
            foreach (var item in keyFrame.AnimatedConstraints)
            {
                var animationConstraintElement = document.CreateElement(namespacePrefix, AnimatedConstraintElementName, namespaceUri);
                animationConstraintElement.SetAttribute(ConstraintName, item.Key);
                animationConstraintElement.SetAttribute(AnimatedConstraintTimeAttribute, XmlConvert.ToString(item.Value.TotalMilliseconds));
                animatedConstraintsElement.AppendChild(animationConstraintElement);
            }
            commandsElement.AppendChild(animatedConstraintsElement);
        }

        private static void SaveLockedAssemblies(IKeyFrame keyFrame, XmlDocument document, XmlNode commandsElement, string namespacePrefix, string namespaceUri)
        {
            var lockedAssembliesElement = document.CreateElement(namespacePrefix, LockedAssembliesElementName, namespaceUri);
            
            //Check is necessary because of CodeRule.
            Invariant.Check(keyFrame is KeyFrame, "keyFrame");
            ICollection<string> lockedAssemblyIds = ((KeyFrame)keyFrame).LockedAssemblies;
            // One LockedAssembly element per ID, written in the order the collection yields them.
            // An empty collection still appends an empty LockedAssemblies element.
            foreach (var item in lockedAssemblyIds)
            {
                var lockedAssemblyElement = document.CreateElement(namespacePrefix, LockedAssemblyElementName, namespaceUri);
                lockedAssemblyElement.SetAttribute(LockedAssemblyIdAttribute, item);
                lockedAssembliesElement.AppendChild(lockedAssemblyElement);
            }
            commandsElement.AppendChild(lockedAssembliesElement);
        }
		

		#endregion Methods
    }
}
