/*
 * Describes a triangle selection by three integer vertices, optionally with three Point3D values
 * N1 to N3, passing them to the matching Set overload. It keeps pointers to a native iterator and
 * primitive, and the default constructor leaves both null. Resize returns false without changing
 * anything, and both disposal paths end in Finalizer(true).
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
namespace Quaranor.Selection
{
public partial class Triangle : Quaranor.Selection.NoVSpaceSelectionBase, IDisposable
{
    private unsafe boost.GeometricBaseHolder* currentPrim = null;
    private unsafe TriangleIterator* m_pIterator = null;
    private Quaranor.PointInt3D m_CurrentPosition;
    public unsafe Triangle(Quaranor.PointInt3D P1 , Quaranor.PointInt3D P2 , Quaranor.PointInt3D P3 , Quaranor.Point3D N1 , Quaranor.Point3D N2 , Quaranor.Point3D N3)
    {
        // The six-argument overload forwards the Point3D values as well; the three-point overload
        // omits them.
        Set(P1, P2, P3, N1, N2, N3);
    }
    public unsafe Triangle(Quaranor.PointInt3D P1 , Quaranor.PointInt3D P2 , Quaranor.PointInt3D P3)
    {
        Set(P1, P2, P3);
    }
    public unsafe Triangle()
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
        // No scaling is applied; the vertices remain as set.
        return false;
    }
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool subclassFinalize)
    {
        if (subclassFinalize)
            DestroyNative();
        else
            FinalizeNative();
    }
    ~Triangle()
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
