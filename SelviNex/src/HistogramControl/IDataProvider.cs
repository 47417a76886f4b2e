using System.Drawing;

namespace HistogramControl
{
	/// <summary>
	/// Supplies the histogram data, the shown portion of it and the conversions between view and
	/// client coordinates to the line diagram and the axis controls.
	/// </summary>
	internal interface IDataProvider
	{
		bool HasDataRows { get; }
		HistogramDataRow[] DataRows { get; }
		int MaxX { get; }
		int MaxY { get; }

		PointF ViewOrigin { get; set; }
		SizeF ViewSize { get; }
		float ZoomX { get; set; }
		float ZoomY { get; set; }

		PointF ViewToClient(PointF viewPoint, SizeF clientSize);
		PointF ClientToView(PointF clientPoint, SizeF clientSize);
		PointF Translate(PointF viewPoint);

		string GetXAxisLabelText(float value);
		string GetYAxisLabelText(float value);
	}
}
