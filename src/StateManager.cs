using System;
using System.Collections.Generic;

/// <summary>
/// Holds one state object per state type and switches between them.
/// </summary>
/// <typeparam name="T">The state class.</typeparam>
/// <typeparam name="U">The enum of state types.</typeparam>
public class StateManager<T, U> : IStateManager<U> where T : State<U> where U : Enum
{
    /// <summary>
    /// Raised after the new state's OnEnter, also for the entry into the initial state.
    /// </summary>
    public event Action<U> OnStateChanged;

    public T CurrentState { get; private set; }

    private Dictionary<U, T> states = new Dictionary<U, T>();

    private U initialState;

    /// <summary>
    /// Must be called before Initialize, which enters this state.
    /// </summary>
    public void SetInitialState(U state)
    {
        initialState = state;
    }

    /// <summary>
    /// Registers the states by their type and then enters the initial state.
    /// </summary>
    public void Initialize(T[] states)
    {
        foreach (T state in states)
        {
            this.states.Add(state.GetStateType(), state);
        }

        SwitchState(initialState);
    }

    /// <summary>
    /// Exits the current state, enters the new one, then raises OnStateChanged.
    /// </summary>
    public void SwitchState(U state)
    {
        if (CurrentState != null)
        {
            CurrentState.OnExit();
        }

        CurrentState = states[state];
        CurrentState.OnEnter();

        OnStateChanged?.Invoke(state);
    }
}
