namespace Interactables
{
    /// <summary>
    /// The player as an area sees it: the area can hold it in place while in use.
    /// </summary>
    public interface IInteractingPlayer
    {
        public void LockPlayerInPlace();

        public void UnlockPlayerMovement();
    }
}
