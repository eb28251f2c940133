/*
 * Distinguishes folder nodes from snapshot nodes: Folder is 0, Snapshot 1.
 */
namespace RallaLia.PKM.Mobilizer.API.Snapshots
{
    public enum SnapshotNodeType
    {
        Folder,
        Snapshot,
    }
}
