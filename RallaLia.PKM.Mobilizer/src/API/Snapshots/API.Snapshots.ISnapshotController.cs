/*
 * Exposes, through a dual COM interface, the snapshot tree's root folder and an untyped list and
 * count of displayable snapshots.
 */
using System.Runtime.InteropServices;
using System.Collections;
using System;

namespace RallaLia.PKM.Mobilizer.API.Snapshots
{
    [Guid("F78CF5CC-1247-4e39-AC61-433BA6332F45")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ISnapshotController
    {
        SnapshotNodeProperties RootFolder { get; }
        ArrayList DisplayableSnapshots { get; }
        int DisplayableSnapshotCount { get; }
    }
}
