using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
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
