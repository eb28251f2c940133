/*
 * Selects an axis-aligned box of voxels within a VSpace, walked by a natively allocated VPointer.
 * Set orders each axis so min is not above max, clips the box to the VSpace bounds and binds the
 * iterator to that VSpace. Both constructors create the iterator, freeing its memory if
 * construction throws, and start with m_PointsToData false. Drawing forwards to doDraw and
 * doDrawNoOverwrite, Resize declines, and disposal ends in Finalizer(true).
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
namespace Quaranor.Selection
{
public partial class VSpaceBox : Quaranor.Selection.SelectionBase, IDisposable
{
    /// <summary>
    /// PointsToData returns this value as it is. The constructors set it false, and Set does not
    /// change it.
    /// </summary>
    private bool m_PointsToData;
    private unsafe VPointer* m_pIterator = null;
    private Quaranor.PointInt3D m_Min;
    private Quaranor.PointInt3D m_Max;
    public unsafe VSpaceBox(Quaranor.PointInt3D min , Quaranor.PointInt3D max , VSpace vspace)
    {
        m_PointsToData = false;
        // A null block skips construction and leaves m_pIterator null. If ConstructVPointer
        // throws, constructed stays false, so the block is deleted before the exception
        // propagates.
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
        Set(min, max, vspace);
    }
    public unsafe VSpaceBox()
    {
        m_PointsToData = false;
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
    }
    private void DestroyNative()            { Finalizer(true);}
    private void FinalizeNative()           { Finalizer(true);}
    public unsafe void Set(Quaranor.PointInt3D min , Quaranor.PointInt3D max , VSpace vspace)
    {
        SelectionBase.s_DontCollectMeTarget = m_DontCollectMeSource;
        // Per-axis ordering lets callers pass opposite corners in any order: min (5,-3,10) and max
        // (1,4,2) give m_Min (1,-3,2) and m_Max (5,4,10).
        m_Min.Set(Math.Min(min.X_get(), max.X_get()), Math.Min(min.Y_get(), max.Y_get()), Math.Min(min.Z_get(), max.Z_get()));
        m_Max.Set(Math.Max(max.X_get(), min.X_get()), Math.Max(max.Y_get(), min.Y_get()), Math.Max(max.Z_get(), min.Z_get()));
        // Clipping to the VSpace follows. With space bounds (0,0,0) to (8,8,8), the example box
        // becomes (1,0,2) to (5,4,8). A box wholly outside the space ends with m_Min above m_Max
        // on that axis.
        Quaranor.PointInt3D spaceMin = vspace.Size_get().MinPoint_get();
        m_Min.Set(Math.Max(spaceMin.X_get(), m_Min.X_get()), Math.Max(spaceMin.Y_get(), m_Min.Y_get()), Math.Max(spaceMin.Z_get(), m_Min.Z_get()));
        Quaranor.PointInt3D spaceMax = vspace.Size_get().MaxPoint_get();
        m_Max.Set(Math.Min(m_Max.X_get(), spaceMax.X_get()), Math.Min(m_Max.Y_get(), spaceMax.Y_get()), Math.Min(m_Max.Z_get(), spaceMax.Z_get()));
        // Binding happens after clipping and uses the same VSpace whose bounds were applied.
        Module1.SetVPointerVSpace(m_pIterator, vspace);
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public override bool PointsToData()
    {
        SelectionBase.s_DontCollectMeTarget = m_DontCollectMeSource;
        return m_PointsToData;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public override bool Resize(double x)
    {
        SelectionBase.s_DontCollectMeTarget = m_DontCollectMeSource;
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
    ~VSpaceBox()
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
