namespace MiviRio
{
    /// <summary>
    /// Debayer algorithm applied to raw Bayer frames. The values are the indices of the
    /// algorithm combo box on the colour settings page; CyMg cameras offer only the first four.
    /// </summary>
    public enum DebayerMethod : int
    {
        /// <summary>No debayering: the raw frame is shown as a grey image.</summary>
        E_DBM_NONE = 0,
        /// <summary>Each 2x2 cell gives the colour of its pixels.</summary>
        E_DBM_2X2 = 1,
        /// <summary>2x2 debayering, output as grey values.</summary>
        E_DBM_2X2_MONO = 2,
        /// <summary>Bilinear interpolation over the 3x3 neighbourhood.</summary>
        E_DBM_3X3 = 3,
        /// <summary>2x2 debayering with the chroma shared by pixel pairs, as in YUV 4:2:2.</summary>
        E_DBM_2X2_YUV422 = 4,
        /// <summary>2x2 debayering on line pairs (line colour averaging).</summary>
        E_DBM_LCAA = 5,
        /// <summary>Line colour averaging, vertically smoothed.</summary>
        E_DBM_LCAAV = 6
    }
}
