/*
 * Declares an IDispatch COM event interface whose step-failed and step-succeeded callbacks use
 * dispatch IDs 2309 and 2310, the same IDs ITasksEvents uses.
 */
using System;
using System.Runtime.InteropServices;

namespace RallaLia.PKM.Mobilizer.API.Tasks
{
	[Guid("CC183124-AE6C-4e24-A00C-92CFA39FA2EC")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IStepEvents
	{
		[DispId(2309)]
		void StepFailed(object sender, StepFailedEventArguments stepFailedEventArguments);
		[DispId(2310)]
		void StepSucceeded(object sender, StepSucceededEventArguments stepSucceededEventArguments);
	}
}
