/// <summary>
/// Sets the initial state type first, then passes the state array to the base StateManager's
/// Initialize.
/// </summary>
public class ExampleStateManager : StateManager<State<StateType>, StateType>
{
    public void Initialize(State<StateType>[] appStates, StateType initialState)
    {
        SetInitialState(initialState);
        Initialize(appStates);
    }
}
