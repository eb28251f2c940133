using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Animation.UserInterface.TypeConverters;
using RallaLia.PKM.UserInterface.PropertyGrid;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;

namespace RallaLia.PKM.Animation.UserInterface.PropertiesObject
{
   /// <summary>
   /// This object is an animation properties wrapper.
   /// </summary>
   public class Animation : GlobalizedPropertyObject
   {
      private const string AUTHOR_DESCRIPTION = "AuthorDescription";
      private const string DURATION_DESCRIPTION = "DurationDescription";
      private const string LOADING_PREFERENCE_DESCRIPTION = "LoadingPreferenceDescription";
      private const string ANIMATION_HIDDEN_DESCRIPTION = "AnimationHiddenDescription";
      private const string NAME_DESCRIPTION = "NameDescription";
      private const string DESCRIPTION_DESCRIPTION = "DescriptionDescription";
      private const string AUDIO_DESCRIPTION = "AudioDescription";
      private const string ANIMATION_CATEGORY_NAME = "Animation";
      private const string ANIMATION_NAME = "AnimationName";
      private const string ANIMATION_DESCRIPTION = "AnimationDescription";
      private const string ANIMATION_AUDIO = "AnimationAudio";
      private const string ANIMATION_AUTHOR = "AnimationAuthor";
      private const string ANIMATION_DURATION = "AnimationDuration";
      private const string ANIMATION_LOADING_PREFERENCE = "AnimationLoadingPreference";
      private const string ANIMATION_HIDDEN = "AnimationHidden";
      private const string ANIMATION_ID = "AnimationID";
      private const string ANIMATION_ID_DESCRIPTION = "AnimationIDDescription";
      private const string ANIMATED_CONSTRAINT = "AnimatedConstraint";
      private const string ANIMATED_CONSTRAINT_DESCRIPTION = "AnimatedConstraintDescription";
      /// <summary>
      /// Renders as minutes:seconds.tenths, each field zero-padded. Minutes is the TimeSpan
      /// component, so hours are dropped; a length of 1:02:05.37 shows as "02:05.3".
      /// </summary>
      private const string DurationFormat = "{0,2:00}:{1,2:00}.{2,1:0}";

      /// <summary>
      /// Initializes a new instance of the <see cref="Animation"/> class.
      /// </summary>
      /// <param name="parentDictionary">The parent dictionary.</param>
      /// <param name="context">The current knowledge object context..</param>
      public Animation(KeyFrameDictionary parentDictionary, IKnowledgeObjectContext context)
      {
         // Both arguments are required, since every property reads through the dictionary and
         // AnimatedConstraint also reads through the context.
         Precondition.ArgumentNotNull(parentDictionary, "parentDictionary");
         Precondition.ArgumentNotNull(context, "context");
         m_ParentDictionary = parentDictionary;
         m_Context = context;
      }

