namespace RallaLia.PKM.Extension.ARExporter.Tasks {
	/// <summary>
	/// Types of work order.
	/// </summary>
	public enum WorkOrderTypes { Procedure, Inspection, Excluded }
}
