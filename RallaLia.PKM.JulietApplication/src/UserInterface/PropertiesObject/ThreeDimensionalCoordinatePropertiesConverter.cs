/*
 * Lets the property grid edit a ThreeDimensionalCoordinates value as one line of text, while
 * ExpandableObjectConverter still offers a row per member. ConvertTo writes the three numbers
 * separated by ", ", and ConvertFrom splits on commas and trims. Text that ConvertTo produces
 * therefore reads back to the same values.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace RallaLia.PKM.JulietApplication.UserInterface.PropertiesObject
{
    /// <summary>
    /// Shows ThreeDimensionalCoordinates as "X, Y, Z" with expandable X, Y and Z rows, and reads
    /// the same text back.
    /// </summary>
    public class ThreeDimensionalCoordinatePropertiesConverter : ExpandableObjectConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
            {
                return base.ConvertFrom(context, culture, value);
            }
            // "4, 5, 6" splits into three pieces that are parsed as 4, 5 and 6; two or four pieces
            // raise FormatException.
            string[] parts = text.Split(',');
            if (parts.Length != 3)
            {
                throw new FormatException("Expected three values: X, Y, Z.");
            }
            // int.Parse uses culture as its format provider (the current culture when it is null).
            // It throws FormatException or OverflowException for a piece that is not a whole
            // number in range.
            return new ThreeDimensionalCoordinates(
                int.Parse(parts[0].Trim(), culture),
                int.Parse(parts[1].Trim(), culture),
                int.Parse(parts[2].Trim(), culture));
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            ThreeDimensionalCoordinates coordinates = value as ThreeDimensionalCoordinates;
            if (destinationType == typeof(string) && coordinates != null)
            {
                return string.Format(culture, "{0}, {1}, {2}", coordinates.X, coordinates.Y, coordinates.Z);
            }
            // Other target types, and values that are not coordinates, go to the base converter.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
