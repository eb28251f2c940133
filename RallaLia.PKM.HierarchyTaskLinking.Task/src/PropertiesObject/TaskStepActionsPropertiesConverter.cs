using System;
using System.Collections.Generic;
using System.Linq;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.Extensibility.Plugins.Tasks;
using System.ComponentModel;
using System.Globalization;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.PropertiesObject
{
    /// <summary>
    /// Converter for displaying a number of actions in a property grid. Specifically
    /// Shows how many actions are in the collection, or "None" if there are none.
    /// </summary>
    internal class TaskStepActionsPropertiesConverter : TypeConverter
    {
        private static readonly string ActionCollectionCountString = "{0} Actions";
        private static readonly string NoActionString = "None";

        /// <summary>
        /// Converts an "ActionCollection" object to a string representation of 
        /// how many actions there are in the collection.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Any value that is not an ActionCollection, including null, falls through to the
            // "None" text rather than throwing.
            ActionCollection collection = value as ActionCollection;
            if (collection == null || collection.Count == 0)
            {
                return NoActionString;
            }
            // Two or more actions show a count, for example three actions read "3 Actions"; a
            // single action shows its own name instead.
            if (collection.Count > 1)
            {
                return string.Format(ActionCollectionCountString, collection.Count);
            }
            else
            {
                System.Collections.IEnumerator enumerator = collection.GetEnumerator();
                // Count is exactly one here, so the first MoveNext lands on the only element.
                enumerator.MoveNext();

                ITaskAction action = enumerator.Current as ITaskAction;
                if (action == null)
                {
                    // A lone item that is not an ITaskAction is shown as "None" rather than
                    // failing.
                    return NoActionString;
                }
                return action.Name;
            }
        }
    }
}
