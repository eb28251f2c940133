/*
 * Names the work-order list file, AR/WorkOrders.xml, which WorkOrderLoader reads and
 * WorkOrderSaver writes.
 */
namespace RallaLia.PKM.Extension.ARExporter.Tasks
{
    public class WorkOrderPersistenceBase
    {
        protected const string ARDirectory = "AR/";
        protected const string WorkOrderListFileName = "WorkOrders.xml";
        protected const string WorkOrderListPath = ARDirectory + WorkOrderListFileName;
    }
}
