/*
 * Holds a straight-line selection from a start to an end point, forwarding both to Set and keeping
 * pointers to a native line iterator and primitive, which the default constructor leaves null.
 * Resize does nothing and returns false. Dispose and the finalizer both release through
 * Finalizer(true).
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
namespace Quaranor.Selection
{
public partial class Line : Quaranor.Selection.NoVSpaceSelectionBase, IDisposable
{
    private unsafe boost.GeometricBaseHolder* currentPrim = null;
    private unsafe LineIterator* m_pIterator = null;
    private Quaranor.PointInt3D m_CurrentPosition;
    private Quaranor.PointInt3D m_Start;
    private Quaranor.PointInt3D m_End;
    public unsafe Line(Quaranor.PointInt3D start , Quaranor.PointInt3D end)
    {
        Set(start, end);
    }
    public unsafe Line()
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
    ~Line()
    {
        Dispose(false);
    }
    public void Dispose()
    {
        // Dispose(true) releases native state, and SuppressFinalize then keeps the finalizer from
        // running the same release a second time.
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
}
