/*
 * Supplies the English labels for moving or rotating either parts or the world, plus a group
 * label. The labels are constants read through static get-only properties.
 */
namespace RallaLia.PKM.Mobilizer.Resources.Strings
{
    class MovementTools
    {
        private const string MOVE_PARTS = "Move Parts";
        private const string ROTATE_PARTS = "Rotate Parts";
        private const string MOVE_WORLD = "Move World";
        private const string ROTATE_WORLD = "Rotate World";
        private const string GROUP_NAME = "Manipulation";

        public static string MoveParts
        {
            get { return Strings.MovementTools.MOVE_PARTS; }
        }
        public static string RotateParts
        {
            get { return Strings.MovementTools.ROTATE_PARTS; }
        }
        public static string MoveWorld
        {
            get { return Strings.MovementTools.MOVE_WORLD; }
        }
        public static string RotateWorld
        {
            get { return Strings.MovementTools.ROTATE_WORLD; }
        }
        /// <summary>
        /// GroupName returns "Manipulation", a label that names none of the four tools above.
        /// </summary>
        public static string GroupName
        {
            get { return Strings.MovementTools.GROUP_NAME; }
        }
    }
}
