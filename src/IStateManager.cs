using System;

/// <summary>
/// What a state sees of its machine: it can only ask for a switch.
/// </summary>
public interface IStateManager<U> where U : Enum
{
    void SwitchState(U state);
}
