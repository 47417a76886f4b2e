using System;
using System.Windows.Forms;
using System.Drawing;
using LorbeVia;

namespace HistogramControl
{
	/// <summary>
	/// Base for one axis of the histogram. Subclasses say which zoom, client size and view size
	/// apply, and the base handles wheel zoom, drag zoom, double-click fit and the cursor line.
	/// </summary>
	internal abstract class AxisControl : DesignControl
	{
		#region Constants

		protected const int SmallMarkerLength = 10;
		protected const int LargeMarkerLength = 15;
		protected const int LabelPosition = 20;

		#endregion

		#region Member Variables

		protected IDataProvider m_dataProvider;

		protected PointF m_mouseDownViewPos;
		protected float m_mouseDownZoomX;
		protected float m_mouseDownZoomY;

		/// <summary>
		/// float.MaxValue means the cursor is hidden. Painting draws the line only when this value
		/// lies inside the visible view range.
		/// </summary>
		protected float m_cursorViewPos = float.MaxValue;

		#endregion

		#region Methods

		public AxisControl()
		{
		}

		/// <summary>
		/// The data provider is a interface for the histogram data, e. g. min/max value, number of values, data source etc.
		/// </summary>
		public IDataProvider DataProvider
		{
			get { return m_dataProvider; }
			set { m_dataProvider = value; }
		}

		/// <summary>
		/// Handles the mouse wheel on x or y axis.
		/// </summary>
		public void HandleMouseWheel(int delta, KeyModifiers keyModifiers)
		{
			// Requires DataProvider to be set. Each wheel step multiplies the zoom by 1.5 or
			// divides it by 1.5, and a delta of 0 changes nothing.
			if (DataProvider.HasDataRows)
			{
				if (delta > 0)
					Zoom *= 1.5f;
				else
				if (delta < 0)
					Zoom *= 1 / 1.5f;
			}
		}

		/// <summary>
		/// Shows the cursor line at the specified client position.
		/// </summary>
		/// <param name="cursorViewPos">Client position of the cursor</param>
		public void ShowCursor(float cursorViewPos)
		{
			m_cursorViewPos = cursorViewPos;
			Invalidate();
		}

		/// <summary>
		/// Don't show cursor line anymore
		/// </summary>
		public void HideCursor()
		{
			m_cursorViewPos = float.MaxValue;
			Invalidate();
		}

		#endregion Public Operations


		#region implementation

		/// <summary>
		/// Calculates the following parameter for the axes markers:
		/// smallMarkerCount - How many markers should be displayed?
		/// smallMarkerValueIncrement - Distance between two small markers.
		/// largeMarkerValueIncrement - Distance between two large markers.
		/// </summary>
		protected void GetMarkerParameter(
			out int smallMarkerCount, out int smallMarkerValueIncrement, out int largeMarkerValueIncrement)
		{
			// Worked example: client 400 px gives 20 markers. A view of 1000 values gives 1000 /
			// 20 + 1 = 51, which becomes 50, with large markers every 250 and 1000 / 50 + 3 = 23
			// markers. The + 1 keeps the increment at least 1, so Log10 is never taken of 0.
			int clientSize = GetClientSize();

			// make as many markers as there are rows of  the LabelPosition constant in Client (screen) space
			smallMarkerCount = Math.Max(1, (int)Math.Round(clientSize / (double)LabelPosition));

			// calculate the number of values between one small and one large marker
			smallMarkerValueIncrement = (int)(GetViewSize() / smallMarkerCount) + 1;

			// round the increment to the next power of 10
			int log10 = (int)Math.Log10(smallMarkerValueIncrement);
			// log10 now holds the power of ten at or below the increment. For 51 it is 10, and 51
			// / 10 = 5 gives 50. For 23 the quotient is 2, which gives 10.
			log10 = (int)Math.Pow(10, log10);
			// If it is 3 or greater...
			if (smallMarkerValueIncrement / log10 >= 3)
				// ...set the increment to the next power of 10 times 5
				smallMarkerValueIncrement = log10 * 5;
			else
				// ...else set it the next power of 10
				smallMarkerValueIncrement = log10;

			// calculate the number of values between one large and one small marker
			largeMarkerValueIncrement = smallMarkerValueIncrement * 5;

			// calculate a new smallMarkerCount
			smallMarkerCount = (int)(GetViewSize() / smallMarkerValueIncrement) + 3;

			// If zoom level is too high and there is not enough space to place all the markers and labels, then...
			if (smallMarkerValueIncrement == 1 && GetViewSize() < 5)
				// ...make all markers large ones
				largeMarkerValueIncrement = 1;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			// Capture is taken only when there is data, so OnMouseMove zooms only while the button
			// is held after such a press.
			if (DataProvider.HasDataRows)
			{
				// Store the position in the viewing area where the mouse button has been pressed down,
				// that means the point where we start to zoom
				m_mouseDownViewPos = m_dataProvider.ClientToView(e.Location, ClientSize);
				// Store values for zoom factors.
				m_mouseDownZoomX = m_dataProvider.ZoomX;
				m_mouseDownZoomY = m_dataProvider.ZoomY;

				// To get mouse moves of the control in every case enable the capturing
				Capture = true;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			if (DataProvider.HasDataRows)
			{
				// We have to zoom #
				if (Capture)
				{
					// Calculate new zoom factor by vertical distance between mouse down point and actual mouse position.
					// We use the mouse position, because Y axis has a different scale then steps by mouse wheel.
					PointF mouseViewPos = m_dataProvider.ClientToView(e.Location, ClientSize);
					float zoomFactor = GetZoomFactor(mouseViewPos);

					// To zoom, take a zoom data field and multiply it with the factor.
					// The update method will be called automatically to show the new size.
					Zoom *= zoomFactor;
				}
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			if (DataProvider.HasDataRows)
				Capture = false;
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);

			// A double click undoes any zoom by fitting the data to the window.
			if (DataProvider.HasDataRows)
				FitToWindow();
		}

		/// <summary>
		/// Gets or sets the zoom factor for X or Y axis.
		/// </summary>
		protected abstract float Zoom { get; set; }

		/// <summary>
		/// Returns when Y, the with when X axis.
		/// </summary>
		/// <returns></returns>
		protected abstract int GetClientSize();

		/// <summary>
		/// Returns the height of the viewable data in rows or the width if it is the X axis.
		/// </summary>
		protected abstract float GetViewSize();

		/// <summary>
		/// Calculate the zoom factor for e. g. Y axis based on distance between mouse down (when capture will start) and actual mouse position during capture.
		/// </summary>
		protected abstract float GetZoomFactor(PointF mouseViewPos);

		/// <summary>
		/// Resets the zoom so the histogram data will fit to the client area.
		/// </summary>
		protected abstract void FitToWindow();

		#endregion implementation
	}
}
