using System;
using System.Windows.Forms;

using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.N3DServices.Utilities;

namespace RallaLia.PKM.Mobilizer.FileLoading {
    /// <summary>
    /// IModelLoadingProgressMonitor class to get load progress report as well as incremental column reporting
    /// refresh the graphics
    /// </summary>
    internal class ProgressiveLoadingMonitor : IModelLoadingProgressMonitor {
        /// <summary>
        /// Only these two attribute names count as a display update in ReportAttributeIsReady. Any
        /// other attribute is ignored.
        /// </summary>
        static private readonly string NormalsAttribute = "NORMALS";
        static private readonly string ColoursAttribute = "COLORS";
        /// <summary>
        /// In milliseconds. Updates that arrive between ticks produce a single refresh on the next
        /// tick.
        /// </summary>
        static private readonly int DefaultUpdateInterval = 1000;

        #region The FileLoadProgress event
        /// <summary>
        /// Handler for the FileLoadProgressChange event
        /// </summary>
        public delegate void FileLoadProgressHandler(object sender, int percentComplete);
        private FileLoadProgressHandler mFileLoadProgress;

        /// <summary>
        /// FileLoadProgress event
        /// </summary>
        public event FileLoadProgressHandler FileLoadProgressChanged {
            add { mFileLoadProgress = (FileLoadProgressHandler)System.Delegate.Combine(mFileLoadProgress, value); }
            remove { mFileLoadProgress = (FileLoadProgressHandler)System.Delegate.Remove(mFileLoadProgress, value); }
        }
        #endregion

        #region The FileLoadComplete event
        /// <summary>
        /// Handler for the FileLoadComplete event
        /// </summary>
        public delegate void FileLoadCompleteHandler(int fileNumber);
        private FileLoadCompleteHandler mFileLoadCompleteHandler;
        /// <summary>
        /// FileLoadComplete event
        /// </summary>
        public event FileLoadCompleteHandler FileLoadCompleted {
            add { mFileLoadCompleteHandler = (FileLoadCompleteHandler)System.Delegate.Combine(mFileLoadCompleteHandler, value); }
            remove { mFileLoadCompleteHandler = (FileLoadCompleteHandler)System.Delegate.Remove(mFileLoadCompleteHandler, value); }
        }
        #endregion

        private object m_EventHubKey;
        private System.Windows.Forms.Timer m_UpdateTimer;
        /// <summary>
        /// Holds only the value last assigned through UpdateInterval. The constructor sets the
        /// timer directly, so this reads 0 until the property is set.
        /// </summary>
        private int m_UpdateInterval;
        private bool m_UpdateReceived;
        private bool m_Canceled;

        public ProgressiveLoadingMonitor(object eventHubKey) {
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");

            m_EventHubKey = eventHubKey;
            // A Windows Forms timer raises Tick through the message loop of the thread that
            // created it, so UpdateScreen runs on that thread.
            m_UpdateTimer = new Timer();
            m_UpdateTimer.Interval = DefaultUpdateInterval;
            m_UpdateTimer.Tick += new System.EventHandler(OnUpdateTimerTicked);
            // The timer starts at construction. It stops only in Cancel or when FileCount files
            // have completed.
            m_UpdateTimer.Enabled = true;
        }

        /// <summary>
        /// Gets/sets the update interval
        /// </summary>
        public int UpdateInterval {
            get { return m_UpdateInterval; }
            set {
                Precondition.ObjectNotNull(m_UpdateTimer, "m_UpdateTimer");
                m_UpdateInterval = value;
                // The Windows Forms timer rejects intervals below 1 with an
                // ArgumentOutOfRangeException.
                m_UpdateTimer.Interval = m_UpdateInterval;
            }
        }

        /// <summary>
        /// Cancels the incremental loading
        /// </summary>
        public void Cancel() {
            Invariant.ObjectNotNull(m_UpdateTimer, "m_UpdateTimer");
            m_UpdateTimer.Stop();
            // The loader learns of this through IsCanceled. ReportSize clears it when the next
            // file starts.
            m_Canceled = true;
        }

        /// <summary>
        /// switch to non-incremental if the column number is fewer than the number
        /// </summary>
        public int ColumnReportingThreshold() {
            return 300;
        }

