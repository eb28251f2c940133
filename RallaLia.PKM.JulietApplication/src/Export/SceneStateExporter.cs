using System;

using System.Collections;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Diagnostics;
using System.Xml;
using RallaLia.PKM.Framework.DataTransport;
using Quaranor;

namespace RallaLia.PKM.JulietApplication.Export
{
    /// <summary>
    /// Rescales the positions, zoom and view targets stored in each configuration's sceneState.xml
    /// to match a rescaled model.
    /// </summary>
    public class SceneStateExporter : BaseMetadataExporter
    {
        private static readonly string SceneStateDataRef = "SceneState";
        private static readonly string AttributeZoom = "Zoom";
        private static readonly string AttributeTargetX = "TargetX";
        private static readonly string AttributeTargetY = "TargetY";
        private static readonly string AttributeTargetZ = "TargetZ";
        // Attribute used in Vector4
        private static readonly string AttributeW = "w";
        private static readonly string attributeVersion = "version";
        private static readonly string versionOneOne = "1.1";
        private static readonly string oldAttributeId = "id";
        private static readonly string zero = "0";
        // From the ViewNode we only store Zoom, TargetX, TargetY and TargetZ. 
        // - Zoom is scaled by the combined (x,y,z) average ratio.
        // - TargetX, TargetY and TargetZ are scaled by the appropriate ratio.
        // - The vector of 3 dimensions in the sceneState's worldTranform for each node requires a similar treatment.
        private static readonly int NumberOfDimensions = 3;
        private static readonly int VectorIndexForX = 0;  // Index[0] in the vector4 stored in the sceneState.xml.
        private static readonly int VectorIndexForY = 1;  // Index[1]
        private static readonly int VectorIndexForZ = 2;  // Index[2]
        private static readonly string ViewNodeSearchString = "//*[local-name()='ViewNode']";
        private static readonly string nodeSearchString = "descendant::*[local-name()='Node']";
        private static readonly string transformationSearchString = "descendant::*[local-name()='TransformationMatrix']";
        private static readonly string vector4NodesSearchString = "descendant::*[local-name()='Vector4']";
        private static readonly string metaDataSearchString = "descendant::*[local-name()='metadata' and @version]";
        private static readonly string XmlAttributeNodeId = "hierarchyNodeId";
        private static readonly double worldLocationTolerance = 0.5;

        private const string XPATH_CHILD_STRING = "child::sceneState:";

        public SceneStateExporter()
            : base(SceneStateDataRef)
        {

        }

