using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Snapshot;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.Flows.Producer.DependencyManagement;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Flows
{
    /// <summary>
    /// Represents a group of dependency paths.
    /// </summary>
    internal class DependencyPathGroup
    {
        /// <summary>
        /// Instantiates a <see cref="DependencyPathGroup"/> with the specified values for its
        /// group member data.
        /// </summary>
        /// <param name="singularUsageKind">
        /// The value to assign to the <see cref="m_SingularUsageKind"/> member.
        /// </param>
        /// <param name="multipleUsageKind">
        /// The value to assign to the <see cref="m_MultipleUsageKind"/> member.
        /// </param>
        /// <param name="groupMembershipPredicate">
        /// The value to assign to the <see cref="m_GroupMembershipPredicate"/> member.
        /// </param>
        /// <param name="lastDetailEdgePredicate">
        /// The value to assign to the <see cref="m_LastDetailEdgePredicate"/> member.
        /// </param>
        public DependencyPathGroup(string singularUsageKind, string multipleUsageKind,
            Predicate<DependencyGraphEdge> groupMembershipPredicate, Predicate<DependencyGraphEdge> lastDetailEdgePredicate)
        {
            m_SingularUsageKind = singularUsageKind;
            m_MultipleUsageKind = multipleUsageKind;
            m_GroupMembershipPredicate = groupMembershipPredicate;
            m_LastDetailEdgePredicate = lastDetailEdgePredicate;
        }

        /// <summary>
        /// If there are no dependency paths in this group, true; otherwise, false.
        /// </summary>
        /// <value>True if the are no dependency paths in this group; otherwise, false.</value>
        public bool IsEmpty
        {
            get
            {
                return m_FormattedPaths.Count == 0;
            }
        }

        /// <summary>
        /// Accept the specified dependency path, if it belongs in this group.
        /// </summary>
        /// <param name="dependencyPath">
        /// The dependency path to consider including in this group.
        /// </param>
        /// <returns>
        /// True if <paramref name="dependencyPath"/> was accepted; otherwise, false.
        /// </returns>
        public bool TryAccept(List<DependencyGraphEdge> dependencyPath)
        {
            // Membership holds if any edge on the path matches, not only the last edge.
            if (dependencyPath.Exists(m_GroupMembershipPredicate))
            {
                Add(dependencyPath);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Appends summary information about this dependency path group to the specified
        /// string builder.
        /// </summary>
        /// <param name="displayKind">The display kind of knowledge object relevant here.</param>
        /// <param name="stringBuilder">The string builder to which to append.</param>
        public void Append(string displayKind, System.Text.StringBuilder stringBuilder)
        {
            stringBuilder.AppendLine();

            int formattedPathCount = m_FormattedPaths.Count;
            string usageKind = (formattedPathCount == 1 ? m_SingularUsageKind : m_MultipleUsageKind);
            stringBuilder.AppendLine(
                String.Format("The {0} will be removed from {1} {2} {3}:",
                              displayKind, (formattedPathCount == 1 ? "this" : "these"), formattedPathCount, usageKind));

            int number = 1;
            foreach (string formattedPath in m_FormattedPaths.Keys)
            {
                stringBuilder.AppendLine(String.Format("        {0}. {1}", number++, formattedPath));
            }
        }

        /// <summary>
        /// Adds the specified dependency path to this dependency path group.
        /// </summary>
        /// <param name="dependencyPath">
        /// The dependency path to add.
        /// </param>
        private void Add(IEnumerable<DependencyGraphEdge> dependencyPath)
        {
            // The stored text is the trimmed, formatted path, so different paths that format the
            // same are listed once.
            IEnumerable<DependencyGraphEdge> trimmedDependencyPath = TrimEnd(dependencyPath);
            string formattedPath = Format(trimmedDependencyPath);
            // The dictionary serves as a set and the value is unused; keys keep insertion order
            // only because entries are never removed.
            m_FormattedPaths[formattedPath] = 0;
        }

        private IEnumerable<DependencyGraphEdge> TrimEnd(IEnumerable<DependencyGraphEdge> path)
        {
            List<DependencyGraphEdge> pathList = new List<DependencyGraphEdge>(path);
            // The last edge is dropped before formatting, so the dependency itself, the deleted
            // flow, never appears in the listed path; an empty path would throw here.
            pathList.RemoveAt(pathList.Count - 1);
            // With no matching edge the whole path is kept. For example, edges A, B, Task, C,
            // Step, D become A, B, Task, C, Step.
            return RemoveAfterLast(pathList, m_LastDetailEdgePredicate);
        }

        private static List<T> RemoveAfterLast<T>(List<T> list, Predicate<T> predicate)
        {
            int lastMatchIndex = list.FindLastIndex(predicate);
            if (lastMatchIndex == -1)
            {
                return list;
            }

            // The matching edge is kept, so the path ends at the most specific object worth
            // showing.
            return list.GetRange(0, lastMatchIndex + 1);
        }

        private static string Format(IEnumerable<DependencyGraphEdge> dependencyPath)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            bool appendDelimiter = false;

            foreach (DependencyGraphEdge edge in dependencyPath)
            {
                string name = edge.Name;
                string description = edge.Dependency.Name;
                bool hasName = !String.IsNullOrEmpty(name);
                bool hasDescription = !String.IsNullOrEmpty(description);

                // Edges with neither a name nor a dependency name are skipped entirely and add no
                // delimiter.
                if (!hasName && !hasDescription)
                {
                    continue;
                }

                if (appendDelimiter)
                {
                    sb.Append(DisplayPathDelimiter);
                }

                if (hasName)
                {
                    sb.Append(name);
                }

                // Name and description are joined with the same delimiter used between edges, so
                // "Tasks - Intro - Step 1" cannot be split back into separate edges.
                if (hasName && hasDescription)
                {
                    sb.Append(DisplayPathDelimiter);
                }

                if (hasDescription)
                {
                    sb.Append(description);
                }

                appendDelimiter = true;
            }

            return sb.ToString();
        }

        /// <summary>
        /// The string with which to separate components (i.e. name and description) of dependency
        /// path edges in a displayed path.
        /// </summary>
        private const string DisplayPathDelimiter = " - ";
        private readonly string m_SingularUsageKind;
        private readonly string m_MultipleUsageKind;
        private readonly Dictionary<string, int> m_FormattedPaths = new Dictionary<string, int>();
        private readonly Predicate<DependencyGraphEdge> m_GroupMembershipPredicate;
        private readonly Predicate<DependencyGraphEdge> m_LastDetailEdgePredicate;
    }
}
