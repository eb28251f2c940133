namespace RallaLia.PKM.Extension.ARExporter.Flows
{
    /// <summary>
    /// Flow types.
    /// </summary>
    public enum FlowTypes { Excluded, Included }
}
