using System;
using System.Collections.Generic;
using System.Xml.XPath;
using System.IO;
using RallaLia.PKM.Diagnostics;
using System.Xml;
using RallaLia.Extensibility.KnowledgeObject.Tasks;

namespace RallaLia.PKM.Extension.ARExporter.Tasks
{
    /// <summary>
    /// Parses an xml document containing zero or more WorkOrder elements
    /// </summary>
    public sealed class WorkOrderListParser : WorkOrderListPersistenceBase
    {
        /// <summary>
        /// Matches only WorkOrder children of a root WorkOrders element.
        /// </summary>
        private const string WorkOrderXPath = WorkOrdersElementName + "/" + WorkOrderElementName;

        /// <summary>
        /// List.Sort is unstable, so work orders with equal orders may come back in any order.
        /// </summary>
        private static Comparison<WorkOrder> DisplayOrderWorkOrderComparison =
            delegate(WorkOrder p1, WorkOrder p2) { return p1.DisplayOrder.CompareTo(p2.DisplayOrder); };

        /// <summary>
        /// Parses an xml stream containing zero or more WorkOrder xml elements, and produces
        /// a collection of WorkOrder objects.
        /// </summary>
        /// <param name="stream">A stream containing the xml document (no error checking is applied to the stream)</param>
        /// <param name="tasks"></param>
        /// <returns>A list of WorkOrder objects</returns>
        public IEnumerable<WorkOrder> Parse(Stream stream, IDictionary<string, ITask> tasks)
        {
            // The tasks argument is not checked; null throws on the first element found.
            Precondition.ArgumentNotNull(stream, "stream");

            List<WorkOrder> workOrders = new List<WorkOrder>();

            XPathDocument document = new XPathDocument(XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));
            XPathNavigator navigator = document.CreateNavigator();
            foreach (XPathNavigator workOrderNavigator in navigator.Select(WorkOrderXPath))
            {
                WorkOrder workOrder = ParseWorkOrder(workOrderNavigator, tasks);
                // Null marks an unknown task; such work orders are dropped, so deleted tasks
                // disappear on the next save.
                if (workOrder != null)
                {
                    workOrders.Add(workOrder);
                }
            }

            // Order the work orders
            workOrders.Sort(DisplayOrderWorkOrderComparison);

            return workOrders;
        }

        /// <summary>
        /// Parses an xml WorkOrder into a WorkOrder object
        /// </summary>
        /// <param name="navigator">The navigator, which must be positioned at an xml node that corresponds to a work order</param>
        /// <param name="tasks">A dictionary of tasks keyed by their ID</param>
        /// <returns></returns>
        private static WorkOrder ParseWorkOrder(XPathNavigator navigator, IDictionary<string, ITask> tasks)
        {
            WorkOrder workOrder = new WorkOrder();

            // A missing or non-numeric orderType or order attribute makes XmlConvert throw and
            // fails the whole parse.
            workOrder.WorkOrderType = (WorkOrderTypes)XmlConvert.ToInt32(
                    navigator.GetAttribute(WorkOrderTypeAttributeName, string.Empty));

            workOrder.DisplayOrder = XmlConvert.ToInt32(
                    navigator.GetAttribute(WorkOrderDisplayOrderAttributeName, string.Empty));

            // Check that the task is valid
            string key = navigator.GetAttribute(TaskIdAttributeName, string.Empty);

            if (tasks.ContainsKey(key))
            {
                workOrder.Task = tasks[key];
            }
            else
            {
                workOrder = null;
            }

            return workOrder;
        }
    }
}
