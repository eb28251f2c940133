using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using RallaLia.PKM.Diagnostics;
using System.Globalization;

namespace RallaLia.PKM.Extension.ARExporter.Tasks
{
    /// <summary>
    /// Creates in xml in memory out any collection of WorkOrder objects
    /// </summary>
    public class WorkOrderListWriter : WorkOrderListPersistenceBase
    {
        /// <summary>
        /// Writes a xml document using any set of WorkOrder objects
        /// </summary>
        /// <param name="workOrders">A collection of WorkOrder objects</param>
        /// <param name="stream">A stream in which to write the xml document</param>
        public void Write(IEnumerable<WorkOrder> workOrders, Stream stream)
        {
            Precondition.ArgumentNotNull(workOrders, "workOrders");
            Precondition.ArgumentNotNull(stream, "stream");

            // Always writes a WorkOrders root, so an empty sequence gives a valid empty document.
            XmlDocument document = new XmlDocument();
            XmlElement rootElement = document.CreateElement(WorkOrdersElementName);
            document.AppendChild(rootElement);

            foreach (WorkOrder workOrder in workOrders)
            {
                rootElement.AppendChild(XmlElementFrom(workOrder, document));
            }

            // The stream is left at its end after saving.
            document.Save(stream);
        }

        /// <summary>
        /// Generates a WorkOrder xml element from a WorkOrder object
        /// </summary>
        /// <param name="workOrder">A WorkOrder object to be serialzed to xml</param>
        /// <param name="document">A document in which to put the resultant xml (if the work order already has an xml element created, it must be added to this document)</param>
        /// <returns>An xml element</returns>
        private static XmlElement XmlElementFrom(WorkOrder workOrder, XmlDocument document)
        {
            XmlElement element = document.CreateElement(WorkOrderElementName);

            // Only the task ID is stored; the task object is found again by ID on load.
            element.SetAttribute(TaskIdAttributeName, workOrder.Task.ID);
            element.SetAttribute(WorkOrderTypeAttributeName, Convert.ToInt32(workOrder.WorkOrderType).ToString(CultureInfo.InvariantCulture));

            // Invariant culture keeps the number format readable by XmlConvert when it is parsed
            // again.
            element.SetAttribute(WorkOrderDisplayOrderAttributeName, Convert.ToInt32(workOrder.DisplayOrder).ToString(CultureInfo.InvariantCulture));

            return element;
        }
    }
}
