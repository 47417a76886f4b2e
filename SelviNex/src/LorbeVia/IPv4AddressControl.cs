using System;
using System.ComponentModel;
using System.Net;
using System.Windows.Forms;

namespace LorbeVia
{
    /// <summary>
    /// Allows entry of IPv4 addresses.
    /// </summary>
    [DefaultEvent("ValueChanged")]
    public partial class IPv4AddressControl : UserControl
    {
	    private const int WM_CHAR = 0x102;

		/// <summary>
		/// Initializes a new instance of <see cref="IPv4AddressControl"/>.
		/// </summary>
        public IPv4AddressControl()
        {
            InitializeComponent();

            m_tbByte0.GotFocus += OnTextBox_GotFocus;
            m_tbByte1.GotFocus += OnTextBox_GotFocus;
            m_tbByte2.GotFocus += OnTextBox_GotFocus;
            m_tbByte3.GotFocus += OnTextBox_GotFocus;
        }

        /// <summary>
        /// Gets or sets the current value of the control.
        /// </summary>
        public IPAddress Value
        {
            get
            {
                if (IsEmpty)
                {
                    return null;
                }
                else
                {
                    string valString = DecimalGroup(m_tbByte0.Text) + "." + DecimalGroup(m_tbByte1.Text) + "." + DecimalGroup(m_tbByte2.Text) + "." + DecimalGroup(m_tbByte3.Text);

                    try
                    {
                        return IPAddress.Parse(valString);
                    }
                    catch (FormatException)
                    {
                        // A partly filled control, such as one empty group giving "1..2.3", does
                        // not parse and reads as null.
                        return null;
                    }
                }
            }
            set
            {
                if (value == null)
                {
                    // Each assignment can raise TextChanged, so one set of Value may fire
                    // ValueChanged up to four times.
                    m_tbByte0.Text = "";
                    m_tbByte1.Text = "";
                    m_tbByte2.Text = "";
                    m_tbByte3.Text = "";
                    return;
                }

                byte[] bytes = value.GetAddressBytes();
                // Address bytes are in network order, so bytes[0] is the leftmost group.
                m_tbByte0.Text = bytes[0].ToString();
                m_tbByte1.Text = bytes[1].ToString();
                m_tbByte2.Text = bytes[2].ToString();
                m_tbByte3.Text = bytes[3].ToString();
            }
        }

        /// <summary>
        /// If <see langword="true"/> the control is empty; otherwise, <see langword="false"/>.
        /// </summary>
        public bool IsEmpty { get { return (m_tbByte0.Text == "" && m_tbByte1.Text == "" && m_tbByte2.Text == "" && m_tbByte3.Text == ""); } }

        /// <summary>
        /// Occurs when the value of the Value property changes.
        /// </summary>
        [Category("Property Changed")]
        public event EventHandler ValueChanged;

        /// <summary>
        /// Previews keyboard input messages before the message is dispatched to the target object, allowing preprocessing of the message.
        /// </summary>
        /// <param name="msg">The message to preprocess.</param>
        /// <returns>true if the message was processed by the control; otherwise, false.</returns>
        protected override bool ProcessKeyPreview(ref Message msg)
        {
            // The user can enter number groups in a . delimited list. Hitting '.' in the masked input control
            // just skips to the next mask element, so all that is required is to navigate correctly between controls
            // when '.' is hit.
            //
            bool processed = false;

            if (msg.Msg == WM_CHAR)
            {
                // WM_CHAR carries the character code in the low 16 bits of WParam, and both '.'
                // and ',' count as the group separator.
                if ((0xFFFF & (int)msg.WParam) == '.' || (0xFFFF & (int)msg.WParam) == ',')
                {
                    // Only the first three boxes move on; in the last box the key falls through to
                    // the base handling.
                    if (m_tbByte0.Focused)
                    {
                        m_tbByte1.Focus();
                        processed = true;
                    }
                    else if (m_tbByte1.Focused)
                    {
                        m_tbByte2.Focus();
                        processed = true;
                    }
                    else if (m_tbByte2.Focused)
                    {
                        m_tbByte3.Focus();
                        processed = true;
                    }
                }
            }

            if (processed)
            {
                // Returning true swallows the character, so the separator is never typed into the
                // box being left.
                return true;
            }

            return base.ProcessKeyPreview(ref msg);
        }

        private void OnTextBox_GotFocus(object sender, EventArgs e)
        {
            MaskedTextBox tb = sender as MaskedTextBox;
            // Selecting the whole group lets typing replace it rather than run into the
            // three-digit mask.
            tb.SelectionStart = 0;
            tb.SelectionLength = tb.Text.Length;
        }

        private void OnTextBox_TextChanged(object sender, EventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, EventArgs.Empty);
            }
        }

        private static string DecimalGroup(string text)
        {
            // Reads the group as decimal so that leading zeros do not change its value. The prompt
            // character is a space, so unfilled mask positions come back as spaces and are
            // stripped first.
            string digits = text.Replace(" ", "");
            return digits.Length == 0 ? "" : int.Parse(digits).ToString();
        }
    }
}
