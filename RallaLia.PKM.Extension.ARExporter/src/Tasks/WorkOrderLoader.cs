using System.Collections.Generic;
using System.IO;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Extension.ARExporter.Utilities;

namespace RallaLia.PKM.Extension.ARExporter.Tasks
{
    /// <summary>
    /// Loads and parses the work order xml document from a given package.
    /// </summary>
    public class WorkOrderLoader : WorkOrderPersistenceBase
    {
        /// <summary>
        /// Opens the xml work order list file within a package and parses it into a list
        /// of work order objects.  If no such file can be found, this method returns an
        /// empty list instead of null.
        /// </summary>
        /// <param name="packagePath">The path of a package</param>
        /// <param name="tasks"></param>
        /// <returns>A list of work orders.  If no such file could be found, the return value is an empty list.</returns>
        public IEnumerable<WorkOrder> Parse(string packagePath, IDictionary<string, ITask> tasks)
        {
            // A null stream means the file is missing.
            Stream stream = StreamUtils.OpenFileStream(packagePath, WorkOrderListPath);
            if (stream == null)
            {
                return new List<WorkOrder>();
            }

            WorkOrderListParser parser = new WorkOrderListParser();
            using (stream)
            {
                return parser.Parse(stream, tasks);
            }
        }
    }
}
