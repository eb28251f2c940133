/*
 * Holds the settings for writing an animation to an AVI file: frame size, frame rate, output
 * folder and file name. Width and height are rounded up to multiples of 8 and 2, both in the
 * constructor and in the property setters, so the stored size can be larger than the one asked
 * for. SetAnimationName turns any animation name into a usable file name, and Clone returns a copy
 * with every field carried over.
 */
using System;
using System.Collections.Generic;
using RallaLia.PKM.Diagnostics;
using System.IO;

namespace RallaLia.PKM.Animation.Export.Exporters.AVI
{
    public class AVISettings : ICloneable
    {
        #region Private Member Variables

        /// <summary>
        /// Folder for the output file; the constructor never sets it, so it stays null until
        /// assigned.
        /// </summary>
        private string m_OutputLocation;
        private string m_OutputFilename;
        private int m_TargetHeight;
        private int m_TargetWidth;
        private int m_FrameRate;

        #endregion

        #region Constructor(s)

        /// <summary>
        /// Both sizes must be positive; for example, 101 x 51 is stored as 104 x 52. The frame rate
        /// starts at 20 fps and the file name at the default name.
        /// </summary>
        public AVISettings(int targetWidth, int targetHeight)
        {
            Precondition.ArgumentRange(targetWidth > 0, "targetWidth");
            Precondition.ArgumentRange(targetHeight > 0, "targetHeight");

            m_TargetHeight = RoundUpByIncrement(targetHeight, HeightMultiple);
            m_TargetWidth = RoundUpByIncrement(targetWidth, WidthMultiple);

            m_FrameRate = DefaultFPS;
            m_OutputFilename = DefaultFilename;
        }

        #endregion

        #region Public Properties

        public string OutputLocation
        {
            get { return m_OutputLocation; }
            set { m_OutputLocation = value; }
        }

        public string OutputFilename
        {
            get { return m_OutputFilename; }
            set { m_OutputFilename = value; }
        }

        public int TargetHeight
        {
            get { return m_TargetHeight; }
            // Unlike the constructor, this setter does no range check; it only rounds up, so 0
            // stays 0.
            set { m_TargetHeight = RoundUpByIncrement(value, HeightMultiple); }
        }

        public int TargetWidth
        {
            get { return m_TargetWidth; }
            // Same as TargetHeight, but rounded to a multiple of 8: 641 becomes 648.
            set { m_TargetWidth = RoundUpByIncrement(value, WidthMultiple); }
        }

        public int FrameRate
        {
            get { return m_FrameRate; }
            set { m_FrameRate = value; }
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // The constructor's rounding leaves the already-rounded sizes unchanged, and the
            // initializer then copies every field, so the copy matches this instance.
            return new AVISettings(m_TargetWidth, m_TargetHeight) 
            {
                m_FrameRate = m_FrameRate,
                m_OutputFilename = m_OutputFilename,
                m_OutputLocation = m_OutputLocation,
                m_TargetHeight = m_TargetHeight,
                m_TargetWidth = m_TargetWidth
            };
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets only OutputFilename; OutputLocation is left as it is. An empty name, or one made
        /// only of forbidden characters, yields just the extension.
        /// </summary>
        public void SetAnimationName(string animationName)
        {
            Precondition.ArgumentNotNull(animationName, "animationName");

            string candidateFilename = animationName;

            // Removes each character the platform forbids in file names, so "Walk/Run" becomes
            // "WalkRun".
            foreach (char invalid in Path.GetInvalidFileNameChars())
            {
                candidateFilename = candidateFilename.Replace(new string(invalid, 1), string.Empty);
            }

            // Need to deal with the fact that this name may be too long. Standard filename
            // length is 255 chars. With the extension added to the filename this can be
            // a maximum of 251 chars of the source animation name.

            int maxFileLen = 255 - AviExtension.Length;

            if (candidateFilename.Length > maxFileLen)
            {
                // Keeps only the first maxFileLen characters, so a 300-character name is cut to
                // 251 and reaches 255 once the extension is added.
                candidateFilename = candidateFilename.Remove(maxFileLen, candidateFilename.Length - maxFileLen);
            }

            // Tack on the AVI file extension.

            m_OutputFilename = candidateFilename + AviExtension;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the smallest multiple of increment not below number, for positive input: 101
        /// with 8 gives a remainder of 5, adds 3 and returns 104. Exact multiples come back
        /// unchanged.
        /// </summary>
        private int RoundUpByIncrement(int number, int increment)
        {
            int newNumber = number;

            if (number % increment != 0)
            {
                newNumber += increment - number % increment;
            }

            return newNumber;
        }

        #endregion

        #region Private Member Variables

        private static readonly int DefaultFPS = 20;
        private static readonly int WidthMultiple = 8;

        private static readonly int HeightMultiple = 2;

        private static readonly string DefaultFilename = "Animation 1.avi";

        private static readonly string AviExtension = ".avi";

        #endregion
    }
}
