/*
 * Declares two delegates. One passes a generated task with its sender and a show flag, and the
 * other passes a step's title, description and index.
 */
using RallaLia.Extensibility.KnowledgeObject.Tasks;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    internal delegate void TaskGeneratedHandler(object sender, ITask task, bool show);

    #region Delegates

    internal delegate void StepStateChangedDelegate(string title, string description, int index);

    #endregion
}
