/*
 * Lets the native loading code report progress through a caller-supplied
 * IModelLoadingProgressMonitor. It implements the native monitor types and forwards every call,
 * with its arguments unchanged, to that monitor. The monitor is stored once by the constructor,
 * which rejects null. Each forwarding member checks it again before delegating, so values such as
 * cancellation, the reporting interval and the column threshold come straight from the supplied
 * monitor.
 */
using System.Collections;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using Quaranor;

namespace RallaLia.PKM.N3DServices.N3DProxies
{
    /// <summary>
    /// Adapts an IModelLoadingProgressMonitor to the native progress monitor.
    /// </summary>
    internal class ProgressMonitorProxy : Quaranor.ProgressMonitor, BasicProgressMonitor
    {
        /// <summary>
        /// The supplied IModelLoadingProgressMonitor instance.
        /// </summary>
        private IModelLoadingProgressMonitor m_Monitor;

        public int ColumnReportingThreshold()
        {
            // m_Monitor is assigned only in the constructor, which already refuses null, so this
            // check holds for every instance built through that constructor.
            Precondition.ObjectNotNull(m_Monitor, "m_Monitor");
            return m_Monitor.ColumnReportingThreshold();
        }

        public bool PhaseComplete(int phaseId)
        {
            Precondition.ObjectNotNull(m_Monitor, "m_Monitor");
            return m_Monitor.PhaseComplete(phaseId);
        }

        public void ReportAttributeIsReady(string attributeName, short partId)
        {
            Precondition.ObjectNotNull(m_Monitor, "m_Monitor");
            m_Monitor.ReportAttributeIsReady(attributeName, partId);
        }

        public void ReportColumnsAreReady()
        {
            Precondition.ObjectNotNull(m_Monitor, "m_Monitor");
            m_Monitor.ReportColumnsAreReady();
        }

        /// <summary>
        /// The dictionary is handed over as received, and the int that the supplied monitor returns
        /// becomes the result for the native caller.
        /// </summary>
        public int ReportPhases(IDictionary attributePerPhase)
        {
            Precondition.ObjectNotNull(m_Monitor, "m_Monitor");
            return m_Monitor.ReportPhases(attributePerPhase);
        }

        public int Interval()
        {
            Precondition.ObjectNotNull(m_Monitor, "m_Monitor");
            return m_Monitor.Interval();
        }

        public bool IsCanceled()
        {
            Precondition.ObjectNotNull(m_Monitor, "m_Monitor");
            // Cancellation is decided entirely by the supplied monitor; this proxy keeps no cancel
            // state of its own.
            return m_Monitor.IsCanceled();
        }

        public void ReportProgress(int bytes)
        {
            Precondition.ObjectNotNull(m_Monitor, "m_Monitor");
            m_Monitor.ReportProgress(bytes);
        }

        public void ReportSize(int bytes)
        {
            Precondition.ObjectNotNull(m_Monitor, "m_Monitor");
            m_Monitor.ReportSize(bytes);
        }

        public ProgressMonitorProxy(IModelLoadingProgressMonitor monitor)
        {
            #region Argument Checking
            // A null monitor is rejected here, so no proxy is ever built that would fail on its
            // first forwarded call.
            Precondition.ArgumentNotNull(monitor, "monitor");
            #endregion Argument Checking

            m_Monitor = monitor;
        }
    }
}
