using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace LorbeVia
{
    /// <summary>
    /// A PictureBox that scales its image either pixel by pixel or smoothed, see
    /// <see cref="LorbeVia.DrawMode"/>.
    /// </summary>
    public class PictureBoxEx : PictureBox
    {
        private DrawMode m_drawMode = DrawMode.Direct;
        private Image m_image;
        private Bitmap m_image32;

        /// <summary>
        /// The image shown. Mono's PictureBox paints nothing for a 24 bpp image as wide as the box
        /// or wider, so under Mono such an image is shown through a 32 bpp copy, drawn anew on
        /// every set.
        /// </summary>
        public new Image Image
        {
            get { return m_image; }
            set
            {
                m_image = value;
                if (value != null && value.PixelFormat == PixelFormat.Format24bppRgb && Type.GetType("Mono.Runtime") != null)
                {
                    if (m_image32 == null || m_image32.Size != value.Size)
                    {
                        if (m_image32 != null)
                            m_image32.Dispose();
                        m_image32 = new Bitmap(value.Width, value.Height, PixelFormat.Format32bppRgb);
                    }
                    using (Graphics graphics = Graphics.FromImage(m_image32))
                        graphics.DrawImage(value, 0, 0, value.Width, value.Height);
                    value = m_image32;
                }
                base.Image = value;
            }
        }

        [Category("Appearance")]
        [DefaultValue(DrawMode.Direct)]
        public DrawMode DrawMode
        {
            get { return m_drawMode; }
            set
            {
                if (m_drawMode != value)
                {
                    m_drawMode = value;
                    Invalidate();
                }
            }
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            if (m_drawMode == DrawMode.Smooth)
            {
                pe.Graphics.InterpolationMode = InterpolationMode.Bilinear;
                pe.Graphics.PixelOffsetMode   = PixelOffsetMode.HighQuality;
            }
            else
            {
                pe.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                pe.Graphics.PixelOffsetMode   = PixelOffsetMode.Half;
            }
            base.OnPaint(pe);
        }
    }
}
