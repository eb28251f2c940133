namespace RallaLia.PKM.N3DServices.Utilities
{
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Run some code, then rectify the count on return.
    /// </summary>
    public static class ApplicationHack
    {
        /// <summary>
        /// The counter is the depth of nested DoEvents calls; only a value of zero means no call is
        /// running.
        /// </summary>
        private static int s_DoEventsCount = 0;

        /// <summary>
        /// Encapsulates all the logic we use to cleanly invoke
        /// DoEvents to allow operating system events such as
        /// mouse movement and keyboard to be processed.
        /// </summary>
        public static void DoEvents()
        {
            // Track a counter in case someone uses DoEvents re-entrantly
            Interlocked.Increment(ref s_DoEventsCount);
            try
            {
                // Application.DoEvents can run handlers that call back into this method, which
                // raises the count further.
                Application.DoEvents();
            }
            finally
            {
                // The decrement is in finally, so the count is set right again even if a handler
                // throws.
                Interlocked.Decrement(ref s_DoEventsCount);
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not we are currently
        /// executing within a call to DoEvents.
        /// </summary>
        public static bool IsExecutingDoEvents
        {
            get { return s_DoEventsCount != 0; }
        }
    }
}
