namespace Interactables
{
    /// <summary>
    /// The player as a grabable sees it: it takes the object into its hands and lets it go.
    /// </summary>
    public interface IObjectGrabber
    {
        public void ApplyGrabLock(IGrabableObject grabable);

        public void RemoveGrabLock(IGrabableObject grabable);
    }
}
