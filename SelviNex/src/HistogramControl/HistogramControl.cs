/*
 * Shows one or more histogram data rows as curves in a line diagram with x and y axes, two
 * scrollbars, an optional statistics table and buttons that export the visible rows as text. The
 * control is the IDataProvider for the diagram and both axes, and it owns one view rectangle in
 * data units (m_viewOrigin, m_viewSize) that they all convert through ViewToClient and
 * ClientToView. New data enters through UpdateDataRows, which syncs row visibility with the color
 * check boxes, updates MaxY, refreshes the statistics and refits the view after a format or
 * debayer change. Every change to the view passes through the ViewSize and ViewOrigin setters,
 * which clamp the rectangle to the data range and then move the scrollbars to match. In continuous
 * mode the maximum grows at once when a frame needs it but shrinks only step by step on a timer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace HistogramControl
{
    public partial class HistogramControl : UserControl, IDataProvider
    {
        #region Constants
          
        /// <summary>
        /// Timer interval in milliseconds between the checks that may lower MaxY in continuous
        /// mode.
        /// </summary>
        private const int ContinuousModeDecreaseTime = 250;
        /// <summary>
        /// MaxY is lowered to this fraction of itself when the recent frame maxima average below
        /// that same fraction.
        /// </summary>
        private const float ContinousModeDecreaseFactor = 0.9f;

        private const int StatisticLabelPadding = 3;

        /// <summary>
        /// Fixed size of every statistics cell created at run time, both row titles and value
        /// cells.
        /// </summary>
        private static readonly Size StatistikLabelSize = new Size(60, 21);

        #endregion

        #region Member variables

        /// <summary>
        /// Corner of the visible range in data units; since ViewToClient flips y, origin.Y maps to
        /// the bottom edge of the diagram, not the top.
        /// </summary>
        private PointF m_viewOrigin = PointF.Empty;
        /// <summary>
        /// Extent of the visible range in data units; empty until FitToWindow or a setter assigns
        /// it, and ZoomX/ZoomY throw while its width or height is zero.
        /// </summary>
        private SizeF m_viewSize = SizeF.Empty;
        /// <summary>
        /// Debayer method in effect at the last refit; UpdateDataRows compares it with
        /// m_debayerMethod to decide whether to call FitToWindow again.
        /// </summary>
        private MiviRio.DebayerMethod m_debayerMethod_old = MiviRio.DebayerMethod.E_DBM_LCAAV;
        private HistogramDataRow[] m_dataRows;
        /// <summary>
        /// Diagram client size seen by the previous SizeChanged event; stays empty until the first
        /// event, so that event only records a size and does not rescale the view.
        /// </summary>
        private SizeF m_lastLineDiagramClientSize = SizeF.Empty;
        private AlliedVisionTech.UniTransformNet.UniTransportFormatInfo m_formatInfo;
        /// <summary>
        /// Set by the FormatInfo setter and cleared by UpdateDataRows once it has refit the view
        /// for the new format.
        /// </summary>
        private bool m_formatInfoChanged;
        private MiviRio.DebayerMethod m_debayerMethod;
        /// <summary>
        /// Upper end of the y range; the MaxY getter hides it and returns 0 while there are no data
        /// rows.
        /// </summary>
        private int m_maxYValue;
        /// <summary>
        /// Modifier keys currently held, tracked by ProcessKeyPreview and passed on with wheel
        /// events.
        /// </summary>
        private KeyModifiers m_keyModifiers;
        private bool m_continuousMode;
        private Timer m_continuousModeTimer = new Timer();
        /// <summary>
        /// Sum and count of the frame maxima that did not raise MaxY since the timer last
        /// restarted; the timer averages them.
        /// </summary>
        private float m_continuousModeValueSum;
        private float m_continuousModeValueCount;
        private SaveFileDialog m_saveFileDialog;

        #endregion

        #region construction / destruction

        /// <summary>
        /// Builds the child controls first, because every following line touches them.
        /// </summary>
        public HistogramControl()
        {
            InitializeComponent();

            m_saveFileDialog = new SaveFileDialog();
            // The statistics panel starts hidden and is only shown through the Statistics check
            // box.
            m_statisticPanel.Visible = false;

            // Registers this control as the data provider of the diagram and both axes, so all
            // three share one view rectangle and one set of conversions.
            m_lineDiagram.DataProvider = this;
            m_xAxisControl.DataProvider = this;
            m_yAxisControl.DataProvider = this;

            // The timer stays off until ContinuousMode is turned on; its Tick handler then
            // restarts it after each check.
            m_continuousModeTimer.Enabled = false;
            m_continuousModeTimer.Interval = ContinuousModeDecreaseTime;
            m_continuousModeTimer.Tick += new EventHandler(OnContinuousModeTimer_Tick);
        }

        /// <summary>
        /// Releases used resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are released, and only when called from Dispose rather than
            // from the finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Index of the last bin of the first row: a row with 256 values gives MaxX 255. Without
        /// data it is 0, and every row is assumed to have as many values as the first.
        /// </summary>
        public int MaxX
        {
            get
            {
                if (HasDataRows)
                    return (int)m_dataRows[0].ValueCount - 1;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Returns or sets the maximum Y value
        /// </summary>
        public int MaxY
        {
            get
            {
                if (HasDataRows)
                    return m_maxYValue;
                else
                    return 0;
            }
            // When the maximum changes, the old view is applied again to the new range so that it
            // is clamped to the new y limit.
            private set
            {
                if (m_maxYValue != value)
                {
                    RectangleF oldViewRectangle;
                    if (HasDataRows)
                        oldViewRectangle = new RectangleF(ViewOrigin, ViewSize);
                    else
                        oldViewRectangle = RectangleF.Empty;

                    m_maxYValue = value;

                    // An empty old rectangle means there was no data, so there is no view to keep.
                    if (!oldViewRectangle.IsEmpty)
                    {
                        // reset view parameters
                        m_viewSize = SizeF.Empty;
                        m_viewOrigin = PointF.Empty;

                        // change view parameters
                        this.ViewSize = oldViewRectangle.Size;
                        this.ViewOrigin = oldViewRectangle.Location;
                    }

                    // The y axis may need wider labels for a bigger maximum; its size only grows
                    // here, it never shrinks.
                    Size labelSize = m_yAxisControl.GetPreferredSize(Size.Empty);
                    m_yAxisControl.Size = new Size(Math.Max(m_yAxisControl.Size.Width, labelSize.Width), Math.Max(m_yAxisControl.Size.Height, labelSize.Height));
                }
            }
        }

        /// <summary>
        /// Returns or sets the left upper corner of the shown portion.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public PointF ViewOrigin
        {
            get
            {
                return m_viewOrigin;
            }
            // Clamps the origin into the range from 0 to the data maximum minus the view extent.
            // Example: MaxX 255, view width 100, requested X 200 gives 200 + 100 > 255, so X
            // becomes 155.
            set
            {
                if (m_viewOrigin != value)
                {
                    this.m_viewOrigin = value;
                    if (m_viewOrigin.X < 0)
                        m_viewOrigin.X = 0;
                    if (m_viewOrigin.Y < 0)
                        m_viewOrigin.Y = 0;

                    // Translate returns its argument unchanged, so the scaled maximum equals
                    // (MaxX, MaxY).
                    PointF scaledMaxXY = Translate(new PointF(MaxX, MaxY));
                    if (m_viewOrigin.X + ViewSize.Width > scaledMaxXY.X)
                        m_viewOrigin.X = scaledMaxXY.X - ViewSize.Width;

                    if (m_viewOrigin.Y + ViewSize.Height > scaledMaxXY.Y)
                        m_viewOrigin.Y = scaledMaxXY.Y - ViewSize.Height;

                    OnViewOriginChanged(EventArgs.Empty);
                }
                // Repaints even when the value did not change, so the children redraw after a
                // scroll event that landed on the same position.
                Invalidate(true);
            }
        }

        /// <summary>
        /// Returns or sets the width and height of the shown portion.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public SizeF ViewSize
        {
            get
            {
                return m_viewSize;
            }
            // Shrinks the extent so that origin plus extent stays within the data range. Example:
            // origin X 100, requested width 200, MaxX 255 gives width 155. The current origin is
            // used, so callers that need the full range must reset the origin first, as
            // FitToWindow does.
            set
            {
                if (m_viewSize != value)
                {
                    this.m_viewSize = value;
                    PointF scaledMaxXY = Translate(new PointF(MaxX, MaxY));
                    PointF viewOrigin = this.ViewOrigin;
                    if (viewOrigin.X + m_viewSize.Width > scaledMaxXY.X)
                        m_viewSize.Width = scaledMaxXY.X - ViewOrigin.X;
                    if (viewOrigin.Y + m_viewSize.Height > scaledMaxXY.Y)
                        m_viewSize.Height = scaledMaxXY.Y - ViewOrigin.Y;
                    OnViewSizeChanged(EventArgs.Empty);
                }
                Invalidate(true);
            }
        }

        /// <summary>
        /// Returns or sets the zoom factor in x-direction.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public float ZoomX
        {
            // Zoom is the full data range divided by the visible extent: MaxX 255 with a view
            // width 51 gives zoom 5.
            get
            {
                if (DesignMode)
                    return 1.0f;

                SizeF viewSize = this.ViewSize;
                if (viewSize.Width == 0)
                    throw new InvalidOperationException("Can not get zoom factor without initializing the view.");
                return this.Translate(new PointF(MaxX, MaxY)).X / this.ViewSize.Width;
            }
            // The factor is clamped between 1 and five times the width of the virtual screen. The
            // field is written directly, bypassing the ViewSize setter, and OnViewSizeChanged is
            // raised by hand. Example: MaxX 255 and zoom 2 give a view width of 127.5.
            set
            {
                if (value <= 0.0)
                    throw new ArgumentException("Zoom factor should be greater than zero.");

                Rectangle rc = SystemInformation.VirtualScreen;
                value = Math.Min(rc.Width * 5, value);
                value = Math.Max(1, value);

                PointF scaledMaxXY = Translate(new PointF(MaxX, MaxY));
                this.m_viewSize.Width = scaledMaxXY.X / value;

                // If the narrower or wider view would run past the right end, the origin is pulled
                // back so the view ends exactly at the maximum.
                if (ViewOrigin.X + m_viewSize.Width > MaxX)
                {
                    PointF origin = this.ViewOrigin;
                    origin.X = scaledMaxXY.X - this.m_viewSize.Width;
                    this.ViewOrigin = origin;
                }
                OnViewSizeChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns or sets the zoom factor in y-direction.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public float ZoomY
        {
            get
            {
                if (DesignMode)
                    return 1.0f;

                SizeF viewSize = this.ViewSize;
                if (viewSize.Height == 0)
                    throw new InvalidOperationException("Can not get zoom factor without initializing the view.");
                return this.Translate(new PointF(MaxX, MaxY)).Y / this.ViewSize.Height;
            }
            // Same as ZoomX for the y direction, clamped to five times the height of the virtual
            // screen.
            set
            {
                if (value <= 0.0)
                    throw new ArgumentException("Zoom factor should be greater than zero.");

                Rectangle rc = SystemInformation.VirtualScreen;
                value = Math.Min(rc.Height * 5, value);
                value = Math.Max(1, value);

                PointF scaledMaxXY = Translate(new PointF(MaxX, MaxY));
                this.m_viewSize.Height = scaledMaxXY.Y / value;

                if (ViewOrigin.Y + m_viewSize.Height > scaledMaxXY.Y)
                {
                    PointF origin = this.ViewOrigin;
                    origin.Y = scaledMaxXY.Y - this.m_viewSize.Height;
                    this.ViewOrigin = origin;
                }
                OnViewSizeChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Only the first row is checked; MaxX, FormatData and the handlers that guard on this
        /// property read m_dataRows[0] alone for the value count.
        /// </summary>
        public bool HasDataRows
        {
            get
            {
                return m_dataRows != null && m_dataRows.Length > 0 && m_dataRows[0].ValueCount > 0;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public HistogramDataRow[] DataRows
        {
            get
            {
                return m_dataRows;
            }
        }

        public AlliedVisionTech.UniTransformNet.UniTransportFormatInfo FormatInfo
        {
            get
            {
                return m_formatInfo;
            }
            // Changes are detected with ImageHelper.FormatInfoEqual, so assigning an equal format
            // does not rebuild the check boxes or the statistics rows.
            set
            {
                if (!MiviRio.ImageHelper.FormatInfoEqual(m_formatInfo, value))
                {
                    m_formatInfo = value;
                    // The view is not refit here; the flag makes the next UpdateDataRows call
                    // FitToWindow once it has data for the new format.
                    m_formatInfoChanged = true;
                    ShowColorCheckBoxes();
                    UpdateStatistikPanel();
                }
            }
        }

        public MiviRio.DebayerMethod DebayerMethod
        {
            get
            {
                return m_debayerMethod;
            }
            // Rebuilds the color check boxes and statistics rows because IsColor depends on the
            // debayer method; the refit follows in UpdateDataRows through m_debayerMethod_old.
            set
            {
                if (m_debayerMethod != value)
                {
                    m_debayerMethod = value;
                    ShowColorCheckBoxes();
                    UpdateStatistikPanel();
                }
            }
        }

        public bool ContinuousMode
        {
            get
            {
                return m_continuousMode;
            }
            // Turning the mode on restarts the timer and clears the collected maxima; turning it
            // off stops the timer, leaving MaxY where it was.
            set
            {
                m_continuousMode = value;
                if (m_continuousMode)
                    RestartContinuousModeTimer();
                else
                    m_continuousModeTimer.Enabled = false;

                // Disable save and copy button if continuous mode is enabled
                UpdateControls();
            }
        }

        #endregion

        #region View calculations

        /// <summary>
        /// Shows the whole data range. The fields are cleared first so the setters do not clamp
        /// against the old view, and the origin is set before the size because the size clamp reads
        /// the origin.
        /// </summary>
        public void FitToWindow()
        {
            PointF lowerRightDiagramPoint = Translate(new PointF(MaxX, MaxY));
            m_viewSize = SizeF.Empty;
            m_viewOrigin = PointF.Empty;
            this.ViewOrigin = Translate(new PointF(0, 0));
            this.ViewSize = new SizeF(lowerRightDiagramPoint.X, lowerRightDiagramPoint.Y);
        }

        /// <summary>
        /// Entry point for new histogram data. m_formatInfo is read when there is data, so
        /// FormatInfo has to be assigned before rows are passed in.
        /// </summary>
        public void UpdateDataRows(HistogramDataRow[] dataRows, uint maxYValue)
        {
            m_dataRows = dataRows;
            if (HasDataRows)
            {
                // Update visibility of data rows, because the data row color might changed.
                if (MiviRio.ImageHelper.IsColor(m_formatInfo.ColorCode, m_debayerMethod))
                {
                    // Rows of a color format take their visibility from the check box of their
                    // line color; CheckBoxFromColor throws for any line color other than the four
                    // it maps.
                    foreach (HistogramDataRow dataRow in m_dataRows)
                    {
                        CheckBox checkBox = CheckBoxFromColor(dataRow.LineColor);
                        dataRow.Visible = checkBox.Checked;
                    }
                }

                // Update control maximum according to continuous mode
                if (!m_continuousMode || maxYValue > this.MaxY)
                {
                    this.MaxY = (int)maxYValue;

                    if (m_continuousMode)
                        RestartContinuousModeTimer();
                }
                else
                {
                    m_continuousModeValueSum += maxYValue;
                    m_continuousModeValueCount++;
                }

                UpdateStatisticValues();
            }

            // Runs even when no rows were passed, so a format change also resets the view and the
            // enabled state of the buttons.
            if (m_formatInfoChanged || m_debayerMethod_old != m_debayerMethod)
            {
                m_debayerMethod_old = m_debayerMethod;
                FitToWindow();
                UpdateControls();
                m_formatInfoChanged = false;
            }

            Refresh();
        }

        /// <summary>
        /// Is called when the origin of the shown portion is changed.
        /// </summary>
        /// <param name="e"></param>
        private void OnViewOriginChanged(EventArgs e)
        {
            // The horizontal scrollbar value is the origin X itself. The vertical one is inverted,
            // because its value 0 is the top while the view origin is the bottom: MaxY 1000,
            // height 200 and origin Y 0 give value 800.
            PointF scaledMaxXY = Translate(new PointF(this.MaxX, this.MaxY));
            m_horizScrollBar.Value = (int)this.ViewOrigin.X;

            SizeF viewSize = ViewSize;
            // A view taller than the data range would give a negative value, so the scrollbar is
            // put at 0 instead.
            if (viewSize.Height > scaledMaxXY.Y)
                m_vertScrollBar.Value = 0;
            else
                m_vertScrollBar.Value = (int)(scaledMaxXY.Y - this.ViewOrigin.Y - ViewSize.Height);

            this.Invalidate(true);
        }

        /// <summary>
        /// Is called when the width or height of shown portion is changed.
        /// </summary>
        /// <param name="e"></param>
        private void OnViewSizeChanged(EventArgs e)
        {
            // Order matters: the scrollbar Maximum is set before LargeChange and Value, since a
            // WinForms scrollbar throws when Value is set outside its Minimum to Maximum range.
            SetScrollbarRanges();
            AdjustScrollbars();
            OnViewOriginChanged(e);
            Invalidate(true);
        }

        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            // Under Mono, Refresh() and Invalidate(true) reach only the direct children, so the
            // diagram and the axes inside m_tlpMain are invalidated here.
            m_tlpMain.Invalidate(true);
            base.OnInvalidated(e);
        }

        /// <summary>
        /// Keeps the data units per pixel constant when the diagram is resized, capped at the full
        /// data range. Example: 100 units across 200 pixels, resized to 300 pixels, gives 150
        /// units, limited to MaxX.
        /// </summary>
        private void OnLineDiagram_SizeChanged(object sender, EventArgs e)
        {
            SizeF newClientSize = m_lineDiagram.ClientSize;
            if (!m_lastLineDiagramClientSize.IsEmpty && m_lastLineDiagramClientSize != newClientSize)
            {
                // Calculate how much of the diagram can be displayed without resizing the view.
                PointF lowerRightDiagramPoint = Translate(new PointF(MaxX, MaxY));
                ViewSize = new SizeF(Math.Min(lowerRightDiagramPoint.X, ViewSize.Width * newClientSize.Width / m_lastLineDiagramClientSize.Width),
                    Math.Min(lowerRightDiagramPoint.Y, ViewSize.Height * newClientSize.Height / m_lastLineDiagramClientSize.Height));
            }

            m_lastLineDiagramClientSize = newClientSize;
        }

        /// <summary>
        /// Moves the cursor lines on both axes and shows a tooltip with the bin under the mouse and
        /// the value of each visible row in that bin.
        /// </summary>
        private void OnLineDiagram_MouseMove(object sender, MouseEventArgs e)
        {
            PointF curPos = ClientToView(e.Location, m_lineDiagram.ClientSize);
            m_xAxisControl.ShowCursor(curPos.X);
            m_yAxisControl.ShowCursor(curPos.Y);

            // Positions at or beyond MaxX get no tooltip update.
            if (curPos.X < MaxX)
            {
                // The x position is rounded to the nearest bin: 41.6 reads bin 42.
                uint pos = (uint)Math.Round(curPos.X);

                StringBuilder valueInfo = new StringBuilder();
                valueInfo.AppendLine("X=" + pos);
                foreach (HistogramDataRow dataRow in m_dataRows)
                {
                    if (dataRow.Visible)
                    {
                        PointF point = Translate(new PointF(pos, dataRow.ValueAt(pos)));
                        valueInfo.AppendLine(dataRow.Name + "=" + point.Y);
                    }
                }

                string valueInfoText = valueInfo.ToString();
                // The tooltip is reassigned only when its text changes, so it is not reset on
                // every mouse move within the same bin.
                if (valueInfoText != m_toolTipProvider.GetToolTip(m_lineDiagram))
                    m_toolTipProvider.SetToolTip(m_lineDiagram, valueInfoText);
            }
        }

        private void OnLineDiagram_MouseLeave(object sender, EventArgs e)
        {
            m_xAxisControl.HideCursor();
            m_yAxisControl.HideCursor();
        }

        private void OnHorizScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            PointF origin = this.ViewOrigin;
            // The horizontal scrollbar value maps one to one onto the view origin X.
            origin.X = e.NewValue;
            this.ViewOrigin = origin;
        }

        private void OnVertScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            PointF origin = this.ViewOrigin;
            // Inverts the mapping used in OnViewOriginChanged: MaxY 1000, NewValue 800 and view
            // height 200 give origin Y 0; negative results are clamped to 0.
            origin.Y = Math.Max(0, (int)(MaxY - (e.NewValue + ViewSize.Height)));
            this.ViewOrigin = origin;
        }

        /// <summary>
        /// Finds the first row whose line color matches the sender's color and shows or hides it;
        /// if no row matches, nothing changes. Only the diagram is repainted.
        /// </summary>
        private void OnColor_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            Color color = ColorFromCheckBox(checkBox);

            HistogramDataRow dataRow = null;
            foreach (HistogramDataRow tmp in m_dataRows)
            {
                if (tmp.LineColor == color)
                {
                    dataRow = tmp;
                    break;
                }
            }

            if (dataRow != null)
            {
                dataRow.Visible = checkBox.Checked;
                m_lineDiagram.Invalidate();
            }
        }

        private void OnShowStatistics_CheckedChanged(object sender, EventArgs e)
        {
            // UpdateStatisticValues skips the work while the panel is hidden, so the values are
            // computed again when it is shown.
            m_statisticPanel.Visible = m_cbShowStatistics.Checked;
            UpdateStatisticValues();
            this.PerformLayout();
        }

        #endregion

        #region View conversion

        /// <summary>
        /// Converts the point <paramref name="viewPoint"/> in current view coordinates to client coordinates 
        /// rescaled to a client area of the size <paramref name="clientSize"/>.
        /// </summary>
        /// <param name="viewPoint">The point which should be converted</param>
        /// <param name="clientSize">The client size of the control</param>
        /// <returns>The rescaled point in client coordinates</returns>
        public PointF ViewToClient(PointF viewPoint, SizeF clientSize)
        {
            // Maps data coordinates to pixels: the offset from the view origin is scaled by client
            // size over view size, then y is flipped so values grow upward.
            PointF inViewPort = PointF.Empty;
            PointF inClientPort = PointF.Empty;
            PointF result = PointF.Empty;

            // Calculate viewPoint in current view port
            inViewPort.X = viewPoint.X - ViewOrigin.X;
            inViewPort.Y = viewPoint.Y - ViewOrigin.Y;

            // Calculate viewPoint in client area
            inClientPort.X = (clientSize.Width / ViewSize.Width) * inViewPort.X;
            inClientPort.Y = (clientSize.Height / ViewSize.Height) * inViewPort.Y;

            // Use OpenGL coordinates
            result.X = inClientPort.X;
            // Example: origin (0,0), view 256 by 1000, client 512 by 200, point (128, 500) gives
            // (256, 100) before the flip and y = 200 - 1 - 100 = 99 after it.
            result.Y = clientSize.Height - 1 - inClientPort.Y;
            return result;
        }

        /// <summary>
        /// Converts the point <paramref name="clientPoint"/> from client coordinates to current view coordinates.
        /// </summary>
        /// <param name="clientPoint">The point which should be converted</param>
        /// <param name="clientSize">The client size of the control</param>
        /// <returns>The rescaled point in current view coordinates</returns>
        public PointF ClientToView(PointF clientPoint, SizeF clientSize)
        {
            // Exact inverse of ViewToClient: flip y, divide by the pixels per data unit, then add
            // the origin. Pixel (256, 99) under the same view gives back (128, 500).
            PointF inOpenGLPort = PointF.Empty;
            PointF inClientPort = PointF.Empty;
            PointF result = PointF.Empty;

            // Use OpenGL coordinates
            inOpenGLPort.X = clientPoint.X;
            inOpenGLPort.Y = clientSize.Height - 1 - clientPoint.Y;

            // Calculate client position in client area
            inClientPort.X = inOpenGLPort.X / (clientSize.Width / ViewSize.Width);
            inClientPort.Y = inOpenGLPort.Y / (clientSize.Height / ViewSize.Height);

            // Calculate client position in view port
            result.X = inClientPort.X + ViewOrigin.X;
            result.Y = inClientPort.Y + ViewOrigin.Y;

            return result;
        }

        /// <summary>
        /// Converts the value to a string representation, which is used as x axis value label.
        /// </summary>
        public string GetXAxisLabelText(float value)
        {
            return value.ToString();
        }

        /// <summary>
        /// Converts the value to a string representation, which is used as y axis value label.
        /// </summary>
        public string GetYAxisLabelText(float value)
        {
            // The "N" format adds the current culture's group separators and its default number of
            // decimal digits.
            return value.ToString("N"); // with group delimiter
        }

        /// <summary>
        /// Translate the data point (<paramref name="viewPoint"/>) to a view point.
        /// </summary>
        /// <param name="viewPoint"></param>
        /// <returns></returns>
        public PointF Translate(PointF viewPoint)
        {
            // Identity mapping; every "scaled" maximum computed elsewhere in this control is
            // therefore the raw MaxX and MaxY.
            return viewPoint;
        }

        #endregion

        #region Keyboard and mouse

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            // Wheel messages reach this control rather than the child under the cursor. The child
            // is found by hit testing and receives the tracked modifier keys. The cursor is taken
            // relative to this control, since under Mono e.Location is relative to the child.
            Control wndMousePosition = GetChildAtPointRecursive(PointToClient(Cursor.Position));

            if (wndMousePosition == m_lineDiagram)
                m_lineDiagram.HandleMouseWheel(e.Delta, m_keyModifiers);
            else if (wndMousePosition == m_xAxisControl)
                m_xAxisControl.HandleMouseWheel(e.Delta, m_keyModifiers);
            else if (wndMousePosition == m_yAxisControl)
                m_yAxisControl.HandleMouseWheel(e.Delta, m_keyModifiers);
        }

        /// <summary>
        /// Walks down through Panel-derived containers, which includes TableLayoutPanel and
        /// FlowLayoutPanel, subtracting each container's location so the point stays in that
        /// container's coordinates. It stops at the first control that is not a panel, or at null
        /// when no child is under the point.
        /// </summary>
        private Control GetChildAtPointRecursive(Point point)
        {
            Point pt = point;
            Control ctl = GetChildAtPoint(point);
            while (ctl != null && ctl is Panel)
            {
                pt.X -= ctl.Location.X;
                pt.Y -= ctl.Location.Y;
                ctl = ctl.GetChildAtPoint(pt);
            }
            return ctl;
        }

        /// <summary>
        /// Keeps m_keyModifiers in step with the key messages previewed here: key-down and
        /// syskey-down set the bit for Shift, Control or Alt, key-up and syskey-up clear it.
        /// </summary>
        protected override bool ProcessKeyPreview(ref Message m)
        {
            const int WM_KEYDOWN = 0x0100;
            const int WM_KEYUP = 0x0101;
            const int WM_SYSKEYDOWN = 0x0104;
            const int WM_SYSKEYUP = 0x0105;

            if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN)
            {
                int keyCode = m.WParam.ToInt32();
                switch (keyCode)
                {
                    case 0x10: m_keyModifiers |= KeyModifiers.Shift; break;
                    case 0x11: m_keyModifiers |= KeyModifiers.Control; break;
                    case 0x12: m_keyModifiers |= KeyModifiers.Alt; break;
                }
            }
            else if (m.Msg == WM_KEYUP || m.Msg == WM_SYSKEYUP)
            {
                int keyCode = m.WParam.ToInt32();
                switch (keyCode)
                {
                    case 0x10: m_keyModifiers &= ~KeyModifiers.Shift; break;
                    case 0x11: m_keyModifiers &= ~KeyModifiers.Control; break;
                    case 0x12: m_keyModifiers &= ~KeyModifiers.Alt; break;
                }
            }

            // The messages are only observed; base processing always follows, so the keys still
            // reach their target.
            return base.ProcessKeyPreview(ref m);
        }

        #endregion

        #region Private implementation

        private void SetScrollbarRanges()
        {
            PointF scaledMaxXY = Translate(new PointF(MaxX, MaxY));
            // Maximum is only assigned when it changes, to avoid needless scrollbar updates on
            // every view change.
            if (m_horizScrollBar.Maximum != (int)scaledMaxXY.X)
                m_horizScrollBar.Maximum = (int)scaledMaxXY.X;
            if (m_vertScrollBar.Maximum != (int)scaledMaxXY.Y)
                m_vertScrollBar.Maximum = (int)scaledMaxXY.Y;
        }

        private void AdjustScrollbars()
        {
            // LargeChange equals the visible extent, so the thumb reflects the visible share of
            // the range; SmallChange is a twentieth of it. Example: width 127.5 gives LargeChange
            // 127 and SmallChange 6; both are at least 1.
            m_horizScrollBar.LargeChange = Math.Max(1, (int)ViewSize.Width);
            m_vertScrollBar.LargeChange = Math.Max(1, (int)ViewSize.Height);

            m_horizScrollBar.SmallChange = Math.Max(1, (int)Math.Round(m_horizScrollBar.LargeChange / 20.0));
            m_vertScrollBar.SmallChange = Math.Max(1, (int)Math.Round(m_vertScrollBar.LargeChange / 20.0));
        }

        /// <summary>
        /// The RGB boxes depend on whether the format plus debayer method yields color, while the
        /// alpha box depends only on the format; the label and frame are shown when either kind of
        /// box is.
        /// </summary>
        private void ShowColorCheckBoxes()
        {
            bool isColor = m_formatInfo != null && MiviRio.ImageHelper.IsColor(m_formatInfo.ColorCode, m_debayerMethod);
            bool hasAlpha = m_formatInfo != null && MiviRio.ImageHelper.HasAlpha(m_formatInfo.ColorCode);

            m_chbRed.Visible = isColor;
            m_chbGreen.Visible = isColor;
            m_chbBlue.Visible = isColor;
            m_chbAlpha.Visible = hasAlpha;
            m_lblColors.Visible = isColor || hasAlpha;
            m_panelColors.Visible = isColor || hasAlpha;
        }

        /// <summary>
        /// Rebuilds every statistics row below the header row 0 for the current format: Red, Green
        /// and Blue plus Alpha for color formats, otherwise a single Y row. Visibility is restored
        /// from the check box at the end.
        /// </summary>
        private void UpdateStatistikPanel()
        {
            m_statisticPanel.SuspendLayout();
            m_statisticPanel.Visible = true;

            // Remove controls
            for (int r = 1; r < m_statisticPanel.RowCount; r++)
            {
                for (int c = 0; c < m_statisticPanel.ColumnCount; c++)
                {
                    Control ctrl = m_statisticPanel.GetControlFromPosition(c, r);
                    if (ctrl != null)
                        m_statisticPanel.Controls.Remove(ctrl);
                }
            }

            // Remove rows
            m_statisticPanel.RowCount = 1;
            while (m_statisticPanel.RowStyles.Count > 1)
                m_statisticPanel.RowStyles.RemoveAt(m_statisticPanel.RowStyles.Count - 1);

            // Add new rows
            if (m_formatInfo != null && MiviRio.ImageHelper.IsColor(m_formatInfo.ColorCode, m_debayerMethod))
            {
                AddStatistikPanelRow("Red");
                AddStatistikPanelRow("Green");
                AddStatistikPanelRow("Blue");

                if (MiviRio.ImageHelper.HasAlpha(m_formatInfo.ColorCode))
                {
                    AddStatistikPanelRow("Alpha");
                }
            }
            else
            {
                AddStatistikPanelRow("Y");
            }

            m_statisticPanel.Visible = m_cbShowStatistics.Checked;
            m_statisticPanel.ResumeLayout(false);
            m_statisticPanel.PerformLayout();
        }

        /// <summary>
        /// Appends a row with a title cell and four empty value cells for minimum, average, maximum
        /// and standard deviation. The title has to equal the Name of a data row, because
        /// UpdateStatisticValues finds rows by that text.
        /// </summary>
        private void AddStatistikPanelRow(string colorName)
        {
            m_statisticPanel.RowCount++;
            // RowStyles.Add returns the index of the new style, which is the new row index only
            // while the style count equals RowCount.
            int rowIndex = m_statisticPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            Label lbl;

            // Create label for row title
            lbl = new Label();
            lbl = new Label();
            lbl.Anchor = AnchorStyles.None;
            lbl.Margin = new System.Windows.Forms.Padding(3);
            lbl.Size = StatistikLabelSize;
            lbl.Text = colorName;
            lbl.TextAlign = ContentAlignment.MiddleLeft;
            m_statisticPanel.Controls.Add(lbl, 0, rowIndex);

            // Label for minimum value
            lbl = CreateStatistikValueLabel();
            m_statisticPanel.Controls.Add(lbl, 1, rowIndex);

            // Label for average value
            lbl = CreateStatistikValueLabel();
            m_statisticPanel.Controls.Add(lbl, 2, rowIndex);

            // Label for maximum value
            lbl = CreateStatistikValueLabel();
            m_statisticPanel.Controls.Add(lbl, 3, rowIndex);

            // Label for standard deviation
            lbl = CreateStatistikValueLabel();
            m_statisticPanel.Controls.Add(lbl, 4, rowIndex);
        }

        /// <summary>
        /// Value cells start empty and are filled by UpdateStatisticValues.
        /// </summary>
        private  Label CreateStatistikValueLabel()
        {
            Label lbl = new Label();
            lbl.Anchor = AnchorStyles.None;
            lbl.BorderStyle = BorderStyle.Fixed3D;
            lbl.Margin = new System.Windows.Forms.Padding(3);
            lbl.Size = StatistikLabelSize;
            lbl.Text = "";
            lbl.TextAlign = ContentAlignment.MiddleRight;
            return lbl;
        }

        /// <summary>
        /// Fills the value cells of each row whose title matches a data row name; rows without a
        /// matching title keep their old text.
        /// </summary>
        private void UpdateStatisticValues()
        {
            if (m_statisticPanel.Visible && HasDataRows)
            {
                foreach (HistogramDataRow dataRow in m_dataRows)
                {
                    // Detect standard deviation
                    double stdDev = 0;
                    // Histogram-weighted standard deviation over the bins from MinimumIndex to
                    // MaximumIndex, divided by PixelCount. Example: 2 pixels in bin 10, 2 in bin
                    // 12, average 11, PixelCount 4 gives sqrt((2 + 2) / 4) = 1.
                    for (uint i = dataRow.MinimumIndex; i <= dataRow.MaximumIndex; i++)
                    {
                        double diff = (dataRow.AverageValue - i);
                        stdDev += Math.Pow(diff, 2.0) * dataRow.ValueAt(i);
                    }
                    stdDev = Math.Sqrt((stdDev) / dataRow.PixelCount);
                    

                    // Find row in statistic panel by color name
                    for (int r = 1; r < m_statisticPanel.RowCount; r++)
                    {
                        Control colorStatisticLabel = m_statisticPanel.GetControlFromPosition(0, r);
                        if (colorStatisticLabel.Text == dataRow.Name)
                        {
                            // Update value controls in panel
                            Control label;
                            label = m_statisticPanel.GetControlFromPosition(1, r);
                            // Minimum and maximum are shown as bin indices, the average and the
                            // deviation with two decimals.
                            label.Text = string.Format("{0}", dataRow.MinimumIndex);

                            label = m_statisticPanel.GetControlFromPosition(2, r);
                            label.Text = dataRow.AverageValue.ToString("F2");

                            label = m_statisticPanel.GetControlFromPosition(3, r);
                            label.Text = string.Format("{0}", dataRow.MaximumIndex);

                            label = m_statisticPanel.GetControlFromPosition(4, r);
                            label.Text = stdDev.ToString("F2");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a table of the visible rows: an optional header line "Index" plus row names, then
        /// one record per bin with its index and the values of the visible rows. Example with tab
        /// and CRLF: "Index\tRed\tGreen\r\n0\t5\t3\r\n1\t...".
        /// </summary>
        private string FormatData(bool printHeader, string fieldSeparator, string recordSeparator)
        {
            StringBuilder strData = new StringBuilder();

            if (printHeader)
            {
                strData.Append("Index");
                for (int i = 0; i < m_dataRows.Length; i++)
                {
                    if (!m_dataRows[i].Visible)
                        continue;
                    strData.Append(fieldSeparator);
                    strData.Append(m_dataRows[i].Name);
                }
            }

            // All rows are read up to the first row's value count; callers check HasDataRows first
            // so that m_dataRows[0] exists.
            for (uint i = 0; i < m_dataRows[0].ValueCount; i++)
            {
                // The record separator goes before a record only when text already precedes it, so
                // there is none at the start without a header and none at the end.
                if (strData.Length > 0)
                    strData.Append(recordSeparator);
                strData.Append(i);

                foreach (HistogramDataRow dataRow in m_dataRows)
                {
                    if (dataRow.Visible)
                    {
                        uint value = dataRow.ValueAt(i);
                        strData.Append(fieldSeparator);
                        strData.Append(value);
                    }
                }
            }

            return strData.ToString();
        }

        private void OnSave_Click(object sender, EventArgs e)
        {
            if (HasDataRows)
            {
                if (m_saveFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // The separators and the file name come from the dialog after it returns OK,
                    // and the header line is always written.
                    string strData = FormatData(true, m_saveFileDialog.FieldSeparator, m_saveFileDialog.RecordSeparator);
                    try
                    {
                        // Only an IOException is caught and shown in a message box; other
                        // exception types raised by the write are not handled here.
                        System.IO.File.WriteAllText(m_saveFileDialog.FileDlgFileName, strData);
                    }
                    catch (System.IO.IOException ex)
                    {
                        MessageBox.Show("Unable to save histogram data!\nReason: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        private void OnCopy_Click(object sender, EventArgs e)
        {
            if (HasDataRows)
            {
                // Tab and CRLF separators let the copied text paste into a spreadsheet as cells.
                string strData = FormatData(true, "\t", "\r\n");
                Clipboard.SetText(strData);
            }
        }

        /// <summary>
        /// Lowers MaxY by 10% when the frame maxima collected since the last restart average below
        /// 90% of it. Example: MaxY 1000 and average 850 &lt; 900 give MaxY 900. With no maxima
        /// collected nothing changes.
        /// </summary>
        private void OnContinuousModeTimer_Tick(Object sender, EventArgs e)
        {
            // Check if average value is lower than 90% of the maximum
            if (m_continuousModeValueCount > 0)
            {
                float averageValue = m_continuousModeValueSum / m_continuousModeValueCount;
                if (averageValue < (this.MaxY * ContinousModeDecreaseFactor))
                {
                    this.MaxY = (int)(this.MaxY * ContinousModeDecreaseFactor);
                }
            }

            // Restarting also clears the sum and count, so each tick averages only the frames of
            // its own interval.
            RestartContinuousModeTimer();
        }

        private void RestartContinuousModeTimer()
        {
            // Switching the timer off and on starts a full interval from now, so a raised maximum
            // is not checked sooner than one interval later.
            m_continuousModeTimer.Enabled = false;
            m_continuousModeTimer.Enabled = true;
            m_continuousModeValueSum = 0;
            m_continuousModeValueCount = 0;
        }

        /// <summary>
        /// Inverse of CheckBoxFromColor; the colors must match the LineColor values of the data
        /// rows, with alpha mapped to LightGray. Any other check box throws.
        /// </summary>
        private Color ColorFromCheckBox(CheckBox checkBox)
        {
            if (checkBox == m_chbRed)
                return Color.Red;
            else if (checkBox == m_chbGreen)
                return Color.Green;
            else if (checkBox == m_chbBlue)
                return Color.Blue;
            else if (checkBox == m_chbAlpha)
                return Color.LightGray;

            throw new InvalidOperationException("Can not get color from check box " + checkBox + ".");
        }

        /// <summary>
        /// Throws for any color outside Red, Green, Blue and LightGray, which UpdateDataRows relies
        /// on for every row of a color format.
        /// </summary>
        private CheckBox CheckBoxFromColor(Color color)
        {
            if (color == Color.Red)
                return m_chbRed;
            else if (color == Color.Green)
                return m_chbGreen;
            else if (color == Color.Blue)
                return m_chbBlue;
            else if (color == Color.LightGray)
                return m_chbAlpha;

            throw new InvalidOperationException("Can not get check box from color " + color + ".");
        }

        /// <summary>
        /// Without data the color, statistics, save and copy controls are disabled; save and copy
        /// also stay disabled while continuous mode is on.
        /// </summary>
        private void UpdateControls()
        {
            m_panelColors.Enabled = HasDataRows;
            m_panelStatisticOptions.Enabled = HasDataRows;

            m_btnSave.Enabled = HasDataRows && !m_continuousMode;
            m_btnCopy.Enabled = m_btnSave.Enabled;
        }

        #endregion
    }
}
