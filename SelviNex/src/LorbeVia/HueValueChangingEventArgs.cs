namespace LorbeVia
{
    using System;

    /// <summary>
    /// The hue value while it is being dragged, fixed at construction.
    /// </summary>
    public class HueValueChangingEventArgs : EventArgs
    {
        public readonly float HueValue;

        public HueValueChangingEventArgs(float hueValue)
        {
            this.HueValue = hueValue;
        }
    }
}
