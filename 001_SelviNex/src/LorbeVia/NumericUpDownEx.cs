using System;
using System.ComponentModel;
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

        /// <summary>
        /// The quantum of the value; 0 and 1 leave typed values as they are.
        /// </summary>
        [Category("Behavior")]
        public uint StepSize
        {
            get { return m_stepSize; }
            set { m_stepSize = value; }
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
