/*
 * Maps image file extensions to GDI+ ImageFormat values and builds Windows file-dialog filter
 * strings from the same tables. Every method picks its table the same way: a pixel depth of
 * exactly 8 selects the nine-entry 8-bit table, and any other depth selects the 16-bit table,
 * which holds TIFF only. All three methods walk the chosen table in array order, so an entry's
 * position is also its filter's position in the dialog.
 */
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace SelviNex
{
    internal class ImageFileFormats
    {
        /// <summary>
        /// One table row. The extension keeps its leading dot because it is compared with
        /// Path.GetExtension output and spliced into the "*" pattern.
        /// </summary>
        private class ImageFileFormatInfo
        {
            public string            FileExtension;
            public string            FilterDescription;
            public ImageFormat       ImageFormat;

            public ImageFileFormatInfo(string fileExt, string descr, ImageFormat imageFormat)
            {
                FileExtension = fileExt;
                FilterDescription = descr;
                ImageFormat = imageFormat;
            }

            /// <summary>
            /// Returns a description|pattern pair, e.g. ".png" gives "W3C Portable Network Graphics
            /// (*.png)|*.png".
            /// </summary>
            public string GetDialogFilterString()
            {
                return FilterDescription + " (*" + FileExtension + ")|*" + FileExtension;
            }
        }

        static ImageFileFormatInfo[] _formatInfos8Bit = {
            new ImageFileFormatInfo(".bmp" , "Bitmap", ImageFormat.Bmp),
            new ImageFileFormatInfo(".jpg" , "Joint Photographic Experts Group", ImageFormat.Jpeg),
            new ImageFileFormatInfo(".tiff", "Tag Image File Format", ImageFormat.Tiff),
            new ImageFileFormatInfo(".png", "W3C Portable Network Graphics", ImageFormat.Png),
            new ImageFileFormatInfo(".gif"  , "Graphics Interchange Format", ImageFormat.Gif),
            new ImageFileFormatInfo(".wmf"  , "Windows metafile", ImageFormat.Wmf),
            new ImageFileFormatInfo(".emf"  , "Enhanced Windows metafile", ImageFormat.Emf),
            new ImageFileFormatInfo(".ico"  , "Windows icon", ImageFormat.Icon),
            new ImageFileFormatInfo(".exif" , "Exchangeable Image File", ImageFormat.Exif)
        };
        static ImageFileFormatInfo[] _formatInfos16Bit = {
            new ImageFileFormatInfo(".tiff", "Tag Image File Format", ImageFormat.Tiff)
        };

        /// <summary>
        /// A '|' goes only between entries, so the 16-bit table yields the single pair "Tag Image
        /// File Format (*.tiff)|*.tiff" with no trailing separator.
        /// </summary>
        internal static string GetDialogFilterString(uint pixelDepth)
        {
            StringBuilder _filter = new StringBuilder();
            var infos = pixelDepth == 8 ? _formatInfos8Bit : _formatInfos16Bit;
            for (int i = 0; i < infos.Length; ++i)
            {
                if (i > 0)
                {
                    _filter.Append("|");
                }
                _filter.Append(infos[i].GetDialogFilterString());
            }
            return _filter.ToString();
        }

        internal static int GetDialogFilterIndex(uint pixelDepth, ImageFormat imageFormat)
        {
            // Filter indexes are 1-based, as file dialogs expect, so the first entry is the
            // fallback when imageFormat is null or not in the table; e.g. Png at depth 8 gives 4.
            int filterIndex = 1;
            var infos = pixelDepth == 8 ? _formatInfos8Bit : _formatInfos16Bit;
            if (imageFormat != null)
            {
                for (int i = 0; i < infos.Length; ++i)
                {
                    if (infos[i].ImageFormat == imageFormat)
                    {
                        filterIndex = i + 1;
                        break;
                    }
                }
            }
            return filterIndex;
        }

        internal static ImageFormat GetImageFormat(uint pixelDepth, string filename)
        {
            ImageFormat imageFormat = null;
            // GetExtension keeps the dot and the string comparison below is case-sensitive, so
            // "scan.png" matches ".png" but "scan.PNG", "scan.jpeg" or a name without an extension
            // returns null.
            string fileExt = Path.GetExtension(filename);
            var infos = pixelDepth == 8 ? _formatInfos8Bit : _formatInfos16Bit;
            for (int i = 0; i < infos.Length; ++ i)
            {
                if (infos[i].FileExtension == fileExt)
                {
                    imageFormat = infos[i].ImageFormat;
                    break;
                }
            }

            return imageFormat;
        }
    }
}
