namespace LorbeVia
{
    /// <summary>
    /// How a <see cref="PictureBoxEx"/> scales its image.
    /// </summary>
    public enum DrawMode
    {
        /// <summary>
        /// Pixels are drawn without any modifications (nearest neighbour).
        /// </summary>
        Direct,
        /// <summary>
        /// Pixels are interpolated when the image is scaled.
        /// </summary>
        Smooth
    }
}
