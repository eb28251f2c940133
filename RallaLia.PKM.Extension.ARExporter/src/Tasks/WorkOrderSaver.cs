using System.Collections.Generic;
using System.IO;
using RallaLia.Extensibility.N3DServices;

namespace RallaLia.PKM.Extension.ARExporter.Tasks
{
    /// <summary>
    /// Used to write a work order xml file containing a list of work orders.
    /// </summary>
    public class WorkOrderSaver : WorkOrderPersistenceBase
    {
        /// <summary>
        /// If a work order file already exists, the method will delete the old one and write
        /// a new one containing the new list of work orders.
        /// </summary>
        /// <param name="workOrders">A list of work orders to be serialized into a file in the package</param>
        /// <param name="fileFinder">A package in which to serialize a list of work orders</param>
        public void Save(IEnumerable<WorkOrder> workOrders, IFileFinder fileFinder)
        {
            // Remove the existing work order file
            if (fileFinder.FileExists(WorkOrderListPath))
            {
                fileFinder.Folder.Delete(WorkOrderListPath);
            }

            // Write Xml
            MemoryStream stream = new MemoryStream();
            WorkOrderListWriter writer = new WorkOrderListWriter();
            writer.Write(workOrders, stream);

            // Save to file in package
            fileFinder.Folder.SaveFile(WorkOrderListPath, stream);
        }
    }
}
