/*
 * Describes a disk selection by an integer radius, a center and an orientation point, forwarding
 * all three to Set and keeping pointers to a native iterator and primitive that the default
 * constructor leaves null. Resize scales only the radius, and Dispose and the finalizer both reach
 * Finalizer(true).
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
namespace Quaranor.Selection
{
public partial class Disk : Quaranor.Selection.NoVSpaceSelectionBase, IDisposable
{
    private unsafe boost.GeometricBaseHolder* currentPrim = null;
    private unsafe DiskIterator* m_pIterator = null;
    private Quaranor.PointInt3D m_CurrentPosition;
    private int m_Radius;
    private Quaranor.PointInt3D m_Center;
    private Quaranor.PointInt3D m_Orientation;
    public unsafe Disk(int radius , Quaranor.PointInt3D center , Quaranor.PointInt3D orient)
    {
        Set(radius, center, orient);
    }
    public unsafe Disk()
    {
        m_pIterator = null;
        currentPrim = null;
    }
    private void DestroyNative()            { Finalizer(true);}
    private void FinalizeNative()           { Finalizer(true);}
    [return: MarshalAs(UnmanagedType.U1)]
    public override bool Resize(double x)
    {
        SelectionBase.s_DontCollectMeTarget = m_DontCollectMeSource;
        // The product is truncated toward zero, so radius 7 with x 0.5 becomes 3. Center and
        // orientation are reused unchanged.
        Set((int)(m_Radius * x), m_Center, m_Orientation);
        return true;
    }
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool subclassFinalize)
    {
        if (subclassFinalize)
            DestroyNative();
        else
            FinalizeNative();
    }
    ~Disk()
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
