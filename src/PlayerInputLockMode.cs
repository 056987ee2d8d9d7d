/// <summary>
/// LockedMovement keeps the buttons but stops the stick; LockedAll stops both.
/// </summary>
public enum PlayerInputLockMode
{
    Unlocked,
    LockedMovement,
    LockedAll
}
