using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.UserInterface.Controls.RichTextEditing;

using Font=System.Drawing.Font;
using Color=System.Drawing.Color;
using FontStyle=System.Drawing.FontStyle;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.CalloutStyles
{
    /// <summary>
    /// Derives callout styling from RTF by picking, for each attribute, the control word whose
    /// position lies closest before the start of the plain text. Every public method needs a
    /// non-empty RTF string and a non-null plain text string.
    /// </summary>
    internal static class RichTextParser
    {
        #region Color Table
        internal const string ColorTable_Red = "red";
        internal const string ColorTable_Green = "green";
        internal const string ColorTable_Blue = "blue";

        private const string ColorTable_Start = @"colortbl";
        private const char ColorTable_End = '}';
        private const char ColorTable_Escape = '\\';
        private const char ColorTable_EntryEnd = ';';
        /// <summary>
        /// Each colour entry must carry all three components in red, green, blue order followed by
        /// a semicolon. Entries written in any other form are not matched.
        /// </summary>
        private const string ColorTable_EntryPattern = @"\\red([0-9]+)\\green([0-9]+)\\blue([0-9]+);";
        private const string ColorEntryFormat = @"cf{0}";
        private const string ColorEntry_UsedPattern = @"\\cf([0-9]+)";
        /// <summary>
        /// A matched entry like "\red255\green0\blue0;" splits on the backslash into four parts: an
        /// empty leading part and then the red, green and blue atoms.
        /// </summary>
        private const int ColorSplit = 4;
        #endregion

        #region Font Size
        // RTF font sizes are given in half-points.
        private const int RtfSizeToPointFactor = 2;

        private const string FontSize_Entry = @"\fs";
        private const string FontSize_EntryPattern = @"\\fs([0-9]+)";
        #endregion
        #region Font Table
        private const string FontTable_Start = @"fonttbl";
        // Here, f is the font ID, fcharset is the character set, fnil are the font family names.
        private const string FontTable_EntryPattern = @"\\f([0-9]+)\\(fnil|froman|fswiss|fmodern|fscript|fdecor|ftech|fbidi)(?:\\fprq[0-9]+)?\\fcharset([0-9]+) (.*?);";
        private const char FontTable_AtomSplitter = '\\';
        private const char FontTable_EntryEnd = ';';
        private const string FontEntry_UsedPattern = @"\\f([0-9]+)";
        /// <summary>
        /// Splitting "\f0\fnil\fcharset0 Arial;" on the backslash gives four parts: an empty part,
        /// "f0", "fnil" and "fcharset0 Arial;".
        /// </summary>
        private const int FontSplit = 4;
        #endregion
        #region RTF Tags
        private const string RtfTag_Bold = @"\\b0?";
        private const string RtfTag_Italic = @"\\i0?";
        private const string RtfTag_Underline = @"\\ul(?:none|0)?";
        private const string RtfTag_Strikeout = @"\\strike";

        /// <summary>
        /// The length of a two-letter alignment word plus its backslash, as in "\qc".
        /// </summary>
        private const int AlignmentChangedTagLength = 3;
        private const string RtfTag_AlignChange = @"\\q";
        private const string RtfTag_LeftAligned = @"\\ql";
        private const string RtfTag_RightAligned = @"\\qr";
        private const string RtfTag_Centered = @"\\qc";
        #endregion
        #region MS Word RTF Bullets
        private const string MsRtfBoxBulletBlockStart = @"\pard{\pntext\f";
        private const string MsRtfBoxBulletBlockEnd = @"\pntxtb\'B7}}";
        #endregion

        #region Generic Text
        private const char Space = ' ';
        private const char NewLine = '\n';
        private const char CarriageReturn = '\r';
        private const char TabCharacter = '\t';
        private const char RtfText_BeginEscape = '\\';
        private const char RtfText_TableEnd = '}';
        #endregion

        #region Public Properties
        public static Font DefaultRtfFont
        {
            get { return TransparentRichTextBox.DefaultTextFont; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Get the alignment value from the provided Rtf string.
        /// </summary>
        /// <param name="rtfText">The Rtf string to parse.</param>
        /// <param name="plainText">Plain text associated with Rtf string.</param>
        /// <returns>Alignment of the provided Rtf text.</returns>
        public static HorizontalAlignment ParseTextAlignment(string rtfText, string plainText)
        {
            Precondition.ArgumentNotNull(rtfText, "rtfText");
            Precondition.ArgumentNotEmpty(rtfText, "rtfText");
            Precondition.ArgumentNotNull(plainText, "plainText");

            HorizontalAlignment alignment = HorizontalAlignment.Left;
            // "\q" also matches inside "\ql", "\qr" and "\qc". The three lookups below test which
            // of these starts at the same position as the closest match.
            Match match = GetClosestMatch(RtfTag_AlignChange, rtfText, plainText, false);
            if (match != null && match.Success)
            {
                // Make sure there is room for a full alignment tag (e.g. \qc) after the match.
                if (match.Index + AlignmentChangedTagLength > rtfText.Length)
                    return alignment;

                Match leftMatch = GetClosestMatch(RtfTag_LeftAligned, rtfText, plainText, false);
                if (leftMatch != null && leftMatch.Success && leftMatch.Index == match.Index)
                    return HorizontalAlignment.Left;

                Match rightMatch = GetClosestMatch(RtfTag_RightAligned, rtfText, plainText, false);
                if (rightMatch != null && rightMatch.Success && rightMatch.Index == match.Index)
                    return HorizontalAlignment.Right;

                Match centeredMatch = GetClosestMatch(RtfTag_Centered, rtfText, plainText, false);
                if (centeredMatch != null && centeredMatch.Success && centeredMatch.Index == match.Index)
                    return HorizontalAlignment.Center;
            }

            return alignment;
        }

        /// <summary>
        /// Decodes the RTF colour table and find the most significant colour.
        /// </summary>
        /// <param name="rtfText">The RTF text to parse.</param>
        /// <param name="plainText">The plain text corresponding to the Rich Text.</param>
        /// <returns>The most significant colour.</returns>
        public static Color ParseColorTable(string rtfText, string plainText)
        {
            Precondition.ArgumentNotNull(rtfText, "rtfText");
            Precondition.ArgumentNotEmpty(rtfText, "rtfText");
            Precondition.ArgumentNotNull(plainText, "plainText");

            Color colour = Color.Black;

            // Get the colour table segment within the RTF.
            int tableStartIndex = rtfText.IndexOf(ColorTable_Start);
            // When there is no colour table, the text is treated as black.
            if (tableStartIndex == -1)
                return colour;

            int tableEndIndex = rtfText.IndexOf(ColorTable_End, tableStartIndex);
            if (tableEndIndex == -1)
                return colour;

            // The substring runs from the "colortbl" word up to the first closing brace, so it
            // holds every entry in the table.
            string colourEntries = rtfText.Substring(tableStartIndex, tableEndIndex - tableStartIndex);

            // Identify the individual colour entries and decode them.
            Regex colourTableEntryRegex = new Regex(ColorTable_EntryPattern);
            MatchCollection matches = colourTableEntryRegex.Matches(colourEntries);
            Dictionary<string, Color> colourTable = new Dictionary<string, Color>();
            for (int colourCounter = 0; colourCounter < matches.Count; colourCounter++)
            {
                Match match = matches[colourCounter];
                string[] atoms = match.ToString().Split(ColorTable_Escape);
                if (atoms.Length == ColorSplit)
                {
                    try
                    {
                        int red = Convert.ToInt32(atoms[1].Replace(ColorTable_Red, string.Empty));
                        int green = Convert.ToInt32(atoms[2].Replace(ColorTable_Green, string.Empty));
                        int blue = Convert.ToInt32(atoms[3].Replace(ColorTable_Blue, string.Empty).TrimEnd(ColorTable_EntryEnd));
                        Color c = Color.FromArgb(red, green, blue);

                        // Add the colour to the table.
                        colourTable.Add(string.Format(ColorEntryFormat, colourCounter + 1), c);
                    }
                    catch (FormatException)
                    {
                        // Conversion is invalid; skip this entry.
                    }
                    catch (OverflowException)
                    {
                        // Conversion is invalid; skip this entry.
                    }
                }
            }

            // Check that we have at least one entry from the RTF colour table.
            if (colourTable.Count == 0)
                return colour;

            // Now find the entry in the colour table for this text.
            StringCollection tokenHistory = new StringCollection();
            // The variable holds a colour key such as "cf2", despite its name.
            string rtfFontIdString = string.Empty;
            do
            {
                // Each pass removes the references already tried, so GetClosestMatch moves on to
                // the next nearest reference. Repeated Replace calls can also remove prefixes of
                // longer references, for example "\cf1" inside "\cf12".
                string posssibleRtf = rtfText;
                foreach (string discard in tokenHistory)
                    posssibleRtf = posssibleRtf.Replace(RtfText_BeginEscape + discard, string.Empty);

                // Get a candidate colour table entry.
                Match colourMatch = GetClosestMatch(ColorEntry_UsedPattern, posssibleRtf, plainText, false);
                if (colourMatch == null)
                    break; // No RTF colour table matches are present.

                rtfFontIdString = colourMatch.ToString().Trim(RtfText_BeginEscape);
                if (colourTable.ContainsKey(rtfFontIdString))
                    return colourTable[rtfFontIdString];

                // Keep record of what parts of the text we have used.
                tokenHistory.Add(rtfFontIdString);

            } while (!colourTable.ContainsKey(rtfFontIdString));

            // Fall back to the first colour in the table.
            foreach (Color testColour in colourTable.Values)
                return testColour;

            return colour;
        }

        /// <summary>
        /// Decodes the RTF font table and finds the most significant font.
        /// </summary>
        /// <param name="rtfText">RTF text to parse.</param>
        /// <param name="plainText">The plain text corresponding to the Rich Text.</param>
        /// <returns>The most significant font.</returns>
        public static Font ParseFontTable(string rtfText, string plainText)
        {
            Precondition.ArgumentNotNull(rtfText, "rtfText");
            Precondition.ArgumentNotEmpty(rtfText, "rtfText");
            Precondition.ArgumentNotNull(plainText, "plainText");

            // Strip off any Microsoft Word RTF sections like this: "\pard{\pntext\f1\'B7\tab}\pntxtb\'B7}}{\*\pn\pnlvl"
            // Fonts defined in Word bulleted lists do not respect the actual font of the text they are bulleting.
            rtfText = StripBullets(rtfText);

            string fontName = ParseFontFamily(rtfText, plainText);
            float fontSize = ParseFontSize(rtfText, plainText);
            FontStyle fontStyle = ParseFontStyle(rtfText, plainText);
            // Each of the three attributes falls back on its own, to the default font family or
            // size or to the regular style, when the RTF does not state it.
            Font returnFont = new Font(fontName, fontSize, fontStyle);

            return returnFont;
        }

        /// <summary>
        /// Clean out the RTF bullet declarations that can cause us some problems.
        /// </summary>
        /// <param name="rtfText">Text to clean.</param>
        /// <returns>Cleaned text.</returns>
        private static string StripBullets(string rtfText)
        {
            Precondition.ArgumentNotNull(rtfText, "rtfText");
            Precondition.ArgumentNotEmpty(rtfText, "rtfText");

            int bulletBlockStartIndex = rtfText.IndexOf(MsRtfBoxBulletBlockStart);
            // There might be any number of these Word RTF blocks.
            // For each block found, erase the:
            // \pard{\pntext\f1\'B7\tab}\pntxtb\'B7}}
            while (bulletBlockStartIndex != -1)
            {
                // There's a condition in the while() that checks the return type, so we can be sure
                // that this index is not -1.
                int bulletBlockEndIndex = rtfText.IndexOf(MsRtfBoxBulletBlockEnd, bulletBlockStartIndex);
                // Only the first end marker after a start marker is removed along with its block.
                // When no end marker exists, the loop stops and leaves the remaining blocks in
                // place.
                if (bulletBlockEndIndex != -1 && bulletBlockEndIndex > bulletBlockStartIndex)
                {
                    // Found the corresponding end of the block. Remove the whole block.
                    rtfText = rtfText.Remove(bulletBlockStartIndex, (bulletBlockEndIndex - bulletBlockStartIndex + MsRtfBoxBulletBlockEnd.Length));

                    // Find if there are any other blocks that must be cleaned.
                    bulletBlockStartIndex = rtfText.IndexOf(MsRtfBoxBulletBlockStart);
                }
                else
                {
                    // No possiblity of this loop working, so bomb out.
                    bulletBlockStartIndex = -1;
                }
            }

            return rtfText;
        }

        /// <summary>
        /// Decodes the RTF font table and finds the font family.
        /// </summary>
        /// <param name="rtfText">The RTF text to parse.</param>
        /// <param name="plainText">The plain text corresponding to the Rich Text.</param>
        /// <returns>Font name.</returns>
        private static string ParseFontFamily(string rtfText, string plainText)
        {
            Precondition.ArgumentNotNull(rtfText, "rtfText");
            Precondition.ArgumentNotEmpty(rtfText, "rtfText");
            Precondition.ArgumentNotNull(plainText, "plainText");

            // Identify the individual font entries and decode them.
            Dictionary<string, string> fontTable = new Dictionary<string, string>();
            Regex fontTableRegex = new Regex(FontTable_EntryPattern);
            MatchCollection matches = fontTableRegex.Matches(rtfText);
            foreach (Match match in matches)
            {
                string[] atoms = match.ToString().Split(FontTable_AtomSplitter);
                if (atoms.Length >= FontSplit)
                {
                    string fontIdString = atoms[1];
                    // The split is limited to two parts, so font names containing spaces, such as
                    // "Times New Roman", stay whole after the charset number.
                    string[] fontNames = atoms[atoms.Length - 1].Trim().Split(new char[] { Space }, 2);
                    string fontName = fontNames[1].TrimEnd(FontTable_EntryEnd);

                    // Dictionary.Add throws on a duplicate id. This happens when the same font id
                    // appears twice in the matched text.
                    fontTable.Add(fontIdString, fontName);
                }
            }

            // Check that we have at least one entry from the RTF font table.
            if (fontTable.Count == 0)
                return DefaultRtfFont.FontFamily.Name;

            // Now find the best entry in the font table for this text.
            Match fontMatch = GetClosestMatch(FontEntry_UsedPattern, rtfText, plainText, false);
            if (fontMatch != null)
            {
                string rtfFontIdString = fontMatch.ToString().Trim(RtfText_BeginEscape);
                if (fontTable.ContainsKey(rtfFontIdString))
                    return fontTable[rtfFontIdString];
            }

            // Fall back to the first font in the table.
            foreach (string fontName in fontTable.Values)
                return fontName;

            return DefaultRtfFont.FontFamily.Name;
        }

        /// <summary>
        /// Decodes the RTF text and finds the font size.
        /// </summary>
        /// <param name="rtfText">The RTF text to parse.</param>
        /// <param name="plainText">The plain text corresponding to the Rich Text.</param>
        /// <returns>The font size in points.</returns>
        private static float ParseFontSize(string rtfText, string plainText)
        {
            Precondition.ArgumentNotNull(rtfText, "rtfText");
            Precondition.ArgumentNotEmpty(rtfText, "rtfText");
            Precondition.ArgumentNotNull(plainText, "plainText");

            Match fontMatch = GetClosestMatch(FontSize_EntryPattern, rtfText, plainText, false);
            if (fontMatch == null)
                return DefaultRtfFont.SizeInPoints;

            try
            {
                int fontSize = Convert.ToInt32(fontMatch.ToString().Replace(FontSize_Entry, string.Empty));
                // The RTF size is in half-points, so "\fs24" gives 12 points. Integer sizes are
                // cast to float first so odd values keep the half point, for example 21 gives
                // 10.5.
                return (float)fontSize / RtfSizeToPointFactor;
            }
            catch (FormatException)
            {
                // Conversion is invalid. Given the font regex check above, this should never happen.
                Invariant.Check(false, "There are no valid entries of font size in the RTF.");
            }
            catch (OverflowException)
            {
                // Conversion is invalid. Given the font regex check above, this should never happen.
                Invariant.Check(false, "There are no valid entries of font size in the RTF.");
            }

            return DefaultRtfFont.SizeInPoints;
        }

        private static FontStyle ParseFontStyle(string rtfText, string plainText)
        {
            Precondition.ArgumentNotNull(rtfText, "rtfText");
            Precondition.ArgumentNotEmpty(rtfText, "rtfText");
            Precondition.ArgumentNotNull(plainText, "plainText");

            FontStyle style = FontStyle.Regular;
            // The plain-text position is taken in the table-stripped text because GetClosestMatch
            // returns indices in that same text. Both offsets must therefore refer to the same
            // string.
            string newRtfText = StripRtfTable(rtfText);
            int indexOfPlainText = newRtfText.IndexOf(plainText.Trim());
            if (indexOfPlainText == -1)
                indexOfPlainText = newRtfText.Length - 1; // Only use RTF exceptions if we can't locate the embedded text.

            Match boldMatch = GetClosestMatch(RtfTag_Bold, rtfText, plainText, false);
            // Bold assigns the style directly, while the later attributes combine with it using
            // OR. This order works only because bold is checked first.
            if (boldMatch != null && boldMatch.Index < indexOfPlainText && boldMatch.Value != @"\b0")
                style = FontStyle.Bold;

            Match italicMatch = GetClosestMatch(RtfTag_Italic, rtfText, plainText, false);
            if (italicMatch != null && italicMatch.Index < indexOfPlainText && italicMatch.Value != @"\i0")
                style |= FontStyle.Italic;

            Match underlineMatch = GetClosestMatch(RtfTag_Underline, rtfText, plainText, false);
            if (underlineMatch != null && underlineMatch.Index < indexOfPlainText && underlineMatch.Value != @"\ulnone" && underlineMatch.Value != @"\ul0")
                style |= FontStyle.Underline;

            Match strikeoutMatch = GetClosestMatch(RtfTag_Strikeout, rtfText, plainText, false);
            if (strikeoutMatch != null && strikeoutMatch.Index < indexOfPlainText)
                style |= FontStyle.Strikeout;

            return style;
        }

        /// <summary>
        /// Strip the colour table or font table from the RTF text if it is present.
        /// </summary>
        /// <param name="rtfText">The text to strip.</param>
        /// <returns>The stripped RTF text.</returns>
        private static string StripRtfTable(string rtfText)
        {
            Precondition.ArgumentNotNull(rtfText, "rtfText");
            Precondition.ArgumentNotEmpty(rtfText, "rtfText");

            int rtfColourTableStart = rtfText.IndexOf(ColorTable_Start);
            if (rtfColourTableStart != -1)
            {
                int rtfColourTableEnd = rtfText.IndexOf(ColorTable_End, rtfColourTableStart);
                if (rtfColourTableEnd != -1)
                    return rtfText.Remove(0, rtfColourTableEnd);
            }

            int rtfFontTableStart = rtfText.IndexOf(FontTable_Start);
            // When RTF has neither a colour table nor a font table, this check fails and the
            // following IndexOf call would receive -1.
            Invariant.Check(rtfFontTableStart > -1, "The RTF text does not have a font table.");

            int rtfFontTableEnd = rtfText.IndexOf(RtfText_TableEnd, rtfFontTableStart);
            Invariant.Check(rtfFontTableEnd > -1, "The RTF text does not have a valid font table.");

            rtfText = rtfText.Remove(0, rtfFontTableEnd);

            return rtfText;
        }

        /// <summary>
        /// Returns the match nearest to (and possibly before, but not always) the actual plain text.
        /// This removes the effect of multiple uses of a single embedded resource attribute like font
        /// size. The closest embedded match is the one still left once text has been cut off the end
        /// with the Trim() or TrimEnd() methods.
        /// </summary>
        /// <param name="pattern">The pattern to search for.</param>
        /// <param name="rtfText">The RTF text to search within.</param>
        /// <param name="plainText">The corresponding plain text.</param>
        /// <param name="matchRequired">Indicates whether there is a need to check for a null match.</param>
        /// <returns>The instance of Match nearest to any actual use of embedded resource info.</returns>
        private static Match GetClosestMatch(string pattern, string rtfText, string plainText, bool matchRequired)
        {
            Precondition.ArgumentNotNull(pattern, "pattern");
            Precondition.ArgumentNotEmpty(pattern, "pattern");
            Precondition.ArgumentNotNull(rtfText, "rtfText");
            Precondition.ArgumentNotEmpty(rtfText, "rtfText");
            Precondition.ArgumentNotNull(plainText, "plainText");

            string newRtfText = StripRtfTable(rtfText);

            Regex regex = new Regex(pattern);
            MatchCollection matches = regex.Matches(newRtfText);
            int index = BestMatchIndex(matches, newRtfText, plainText);
            // With matchRequired false, a missing match comes back as null instead of failing the
            // invariant. Every caller here passes false.
            if (matchRequired)
            {
                Invariant.Check(index != -1, string.Format(@"There are no entries of pattern '{0}' used in the RTF text.", pattern));
                Invariant.Check(index < matches.Count, string.Format(@"Pattern match index out of range for pattern '{0}'.", pattern));
            }
            else
            {
                if (index == -1 || index >= matches.Count)
                    return null;
            }

            return matches[index];
        }

        private static int BestMatchIndex(MatchCollection matches, string rtfText, string plainText)
        {
            Precondition.ArgumentNotNull(rtfText, "rtfText");
            Precondition.ArgumentNotEmpty(rtfText, "rtfText");
            Precondition.ArgumentNotNull(plainText, "plainText");

            // Which of the declarations is closest to (but less than) the end of the plain text?
            int indexOfPlainText = rtfText.IndexOf(plainText.Trim());
            if (indexOfPlainText == -1)
            {
                // The plain text may not appear verbatim in the RTF text, for example when it is
                // interrupted by escape sequences (the following embeds italics off and align left):
                //      {\rtf\ansi\ansicpg1252\deff0
                //      {\fonttbl{\f0\fnil Arial;}}
                //      \fs16\i0\ql This is my Text
                //      }
                // To remedy the problem, just take the first word of the plain text and look for that.
                char[] splitter = new char[] { Space, NewLine, CarriageReturn, TabCharacter };
                string[] words = plainText.Trim().Split(splitter, StringSplitOptions.RemoveEmptyEntries);
                // When the plain text is empty or only whitespace, words is empty and this
                // indexing throws.
                indexOfPlainText = rtfText.IndexOf(words[0]);
            }

            if (indexOfPlainText == -1)
                indexOfPlainText = rtfText.Length - 1;

            int refIndex = 0;
            int refMatchIndex = -1;
            for (int counter = 0; counter < matches.Count; counter++)
            {
                Match match = matches[counter];
                // The comparison is strict (greater than refIndex, which starts at 0), so a match
                // at index 0 can never be chosen. Ties keep the earlier match.
                if (match.Index > refIndex && match.Index < indexOfPlainText)
                {
                    refIndex = match.Index;
                    refMatchIndex = counter;
                }
            }

            // Returns -1 when no match lies before the plain text.
            return refMatchIndex;
        }
        #endregion
    }
}
