/*
 * Union and Intersection are selections that walk positions held in native memory through pointers
 * allocated and freed by NativeModule. Each override first copies its instance's
 * m_DontCollectMeSource into the static SelectionBase.s_DontCollectMeTarget and only then does its
 * work. Draw and DrawNoOverwrite forward unchanged to the base doDraw and doDrawNoOverwrite.
 * Disposal and _Finalize both end in Finalizer(true).
 */
using NativeInterop;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Quaranor.Selection
{
    public partial class Union : NoVSpaceSelectionBase, IDisposable
    {
        void _Dispose()
        {
            Finalizer(true);
        }

        void _Finalize()
        {
            Finalizer(true);
        }

        unsafe NativeBlock20* unionVec;

        /// <summary>
        /// currentXY and currentZ are cursor counters that Reset sets to zero before the first
        /// Advance.
        /// </summary>
        ulong currentXY;

        ulong currentZ;

        /// <summary>
        /// Returned by PointsToData. Reset sets it to true before it calls Advance.
        /// </summary>
        bool found;

        int DefaultZArraySize;

        IntVector3 mPosition;

        public override void Reset()
        {
            // Every override repeats this assignment, so the shared static slot always holds the
            // source of the selection most recently used.
            SelectionBase.s_DontCollectMeTarget = m_DontCollectMeSource;
            found = true;
            currentZ = 0UL;
            currentXY = 0UL;
            // Runs only after both counters are zero and found is true, so the walk starts from
            // the beginning.
            Advance();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool PointsToData()
        {
            SelectionBase.s_DontCollectMeTarget = m_DontCollectMeSource;
            return found;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Resize(double x)
        {
            SelectionBase.s_DontCollectMeTarget = m_DontCollectMeSource;
            // Resizing is not supported. The method returns false for any x and changes no state.
            return false;
        }

        internal override void Draw(VSpace vspace, int red, int green, int blue, [MarshalAs(UnmanagedType.U1)] bool deletevoxels)
        {
            SelectionBase.s_DontCollectMeTarget = m_DontCollectMeSource;
            doDraw(vspace, red, green, blue, deletevoxels);
        }

        internal override void DrawNoOverwrite(VSpace vspace, int red, int green, int blue, [MarshalAs(UnmanagedType.U1)] bool deletevoxels)
        {
            SelectionBase.s_DontCollectMeTarget = m_DontCollectMeSource;
            doDrawNoOverwrite(vspace, red, green, blue, deletevoxels);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The disposing flag is ignored. Explicit disposal and finalization both take the same
            // Finalizer(true) path.
            Finalizer(true);
        }

        public void Dispose()
        {
            Dispose(true);
            // Tells the GC not to finalize this object after Dispose(true) has already released
            // it.
            GC.SuppressFinalize(this);
        }
    }

    public class Intersection : NoVSpaceSelectionBase, IDisposable
    {
        void _Dispose()
        {
            Finalizer(true);
        }

        void _Finalize()
        {
            Finalizer(true);
        }

        /// <summary>
        /// Native segment list. Finalizer destructs it and then deletes it, but only when the
        /// pointer is non-null.
        /// </summary>
        unsafe SegmentList* intersectionVec;

        /// <summary>
        /// Iterator record into the segment list. Advance moves it by adding 6 to its leading
        /// 64-bit value.
        /// </summary>
        unsafe Record8Bytes35* intersectionVecIter;

        bool everInitialized;

        IntVector3 mPosition;

        internal unsafe void Finalizer([MarshalAs(UnmanagedType.U1)] bool isDisposing)
        {
            SegmentList* ptr = intersectionVec;
            // A list that was never allocated is skipped, so neither the destructor nor delete
            // runs on a null pointer.
            if (ptr != null)
            {
                NativeModule.DestructSegmentList(ptr);
                NativeModule.delete(ptr);
            }
            // The iterator is deleted whether or not the list existed.
            NativeModule.delete(intersectionVecIter);
        }

        public override unsafe void Advance()
        {
            SelectionBase.s_DontCollectMeTarget = m_DontCollectMeSource;
            // The step is a raw addition of 6 to the first 8 bytes of the record. For example, a
            // leading value of 12 becomes 18.
            Record8Bytes35* ptr = intersectionVecIter;
            *(long*)ptr += 6L;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Resize(double x)
        {
            SelectionBase.s_DontCollectMeTarget = m_DontCollectMeSource;
            // As in Union, any x returns false and leaves the selection unchanged.
            return false;
        }

        internal override void Draw(VSpace vspace, int red, int green, int blue, [MarshalAs(UnmanagedType.U1)] bool deletevoxels)
        {
            SelectionBase.s_DontCollectMeTarget = m_DontCollectMeSource;
            doDraw(vspace, red, green, blue, deletevoxels);
        }

        internal override void DrawNoOverwrite(VSpace vspace, int red, int green, int blue, [MarshalAs(UnmanagedType.U1)] bool deletevoxels)
        {
            SelectionBase.s_DontCollectMeTarget = m_DontCollectMeSource;
            doDrawNoOverwrite(vspace, red, green, blue, deletevoxels);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Same path as _Dispose and _Finalize, whatever the value of disposing.
            Finalizer(true);
        }

        public void Dispose()
        {
            Dispose(true);
            // Keeps the GC from finalizing this object after Finalizer has already deleted its
            // native list and iterator.
            GC.SuppressFinalize(this);
        }
    }
}
