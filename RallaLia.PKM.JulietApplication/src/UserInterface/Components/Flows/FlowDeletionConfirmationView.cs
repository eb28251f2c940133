/*
 * Builds and shows the warning that asks whether a flow should be deleted, listing where the flow
 * is still used. Confirm builds the message text, shows it in a Yes/No dialog and returns whether
 * the user picked Yes. To build the text, the dependency paths are sorted into an ordered list of
 * DependencyPathGroup instances, each path going to the first group that accepts it. Groups left
 * empty are dropped, and each remaining group appends its own numbered section after the fixed
 * opening lines.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.KnowledgeObject.Snapshot;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.DialogManagement;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Flows.Producer;
using RallaLia.PKM.Flows.Producer.DependencyManagement;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Flows
{
    /// <summary>
    /// Provides a confirmation dialog for the deletion of a flow, explaining what may be
    /// impacted as a result.
    /// </summary>
    internal sealed class FlowDeletionConfirmationView : IFlowDeletionConfirmationView
    {
        /// <summary>
        /// Asks a user whether they are sure they want to delete the specified flow.
        /// </summary>
        /// <param name="flow">The flow to be deleted.</param>
        /// <param name="dependencyPaths">Paths of dependencies on the specified flow.</param>
        /// <returns>True if the flow is to be deleted; otherwise, false.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// If flow is null, or dependencyPaths is null.
        /// </exception>
        public bool Confirm(
            IFlow flow, IEnumerable<IEnumerable<DependencyGraphEdge>> dependencyPaths)
        {
            Precondition.ArgumentNotNull(flow, "flow");
            Precondition.ArgumentNotNull(dependencyPaths, "dependencyPaths");

            // Yes is passed as the default button, and the ID constant is handed to the dialog
            // together with the message text, caption and buttons.
            DialogResult result = DoNotShowAgainDialog.Show(CreateConfirmationMessage(flow, dependencyPaths),
                                                            Application.ProductName, MessageBoxButtons.YesNo,
                                                            MessageBoxIcon.Warning, DialogResult.Yes,
                                                            FlowDeletionConfirmationViewID);

            // Any result other than Yes, such as No, counts as declining, so the flow is kept.
            return result == DialogResult.Yes;
        }

        /// <summary>
        /// Generates the confirmation dialog message.
        /// </summary>
        /// <param name="flow">The flow about to be deleted.</param>
        /// <param name="dependencyPaths">Paths of dependencies on the specified flow.</param>
        /// <returns>The confirmation dialog message.</returns>
        private static string CreateConfirmationMessage(IFlow flow, IEnumerable<IEnumerable<DependencyGraphEdge>> dependencyPaths)
        {
            List<DependencyPathGroup> dependencyPathGroups = CreateDependencyPathGroups();
            // The groups keep their state, so a new set is created for each message and the counts
            // from one confirmation never leak into the next.
            GroupDependencyPaths(dependencyPaths, dependencyPathGroups);
            // Without this step, a group with no paths would still print a heading such as "these
            // 0 task usages".
            dependencyPathGroups.RemoveAll(o => o.IsEmpty);

            StringBuilder sb = new StringBuilder();
            string objectDisplayKind = "flow";
            string objectName = flow.Name;

            sb.AppendLine(String.Format("Are you sure you want to delete the {0}, {1}, from this configuration?",
                                        objectDisplayKind, objectName));
            sb.AppendLine();
            sb.AppendLine(String.Format("If this {0} is deleted, it will be removed from all animations " +
                                        "that include it.", objectDisplayKind));

            // Sections print in the order CreateDependencyPathGroups lists the groups, not in the
            // order the paths arrive.
            foreach (DependencyPathGroup dependencyPathGroup in dependencyPathGroups)
            {
                dependencyPathGroup.Append(objectDisplayKind, sb);
            }

            return sb.ToString();
        }

        private static List<DependencyPathGroup> CreateDependencyPathGroups()
        {
            const string animationSuffix = " (it will also be removed from any unloaded animations that include it)";
            // Order matters: the catch-all "other usage" group accepts every path that has at
            // least one edge, so it must stay last or it would take paths meant for the more
            // specific groups. Its last-detail predicate never matches, so its paths lose only
            // their final edge.
            return new List<DependencyPathGroup>
                       {
                           new DependencyPathGroup("task usage", "task usages", o => o.Dependency.Value is ITask,
                                                   o => o.Dependency.Value is ITaskStep),
                           new DependencyPathGroup(
                               "snapshot", "snapshots", o => o.Dependency.Value is IStartUpState || o.Dependency.Value is ISnapshotBase,
                               o => o.Dependency.Value is IStartUpState || o.Dependency.Value is ISnapshotBase),
                           new DependencyPathGroup(
                               "loaded animation" + animationSuffix, "loaded animations" + animationSuffix,
                               o => o.Dependency.Value is IKeyFrameDictionary,
                               o => o.Dependency.Value is IKeyFrameDictionary),
                           new DependencyPathGroup("other usage", "other usages", o => true, o => false),
                       };
        }

        private static void GroupDependencyPaths(
            IEnumerable<IEnumerable<DependencyGraphEdge>> dependencyPaths,
            IList<DependencyPathGroup> dependencyPathGroups)
        {
            foreach (IEnumerable<DependencyGraphEdge> dependencyPath in dependencyPaths)
            {
                // TryAccept takes a List, so each path is copied once here and shared by the
                // groups that check it.
                List<DependencyGraphEdge> dependencyPathList = new List<DependencyGraphEdge>(dependencyPath);

                foreach (DependencyPathGroup dependencyPathGroup in dependencyPathGroups)
                {
                    // The break puts each path in at most one group. For example, a path holding
                    // both an ITask edge and an IKeyFrameDictionary edge is listed only under task
                    // usages. A path with no edges matches no group, so it is left out.
                    if (dependencyPathGroup.TryAccept(dependencyPathList))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Fixed key handed to the dialog with each confirmation.
        /// </summary>
        private const string FlowDeletionConfirmationViewID = "FlowDeletionConfirmationView";
    }
}
