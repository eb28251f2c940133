/*
 * Pairs a task id string with a WorkOrderTypes value.
 */
using System;

namespace RallaLia.PKM.Extension.ARExporter.UserInterface
{
    using Tasks;

    public class WorkOrderState
    {
        public String TaskId { get; set; }
        public WorkOrderTypes WorkOrderType { get; set; }
    }
}
