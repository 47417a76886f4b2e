using LorbeVia;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace HistogramControl
{
	/// <summary>
	/// Vertical axis: markers on the right edge, labels to their left, and an optional dotted
	/// cursor line.
	/// </summary>
	[DesignTimeVisible(false)]
	internal class YAxisControl : AxisControl
	{
		private System.ComponentModel.IContainer components;

		#region HistogramControl.AxisControl implementation

		/// <summary>
		/// Gets or sets the zoom factor for X or Y axis.
		/// </summary>
		protected override float Zoom
		{
			get { return m_dataProvider.ZoomY; }
			set { m_dataProvider.ZoomY = value; ; }
		}

		/// <summary>
		/// Returns when Y, the with when X axis.
		/// </summary>
		/// <returns></returns>
		protected override int GetClientSize()
		{
			return ClientSize.Height;
		}

		/// <summary>
		/// Returns the height of the viewable data in rows or the width if it is the X axis.
		/// </summary>
		protected override float GetViewSize()
		{
			return m_dataProvider.ViewSize.Height;
		}

		/// <summary>
		/// Calculate the zoom factor for e. g. Y axis based on distance between mouse down (when capture will start) and actual mouse position during capture.
		/// </summary>
		protected override float GetZoomFactor(PointF mouseViewPos)
		{
			// Zoom factor is the ratio of the current view Y to the view Y at mouse down. Example:
			// 150 / 100 = 1.5. A current Y of 0 or below yields 1, so the zoom never becomes zero
			// or negative.
			return (mouseViewPos.Y > 0) ? mouseViewPos.Y / m_mouseDownViewPos.Y : 1;
		}

		protected override void FitToWindow()
		{
			m_dataProvider.ZoomY = 1;
		}
		#endregion HistogramControl.AxisControl implementation

		#region construction/destruction

		public YAxisControl()
		{
			InitializeComponent();

			// To reduce flicker
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			Size preferredSize = base.GetPreferredSize(proposedSize);

			Graphics graphics;
			try
			{
				// If no Graphics can be created here, a zero size is reported instead of measuring
				// the label.
				graphics = CreateGraphics();
			}
			catch (Exception)
			{
				preferredSize.Height = 0;
				preferredSize.Width = 0;
				return preferredSize;
			}
			using (graphics)
			{
				string longestYLabelText;
				// Preferred width leaves room for LabelPosition plus the widest label. The
				// designer and a missing provider use a sample text.
				if (IsInDesignMode || m_dataProvider == null)
				{
					// Simulate a label
					longestYLabelText = "100";
				}
				else
				{
					// Find the longest label
					PointF biggestValuesClientPos = m_dataProvider.Translate(new PointF(0, (float)m_dataProvider.MaxY));
					longestYLabelText = m_dataProvider.GetYAxisLabelText(biggestValuesClientPos.Y);
				}
				SizeF labelSizeF = graphics.MeasureString(longestYLabelText, Font);
				preferredSize.Width = Math.Max(preferredSize.Width, LabelPosition + (int)labelSizeF.Width);
			}
			return preferredSize;
		}
		#endregion construction/destruction

		#region Overrides

		protected override void OnPaint(PaintEventArgs pe)
		{
			Graphics g = pe.Graphics;
			if (IsInDesignMode)
			{
				using (Pen pen = new Pen(Color.Black, 1))
				{
					using (Brush blackBrush = new SolidBrush(Color.Black))
					{
						// Designer preview: a marker every 20 px, and a large marker with a label
						// every 100 px reading i / 10 (0, 10, 20 and so on). Labels are clamped
						// inside the client area.
						for (int i = 0; i < ClientSize.Height; i += LabelPosition)
						{
							if (i % 100 == 0)
								g.DrawLine(pen, ClientSize.Width, ClientSize.Height - 1 - i, ClientSize.Width - LargeMarkerLength, ClientSize.Height - 1 - i);
							else
								g.DrawLine(pen, ClientSize.Width, ClientSize.Height - 1 - i, ClientSize.Width - SmallMarkerLength, ClientSize.Height - 1 - i);
							if (i % 100 == 0)
							{
								int val = i / 10;
								string txt = val.ToString();
								SizeF sizef = g.MeasureString(txt, Font);
								PointF point = new PointF(ClientSize.Width - LargeMarkerLength - 2 - sizef.Width, ClientSize.Height - 1 - (i + sizef.Height / 2));
								if (point.Y < 0)
									point.Y = 0;
								if (point.Y > ClientSize.Height - sizef.Height)
									point.Y = ClientSize.Height - sizef.Height;
								g.DrawString(txt, Font, blackBrush, point);
							}
						}
					}
				}
			}
			else if (DataProvider != null && DataProvider.HasDataRows && GetViewSize() > 0)
			{
				int smallMarkerCount;
				int smallMarkerValueIncrement;
				int largeMarkerValueIncrement;
				// Calculate the factors to place markers and labels
				GetMarkerParameter(out smallMarkerCount, out smallMarkerValueIncrement, out largeMarkerValueIncrement);

				PointF viewOrigin = m_dataProvider.ViewOrigin;

				// The number of the first small marker should be a multiple of LabelPosition
				int smallMarkerValue = ((int)viewOrigin.Y / smallMarkerValueIncrement) * smallMarkerValueIncrement;

				using (Pen pen = new Pen(Color.Black, 1))
				{
					using (Brush blackBrush = new SolidBrush(Color.Black))
					{
						for (int i = smallMarkerValue; i < (smallMarkerValue + (smallMarkerCount * smallMarkerValueIncrement)); i += smallMarkerValueIncrement)
						{
							PointF clientPoint = m_dataProvider.ViewToClient(new PointF(0, i), ClientSize);

							// Every value that is a multiple of the large increment gets a long
							// marker and a label. When the large increment is 1, every marker
							// does.
							if ((i % largeMarkerValueIncrement) != 0)
								DrawMarker(g, pen, clientPoint, SmallMarkerLength);
							else
							{
								DrawMarker(g, pen, clientPoint, LargeMarkerLength);

								string valueText = m_dataProvider.GetYAxisLabelText(i);
								DrawLabel(g, blackBrush, valueText, clientPoint);
							}
						}

						PointF start = m_dataProvider.ViewOrigin;
						// The cursor is drawn only for start <= pos < start + height. The hidden
						// value float.MaxValue fails the upper test.
						if (start.Y <= m_cursorViewPos && m_cursorViewPos < m_dataProvider.ViewOrigin.Y + m_dataProvider.ViewSize.Height)
						{
							PointF cursor = m_dataProvider.ViewToClient(new PointF(0, m_cursorViewPos), ClientSize);
							// Dash style is set only after all markers are drawn, because the same
							// pen drew them solid.
							pen.DashStyle = DashStyle.Dot;
							g.DrawLine(pen, 0, cursor.Y, ClientSize.Width, cursor.Y);
						}
					}
				}
			}

			base.OnPaint(pe);
		}

		/// <summary>
		/// Draws the marker line
		/// </summary>
		/// <param name="g">Graphics object to draw into.</param>
		/// <param name="pen">Pen to draw the marker line.</param>
		/// <param name="clientPoint">The client coordinates of the marker.</param>
		/// <param name="lineLength">Length of the marker line this method will draw.</param>
		private void DrawMarker(Graphics g, Pen pen, PointF clientPoint, int lineLength)
		{
			g.DrawLine(pen, ClientSize.Width - lineLength, clientPoint.Y, ClientSize.Width, clientPoint.Y);
		}

		/// <summary>
		/// Draws a label near the small marker
		/// </summary>
		/// <param name="g">Graphics object to draw into.</param>
		/// <param name="brush">Brush to draw the text.</param>
		/// <param name="text">Text to draw.</param>
		/// <param name="clientPoint">The client coordinates of the small marker.</param>
		private void DrawLabel(Graphics g, Brush brush, string text, PointF clientPoint)
		{
			SizeF textSize = g.MeasureString(text, Font);
			// Label sits LabelPosition px left of the right edge, vertically centred on its
			// marker.
			PointF textOrigin = new PointF(ClientSize.Width - LabelPosition - textSize.Width, clientPoint.Y - textSize.Height / 2);
			bool drawLabel;
			// A label partly outside the top or bottom is pushed fully inside, and one entirely
			// outside is skipped. Example: height 12 at y -5 is still 7 px visible, so it is drawn
			// at y 0.
			if (textOrigin.Y < 0)
			{
				drawLabel = (textOrigin.Y + textSize.Height > 0);
				textOrigin.Y = 0;
			}
			else
			if (textOrigin.Y + textSize.Height > ClientSize.Height)
			{
				drawLabel = (textOrigin.Y < ClientSize.Height);
				textOrigin.Y = ClientRectangle.Height - textSize.Height;
			}
			else
				drawLabel = true;
			if (drawLabel)
				g.DrawString(text, Font, brush, textOrigin);
		}
		#endregion

		#region Dispose stuff

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		#endregion

		#region Windows Forms Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion
	}
}
