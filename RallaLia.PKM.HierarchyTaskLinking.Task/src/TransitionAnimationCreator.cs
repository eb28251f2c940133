using System;
using System.Collections.Generic;
using System.Linq;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.Animation;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using StringResourceId = RallaLia.PKM.HierarchyTaskLinking.Resources.Strings.String;

namespace RallaLia.PKM.HierarchyTaskLinking.Task
{
    /// <summary>
    /// Class to create and add <see cref="PlayAnimationAction"/>s based on animations currently selected in an 
    /// <see cref="IKnowledgeObjectContext"/>.
    /// </summary>
    public class TransitionAnimationCreator
    {
        /// <summary>
        /// Create a new start <see cref="PlayAnimationAction"/> where the <see cref="KeyFrame"/>s are the <see cref="KeyFrame"/>s that
        /// are currently selected in the passed <paramref name="context"/>.
        /// </summary>
        /// <param name="taskName">The task name.</param>
        /// <param name="step">The <see cref="ITaskStep"/> to be transitioned to.</param>
        /// <param name="context">The <see cref="IKnowledgeObjectContext"/> on which animations are loaded.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown when <paramref name="step"/> is null.
        /// <para> -or- </para>
        /// Thrown when <paramref name="context"/> is null.
        /// </exception>
        /// <returns>A new <see cref="PlayAnimationAction"/> with the new <see cref="Animation"/> assigned to its 
        /// <see cref="PlayAnimationAction.AnimationID"/> property.</returns>
        public static PlayAnimationAction CreateStartAnimationFromSelectedKeyFrames(string taskName, ITaskStep step, IKnowledgeObjectContext context)
        {
            return GetTransitionAnimationAction(StringResourceId.StartAnimationNameFormat, taskName, step,context);
        }

        /// <summary>
        /// Create a new success <see cref="PlayAnimationAction"/> where the <see cref="KeyFrame"/>s are the <see cref="KeyFrame"/>s that
        /// are currently selected in the passed <paramref name="context"/>.
        /// </summary>
        /// <param name="taskName">The task name.</param>
        /// <param name="step">The <see cref="ITaskStep"/> to be transitioned to.</param>
        /// <param name="context">The <see cref="IKnowledgeObjectContext"/> on which animations are loaded.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown when <paramref name="step"/> is null.
        /// <para> -or- </para>
        /// Thrown when <paramref name="context"/> is null.
        /// </exception>
        /// <returns>A new <see cref="PlayAnimationAction"/> with the new <see cref="Animation"/> assigned to its 
        /// <see cref="PlayAnimationAction.AnimationID"/> property.</returns>
        public static PlayAnimationAction CreateSuccessAnimationFromSelectedKeyFrames(string taskName, ITaskStep step, IKnowledgeObjectContext context)
        {
            return GetTransitionAnimationAction(StringResourceId.SuccessAnimationNameFormat, taskName, step, context);
        }

        /// <summary>
        /// Determines if the <see cref="IKeyFrameDictionary.Values"/>, and internal <see cref="TimeSpan"/>s, are 
        /// continuous between the start and end <see cref="KeyFrame"/> as represented by the 
        /// <see cref="IAnimationManager.SelectedTimeSpans"/>.
        /// </summary>
        /// <param name="context">The <see cref="IKnowledgeObjectContext"/>.</param>
        /// <returns>true if the selected key frames are continuous; otherwise false.</returns>
        public static bool IsCurrentSelectionContinuous(IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(context, "context");

            if (context.ActiveConfiguration.AnimationManager != null &&
                context.ActiveConfiguration.AnimationManager.CurrentKeyFrameDictionary != null &&
                context.ActiveConfiguration.AnimationManager.SelectedTimeSpans != null &&
                context.ActiveConfiguration.AnimationManager.SelectedTimeSpans.Count > 0)
            {
                IKeyFrameDictionary keyFrameDictionary = context.ActiveConfiguration.AnimationManager.CurrentKeyFrameDictionary;
                List<TimeSpan> selectedTimeSpans = context.ActiveConfiguration.AnimationManager.SelectedTimeSpans;

                // if there is only one time span, its definitely continuous
                if (selectedTimeSpans.Count == 1) { return true; }
                
                // Start and end come from the first and last entries, so this check relies on the
                // selected time spans being in ascending order.
                TimeSpan start = selectedTimeSpans[0];
                TimeSpan end = selectedTimeSpans[selectedTimeSpans.Count-1];

                // now check that all the time spans are selected
                foreach (IKeyFrame keyFrame in keyFrameDictionary.Values)
                {
                    // if it is between the start and end and it is not selected, its not continuous
                    if (keyFrame.Time >= start && keyFrame.Time <= end && !selectedTimeSpans.Contains(keyFrame.Time))
                    { return false; }
                }
                return true;
            }
            // No animation manager, no current dictionary or an empty selection counts as not
            // continuous.
            return false;
        }

        private static PlayAnimationAction GetTransitionAnimationAction(string format, string taskName, ITaskStep step, IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(format, "format");
            // An empty format would produce the same name on every pass, so it is rejected along
            // with null.
            Precondition.ArgumentNotEmpty(format, "format");
            Precondition.ArgumentNotEmpty(taskName, "taskName");
            Precondition.ArgumentNotNull(step, "step");
            Precondition.ArgumentNotNull(context, "context");

            List<string> existingNames = GetExistingAnimationNames(context);

            string name = string.Empty;
            string prefix = string.Empty;
            int count = 1;
            do
            {
                // The format gets the task name, step name and a suffix that is empty on the first
                // pass; later passes use "1", "2" and so on until the name is unused. For example,
                // if the plain name and suffix "1" are taken, suffix "2" is chosen.
                name = string.Format(format, taskName, step.Name, prefix);
                // The suffix for the next pass is set after formatting, so the first candidate
                // never carries a number.
                prefix = (count++).ToString();
            }
            while (existingNames.Contains(name));

            IKeyFrameDictionary keyFrames = AnimationCreator.CreateAnimationFromSelectedKeyFrames(name, context);
            // Animations with 15 or fewer key frames are marked to load when the application
            // starts; larger ones keep their default loading option.
            if (keyFrames != null && keyFrames.Count <= SmallAnimationThreshold)
            {
                keyFrames.LoadingPreference = AnimationLoadingOption.LoadOnAppLaunch;
            }
            if (keyFrames != null)
            {
                return new PlayAnimationAction(step) { AnimationID = keyFrames.ID };
            }
            // Returns null when no key frames could be created from the selection, so callers must
            // check before adding the action.
            return null;
        }

        static List<string> GetExistingAnimationNames(IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(context, "context");

            List<string> existingNames = new List<string>();

            // Unlike IsCurrentSelectionContinuous, this does not check for a null animation
            // manager.
            foreach (IKeyFrameDictionary dictionary in context.ActiveConfiguration.AnimationManager.KeyFrameDictionaries.Values)
            {
                existingNames.Add(dictionary.Name);
            }

            // Sorting does not speed up the List.Contains lookups that use this list, which stay
            // linear.
            existingNames.Sort();

            return existingNames;
        }

        /// <summary>
        /// Upper bound, inclusive, on the key frame count for loading an animation at application
        /// launch.
        /// </summary>
        static readonly int SmallAnimationThreshold = 15;
    }
}
