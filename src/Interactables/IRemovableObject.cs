namespace Interactables
{
    /// <summary>
    /// Something the mop removes after a wait.
    /// </summary>
    public interface IRemovableObject
    {
        public void RemoveObject(float removalWaitTime);

        public bool IsBeingRemoved();
    }
}
