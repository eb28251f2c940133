using System;
using System.ComponentModel;
using System.Globalization;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.PKM.Animation.UserInterface.TypeConverters;

namespace RallaLia.PKM.Animation.UserInterface.TypeConverters
{
   /// <summary>
   /// This class overrides the usual <see cref="EnumConverter"/> and converts
   /// an item of type <see cref="AnimationLoadingOption"/> into a user gettable text.
   /// </summary>
   public class LoadingPreferenceConverter : EnumConverter
   {
      /// <summary>
      /// Initializes a new instance of the EnumConverter class for the specified
      /// enumeration type.
      /// </summary>
      public LoadingPreferenceConverter()
         : base(typeof(AnimationLoadingOption))
      {
      }

      /// <summary>
      /// Returns whether this converter can convert the object to the specified type, using the specified context.
      /// </summary>
      /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
      /// <param name="destType">A <see cref="T:System.Type"/> that represents the type you wish to convert to.</param>
      /// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
      public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
      {
         // Only string is accepted as a target. Other destination types that the base
         // EnumConverter supports, such as InstanceDescriptor, are reported as unsupported.
         return destType == typeof(string);
      }

      /// <summary>
      /// Converts the given object to the specified type, using the specified context and culture information.
      /// </summary>
      /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
      /// <param name="culture">A <see cref="T:System.Globalization.CultureInfo"/>. If null is passed, the current culture is assumed.</param>
      /// <param name="value">The <see cref="T:System.Object"/> to convert.</param>
      /// <param name="destType">The <see cref="T:System.Type"/> to convert the <paramref name="value"/> parameter to.</param>
      /// <returns>
      /// An <see cref="T:System.Object"/> that represents the converted value.
      /// </returns>
      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
      {
         // The value is cast without a check. A null or non-AnimationLoadingOption value throws
         // InvalidCastException or NullReferenceException here, not NotSupportedException.
         AnimationLoadingOption option = (AnimationLoadingOption)value;
         switch (option)
         {
            // Each option maps to a localized resource string, so the text displayed follows
            // ConverterResources.Culture or the UI culture.
            case AnimationLoadingOption.AlwaysLoaded:
               return ConverterResources.AlwaysLoadedText;
            case AnimationLoadingOption.FirstTimePlayed:
               return ConverterResources.FirstTimePlayedText;
            case AnimationLoadingOption.LoadOnDemand:
               return ConverterResources.LoadedOnDemandText;
            // An option not listed here displays as an empty string, and that string cannot be
            // converted back.
            default:
               return string.Empty;
         }
      }

      /// <summary>
      /// Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context.
      /// </summary>
      /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
      /// <param name="srcType">A <see cref="T:System.Type"/> that represents the type you wish to convert from.</param>
      /// <returns>
      /// true if this converter can perform the conversion; otherwise, false.
      /// </returns>
      public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
      {
         // Only strings are accepted, so the grid can round-trip the localized text shown by
         // ConvertTo.
         return srcType == typeof(string);
      }

      /// <summary>
      /// Converts the given object to the converter's native type.
      /// </summary>
      /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
      /// <param name="culture">The <see cref="T:System.Globalization.CultureInfo"/> to use as the current culture.</param>
      /// <param name="value">The <see cref="T:System.Object"/> to convert.</param>
      /// <returns>
      /// An <see cref="T:System.Object"/> that represents the converted value.
      /// </returns>
      /// <exception cref="T:System.NotSupportedException">The conversion cannot be performed.</exception>
      public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
      {
         string convertee = value as string;
         // A non-string value becomes null. Null is not equal to string.Empty, so it enters the
         // comparisons, matches none of them, and falls through to return null.
         if (convertee != string.Empty)
         {
            // Matching is an exact, case-sensitive comparison with the resource text in the
            // current resource culture. Text produced under a different culture will not match.
            if (convertee == ConverterResources.AlwaysLoadedText)
               return AnimationLoadingOption.AlwaysLoaded;
            else if (convertee == ConverterResources.FirstTimePlayedText)
               return AnimationLoadingOption.FirstTimePlayed;
            else if (convertee == ConverterResources.LoadedOnDemandText)
               return AnimationLoadingOption.LoadOnDemand;
         }
         // Null is returned for empty or unmatched text instead of throwing. What the grid does
         // with a null result is up to the caller.
         return null; //Use default value
      }
   }
}
