namespace RallaLia.Extensibility.Quaranor
{
    /// <summary>
    /// Width, height and depth in integer units.
    /// </summary>
    public interface IDimensions3D
    {
        /// <summary>
        /// Sets the width, height and depth in one call
        /// </summary>
        void Set(int width, int height, int depth);

        int Depth { get; set; }
        int Height { get; set; }
        int Width { get; set; }
    }
}
