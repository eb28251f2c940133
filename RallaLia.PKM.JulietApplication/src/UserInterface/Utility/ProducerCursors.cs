using RallaLia.PKM.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility
{
    /// <summary>
    /// Provides utility methods for managing cursors.
    /// </summary>
    internal static class ProducerCursors
    {
        #region Private static methods

        /// <summary>
        /// The name must be the full manifest resource name of a cursor embedded in this assembly.
        /// </summary>
        private static Cursor Create(string name)
        {
            Precondition.ArgumentNotNull(name, "name");
            Precondition.ArgumentNotEmpty(name, "name");

            // GetManifestResourceStream returns null for an unknown name, and the Cursor
            // constructor then throws, so a wrong key fails when ProducerCursors is first used.
            return new Cursor(Assembly.GetExecutingAssembly().GetManifestResourceStream(name));
        }
        #endregion Private static methods

        #region Public data members

        /// <summary>
        /// Gets the "Callouts" cursor.
        /// </summary>
        public static readonly Cursor Callouts = Create(Resources.Strings.CursorKeys.CalloutsCursor);

        /// <summary>
        /// Gets the "Cross" cursos.
        /// </summary>
        public static readonly Cursor Crosshair = Create(Resources.Strings.CursorKeys.CrosshairCursor);

        /// <summary>
        /// Gets the eraser cursor.
        /// </summary>
        public static readonly Cursor Eraser = Create(Resources.Strings.CursorKeys.EraserCursor);

        /// <summary>
        /// Gets the "move with an arrow" cursor.
        /// </summary>
        public static readonly Cursor MoveArrow = Create(Resources.Strings.CursorKeys.MoveArrowCursor);

        /// <summary>
        /// Gets the "move with a hand" cursor.
        /// </summary>
        public static readonly Cursor MoveHand = Create(Resources.Strings.CursorKeys.MoveHandCursor);

        /// <summary>
        /// Gets the pen cursor.
        /// </summary>
        public static readonly Cursor Pen = Create(Resources.Strings.CursorKeys.PenCursor);

        /// <summary>
        /// Gets the "rotate with an arrow" cursor.
        /// </summary>
        public static readonly Cursor RotateArrow = Create(Resources.Strings.CursorKeys.RotateArrowCursor);

        /// <summary>
        /// Gets the "rotate with a hand" cursor.
        /// </summary>
        public static readonly Cursor RotateHand = Create(Resources.Strings.CursorKeys.RotateHandCursor);

        /// <summary>
        /// Gets the "select a part" cursor.
        /// </summary>
        public static readonly Cursor SelectPart = Create(Resources.Strings.CursorKeys.SelectPartCursor);

        /// <summary>
        /// Gets the "zoom an area" cursor.
        /// </summary>
        public static readonly Cursor ZoomArea = Create(Resources.Strings.CursorKeys.ZoomAreaCursor);

        /// <summary>
        /// The cursor shown while appending a vertex to a flow.
        /// </summary>
        public static readonly Cursor AppendFlowVertex = Create(Resources.Strings.CursorKeys.AppendFlowVertexCursor);

        #endregion Public data members
    }
}
