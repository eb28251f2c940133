/*
 * Describes a cylinder selection by an integer radius and bottom and top axis points, with
 * pointers to a native iterator and primitive. Resize stretches the axis about its midpoint, keeps
 * the radius and reapplies everything through Set. Disposal goes through Finalizer(true) on both
 * paths.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
namespace Quaranor.Selection
{
public partial class Cylinder : Quaranor.Selection.NoVSpaceSelectionBase, IDisposable
{
    private unsafe boost.GeometricBaseHolder* currentPrim = null;
    private unsafe CylinderIterator* m_pIterator = null;
    private Quaranor.PointInt3D m_CurrentPosition;
    private int m_Radius;
    private Quaranor.PointInt3D m_Bottom;
    private Quaranor.PointInt3D m_Top;
    public unsafe Cylinder(int radius , Quaranor.PointInt3D bottom , Quaranor.PointInt3D top)
    {
        Set(radius, bottom, top);
    }
    public unsafe Cylinder()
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
        // The midpoint is the summed endpoints halved per axis with integer division, which rounds
        // toward zero: top (10,0,0) and bottom (0,0,0) give center (5,0,0).
        Quaranor.PointInt3D center = m_Top + m_Bottom;
        center.Set(center.X_get() / 2, center.Y_get() / 2, center.Z_get() / 2);
        Quaranor.PointInt3D ourvectorfromthecenter = m_Top - center;
        // The half-axis is scaled and truncated, then top and bottom are placed symmetrically
        // around the center. Half-axis (5,0,0) with x 2 becomes (10,0,0), giving top (15,0,0) and
        // bottom (-5,0,0).
        ourvectorfromthecenter.Set((int)(ourvectorfromthecenter.X_get() * x), (int)(ourvectorfromthecenter.Y_get() * x), (int)(ourvectorfromthecenter.Z_get() * x));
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
    ~Cylinder()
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
