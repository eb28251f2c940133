using System;
using System.Collections;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.FileManagement;
using System.Xml;
using System.IO;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.JulietApplication.Export
{
    /// <summary>
    /// Class that allows export of animation to lower resolution.
    /// </summary>
    public class KeyFrameExporter : BaseMetadataExporter
    {
        #region Private Members

        // Search string for base part transforms in keyframe configuration XML file.
        private static readonly string BasePartTransformSearchString = "descendant::*[local-name()='setNodeTransform' and @hierarchyNodeId='{0}']/*[local-name()='transformation' or local-name()='relativeTransform']";
        // Search string for relative transforms of the other parts in keyframe configuration XML file.
        private static readonly string OtherRelativeTransformsSearchString = "descendant::*[local-name()='setNodeTransform' and @hierarchyNodeId!='{0}']/*[local-name()='relativeTransform']";

        /// <summary>
        /// The data reference is kept so keyframe files are found under the name this exporter was
        /// built with.
        /// </summary>
        private string m_dataRef = string.Empty;

        #endregion

        #region Public Methods

        /// <summary>
        /// This method initializes a new instance of KeyFrameExporter class.
        /// </summary>
        public KeyFrameExporter(string dataRef) 
            : base(dataRef)
        {
            m_dataRef = dataRef;
        }

        /// <summary>
        /// This method allows scaling of animation configurations to another resolution.
        /// </summary>
        /// <param name="fileFinder">File finder object to find paths to the configuration files.</param>
        /// <param name="ratio">Scale factor to new size.</param>
        /// <param name="configurations">List of ConfigurationProperties for the configurations to be exported.</param>
        /// <param name="basePartID">Part ID of the base part.</param>
        public void ExportToOtherResolution(FileFinder fileFinder, double ratio, Hashtable configurations, string basePartID)
        {
            Precondition.Check(ratio > 0, "AnimationExporter.ExportToLowerResolution: ratio is out of range.");
            Precondition.ArgumentNotNull(configurations, "configurations");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            foreach (ConfigurationProperties configuration in configurations.Values)
            {
                ScaleKeyframes(fileFinder, configuration, ratio, basePartID);
            }
        }

        #endregion

        #region Private Methods

        private void ScaleKeyframes(FileFinder fileFinder, ConfigurationProperties configuration, double ratio, string basePartID)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Precondition.ArgumentNotNull(configuration, "configuration");
            Precondition.Check(ratio > 0, "AnimationExporter.ScaleAnimation: ratio for is out of range.");

            DataReferenceProperties keyframeDataRefsProperties = new DataReferenceProperties(m_dataRef,
                                                                                            new Version(ThreeKOKnowledgeObject.CurrentDataVersion));
            string keyframeDataRefPath = ConfigurationsManager.GetDataReferencePath(fileFinder, configuration.ID, keyframeDataRefsProperties);
            if (fileFinder.FileExists(keyframeDataRefPath))
            {
                XmlDocument xmlDoc = LoadXml(fileFinder, keyframeDataRefPath);
                // The base part transform gets a uniform scaling by 1/ratio composed into its
                // matrix; for a ratio of 0.5 the factor is 2.
                ExporterUtility.ScaleTransformationMatrix(xmlDoc, string.Format(BasePartTransformSearchString, basePartID), 1/ratio);
                // The other parts' relative transforms only have their translation scaled by the
                // ratio itself. The two search strings split the nodes on the base part ID, so no
                // transform is scaled by both calls.
                ExporterUtility.ScaleMatrices(xmlDoc, string.Format(OtherRelativeTransformsSearchString, basePartID), ratio, ratio, ratio);
                // The file is saved in place, so each export run scales the keyframes again.
                SaveXml(xmlDoc, fileFinder, keyframeDataRefPath);
            }          
        }

        #endregion
    }
}
