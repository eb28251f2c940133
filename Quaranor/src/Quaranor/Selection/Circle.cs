/*
 * Describes a circle selection by an integer radius, a center and an orientation point, all handed
 * to Set, and holds pointers to a native iterator and primitive that the default constructor
 * leaves null. Resize rescales only the radius. Dispose and the finalizer both release native
 * state through the same Finalizer(true) call.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
namespace Quaranor.Selection
{
public partial class Circle : Quaranor.Selection.NoVSpaceSelectionBase, IDisposable
{
    private unsafe boost.GeometricBaseHolder* currentPrim = null;
    private unsafe CircleIterator* m_pIterator = null;
    private Quaranor.PointInt3D m_CurrentPosition;
    private int m_Radius;
    private Quaranor.PointInt3D m_Center;
    private Quaranor.PointInt3D m_Orientation;
    public unsafe Circle(int radius , Quaranor.PointInt3D center , Quaranor.PointInt3D orient)
    {
        Set(radius, center, orient);
    }
    public unsafe Circle()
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
        // The scaled radius is truncated toward zero: radius 10 with x 1.5 gives 15, and with x
        // 0.25 gives 2. Center and orientation are passed back unchanged.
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
    ~Circle()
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
