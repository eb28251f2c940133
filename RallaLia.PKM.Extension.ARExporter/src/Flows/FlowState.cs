namespace RallaLia.PKM.Extension.ARExporter.Flows
{

    /// <summary>
    /// Representation of a flow to be stored in the AR file.
    /// This contains the flow GUID, the flow name, whether it is included
    /// or excluded, and the order of the item.
    /// </summary>
    public class FlowState
    {
        /// <summary>
        /// Stored in XML as the enum's integer value.
        /// </summary>
        public FlowTypes FlowType { get; set; }
        public string FlowName { get; set; }
        /// <summary>
        /// Kept as a string, but loading treats it as a GUID.
        /// </summary>
        public string FlowId { get; set; }
        /// <summary>
        /// Sort key on load; renumbered from 0 whenever the states are set or written.
        /// </summary>
        public int DisplayOrder { get; set; }
    }
}
