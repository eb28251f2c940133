/*
 * Holds a selection defined by a start and an end point, passed to Set, with pointers to a native
 * line iterator and primitive that the default constructor leaves null. Resize does not scale and
 * reports false, and both dispose paths release native state through Finalizer(true).
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
namespace Quaranor.Selection
{
public partial class ConnectedLine : Quaranor.Selection.NoVSpaceSelectionBase, IDisposable
{
    private unsafe boost.GeometricBaseHolder* currentPrim = null;
    private unsafe ConnectedLineIterator* m_pIterator = null;
    private Quaranor.PointInt3D m_CurrentPosition;
    private Quaranor.PointInt3D m_Start;
    private Quaranor.PointInt3D m_End;
    public unsafe ConnectedLine(Quaranor.PointInt3D start , Quaranor.PointInt3D end)
    {
        Set(start, end);
    }
    public unsafe ConnectedLine()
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
        // False tells the caller that no resizing happened; m_Start and m_End stay as they were.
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
    ~ConnectedLine()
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
