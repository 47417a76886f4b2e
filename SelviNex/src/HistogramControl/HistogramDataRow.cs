/*
 * Holds one channel's histogram bins and running statistics. A caller sets ValueCount and
 * PixelCount, calls BeginCalculation to clear the bins, then calls IncrementValue once per sample.
 * It finishes with EndCalculation, which turns the running sum into the mean sample value.
 */
using System;
using System.Drawing;

namespace HistogramControl
{
	public class HistogramDataRow
	{
		#region Member Variables
		private uint[] m_values;
		private uint m_maximumValue;
		private uint m_minimumIndex;
		private uint m_maximumIndex;
		private double m_sum;
		private double m_averageValue;
		private uint m_pixelCount;

		private String m_name;
		private bool m_visible = true;
		private Color m_lineColor = System.Drawing.Color.Black;

		#endregion

		public HistogramDataRow()
		{
		}

		#region Properties
		public String Name
		{
			get
			{
				return m_name;
			}

			set
			{
				m_name = value;
			}
		}

		public bool Visible
		{
			get
			{
				return m_visible;
			}

			set
			{
				m_visible = value;
			}
		}

		/// <summary>
		/// The Number of Values used for the histogram
		/// </summary>
		public uint ValueCount
		{
			get
			{
				if (m_values != null)
					return (uint)m_values.Length;
				return 0;
			}

			// Reallocates only when the size changes; setting the same size keeps the old counts
			// until BeginCalculation clears them.
			set
			{
				if (m_values == null || m_values.Length != value)
					m_values = new uint[value];
			}
		}

		public uint PixelCount
		{
			get
			{
				return m_pixelCount;
			}

			set
			{
				m_pixelCount = value;
			}
		}

		public UInt32 ValueAt(uint ix)
		{
			return m_values[ix];
		}

		public uint MaximumValue
		{
			get
			{
				return m_maximumValue;
			}
		}

		public uint MinimumIndex
		{ 
			get
			{
				return m_minimumIndex;
			}
		}

		public uint MaximumIndex
		{
			get
			{
				return m_maximumIndex;
			}
		}

		public double AverageValue
		{
			get
			{
				return m_averageValue;
			}
		}

		public Color LineColor
		{
			get
			{
				return m_lineColor;
			}
			set
			{
				m_lineColor = value;
			}
		}
		#endregion

		public void BeginCalculation()
		{
			Array.Clear(m_values, 0, m_values.Length);
			m_maximumValue = 0;
			// Starts above any valid index so the first IncrementValue lowers it; with no samples
			// it stays at the bin count and MaximumIndex stays at 0.
			m_minimumIndex = (uint)m_values.Length;
			m_maximumIndex = 0;
			m_sum = 0;
			m_averageValue = 0;
		}

		public void EndCalculation()
		{
			// Mean sample value, e.g. samples 10 and 20 with PixelCount 2 give 30 / 2 = 15; a
			// PixelCount of zero yields NaN or infinity.
			m_averageValue = m_sum / m_pixelCount;
		}

		public void IncrementValue(UInt32 index)
		{
			m_values[index]++;
			// Adds the index itself, which is the sample value, not the bin count.
			m_sum += index;

			if (index < m_minimumIndex)
			{
				m_minimumIndex = index;
			}

			if (index > m_maximumIndex)
			{
				m_maximumIndex = index;
			}

			if (m_values[index] > m_maximumValue)
			{
				m_maximumValue = m_values[index];
			}
		}
	}
}
