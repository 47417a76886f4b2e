using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace LorbeVia
{
    /// <summary>
    /// A MaskedTextBox that shows a 32-bit value as binary digits, most significant bit first.
    /// Only '0' and '1' can be typed.
    /// </summary>
    public class BinaryTextBox : MaskedTextBox
    {
        [Category("Behavior")]
        public uint Value
        {
            get
            {
                uint value = 0;
                foreach (char c in Text)
                {
                    if (c == '0' || c == '1')
                    {
                        value = (value << 1) | (uint)(c - '0');
                    }
                }
                return value;
            }
            set
            {
                Text = Convert.ToString((long)value, 2).PadLeft(32, '0');
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // The mask character '0' takes any digit; the others are dropped before the mask sees them.
            if (char.IsDigit(e.KeyChar) && e.KeyChar != '0' && e.KeyChar != '1')
            {
                e.Handled = true;
                return;
            }
            base.OnKeyPress(e);
        }
    }
}
