/*
 * Declares the task store contract: the task collection, keyed registries of loaders, savers and
 * players for task actions and steps, and the step creators. It also creates, looks up and removes
 * tasks, and finds which tasks or steps use given constraints or animations.
 */
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.Plugins.Tasks;

namespace RallaLia.Extensibility.KnowledgeObject.Configuration
{
	public interface ITaskDataManager : IBaseDataManager
	{
		ITaskCollection Tasks { get; }

        /// <summary>
        /// These registries are keyed by string, so each key maps to at most one loader, saver or
        /// player.
        /// </summary>
        IDictionary<string, ITaskActionLoader> ActionLoaders { get; }
        IDictionary<string, ITaskActionSaver> ActionSavers { get; }
        IDictionary<string, ITaskActionPlayer> ActionPlayers { get; }
        
        IDictionary<string, ITaskStepLoader> StepLoaders { get; }
        IDictionary<string, ITaskStepSaver > StepSavers { get; }

        IList<Tasks.ITaskStepCreator> StepCreators { get;  }

        bool IsTaskPlaying { get; set; }

        void Clear();
		Tasks.ITask CreateTask();
        Tasks.ITask GetTask(string taskId);
        void RemoveTask(Tasks.ITask task);
        ICollection<string> RetrieveTasksWithConstraintsInUse(IEnumerable<IConstraint> constraintsToCheck);
        List<string> RetrieveTaskStepsWithAnimationInUse(string animationId);
        void RemoveAnimationFromTask(string animationID);
    }
}
