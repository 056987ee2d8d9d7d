using System;

/// <summary>
/// This class represent an abstract state held by the state machine.
/// </summary>
/// <typeparam name="U">This represent the type of the state.</typeparam>
public abstract class State<U> where U : Enum
{
    // State type.
    protected U stateType;

    protected IStateManager<U> stateManager;

    public abstract void OnEnter();
    public abstract void OnExit();

    public State(IStateManager<U> stateManager, U stateType)
    {
        this.stateType = stateType;
        this.stateManager = stateManager;
    }

    /// <summary>
    /// Retrieves the state type.
    /// </summary>
    /// <returns> The state type. </returns>
    public U GetStateType()
    {
        return stateType;
    }

    /// <summary>
    /// Empty by default; override only where a state must react to being resumed.
    /// </summary>
    public virtual void OnResume()
    {

    }

    /// <summary>
    /// Enum Equals compares both the value and the enum type.
    /// </summary>
    public bool IsTypeOf(U stateType)
    {
        return GetStateType().Equals(stateType);
    }
}
