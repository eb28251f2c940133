/*
 * Handler signature for a notification about one task step, carrying sender and step.
 */
using RallaLia.Extensibility.KnowledgeObject.Tasks;

namespace RallaLia.PKM.Framework.ObjectManagement.TaskManagement
{
  public delegate void StepPropertyChanged(object sender, ITaskStep step);
}
