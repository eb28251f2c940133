using System.Xml.XPath;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject.Tasks;

namespace RallaLia.PKM.Extension.ARExporter.Tasks
{
    /// <summary>
    /// Base class containing xml constants for parsing an out a list of WorkOrder elements.
    /// </summary>
    public class WorkOrderListPersistenceBase
    {
        /// <summary>
        /// The file layout is WorkOrders/WorkOrder, with taskId, orderType and order attributes.
        /// </summary>
        protected const string WorkOrdersElementName = "WorkOrders";
        protected const string WorkOrderElementName = "WorkOrder";
        protected const string TaskIdAttributeName = "taskId";
        protected const string WorkOrderTypeAttributeName = "orderType";
        protected const string WorkOrderDisplayOrderAttributeName = "order";
    }
}
