/*
 * Holds the English labels for the viewer's basic commands, such as zoom, selection, view modes,
 * reset and help. The labels sit in static readonly fields, and static get-only properties return
 * them unchanged. The class has no instance state and no members beyond these fields and getters,
 * so callers read a label by property name and get the same string every time. Several property
 * names differ from the text they return, so check the returned text rather than the name when the
 * exact label matters.
 */
namespace RallaLia.PKM.Mobilizer.Resources.Strings
{
    class BasicTools
    {
        /// <summary>
        /// These fields are static readonly rather than const, so they are set once by the static
        /// initializers before the class is first used and cannot be reassigned afterwards.
        /// </summary>
        private static readonly string ZOOM_IN = "Zoom In";
        private static readonly string ZOOM_OUT = "Zoom Out";
        private static readonly string SELECT_ALL = "Select All";
        private static readonly string DESELECT_ALL = "Deselect All";
        private static readonly string INVERT_SELECTION = "Invert Selection";
        private static readonly string SelectAttachedAndConstrainedPartsKey = "Select Attached and Constrained Parts";
        private static readonly string X_RAY_VIEW = "X-ray View";
        private static readonly string LINE_DRAWING_VIEW = "Line Drawing View";
        private static readonly string CONTEXT_VIEW = "Context View";
        private static readonly string NORMAL_VIEW = "Normal View";
        /// <summary>
        /// SnapToHomeLocation returns this value, so its label reads "Attach", while AttachAll
        /// below reads "Attach All".
        /// </summary>
        private static readonly string SNAP_TO_HOME_LOCATION = "Attach";
        private static readonly string CROSS_SECTION_PALETTE = "Cross-section";
        private static readonly string RELOAD = "Reload";
        /// <summary>
        /// These two texts match HelpTools.HelpButton and HelpTools.AboutButton but are separate
        /// literals, so changing one class leaves the other unchanged.
        /// </summary>
        private static readonly string HELP = "Help";
        private static readonly string ABOUT = "About";
        private static readonly string SCREENTIPS = "ScreenTips";
        private static readonly string ATTACHALL = "Attach All";
        private static readonly string RESET = "Reset";
        private static readonly string BACKGROUND_COLOUR = "Background Color";
        private static readonly string CenterKey = "Center";
        private static readonly string RotationToolKey = "Rotation Tool";
        private static readonly string PartsExplosionKey = "Explode Parts";

        public static string ZoomIn
        {
            get { return Strings.BasicTools.ZOOM_IN; }
        }
        public static string ZoomOut
        {
            get { return Strings.BasicTools.ZOOM_OUT; }
        }
        public static string SelectAll
        {
            get { return Strings.BasicTools.SELECT_ALL; }
        }
        public static string DeselectAll
        {
            get { return Strings.BasicTools.DESELECT_ALL; }
        }
        public static string InvertSelection
        {
            get { return Strings.BasicTools.INVERT_SELECTION; }
        }
        /// <summary>
        /// Reads the field without the Strings.BasicTools qualifier; both forms name the same
        /// static field of this class, as the unqualified reads in RotationTool and
        /// PartsExplosionTool below also do.
        /// </summary>
        public static string SelectAttachedAndConstrainedParts
        {
            get { return SelectAttachedAndConstrainedPartsKey; }
        }
        public static string NormalView
        {
            get { return Strings.BasicTools.NORMAL_VIEW; }
        }
        public static string XRayView
        {
            get { return Strings.BasicTools.X_RAY_VIEW; }
        }
        public static string LineDrawingView
        {
            get { return Strings.BasicTools.LINE_DRAWING_VIEW; }
        }
        public static string ContextView
        {
            get { return Strings.BasicTools.CONTEXT_VIEW; }
        }
        public static string SnapToHomeLocation
        {
            get { return Strings.BasicTools.SNAP_TO_HOME_LOCATION; }
        }
        public static string Reload
        {
            get { return Strings.BasicTools.RELOAD; }
        }
        public static string CrossSectionPalette
        {
            get { return Strings.BasicTools.CROSS_SECTION_PALETTE; }
        }
        public static string Help
        {
            get { return Strings.BasicTools.HELP; }
        }
        public static string About
        {
            get { return Strings.BasicTools.ABOUT; }
        }
        public static string ScreenTips
        {
            get { return Strings.BasicTools.SCREENTIPS; }
        }
        public static string AttachAll
        {
            get { return Strings.BasicTools.ATTACHALL; }
        }
        public static string Reset
        {
            get { return Strings.BasicTools.RESET; }
        }
        public static string BackgroundColour
        {
            get { return Strings.BasicTools.BACKGROUND_COLOUR; }
        }

        public static string Center
        {
            get { return Strings.BasicTools.CenterKey; }
        }

        public static string RotationTool
        {
            get { return RotationToolKey; }
        }

        /// <summary>
        /// Returns "Explode Parts" from PartsExplosionKey, so the property name, the field name and
        /// the text each use different wording.
        /// </summary>
        public static string PartsExplosionTool
        {
            get { return PartsExplosionKey; }
        }
    }
}
