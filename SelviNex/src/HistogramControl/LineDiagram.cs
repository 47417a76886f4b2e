/*
 * Draws each visible histogram data row as a connected line, mapping every sample's index and
 * value through the data provider's Translate and then ViewToClient into client pixels. The mouse
 * wheel pans or zooms that provider's view, depending on Shift and Control. The control keeps no
 * view state of its own: origin and zoom live in the provider, which must be assigned before wheel
 * or paint events arrive outside design mode. In design mode a fixed sample line is painted, and
 * with no data rows a red message is painted instead.
 */
using LorbeVia;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace HistogramControl
{
	[DesignTimeVisible(false)]
	internal class LineDiagram : DesignControl
	{
		#region Member Variables

		private IDataProvider m_dataProvider;

		#endregion Fields

		#region construction/destruction

		/// <summary>
		/// AllPaintingInWmPaint, DoubleBuffer and UserPaint together make all drawing happen in
		/// OnPaint into an off-screen buffer, so each repaint appears at once.
		/// </summary>
		public LineDiagram()
		{
			InitializeComponent();

			// To reduce flicker
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
		}

		#endregion construction/destruction

		#region Public Operations

		/// <summary>
		/// The data provider is a interface for the histogram data, e. g. min/max value, number of values, data source etc.
		/// </summary>
		public IDataProvider DataProvider
		{
			get { return m_dataProvider; }
			set { m_dataProvider = value; }
		}

		/// <summary>
		/// The diagram has been scrolled with the mouse wheel.
		/// </summary>
		public void HandleMouseWheel(int delta, KeyModifiers keyModifiers)
		{
			// Only the sign of delta is used, so one wheel event moves or zooms by a fixed step
			// whatever its magnitude.
			if (m_dataProvider.HasDataRows)
			{
				switch (keyModifiers)
				{
					case KeyModifiers.None:
						// Plain wheel scrolls vertically by a twentieth of the visible height,
						// e.g. height 200 and positive delta raise ViewOrigin.Y by 10;
						// Math.Sign(0) is 0, so a zero delta does not move.
						m_dataProvider.ViewOrigin = new PointF(m_dataProvider.ViewOrigin.X, m_dataProvider.ViewOrigin.Y + Math.Sign(delta) * m_dataProvider.ViewSize.Height / 20);
						break;
					case KeyModifiers.Shift:
						m_dataProvider.ViewOrigin = new PointF(m_dataProvider.ViewOrigin.X + Math.Sign(delta) * m_dataProvider.ViewSize.Width / 20, m_dataProvider.ViewOrigin.Y);
						break;
					// Control zooms Y by 1.1 per step; a zero delta takes the else branch and
					// zooms out.
					case KeyModifiers.Control:
						if (delta > 0)
							m_dataProvider.ZoomY *= 1.1f;
						else
							m_dataProvider.ZoomY *= 1 / 1.1f;
						break;
					// Shift and Control together zoom X; any other combination, such as Alt,
					// matches no case and is ignored.
					case KeyModifiers.Shift | KeyModifiers.Control:
						if (delta > 0)
							m_dataProvider.ZoomX *= 1.1f;
						else
							m_dataProvider.ZoomX *= 1 / 1.1f;
						break;
				}
			}
		}
		#endregion

		#region Message Overrides

		protected override void OnPaint(PaintEventArgs pe)
		{
			Graphics g = pe.Graphics;
			// The design-time placeholder is three segments running from the bottom-left to the
			// top-right corner.
			if (IsInDesignMode)
			{
				using (Pen pen = new Pen(Color.Black, 3))
				{
					Point[] points = new Point[4];
					points[0] = new Point(0, ClientRectangle.Height);
					points[1] = new Point(ClientRectangle.Width / 3, ClientRectangle.Height / 3);
					points[2] = new Point(ClientRectangle.Width * 2 / 3, ClientRectangle.Height * 2 / 3);
					points[3] = new Point(ClientRectangle.Width, 0);

					g.DrawLines(pen, points);
				}
			}
			else if (m_dataProvider.HasDataRows)
			{
				// Go through all data rows and paint them
				foreach (HistogramDataRow dataRow in m_dataProvider.DataRows)
				{
					// Hidden rows are skipped; each visible row gets its own 3-pixel pen in the
					// row's line color.
					if (dataRow.Visible)
					{
						using (Pen pen = new Pen(dataRow.LineColor, 3))
						{
							PointF startPoint = new PointF();
							PointF endPoint = new PointF();

							// Paint line for every row
							PointF diagramStart = new PointF(0, (float)dataRow.ValueAt(0));
							// Sample 0 is the start point, and each later index i draws a segment
							// from i-1 to i, so n values give n-1 segments and a row with one
							// value draws none.
							diagramStart = m_dataProvider.Translate(diagramStart);
							startPoint = m_dataProvider.ViewToClient(diagramStart, ClientSize);

							for (uint diagramPos = 1; diagramPos < dataRow.ValueCount; diagramPos++)
							{
								PointF diagramEnd = new PointF(diagramPos, (float)dataRow.ValueAt(diagramPos));
								diagramEnd = m_dataProvider.Translate(diagramEnd);

								endPoint = m_dataProvider.ViewToClient(diagramEnd, ClientSize);

								g.DrawLine(pen, startPoint, endPoint);

								// Add delta to start point
								startPoint = endPoint;
							}
						}
					}
				}
			}
			else
			{
				// Reached when the provider has no data rows.
				Font font = new Font("Helvetica", 15, FontStyle.Regular);
				Brush brush = new SolidBrush(Color.Red);
				g.DrawString("No Histogram support for this mode yet", font, brush, 15, 15);
			}

			// The base call comes after the custom drawing, so Paint event handlers draw on top of
			// it.
			base.OnPaint(pe);
		}
		#endregion Message Overrides

		#region Dispose stuff

		/// <summary>
		/// The designer container is released only on an explicit Dispose, not from the finalizer
		/// path.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		#endregion Dispose stuff

		#region Windows Forms Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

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
