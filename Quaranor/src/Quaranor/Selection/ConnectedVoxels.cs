/*
 * Selects voxels reached from a start point within a range inside a given VSpace, walking them
 * with a natively allocated VPointer iterator. Both constructors build that iterator first,
 * freeing its memory if construction throws, and leave the adjoining-voxel set and its handle
 * null; the three-argument constructor then calls Set. Drawing is forwarded to doDraw and
 * doDrawNoOverwrite, Resize always declines, and either dispose path ends in Finalizer(true).
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
namespace Quaranor.Selection
{
public partial class ConnectedVoxels : Quaranor.Selection.SelectionBase, IDisposable
{
    private unsafe VPointer* m_pIterator = null;
    private Quaranor.IntVector3 m_StartPoint;
    private int m_range;
    private unsafe NativeInterop.IntVector3Set* adjoiningVoxels = null;
    private unsafe NativeInterop.PartHandle* setiter = null;
    public unsafe ConnectedVoxels(int range , Quaranor.PointInt3D startPoint , VSpace vspace)
    {
        // The raw block is given to ConstructVPointer, and the constructed flag records whether
        // that call returned. The finally block deletes the block only when construction threw. A
        // null block yields a null iterator without any construction call.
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
        m_pIterator = iterator;
        adjoiningVoxels = null;
        setiter = null;
        // Set runs last, after the iterator and both set pointers are in place.
        Set(range, startPoint, vspace);
    }
    public unsafe ConnectedVoxels()
    {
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
        m_pIterator = iterator;
        adjoiningVoxels = null;
        setiter = null;
    }
    private void DestroyNative()            { Finalizer(true);}
    private void FinalizeNative()           { Finalizer(true);}
    [return: MarshalAs(UnmanagedType.U1)]
    public override bool Resize(double x)
    {
        SelectionBase.s_DontCollectMeTarget = m_DontCollectMeSource;
        // No scaling is done; false reports that to the caller and the range and start point are
        // untouched.
        return false;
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
    ~ConnectedVoxels()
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
