/*
 * Carries the source and destination color indices of a changed coefficient to handlers of a
 * coefficient-change event.
 */
namespace LorbeVia
{
    using System;

    public class CoefficientChangedEventArgs : EventArgs
    {
        public readonly int SourceColorIndex;
        public readonly int DestinationColorIndex;

        public CoefficientChangedEventArgs(int sourceColorIndex,
            int destinationColorIndex)
        {
            this.SourceColorIndex = sourceColorIndex;
            this.DestinationColorIndex = destinationColorIndex;
        }
    }
}
