/*
 * Describes a funnel selection between bottom and top axis points, each end with its own radius,
 * stored as unsigned fields alongside pointers to a native iterator and primitive. Set receives
 * the radii as int. Resize changes only the axis length about its midpoint and passes the stored
 * radii back cast to int. Both disposal routes end in Finalizer(true).
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
namespace Quaranor.Selection
{
public partial class Funnel : Quaranor.Selection.NoVSpaceSelectionBase, IDisposable
{
    private unsafe boost.GeometricBaseHolder* currentPrim = null;
    private unsafe FunnelIterator* m_pIterator = null;
    private Quaranor.PointInt3D m_CurrentPosition;
    private uint m_BottomRadius;
    private uint m_TopRadius;
    private Quaranor.PointInt3D m_Bottom;
    private Quaranor.PointInt3D m_Top;
    public unsafe Funnel(int bottomRadius , int topRadius , Quaranor.PointInt3D bottom , Quaranor.PointInt3D top)
    {
        Set(bottomRadius, topRadius, bottom, top);
    }
    public unsafe Funnel()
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
        // The midpoint per axis uses integer division, so bottom (0,0,0) and top (0,0,7) give a
        // sum of (0,0,7) and center (0,0,3).
        Quaranor.PointInt3D center = m_Top + m_Bottom;
        center.Set(center.X_get() / 2, center.Y_get() / 2, center.Z_get() / 2);
        Quaranor.PointInt3D ourvectorfromthecenter = m_Top - center;
        ourvectorfromthecenter.Set((int)(ourvectorfromthecenter.X_get() * x), (int)(ourvectorfromthecenter.Y_get() * x), (int)(ourvectorfromthecenter.Z_get() * x));
        // Top and bottom are rebuilt as the center plus and minus the scaled half-axis. Half-axis
        // (0,0,4) with x 0.5 gives (0,0,2), so top becomes (0,0,5) and bottom (0,0,1).
        m_Top.Set(ourvectorfromthecenter.X_get() + center.X_get(), ourvectorfromthecenter.Y_get() + center.Y_get(), ourvectorfromthecenter.Z_get() + center.Z_get());
        m_Bottom.Set(center.X_get() - ourvectorfromthecenter.X_get(), center.Y_get() - ourvectorfromthecenter.Y_get(), center.Z_get() - ourvectorfromthecenter.Z_get());
        Set((int)m_BottomRadius, (int)m_TopRadius, m_Bottom, m_Top);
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
    ~Funnel()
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
