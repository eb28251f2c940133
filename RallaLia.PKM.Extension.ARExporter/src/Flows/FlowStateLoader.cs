using System.Collections.Generic;
using System.IO;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Extension.ARExporter.Utilities;

namespace RallaLia.PKM.Extension.ARExporter.Flows
{
    /// <summary>
    /// Loads and parses the flow state xml document from a given package.
    /// </summary>
    public class FlowStateLoader : FlowStatePersistenceBase
    {
        /// <summary>
        /// Opens the xml flow state list file within a package and parses it into a list
        /// of flow state objects.  If no such file can be found, this method returns an
        /// empty list instead of null.
        /// </summary>
        /// <param name="packagePath">The path of a package</param>
        /// <param name="flows"></param>
        /// <returns>A list of flow states.  If no such file could be found, the return value is an empty list.</returns>
        public IEnumerable<FlowState> Parse(string packagePath, IDictionary<System.Guid, IFlow> flows)
        {
            // A null stream means the file is missing; StreamUtils opens it by the package path.
            Stream stream = StreamUtils.OpenFileStream(packagePath, FlowStatesListPath);
            if (stream == null)
            {
                return new List<FlowState>();
            }

            FlowStateListParser parser = new FlowStateListParser();
            using (stream)
            {
                return parser.Parse(stream, flows);
            }
        }
    }
}
