namespace Interactables
{
    /// <summary>
    /// Something the player can point at; it shows or hides its highlight when told.
    /// </summary>
    public interface IHighlightable
    {
        public void SwitchHightlight(HighlightStatus status);
    }
}
