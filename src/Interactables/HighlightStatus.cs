namespace Interactables
{
    public enum HighlightStatus
    {
        HighlightOn,
        HighlightOff
    }
}
