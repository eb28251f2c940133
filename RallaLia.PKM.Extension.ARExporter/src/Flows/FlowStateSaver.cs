using System.Collections.Generic;
using System.IO;
using RallaLia.Extensibility.N3DServices;

namespace RallaLia.PKM.Extension.ARExporter.Flows
{
    /// <summary>
    /// Used to write a flow state xml file containing a list of flow states.
    /// </summary>
    public class FlowStateSaver : FlowStatePersistenceBase
    {
        /// <summary>
        /// If a flow state file already exists, the method will delete the old one and write
        /// a new one containing the new list of flow states.
        /// </summary>
        /// <param name="flowStates">A list of flow states to be serialized into a file in the package</param>
        /// <param name="fileFinder">A package in which to serialize a list of flow states</param>
        public void Save(IEnumerable<FlowState> flowStates, IFileFinder fileFinder)
        {
            // Remove the existing flow states file
            if (fileFinder.FileExists(FlowStatesListPath))
            {
                fileFinder.Folder.Delete(FlowStatesListPath);
            }

            // Write Xml
            MemoryStream stream = new MemoryStream();
            FlowStateListWriter writer = new FlowStateListWriter();
            writer.Write(flowStates, stream);

            // Save to file in package
            fileFinder.Folder.SaveFile(FlowStatesListPath, stream);
        }
    }
}
