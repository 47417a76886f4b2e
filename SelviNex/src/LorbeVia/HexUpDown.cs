using System;
using System.Globalization;
using System.Windows.Forms;

namespace LorbeVia
{
    /// <summary>
    /// A NumericUpDown over the uint range that shows and parses its value as hex digits without
    /// a prefix. DecimalPlaces is the number of digits the text is zero-padded to.
    /// </summary>
    public class HexUpDown : NumericUpDownEx
    {
        public HexUpDown()
        {
            // Lets the letters a-f through the base class's key filter.
            Hexadecimal = true;
        }

        protected override void UpdateEditText()
        {
            // Under Mono, leaving the field comes here rather than through ValidateEditText.
            if (UserEdit)
            {
                ParseHexText();
                SnapToStepSize();
            }
            string text = ((uint)Value).ToString("X" + DecimalPlaces, CultureInfo.InvariantCulture);
            // Only a real change raises TextChanged, which clears ChangingText again.
            if (Text != text)
            {
                ChangingText = true;
                Text = text;
            }
        }

        protected override void ValidateEditText()
        {
            ParseHexText();
            SnapToStepSize();
            UpdateEditText();
        }

        public override void UpButton()
        {
            if (UserEdit)
            {
                ValidateEditText();
            }
            base.UpButton();
        }

        public override void DownButton()
        {
            if (UserEdit)
            {
                ValidateEditText();
            }
            base.DownButton();
        }

        /// <summary>
        /// Takes the typed hex text as Value, clamped to Minimum and Maximum. Text that is no hex
        /// number keeps the previous value.
        /// </summary>
        private void ParseHexText()
        {
            ulong parsed;
            if (ulong.TryParse(Text.Trim(), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out parsed))
            {
                decimal value = parsed;
                if (value < Minimum)
                {
                    value = Minimum;
                }
                else if (value > Maximum)
                {
                    value = Maximum;
                }
                UserEdit = false;
                Value = value;
            }
            UserEdit = false;
        }
    }
}
