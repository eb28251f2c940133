/*
 * Rescales the target coordinates of anchored callouts in each configuration's callout data file
 * by a ratio, for export at another resolution. ExportToOtherResolution walks every configuration
 * in the table and hands each one to ScaleCallout. ScaleCallout finds the callout file, loads it
 * with the base LoadXml, scales the targetVoxelX, Y and Z attributes of the matching
 * AnchoredCallout elements, and saves the file back with SaveXml. Callouts whose partId is in the
 * inserted-parts list are left unscaled. A configuration with no callout file is skipped, and
 * nothing is written for it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.FileManagement;

namespace RallaLia.PKM.JulietApplication.Export
{
    public class CalloutExporter : BaseMetadataExporter
    {
        #region Attributes
        #region CalloutDataRef
        /// <summary>
        /// Passed to the base constructor as the data reference type, and used again to build the
        /// data reference path.
        /// </summary>
        static readonly private string CalloutDataRef = "callout";
        #endregion

        #region AttributeTargetVoxelX
        static readonly private string AttributeTargetVoxelX = "targetVoxelX";
        #endregion

        #region AttributeTargetVoxelY
        static readonly private string AttributeTargetVoxelY = "targetVoxelY";
        #endregion

        #region AttributeTargetVoxelZ
        static readonly private string AttributeTargetVoxelZ = "targetVoxelZ";
        #endregion

        #region AnchoredCalloutNodesSearchString
        /// <summary>
        /// local-name() matches the element name whatever its XML namespace.
        /// </summary>
        static readonly private string AnchoredCalloutNodesSearchString = "descendant::*[local-name()='AnchoredCallout']";
        #endregion

        #region OtherScalingCalloutsSearchString
        /// <summary>
        /// {0} receives the chain of partId conditions built from PartsSearchString.
        /// </summary>
        static readonly private string OtherScalingCalloutsSearchString = "descendant::*[local-name()='AnchoredCallout' {0}]";
        #endregion

        #region PartsSearchString
        /// <summary>
        /// The trailing space keeps consecutive conditions apart when they are concatenated.
        /// </summary>
        static readonly private string PartsSearchString = "and @partId != '{0}' ";
        #endregion
        #endregion

        /// <summary>
		/// Constructor.
		/// </summary>
		public CalloutExporter()
            : base(CalloutDataRef)
        {
        }

        public void ExportToOtherResolution(FileFinder fileFinder, Hashtable configurations, double ratio, List<string> insertedParts)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Precondition.ArgumentNotNull(configurations, "configurations");

            // Each value in the Hashtable must be a ConfigurationProperties, or the foreach cast
            // throws; the keys are ignored, and Hashtable order is not defined.
            foreach (ConfigurationProperties configuration in configurations.Values)
            {
                ScaleCallout(fileFinder, configuration, ratio, insertedParts);
            }
        }

        private void ScaleCallout(FileFinder fileFinder, ConfigurationProperties configuration, double ratio, List<string> insertedParts)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Precondition.ArgumentNotNull(configuration, "configuration");

            // Check if the configuration has a Callout data reference.
            DataReferenceProperties dataRef = new DataReferenceProperties(CalloutDataRef, new Version(ThreeKOKnowledgeObject.CurrentDataVersion));
            // The data reference combines the callout type with
            // ThreeKOKnowledgeObject.CurrentDataVersion and is used only to resolve this path.
            string dataRefPath = ConfigurationsManager.GetDataReferencePath(fileFinder, configuration.ID, dataRef);
            if (fileFinder.FileExists(dataRefPath))
            {
                // Load data.
                XmlDocument xmlDoc = LoadXml(fileFinder, dataRefPath);

                // With no inserted parts, every AnchoredCallout descendant is selected.
                string otherScalingCalloutsSearchString = AnchoredCalloutNodesSearchString;
                // Example: parts A and B yield "and @partId != 'A' and @partId != 'B' ", giving
                // descendant::*[local-name()='AnchoredCallout' and @partId != 'A' and @partId !=
                // 'B' ], which skips callouts on those parts. Under XPath 1.0 a callout with no
                // partId attribute also fails != and is not selected.
                if ((insertedParts != null) && (insertedParts.Count > 0))
                {
                    otherScalingCalloutsSearchString = string.Empty;
                    foreach (string partId in insertedParts)
                    {
                        otherScalingCalloutsSearchString += string.Format(PartsSearchString, partId);
                    }

                    otherScalingCalloutsSearchString = string.Format(OtherScalingCalloutsSearchString, otherScalingCalloutsSearchString);
                }

                XmlNodeList calloutsWithDifferentScaling = xmlDoc.SelectNodes(string.Format(otherScalingCalloutsSearchString));
                foreach (XmlNode calloutLocationNode in calloutsWithDifferentScaling)
                {
                    // The attribute indexer returns null when the element lacks that attribute;
                    // whatever it returns is passed, with the ratio, to ExporterUtility for
                    // scaling.
                    ExporterUtility.ScaleIntegerAttributeValueByRatio(calloutLocationNode.Attributes[AttributeTargetVoxelX], ratio);
                    ExporterUtility.ScaleIntegerAttributeValueByRatio(calloutLocationNode.Attributes[AttributeTargetVoxelY], ratio);
                    ExporterUtility.ScaleIntegerAttributeValueByRatio(calloutLocationNode.Attributes[AttributeTargetVoxelZ], ratio);
                }

                // Reached only when the file existed and was loaded, and it writes back to the
                // same path.
                SaveXml(xmlDoc, fileFinder, dataRefPath);
            }
        }
    }
}
