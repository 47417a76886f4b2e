using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LorbeVia
{
    /// <summary>
    /// A number box ("udc") and a slider ("trb") over one int value, with the unit shown next to
    /// the number. Both always show the same value; ValueChanged is raised once per change, for
    /// user edits and for Value sets alike.
    /// </summary>
    public class UdcTrbControl : UserControl
    {
        /// <summary>
        /// Represents the method that handles the <see cref="ValueChanged"/> event.
        /// </summary>
        /// <param name="sender">The <see cref="UdcTrbControl"/> sending the event.</param>
        /// <param name="value">The new value.</param>
        public delegate void ValueChangedHandler(object sender, int value);

        /// <summary>
        /// Occurs when the value changed.
        /// </summary>
        public event ValueChangedHandler ValueChanged;

        private NumericUpDown m_udcValue;
        private TrackBar      m_trbValue;
        private Label         m_lblUnit;
        private Label         m_label;
        /// <summary>
        /// True while this control writes into its own number box and slider, so their change
        /// events are not taken for user edits.
        /// </summary>
        private bool          m_syncing;

        public UdcTrbControl()
        {
            m_udcValue = new NumericUpDown();
            m_trbValue = new TrackBar();
            m_lblUnit  = new Label();
            SuspendLayout();

            m_udcValue.Dock      = DockStyle.Left;
            m_udcValue.Width     = 80;
            m_udcValue.ValueChanged += new EventHandler(OnUdcValueChanged);

            m_lblUnit.Dock      = DockStyle.Left;
            m_lblUnit.AutoSize  = true;
            m_lblUnit.TextAlign = ContentAlignment.MiddleLeft;

            m_trbValue.Dock      = DockStyle.Fill;
            m_trbValue.TickStyle = TickStyle.BottomRight;
            m_trbValue.ValueChanged += new EventHandler(OnTrbValueChanged);

            // Docking runs from the last added control: number, unit, then the slider fills the rest.
            Controls.Add(m_trbValue);
            Controls.Add(m_lblUnit);
            Controls.Add(m_udcValue);
            Minimum = 0;
            Maximum = 100;
            Size = new Size(200, 45);
            ResumeLayout(false);
        }

        [Category("Behavior")]
        public int Minimum
        {
            get { return (int)m_udcValue.Minimum; }
            set { SetRange(value, Math.Max(value, Maximum)); }
        }

        [Category("Behavior")]
        public int Maximum
        {
            get { return (int)m_udcValue.Maximum; }
            set { SetRange(Math.Min(value, Minimum), value); }
        }

        /// <summary>
        /// Gets or sets the value. A value outside Minimum and Maximum throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        [Category("Behavior")]
        public int Value
        {
            get { return (int)m_udcValue.Value; }
            set
            {
                if (value < Minimum || value > Maximum)
                {
                    throw new ArgumentOutOfRangeException("value", value, "Value should be between Minimum and Maximum.");
                }
                m_udcValue.Value = value;
            }
        }

        /// <summary>
        /// The unit shown next to the number, e.g. "ms"; null or empty shows none.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(null)]
        public string Unit
        {
            get { return m_lblUnit.Text.Length == 0 ? null : m_lblUnit.Text; }
            set { m_lblUnit.Text = value ?? ""; }
        }

        /// <summary>
        /// An optional buddy label, e.g. the caption, that is enabled and disabled with this
        /// control.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(null)]
        public Label Label
        {
            get { return m_label; }
            set
            {
                m_label = value;
                if (m_label != null)
                {
                    m_label.Enabled = Enabled;
                }
            }
        }

        protected virtual void OnValueChanged(int value)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, value);
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            if (m_label != null)
            {
                m_label.Enabled = Enabled;
            }
            base.OnEnabledChanged(e);
        }

        /// <summary>
        /// Applies the range to both parts; a value outside it is clamped and reported.
        /// </summary>
        private void SetRange(int minimum, int maximum)
        {
            int oldValue = Value;
            int newValue = Math.Min(Math.Max(oldValue, minimum), maximum);

            m_syncing = true;
            // Widen first so that neither part ever holds a value outside its range. Mono's
            // TrackBar redraws at once, so its ticks are first spaced for the widened range.
            m_trbValue.TickFrequency = (int)Math.Max(1, ((long)Math.Max(maximum, m_trbValue.Maximum) - Math.Min(minimum, m_trbValue.Minimum)) / 20);
            m_udcValue.Minimum = Math.Min(minimum, m_udcValue.Minimum);
            m_udcValue.Maximum = Math.Max(maximum, m_udcValue.Maximum);
            m_trbValue.Minimum = Math.Min(minimum, m_trbValue.Minimum);
            m_trbValue.Maximum = Math.Max(maximum, m_trbValue.Maximum);
            m_udcValue.Value   = newValue;
            m_trbValue.Value   = newValue;
            m_udcValue.Minimum = minimum;
            m_udcValue.Maximum = maximum;
            m_trbValue.Minimum = minimum;
            m_trbValue.Maximum = maximum;
            m_syncing = false;

            // About 20 ticks and 10 pages over any range, also 0 to int.MaxValue.
            long range = (long)maximum - minimum;
            m_trbValue.TickFrequency = (int)Math.Max(1, range / 20);
            m_trbValue.LargeChange   = (int)Math.Max(1, range / 10);

            if (newValue != oldValue)
            {
                OnValueChanged(newValue);
            }
        }

        private void OnUdcValueChanged(object sender, EventArgs e)
        {
            if (!m_syncing)
            {
                m_syncing = true;
                m_trbValue.Value = (int)m_udcValue.Value;
                m_syncing = false;
                OnValueChanged((int)m_udcValue.Value);
            }
        }

        private void OnTrbValueChanged(object sender, EventArgs e)
        {
            if (!m_syncing)
            {
                // The number box raises ValueChanged through OnUdcValueChanged.
                m_udcValue.Value = m_trbValue.Value;
            }
        }
    }
}
