/*
 * Holds a selection between bottom and top axis points with separate bottom and top radii, kept in
 * unsigned fields, plus pointers to a native iterator and primitive. In Resize, the endpoints move
 * symmetrically about their integer midpoint, the radii stay the same, and Set reapplies
 * everything. Dispose and the finalizer both reach Finalizer(true).
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
namespace Quaranor.Selection
{
public partial class Hyperbola : Quaranor.Selection.NoVSpaceSelectionBase, IDisposable
{
    private unsafe boost.GeometricBaseHolder* currentPrim = null;
    private unsafe HyperbolaIterator* m_pIterator = null;
    private Quaranor.PointInt3D m_CurrentPosition;
    private uint m_BottomRadius;
    private uint m_TopRadius;
    private Quaranor.PointInt3D m_Bottom;
    private Quaranor.PointInt3D m_Top;
    public unsafe Hyperbola(int bottomRadius , int topRadius , Quaranor.PointInt3D bottom , Quaranor.PointInt3D top)
    {
        Set(bottomRadius, topRadius, bottom, top);
    }
    public unsafe Hyperbola()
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
        // Because the sum is halved with integer division, a negative odd sum rounds toward zero:
        // a sum of -5 gives -2, not -3.
        Quaranor.PointInt3D center = m_Top + m_Bottom;
        center.Set(center.X_get() / 2, center.Y_get() / 2, center.Z_get() / 2);
        Quaranor.PointInt3D ourvectorfromthecenter = m_Top - center;
        // Each scaled component is truncated separately, so (3,3,0) with x 0.5 becomes (1,1,0).
        ourvectorfromthecenter.Set((int)(ourvectorfromthecenter.X_get() * x), (int)(ourvectorfromthecenter.Y_get() * x), (int)(ourvectorfromthecenter.Z_get() * x));
        m_Top.Set(ourvectorfromthecenter.X_get() + center.X_get(), ourvectorfromthecenter.Y_get() + center.Y_get(), ourvectorfromthecenter.Z_get() + center.Z_get());
        m_Bottom.Set(center.X_get() - ourvectorfromthecenter.X_get(), center.Y_get() - ourvectorfromthecenter.Y_get(), center.Z_get() - ourvectorfromthecenter.Z_get());
        // The radii are cast back to int for Set; in an unchecked context a stored value above
        // int.MaxValue comes out negative.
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
    ~Hyperbola()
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
