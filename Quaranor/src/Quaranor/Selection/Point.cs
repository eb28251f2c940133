/*
 * Selects a single voxel position, using one boolean flag as its whole iteration state: Reset
 * makes it point to data and Advance clears that, so a loop of Reset, PointsToData and Advance
 * sees one step. Both constructors allocate a VPointer iterator, deleting its memory if
 * construction throws, and start with no previous VSpace. The one-argument form then passes the
 * position to Set. Drawing forwards to doDraw and doDrawNoOverwrite, Resize declines, and disposal
 * ends in Finalizer(true).
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
namespace Quaranor.Selection
{
public partial class Point : Quaranor.Selection.NoVSpaceSelectionBase, IDisposable
{
    /// <summary>
    /// This flag is the only value PointsToData reports.
    /// </summary>
    private bool m_valid;
    private VSpace prevVSpace = null;
    private unsafe VPointer* destviter = null;
    public unsafe Point(Quaranor.PointInt3D position)
    {
        // m_valid starts false, so PointsToData reports nothing until Reset is called.
        m_valid = false;
        prevVSpace = null;
        // If ConstructVPointer throws, constructed stays false and the finally block deletes the
        // raw block before the exception leaves the constructor. A null block is passed through as
        // a null iterator.
        VPointer* memory = (VPointer*)Module1.@new(176ul);
        bool constructed = false;
        VPointer* iterator;
        try
        {
            iterator = memory != null ? Module1.ConstructVPointer(memory) : null;
            constructed = true;
        }
        finally
        {
            if (!constructed)
                Module1.delete(memory);
        }
        destviter = iterator;
        Set(position);
    }
    public unsafe Point()
    {
        m_valid = false;
        prevVSpace = null;
        VPointer* memory = (VPointer*)Module1.@new(176ul);
        bool constructed = false;
        VPointer* iterator;
        try
        {
            iterator = memory != null ? Module1.ConstructVPointer(memory) : null;
            constructed = true;
        }
        finally
        {
            if (!constructed)
                Module1.delete(memory);
        }
        destviter = iterator;
    }
    private void DestroyNative()            { Finalizer(true);}
    private void FinalizeNative()           { Finalizer(true);}
    public override void Reset()
    {
        SelectionBase.s_DontCollectMeTarget = m_DontCollectMeSource;
        // After Reset, the single position counts as current until the next Advance.
        m_valid = true;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public override bool Resize(double x)
    {
        SelectionBase.s_DontCollectMeTarget = m_DontCollectMeSource;
        return false;
    }
    public override void Advance()
    {
        SelectionBase.s_DontCollectMeTarget = m_DontCollectMeSource;
        // One Advance ends the iteration, and further calls leave it ended.
        m_valid = false;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public override bool PointsToData()
    {
        SelectionBase.s_DontCollectMeTarget = m_DontCollectMeSource;
        return m_valid;
    }
    internal override void Draw(Quaranor.VSpace vspace , int red , int green , int blue , [MarshalAs(UnmanagedType.U1)] bool deletevoxels)
    {
        SelectionBase.s_DontCollectMeTarget = m_DontCollectMeSource;
        doDraw(vspace, red, green, blue, deletevoxels);
    }
    internal override void DrawNoOverwrite(Quaranor.VSpace vspace , int red , int green , int blue , [MarshalAs(UnmanagedType.U1)] bool deletevoxels)
    {
        SelectionBase.s_DontCollectMeTarget = m_DontCollectMeSource;
        doDrawNoOverwrite(vspace, red, green, blue, deletevoxels);
    }
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool subclassFinalize)
    {
        if (subclassFinalize)
            DestroyNative();
        else
            FinalizeNative();
    }
    ~Point()
    {
        Dispose(false);
    }
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
}
