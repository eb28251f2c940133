namespace Quaranor
{
	/// <summary>
	/// Told the size of a job and its progress; may cancel it.
	/// </summary>
	public interface BasicProgressMonitor
	{
		int Interval();

		bool IsCanceled();

		void ReportProgress(int bytes);

		void ReportSize(int bytes);
	}

	/// <summary>
	/// Also told the phases of a progressive load.
	/// </summary>
	public interface ProgressMonitor : BasicProgressMonitor
	{
		int ColumnReportingThreshold();

		bool PhaseComplete(int phaseId);

		void ReportAttributeIsReady(string attributeName, short partId);

		void ReportColumnsAreReady();

		int ReportPhases(System.Collections.IDictionary attributePerPhase);
	}
}
