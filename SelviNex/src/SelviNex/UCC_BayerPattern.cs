namespace SelviNex
{
    /// <summary>
    /// Bayer pattern menu entries. The default entry (-1, as stored for "auto") means the
    /// sensor's own pattern.
    /// </summary>
    internal enum UCC_BayerPattern
    {
        enMenu_Default = -1
    }
}
