using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.KnowledgeObject.Tasks;

namespace RallaLia.PKM.Extension.ARExporter.Tasks
{
    /// <summary>
    /// Representation of a task to be stored in the AR file.
    /// This contains the task, the work order type, and the order of the task.
    /// </summary>
    public class WorkOrder
    {
        /// <summary>
        /// Must not be null when saved, because the writer reads Task.ID.
        /// </summary>
        public ITask Task { get; set; }
        public WorkOrderTypes WorkOrderType { get; set; }
        /// <summary>
        /// Sort key on load; renumbered from 0 by SetWorkOrderStates.
        /// </summary>
        public int DisplayOrder { get; set; }
    }
}
