namespace XboxWindowsInput
{
    /// <summary>
    /// The input presets; Custom is the keyboard.
    /// </summary>
    public enum XboxPad
    {
        AllJoysticks,
        Player1Pad,
        Player2Pad,
        Player3Pad,
        Player4Pad,
        Custom
    }
}
