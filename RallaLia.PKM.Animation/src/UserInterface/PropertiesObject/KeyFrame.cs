/*
 * Wraps one IKeyFrame so a property grid can show and edit it, with the globalized attributes
 * supplying each row's label, description, category and order. Name and Audio read and write
 * through to the wrapped key frame, and Time is formatted from it on each read. The index and the
 * audio duration are fixed by the constructor and only displayed, so the caller must build a new
 * wrapper when either changes.
 */
using System;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.UserInterface.PropertyGrid;
using System.ComponentModel;
using Math = System.Math;

namespace RallaLia.PKM.Animation.UserInterface.PropertiesObject
{
   /// <summary>
   /// This is the object representing the key frame properties.
   /// </summary>
   public class KeyFrame : GlobalizedPropertyObject
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="KeyFrame"/> class.
      /// </summary>
      /// <param name="index">The index.</param>
      /// <param name="keyFrame">The key frame.</param>
      /// <param name="audioDuration">Duration of the audio.</param>
      public KeyFrame(int index, IKeyFrame keyFrame, TimeSpan? audioDuration)
      {
         // Only the key frame is required; audioDuration may be null, in which case the Duration
         // row shows an empty string.
         Precondition.ArgumentNotNull(keyFrame, "keyFrame");
         m_FrameIndex = index;
         m_KeyFrame = keyFrame;
         m_AudioDuration = audioDuration;
      }

      /// <summary>
      /// Gets the index of the frame.
      /// </summary>
      [GlobalizedDisplayNameKey(IndexNameKey)]
      [Order(3)]
      [GlobalizedCategoryKey(GeneralCategoryName)]
      [GlobalizedDescriptionKey(IndexDescription)]
      public int Index
      {
         get
         {
            return m_FrameIndex;
         }
      }

      /// <summary>
      /// Gets the time of the key frame.
      /// </summary>
      [GlobalizedDisplayNameKey(TimeNameKey)]
      [Order(1)]
      [GlobalizedCategoryKey(GeneralCategoryName)]
      [GlobalizedDescriptionKey(TimeDescription)]
      public string Time
      {
         get
         {
            // Minutes and seconds are zero-padded to two digits and the milliseconds are cut to
            // tenths by integer division, so 1 min 5.789 s shows as "01:05.7".
            return string.Format(TimeFormat, m_KeyFrame.Time.Minutes, m_KeyFrame.Time.Seconds, m_KeyFrame.Time.Milliseconds / 100);
         }
      }

      /// <summary>
      /// Gets or sets the key frame audio.
      /// </summary>
      [GlobalizedDisplayNameKey(AudioNameKey)]
      [GlobalizedCategoryKey(GeneralCategoryName)]
      [GlobalizedDescriptionKey(AudioDescription)]
      [Order(4)]
      [FileDialogFilter("Supported Audio Formats (*.wav; *.mp3)|*.wav; *.mp3|Windows Waveform (*.wav)|*.wav|MP3 Audio (*.mp3)|*.mp3", "Add Audio")]
      [Editor(typeof(CustomFilterFileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
      public string Audio
      {
         get
         {
            return m_KeyFrame.AudioPath;
         }
         set
         {
            // The path is trimmed before SetRelativeAudioPath receives it, and the getter reads
            // AudioPath back from the key frame rather than keeping the entered text.
            m_KeyFrame.SetRelativeAudioPath(value.Trim());
         }
      }

      /// <summary>
      /// Gets the duration of the audio.
      /// </summary>
      [GlobalizedCategoryKey(GeneralCategoryName)]
      [Order(5)]
      [GlobalizedDisplayNameKey(AudioDurationNameKey)]
      [GlobalizedDescriptionKey(AudioDurationDescription)]
      public string Duration
      {
         get
         {
            if (m_AudioDuration.HasValue)
            {
               // TotalMinutes is truncated, so whole hours fold into the minutes, and the
               // milliseconds are rounded to a whole second and added to the seconds: 2 min 7.6 s
               // gives 2 and 7 + 1, shown as "02:08". Math.Round rounds half to even, so exactly
               // 500 ms adds nothing.
               return string.Format(DurationFormat,
                  (int)m_AudioDuration.Value.TotalMinutes,
                  m_AudioDuration.Value.Seconds + Math.Round((double)m_AudioDuration.Value.Milliseconds / 1000));
            }
            return string.Empty;
         }
      }

      /// <summary>
      /// Gets or sets the name of the key frame.
      /// </summary>
      [GlobalizedDisplayNameKey(NameKey)]
      [GlobalizedDescriptionKey(NameDescription)]
      [Order(2)]
      [GlobalizedCategoryKey(GeneralCategoryName)]
      public string Name
      {
         get
         {
            return m_KeyFrame.Name;
         }
         set
         {
            m_KeyFrame.Name = value.Trim();
         }
      }

      /// <summary>
      /// These keys are looked up by the globalized attributes to fetch the localized display
      /// names, descriptions and category.
      /// </summary>
      private const string NameKey = "Name";
      private const string NameDescription = "NameDescription";
      private const string IndexNameKey = "Index";
      private const string IndexDescription = "IndexDescription";
      private const string TimeNameKey = "Time";
      private const string TimeDescription = "TimeDescription";
      private const string AudioNameKey = "Audio";
      private const string AudioDescription = "AudioDescription";
      private const string AudioDurationNameKey = "AudioDuration";
      private const string AudioDurationDescription = "AudioDurationDescription";
      private const string GeneralCategoryName = "General";
      private const string AudioFilter = "Supported Audio Formats (*.wav; *.mp3)|*.wav; *.mp3|Windows Waveform (*.wav)|*.wav|MP3 Audio (*.mp3)|*.mp3";
      private const string AudioDialogTitle = "Add Audio";

      /// <summary>
      /// Shows tenths of a second for the key frame time, while DurationFormat below shows only
      /// minutes and seconds.
      /// </summary>
      private static readonly string TimeFormat = "{0,2:00}:{1,2:00}.{2,1:0}";
      private static readonly string DurationFormat = "{0,2:00}:{1,2:00}";

      /// <summary>
      /// Set once by the constructor; this class never changes the index afterwards.
      /// </summary>
      private int m_FrameIndex;
      private IKeyFrame m_KeyFrame;
      private TimeSpan? m_AudioDuration;
   }
}
