namespace SelviNex
{
    /// <summary>
    /// Acquisition state of a camera. Off is the idle state.
    /// </summary>
    internal enum GrabbingState
    {
        Off,
        Single,
        Multi,
        Continuous,
        Stopping
    }
}
