/// <summary>
/// The states of the example state machine.
/// </summary>
public enum StateType
{
    Idle
}
