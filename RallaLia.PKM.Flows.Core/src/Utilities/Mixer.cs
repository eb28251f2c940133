/*
 * Blends two colors channel by channel: each color method splits ARGB into bytes, each byte method
 * widens to double, blends there, and rounds halves away from zero back to a byte.
 */
namespace RallaLia.PKM.Flows.Core.Utilities {
    using System.Drawing;

    public static class Mixer {
        #region Methods
        // Static Methods

        public static Color Average(Color color1, Color color2) {
            byte a = Average(color1.A, color2.A);
            byte r = Average(color1.R, color2.R);
            byte g = Average(color1.G, color2.G);
            byte b = Average(color1.B, color2.B);
            // Alpha is averaged like the color channels, e.g. alpha 255 and 0 give 127.5, which
            // rounds to 128.
            return Color.FromArgb(a, r, g, b);
        }
        public static byte Average(byte byte1, byte byte2) {
            return (byte)System.Math.Round(Average((double)byte1, (double)byte2), System.MidpointRounding.AwayFromZero);
        }
        public static double Average(double double1, double double2) {
            // Equal weights, e.g. 3 and 4 give 3.5, which the byte overload rounds to 4.
            return double1 * (0.5) + double2 * (0.5);
        }
        public static Color Mix(Color color1, Color color2, double percentageOfResultFromColor2) {
            // Equal colors skip the per-channel work and return color1 unchanged.
            if (color1 == color2) {
                return color1;
            }
                byte a = Mix(color1.A, color2.A, percentageOfResultFromColor2);
                byte r = Mix(color1.R, color2.R, percentageOfResultFromColor2);
                byte g = Mix(color1.G, color2.G, percentageOfResultFromColor2);
                byte b = Mix(color1.B, color2.B, percentageOfResultFromColor2);
                return Color.FromArgb(a, r, g, b);
        }
        public static byte Mix(byte byte1, byte byte2, double percentageOfResultFromByte2) {
            return (byte)System.Math.Round(Mix((double)byte1, (double)byte2, percentageOfResultFromByte2), System.MidpointRounding.AwayFromZero);
        }
        public static double Mix(double double1, double double2, double percentageOfResultFromDouble2) {
            // Linear interpolation: weight 0 returns double1 and 1 returns double2, e.g. 100 and
            // 200 at 0.25 give 75 + 50 = 125.
            return double1 * (1 - percentageOfResultFromDouble2) + double2 * percentageOfResultFromDouble2;
        }
        #endregion // Methods
    }
}
