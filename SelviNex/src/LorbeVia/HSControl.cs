/*
 * Shows a hue wheel and a saturation slider with number boxes, and keeps the two views of each
 * value in step. Mouse drags on the wheel are measured as angles about Center and clamped to the
 * hue range by GetHueDelta. The drag is shown as a preview rotation through m_hueDelta and
 * committed to HueValue on mouse-up. Saturation edits from the track bar or its number box go
 * through SaturationValue, which updates the other control, rebuilds the wheel colours with
 * RecalcWheelPoints and raises SaturationValueChanged. The on/off check box enables or greys out
 * the other children and switches OnPaint between the coloured wheel and a flat grey one; layout
 * and wheel geometry are recomputed on each resize.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace LorbeVia
{
    /// <summary>
    /// A control which provides a color wheel and a saturation control.
    /// </summary>
    public class HSControl: UserControl
    {
        /// <summary>
        /// The saturation minimum. Lower values are not allowed.
        /// </summary>
        public const int  SaturationMinimum = 0;

        /// <summary>
        /// The saturation maximum. Higher values are not allowed.
        /// </summary>
        public const int  SaturationMaximum = 200;

        /// <summary>
        /// Margin between controls.
        /// </summary>
        private const int InnerMargin = 10;

        /// <summary>
        /// Represents the method that handles the <see cref="HueValueChanging"/> event.
        /// </summary>
        /// <param name="sender">The <see cref="HSControl"/> sending the event.</param>
        /// <param name="e">Information about the event.</param>
        public delegate void HueValueChangingEventHandler(object sender, HueValueChangingEventArgs e);

        /// <summary>
        /// Occurs when the hue value is changing while dragging over the color wheel.
        /// </summary>
        public event HueValueChangingEventHandler HueValueChanging;
        /// <summary>
        /// Occurs when the OnOff value changed.
        /// </summary>
        public event EventHandler OnOffChanged;
        /// <summary>
        /// Occurs when the hue value changed.
        /// </summary>
        public event EventHandler HueValueChanged;
        /// <summary>
        /// Occurs when the saturation value changed.
        /// </summary>
        public event EventHandler SaturationValueChanged;

        /// <summary>
        /// Points on a circle just inside the outer ring, one per degree counter-clockwise from the
        /// right-hand 0° direction; RecalcWheelPoints fills it and OnPaint uses it as the gradient
        /// path.
        /// </summary>
        private List<PointF> m_path           = new List<PointF>();
        /// <summary>
        /// Full-saturation colour for each entry of m_path, indexed the same way, painted as
        /// one-degree slices of the outer ring.
        /// </summary>
        private List<Color>  m_outerRingColors= new List<Color>();
        /// <summary>
        /// Colours at the current saturation for each entry of m_path, used as the surround colours
        /// of the inner gradient; the count must match m_path.
        /// </summary>
        private List<Color>  m_innerRingColors= new List<Color>();
        /// <summary>
        /// Also sets how far m_path sits inside the wheel edge, since RecalcWheelPoints uses Radius
        /// minus this width.
        /// </summary>
        private int          m_outerRingWidth = 20;
        /// <summary>
        /// The constructor applies these defaults to the number box range, and the HueMinimum and
        /// HueMaximum setters keep it in step.
        /// </summary>
        private float        m_hueMinimum     = -60.0f;
        /// <summary>
        /// Upper end of the allowed hue; HueValue must stay within m_hueMinimum..m_hueMaximum.
        /// </summary>
        private float        m_hueMaximum     = 60.0f;
        /// <summary>
        /// In percent, where 100 means unchanged saturation; RecalcWheelPoints divides it by 100.
        /// </summary>
        private int          m_saturationValue= 100;
        /// <summary>
        /// Screen angle in degrees where the current drag began; float.MaxValue marks that no drag
        /// is in progress, and mouse-up sets it back to that.
        /// </summary>
        private float        m_mouseStartAngle= float.MaxValue;

        /// <summary>
        /// By setting this flag to true, the control prevents its hue NumericUpDown change events from triggering a HueValueChanged event. 
        /// </summary>
        protected bool      m_internalHueChange = false;
        /// <summary>
        /// Holds the track bar or number box whose ValueChanged is currently writing
        /// SaturationValue, or null; the setter skips writing back to it, and the other control's
        /// handler ignores the echo while it is set.
        /// </summary>
        private object      m_saturationChanger = null;

        /// <summary>
        /// Committed hue in degrees, also the rotation angle of the inner wheel.
        /// </summary>
        private float  m_hueValue = 0.0f;
        /// <summary>
        /// Uncommitted drag offset added to m_hueValue for painting and preview; zero outside a
        /// drag.
        /// </summary>
        private float  m_hueDelta = 0.0f;

        /// <summary>
        /// Container for designer components, disposed in Dispose when non-null.
        /// </summary>
        private IContainer        components = null;
        /// <summary>
        /// Child controls created in InitializeComponent; OnResize moves the hue labels, the hue
        /// number box and the saturation panel.
        /// </summary>
        private Label             m_lblHueMaximum;
        private Label             m_lblHueMinimum;
        private NumericUpDownEx   m_nudHueValue;
        private Label             m_lblHue;
        private TrackBar          m_trbSaturationValue;
        private NumericUpDownEx   m_nudSaturationValue;
        private TableLayoutPanel  m_tlpSaturation;
        private Label             m_lblSaturation;
        private Label             m_lblSaturationMaximum;
        private Label             m_lblSaturationMinimum;
        private Label             label1;
        private CheckBox          m_chkOnOff;
        private Label             label2;

        /// <summary>
        /// Initializes a new instance of the <see cref="HSControl"/> class.
        /// </summary>
        public HSControl()
        {
            // Must run first, because the lines below and UpdateMinimumSize read the child
            // controls and their widths.
            InitializeComponent();

            // Ranges come from the constants so the track bar, the number box and the
            // SaturationValue setter accept the same 0..200.
            m_trbSaturationValue.Minimum = SaturationMinimum;
            m_trbSaturationValue.Maximum = SaturationMaximum;

            m_nudSaturationValue.Increment = 1;
            m_nudSaturationValue.Minimum   = SaturationMinimum;
            m_nudSaturationValue.Maximum   = SaturationMaximum;

            m_nudHueValue.Minimum = (decimal)m_hueMinimum;
            m_nudHueValue.Maximum = (decimal)m_hueMaximum;
            // N2 formats with two decimals using the current culture, so 200 becomes "200.00%" in
            // an English culture, replacing the designer text.
            m_lblSaturationMinimum.Text    = SaturationMinimum.ToString("N2") + "%";
			m_lblSaturationMaximum.Text    = SaturationMaximum.ToString("N2") + "%";

            // Set up smooth drawing
            this.DoubleBuffered = true;
            // UserPaint with AllPaintingInWmPaint routes all drawing through OnPaint, which fills
            // the whole client area with BackColor itself.
            this.SetStyle( ControlStyles.UserPaint
                        | ControlStyles.SupportsTransparentBackColor
                        | ControlStyles.AllPaintingInWmPaint
                        | ControlStyles.DoubleBuffer,
                        true);
            
            // Reserves room for the side controls plus a 50-pixel wheel.
            UpdateMinimumSize();
        }

        /// <summary>
        /// Gets or sets the width of the outer ring in pixels. Changing the value re-draws the control.
        /// </summary>
        [DefaultValue(20)]
        [Category("Appearance")]
        public int OuterRingWidth
        {
            get
            {
                return m_outerRingWidth;
            }
            
            set
            {
                // Only repaints; m_path keeps the old width until the next RecalcWheelPoints,
                // which runs on resize or when SaturationValue changes.
                m_outerRingWidth = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the on/off CheckBox is available.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(true)]
        public bool OnOffEnabled
        {
            get
            {
                return m_chkOnOff.Enabled;
            }

            set
            {
                m_chkOnOff.Enabled = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the controls are enabled. 
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(true)]
        public bool IsOn
        {
            get
            {
                return m_chkOnOff.Checked;
            }

            set
            {
                // Setting Checked raises CheckedChanged only on an actual change, and that handler
                // already calls OnOnOffChanged, so the call below raises the event a second time,
                // or once when the value is unchanged.
                m_chkOnOff.Checked = value;
                OnOnOffChanged();
            }
        }

        /// <summary>
        /// Gets or sets the current hue value.
        /// </summary>
        [DefaultValue(0)]
        [Category("Behavior")]
        public float HueValue
        {
            get { return m_hueValue; }
            set 
            {
                // An equal value returns without repainting or raising HueValueChanged.
                if (m_hueValue != value)
                {
                    // A value outside the range throws and leaves the state unchanged.
                    if (value < HueMinimum || HueMaximum < value)
                    {
                        throw new ArgumentException("Value should be between HueMinimum and HueMaximum", "value");
                    }

                    m_hueValue = value;

					// During a drag preview or an edit coming from the number box, the box already
					// shows the value, so it is not written again.
					if (!m_internalHueChange)
					{
						m_nudHueValue.Value = (decimal)value;
					}

                    Invalidate();
                    // Raised after Invalidate; handlers see the new HueValue, but painting happens
                    // later.
                    OnHueValueChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the hue minimum. Value should be between -180 and 180.
        /// </summary>
        [DefaultValue(-60.0f)]
        [Category("Behavior")]
        public float HueMinimum
        {
            get
            {
                return m_hueMinimum;
            }

            set 
            {
                if (m_hueMinimum != value)
                {
                    // The order of setting matters: to move the range from -60..60 to 70..100, set
                    // HueMaximum to 100, then HueValue to 70, then HueMinimum to 70; any other
                    // order throws.
                    if (value > HueValue)
                    {
                        throw new ArgumentException("Minimum should be less or equal the current HueValue", "value");
                    }

                    if (value > HueMaximum)
                    {
                        throw new ArgumentException("Minimum should be less or equal the HueMaximum", "value");
                    }

                    m_hueMinimum = value;
                    m_lblHueMinimum.Text     = value.ToString("N0") + " °";
					m_nudHueValue.Minimum    = (decimal)value;
                    // Places the label just outside the wheel at the limit angle, next to the
                    // limit tick drawn in OnPaint.
                    m_lblHueMinimum.Location = GetWheelLocation(value, Radius + InnerMargin);
                }
            }
        }

        /// <summary>
        /// Gets or sets the hue maximum. Value should be between -180 and 180.
        /// </summary>
        [DefaultValue(60.0f)]
        [Category("Behavior")]
        public float HueMaximum
        {
            get
            {
                return m_hueMaximum;
            }

            set 
            {
                if (m_hueMaximum != value)
                {
                    // Mirrors HueMinimum: the new limit must not cut off the current value or
                    // cross the other limit.
                    if (value < HueValue)
                    {
                        throw new ArgumentException("Maximum should be greater or equal the current HueValue", "value");
                    }

                    if (value < HueMinimum)
                    {
                        throw new ArgumentException("Maximum should be greater or equal the HueMinimum", "value");
                    }

                    m_hueMaximum = value;
                    m_lblHueMaximum.Text     = value.ToString("N0") + " °";
					m_nudHueValue.Maximum    = (decimal)value;
                    m_lblHueMaximum.Location = GetWheelLocation(value, Radius + InnerMargin);
                }
            }
        }

        /// <summary>
        /// Gets or sets the saturation value. Value should be between SaturationMinimum and SaturationMaximum.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(100)]
        public int SaturationValue
        {
            get
            {
                return m_saturationValue;
            }

            set 
            {
                if (m_saturationValue != value)
                {
                    if (value < SaturationMinimum || SaturationMaximum < value)
                    {
                        throw new ArgumentException("Value should be between SaturationMinimum and SaturationMaximum", "value");
                    }

                    m_saturationValue = value;

                    // When the track bar is the source only the number box is updated, and the
                    // reverse. A change through the property updates both, and their handlers then
                    // set the same value back, which the equality check ignores.
                    if (m_saturationChanger != m_nudSaturationValue)
                    {
                        m_nudSaturationValue.Value = value;
                    }

                    if (m_saturationChanger != m_trbSaturationValue)
                    {
                        m_trbSaturationValue.Value = value;
                    }

                    // Inner ring colours depend on saturation, so the points and colours are
                    // rebuilt before the repaint.
                    RecalcWheelPoints();
                    Invalidate();
                    OnSaturationValueChanged();
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Handles the CheckedChanged event of the OnOff CheckBox.
        /// </summary>
        protected virtual void OnOff_CheckedChanged(object sender, EventArgs e)
        {
            // Each direct child except the check box follows its state; the saturation panel
            // passes its disabled state on to the controls inside it.
            foreach (Control c in Controls)
            {
                if (c != m_chkOnOff)
                {
                    c.Enabled = m_chkOnOff.Checked;
                }
            }

            this.Invalidate();
            OnOnOffChanged();
        }

        /// <summary>
        /// Raises the <see cref="OnOffChanged"/> event.
        /// </summary>
        protected virtual void OnOnOffChanged()
        {
            if (OnOffChanged != null)
            {
                OnOffChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the <see cref="HueValueChanging"/> event.
        /// </summary>
        protected virtual void OnHueValueChanging(float hueValue)
        {
            if (HueValueChanging != null)
            {
                HueValueChanging(this, new HueValueChangingEventArgs(hueValue));
            }
        }

        /// <summary>
        /// Raises the <see cref="HueValueChanged"/> event.
        /// </summary>
        protected virtual void OnHueValueChanged()
        {
            if (HueValueChanged != null)
            {
                HueValueChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the <see cref="SaturationValueChanged"/> event.
        /// </summary>
        protected virtual void OnSaturationValueChanged()
        {
            if (SaturationValueChanged != null)
            {
                SaturationValueChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Custom drawing of the control.
        /// </summary>
        protected override void  OnPaint(PaintEventArgs pe)
        {
            // Let's use a shorter name
            Graphics gr   = pe.Graphics;
            Rectangle rect= ClientRectangle;

            // Handle enabled state
            Color borderColor = (Enabled && m_chkOnOff.Checked) ? Color.Black : Color.DarkGray;

            // Both GDI+ objects are disposed at the end; the whole client area is cleared with
            // BackColor before drawing.
            using (SolidBrush br = new SolidBrush(BackColor))
            {
                using (Pen pen = new Pen(borderColor))
                {
                    gr.FillRectangle(br, rect);
                
                    gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
                    // Square bounding box of the wheel, Radius on each side of Center.
                    Rectangle r = new Rectangle(new Point((int)(Center.X - Radius), (int)(Center.Y - Radius)), new Size((int)(2 * Radius), (int)(2 * Radius)));
                
                    // Draw the outer ring
                    if (Enabled && m_chkOnOff.Checked)
                    {
                        // m_path must be filled before painting; with its 360 entries pieSize is
                        // 1, and slice i starts at -i degrees, so hue i lies i degrees
                        // counter-clockwise from the right, matching the y flip in
                        // RecalcWheelPoints.
                        int pieSize = 360 / m_path.Count;
                        for(int i = 0; i < m_path.Count; ++i)
                        {
                            using (SolidBrush solidBrush = new SolidBrush(m_outerRingColors[i]))
                            {
                                gr.FillPie(solidBrush, r, -i * pieSize, (float)pieSize);
                            }
                        }
                    }
                    else
                    {
                        using (SolidBrush solidBrush = new SolidBrush(Color.LightGray))
                        {
                            gr.FillEllipse(solidBrush, r);
                        }
                    }

                    gr.DrawEllipse(pen, r);      // Outer ring border

                    // Fixed 0° tick on the right of the outer ring; it does not rotate.
                    gr.DrawLine(pen, r.Right - OuterRingWidth, Center.Y, r.Right, Center.Y);         // 0° - mark
                    // The limit ticks use GetWheelLocation, which turns positive angles clockwise,
                    // the same direction as the inner-wheel rotation below.
                    gr.DrawLine(pen, GetWheelLocation(m_hueMinimum, Radius - m_outerRingWidth), GetWheelLocation(m_hueMinimum, Radius));        // Minimum mark
                    gr.DrawLine(pen, GetWheelLocation(m_hueMaximum, Radius - m_outerRingWidth), GetWheelLocation(m_hueMaximum, Radius));        // Maximum mark

                    // Shrinks the box to the inner wheel, which starts where the outer ring ends.
                    r.Inflate(-OuterRingWidth, -OuterRingWidth);
                    gr.DrawEllipse(pen, r);      // Inner ring border

                    // Positive angles rotate clockwise on screen, so the inner wheel turns by the
                    // committed hue plus any drag preview; everything drawn after this line is
                    // rotated.
                    Matrix rotationMatrix = new Matrix();
                    rotationMatrix.RotateAt(m_hueValue + m_hueDelta, Center);
                    gr.Transform = rotationMatrix;

                    // One pixel inside the inner border so the fill does not cover it.
                    r.Inflate(-1, -1);
                    if (Enabled && m_chkOnOff.Checked)
                    {
                        // Colours blend from white at Center out to the saturation-adjusted hue at
                        // each m_path point; the 360° sweep covers the whole ellipse whatever the
                        // start angle.
                        using (PathGradientBrush pgb = new PathGradientBrush(m_path.ToArray(), WrapMode.Clamp))
                        {
                            pgb.CenterPoint             = Center;
                            pgb.CenterColor             = Color.White;
                            pgb.SurroundColors          = m_innerRingColors.ToArray();

                            gr.FillPie(pgb, r, m_hueValue, 360);
                        }
                    }
                    else
                    {
                        using (SolidBrush solidBrush = new SolidBrush(Color.LightGray))
                        {
                            gr.FillEllipse(solidBrush, r);
                        }
                    }

                    // Drawn under the rotation, so this line points at the current hue on the
                    // outer ring rather than at 0°.
                    gr.DrawLine(pen, Center.X, Center.Y, r.Right, Center.Y);         // 0° - mark
                }
            }            
        }

        /// <summary>
        /// Recalculates the wheel points and the Location of the hue and saturation controls.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Radius and Center depend on the client size, so the wheel points are rebuilt before
            // the labels are placed around them.
            RecalcWheelPoints();
            m_lblHueMinimum.Location    = GetWheelLocation(m_hueMinimum, Radius + InnerMargin);
            m_lblHueMaximum.Location    = GetWheelLocation(m_hueMaximum, Radius + InnerMargin);
            // The hue box sits right of the wheel, leaving room for the minimum label's width, and
            // is vertically centred.
            m_nudHueValue.Location      = new Point((int)(Center.X + Radius + InnerMargin + (m_lblHueMinimum.Width)), (int)(Center.Y - m_nudHueValue.Height / 2));
            m_lblHue.Location           = new Point(m_nudHueValue.Location.X, m_nudHueValue.Location.Y - 5 - m_lblHue.Height);
            // The saturation panel sits right of the hue box and takes the full client height.
            m_tlpSaturation.Location    = new Point(m_nudHueValue.Location.X + m_nudHueValue.Width + InnerMargin, 0);
            m_tlpSaturation.Height      = ClientRectangle.Height;

            Invalidate();
        }

        /// <summary>
        /// Raises the MouseDown event and checks for mouse click.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // A drag starts only when the control is on and the press lands inside the outer
            // circle.
            if (m_chkOnOff.Checked && PointInCircle(e.Location))
            {
                // GetAngle works in screen coordinates, where y grows downward, so angles increase
                // clockwise, as the rotation does.
                m_mouseStartAngle = GetAngle(e.Location);
                m_hueDelta        = 0;
            }
        }

        /// <summary>
        /// Raises the MouseMove event and changes the cursor shape.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (!m_chkOnOff.Checked)
            {
                return;
            }

            // Hand cursor while over the wheel, or during a drag even after the pointer has left
            // the circle.
            if (m_mouseStartAngle != float.MaxValue || PointInCircle(e.Location))
            {
                Cursor = Cursors.Hand;
            }
            else
            {
                Cursor = Cursors.Default;
            }

            if (m_mouseStartAngle != float.MaxValue)
            {
                float mouseEndAngle = GetAngle(e.Location);
                m_hueDelta = GetHueDelta(mouseEndAngle);
                Invalidate();

                // The flag stops OnNudHueValue_ValueChanged from committing the preview to
                // HueValue; m_hueValue stays unchanged until mouse-up.
                m_internalHueChange = true;
                m_nudHueValue.Value = (decimal)(m_hueValue + m_hueDelta);
                m_internalHueChange = false;

                // HueValueChanging carries the previewed hue; HueValueChanged is raised only on
                // commit.
                OnHueValueChanging(m_hueValue + m_hueDelta);
            }
        }

        /// <summary>
        /// Raises the MouseUp event.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // A mouse-up without a started drag, or while off, changes nothing.
            if (m_chkOnOff.Checked && m_mouseStartAngle != float.MaxValue)
            {
                float mouseEndAngle = GetAngle(e.Location);
                float hueDelta = GetHueDelta(mouseEndAngle);

                // Recomputed from the release point rather than taken from m_hueDelta; the clamp
                // keeps the result in range, e.g. hue 50, maximum 60 and a 25° drag commit 60.
                HueValue           += hueDelta;

                // Cleared after the commit so the next paint shows only the committed rotation.
                m_hueDelta        = 0;
                m_mouseStartAngle = float.MaxValue;
            }

            base.OnMouseUp(e);
        }

        /// <summary>
        /// Raises the MouseDoubleClick event. Resets the hue value to 0.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            if (m_chkOnOff.Checked)
            {
                // Throws if 0 lies outside HueMinimum..HueMaximum.
                HueValue = 0f;
            }
        }

        private void OnNudHueValue_ValueChanged(object sender, EventArgs e)
        {
			// Skipped while a drag preview writes the box; when the HueValue setter writes it,
			// this handler sets the same value back, which the equality check ignores.
			if (!m_internalHueChange)
			{
				m_internalHueChange = true;
				HueValue = (float)m_nudHueValue.Value;
				// Writes the committed value back into the box while the flag still blocks
				// re-entry.
				m_nudHueValue.Value = (decimal)HueValue;
				m_internalHueChange = false;
			}
        }

        private void OnNudSaturationValue_ValueChanged(object sender, EventArgs e)
        {
            // A non-null m_saturationChanger means the setter is acting for the track bar or the
            // property, so this echo is ignored.
            if (m_saturationChanger == null)
            {
                m_saturationChanger = m_nudSaturationValue;
                SaturationValue = (int)m_nudSaturationValue.Value;
                // Cleared so later user edits are processed again.
                m_saturationChanger = null;
            }
        }

        private void OnSaturationValue_Scroll(object sender, EventArgs e)
        {
            int defaultValue = 100;

            // Snap zone around 100 in track-bar units, scaled to the bar's height: at the designer
            // height of 111, steps is 9, so values 92 to 108 snap to 100; bars taller than 1000
            // pixels get steps 0 and never snap.
            int steps = 1000 / m_trbSaturationValue.Height;

            if (Math.Abs(m_trbSaturationValue.Value - defaultValue) < steps)
            {
                // Setting Value raises ValueChanged, which commits 100 to SaturationValue.
                m_trbSaturationValue.Value = defaultValue;
            }
        }

        private void OnTrbSaturationValue_ValueChanged(object sender, EventArgs e)
        {
            // Same guard as the number box handler, with the roles swapped.
            if (m_saturationChanger == null)
            {
                m_saturationChanger = m_trbSaturationValue;
                SaturationValue = m_trbSaturationValue.Value;
                m_saturationChanger = null;
            }
        }

        private PointF Center
        {
            get
            {
                Rectangle rect = ClientRectangle;
                // X keeps the wheel flush with the left edge; Y uses integer division of the
                // height, e.g. 166 gives 83.
                return new PointF(rect.Left + Radius, ClientRectangle.Height / 2);
            }
        }

        private float Radius
        {
            get
            {
                Rectangle rect = ClientRectangle;
                // Half of the smaller of the height and the width left after the side controls,
                // minus Margin.All. With a 265-pixel client width, a hue label of 29, a box of 54
                // and a panel of 124, the wheel gets 38 pixels of width, so the radius is 19 minus
                // Margin.All.
                return (Math.Min(rect.Width - (InnerMargin + m_lblHueMinimum.Width + m_nudHueValue.Width + InnerMargin + m_tlpSaturation.Width), ClientRectangle.Height) / 2.0f) - Margin.All;
            }
        }

        /// <summary>
        /// Calculates the points to define the shape of the wheel and the colors of the PathGradientBrush.
        /// </summary>
        private void RecalcWheelPoints()
        {
            // 100% maps to 1.0 and 200% to 2.0, passed as the HSLColor saturation for the inner
            // ring.
            double saturation = m_saturationValue / 100.0;

            m_path.Clear();
            m_outerRingColors.Clear();
            m_innerRingColors.Clear();

            PointF center = Center;
            // One pixel inside the inner border, so the gradient path matches the inner wheel
            // drawn in OnPaint.
            float distance = Radius - OuterRingWidth - 1.0f;

            const double degMaximum = 360.0;
            double degStep = 1.0;

            // 360 one-degree steps from 0 to 359; y is subtracted so angles run counter-clockwise
            // on screen, like the outer-ring slices.
            for (double degree = 0.0; degree < degMaximum; degree += degStep)
            {
                double alpha = (degree * (2 * Math.PI)) / 360.0;
                double x = center.X + Math.Cos(alpha) * distance;
                double y = center.Y - Math.Sin(alpha) * distance;

                m_path.Add(new PointF((float)x, (float)y));
                // Outer colours ignore saturation; only the inner ring reflects SaturationValue.
                m_outerRingColors.Add(new HSLColor(degree, 1.0, 0.5).Color);
                m_innerRingColors.Add(new HSLColor(degree, saturation, 0.5).Color);
            }
        }

        private float GetAngle(PointF point)
        {
            // Atan2 gives -180..180 degrees; with y downward, positive angles lie below the
            // centre, that is, clockwise from the right.
            return (float)(Math.Atan2(point.Y - Center.Y, point.X - Center.X) * 180.0 / Math.PI);
        }

        private float GetHueDelta(float mouseEndAngle)
        {
            // The raw difference of end and start angles is clamped so that m_hueValue plus the
            // delta stays within the hue range, e.g. hue -50, minimum -60 and a raw delta of -30
            // give -10.
            float hueDelta = mouseEndAngle - m_mouseStartAngle;

            if (m_hueValue + hueDelta < HueMinimum)
            {
                hueDelta = HueMinimum - m_hueValue;
            }
            else if (m_hueValue + hueDelta > HueMaximum)
            {
                hueDelta = HueMaximum - m_hueValue;
            }

            return hueDelta;
        }

        private bool PointInCircle(PointF point)
        {
            float distance = (float)(Math.Sqrt(Math.Pow(point.X - Center.X, 2) + Math.Pow(point.Y - Center.Y, 2)));
            // The boundary counts as inside, and the test covers the whole wheel including the
            // outer ring.
            return distance <= Radius;
        }

        private Point GetWheelLocation(float angle, float radius)
        {
            // The angle is negated so positive hues go clockwise, matching the Matrix rotation;
            // e.g. 60 at radius r gives Center plus about (0.5r, 0.87r), below and right of
            // centre, truncated to int.
            double radAngle = (-angle) * (2.0 * Math.PI) / 360.0;

            return new Point((int)(Center.X + radius * Math.Cos(radAngle)), (int)(Center.Y - radius * Math.Sin(radAngle)));
        }

        private void UpdateMinimumSize()
        {
            const int minHeight = 50;

            // The width adds the same side controls that Radius subtracts, so the wheel keeps at
            // least 50 pixels of width before Margin.All is taken off.
            MinimumSize = new Size(minHeight + InnerMargin + m_lblHueMinimum.Width + m_nudHueValue.Width + InnerMargin + m_tlpSaturation.Width, minHeight);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_lblHueMaximum = new System.Windows.Forms.Label();
            this.m_lblHueMinimum = new System.Windows.Forms.Label();
            this.m_nudHueValue = new NumericUpDownEx();
            this.m_lblHue = new System.Windows.Forms.Label();
            this.m_trbSaturationValue = new System.Windows.Forms.TrackBar();
            this.m_nudSaturationValue = new NumericUpDownEx();
            this.m_lblSaturation = new System.Windows.Forms.Label();
            this.m_lblSaturationMaximum = new System.Windows.Forms.Label();
            this.m_tlpSaturation = new System.Windows.Forms.TableLayoutPanel();
            this.m_lblSaturationMinimum = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.m_chkOnOff = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudHueValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_trbSaturationValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudSaturationValue)).BeginInit();
            this.m_tlpSaturation.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_lblHueMaximum
            // 
            this.m_lblHueMaximum.AutoSize = true;
            this.m_lblHueMaximum.Location = new System.Drawing.Point(65, 98);
            this.m_lblHueMaximum.Name = "m_lblHueMaximum";
            this.m_lblHueMaximum.Size = new System.Drawing.Size(26, 13);
            this.m_lblHueMaximum.TabIndex = 0;
            this.m_lblHueMaximum.Text = "60 °";
            // 
            // m_lblHueMinimum
            // 
            this.m_lblHueMinimum.AutoSize = true;
            this.m_lblHueMinimum.Location = new System.Drawing.Point(65, 16);
            this.m_lblHueMinimum.Name = "m_lblHueMinimum";
            this.m_lblHueMinimum.Size = new System.Drawing.Size(29, 13);
            this.m_lblHueMinimum.TabIndex = 0;
            this.m_lblHueMinimum.Text = "-60 °";
            // 
            // m_nudHueValue
            // 
            this.m_nudHueValue.DecimalPlaces = 2;
            this.m_nudHueValue.Location = new System.Drawing.Point(79, 55);
            this.m_nudHueValue.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.m_nudHueValue.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.m_nudHueValue.Name = "m_nudHueValue";
            this.m_nudHueValue.Size = new System.Drawing.Size(54, 20);
            this.m_nudHueValue.TabIndex = 1;
            this.m_nudHueValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_nudHueValue.ValueChanged += new System.EventHandler(this.OnNudHueValue_ValueChanged);
            // 
            // m_lblHue
            // 
            this.m_lblHue.AutoSize = true;
            this.m_lblHue.Location = new System.Drawing.Point(87, 39);
            this.m_lblHue.Name = "m_lblHue";
            this.m_lblHue.Size = new System.Drawing.Size(40, 13);
            this.m_lblHue.TabIndex = 2;
            this.m_lblHue.Text = "Hue (°)";
            // 
            // m_trbSaturationValue
            // 
            this.m_trbSaturationValue.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_trbSaturationValue.Location = new System.Drawing.Point(58, 49);
            this.m_trbSaturationValue.Maximum = 200;
            this.m_trbSaturationValue.Name = "m_trbSaturationValue";
            this.m_trbSaturationValue.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.m_tlpSaturation.SetRowSpan(this.m_trbSaturationValue, 3);
            this.m_trbSaturationValue.Size = new System.Drawing.Size(45, 111);
            this.m_trbSaturationValue.TabIndex = 3;
            this.m_trbSaturationValue.TickFrequency = 10;
            this.m_trbSaturationValue.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.m_trbSaturationValue.Value = 100;
            this.m_trbSaturationValue.ValueChanged += new System.EventHandler(this.OnTrbSaturationValue_ValueChanged);
            this.m_trbSaturationValue.Scroll += new System.EventHandler(this.OnSaturationValue_Scroll);
            // 
            // m_nudSaturationValue
            // 
            this.m_nudSaturationValue.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_nudSaturationValue.Location = new System.Drawing.Point(56, 13);
            this.m_nudSaturationValue.Margin = new System.Windows.Forms.Padding(0, 13, 0, 13);
            this.m_nudSaturationValue.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.m_nudSaturationValue.Name = "m_nudSaturationValue";
            this.m_nudSaturationValue.Size = new System.Drawing.Size(48, 20);
            this.m_nudSaturationValue.TabIndex = 1;
            this.m_nudSaturationValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_nudSaturationValue.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.m_nudSaturationValue.ValueChanged += new System.EventHandler(this.OnNudSaturationValue_ValueChanged);
            // 
            // m_lblSaturation
            // 
            this.m_lblSaturation.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.m_lblSaturation.AutoSize = true;
            this.m_lblSaturation.Location = new System.Drawing.Point(0, 16);
            this.m_lblSaturation.Margin = new System.Windows.Forms.Padding(0);
            this.m_lblSaturation.Name = "m_lblSaturation";
            this.m_lblSaturation.Size = new System.Drawing.Size(55, 13);
            this.m_lblSaturation.TabIndex = 2;
            this.m_lblSaturation.Text = "Saturation";
            // 
            // m_lblSaturationMaximum
            // 
            this.m_lblSaturationMaximum.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_lblSaturationMaximum.AutoSize = true;
            this.m_lblSaturationMaximum.Location = new System.Drawing.Point(22, 49);
            this.m_lblSaturationMaximum.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.m_lblSaturationMaximum.Name = "m_lblSaturationMaximum";
            this.m_lblSaturationMaximum.Size = new System.Drawing.Size(33, 13);
            this.m_lblSaturationMaximum.TabIndex = 0;
            this.m_lblSaturationMaximum.Text = "200%";
            // 
            // m_tlpSaturation
            // 
            this.m_tlpSaturation.ColumnCount = 3;
            this.m_tlpSaturation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_tlpSaturation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_tlpSaturation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_tlpSaturation.Controls.Add(this.m_trbSaturationValue, 1, 1);
            this.m_tlpSaturation.Controls.Add(this.m_lblSaturationMaximum, 0, 1);
            this.m_tlpSaturation.Controls.Add(this.m_lblSaturationMinimum, 0, 3);
            this.m_tlpSaturation.Controls.Add(this.m_nudSaturationValue, 1, 0);
            this.m_tlpSaturation.Controls.Add(this.m_lblSaturation, 0, 0);
            this.m_tlpSaturation.Controls.Add(this.label1, 2, 0);
            this.m_tlpSaturation.Controls.Add(this.label2, 0, 2);
            this.m_tlpSaturation.Location = new System.Drawing.Point(139, 0);
            this.m_tlpSaturation.Name = "m_tlpSaturation";
            this.m_tlpSaturation.RowCount = 4;
            this.m_tlpSaturation.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_tlpSaturation.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.m_tlpSaturation.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.m_tlpSaturation.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.m_tlpSaturation.Size = new System.Drawing.Size(124, 163);
            this.m_tlpSaturation.TabIndex = 4;
            // 
            // m_lblSaturationMinimum
            // 
            this.m_lblSaturationMinimum.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_lblSaturationMinimum.AutoSize = true;
            this.m_lblSaturationMinimum.Location = new System.Drawing.Point(34, 147);
            this.m_lblSaturationMinimum.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.m_lblSaturationMinimum.Name = "m_lblSaturationMinimum";
            this.m_lblSaturationMinimum.Size = new System.Drawing.Size(21, 13);
            this.m_lblSaturationMinimum.TabIndex = 0;
            this.m_lblSaturationMinimum.Text = "0%";
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(106, 16);
            this.label1.Margin = new System.Windows.Forms.Padding(0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(15, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "%";
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(22, 98);
            this.label2.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(33, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "100%";
            // 
            // m_chkOnOff
            // 
            this.m_chkOnOff.AutoSize = true;
            this.m_chkOnOff.Checked = true;
            this.m_chkOnOff.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_chkOnOff.Location = new System.Drawing.Point(7, 7);
            this.m_chkOnOff.Name = "m_chkOnOff";
            this.m_chkOnOff.Size = new System.Drawing.Size(15, 14);
            this.m_chkOnOff.TabIndex = 5;
            this.m_chkOnOff.UseVisualStyleBackColor = true;
            this.m_chkOnOff.CheckedChanged += new System.EventHandler(this.OnOff_CheckedChanged);
            // 
            // HSControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_chkOnOff);
            this.Controls.Add(this.m_tlpSaturation);
            this.Controls.Add(this.m_lblHue);
            this.Controls.Add(this.m_nudHueValue);
            this.Controls.Add(this.m_lblHueMinimum);
            this.Controls.Add(this.m_lblHueMaximum);
            this.Name = "HSControl";
            this.Size = new System.Drawing.Size(265, 166);
            ((System.ComponentModel.ISupportInitialize)(this.m_nudHueValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_trbSaturationValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudSaturationValue)).EndInit();
            this.m_tlpSaturation.ResumeLayout(false);
            this.m_tlpSaturation.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
