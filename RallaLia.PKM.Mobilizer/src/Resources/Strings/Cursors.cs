/*
 * Names the four cursor files used for rotate and move, in arrow and hand variants, as constants
 * returned by static get-only properties.
 */
namespace RallaLia.PKM.Mobilizer.Resources.Strings
{
    class Cursors
    {
        private const string ARROW_ROTATE = "arrow_rotate_ol.cur";
        private const string ARROW_MOVE = "arrow_move_ol.cur";
        private const string HAND_ROTATE = "hand_rotate.cur";
        private const string HAND_MOVE = "hand_move.cur";

        /// <summary>
        /// Each property returns a bare file name with the .cur extension and no directory part, so
        /// any caller that opens the file has to supply the location itself.
        /// </summary>
        public static string ArrowRotate
        {
            get { return Strings.Cursors.ARROW_ROTATE; }
        }
        public static string ArrowMove
        {
            get { return Strings.Cursors.ARROW_MOVE; }
        }
        public static string HandRotate
        {
            get { return Strings.Cursors.HAND_ROTATE; }
        }
        public static string HandMove
        {
            get { return Strings.Cursors.HAND_MOVE; }
        }
    }
}
