namespace XboxWindowsInput
{
    /// <summary>
    /// Raised by XboxPadConnections when the last pad leaves or the first one connects.
    /// </summary>
    public enum ControlsChangeInfo
    {
        NoConnectedPads,
        PadControlsAvailable
    }
}
