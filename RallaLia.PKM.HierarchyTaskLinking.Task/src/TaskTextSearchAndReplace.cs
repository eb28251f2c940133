using System;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using StringResourceId = RallaLia.PKM.HierarchyTaskLinking.Resources.Strings.String;
using RallaLia.Extensibility.KnowledgeObject.Tasks;

namespace RallaLia.PKM.HierarchyTaskLinking.Task
{
    /// <summary>
    /// Class to create information strings for a <see cref="ITaskStep"/>. 
    /// </summary>
    public sealed class TaskTextSearchAndReplace
    {
        /// <summary>
        /// Only static members are used, so the private constructor stops instances being created.
        /// </summary>
        private TaskTextSearchAndReplace() { }

        /// <summary>
        /// Returns a string based on the passed <paramref name="step"/> and <paramref name="messageFormat"/>.
        /// </summary>
        /// <param name="messageFormat">The <see cref="System.String"/> holding the replacement texts for the parts list, step name and step verb.</param>
        /// <param name="step">The <see cref="ITaskStep"/> whose parts, name and verb are inserted into the message.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown when <paramref name="messageFormat"/> is null.
        /// <para> -or- </para>
        /// Thrown when <paramref name="step"/> is null.
        /// </exception>
        /// <returns>A <see cref="System.String"/> containing the parts information</returns>
        public static string SearchAndReplaceText(string messageFormat, ITaskStep step)
        {
            Precondition.ArgumentNotNull(messageFormat, "messageFormat");
            Precondition.ArgumentNotNull(step, "step");

            string message = messageFormat;

            // The parts list is built once, before any replacement, so it reflects the step rather
            // than the partly edited message.
            string partsList = TaskUtilities.GetPartsListString(step);

            // Replacements run in a fixed order, so a part name or step name that happens to
            // contain a later placeholder text gets replaced by the following calls too.
            message = message.Replace(StringResourceId.PartNameReplacementText, partsList);
            message = message.Replace(StringResourceId.StepNameReplacementText, step.Name);
            message = message.Replace(StringResourceId.StepVerbReplacementText, step.Verb);

            return message;
        }
    }
}
