using System.Collections.Generic;

using RallaLia.Extensibility.KnowledgeObject.Tasks;

using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks.Constraints;

namespace RallaLia.PKM.HierarchyTaskLinking.Task
{
    /// <summary>
    /// Comparer implementation that has a set ordering on the types of steps.
    /// For example, it's important to detach a piece before deleting an attachment
    /// (or the attachment ceases to exist in time, and the execution of the
    /// task will fail during playback). Additionally, adding a procedural step 
    /// is meaningless if we do it before adding the source places it acts upon.
    /// </summary>
    class TaskStepComparer : IComparer<ITaskStep>
    {
        // Define an ordering for the steps. Order is important! This ensures that we don't do things
        // like add procedural steps before the places they hook into get added!
        static readonly string[] StepOrder = 
            { 
                        //Quickterms/Constraint  follows the geometry creation no dependance but should be grouped with something that has a dependance.
                        ConstraintStep.ConstraintStepType,

                        // Attachment steps follow creations/deletions, but should be done before procedural steps which may depend on adjacency
                        AttachDetachStep.AttachDetachStepType,
              
                        // Selection states affect animations we want to view, that's why they are last.
                        SelectionStep.SelectionStepType
            };

        /// <summary>
        /// Orders steps for replay: constraints first, then attach/detach steps, then selections,
        /// with any other step type after all three. Two distinct step types both missing from
        /// StepOrder get the same index and compare as equal.
        /// </summary>
        public int Compare(ITaskStep step1, ITaskStep step2)
        {
            // The same instance always compares equal, so a step is never ordered against itself.
            if (!ReferenceEquals(step1, step2))
            {
                if (step1.StepType != step2.StepType)
                {
                    int s1 = GetStepOrderIndex(step1.StepType);

                    int s2 = GetStepOrderIndex(step2.StepType);

                    if (s1 == s2)
                    {
                        return 0;
                    }
                    else if (s1 < s2)
                    {
                        return -1;
                    }
                    return 1;
                }
                else if (step1.StepType == AttachDetachStep.AttachDetachStepType)
                {

                    // Both casts assume any step whose StepType is the attach/detach type is an
                    // AttachDetachStep. A detach step is placed ahead, so a piece is detached
                    // while its attachment still exists.
                    if ((step1 as AttachDetachStep).ActionType == (step2 as AttachDetachStep).ActionType)
                    {
                        return 0;
                    }
                    if ((step1 as AttachDetachStep).ActionType == StepType.Detach ||
                        (step2 as AttachDetachStep).ActionType == StepType.Attach)
                    {
                        return -1;
                    }
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the position of the type in StepOrder, or StepOrder.Length + 1 when it is not
        /// listed, so unlisted types sort after every listed type.
        /// </summary>
        private static int GetStepOrderIndex(string type)
        {
            for (int i = 0; i < TaskStepComparer.StepOrder.Length; ++i)
            {
                if (StepOrder[i] == type)
                {
                    return i;
                }
            }

            return StepOrder.Length + 1;
        }
    }
}
