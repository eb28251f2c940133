using System;
using System.Collections;
using System.IO;
using System.Xml;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.FileManagement;

namespace RallaLia.PKM.JulietApplication.Export
{
    /// <summary>
    ///     Class that allows export of camera to lower resolution.
    /// </summary>
    public class CameraExporter : BaseMetadataExporter
    {
        #region Private Members

        // Number of dimensions.
        private static readonly int NumberOfDimensions = 3;
        // Path to camera configuration file.
        private static readonly string CameraDataRef = "camera";
        // Search string for camera configuration properties.
        private static readonly string CameraPropertiesSearchString = "//*[local-name()='cameraProperties']";
        // Search string for target in camera configuration XML file.
        private static readonly string TargetSearchString = "//*[local-name()='target']";

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraExporter" /> class.
        /// </summary>
        public CameraExporter()
            : base("camera")
        {
        }

        /// <summary>
        ///     This method scales the camera configuration intro a lower resolution entity.
        /// </summary>
        /// <param name="fileFinder">
        /// File finder object to find paths to the configuration files.
        /// </param>
        /// <param name="xRatio">
        /// Scaling ratio for x-axis. Must be greater than 0.
        /// </param>
        /// <param name="yRatio">
        /// Scaling ratio for y-axis. Must be greater than 0.
        /// </param>
        /// <param name="zRatio">
        /// Scaling ratio for z-axis. Must be greater than 0.
        /// </param>
        /// <param name="configurations">
        /// List of ConfigurationProperties for the configurations to be exported.
        /// </param>
        public void ExportToOtherResolution(FileFinder fileFinder, double xRatio, double yRatio, double zRatio, Hashtable configurations)
        {
            // All three ratios must be positive; a zero or negative ratio would collapse or mirror
            // the camera and make the zoom division below fail.
            Precondition.Check(xRatio > 0, "CameraExporter.ExportToLowerResolution: the scaling ratio for X axis is out of range.");
            Precondition.Check(yRatio > 0, "CameraExporter.ExportToLowerResolution: the scaling ratio for Y axis is out of range.");
            Precondition.Check(zRatio > 0, "CameraExporter.ExportToLowerResolution: the scaling ratio for Z axis is out of range.");
            Precondition.ArgumentNotNull(configurations, "configurations");

            // Each configuration owns its own camera file, so every configuration in the table is
            // scaled independently; an empty table changes nothing.
            foreach (ConfigurationProperties configuration in configurations.Values)
            {
                ScaleCamera(fileFinder, configuration, xRatio, yRatio, zRatio);
            }
        }

        #endregion

        #region Private Methods

        private void ScaleCamera(FileFinder fileFinder, ConfigurationProperties configuration, double xRatio, double yRatio, double zRatio)
        {
            Precondition.ArgumentNotNull(configuration, "configuration");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Precondition.Check(xRatio > 0, "CameraExporter.ScaleCamera: ratio for X axis out of range.");
            Precondition.Check(yRatio > 0, "CameraExporter.ScaleCamera: ratio for Y axis out of range.");
            Precondition.Check(zRatio > 0, "CameraExporter.ScaleCamera: ratio for Z axis out of range.");

            // The camera file is looked up under the current data version, so a camera stored
            // under another version path is not found and is left unscaled.
            DataReferenceProperties cameraDataRefsProperties = new DataReferenceProperties(CameraDataRef, 
                                                                                            new Version(ThreeKOKnowledgeObject.CurrentDataVersion));
            string cameraDataRefPath = ConfigurationsManager.GetDataReferencePath(fileFinder, configuration.ID, cameraDataRefsProperties);
            // Configurations without a camera file are skipped quietly rather than treated as an
            // error.
            if (fileFinder.FileExists(cameraDataRefPath))
            {
                XmlDocument xmlDoc = LoadXml(fileFinder, cameraDataRefPath);

                // Compute average ration of scaling XYZ directions.
                double averageRatioOfXyzScaling = ((xRatio + yRatio + zRatio) /  NumberOfDimensions);
                // Zoom takes one scalar, so the three axis ratios are averaged; for ratios 0.5,
                // 0.5 and 0.8 the average is 0.6, and the zoom is then divided by it inside
                // ScaleZoomFactor.
                ExporterUtility.ScaleZoomFactor(xmlDoc, CameraPropertiesSearchString, averageRatioOfXyzScaling);
                // The target is a position, so each coordinate is scaled by its own axis ratio
                // instead of the average.
                ExporterUtility.ScaleTargetXyz(xmlDoc, TargetSearchString, xRatio, yRatio, zRatio);
                
                // The document is written back to the same path, so running the export twice
                // scales the camera twice.
                SaveXml(xmlDoc, fileFinder, cameraDataRefPath);
            }
        }

        #endregion
    }
}
