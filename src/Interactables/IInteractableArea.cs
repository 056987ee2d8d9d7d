namespace Interactables
{
    /// <summary>
    /// A station the player stands in; B interacts, and A, X and Y are the green, blue and yellow
    /// actions.
    /// </summary>
    public interface IInteractableArea : IHighlightable
    {
        public void TryToInteractWithArea(IInteractingPlayer player);

        public void TryGreenAction(IInteractingPlayer player);

        public void TryBlueAction(IInteractingPlayer player);

        public void TryYellowAction(IInteractingPlayer player);
    }
}
