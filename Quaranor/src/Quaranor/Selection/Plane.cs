/*
 * Describes a plane selection by an origin point and two points u and v that span it, with
 * pointers to a native iterator and primitive. Resize keeps the origin fixed, scales the offsets
 * of u and v from it, and reapplies all three through Set. Both disposal routes call
 * Finalizer(true).
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
namespace Quaranor.Selection
{
public partial class Plane : Quaranor.Selection.NoVSpaceSelectionBase, IDisposable
{
    private unsafe boost.GeometricBaseHolder* currentPrim = null;
    private unsafe PlaneIterator* m_pIterator = null;
    private Quaranor.PointInt3D m_CurrentPosition;
    private Quaranor.PointInt3D m_Zero;
    private Quaranor.PointInt3D m_U;
    private Quaranor.PointInt3D m_V;
    public unsafe Plane(Quaranor.PointInt3D zero , Quaranor.PointInt3D u , Quaranor.PointInt3D v)
    {
        Set(zero, u, v);
    }
    public unsafe Plane()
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
        // u and v are turned into offsets from m_Zero, so scaling stretches the plane about m_Zero
        // rather than about the coordinate origin.
        Quaranor.PointInt3D ourvectoru = m_U - m_Zero;
        Quaranor.PointInt3D ourvectorv = m_V - m_Zero;
        ourvectoru.X_set((int)(ourvectoru.X_get() * x));
        ourvectoru.Y_set((int)(ourvectoru.Y_get() * x));
        ourvectoru.Z_set((int)(ourvectoru.Z_get() * x));
        // Each offset component is truncated toward zero. Zero (1,1,0) and u (5,1,0) give offset
        // (4,0,0), which with x 0.5 becomes (2,0,0), so u becomes (3,1,0).
        m_U = (ourvectoru + m_Zero);
        ourvectorv.X_set((int)(ourvectorv.X_get() * x));
        ourvectorv.Y_set((int)(ourvectorv.Y_get() * x));
        ourvectorv.Z_set((int)(ourvectorv.Z_get() * x));
        m_V = (ourvectorv + m_Zero);
        Set(m_Zero, m_U, m_V);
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
    ~Plane()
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
