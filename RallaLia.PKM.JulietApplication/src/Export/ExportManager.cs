using System.Collections;
using System.IO;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.ErrorManagement;
using RallaLia.PKM.JulietApplication.Resources.Strings;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.JulietApplication.FileManager;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.InversionOfControl;

namespace RallaLia.PKM.JulietApplication.Export
{
    /// <summary>
    /// This class allows to export a file to a lower resolution.
    /// </summary>
    public class ExportManager
    {
        #region Private Members

        // Utility class to access/modify .ngn and .xml files in a .pkm file.
        private readonly ModelExporter m_ModelExporter;
        // CalloutExporter
        private readonly CalloutExporter m_CalloutExporter = new CalloutExporter();

        #endregion

        #region Public Methods

        /// <summary>
        ///     Constructs an ExportManager to coordinate exporting and allow changing of resolution of 
        ///     individual parts of a Producer model.
        /// </summary>
        /// <param name="eventHubKey">
        /// The EventHub key that will be used by the ModelExporter for notifications.
        /// </param>
        /// <param name="inputFile">
        /// This is the name of the input model file from which to export parts to new resoltuion.
        /// </param>
        public ExportManager(object eventHubKey, string inputFile)
        {
            Precondition.Check(File.Exists(inputFile), "ExportManager.ExportManager: the input file must be a valid file.");

            m_ModelExporter = new ModelExporter(eventHubKey, inputFile);
        }

        /// <summary>
        /// This method allows to export a model to a lower resolution.
        /// </summary>
        /// <param name="fileFinder">
        /// The file finder object with an output directory set to the target
        /// directory for export.  
        /// </param>
        /// <param name="outputFile">A new name with a full path for the resulting model.</param>
        /// <param name="ratio">Lower resolution export ratio. 1 means exporting to full size resolution.</param>
        /// <param name="sourceConfigurations">Hashtable for configurations to be exported.</param>
        /// <param name="workspaceSceneID">The ID of scene in the workspace to be exported to output .pkm file</param>
        /// <param name="partsToScale">The list of parts to scale.</param>
        /// <remarks>
        /// The FileManagement.FileFinder object can be extracted from a HLC 
        /// File (.hlc) by using the static Create method of ConfigurationsManager: 
        /// 
        /// FileFinder fileFinder = ConfigurationsManager.Create(&lt;path to your HLC file&gt;);
        /// </remarks>
        public void ExportToLowerResolution(FileFinder fileFinder, string outputFile, double ratio, Hashtable sourceConfigurations, string workspaceSceneID, IHierarchyNodeCollection partsToScale)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            // Only downscaling or the same size is allowed; a ratio of 1 keeps full resolution.
            Precondition.Check(ratio > 0 && ratio <= 1, "ExportManager.ExportToLowerResolution: the scaling ratio is out of range.");
            Precondition.ArgumentNotNull(sourceConfigurations, "sourceConfigurations");
            Precondition.ArgumentNotNull(partsToScale, "partsToScale");

            Stream fileLockStream = null;
            try
            {
                // Locking the output file requires it to exist already; if it does not, the
                // precondition fails before the export starts.
                fileLockStream = ExporterUtility.LockFile(outputFile);

                // The model is exported before the callouts, and the old DKO files are deleted
                // before a new one is created, so the new file reflects the exported state.
                m_ModelExporter.ExportToLowerResolution(fileFinder, outputFile, ratio, workspaceSceneID, partsToScale);
                m_CalloutExporter.ExportToOtherResolution(fileFinder, sourceConfigurations, ratio, null);
                ProducerFileManager.DeleteOldDKOFiles(fileFinder, Path.GetFileNameWithoutExtension(outputFile));
                ProducerFileManager.CreateDKOFile(fileFinder);

                Postcondition.Check(File.Exists(outputFile), "ExportManager.ExportToLowerResolution: a new output model file should have been created.");
            }
            catch (IOException ex)
            {
                // Only IO errors are reported through the error manager; other exceptions reach
                // the caller, and the lock is still released.
                ErrorManager.HandleError(ErrorMessages.FileSaveError, ex);
            }
            finally
            {
                // The lock is released on every path, including failures.
                ExporterUtility.UnlockFile(fileLockStream);
            }      
        }

        /// <summary>
        /// This method gets the minimum scaling ratio of albedo and normals bitmaps for all VPCs in a V-Space.
        /// </summary>
        /// <param name="scene"> Model scene to check the resolution.</param>
        public static double GetMinimumScaling(IScene scene)
        {
            Precondition.ArgumentNotNull(scene, "scene");

            // 100 serves as the starting value, so a scene with no cubes returns 100.
            double minimumScaling = 100;
            foreach (IVPixelCube vpc in scene.VPixelCubes)
            {
                double minimumScalingOfCurrentVPC = ModelExporter.GetMinimumScaling(vpc);
                if (minimumScalingOfCurrentVPC < minimumScaling)
                {
                    minimumScaling = minimumScalingOfCurrentVPC;
                }
            }
            return minimumScaling;
        }

        /// <summary>
        /// This method compares fist list of VPCs against the second list of VPC to see that they have the same IDs.
        /// </summary>
        /// <param name="inputFileVpcs">Input Model file VPC list</param>
        /// <param name="outputFileVpcs">Output Model file VPC list</param>
        /// <returns>A boolean indicating if both lists are equal</returns>
        public bool CheckFilesForModelConsistency(IScene inputFileVpcs, IScene outputFileVpcs)
        {
            return ExporterUtility.CheckFilesForModelConsistency(inputFileVpcs, outputFileVpcs);
        }

        #endregion
    }
}
