/*
 * Managed front for profiling and trace switches, most of which forward directly to Module1. All
 * Profile instances share one static ProfileItem in sProfItems. The constructor increments
 * sProfItemsRefs and creates the item on the first reference, and Finalizer decrements the count
 * and disposes the item when it reaches zero. mFinalized makes each instance give up its reference
 * at most once. CBData groups a callback set with its data and type and owns no resources.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Quaranor
{
    public class Profile : IDisposable
    {
        public delegate void CommandCallback(object data, string[] @params);

        public delegate void VarGetCallback(ref object value, object data);

        public delegate void VarSetCallback(object value, object data);

        /// <summary>
        /// Declared as ValueType, so the ProfileItem stored here is boxed, and Finalizer's
        /// IDisposable check works on that boxed copy.
        /// </summary>
        internal static ValueType sProfItems = null;

        internal class CBData : IDisposable
        {
            public object mData;
            public CommandCallback mCB;
            public VarGetCallback mGetCB;
            public VarSetCallback mSetCB;
            public PVType mType;

            public CBData()
            {
                mData = null;
                mCB = null;
                mGetCB = null;
                mSetCB = null;
                mType = PVType.PVT_UNDEFINED;
            }

            internal virtual void Finalizer([MarshalAs(UnmanagedType.U1)] bool isDisposing)
            {
            }

            ~CBData()
            {
                Finalizer(true);
            }

            [HandleProcessCorruptedStateExceptions]
            protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
            {
                Finalizer(true);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Counts Profile instances that have been constructed but have not yet run Finalizer.
        /// </summary>
        internal static int sProfItemsRefs = 0;
        bool mFinalized;

        internal Profile()
        {
            mFinalized = false;
            sProfItemsRefs = sProfItemsRefs + 1;
            // Only the first reference creates the shared item. For example, three constructions
            // give a count of 3 and one item, and the item is disposed and cleared after the third
            // Finalizer.
            if (sProfItemsRefs == 1)
            {
                ProfileItem tmpProfItems = new ProfileItem();
                sProfItems = tmpProfItems;
            }
        }

        ~Profile()
        {
            Finalizer(true);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        internal virtual void Finalizer([MarshalAs(UnmanagedType.U1)] bool isDisposing)
        {
            // Prevents a second decrement when Dispose is called more than once on the same
            // instance.
            if (mFinalized == false)
            {
                sProfItemsRefs = sProfItemsRefs - 1;
                if (sProfItemsRefs == 0)
                {
                    IDisposable d;
                    d = sProfItems as IDisposable;
                    if (d != null)
                        d.Dispose();
                    sProfItems = null;
                }

                mFinalized = true;
            }
        }

        public bool Enabled
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return Enabled_get(); }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal bool Enabled_get()
        {
            bool b;
            int tmp_0;
            // True only when the cache is enabled and a char is pending; EndCounter repeats this
            // same test.
            if (Module1.IsCacheEnabled() && Module1.HasPendingChar())
                tmp_0 = 1;
            else
                tmp_0 = 0;
            b = tmp_0 != 0;
            return b;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool UpdateCommands()
        {
            bool b;
            // ClearCache runs before IsStreamReady is sampled and ResetLocale runs after, so the
            // returned flag reflects the state right after clearing.
            Module1.ClearCache();
            b = Module1.IsStreamReady();
            Module1.ResetLocale();
            return b;
        }

        public void UpdateFrameTick()
        {
            Module1.FlushCache();
        }

        /// <summary>
        /// Reads and writes the same IsCacheEnabled flag that Enabled and EndCounter test.
        /// </summary>
        public bool ManualFrameTick
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return ManualFrameTick_get(); }
            [param: MarshalAs(UnmanagedType.U1)]
            set { ManualFrameTick_set(value); }
        }

        internal void ManualFrameTick_set([MarshalAs(UnmanagedType.U1)] bool enable)
        {
            Module1.SetCacheEnabled(enable);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal bool ManualFrameTick_get()
        {
            return Module1.IsCacheEnabled();
        }

        public void SetSyncUpdates([MarshalAs(UnmanagedType.U1)] bool b)
        {
            Module1.SetTimerEnabled(b);
        }

        public void EndCounter()
        {
            int tmp_0;
            if (Module1.IsCacheEnabled() && Module1.HasPendingChar())
                tmp_0 = 1;
            else
                tmp_0 = 0;
            // SetFlushOnExit(false) is called only under the same condition Enabled reports;
            // otherwise EndCounter does nothing.
            if (tmp_0 != 0)
            {
                Module1.SetFlushOnExit(false);
            }
        }

        public void SetTraceEnabled(int channel, [MarshalAs(UnmanagedType.U1)] bool b)
        {
            // channel is narrowed to short, so values outside -32768 to 32767 wrap around.
            Module1.SetCharClass((short)channel, b);
        }

        public void SetTraceEnabled([MarshalAs(UnmanagedType.U1)] bool b)
        {
            Module1.SetCharClass(b);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool RemoveTraceChannel(int channel)
        {
            return Module1.IsCharClass((short)channel);
        }

        /// <summary>
        /// Both branches end in Finalizer(true), and mFinalized turns any repeat into a no-op.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                this.DisposeManaged();
                return;
            }
            this.DisposeUnmanaged();
        }

        private void DisposeManaged()
        {
            Finalizer(true);
        }

        private void DisposeUnmanaged()
        {
            Finalizer(true);
        }
    }
}