        /// <summary>
        /// Gets/Sets the number of files to be displayed on the progress bar.
        /// </summary>
        public int FileCount {
            get { return m_FileCount; }
            set {
                m_FileCount = value;
            }
        }
        /// <summary>
        /// Defaults to one file, so the timer stops after the first completed file unless this is
        /// raised.
        /// </summary>
        private int m_FileCount = 1;

        /// <summary>
        /// The job progress monitor interface method
        /// </summary>
        public void ReportAttributeIsReady(string attributeName, short partId) {
            // Ordinal, case-sensitive comparison.
            if ((attributeName == NormalsAttribute) || (attributeName == ColoursAttribute)) {
                // This only flags the update. The display is invalidated on the next timer tick.
                m_UpdateReceived = true;
                ApplicationHack.DoEvents();
            }

        }
        /// <summary>
        /// The job progress report method, it refresh the graphics
        /// </summary>
        public void ReportColumnsAreReady() {
            m_UpdateReceived = true;
            ApplicationHack.DoEvents();
        }

        /// <summary>
        /// not used
        /// </summary>
        public bool PhaseComplete(int phaseId) {
            return false;
        }

        /// <summary>
        /// not used
        /// </summary>
        public int Interval() {
            return 10000;
        }

        private int m_FileSize;
        private int m_BytesRead;
        private int m_PercentComplete;
        private int m_FilesCompletedCount;

        /// <summary>
        /// Event handler for the ReportSize event
        /// </summary>
        public void ReportSize(int bytes) {
            // Starts a new file: the byte and percent counters and the cancel flag are per file.
            // m_FilesCompletedCount is not reset, so it counts across files.
            m_FileSize = bytes;
            m_BytesRead = 0;
            m_PercentComplete = 0;
            m_Canceled = false;
        }

        /// <summary>
        /// Method is called to determine if loading should be aborted
        /// </summary>
        public bool IsCanceled() {
            return m_Canceled;
        }

        /// <summary>
        /// Event handler for the ReportProgress event
        /// </summary>
        public void ReportProgress(int bytes) {
            // ReportSize must have set a positive size first, which also keeps the division below
            // away from zero.
            Precondition.Check(m_FileSize > 0, "File size is 0 or negative.");

            m_BytesRead += bytes;

            if (this.mFileLoadProgress != null) {
                // Computed in double so that 100 times a large byte count cannot overflow int. The
                // result is truncated: 2,599 of 10,000 bytes gives 25.
                int newPercent = (int)(100.0 * ((double)m_BytesRead / (double)m_FileSize));

                // Raised only when the whole percentage grows, so each value is reported at most
                // once per file and never goes backwards.
                if (newPercent > m_PercentComplete) {
                    m_PercentComplete = newPercent;
                    mFileLoadProgress(this, m_PercentComplete);
                }
            }

            if (m_BytesRead >= m_FileSize) {
                m_FilesCompletedCount++;

                if (this.mFileLoadCompleteHandler != null) {
                    Invariant.ObjectNotNull(m_UpdateTimer, "m_UpdateTimer");

                    mFileLoadCompleteHandler(m_FilesCompletedCount);
                }

                // Once enough files have completed, later flagged updates are no longer turned
                // into refreshes by this monitor.
                if (m_FilesCompletedCount >= m_FileCount) {
                    m_UpdateTimer.Stop();
                }
            }
        }

        /// <summary>
        /// Not Used.
        /// </summary>
        public int ReportPhases(System.Collections.IDictionary attributePerPhase) {
            return 0;
        }

        private void UpdateScreen() {
            if (!m_Canceled && m_EventHubKey != null) {
                EventHub hub = EventHubController.Instance[m_EventHubKey];

                if (hub != null) {
                    // The whole view is invalidated, not only the changed part.
                    hub.Events[typeof(InvalidateRegion)].Invoke(this, InvalidateRegion.InvalidateAll);
                }
            }
        }

        private void OnUpdateTimerTicked(object sender, System.EventArgs args) {
            if (m_UpdateReceived)
                UpdateScreen();

            // Cleared on every tick, so many reports within one interval cause a single refresh.
            m_UpdateReceived = false;
        }
    }
}
