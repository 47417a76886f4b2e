// Stand-in for the camera SDK: value types passed to and from UniCamera.
using System;
using System.Drawing;

namespace AlliedVisionTech.UniFoundationNet
{
    /// <summary>
    /// A Format-7 mode with its colour code and maximum image size. Virtual modes (binning or
    /// decimation done by the driver) carry decimation factors above 1.
    /// </summary>
    public class FreeMode
    {
        private readonly uint m_mode;
        private readonly enUniColorCode m_colorCode;
        private readonly uint m_width;
        private readonly uint m_height;
        private readonly uint m_hDecimation;
        private readonly uint m_vDecimation;

        public FreeMode(uint mode, enUniColorCode colorCode, uint width, uint height)
            : this(mode, colorCode, width, height, 1, 1)
        {
        }

        internal FreeMode(uint mode, enUniColorCode colorCode, uint width, uint height, uint hDecimation, uint vDecimation)
        {
            m_mode = mode;
            m_colorCode = colorCode;
            m_width = width;
            m_height = height;
            m_hDecimation = hDecimation;
            m_vDecimation = vDecimation;
        }

        public uint Mode { get { return m_mode; } }
        public enUniColorCode ColorCode { get { return m_colorCode; } }
        public uint Width { get { return m_width; } }
        public uint Height { get { return m_height; } }
        public bool IsVirtual { get { return (m_mode & 0x1000000u) != 0; } }
        public uint HorizontalDecimation { get { return m_hDecimation; } }
        public uint VerticalDecimation { get { return m_vDecimation; } }

        public override bool Equals(object obj)
        {
            FreeMode other = obj as FreeMode;
            return other != null && other.m_mode == m_mode && other.m_colorCode == m_colorCode;
        }

        public override int GetHashCode()
        {
            return (int)m_mode ^ ((int)m_colorCode << 24);
        }

        public override string ToString()
        {
            return string.Format("Mode {0}: {1} {2}x{3}", m_mode, m_colorCode, m_width, m_height);
        }
    }

    /// <summary>Area of interest on the sensor, in pixels.</summary>
    public class AOI
    {
        public AOI(Rectangle rect)
        {
            Left = (uint)rect.Left;
            Top = (uint)rect.Top;
            Width = (uint)rect.Width;
            Height = (uint)rect.Height;
        }

        public uint Left { get; set; }
        public uint Top { get; internal set; }
        public uint Width { get; set; }
        public uint Height { get; internal set; }

        internal AOI Clone()
        {
            return new AOI(new Rectangle((int)Left, (int)Top, (int)Width, (int)Height));
        }
    }

    /// <summary>Trigger configuration. Mode 0 = edge, 1 = level, 15 = bulk.</summary>
    public class TriggerCtrlInfo
    {
        public bool Active { get; set; }
        public uint Mode { get; set; }
        public bool Invert { get; set; }

        internal TriggerCtrlInfo Clone()
        {
            return (TriggerCtrlInfo)MemberwiseClone();
        }
    }

    /// <summary>3x3 colour correction matrix, 1000 = 1.0.</summary>
    public class ColorCorrectionMatrix
    {
        private readonly int[,] m_coefficients = new int[3, 3];

        internal ColorCorrectionMatrix()
        {
            for (int i = 0; i < 3; i++)
                m_coefficients[i, i] = 1000;
        }

        public int Minimum { get { return -1000; } }
        public int Maximum { get { return 2000; } }

        public int GetCoefficient(int sourceColor, int destinationColor)
        {
            return m_coefficients[sourceColor, destinationColor];
        }

        public void SetCoefficient(int sourceColor, int destinationColor, int value)
        {
            if (value < Minimum || value > Maximum)
                throw new ArgumentOutOfRangeException("value");
            m_coefficients[sourceColor, destinationColor] = value;
        }

        internal ColorCorrectionMatrix Clone()
        {
            ColorCorrectionMatrix copy = new ColorCorrectionMatrix();
            Array.Copy(m_coefficients, copy.m_coefficients, 9);
            return copy;
        }
    }
}
