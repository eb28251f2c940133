/*
 * Event data for step players: a message plus untyped additional information.
 */
namespace RallaLia.Viewer.Extensibility.Tasks
{
	public delegate void TaskStepPlayerEventHandler(object sender, ITaskStepPlayerEventArgs args);
	
	public interface ITaskStepPlayerEventArgs
	{
		string Message { get; }
		object AdditionalInformation { get; }
	}
}
