/*
 * Step outcome values, numbered explicitly: Success 0, ProceedOnFail 1, Incomplete 2.
 */
namespace RallaLia.PKM.Mobilizer.Tasks.UserInterface
{
	internal enum TaskStepCompletion
	{
		Success = 0,
		ProceedOnFail = 1,
		Incomplete = 2,
	}
}