        /// <summary>
        /// Processes each configuration's sceneState.xml to scale its TransformationMatrix information.
        /// NOTE: different workspace/configurations have independent SceneState.XMLs. No sharing exists.
        /// </summary>
        /// <param name="fileFinder">The fileFinder of the workspace.</param>
        /// <param name="ratio">The scaling ratio.</param>
        /// <param name="configurations">The configurations whose scene states are scaled.</param>
        public void ExportToOtherResolution(FileFinder fileFinder, double ratio, Hashtable configurations)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            // Only positivity is checked here, so unlike the model export, a ratio above 1 is
            // accepted.
            Precondition.Check(ratio > 0, "SceneStateExporter.ExportToLowerResolution: ratio is out of range.");
            Precondition.ArgumentNotNull(configurations, "configurations");
            // Each configuration has its own scene state file, so each is scaled separately and
            // none is shared.
            foreach (ConfigurationProperties configuration in configurations.Values)
            {
                ScaleSceneState(fileFinder, configuration, ratio);
            }
        }
        private void ScaleSceneState(FileFinder fileFinder, ConfigurationProperties configuration, double ratio)
        {
            Precondition.Check(ratio > 0, "SceneStateExporter.ExportToLowerResolution: ratio is out of range.");
            Precondition.ArgumentNotNull(configuration, "configuration");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            // Update configuration's SceneState.xml.
            DataReferenceProperties sceneStateDataRef = new DataReferenceProperties(SceneStateDataRef, new Version(ThreeKOKnowledgeObject.CurrentDataVersion));
            string configurationSceneStateRelativePath = ConfigurationsManager.GetDataReferencePath(fileFinder, configuration.ID, sceneStateDataRef);
            // A configuration without a scene state file is skipped.
            if (fileFinder.FileExists(configurationSceneStateRelativePath))
            {
                XmlDocument configurationSceneStateDoc = LoadXml(fileFinder, configurationSceneStateRelativePath);
                // Matrices are scaled by the inverse of the ratio, e.g. a ratio of 0.5 multiplies
                // the values by 2.
                ExporterUtility.ScaleTransformationMatrix(configurationSceneStateDoc, transformationSearchString, 1.0 / ratio);
                SaveXml(configurationSceneStateDoc, fileFinder, configurationSceneStateRelativePath);
            }
        }
        /// <summary>
        /// Moves each node's world location: nodes still at their recorded home get the new home,
        /// and all others are scaled by the per-axis ratio.
        /// </summary>
        private void ScaleSceneStateWorldTransformations(XmlDocument sceneStateXml, Hashtable oldPartsHomeLocations, Hashtable newPartsHomeLocations, double xRatio, double yRatio, double zRatio)
        {
            Precondition.ArgumentNotNull(sceneStateXml, "sceneStateXml");
            Precondition.ArgumentNotNull(oldPartsHomeLocations, "oldPartsHomeLocations");
            Precondition.ArgumentNotNull(newPartsHomeLocations, "newPartsHomeLocations");
            Precondition.Check(xRatio > 0, "SceneStateExporter.ScaleSceneStateWorldTransformations: ratio for X axis out of range.");
            Precondition.Check(yRatio > 0, "SceneStateExporter.ScaleSceneStateWorldTransformations: ratio for Y axis out of range.");
            Precondition.Check(zRatio > 0, "SceneStateExporter.ScaleSceneStateWorldTransformations: ratio for Z axis out of range.");
            // NOTE: SceneStates.Xml with Version 1.2 use "hierarchyNodeId" as an attribute in the Node tag indicating the ID of the represented node while
            //          SceneStates.Xml with Version 1.1 used "id".
            //          We look into all of the ones we will encounter for safety.
            string version = string.Empty;
            bool isOldXml = IsOldXml(sceneStateXml, ref version);
            // The old "id" attribute is used for old files, including version 1.1; newer files
            // use "hierarchyNodeId".
            string idAttribute = isOldXml == true ? oldAttributeId : XmlAttributeNodeId;
            XmlNodeList nodeList = sceneStateXml.SelectNodes(nodeSearchString);
            foreach (XmlNode node in nodeList)
            {
                // <Vector4 x="Value" y=“Value” z="Value" w="Value"/>
                XmlNodeList vector4List = node.SelectNodes(vector4NodesSearchString);
                // A Node without the chosen ID attribute makes this throw.
                string idAttributeValue = node.Attributes[idAttribute].Value;
                // The translation is read from the w attribute of the first three Vector4 rows,
                // one per axis; a node with fewer than three rows throws.
                string oldWorldLocationX = vector4List[VectorIndexForX].Attributes[AttributeW].Value;
                string oldWorldLocationY = vector4List[VectorIndexForY].Attributes[AttributeW].Value;
                string oldWorldLocationZ = vector4List[VectorIndexForZ].Attributes[AttributeW].Value;
                // In Quaranor.0, a VPC was loaded into a scene with a world location coordinate, which was not saved to the .ngn. 
                // Therefore, when engage was run, the ViewNodes were all missing this location. In the case that a ViewNode is missing a location,
                // we do not try to lookup the appropriate position in NewPartsHomeLocations.
                if (!isOldXml || !(oldWorldLocationX.Equals(zero)  && oldWorldLocationY.Equals(zero) && oldWorldLocationZ.Equals(zero)))
                {
                    // Change the world location only for part's whose current location is where engage/juliet had originally placed them in Quaranor.0.
                    if (!oldPartsHomeLocations.ContainsKey(idAttributeValue))
                    {
                        // This is an instanced VPC sharing the worldTransform location of another VPC, therefore not present in the oldPartsHomeLocations.
                        ExporterUtility.ScaleDoubleAttributeValueByRatio(vector4List[VectorIndexForX].Attributes[AttributeW], xRatio);
                        ExporterUtility.ScaleDoubleAttributeValueByRatio(vector4List[VectorIndexForY].Attributes[AttributeW], yRatio);
                        ExporterUtility.ScaleDoubleAttributeValueByRatio(vector4List[VectorIndexForZ].Attributes[AttributeW], zRatio);
                    }
                    else
                    {
                        Quaranor.Point3D oldWorldLocation = (Quaranor.Point3D)oldPartsHomeLocations[idAttributeValue];
                        // Bounding boxes are always integer values. Tolerance is used.
                        string oldBoundingBoxWorldLocationValueForX = oldWorldLocation.X.ToString();
                        string oldBoundingBoxWorldLocationValueForY = oldWorldLocation.Y.ToString();
                        string oldBoundingBoxWorldLocationValueForZ = oldWorldLocation.Z.ToString();
                        double oldDiffX = Math.Abs(Convert.ToDouble(oldBoundingBoxWorldLocationValueForX) - Convert.ToDouble(oldWorldLocationX));
                        double oldDiffY = Math.Abs(Convert.ToDouble(oldBoundingBoxWorldLocationValueForY) - Convert.ToDouble(oldWorldLocationY));
                        double oldDiffZ = Math.Abs(Convert.ToDouble(oldBoundingBoxWorldLocationValueForZ) - Convert.ToDouble(oldWorldLocationZ));
                        // Home locations are integer bounding box points, so a stored position
                        // within 0.5 of the old home on every axis counts as unmoved, e.g. 10.4
                        // matches home 10 but 10.6 does not.
                        if (oldDiffX <= worldLocationTolerance && oldDiffY <= worldLocationTolerance && oldDiffZ <= worldLocationTolerance)
                        {
                            // Assign the new world location value only for those nodes whose World positions in the sceneState matches the boundingbox of the Quaranor.0 exported file.
                            Quaranor.Point3D newWorldLocation = (Quaranor.Point3D)newPartsHomeLocations[idAttributeValue];
                            vector4List[VectorIndexForX].Attributes[AttributeW].Value = newWorldLocation.X.ToString();
                            vector4List[VectorIndexForY].Attributes[AttributeW].Value = newWorldLocation.Y.ToString();
                            vector4List[VectorIndexForZ].Attributes[AttributeW].Value = newWorldLocation.Z.ToString();
                        }
                        else
                        {
                            // NOTE: Even if a part is not present in the New Parts Location (where Engage placed it) it must be scaled, since its world transform still refers to the old one. 
                            ExporterUtility.ScaleDoubleAttributeValueByRatio(vector4List[VectorIndexForX].Attributes[AttributeW], xRatio);
                            ExporterUtility.ScaleDoubleAttributeValueByRatio(vector4List[VectorIndexForY].Attributes[AttributeW], yRatio);
                            ExporterUtility.ScaleDoubleAttributeValueByRatio(vector4List[VectorIndexForZ].Attributes[AttributeW], zRatio);
                        }
                    }
                }
            }
        }

