using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LorbeVia
{
    /// <summary>
    /// A NumericUpDown whose typed values are snapped down to a multiple of StepSize, e.g. a
    /// register address that must be aligned to 4. The arrows still step by Increment.
    /// </summary>
    public class NumericUpDownEx : NumericUpDown
    {
        private uint m_stepSize = 1;

        public NumericUpDownEx()
        {
            // Mono docks the text box over the whole box, under the spin buttons, which then hide
            // a right-aligned value; docked after the buttons, it ends where they begin.
            if (Type.GetType("Mono.Runtime") != null)
                foreach (Control control in Controls)
                    if (control is TextBox)
                        control.BringToFront();
        }

        /// <summary>
        /// The quantum of the value; 0 and 1 leave typed values as they are.
        /// </summary>
        [Category("Behavior")]
        public uint StepSize
        {
            get { return m_stepSize; }
            set { m_stepSize = value; }
        }

        /// <summary>
        /// Mono's preferred size of an up-down box is a few pixels, which an auto-sized box would
        /// take; there it keeps its width and the font's height.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            if (Type.GetType("Mono.Runtime") != null)
                return new Size(Width, PreferredHeight);
            return base.GetPreferredSize(proposedSize);
        }

        protected override void ValidateEditText()
        {
            base.ValidateEditText();
            SnapToStepSize();
        }

        /// <summary>
        /// Moves Value toward zero to a multiple of StepSize, or one step up when that would fall
        /// below Minimum.
        /// </summary>
        protected void SnapToStepSize()
        {
            if (m_stepSize > 1)
            {
                decimal snapped = Value - (Value % m_stepSize);
                if (snapped < Minimum)
                {
                    snapped += m_stepSize;
                }
                if (snapped != Value && snapped <= Maximum)
                {
                    Value = snapped;
                }
            }
        }
    }
}
