/*
 * Rescales a stored model to a lower resolution and saves it as a new workspace. The constructor
 * records an input file that must already exist. ExportToLowerResolution loads that file into a
 * fresh scene. It then groups the scene's VPixelCubes by instancing and gives each selected part's
 * cube a new VSpace scaled by the ratio. Finally it deletes any .ngn files already in the output
 * folder and saves the scene there under the given workspace ID. GetMinimumScaling is a standalone
 * helper that does not touch instance state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Quaranor;

using System.IO;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.FileManagement;

namespace RallaLia.PKM.JulietApplication.Export
{
    public class ModelExporter
    {
        /// <summary>
        /// RemoveNgnData compares this against lower-cased extensions, so ".NGN" files are matched
        /// as well.
        /// </summary>
        private static readonly string NgnExtension = ".ngn";
        private string m_InputFile;
        private object m_EventHubKey;
        private ModelDataManager m_ModelDataManager;

        public ModelExporter(object eventHubKey, string inputFile)
        {
            Precondition.Check(File.Exists(inputFile), "ModelExporter.ModelExporter: inputFile must be a valid file.");
            m_EventHubKey = eventHubKey;
            m_InputFile = inputFile;
        }

        public void ExportToLowerResolution(FileFinder outputFileFinder, string outputFile, double ratio, string workspaceID, IHierarchyNodeCollection partsToScale)
        {
            Precondition.Check(Directory.Exists(Path.GetDirectoryName(outputFile)), "ModelExporter.ExportToLowerResolution: the outputFile must be within a valid directory.");
            // The ratio must lie in (0, 1], so an export can only shrink or keep the resolution;
            // for example, 0.5 halves it.
            Precondition.Check(ratio > 0 && ratio <= 1, "ModelExporter.ExportToLowerResolution: the scaling ratio is out of range.");
#pragma warning disable 0618
            IScene inputScene = N3DFactory.WorkspaceFactory.CreateScene();
#pragma warning restore 0618
            FileFinder inputFileFinder = new FileFinder(m_InputFile, string.Empty, false);
            // Mass read access is opened only for the load, and the finally block closes it even
            // if LoadIntoScene throws.
            inputFileFinder.Folder.StartMassAccessForReading();
            m_ModelDataManager = new ModelDataManager();
            try
            {
                m_ModelDataManager.LoadIntoScene(inputScene, inputFileFinder.Folder, PartManager.GetMetadataVersion(inputFileFinder));
            }
            finally
            {
                inputFileFinder.Folder.StopMassAccess();
            }
            Dictionary<string, VPixelCube> vpcs = new Dictionary<string, VPixelCube>();
            Dictionary<string, int> instanceCount = new Dictionary<string, int>();
            // Fills vpcs, keyed by part ID, and instanceCount. Both are shared across every
            // SetNewVSpace call in the loop below, together with usedVSpaces.
            m_ModelDataManager.GetInstancingInformation(inputScene.VPixelCubes, vpcs, instanceCount); // Get the VPCs (grouped by instancing). 
            Dictionary<string, Quaranor.VSpace> usedVSpaces = new Dictionary<string, Quaranor.VSpace>();
            foreach (IHierarchyNode part in ((IDictionary)partsToScale).Values)
            {
                Invariant.Check(part is IHierarchyPartNode, "Non-part in scale parts collection");
                // Each part's ID must be a key in vpcs; otherwise the indexer throws
                // KeyNotFoundException.
                m_ModelDataManager.SetNewVSpace(vpcs[part.ID], instanceCount, usedVSpaces, ratio);
            }
            // Save the new Scene to ngn.
            inputScene.Id = workspaceID;
            // Old .ngn files are removed before saving so none remain beside the new output.
            RemoveNgnData(outputFileFinder);
            inputScene.Save(outputFileFinder.Folder, null);
        }

        internal static double GetMinimumScaling(IVPixelCube inputVPC)
        {
            Precondition.ArgumentNotNull(inputVPC, "inputVPC");
            long minPos = Math.Min(Math.Min(inputVPC.VSpaceGeometry.Size.Width, inputVPC.VSpaceGeometry.Size.Height), inputVPC.VSpaceGeometry.Size.Depth);
            // The result is the reciprocal of the smallest VSpace dimension; for example, sizes
            // 200×50×80 give 1/50 = 0.02.
            return 1.0 / minPos;
        }
        /// <summary>
        /// Remove the ngn files from the workspace folder.
        /// </summary>
        /// <param name="fileFinder">The fileFinder.</param>
        private void RemoveNgnData(FileFinder fileFinder)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            foreach (string file in fileFinder.Folder.Files(string.Empty))
            {
                if (Path.GetExtension(file).ToLower() == ModelExporter.NgnExtension)
                {
                    fileFinder.Folder.Delete(file);
                }
            }
        }
    }
}
