/*
 * Describes a solid cylinder selection by an integer radius and bottom and top axis points. Unlike
 * the cylinder iterator, its iterator pointer is typed as a MeshSet. Resize scales the axis about
 * its midpoint, leaves the radius unchanged and reapplies all values through Set. Both disposal
 * paths end in Finalizer(true).
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
namespace Quaranor.Selection
{
public partial class SolidCylinder : Quaranor.Selection.NoVSpaceSelectionBase, IDisposable
{
    private unsafe boost.GeometricBaseHolder* currentPrim = null;
    private unsafe Quaranor.MeshSet* m_pIterator = null;
    private Quaranor.PointInt3D m_CurrentPosition;
    private int m_Radius;
    private Quaranor.PointInt3D m_Bottom;
    private Quaranor.PointInt3D m_Top;
    public unsafe SolidCylinder(int radius , Quaranor.PointInt3D bottom , Quaranor.PointInt3D top)
    {
        Set(radius, bottom, top);
    }
    public unsafe SolidCylinder()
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
        // Integer halving of the endpoint sum gives the midpoint: bottom (2,2,0) and top (2,2,9)
        // give center (2,2,4), since 9/2 truncates to 4.
        Quaranor.PointInt3D center = m_Top + m_Bottom;
        center.Set(center.X_get() / 2, center.Y_get() / 2, center.Z_get() / 2);
        Quaranor.PointInt3D ourvectorfromthecenter = m_Top - center;
        ourvectorfromthecenter.Set((int)(ourvectorfromthecenter.X_get() * x), (int)(ourvectorfromthecenter.Y_get() * x), (int)(ourvectorfromthecenter.Z_get() * x));
        // With half-axis (0,0,5) and x 2, the scaled half-axis (0,0,10) puts top at (2,2,14) and
        // bottom at (2,2,-6).
        m_Top.Set(ourvectorfromthecenter.X_get() + center.X_get(), ourvectorfromthecenter.Y_get() + center.Y_get(), ourvectorfromthecenter.Z_get() + center.Z_get());
        m_Bottom.Set(center.X_get() - ourvectorfromthecenter.X_get(), center.Y_get() - ourvectorfromthecenter.Y_get(), center.Z_get() - ourvectorfromthecenter.Z_get());
        Set(m_Radius, m_Bottom, m_Top);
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
    ~SolidCylinder()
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
