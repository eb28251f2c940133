namespace RallaLia.PKM.JulietApplication.Resources.Strings {
    /// <summary>
    /// A collection of string constants key to a branded cursor.
    /// </summary>
    public class CursorKeys {
        /// <summary>
        /// The embedded arrow move cursor resource name.
        /// </summary>
        private const string ARROW_MOVE_CURSOR = "RallaLia.PKM.JulietApplication.Resources.Cursors.arrow_move_ol.cur";
        /// <summary>
        /// The embedded arrow rotate cursor resource name.
        /// </summary>
        private const string ARROW_ROTATE_CURSOR = "RallaLia.PKM.JulietApplication.Resources.Cursors.arrow_rotate_ol.cur";
        /// <summary>
        /// The embedded eraser cursor resource name.
        /// </summary>
        private const string ERASER_CURSOR = "RallaLia.PKM.JulietApplication.Resources.Cursors.eraser.cur";
        /// <summary>
        /// The embedded hand move cursor resource name.
        /// </summary>
        private const string HAND_MOVE_CURSOR = "RallaLia.PKM.JulietApplication.Resources.Cursors.hand_move.cur";
        /// <summary>
        /// The embedded hand rotate cursor resource name.
        /// </summary>
        private const string HAND_ROTATE_CURSOR = "RallaLia.PKM.JulietApplication.Resources.Cursors.hand_rotate.cur";
        /// <summary>
        /// The embedded pen cursor resource name.
        /// </summary>
        private const string PEN_CURSOR = "RallaLia.PKM.JulietApplication.Resources.Cursors.pen.cur";
        /// <summary>
        /// The embedded zoom area cursor resource name.
        /// </summary>
        private const string ZOOM_AREA_CURSOR = "RallaLia.PKM.JulietApplication.Resources.Cursors.zoom_area.cur";
        /// <summary>
        /// The embedded callouts cursor resource name.
        /// </summary>
        private const string CALLOUTS_CURSOR = "RallaLia.PKM.JulietApplication.Resources.Cursors.callouts.cur";
        /// <summary>
        /// The embedded crosshair cursor resource name.
        /// </summary>
        private const string CROSSHAIR_CURSOR = "RallaLia.PKM.JulietApplication.Resources.Cursors.crosshair.cur";
        /// <summary>
        /// The embedded select part cursor resource name.
        /// </summary>
        private const string SELECT_PART_CURSOR = "RallaLia.PKM.JulietApplication.Resources.Cursors.Select_Part.cur";
        /// <summary>
        /// The embedded append flow vertex cursor resource name.
        /// </summary>
        private const string APPEND_FLOW_VERTEX_CURSOR = "RallaLia.PKM.JulietApplication.Resources.Cursors.FlowEdit.cur";

        /// <summary>
        /// Gets the arrow move cursor key.
        /// </summary>
        /// <value>The move arrow cursor.</value>
        public static string MoveArrowCursor {
            // Each key is the manifest resource name: the assembly's root namespace, then the
            // folder path with dots for separators, then the file name. Moving a .cur file to
            // another folder or renaming it changes the name the build gives it. A lookup with a
            // stale string then finds no resource rather than failing at compile time.
            get { return ARROW_MOVE_CURSOR; }
        }

        /// <summary>
        /// Gets the arrow rotate cursor key.
        /// </summary>
        /// <value>The rotate arrow cursor.</value>
        public static string RotateArrowCursor {
            // The outline variants end in "_ol". Both arrow keys point only at those files, not at
            // plain arrow cursors.
            get { return ARROW_ROTATE_CURSOR; }
        }

        /// <summary>
        /// Gets the eraser cursor key.
        /// </summary>
        /// <value>The eraser cursor.</value>
        public static string EraserCursor {
            // The constants are private and exposed through properties. Other assemblies therefore
            // read the current string at run time instead of keeping a copy taken when they were
            // built.
            get { return ERASER_CURSOR; }
        }

        /// <summary>
        /// Gets the hand move cursor key.
        /// </summary>
        /// <value>The move hand cursor.</value>
        public static string MoveHandCursor {
            // The hand and arrow families are separate files. MoveHandCursor and MoveArrowCursor
            // are not interchangeable keys.
            get { return HAND_MOVE_CURSOR; }
        }

        /// <summary>
        /// Gets the hand rotate cursor key.
        /// </summary>
        /// <value>The rotate hand cursor.</value>
        public static string RotateHandCursor {
            get { return HAND_ROTATE_CURSOR; }
        }

        /// <summary>
        /// Gets the pen cursor key.
        /// </summary>
        /// <value>The pen cursor.</value>
        public static string PenCursor {
            get { return PEN_CURSOR; }
        }

        /// <summary>
        /// Gets the zoom area cursor key.
        /// </summary>
        /// <value>The zoom area cursor.</value>
        public static string ZoomAreaCursor {
            get { return ZOOM_AREA_CURSOR; }
        }

        /// <summary>
        /// Gets the callouts cursor key.
        /// </summary>
        /// <value>The callouts cursor.</value>
        public static string CalloutsCursor {
            get { return CALLOUTS_CURSOR; }
        }

        /// <summary>
        /// Gets the crosshair cursor key.
        /// </summary>
        /// <value>The crosshair cursor.</value>
        public static string CrosshairCursor {
            get { return CROSSHAIR_CURSOR; }
        }

        /// <summary>
        /// Gets the select part cursor key.
        /// </summary>
        /// <value>The select part cursor.</value>
        public static string SelectPartCursor {
            // This file name keeps its capitals. Manifest resource names are matched with case
            // sensitivity, so "select_part.cur" would not find this resource.
            get { return SELECT_PART_CURSOR; }
        }

        /// <summary>
        /// Gets the Append vertex to Flow cursor key.
        /// </summary>
        /// <value>The AppendFlowVertex cursor.</value>
        public static string AppendFlowVertexCursor {
            // The property name and the file name differ here. The key points at FlowEdit.cur, so
            // renaming either the property or the file does not change the other, and a file
            // rename must be copied into this string.
            get { return APPEND_FLOW_VERTEX_CURSOR; }
        }
    }
}