        private void ScaleZoomFactorAndTargetValues(XmlDocument xmlDoc, double xRatio, double yRatio, double zRatio)
        {
            Precondition.Check(xmlDoc != null, "SceneStateExporter.ScaleZoomFactorAndTargetValues: xmlDoc cannot be null.");
            Precondition.Check(xRatio > 0, "SceneStateExporter.ScaleZoomFactorAndTargetValues: ratio for X axis is out of range.");
            Precondition.Check(yRatio > 0, "SceneStateExporter.ScaleZoomFactorAndTargetValues: ratio for Y axis is out of range.");
            Precondition.Check(zRatio > 0, "SceneStateExporter.ScaleZoomFactorAndTargetValues: ratio for Z axis is out of range.");
            XmlNodeList zoomList = xmlDoc.SelectNodes(ViewNodeSearchString);
            // Zoom is scaled by the inverse of the mean ratio, e.g. ratios 0.5, 0.5 and 0.2
            // average 0.4, so zoom is multiplied by 2.5.
            double averageRatio = (xRatio + yRatio + zRatio) / NumberOfDimensions;
            foreach (XmlNode zoomNode in zoomList)
            {
                ExporterUtility.ScaleDoubleAttributeValueByRatio(zoomNode.Attributes[AttributeZoom], 1.0/averageRatio);
                ExporterUtility.ScaleDoubleAttributeValueByRatio(zoomNode.Attributes[AttributeTargetX], xRatio);
                ExporterUtility.ScaleDoubleAttributeValueByRatio(zoomNode.Attributes[AttributeTargetY], yRatio);
                ExporterUtility.ScaleDoubleAttributeValueByRatio(zoomNode.Attributes[AttributeTargetZ], zRatio);
            }
        }

        /// <summary>
        /// Widens minPoint and maxPoint in place so together they enclose boundingBox as well.
        /// </summary>
        private void UpdateMinPointMaxPoint(PointInt3D minPoint, PointInt3D maxPoint, CubeInt3D boundingBox)
        {
            Precondition.ArgumentNotNull(minPoint, "minPoint");
            Precondition.ArgumentNotNull(maxPoint, "maxPoint");
            Precondition.ArgumentNotNull(boundingBox, "boundingBox");
            minPoint.X = Math.Min(minPoint.X, boundingBox.MinPoint.X);
            minPoint.Y = Math.Min(minPoint.Y, boundingBox.MinPoint.Y);
            minPoint.Z = Math.Min(minPoint.Z, boundingBox.MinPoint.Z);
            maxPoint.X = Math.Max(maxPoint.X, boundingBox.MaxPoint.X);
            maxPoint.Y = Math.Max(maxPoint.Y, boundingBox.MaxPoint.Y);
            maxPoint.Z = Math.Max(maxPoint.Z, boundingBox.MaxPoint.Z);
        }

        /// <summary>
        /// A file is old when it has no versioned metadata element or its version is exactly "1.1";
        /// version is set only when the metadata exists.
        /// </summary>
        private bool IsOldXml(XmlDocument xmlDoc, ref string version)
        {
            bool isOld = false;
            XmlNode metaNode = xmlDoc.SelectSingleNode(metaDataSearchString);
            if (metaNode == null)
            {
                isOld = true;
            }
            else
            {
                // A metadata element is found only if it has a version attribute, so this read
                // cannot hit a missing attribute.
                version = metaNode.Attributes[attributeVersion].Value;
                if (version == versionOneOne)
                {
                    isOld = true;
                }
            }
            return isOld;
        }
    }
}
