using System.Collections;
using UnityEngine;
using XboxWindowsInput;

/// <summary>
/// Reads this player's pad, or the keyboard preset while no pad is connected, and moves and turns
/// the player by the left stick.
/// </summary>
public class PlayerInput : MonoBehaviour
{
    /// <summary>
    /// The pad read while pads are connected, 1 to 4.
    /// </summary>
    [SerializeField]
    private int padId = 1;

    [SerializeField]
    private float movementSpeed;

    /// <summary>
    /// XboxInput's keyboard preset.
    /// </summary>
    private const int KeyboardPadId = 5;

    private int currentPad;

    private Coroutine unlockRoutine;

    public PlayerInputLockMode LockMode { get; private set; }

    /// <summary>
    /// True while the keyboard preset is read.
    /// </summary>
    public bool UseAlternateControls { get; private set; }

    private void Awake()
    {
        XboxInput.SetupInputPresets();
    }

    private void OnEnable()
    {
        XboxPadConnections.OnControlsChange += OnControlsChange;
        // The event only tells of changes, so the current state is applied once here.
        OnControlsChange(XboxPadConnections.GetCurrentConnections() > 0 ? ControlsChangeInfo.PadControlsAvailable : ControlsChangeInfo.NoConnectedPads);
    }

    private void OnDisable()
    {
        XboxPadConnections.OnControlsChange -= OnControlsChange;
    }

    private void OnControlsChange(ControlsChangeInfo info)
    {
        if (info == ControlsChangeInfo.NoConnectedPads)
        {
            currentPad = KeyboardPadId;
            UseAlternateControls = true;
        }
        else
        {
            currentPad = padId;
            UseAlternateControls = false;
        }
    }

    private void Update()
    {
        XboxPadConnections.CheckConnections();

        Vector3 move = GetMovementVector();

        if (move.magnitude > 0)
        {
            transform.position += move * movementSpeed * Time.deltaTime;
            transform.forward = move.normalized;
        }
    }

    /// <summary>
    /// The left stick on the ground plane; zero unless input is unlocked.
    /// </summary>
    public Vector3 GetMovementVector()
    {
        if (LockMode != PlayerInputLockMode.Unlocked)
        {
            return Vector3.zero;
        }

        Vector2 stick = XboxInput.GetLeftJoystickInput(currentPad);

        return new Vector3(stick.x, 0, stick.y);
    }

    /// <summary>
    /// The right stick on the ground plane.
    /// </summary>
    public Vector3 GetAimingVector()
    {
        Vector2 stick = XboxInput.GetRightJoystickInput(currentPad);

        return new Vector3(stick.x, 0, stick.y);
    }

    public bool Get_A_Button() => IsPressed(XboxInput.GetAButtonDown);

    public bool Get_B_Button() => IsPressed(XboxInput.GetBButtonDown);

    public bool Get_X_Button() => IsPressed(XboxInput.GetXButtonDown);

    public bool Get_Y_Button() => IsPressed(XboxInput.GetYButtonDown);

    /// <summary>
    /// No button counts while all input is locked.
    /// </summary>
    private bool IsPressed(System.Func<int, bool> buttonDown)
    {
        return LockMode != PlayerInputLockMode.LockedAll && buttonDown(currentPad);
    }

    /// <summary>
    /// With seconds above zero the lock is lifted back to Unlocked after that time; a new call
    /// cancels a pending unlock.
    /// </summary>
    public void SetInputLockMode(PlayerInputLockMode mode, float seconds)
    {
        LockMode = mode;

        if (unlockRoutine != null)
        {
            StopCoroutine(unlockRoutine);
            unlockRoutine = null;
        }

        if (seconds > 0)
        {
            unlockRoutine = StartCoroutine(UnlockAfter(seconds));
        }
    }

    private IEnumerator UnlockAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        LockMode = PlayerInputLockMode.Unlocked;
        unlockRoutine = null;
    }
}
