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
    /// Converter for displaying a number of failure attempts in a property grid.  Specifically
    /// shows how many there are, or "None" if there are none.
    /// </summary>
    internal class TaskStepFailureAttemptsPropertiesConverter : CollectionConverter
    {
        private static readonly string PluralAttemptCollectionCountString = "{0} Failure Attempts";
        private static readonly string SingularAttemptCollectionCountString = "1 Failure Attempt";
        private static readonly string NoActionString = "None";

        /// <summary>
        /// Converts an IList&lt;ITaskAction&gt; to a string representation of how 
        /// many actions there are in the collection.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // This dereferences context, so the converter needs a property-grid context with a
            // PropertyDescriptor; a null context throws here.
            Type type = context.PropertyDescriptor.PropertyType; //context.PropertyDescriptor.PropertyType should be an IList<ITaskAction>
            // The interface lookup is by simple name only, so the generic argument of the
            // property's IList is not compared.
            Type interfaceType = type.GetInterface(typeof(System.Collections.Generic.IList<ITaskAction>).Name);
            Precondition.Argument(interfaceType != null, "This converter only supports IList<ITaskAction>");

            IList<ITaskAction> collection = value as IList<ITaskAction>;
            // A null or non-list value shows "None" like an empty list does.
            if (collection == null || collection.Count == 0)
            {
                return NoActionString;
            }
            if (collection.Count > 1)
            {
                // Two or more give the plural text, for example 4 reads "4 Failure Attempts";
                // exactly one uses the fixed singular text.
                return string.Format(PluralAttemptCollectionCountString, collection.Count);
            }
            return SingularAttemptCollectionCountString;
        }
    }
}
