// Stand-in for the camera SDK: input and output pin configuration.
namespace AlliedVisionTech.UniDataNet
{
    public enum enInputMode
    {
        Off,
        Trigger,
    }

    public enum enOutputMode
    {
        Unknown,
        Off,
        UserOutput,
        Exposing,
        TriggerReady,
        Strobe,
    }

    public class InputCtrlInfo
    {
        public enInputMode InputMode { get; set; }
        public bool Polarity { get; set; }

        internal InputCtrlInfo Clone()
        {
            return (InputCtrlInfo)MemberwiseClone();
        }
    }

    public class OutputCtrlInfo
    {
        public enOutputMode OutputMode { get; set; }
        public bool Polarity { get; set; }
        public bool State { get; set; }

        internal OutputCtrlInfo Clone()
        {
            return (OutputCtrlInfo)MemberwiseClone();
        }
    }
}
