using System;
using System.Collections.Generic;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.HierarchyTaskLinking.Task.GUI;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.Utilities
{
    /// <summary>
    /// Generic utilities for the task subsystem.
    /// </summary>
    internal static class TaskLinkingUtilities
    {
        /// <summary>
        /// Invalidates the whole screen.
        /// </summary>
        /// <param name="sender">The object that is invalidating the screen.</param>
        /// <param name="eventHubKey">The event hub key of the event hub that contains the event.</param>
        public static void InvalidateScreen(object sender, object eventHubKey)
        {
            Precondition.ArgumentNotNull(sender, "sender");
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");

            //
            // Get parent event hub and fire invalidate event
            //
            EventHub hub = EventHubController.Instance[eventHubKey];
            // An unknown key must not yield a null hub here; the event lookup below would fail on
            // it.
            Invariant.ObjectNotNull(hub, "hub");
            // Fires a single invalidation covering the entire display rather than a specific
            // region.
            hub.Events[typeof(InvalidateRegion)].Invoke(sender, InvalidateRegion.InvalidateAll);
        }

        /// <summary>
        /// Calls the <paramref name="action"/> for every bin.
        /// </summary>
        /// <param name="bins">The bins.</param>
        /// <param name="action">The action.</param>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// <paramref name="bins"/> is null.
        /// </para>
        /// <para>- or -</para>
        /// <para>
        /// <paramref name="action"/> is null.
        /// </para>
        /// </exception>
        public static void PerformActionForBins(ICollection<ITaskPartsBinData> bins, Action<ITaskPartsBinData> action)
        {
            Precondition.ArgumentNotNull(bins, "bins");
            Precondition.ArgumentNotNull(action, "action");

            // Each bin is handed to the action in the collection's enumeration order; an exception
            // from the action stops the remaining bins.
            foreach (ITaskPartsBinData binToSave in bins)
            {
                action(binToSave);
            }
        }

        /// <summary>
        /// Determines whether the transition tool is applicable to the specified <paramref name="itemToCheck"/>.
        /// </summary>
        /// <param name="itemToCheck">The item to check.</param>
        /// <returns><see langword="true"/> if the transition tool is applicable to the specified <paramref name="itemToCheck"/>; otherwise, <see langword="false"/>.</returns>
        public static bool IsTransitionToolApplicable(TaskStoryStep itemToCheck)
        {
            // Checked before TaskStep is read below, which would otherwise throw a less specific
            // error.
            Precondition.ArgumentNotNull(itemToCheck, "itemToCheck");

            //
            // Check step type
            //
            bool runTransitionForStep =
                !(itemToCheck.TaskStep is MultipleChoiceQuestionStep) &&
                !(itemToCheck.TaskStep is InputQuestionStep) &&
                !(itemToCheck.TaskStep is UnknownStep);

            //
            // Check composite actions
            //
            ActionCollection itemCollection = itemToCheck.TaskStep.StartAction as ActionCollection;
            // Stays false when the start action is not a collection, leaving the decision to the
            // step type and start state.
            bool runTransitionForCollection = false;
            if (itemCollection != null)
            {
                // The loop only tests whether at least one animation action exists, so it stops at
                // the first match.
                foreach (PlayAnimationAction animationAction in itemCollection.EnumerateTaskActions<PlayAnimationAction>())
                {
                    runTransitionForCollection = true;
                    break;
                }
            }

            // A composite start action that contains any animation always enables the tool, even
            // for question or unknown steps; otherwise only supported step types with a start
            // state qualify.
            return runTransitionForCollection || (runTransitionForStep && itemToCheck.StartState != null);
        }
    }
}
