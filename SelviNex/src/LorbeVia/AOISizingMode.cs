namespace LorbeVia
{
    /// <summary>
    /// The sizing behaviour of an <see cref="AOIControl"/>.
    /// </summary>
    public enum AOISizingMode
    {
        /// <summary>
        /// The AOI can grow up to the image size and shrink.
        /// </summary>
        GrowAndShrink,
        /// <summary>
        /// The AOI can only shrink below its size at the moment of switching.
        /// </summary>
        ShrinkOnly
    }
}