      /// <summary>
      /// Gets or sets the name of animation.
      /// </summary>
      [GlobalizedDescriptionKey(NAME_DESCRIPTION)]
      [Order(1)]
      [GlobalizedDisplayNameKey(ANIMATION_NAME)]
      [GlobalizedCategoryKey(ANIMATION_CATEGORY_NAME)]
      public string Name
      {
         get
         {
            return m_ParentDictionary.Name;
         }
         set
         {
            // A blank or whitespace-only name is refused with a message box and the stored name is
            // kept. A null value throws here, before the check.
            if (value.Trim().Equals(string.Empty))
            {
               MessageBox.Show("The name of the animation cannot be left blank.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
               return;
            }
            // The stored name is always trimmed, so "  Walk " is saved as "Walk".
            m_ParentDictionary.Name = value.Trim();
         }
      }

      /// <summary>
      /// Gets or sets the description of animation.
      /// </summary>
      [GlobalizedDisplayNameKey(ANIMATION_DESCRIPTION)]
      [GlobalizedCategoryKey(ANIMATION_CATEGORY_NAME)]
      [GlobalizedDescriptionKey(DESCRIPTION_DESCRIPTION)]
      [Order(2)]
      public string Description
      {
         get
         {
            return m_ParentDictionary.Description;
         }
         set
         {
            // Unlike Name, the description is stored as given, with no trimming or blank check.
            m_ParentDictionary.Description = value;
         }
      }

      /// <summary>
      /// Gets or sets the author of animation.
      /// </summary>
      [GlobalizedDisplayNameKey(ANIMATION_AUTHOR), Order(4), GlobalizedCategoryKey(ANIMATION_CATEGORY_NAME), GlobalizedDescriptionKey(AUTHOR_DESCRIPTION)]
      public string Author
      {
         get
         {
            return m_ParentDictionary.Author;
         }
         set
         {
            // The author is stored untrimmed, and an empty value is allowed.
            m_ParentDictionary.Author = value;
         }
      }

      /// <summary>
      /// Gets the duration of animation.
      /// </summary>
      [GlobalizedDescriptionKey(DURATION_DESCRIPTION)]
      [GlobalizedDisplayNameKey(ANIMATION_DURATION)]
      [Order(3)]
      [GlobalizedCategoryKey(ANIMATION_CATEGORY_NAME)]
      public string Duration
      {
         get
         {
            TimeSpan length = m_ParentDictionary.Length;
            // Milliseconds / 100 is integer division, so the tenths digit is truncated, not
            // rounded: 5.37 s shows "00:05.3" and 5.99 s shows "00:05.9".
            return string.Format(DurationFormat, length.Minutes, length.Seconds, length.Milliseconds/100);
         }
      }

      /// <summary>
      /// Gets or sets the loading preference.
      /// </summary>
      [GlobalizedDescriptionKey(LOADING_PREFERENCE_DESCRIPTION)]
      [GlobalizedDisplayNameKey(ANIMATION_LOADING_PREFERENCE)]
      [Order(7)]
      [GlobalizedCategoryKey(ANIMATION_CATEGORY_NAME)]
      [TypeConverter(typeof(LoadingPreferenceConverter))]
      public AnimationLoadingOption LoadingPreference
      {
         get
         {
            return m_ParentDictionary.LoadingPreference;
         }
         set
         {
            // The grid turns the localized text back into an enum value through
            // LoadingPreferenceConverter before this setter runs.
            m_ParentDictionary.LoadingPreference = value;
         }
      }

      /// <summary>
      /// Gets or sets the indication whether this animation should be hidden from the final user.
      /// </summary>
      [GlobalizedDescriptionKey(ANIMATION_HIDDEN_DESCRIPTION)]
      [GlobalizedDisplayNameKey(ANIMATION_HIDDEN)]
      [Order(6)]
      [GlobalizedCategoryKey(ANIMATION_CATEGORY_NAME)]
      public bool AnimationHidden
      {
         get
         {
            return m_ParentDictionary.IsHidden;
         }
         set
         {
            m_ParentDictionary.IsHidden = value;
         }
      }

      /// <summary>
      /// Gets the animation id.
      /// </summary>
      [GlobalizedDescriptionKey(ANIMATION_ID_DESCRIPTION)]
      [GlobalizedDisplayNameKey(ANIMATION_ID)]
      [Order(5)]
      [GlobalizedCategoryKey(ANIMATION_CATEGORY_NAME)]
      public string AnimationID
      {
         get
         {
            return m_ParentDictionary.ID;
         }
      }

      /// <summary>
      /// Gets the associated animated constraint.
      /// </summary>
      [GlobalizedDescriptionKey(ANIMATED_CONSTRAINT_DESCRIPTION)]
      [GlobalizedDisplayNameKey(ANIMATED_CONSTRAINT)]
      [Order(8)]
      [GlobalizedCategoryKey(ANIMATION_CATEGORY_NAME)]
      public string AnimatedConstraint
      {
         get
         {
            // The lookup is keyed by both the active configuration and this animation's ID, so the
            // result can change when the active configuration changes.
            IConstraint relevantAnimatedConstraint = m_Context.ConstraintManager.GetRelevantAnimatedConstraint(m_Context.ActiveConfiguration.ID, m_ParentDictionary.ID);
            if (relevantAnimatedConstraint != null)
               return relevantAnimatedConstraint.Name;
            // An empty string stands for "no constraint". GetProperties relies on this to hide the
            // row.
            return string.Empty;
         }
      }

      /// <summary>
      /// Returns the property collection for this instance
      /// with an applied attribute filter.
      /// This function overrides the base implementation and
      /// hides the attached AnimatedConstraint if no constraint is pointing at the current
      /// animation.
      /// </summary>
      /// <param name="attributes">An array of type Attribute that is used as a filter.</param>
      /// <param name="noCustomeTypeDesc">True if the default type description should be ignored; 
      /// otherwise, false.</param>
      /// <returns>A PropertyDescriptorCollection with the property
      /// descriptions for this instance. The collection cannot be guaranteed
      /// to be read-only.</returns>
      protected override PropertyDescriptorCollection GetProperties(Attribute[] attributes, bool noCustomeTypeDesc)
      {
         // Every descriptor from the base is copied except AnimatedConstraint when it has no
         // value. The getter runs each time the property list is built, so the constraint lookup
         // happens on every refresh.
         PropertyDescriptorCollection original = base.GetProperties(attributes, noCustomeTypeDesc);
         List<PropertyDescriptor> list = new List<PropertyDescriptor>(original.Count);
         foreach (PropertyDescriptor descriptor in original)
         {
            // Reading the value here calls the AnimatedConstraint getter, which queries the
            // constraint manager. A null or empty name removes the row completely, so no blank
            // read-only field is shown.
            if (descriptor.Name == ANIMATED_CONSTRAINT && string.IsNullOrEmpty(descriptor.GetValue(this) as string))
               //Don't add the AnimatedConstraint to the list
               continue;
            list.Add(descriptor);
         }
         PropertyDescriptor[] filteredDescriptors = list.ToArray();
         // A new collection is built from the filtered array, so the base collection is never
         // modified.
         return new PropertyDescriptorCollection(filteredDescriptors);
      }

      private KeyFrameDictionary m_ParentDictionary;
      private IKnowledgeObjectContext m_Context;
   }
}
