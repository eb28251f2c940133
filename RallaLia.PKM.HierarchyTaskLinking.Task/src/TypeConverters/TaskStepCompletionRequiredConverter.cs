using System;
using System.Linq;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using System.ComponentModel;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.TypeConverters
{
    /// <summary>
    /// Type converter to allow the task step completion required enumeration value to be displayed
    /// to the user in the UI as a text string with more detail.
    /// </summary>
    public class TaskStepCompletionRequiredConverter : EnumConverter
    {
        /// <summary>
        /// Creates an instance of the TaskStepCompletionRequiredConverter.
        /// </summary>
        public TaskStepCompletionRequiredConverter()
            : base(typeof(TaskStepCompletionRequiredOption))
        {
        }

        /// <summary>
        /// Determines whether conversions are supported between the given types.
        /// </summary>
        /// <param name="context">The type descriptor context.</param>
        /// <param name="destType">The type to convert to.</param>
        /// <returns>True only when converting to a string representation.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destType)
        {
            return destType == typeof(string);
        }

        /// <summary>
        /// Converts the TaskStepCompletionRequiredOption value into a user-displayable string.
        /// </summary>
        /// <param name="context">The type descriptor context.</param>
        /// <param name="culture">The culture to use for conversion.</param>
        /// <param name="value">The value to convert.</param>
        /// <param name="destType">The desired resulting type of the conversion.</param>
        /// <returns>The User-displayable version of the TaskStepCompletionRequiredOption value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destType)
        {
            // The unboxing cast throws for null or for a value that is not this enum.
            TaskStepCompletionRequiredOption option = (TaskStepCompletionRequiredOption)value;
            switch (option)
            {
                case TaskStepCompletionRequiredOption.AllSteps:
                    {
                        return Resources.Strings.String.ConverterStringAllSteps;
                    }
                case TaskStepCompletionRequiredOption.LastStep:
                    {
                        return Resources.Strings.String.ConverterStringTheLastStep;
                    }
            }
            // Any enum member other than the two handled ones shows as an empty string.
            return string.Empty;
        }

        /// <summary>
        /// Determines whether conversions are supported between the given types.
        /// </summary>
        /// <param name="context">The type descriptor context.</param>
        /// <param name="srcType">The type to convert from.</param>
        /// <returns>True only when converting from string.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type srcType)
        {
            return srcType == typeof(string);
        }

        /// <summary>
        /// Converts a string into a TaskStepCompletionRequiredOption value.
        /// </summary>
        /// <param name="context">The type descriptor context.</param>
        /// <param name="culture">The culture to use for conversion.</param>
        /// <param name="value">The value to convert.</param>
        /// <returns>A TaskStepCompletionRequiredOption.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // A non-string value becomes null here, which is not equal to empty, so it drops
            // through both comparisons and returns null.
            string converterString = value as string;
            if (converterString != string.Empty)
            {
                // Matching is against the same resource strings ConvertTo produces, so the two
                // directions must stay in step and are exact and case-sensitive.
                if (converterString == Resources.Strings.String.ConverterStringAllSteps)
                {
                    return TaskStepCompletionRequiredOption.AllSteps;
                }
                if (converterString == Resources.Strings.String.ConverterStringTheLastStep)
                {
                    return TaskStepCompletionRequiredOption.LastStep;
                }
            }
            // Unrecognised or empty text gives null rather than an enum value or an exception.
            return null;
        }
    }
}
